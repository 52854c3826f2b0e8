/*
 * Displays one achievement row. SetData copies a B_Achievement's fields, builds one reward item
 * row per "id,amount" pair in its Rewards string, then calls UpdateCounter to pull the progress
 * counter from DataViewManager. UpdateCounter runs CheckReadyClaimed, which toggles the three
 * claim buttons and moves ready rows to the top, then SetState, which writes the coloured "label:
 * counter/quantity" text, and finally moves rows listed in DataViewManager's claimedId to the
 * bottom. OnEnable repeats that refresh once SetData has run, and ClaimAchievement asks
 * GameManager to claim, with OnClaimed updating the row from the result.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using System.Collections;

public class AchievementList : MonoBehaviour
{
    B_Achievement achievement;
    string id;
    string name;
    /// <summary>
    /// Stored as an int and cast to TYPE in SetState; the same int is the key passed to
    /// GetAchievementCounter.
    /// </summary>
    int type;
    int quantity;
    /// <summary>
    /// Progress value, fetched from DataViewManager while it does not exceed quantity and pinned to
    /// quantity once it does.
    /// </summary>
    int counter;

    string description;
    string rewards;
    /// <summary>
    /// rewards and rewardQuantity hold only the last parsed pair once SetData finishes.
    /// </summary>
    string rewardQuantity;

    /// <summary>
    /// The int type is matched to these members by position, so NONE is 0 and DAILY_LOGIN is 1;
    /// inserting a member shifts every later value.
    /// </summary>
    public enum TYPE
    {
        NONE,

        DAILY_LOGIN,
        CLEAR_BOSS_STAGE,
        CLEAR_NORMAL_STAGE,

        ACQUIRE_GYRO_KILO,
        ACQUIRE_GYRO_MEGA,
        ACQUIRE_GYRO_GIGA,

        REACH_BRONZE_TIER,
        REACH_SILVER_TIER,
        REACH_GOLD_TIER,

        ACQUIRE_GYRO,
        DEFEAT_ENEMIES_PVP,
        DEFEAT_ENEMIES_PVE
    }
    private TYPE achievementType;
    /// <summary>
    /// Stays false until SetData finishes, so OnEnable does not refresh a row that has no data yet.
    /// </summary>
    private bool isInited = false;
    [SerializeField] TextMeshProUGUI lblAchievementName;
    [SerializeField] TextMeshProUGUI lblAchievementDesc;
    [SerializeField] TextMeshProUGUI lblAchievementCounter;
    /// <summary>
    /// Overwritten for each reward in SetData, so it ends up pointing at the last row created.
    /// </summary>
    ItemList reward;
    [SerializeField] ItemList itemListPrefab;
    [SerializeField] RectTransform rewardsContainer;
    [SerializeField] GameObject claimButton;
    [SerializeField] GameObject claimedButton;
    [SerializeField] GameObject notReadyClaimed;

    /// <summary>
    /// Set only by a successful claim; CheckReadyClaimed then keeps the row in the claimed state on
    /// later refreshes.
    /// </summary>
    bool isClaimed = false;

    public void SetData(B_Achievement achievement)
    {
        this.achievement = achievement;

        id = achievement.ID;
        name = achievement.Name;
        type = achievement.Type;
        quantity = achievement.Quantity;
        description = achievement.Description;

        // The name goes in the labelUI slot, so SetText uppercases it; the description goes in the
        // label slot and is shown as-is.
        StartCoroutine(SetText(name, lblAchievementName));
        StartCoroutine(SetText(description, null, lblAchievementDesc));

        // Rewards holds either one "id,amount" pair or several joined by ';'. For example,
        // "A,5;B,2" creates two rows: A with amount 5 and B with amount 2.
        if (achievement.Rewards.Contains(";"))
        {
            char msg = ';';
            string[] splitRewards = achievement.Rewards.Split(msg);
            for (int r = 0; r < splitRewards.Length; r++)
            {
                string[] item = splitRewards[r].Split(',');

                rewards = item[0];
                rewardQuantity = item[1];

                P_Item pItem = DataViewManager.Instance.GetItemByID(rewards);

                reward = Instantiate(itemListPrefab, rewardsContainer);
                reward.SetData(pItem, true);
                // Convert.ToInt32 throws FormatException if the amount part is not an integer.
                reward.SetAmount(System.Convert.ToInt32(rewardQuantity));
            }
            
        }
        else
        {
            char mSg = ',';
            string[] splitRewards= achievement.Rewards.Split(mSg);
            rewards = splitRewards[0];
            rewardQuantity = splitRewards[1];

            P_Item pItem = DataViewManager.Instance.GetItemByID(rewards);

            reward = Instantiate(itemListPrefab, rewardsContainer);
            reward.SetData(pItem, true);
            reward.SetAmount(System.Convert.ToInt32(rewardQuantity));
        }

        UpdateCounter();
        
        isInited = true;
    }

    private void OnEnable()
    {
        if(isInited)
            UpdateCounter();
    }

    public string GetId()
    {
        return id;
    }

    private void UpdateCounter()
    {
        // Once counter exceeds quantity it is clamped instead of re-fetched. For example, with
        // quantity 5 a fetched 7 is clamped to 5 by SetState before it is displayed.
        if(counter <= quantity)
            counter = DataViewManager.Instance.GetAchievementCounter(type);
        else
            counter = quantity;

        // CheckReadyClaimed runs first so the claimedId loop below can override its buttons and
        // its first-sibling move for rows that are already claimed.
        CheckReadyClaimed();
        SetState((TYPE)type);

        // Linear scan of claimed ids; a match shows the claimed button and sends the row to the
        // bottom of the list.
        for (int i = 0; i < DataViewManager.Instance.claimedId.Length; i++)
        {
            if (this.id == DataViewManager.Instance.claimedId[i])
            {
                claimButton.SetActive(false);
                claimedButton.SetActive(true);
                notReadyClaimed.SetActive(false);
                transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// Waits 0.1 seconds, then writes the text. A non-null label gets it unchanged; otherwise
    /// labelUI gets it uppercased; with both null nothing is written.
    /// </summary>
    IEnumerator SetText(string text, TextMeshProUGUI labelUI = null, TextMeshProUGUI label = null)
    {
        yield return new WaitForSeconds(0.1f);
        if (label != null)
        {
            label.text = text;
            
        }
        else if (labelUI != null)
        {
            labelUI.text = text.ToUpper();
            
        }
    }

    /// <summary>
    /// Plays the coin sound, then hands the id to GameManager with OnClaimed as the result
    /// callback.
    /// </summary>
    public void ClaimAchievement()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.buy_coin);
        SingletonMonoBehaviour<GameManager>.Instance.ClaimAchievement(id, OnClaimed);
    }
    /// <summary>
    /// On success, marks the row claimed locally and in DataViewManager through AddCounterClaim and
    /// moves it to the bottom. On failure, shows an error popup and leaves the buttons as they
    /// were.
    /// </summary>
    void OnClaimed(bool isSuccess)
    {
        if (isSuccess)
        {
            isClaimed = true;
            claimButton.SetActive(false);
            claimedButton.SetActive(true);
            notReadyClaimed.SetActive(false);
            DataViewManager.Instance.AddCounterClaim(id);

            this.transform.SetAsLastSibling();
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_error_occured"),
                                                                        SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_error_claim_achievement"));
        }
    }

    /// <summary>
    /// Stores the type, applies the same fetch-or-clamp rule as UpdateCounter, then builds the
    /// counter text with a label chosen by type.
    /// </summary>
    void SetState(TYPE type)
    {
        achievementType = type;

        if (counter <= quantity)
            counter = DataViewManager.Instance.GetAchievementCounter(this.type);
        else
            counter = quantity;

        // The counter is red and the quantity near-white until counter reaches quantity, then both
        // turn green. For example, daily login with counter 3 and quantity 5 gives "<day label>:
        // <color=#ff0000>3</color>/<color=#fefefe>5</color>".
        string coloringC = "<color=#ff0000>";
        string coloringQ = "<color=#fefefe>";
        if (counter >= quantity)
        {
            coloringC = "<color=#00ff0f>";
            coloringQ = "<color=#00ff0f>";
        }

        string startColoring = coloringC;
        string startColoringQuantity = coloringQ;
        string endColoring = "</color>";
        // The cases differ only in the label key. NONE, or an int outside the enum, matches no
        // case and leaves the counter text unchanged.
        switch (type)
        {
            case TYPE.DAILY_LOGIN:
                StartCoroutine(SetText(SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_day") + ": " + startColoring + counter.ToString() + endColoring + "/" + startColoringQuantity + quantity + endColoring,
                                      null, lblAchievementCounter));
                break;
            case TYPE.CLEAR_BOSS_STAGE:
                StartCoroutine(SetText(SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_cleared") + ": " + startColoring + counter.ToString() + endColoring + "/" + startColoringQuantity + quantity + endColoring,
                                      null, lblAchievementCounter));
                break;
            case TYPE.CLEAR_NORMAL_STAGE:
                StartCoroutine(SetText(SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_cleared") + ": " + startColoring + counter.ToString() + endColoring + "/" + startColoringQuantity + quantity + endColoring,
                                      null, lblAchievementCounter));
                break;
            case TYPE.ACQUIRE_GYRO_KILO:
                StartCoroutine(SetText(SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_owned") + ": " + startColoring + counter.ToString() + endColoring + "/" + startColoringQuantity + quantity + endColoring,
                                      null, lblAchievementCounter));
                break;
            case TYPE.ACQUIRE_GYRO_MEGA:
                StartCoroutine(SetText(SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_owned") + ": " + startColoring + counter.ToString() + endColoring + "/" + startColoringQuantity + quantity + endColoring,
                                      null, lblAchievementCounter));
                break;
            case TYPE.ACQUIRE_GYRO_GIGA:
                StartCoroutine(SetText(SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_owned") + ": " + startColoring + counter.ToString() + endColoring + "/" + startColoringQuantity + quantity + endColoring,
                                      null, lblAchievementCounter));
                break;
            case TYPE.REACH_BRONZE_TIER:
                StartCoroutine(SetText(SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_reach") + ": " + startColoring + counter.ToString() + endColoring + "/" + startColoringQuantity + quantity + endColoring,
                                      null, lblAchievementCounter));
                break;
            case TYPE.REACH_SILVER_TIER:
                StartCoroutine(SetText(SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_reach") + ": " + startColoring + counter.ToString() + endColoring + "/" + startColoringQuantity + quantity + endColoring,
                                      null, lblAchievementCounter));
                break;
            case TYPE.REACH_GOLD_TIER:
                StartCoroutine(SetText(SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_reach") + ": " + startColoring + counter.ToString() + endColoring + "/" + startColoringQuantity + quantity + endColoring,
                                      null, lblAchievementCounter));
                break;
            case TYPE.ACQUIRE_GYRO:
                StartCoroutine(SetText(SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_owned") + ": " + startColoring + counter.ToString() + endColoring + "/" + startColoringQuantity + quantity + endColoring,
                                      null, lblAchievementCounter));
                break;
            case TYPE.DEFEAT_ENEMIES_PVP:
                StartCoroutine(SetText(SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_defeated") + ": " + startColoring + counter.ToString() + endColoring + "/" + startColoringQuantity + quantity + endColoring,
                                      null, lblAchievementCounter));
                break;
            case TYPE.DEFEAT_ENEMIES_PVE:
                StartCoroutine(SetText(SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_defeated") + ": " + startColoring + counter.ToString() + endColoring + "/" + startColoringQuantity + quantity + endColoring,
                                      null, lblAchievementCounter));
                break;
        }
    }

    /// <summary>
    /// A row at or above its target shows the claim button and moves to the top of the list; a row
    /// below it shows the not-ready state. A locally claimed row is then switched to the claimed
    /// state, which sends it to the bottom.
    /// </summary>
    private void CheckReadyClaimed()
    {
        if (counter >= quantity)
        {
            claimButton.SetActive(true);
            claimedButton.SetActive(false);
            notReadyClaimed.SetActive(false);

            this.transform.SetAsFirstSibling();
        }
        else if (counter < quantity)
        {
            claimButton.SetActive(false);
            claimedButton.SetActive(false);
            notReadyClaimed.SetActive(true);
        }
        if (isClaimed)
        {
            SetClaimed();
        }
    }

    /// <summary>
    /// Shows only the claimed button and moves the row to the end of its parent, below the ready
    /// rows.
    /// </summary>
    public void SetClaimed()
    {
        claimButton.SetActive(false);
        claimedButton.SetActive(true);
        notReadyClaimed.SetActive(false);

        this.transform.SetAsLastSibling();
    }
}
