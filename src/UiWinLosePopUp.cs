/*
 * Shows the end-of-battle popup and drives everything on it until the player leaves. Win or Lose
 * opens the matching panel once per result. Each one fills in reward entries, the gyro icon and
 * name, and, for shadow battles, a rating that counts one point at a time with rank-change
 * effects. Callers supply state first: SetRatingOld gives the starting rating, setReward the
 * reward items, and SetFinalData the stat counters. ResetState clears the once-per-result guard.
 * The Back, Retry, Quit and Continue handlers hide the popup, destroy the reward entries, reset
 * gameplay and route by tutorial state and battle type.
 */
#region

using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class UiWinLosePopUp : MonoBehaviour {

    public GameObject        winPopup;
    public GameObject        losePopup;
    [SerializeField] RectTransform rewardsContainer;
    /// <summary>
    /// Reward entries built from the prefab by Win. BackButton, RetryButton and ContinueButton
    /// destroy them and replace this with an empty array. SetRewardPosition and
    /// CloseAllStageRewardDesc read its length.
    /// </summary>
    [SerializeField] StageRewardList[] rewardList;
    [SerializeField] StageRewardList ItemListPrefab;

    /// <summary>
    /// Reward data copied in by setReward. Win makes one entry per element here, and shadow battles
    /// read the first element's Quantity for the battle token count.
    /// </summary>
    [SerializeField] N_Item[] items;

    /// <summary>
    /// Both gyroName entries, and likewise both gyroIcon entries, always receive the same value
    /// from SetGyroOnUi.
    /// </summary>
    [SerializeField] TextMeshProUGUI[] gyroName;
    [SerializeField] Image[] gyroIcon;
    [SerializeField] Button quitButton;
    [SerializeField] Transform rewardBox;
    [SerializeField] RectTransform rewardText;
    
    P_Item itemReward;
    [SerializeField] Image rewardIcon;
    [SerializeField] TextMeshProUGUI rewardItemName;
    [SerializeField] TextMeshProUGUI labelTimeFinishStage;
    [SerializeField] TextMeshProUGUI labelHighestdamage;
    [SerializeField] TextMeshProUGUI labelDamageOutPut;
    [SerializeField] TextMeshProUGUI labelDamageTaken;
    [SerializeField] TextMeshProUGUI labelHealthLeft;


    [Header("Lose")]
    [SerializeField] GameObject loseQuitButton;
    [SerializeField] GameObject loseRetryButton;
    [SerializeField] GameObject loseContinuerButton;

    [SerializeField] GameObject isNotPVPWInFrame;
    [SerializeField] GameObject ratingFrame;
    [SerializeField] GameObject ratingIsWin;
    [SerializeField] GameObject labelRatingDetuctGameObject;
    [SerializeField] GameObject descriptionToken;
    
    [SerializeField] TextMeshProUGUI labelRatingName;
    [SerializeField] TextMeshProUGUI labelRatingGet;
    [SerializeField] TextMeshProUGUI labelRatingDetuct;
    [SerializeField] TextMeshProUGUI labelRatingValue;
    [SerializeField] TextMeshProUGUI labelValueBattleToken;
    [SerializeField] TextMeshProUGUI labelDescriptionToken;
    [SerializeField] Image tierIcon;

    [Header("RankChange")]
    
    [SerializeField] GameObject rankChangeFx;
    [SerializeField] GameObject fxDownRank1;
    [SerializeField] GameObject fxDownRank2;
    [SerializeField] GameObject fxUpRank1;
    [SerializeField] GameObject fxUpRank2;
    [SerializeField] Image tierChange;

    /// <summary>
    /// Starting rating for the shadow-battle animation, set through SetRatingOld. AnimateRating
    /// steps this field toward the new rating, so after an animation it holds the final value
    /// rather than the value it started with.
    /// </summary>
    [SerializeField] int ratingOld = 0;
    /// <summary>
    /// Copy of ratingOld taken when Win or Lose starts a shadow-battle result. AnimateFxRankChange
    /// uses it for the first tier icon, because ratingOld itself is changing during the animation.
    /// </summary>
    [SerializeField] int ratingBase = 0;

    /// <summary>
    /// Together with isLose, this makes Win and Lose run their main body only once until ResetState
    /// clears both flags. A Win after a Lose (or the reverse) is also blocked.
    /// </summary>
    bool isWin = false;
    bool isLose = false;

  /// <summary>
  /// Handle of the rating coroutine that is running now. Each step of AnimateRating replaces it, so
  /// Win and Lose can stop whichever step is current before starting over.
  /// </summary>
  Coroutine StopAnimate;

    /// <summary>
    /// Must be called before Win or Lose in a shadow battle, because the +/- label and the
    /// animation both measure from this value.
    /// </summary>
    public void SetRatingOld(int rating)
    {
        ratingOld = rating;
    }
    /// <summary>
    /// Floats are truncated by the int casts, for example 152.9 damage shows as 152. Only the time
    /// counter gets the "s" suffix and the time-out label.
    /// </summary>
    public void SetFinalData(int  time,float highes,float damageOut,float damageTaken,float hp)
    {
        // Unity cannot start coroutines on an inactive GameObject, so the counters are skipped
        // entirely when the popup is not yet shown.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(StartSetText(labelTimeFinishStage,time,0,"s", true));
            StartCoroutine(StartSetText(labelHighestdamage, (int)highes));
            StartCoroutine(StartSetText(labelDamageOutPut, (int)damageOut));
            StartCoroutine(StartSetText(labelDamageTaken, (int)damageTaken));
            StartCoroutine(StartSetText(labelHealthLeft, (int)hp));

        }

    }

    /// <summary>
    /// Counts a label up from StartScore to countGet, one step per coroutine run, with the step
    /// size picked from the target. Targets up to 10 step by 1, targets 11–9999 by 100, 10000–99999
    /// by 500, and anything larger by 1000. For example, a target of 250 shows 0, 100, 200, then
    /// 250 after clamping. A target of 10 takes ten steps, and a target of 11 reaches 11 in one
    /// step.
    /// </summary>
    IEnumerator StartSetText(TextMeshProUGUI label, int countGet, int StartScore = 0, string addText = "", bool isTimer = false)
    {
        int targetScore = countGet;
        int score = StartScore;

        label.text = score.ToString() + addText;

        // Resumes on a later frame, so the count advances roughly once per frame rather than
        // instantly.
        yield return new WaitForSeconds(0.0001f);

        if (targetScore > 10 && targetScore < 10000)
        {
            score += 100;
        }

        if (targetScore >= 10000 && targetScore < 100000)
        {
            score += 500;
        }

        if (targetScore >= 100000)
        {
            score += 1000;
        }
        if (targetScore <= 10)
        {
            score += 1;
        }

        // Clamping keeps the last step from overshooting. A negative target also lands here,
        // because score + 1 exceeds it.
        if (score > targetScore) score = targetScore;

        label.text = score.ToString() + addText;

        // Each further step is a new coroutine rather than a loop. addText is passed on but
        // isTimer is not, so only the first call can show the time-out text.
        if (score < targetScore)
        {
            StartCoroutine(StartSetText(label, targetScore, score, addText));
        }
        // A zero time target reaches this line on the first call, since 0 + 1 is clamped back to
        // 0. The number is then replaced by the localized time-out label.
        if (isTimer && targetScore == 0)
        {
            label.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_time_out");
        }
    }
   /// <summary>
   /// Prepares the reward box for an offered ad reward. rewardText is first moved back under
   /// winPopup and hidden, so it no longer sits on a reward entry. In a tutorial nothing else
   /// changes.
   /// </summary>
   public  void SetRewardAds(string idItem)
    {
        rewardText.transform.SetParent(winPopup.transform);
        rewardText.gameObject.SetActive(false);
        if(SingletonMonoBehaviour<GameManager>.Instance.isTutorial == false)
        {
            P_Item reward = DataViewManager.Instance.GetItemByID(idItem);
            // A null id hides the reward box. Otherwise the looked-up item's sprite and name fill
            // it and the box is shown.
            if (idItem != null)
            {
                rewardIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(reward.id);
                rewardItemName.text = reward.name;
                rewardBox.gameObject.SetActive(true);
            }
            else
                rewardBox.gameObject.SetActive(false);
        }      
    }
  /// <summary>
  /// Hands the reward box to GameManager, tagged with the player_lose menu value, to start the
  /// rewarded ad.
  /// </summary>
  public void StartRewardAds()
    {
        RewardedAdsMenu rfrom = RewardedAdsMenu.player_lose;
        SingletonMonoBehaviour<GameManager>.Instance.StartRewardedAds(rewardBox.gameObject, rfrom);
    }


    /// <summary>
    /// Clears the once-per-result guard so the next Win or Lose call shows the popup again.
    /// </summary>
    public void ResetState()
    {
        isWin = false;
        isLose = false;

    }
    public void setReward(N_Item [] itm)
    {
        // Copies into a new array, so later changes to the caller's array itself do not change
        // this popup's rewards. The elements are assigned as they are.
        items = new N_Item[itm.Length];
        for (int i = 0; i < itm.Length; i++)
        {
            items[i] = itm[i];
        }
    
    }
    /// <summary>
    /// rewardText goes back under winPopup before anything is deactivated. Win attaches it to the
    /// first reward entry, and the button handlers destroy those entries, which would take their
    /// children with them.
    /// </summary>
    public void Hide()
    {
        rewardText.SetParent(winPopup.transform);
        rewardText.gameObject.SetActive(false);
        gameObject.SetActive(false);

        winPopup.SetActive(false);
        losePopup.SetActive(false);

    }
    /// <summary>
    /// The fx reset, the UI hiding and the tutorial step update run on every call, even when the
    /// guard below blocks the rest. The back-button binding at the end also always runs.
    /// </summary>
    public void Win()
    {
        rankChangeFx.SetActive(false);
        fxUpRank1.SetActive(false);
        fxUpRank2.SetActive(false);
        fxDownRank1.SetActive(false);
        fxDownRank2.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.GetUIPause().HideGameplayUI(true,false);
        // In a tutorial, the tutorial step is recorded as 3 in saved data and in the tutorial
        // manager before any result UI is built.
        if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial == true)
        {
            UserDataManager.SetTutorialStep(3);
            SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.tutorialPhase = 3;

        }

        if (!isLose && !isWin)
        { 
            if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial == true)
            {
                // In a tutorial, each reward item is resolved to a full item record and the whole
                // set is stored as owned items. The workshop is then refreshed. The one hard-coded
                // id has its quantity forced to 1.
                P_Item[] ItemReward = null;
                ItemReward = new P_Item[items.Length];

                for (int i = 0; i < ItemReward.Length; i++)
                {
                    ItemReward[i] = DataViewManager.Instance.GetItemByID(items[i].ItemID);
                    if (ItemReward[i].id == "IM003")
                    {
                        ItemReward[i].quantity = 1;
                    }
                }
                DataViewManager.Instance.SetAllOwnedItems(ItemReward);
                SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().showAllItems();
            }

            SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.gameObject.SetActive(false);
            SingletonMonoBehaviour<AudioManager>.Instance.ChangeBGMClip(BGM.None);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.win_gyro);

            isWin = true;
            winPopup.SetActive(true);
            gameObject.SetActive(true);

            if (items != null)
            {
                // Each reward item gets a fresh entry under rewardsContainer and is also pushed
                // into the inventory display with its quantity. Entries from an earlier Win are
                // replaced in the array, not reused.
                rewardList = new StageRewardList[items.Length];
                for (int i = 0; i < rewardList.Length; i++)
                {                  
                    rewardList[i] = Instantiate(ItemListPrefab, rewardsContainer);
                    rewardList[i].SetData(items[i].ItemID, false, items[i].Quantity, true);
                    SingletonMonoBehaviour<UIManager>.Instance.RefreshInventoryPITem(DataViewManager.Instance.GetItemByID(items[i].ItemID), items[i].Quantity);
                }             

                // The reward caption is attached to the first entry at a fixed offset. It is made
                // the first sibling so it sits before the entry's other children.
                if (rewardList != null && rewardList[0] != null)
                {
                    rewardText.transform.SetParent(rewardList[0].transform);
                    rewardText.gameObject.SetActive(true);
                    rewardText.anchoredPosition = new Vector3(-20, 57);
                    rewardText.transform.SetAsFirstSibling();
                }
            }

            // Tutorial default items are refreshed into the inventory display as well, with each
            // item looked up again by id.
            if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial == true && SingletonMonoBehaviour<GameManager>.Instance.GetDefaultItem() != null)
            {
                P_Item[] ItemReward1 = SingletonMonoBehaviour<GameManager>.Instance.GetDefaultItem();
                for (int j = 0; j < SingletonMonoBehaviour<GameManager>.Instance.GetDefaultItem().Length; j++)
                {
                    SingletonMonoBehaviour<UIManager>.Instance.RefreshInventoryPITem(DataViewManager.Instance.GetItemByID(ItemReward1[j].id), ItemReward1[j].quantity);
                }
            }

            //set gyro on UI
            StartCoroutine(SetGyroOnUi());

            //set reward position based on number of reward
            SetRewardPosition();

            descriptionToken.SetActive(false);

            // Normal and gauntlet modes show the non-PVP frame. Only shadow battle shows the
            // rating frame, the token count and the animated rating. Any other battle type leaves
            // both frames as they were.
            switch (SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
            {
                case Enums.BATTLE_TYPE.NORMAL_MODE:
                    isNotPVPWInFrame.SetActive(true);
                    ratingFrame.SetActive(false);
                    break;
                case Enums.BATTLE_TYPE.GAUNTLET_MODE:
                    isNotPVPWInFrame.SetActive(true);
                    ratingFrame.SetActive(false);
                    break;
                case Enums.BATTLE_TYPE.SHADOW_BATTLE:
                    // Snapshot for AnimateFxRankChange, taken before AnimateRating starts changing
                    // ratingOld.
                    ratingBase = ratingOld;

                    labelDescriptionToken.text = DataViewManager.Instance.GetItemByID("IM174").description;
                    CloseTokenDesc();
                    isNotPVPWInFrame.SetActive(false);
                    ratingFrame.SetActive(true);
                    labelRatingDetuctGameObject.SetActive(false);

                    // The gain is the stored rating minus the starting rating. For example, a
                    // start of 1090 and a stored rating of 1110 shows "+20".
                    int getAdd = UserDataManager.Instance.GetRating() - ratingOld;
                    labelRatingGet.text = "+" + getAdd.ToString();
                    ratingIsWin.SetActive(true);

                    // Any running rating animation is stopped before a new one starts, so two
                    // chains never step ratingOld at the same time.
                    if(StopAnimate != null)
                    {
                        StopCoroutine(StopAnimate);
                        StopAnimate = StartCoroutine(AnimateRating(true, UserDataManager.Instance.GetRating()));
                    }
                    else
                    {
                        StopCoroutine("AnimateRating");
                        StopAnimate = StartCoroutine(AnimateRating(true, UserDataManager.Instance.GetRating()));
                    }

                    // The battle token count comes from the first reward item's quantity.
                    labelValueBattleToken.text = "x " + items[0].Quantity.ToString();
                    break;
            }

        }


        // The device back button continues out of the win popup.
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ContinueButton);
    }
    /// <summary>
    /// Animates the rating by one point per step, about 0.1 s apart, by mutating ratingOld until it
    /// equals ratingNew. Each step shows the current value and tier, moves one point, shows the new
    /// value and tier, and then starts the next step. For example, going from 1090 to 1110 takes 20
    /// steps, about 2 seconds. isGet picks the direction, and a step in the wrong direction does
    /// nothing.
    /// </summary>
    IEnumerator AnimateRating(bool isGet, int ratingNew)
    {
        labelRatingValue.text = ratingOld.ToString();
        DataViewManager.Instance.GetRatingPVPTier(ratingOld,labelRatingName, tierIcon);

        yield return new WaitForSeconds(0.1f);
        if (isGet)
        {
            if(ratingOld < ratingNew)
            {
                ratingOld += 1;

                // Rank effects fire only when both the new value and the one just left are listed
                // in isRankChange. Stepping from 1099 to 1100 fires them, while stepping from 1100
                // to 1101 does not.
                if (isRankChange(ratingOld) && isRankChange(ratingOld - 1))
                {
                    StartCoroutine(AnimateFxRankChange(true,ratingNew));
                }
               
                labelRatingValue.text = ratingOld.ToString();
                DataViewManager.Instance.GetRatingPVPTier(ratingOld, labelRatingName, tierIcon);

                // The next step replaces StopAnimate, so Win and Lose can always stop the newest
                // step.
                if (ratingOld < ratingNew)
                {
                    StopCoroutine(StopAnimate);
                    StopAnimate = StartCoroutine(AnimateRating(isGet, ratingNew));
                }

            }
        }
        else
        {
            if (ratingOld > ratingNew)
            {
                ratingOld -= 1;

                // The same paired check for a falling rating. For example, stepping from 1700 down
                // to 1699 fires the downward effects.
                if (isRankChange(ratingOld) && isRankChange(ratingOld + 1))
                {
                    StartCoroutine(AnimateFxRankChange(false, ratingNew));
                }

                labelRatingValue.text = ratingOld.ToString();
                DataViewManager.Instance.GetRatingPVPTier(ratingOld, labelRatingName, tierIcon);

                if (ratingOld > ratingNew)
                {
                    StopCoroutine(StopAnimate);
                    StopAnimate = StartCoroutine(AnimateRating(isGet, ratingNew));
                }

            }
        }

    }

    /// <summary>
    /// Returns true only for the listed values, which come in adjacent pairs. AnimateRating needs
    /// both members of a pair to trigger the rank-change effects.
    /// </summary>
    public bool isRankChange(int rank)
    {
        switch(rank)

        {
            case 1099:
                return true;
            case 1100:
                return true;

            case 1699:
                return true;
            case 1700:
                return true;

            case 2299:
                return true;
            case 2300:
                return true;

            case 2899:
                return true;
            case 2900:
                return true;

            case 3499:
                return true;
            case 3500:
                return true;

            case 3999:
                return true;
            case 4000:
                return true;

             default:
                return false;
        }
    }


    /// <summary>
    /// Runs the rank-change effect for about 6 seconds. First it shows the tier icon for ratingBase
    /// with the first effect. After 2 s it adds the second effect with the icon for ratingNew.
    /// After 4 s more it hides the whole effect. The label argument is null, so only the icon
    /// changes.
    /// </summary>
    IEnumerator AnimateFxRankChange(bool isUp,int ratingNew)
    {
        rankChangeFx.SetActive(true);
        if (isUp)
        {
            fxUpRank1.SetActive(true);
            DataViewManager.Instance.GetRatingPVPTier(ratingBase, null, tierChange);

            yield return new WaitForSeconds(2);
            fxUpRank2.SetActive(true);
            DataViewManager.Instance.GetRatingPVPTier(ratingNew, null, tierChange);

        }
        else
        {
            fxDownRank1.SetActive(true);
            DataViewManager.Instance.GetRatingPVPTier(ratingBase, null, tierChange);

            yield return new WaitForSeconds(2);
            fxDownRank2.SetActive(true);
            DataViewManager.Instance.GetRatingPVPTier(ratingNew, null, tierChange);
        }

        yield return new WaitForSeconds(4);
        rankChangeFx.SetActive(false);

    }
    /// <summary>
    /// The button sound plays only when the description actually opens, so repeated presses while
    /// it is open make no sound.
    /// </summary>
    public void ShowTokenDesc()
    {
        if(!descriptionToken.activeInHierarchy)
        {
            descriptionToken.SetActive(true);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        }
    }

    public void CloseTokenDesc()
    {
        if (descriptionToken.activeInHierarchy)
        {
            descriptionToken.SetActive(false);
        }
    }

    /// <summary>
    /// Lays out the reward entries for 1 to 4 rewards. The container moves, the layout spacing
    /// changes, and each entry gets its own width at a fixed height of 70. Any other count leaves
    /// the layout unchanged.
    /// </summary>
    void SetRewardPosition()
    {
        switch (rewardList.Length)
        {
            case 1:
                rewardsContainer.anchoredPosition = new Vector3(224f,12f);
                rewardsContainer.GetComponent<VerticalLayoutGroup>().spacing = 0;
                rewardList[0].GetComponent<RectTransform>().sizeDelta = new Vector3(70, 70);
                break;
            case 2:
                rewardsContainer.anchoredPosition = new Vector3(224f, 12f);
                rewardsContainer.GetComponent<VerticalLayoutGroup>().spacing = 15;
                rewardList[0].GetComponent<RectTransform>().sizeDelta = new Vector3(80, 70);
                rewardList[1].GetComponent<RectTransform>().sizeDelta = new Vector3(75, 70);
                break;
            case 3:
                rewardsContainer.anchoredPosition = new Vector3(224f, 12f);
                rewardsContainer.GetComponent<VerticalLayoutGroup>().spacing = 15;
                rewardList[0].GetComponent<RectTransform>().sizeDelta = new Vector3(115, 70);
                rewardList[1].GetComponent<RectTransform>().sizeDelta = new Vector3(75, 70);
                rewardList[2].GetComponent<RectTransform>().sizeDelta = new Vector3(102, 70);
                break;
            case 4:
                rewardsContainer.anchoredPosition = new Vector3(224f, 30f);
                rewardsContainer.GetComponent<VerticalLayoutGroup>().spacing = 23;
                rewardList[0].GetComponent<RectTransform>().sizeDelta = new Vector3(162, 70);
                rewardList[1].GetComponent<RectTransform>().sizeDelta = new Vector3(90, 70);
                rewardList[2].GetComponent<RectTransform>().sizeDelta = new Vector3(76, 70);
                rewardList[3].GetComponent<RectTransform>().sizeDelta = new Vector3(128, 70);
                break;
        }
    }

    /// <summary>
    /// Unlike Win, this pauses gameplay first. The fx reset, the pause and the UI hiding run even
    /// when the guard below blocks the rest.
    /// </summary>
    public void Lose()
    {
        rankChangeFx.SetActive(false);
        fxUpRank1.SetActive(false);
        fxUpRank2.SetActive(false);
        fxDownRank1.SetActive(false);
        fxDownRank2.SetActive(false);
        SingletonMonoBehaviour<GameplayManager>.Instance.PauseOrResumeGame(true);

        SingletonMonoBehaviour<UIManager>.Instance.GetUIPause().HideGameplayUI(true,false);
        if (!isWin && !isLose)
        {
            SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.gameObject.SetActive(false);
            SingletonMonoBehaviour<AudioManager>.Instance.ChangeBGMClip(BGM.None);

            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.lose_gyro);

            // The lose panel's quit button is hidden during the tutorial and shown otherwise.
            if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
            {
                quitButton.gameObject.SetActive(false);
            }
            else if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
            {
                quitButton.gameObject.SetActive(true);
            }

            isLose = true;
            
            gameObject.SetActive(true);
            

            losePopup.SetActive(true);

            //set gyro on UI
            StartCoroutine(SetGyroOnUi());


            // Normal and gauntlet modes offer quit and retry, while shadow battle offers only
            // continue. In the three listed modes, the device back button quits to mode selection.
            switch (SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
            {
                case Enums.BATTLE_TYPE.NORMAL_MODE:
                    SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(QuitGame);

                    loseQuitButton.SetActive(true);
                    loseRetryButton.SetActive(true);
                    loseContinuerButton.SetActive(false);

                    isNotPVPWInFrame.SetActive(true);
                    ratingFrame.SetActive(false);

                    break;

                case Enums.BATTLE_TYPE.GAUNTLET_MODE:
                    SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(QuitGame);

                    loseQuitButton.SetActive(true);
                    loseRetryButton.SetActive(true);
                    loseContinuerButton.SetActive(false);
                    isNotPVPWInFrame.SetActive(true);
                    ratingFrame.SetActive(false);

                    break;

                case Enums.BATTLE_TYPE.SHADOW_BATTLE:

                    ratingBase = ratingOld;
                    SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(QuitGame);

                    loseQuitButton.SetActive(false);
                    loseRetryButton.SetActive(false);
                    loseContinuerButton.SetActive(true);

                    isNotPVPWInFrame.SetActive(false);
                    ratingFrame.SetActive(true);
                    labelRatingDetuctGameObject.SetActive(true);
                    // The loss is the starting rating minus the stored rating. For example, a
                    // start of 1110 and a stored rating of 1095 shows "-15".
                    int getDetuct = ratingOld - UserDataManager.Instance.GetRating();
                    labelRatingDetuct.text = "-" + getDetuct.ToString();

                    if (StopAnimate != null)
                    {
                        StopCoroutine(StopAnimate);
                        StopAnimate = StartCoroutine(AnimateRating(false, UserDataManager.Instance.GetRating()));
                    }
                    else
                    {
                        StopCoroutine("AnimateRating");
                        StopAnimate = StartCoroutine(AnimateRating(false, UserDataManager.Instance.GetRating()));
                    }
                    ratingIsWin.SetActive(false);
                    break;
            }
        }
    }

    /// <summary>
    /// Waits one physics step, then sets both gyro icons. A tutorial uses the tutorial manager's
    /// selected gyro if there is one, and otherwise the equipped gyro. The names follow the same
    /// choice 0.1 s later, in upper case.
    /// </summary>
    IEnumerator SetGyroOnUi()
    {
        yield return new WaitForFixedUpdate();
        if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            gyroIcon[0].sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(UserDataManager.GyroEquipped.id);
            gyroIcon[1].sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(UserDataManager.GyroEquipped.id);
        }
        else if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial == true)
        {
            if (SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.pGyroSelected != null)
            {
                gyroIcon[0].sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.pGyroSelected.id);
                gyroIcon[1].sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.pGyroSelected.id);
            }
            else
            {
                gyroIcon[0].sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(UserDataManager.GyroEquipped.id);
                gyroIcon[1].sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(UserDataManager.GyroEquipped.id);
            }
        }

        yield return new WaitForSeconds(0.1f);
        if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            gyroName[0].text = UserDataManager.GyroEquipped.name.ToUpper();
            gyroName[1].text = UserDataManager.GyroEquipped.name.ToUpper();
        }
        else if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial == true)
        {
            if (SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.pGyroSelected != null)
            {
                gyroName[0].text = SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.pGyroSelected.name.ToUpper();
                gyroName[1].text = SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.pGyroSelected.name.ToUpper();
            }
            else
            {
                gyroName[0].text = UserDataManager.GyroEquipped.name.ToUpper();
                gyroName[1].text = UserDataManager.GyroEquipped.name.ToUpper();
            }
        }
    }

    /// <summary>
    /// Destroys the reward entries, then runs QuitGame, which hides the popup, resets the game and
    /// opens mode selection. After that it routes again: a tutorial goes to the Home state and the
    /// tutorial manager, and other modes open their selection screen.
    /// </summary>
    public void BackButton()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.ChangeBGMClip(BGM.menu);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.back_button);

        if (rewardList != null)
        {
            for (int i = 0; i < rewardList.Length; i++)
            {
                Destroy(rewardList[i].gameObject);
            }

            rewardList = new StageRewardList[0];
        }
        QuitGame();

        if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.Home,true);
            SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.Show525aWin();
        }
        else if (SingletonMonoBehaviour<GameplayManager>.Instance.battleType == Enums.BATTLE_TYPE.NORMAL_MODE)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowPveStageSelectionMode(StageType.NormalMode,false);
        }
        else if (SingletonMonoBehaviour<GameplayManager>.Instance.battleType == Enums.BATTLE_TYPE.GAUNTLET_MODE)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowPveStageSelectionMode(StageType.BossMode,false);
        }
        else if (SingletonMonoBehaviour<GameplayManager>.Instance.battleType == Enums.BATTLE_TYPE.SHADOW_BATTLE)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowSelectPVPMode();
        }
    }

    /// <summary>
    /// Retries the battle after clearing the reward entries.
    /// </summary>
    public void RetryButton()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.ChangeBGMClip(BGM.menu);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);

        

        if (rewardList != null)
        {
            for (int i = 0; i < rewardList.Length; i++)
            {
                Destroy(rewardList[i].gameObject);
            }

            rewardList = new StageRewardList[0];
        }
        // The tutorial retry starts a fixed battle at zero cost without checking energy.
        if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial == true)
        {
            Hide();
            SingletonMonoBehaviour<UIManager>.Instance.ShowLoading();
            SingletonMonoBehaviour<GameManager>.Instance.GoToBattle("GD004", "SE999", 0);
        }
        else if(!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.play_button);

            // The retry needs enough energy for the current stage, and an energy value of -1
            // always fails. For example, 5 energy against a cost of 3 hides the popup, resets and
            // relaunches the same enemy and stage. With 2 energy, the not-enough-energy popup
            // opens and this popup stays up.
            if (UserDataManager.Energy >= SingletonMonoBehaviour<GameManager>.Instance.GetCurrentStageCost() && UserDataManager.Energy != -1)
            {
                Hide();
                SingletonMonoBehaviour<GameplayManager>.Instance.ResetGame(false, false);

                SingletonMonoBehaviour<UIManager>.Instance.ShowLoading();

                SingletonMonoBehaviour<GameManager>.Instance.GoToBattle(SingletonMonoBehaviour<GameManager>.Instance.GetCurrendtEnemyGyroId(),
                SingletonMonoBehaviour<GameManager>.Instance.GetCurrenStageId(),
                SingletonMonoBehaviour<GameManager>.Instance.GetCurrentStageCost());
            }
            else
            {
                SingletonMonoBehaviour<UIManager>.Instance.ShowNotEnoughEnergyPopup(SingletonMonoBehaviour<GameManager>.Instance.GetCurrentStageCost(), true);
            }
        }        
    }

    /// <summary>
    /// Leaves the result screen. It hides the popup, triggers the rate prompt, resets gameplay and
    /// opens the selection screen for the current battle type. The reward entries are left in
    /// place.
    /// </summary>
    public void QuitGame()
    {
        Hide();

        SingletonMonoBehaviour<UIManager>.Instance.TriggerRateUs();
        SingletonMonoBehaviour<GameplayManager>.Instance.ResetGame(false, false);

        if (SingletonMonoBehaviour<GameplayManager>.Instance.battleType == Enums.BATTLE_TYPE.NORMAL_MODE)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowPveStageSelectionMode(StageType.NormalMode,  false);
        }
        else if (SingletonMonoBehaviour<GameplayManager>.Instance.battleType == Enums.BATTLE_TYPE.GAUNTLET_MODE)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowPveStageSelectionMode(StageType.BossMode, false);
        }
        else if (SingletonMonoBehaviour<GameplayManager>.Instance.battleType == Enums.BATTLE_TYPE.SHADOW_BATTLE)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowSelectPVPMode();
        }

        SingletonMonoBehaviour<GameManager>.Instance.CheckIsFromGoogle();
    }
    /// <summary>
    /// Hides the description box of every reward entry built by Win.
    /// </summary>
    public void CloseAllStageRewardDesc()
    {
        for(int i= 0;i<rewardList.Length;i++)
        {
            rewardList[i].descriptionBox.SetActive(false);
        }
    }
    /// <summary>
    /// Bound to the device back button by Win and shown as the only lose button in shadow battles.
    /// Unlike the other handlers, it checks each reward entry for null before destroying it.
    /// </summary>
    public void ContinueButton()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.menu_button);
        Hide();
        SingletonMonoBehaviour<AudioManager>.Instance.ChangeBGMClip(BGM.menu);

        if (rewardList != null)
        {
            for (int i = 0; i < rewardList.Length; i++)
            {
                if (rewardList[i] != null)
                {
                    Destroy(rewardList[i].gameObject);
                }
            }

            rewardList = new StageRewardList[0];
        }

        SingletonMonoBehaviour<UIManager>.Instance.TriggerRateUs();
        SingletonMonoBehaviour<GameplayManager>.Instance.ResetGame(false, false);

        if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.Home,true);
            SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.Show525aWin();
        }
        else if (SingletonMonoBehaviour<GameplayManager>.Instance.battleType == Enums.BATTLE_TYPE.NORMAL_MODE)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowPveStageSelectionMode(StageType.NormalMode,false);
        }
        else if (SingletonMonoBehaviour<GameplayManager>.Instance.battleType == Enums.BATTLE_TYPE.GAUNTLET_MODE)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowPveStageSelectionMode(StageType.BossMode,false);
        }
        else if (SingletonMonoBehaviour<GameplayManager>.Instance.battleType == Enums.BATTLE_TYPE.SHADOW_BATTLE)
        {
            // A shadow battle returns through the ShadowBattleMode view state rather than the PVP
            // mode selection that QuitGame and BackButton open.
            SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.ShadowBattleMode,true);
        }

        SingletonMonoBehaviour<GameManager>.Instance.CheckIsFromGoogle();
    }

}
