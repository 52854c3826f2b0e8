/*
 * Shows a reward popup that lists the items the player received, and animates it open and closed
 * with LeanTween. ShowDailyRewardsPopUp stores the item count, items and quantities in fields and
 * sets which labels and buttons appear for the popup kind and menu. It then calls SetRewardsList,
 * which creates one list entry per item in one or two rows. SetTimeReward can then switch the
 * tomorrow and missed-reward labels by comparing two times. Hide acts only once the delayed
 * canClick flag is set; it destroys the entries, clears the stored data and gives the device back
 * button back to the home or header screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiRewardPopup : MonoBehaviour
{

    /// <summary>
    /// ADS is given the value 2, the same as DailyMission, so the comparisons in
    /// ShowDailyRewardsPopUp treat ADS as DailyMission.
    /// </summary>
    public enum PopupState { DailyReward, Event, DailyMission, ADS = 2 };

    public enum OnMenuState { Home, DailyMenu };

    [Header("Normal")]
    [SerializeField] private RectTransform dimmer;
    [SerializeField] private RectTransform frame;
    [SerializeField] private GameObject labelYouGot;
    [SerializeField] private GameObject labelYouMissedDailyRewards;
    [SerializeField] private GameObject labelDailyRewards;
    [SerializeField] private GameObject dailyRewards;
    [SerializeField] private GameObject dailyMissionOrEvent;
    [SerializeField] private TextMeshProUGUI lblYouMissedDailyReward;
    [SerializeField] private GameObject okeyButton;
    [SerializeField] private GameObject lblTomorrowReward;
    [SerializeField] private GameObject closeButton;
    [SerializeField] private Transform item1Row;
    [SerializeField] private GameObject item2Row;
    [SerializeField] private Transform item2RowTop;
    [SerializeField] private Transform item2RowBottom;
    [SerializeField] private GameObject lblDailyMission;
    [SerializeField] private GameObject lblEvent;
    [SerializeField] private TextMeshProUGUI lblItemName;
    /// <summary>
    /// Number of reward entries to build. ShowDailyRewardsPopUp sets it, Hide resets it to 0, and
    /// SetRewardsList reads it to size and fill dailyRewardsList.
    /// </summary>
    [SerializeField] private int valueItem;

    /// <summary>
    /// Entries created by SetRewardsList, kept so Hide can destroy each one; it is null while the
    /// popup is closed.
    /// </summary>
    private DailyRewardsPopupList[] dailyRewardsList;

    [Header("Advance")]
    [SerializeField] private Image itemIcon;
    private P_Item[] items;
    private int[] quantityRewards;
    /// <summary>
    /// Gates Hide. It is false at open, and StartCanClick sets it true 0.5 s later, after the 0.4 s
    /// open animation, so a click or back press during the animation is ignored.
    /// </summary>
    bool canClick = false;
    [SerializeField] private DailyRewardsPopupList prefabList;

    /// <summary>
    /// items and quantityRewards must each hold at least value elements, because SetRewardsList
    /// indexes both from 0 to value - 1.
    /// </summary>
    public void ShowDailyRewardsPopUp(PopupState popup, OnMenuState onMenu, int value, P_Item[] items, int[] quantityRewards) {
        canClick = false;

        // The frame pops from scale 0 to 1.1 over 0.2 s and settles to 1 after a 0.2 s delay.
        // Meanwhile the frame alpha rises over the whole 0.4 s and the dimmer fades to half alpha.
        LeanTween.scale(frame, new Vector3(1.1f, 1.1f, 1.1f), 0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0, 0, 0));
        LeanTween.scale(frame, new Vector3(1, 1, 1), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f, 1.1f, 1.1f));
        LeanTween.alpha(frame, 1f, 0.4f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0, 0, 0));
        LeanTween.alpha(dimmer, 0.5f, 0.3f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0, 0, 0));

        UIManager.Instance.makeDimmerForPopup();

        gameObject.SetActive(true);
        valueItem = value;

        this.items = new P_Item[valueItem];
        this.quantityRewards = new int[quantityRewards.Length];
        
        this.items = items;
        this.quantityRewards = quantityRewards;

        //DailyReward
        if (popup == PopupState.DailyReward)
        {
            labelDailyRewards.SetActive(true);
            labelYouGot.SetActive(false);
            dailyRewards.SetActive(true);
            dailyMissionOrEvent.SetActive(false);

            // Up to three items fit in one row; four or more use the two-row layout, matching the
            // split in SetRewardsList.
            if (value <= 3)
            {
                item1Row.gameObject.SetActive(true);
                item2Row.SetActive(false);
            }
            else if (value >= 4)
            {
                item1Row.gameObject.SetActive(false);
                item2Row.SetActive(true);
            }

            // From Home, the OK button shows and the missed label hides. From the daily menu only
            // the buttons change, so the other labels keep their earlier state unless
            // SetTimeReward sets them.
            if (onMenu == OnMenuState.Home)
            {
                lblYouMissedDailyReward.gameObject.SetActive(false);
                StartCoroutine(setLabel());
                okeyButton.SetActive(true);
                lblTomorrowReward.SetActive(false);
                closeButton.SetActive(false);
            }
            else if (onMenu == OnMenuState.DailyMenu)
            {
                okeyButton.SetActive(false);
                closeButton.SetActive(true);
            }
            SetRewardsList();

        } //DailyMission
        else if (popup == PopupState.DailyMission)
        {
            labelDailyRewards.SetActive(false);
            labelYouGot.SetActive(true);
            dailyRewards.SetActive(true);
            dailyMissionOrEvent.SetActive(false);

            if (value <= 3)
            {
                item1Row.gameObject.SetActive(true);
                item2Row.SetActive(false);
            }
            else if (value >= 4)
            {
                item1Row.gameObject.SetActive(false);
                item2Row.SetActive(true);
            }

            if (onMenu == OnMenuState.Home)
            {
                lblYouMissedDailyReward.gameObject.SetActive(false);
                StartCoroutine(setLabel());
                okeyButton.SetActive(true);
                lblTomorrowReward.SetActive(false);
                closeButton.SetActive(false);
            }

            SetRewardsList();
        }

        // Moves the popup to the end of its parent's children so it draws over sibling UI.
        transform.SetAsLastSibling();

        StartCoroutine(StartCanClick(0.5f, true));
        // The device back button now closes this popup; Hide restores the earlier handler.
        UIManager.Instance.SetBackButtonDevice(Hide);
    }

    /// <summary>
    /// Compares the reward time with now: before it, the tomorrow label and missed-reward text are
    /// shown; at or after it, both are hidden. Each branch restarts setLabel to refresh the text.
    /// </summary>
    public void SetTimeReward(DateTime timeGet, DateTime timeNow)
    {
        if (timeNow < timeGet)
        {
            lblTomorrowReward.SetActive(true);
            StartCoroutine(setLabel());

            lblYouMissedDailyReward.gameObject.SetActive(true);

        } else if (timeNow > timeGet) {
            lblTomorrowReward.SetActive(false);
            StartCoroutine(setLabel());
            lblYouMissedDailyReward.gameObject.SetActive(false);

        } else if (timeNow == timeGet) {
            lblTomorrowReward.SetActive(false);
            StartCoroutine(setLabel());
            lblYouMissedDailyReward.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits 0.1 s before looking up the localized text, then writes it in upper case to the
    /// missed-reward label.
    /// </summary>
    IEnumerator setLabel() {
        yield return new WaitForSeconds(0.1f);
        lblYouMissedDailyReward.text =DataManager.Instance.GetLabel("lbl_login_tommorow").ToUpper();
    }

    /// <summary>
    /// Example: valueItem 5 puts entries 0 to 2 in item2RowTop and 3 to 4 in item2RowBottom, while
    /// valueItem 2 puts both in item1Row. With valueItem 0 no entry is created.
    /// </summary>
    public void SetRewardsList()
    {
        dailyRewardsList = new DailyRewardsPopupList[valueItem];

        if (valueItem <= 3)
        {
            for (int i = 0; i < valueItem; i++)
            {
                dailyRewardsList[i] = Instantiate(prefabList, item1Row);
                dailyRewardsList[i].SetData(items[i]);
                dailyRewardsList[i].SetQuantity(quantityRewards[i]);
            }
        }
        else if (valueItem >= 4)
        {
            for (int i = 0; i < 3; i++)
            {
                dailyRewardsList[i] = Instantiate(prefabList, item2RowTop);
                dailyRewardsList[i].SetData(items[i]);
                dailyRewardsList[i].SetQuantity(quantityRewards[i]);
            }
            for (int i = 3; i < valueItem; i++)
            {
                dailyRewardsList[i] = Instantiate(prefabList, item2RowBottom);
                dailyRewardsList[i].SetData(items[i]);
                dailyRewardsList[i].SetQuantity(quantityRewards[i]);
            }
        }
    }

    public void PlaySFXBtnOK()
    {
        AudioManager.Instance.PlaySFX(SFX.button);
    }

    public void PlayerSFXBtnBack()
    {
        AudioManager.Instance.PlaySFX(SFX.back_button);
    }

    /// <summary>
    /// Ignored until canClick is true. The close tweens last 0.2 s in total, matching the StartHide
    /// delay, so the object is deactivated once the animation ends.
    /// </summary>
    public void Hide()
    {
        if (canClick)
        {
            LeanTween.scale(frame, new Vector3(1.1f, 1.1f, 1.1f), 0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1, 1, 1));
            LeanTween.scale(frame, new Vector3(0.4f, 0.4f, 0.4f), 0.1f).setDelay(0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f, 1.1f, 1.1f));
            LeanTween.alpha(frame, 0f, 0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1, 1, 1));
            LeanTween.alpha(dimmer, 0f, 0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0.5f,0.5f,0.5f));

            // Destroys each entry and drops the array, so the next ShowDailyRewardsPopUp starts
            // from empty rows.
            if (dailyRewardsList != null)
            {
                for (int i = 0; i < dailyRewardsList.Length; i++)
                {
                    Destroy(dailyRewardsList[i].gameObject);
                }
                dailyRewardsList = null;
            }

            if (items != null)
            {
                items = null;
            }

            if (valueItem != 0)
            {
                valueItem = 0;
            }
           
            StartCoroutine(StartHide());
            UIManager.Instance.RemoveDimmerForPopup();
            transform.SetSiblingIndex(19);

            // The back button goes to the home check when the home screen is visible, and
            // otherwise to the header's back action.
            if (UIManager.Instance.GetHomeUI().gameObject.activeInHierarchy)
            {
                UIManager.Instance.SetBackButtonDevice(UIManager.Instance.CheckBackOnHome);
            }
           else
            {
                UIManager.Instance.SetBackButtonDevice(UIManager.Instance.GetHeaderUI().OnBtnBackClicked);
            }
      }
    }

    /// <summary>
    /// Sets canClick to isTrue after timer seconds.
    /// </summary>
    IEnumerator StartCanClick(float timer, bool isTrue)
    {
        yield return new WaitForSeconds(timer);
        canClick = isTrue;
    }

    IEnumerator StartHide()
    {
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
    }

}
