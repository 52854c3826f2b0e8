/*
 * One mission row. SetData copies the B_Mission fields, parses the reward string, spawns an
 * ItemList per reward, then calls UpdateCounter. UpdateCounter refreshes progress, picks which of
 * the claim, claimed and not-ready objects shows, and moves the row to the top when claimable or
 * to the bottom when claimed; OnEnable repeats this after the first SetData. ClaimMission asks
 * GameManager to claim, and OnClaimed either marks the row claimed or shows an error popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MissionList : MonoBehaviour 
{
	/// <summary>
	/// Values match the integer mission.Type, which is cast to TYPE when SetState runs; NONE has no
	/// case there, so its counter label is never set.
	/// </summary>
	public enum TYPE
	{
		NONE = 0,
		WIN_AGAINST_PLAYER = 1,
		SPEND_ENERGY = 2,
		CLEAR_NORMAL_MODE = 3,
		PARTICIPATE_IN_PVP = 4,
		CLEAR_BOSS_MODE = 5,
        COLLECT_BITS = 6,
        COLLECT_PARTS = 7,
        WIN_SHADOW_BATTLE = 8,
        PARTICIPATE_SHADOW_BATTLE = 9,
        COLLECT_BATTLE_TOKEN = 10
	}

	private B_Mission mission;

    [SerializeField]
    private GameObject lineDefault, lineX;

    private string id;
	private string name;
	private int type;
	private int quantity;
	/// <summary>
	/// Starts at 0 and is refetched only while it is at most quantity; above that it is clamped to
	/// quantity.
	/// </summary>
	private int counter;
	private string[] rewards;
	private string[] rewardQuantity;
    private MissionList.TYPE missionType;
    private bool isInited;
    private bool isClaimed;

    [SerializeField]
    private TextMeshProUGUI lblMissionName;

    [SerializeField]
    private TextMeshProUGUI lblMissionCounter;

    private ItemList[] reward;

	[SerializeField]
	private ItemList itemListPrefab;

	[SerializeField]
	private RectTransform rewardsContainer;

    [SerializeField]
    private GameObject claimButton, claimedButton, notReadyClaimed;

    #region Public Methods
    
    /// <summary>
    /// Intended to run once per row, because each call instantiates reward items again without
    /// clearing the container.
    /// </summary>
    public void SetData(B_Mission mission)
    {
        if (UIManager.Instance.isIPhoneX)
        {
            this.lineX.SetActive(true);
            this.lineDefault.SetActive(false);
        }
        else
        {
            this.lineX.SetActive(false);
            this.lineDefault.SetActive(true);
        }
        this.mission = mission;

        this.id = mission.ID;
        this.name = mission.Name;
        this.type = mission.Type;
        this.quantity = mission.TargetQuantity;
        StartCoroutine(SetText(this.name, this.lblMissionName));

        char delimiter = ',';
        char otherDelimiter = ';'; // for missions.strRewards

        // StrRewards looks like "A,5;B,2", giving rewards [A, B] and quantities ["5", "2"]; an
        // entry with no comma makes tempString[1] throw.
        string[] strRewards = mission.StrRewards.Split(new char[]{otherDelimiter});

        this.rewards = new string[strRewards.Length];
        this.rewardQuantity = new string[this.rewards.Length];

        for (int i = 0; i < strRewards.Length; i++) {
            string[] tempString = strRewards [i].Split (new char[]{ delimiter });
            this.rewards [i] = tempString [0];
            this.rewardQuantity [i] = tempString [1];
        }

        reward = new ItemList [strRewards.Length];
		for(int i = 0; i < reward.Length; i++)
		{
			P_Item rewardItem = DataViewManager.Instance.GetItemByID(this.rewards[i]);

			reward[i] = GameObject.Instantiate(this.itemListPrefab, this.rewardsContainer);
			reward[i].transform.localScale = Vector2.one;
			reward[i].SetData(rewardItem, true);
            // Convert.ToInt32 throws on a quantity that is not numeric.
            reward[i].SetAmount(System.Convert.ToInt32(this.rewardQuantity[i]));
		}

        this.isInited = true;

        UpdateCounter();
	}
    private void OnEnable()
    {
        // Skipped before SetData, when the type and quantity are still unset.
        if (this.isInited)
            UpdateCounter();
    }

    public string GetId()
    {
        return this.id;
    }
    /// <summary>
    /// Order matters: CheckReadyClaimed may move the row first, then any id in claimedId overrides
    /// that with the claimed buttons and moves the row last.
    /// </summary>
    private void UpdateCounter()
    {
        // With quantity 5: counter 3 is refetched, and if it comes back as 7, the next call clamps
        // it to 5.
        if (counter <= quantity)
        {
            counter = DataViewManager.Instance.GetMissionCounter(this.type);
        }else
        {
            counter = quantity;
        }

        CheckReadyClaimed();
        SetState((TYPE)this.type);
        if (DataViewManager.Instance.claimedId != null)
        {
            for (int i = 0; i < DataViewManager.Instance.claimedId.Length; ++i)
            {
                if (this.id == DataViewManager.Instance.claimedId[i])
                {
                    this.claimButton.SetActive(false);
                    this.claimedButton.SetActive(true);
                    this.notReadyClaimed.SetActive(false);
                    this.transform.SetAsLastSibling();
                }
            }
        }
    }
    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Waits 0.1 s. A label argument takes priority and gets the text unchanged, so the counter's
    /// color tags survive; labelUI gets the text upper-cased, which is used for the mission name.
    /// </summary>
    IEnumerator SetText(string text, TextMeshProUGUI labelUI = null,TextMeshProUGUI label = null)
    {
        yield return new WaitForSeconds (0.1f);

		if(label != null)
        {
            label.text = text;
		}else if(labelUI != null)
        {
            labelUI.text = text.ToUpper ();
        }
    }

    public void ClaimMission()
    {

	// The sound plays before the claim result is known.
	AudioManager.Instance.PlaySFX(SFX.buy_coin);
        GameManager.Instance.ClaimMission(this.id, OnClaimed);
    }

    private void OnClaimed(bool isSuccess)
    {
        if(isSuccess)
        {
            // isClaimed makes later CheckReadyClaimed calls keep the claimed state, and
            // AddCounterClaim records the id with DataViewManager.
            this.isClaimed = true;
            this.claimButton.SetActive(false);
            this.claimedButton.SetActive(true);
            this.notReadyClaimed.SetActive(false);
            DataViewManager.Instance.AddCounterClaim(this.id);
            this.transform.SetAsLastSibling();
        }else
        {
            UIManager.Instance.ShowMessagePopUp(DataManager.Instance.GetLabel("lbl_error_occured"), DataManager.Instance.GetLabel(
                                                   "lbl_error_claim_mission"),
                                               string.Empty, string.Empty, null, true, true);
        }

    }

    /// <summary>
    /// Refetches the counter with the same rule as UpdateCounter, then builds "label:
    /// counter/quantity" with rich-text color tags; for example, 3 of 5 tags the 3 with #ff0000 and
    /// the 5 with #fefefe, and once counter reaches quantity both use #00ff0f.
    /// </summary>
    private void SetState(TYPE type)
    {
        missionType = type;
        if (counter <= quantity)
        {
            counter = DataViewManager.Instance.GetMissionCounter(this.type);
        }else
        {
            counter = quantity;
        }

        string counterColor = "#ff0000";
        string quantityColor = "#fefefe";
        if(counter >= quantity)
        {
            counterColor = "#00ff0f";
            quantityColor = "#00ff0f";
        }
        string c = "<color=" + counterColor + ">";
        string q = "<color=" + quantityColor + ">";
        string e = "</color>";
        switch(type)
        {
            case TYPE.WIN_AGAINST_PLAYER :
                StartCoroutine(SetText(DataManager.Instance.GetLabel("lbl_day") + ": " + c + counter.ToString() + e + "/" + q + this.quantity + e, null, this.lblMissionCounter));
                break;
            case TYPE.SPEND_ENERGY:
			StartCoroutine(SetText(DataManager.Instance.GetLabel("lbl_cleared") + ": " + c + counter.ToString() + e + "/" + q + this.quantity + e, null, this.lblMissionCounter));
                break;
            case TYPE.CLEAR_NORMAL_MODE :
			StartCoroutine(SetText(DataManager.Instance.GetLabel("lbl_cleared") + ": " + c + counter.ToString() + e + "/" + q + this.quantity + e, null, this.lblMissionCounter));
                break;
            case TYPE.PARTICIPATE_IN_PVP :
			StartCoroutine(SetText(DataManager.Instance.GetLabel("lbl_battles") + ": " + c + counter.ToString() + e + "/" + q + this.quantity + e, null, this.lblMissionCounter));
                break;
            case TYPE.CLEAR_BOSS_MODE :
			StartCoroutine(SetText(DataManager.Instance.GetLabel("lbl_cleared") + ": " + c + counter.ToString() + e + "/" + q + this.quantity + e, null, this.lblMissionCounter));
                break;
            case TYPE.COLLECT_BITS:
			StartCoroutine(SetText(DataManager.Instance.GetLabel("lbl_collect") + ": " + c + counter.ToString() + e + "/" + q + this.quantity + e, null, this.lblMissionCounter));
                break;
            case TYPE.COLLECT_PARTS:
			StartCoroutine(SetText(DataManager.Instance.GetLabel("lbl_collect") + ": " + c + counter.ToString() + e + "/" + q + this.quantity + e, null, this.lblMissionCounter));
                break;
            case TYPE.WIN_SHADOW_BATTLE:
			StartCoroutine(SetText(DataManager.Instance.GetLabel("lbl_cleared") + ": " + c + counter.ToString() + e + "/" + q + this.quantity + e, null, this.lblMissionCounter));
                break;
            case TYPE.PARTICIPATE_SHADOW_BATTLE:
			StartCoroutine(SetText(DataManager.Instance.GetLabel("lbl_cleared") + ": " + c + counter.ToString() + e + "/" + q + this.quantity + e, null, this.lblMissionCounter));
                break;
            case TYPE.COLLECT_BATTLE_TOKEN :
			StartCoroutine(SetText(DataManager.Instance.GetLabel("lbl_collect") + ": " + c + counter.ToString() + e + "/" + q + this.quantity + e, null, this.lblMissionCounter));
                break;
        }
    }

    /// <summary>
    /// The claimed state wins over the ready and not-ready states through SetClaimed.
    /// </summary>
    private void CheckReadyClaimed()
    {
        if (counter >= quantity)
        {
            this.claimButton.SetActive(true);
            this.claimedButton.SetActive(false);
            this.notReadyClaimed.SetActive(false);
            this.transform.SetAsFirstSibling();
        }else if(counter < quantity)
        {
            this.claimButton.SetActive(false);
            this.claimedButton.SetActive(false);
            this.notReadyClaimed.SetActive(true);
        }

        if(this.isClaimed == true)
        {
            SetClaimed();
        }
    }
    public void SetClaimed()
    {
        this.claimButton.SetActive(false);
        this.claimedButton.SetActive(true);
        this.notReadyClaimed.SetActive(false);
        this.transform.SetAsLastSibling();
    }
    #endregion Private Methods
}
