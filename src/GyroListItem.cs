/*
 * Drives one entry in a gyro list. SetInitialData binds the entry to a GyroState, loads its icon
 * and rank frame, and reads a PlayerPrefs flag that decides whether the unseen-notification badge
 * shows. SetData must come after it, because SetUnlockStatus relies on the id and UiManageGyroList
 * stored there. For Kilo and Mega ranks, SetUnlockStatus also walks the evolution table and shows
 * this entry as owned when a later evolution is unlocked. isAlreadyAddGyroCount ensures
 * AddHaveGyro runs at most once per item across all these paths, and ClickBtn forwards clicks to
 * the callback and clears the badge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GyroListItem : MonoBehaviour 
{
	private string id;
    /// <summary>
    /// Mega-rank id used to find the Giga row in CheckGigaRankUnlock: the table's MegaID for Kilo
    /// items, or this item's own id for Mega items.
    /// </summary>
    private string idMega;
    private P_Gyro pGyro;

	[SerializeField]
	private TextMeshProUGUI lblGyroName;

	[SerializeField]
	private Image gyroIcon;

	[SerializeField]
	private GameObject lockIcon;

    [SerializeField]
    private Button button;

    [SerializeField]
    Image frame;
	
    string gyroName;

	private System.Action<GyroState> onBtnClick;

	private GyroState gyro;

	private UiManageGyroList manageGyroList;

	[SerializeField]
	private GameObject notification;
	[SerializeField]
	private GameObject indicatorEquip;
	[SerializeField]
	private TextMeshProUGUI labelIndicatorEquipped;
    [SerializeField]
    private RectTransform frameGyro;
    [SerializeField]
    GameObject fxArrowTutorial;

	/// <summary>
	/// PlayerPrefs key for the badge flag, built in SetInitialData from
	/// NotificationManager.GYROPEDIA plus the gyro id.
	/// </summary>
	string savedString;
	int itemTypeID;
	/// <summary>
	/// Badge flag: 0 means not yet opened and shows the badge; 1 or more means opened.
	/// </summary>
	int openedInt;

    P_Gyro gigaGyro;
    bool isMegaUnlock = false,isGigaUnlock = false;
    string nextGyro;

    /// <summary>
    /// Becomes true the first time any unlock path counts this gyro as owned; it blocks repeat
    /// AddHaveGyro calls and is what GetIsHave returns.
    /// </summary>
    bool isAlreadyAddGyroCount = false;

    #region Public Methods
    public bool GetIsHave() {
        return isAlreadyAddGyroCount;
    }
    public GyroState GyroState
    {
        get{ return gyro; }
    }

    public string GetId() {
        return this.id;
    }


    /// <summary>
    /// Collapses the frame to zero scale with a near-instant tween, so animateFrame always pops it
    /// in from nothing.
    /// </summary>
    public void DisableFrame()
    {
        LeanTween.scale(frameGyro, new Vector3(0, 0, 0), 0.01f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0, 0, 0));
    }

    /// <summary>
    /// Staggers the pop by list position: count 3 gives a 0.1 s delay, then a scale to (1, 1.1, 1)
    /// over 0.1 s that settles to 1 at 0.2 s.
    /// </summary>
    public void animateFrame(int count)
    {
        DisableFrame();
        LeanTween.scale(frameGyro, new Vector3(1, 1.1f, 1), 0.1f).setDelay(count / 30f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0, 0, 0));
        LeanTween.scale(frameGyro, new Vector3(1, 1, 1), 0.1f).setDelay((count / 30f)+0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1, 1.1f, 1));

        if(gyroIcon != null)
        {
            // Cancelling first keeps repeated calls from stacking bob tweens on the icon; the bob
            // delay is count seconds, not count/30.
            LeanTween.cancel(gyroIcon.gameObject);
            LeanTween.moveLocalY(gyroIcon.gameObject, 23, 2f).setDelay(count).setFrom(26).setRepeat(-1).setLoopPingPong();
        }
    }
	// Use this for initialization
	void Start () {
        this.labelIndicatorEquipped.text = "E";
        // Start runs once per component, so the click listener is registered only once.
        this.button.onClick.AddListener(ClickBtn);
	}

	public void SetData(UnlockGyroState state,GyroRank rank)
	{
		SetUnlockStatus (state, rank);
	}

	public void SetInitialData(GyroState gyroState, System.Action<GyroState> onGyroClick,UiManageGyroList mgl)
	{
		// The key is per gyro, so each gyro's badge state persists on its own; a missing key reads
		// as 0, meaning unseen.
		savedString = NotificationManager.GYROPEDIA + gyroState.gyro.id;

		openedInt = PlayerPrefs.GetInt (savedString, 0);
        this.onBtnClick = onGyroClick;
        this.id = gyroState.gyro.id;
        this.gyro = gyroState;
        this.gyroIcon.sprite = ResourceManager.Instance.GetSprite (this.id);
		this.gyroName = gyroState.gyro.name;

		manageGyroList = mgl;

		pGyro = this.GyroState.gyro;
		// Ranks with no case keep whatever frame sprite is already set.
		switch (gyroState.current_rank) {
		case GyroRank.Kilo:
			this.frame.sprite = ResourceManager.Instance.GetSprite ("box_kilo");
			break;
		case GyroRank.Mega:
			this.frame.sprite = ResourceManager.Instance.GetSprite ("box_mega");
			break;
		case GyroRank.Giga:
			this.frame.sprite = ResourceManager.Instance.GetSprite ("box_giga");
			break; 
		default:
			break;
		}

		// Only unlocked gyros manage the badge. An unseen gyro lights the home Gyropedia badge,
		// but a seen one never clears it here, so one unseen gyro keeps it on.
		if (gyroState.state == UnlockGyroState.Unlocked) {
			if (GameManager.Instance.isTutorial == false) {
				if (openedInt >= 1) {
					notification.SetActive (false);
				} else if (openedInt == 0) {
					notification.SetActive (true);
					UIManager.Instance.GetHomeUI().notificationGyropedia.SetActive (true);
				}
			} else if (GameManager.Instance.isTutorial == true) {
				notification.SetActive (false);
				UIManager.Instance.GetHomeUI().notificationGyropedia.SetActive (false);
			}
		}
		// Coroutines cannot start on an inactive object, hence the check.
		if (this.gameObject.activeInHierarchy == true)
			StartCoroutine(SetIndicator());

	}

	public void SetText()
	{
		// Invoke finds the target by its string name, so renaming SetTextMeshProLabel stops the
		// label updating without any compile error.
		Invoke ("SetTextMeshProLabel", 0.1f);
	}

	public void Show(bool isShow)
	{
		this.gameObject.SetActive (isShow);
		if(this.gameObject.activeInHierarchy == true)
			StartCoroutine(SetIndicator());
	}
		
	private void SetTextMeshProLabel()
	{
		this.lblGyroName.text = gyroName;
	}
		
	/// <summary>
	/// Does nothing without a callback. During the tutorial only the gyro with id GD034 responds,
	/// and it also hides the tutorial arrow.
	/// </summary>
	public void ClickBtn() 
	{
		if(this.onBtnClick != null)
		{
			if (GameManager.Instance.isTutorial == false) {
				AudioManager.Instance.PlaySFX (SFX.menu_button);
				this.onBtnClick.Invoke(this.gyro);
				openedInt = 1;
				// Storing 1 keeps the badge off the next time SetInitialData reads the key.
				PlayerPrefs.SetInt (savedString, openedInt);
				notification.SetActive (false);
			} else if(GameManager.Instance.isTutorial == true && gyro.gyro.id == "GD034"){
				AudioManager.Instance.PlaySFX (SFX.menu_button);
				this.onBtnClick.Invoke(this.gyro);
				openedInt = 1;
				PlayerPrefs.SetInt (savedString, openedInt);
				notification.SetActive (false);
				fxArrowTutorial.SetActive (false);
			}
		}
	}

	private void SetUnlockStatus(UnlockGyroState state, GyroRank rank)
    {
        // Always hidden first; OnEnable shows it again for the equipped gyro.
        indicatorEquip.SetActive(false);

        switch(state)
        {
            case UnlockGyroState.Locked:

                this.lockIcon.SetActive(true);
                this.frame.color = new Color32(128, 128, 128, 255);
                this.gyroIcon.color = new Color32(128, 128, 128, 255);
                this.lblGyroName.color = new Color32(140, 255, 255, 255);

                this.lockIcon.SetActive(true);
                break;

            case UnlockGyroState.Unlocked:
                if(!isAlreadyAddGyroCount)
                {
                    this.manageGyroList.AddHaveGyro();
                    isAlreadyAddGyroCount = true;
                }
                this.lockIcon.SetActive(false);
                this.frame.color = new Color32(255, 255, 255, 255);
                this.gyroIcon.color = new Color32(255, 255, 255, 255);
                this.lblGyroName.color = new Color32(255, 255, 255, 255);

                this.lockIcon.SetActive(false);
                break;

            // Greyed like Locked but with its own label tint, and lockIcon is left in its previous
            // state.
            case UnlockGyroState.BlueprintAvailable:

                this.frame.color = new Color32(128, 128, 128, 255);
                this.gyroIcon.color = new Color32(128, 128, 128, 255);
                this.lblGyroName.color = new Color32(255, 140, 140, 255);
                break;
        }

        // Kilo checks its Mega evolution and then chains to the Giga check; Mega uses its own id
        // as the Mega key and checks Giga directly.
        if (rank == GyroRank.Kilo) 
		{
			CheckMegaRankUnlock ();
		}
		else if (rank == GyroRank.Mega) 
		{
			idMega = id;
			CheckGigaRankUnlock ();
		}
    }

    void OnEnable()
    {
        this.labelIndicatorEquipped.text = "E";
		// Only shows the indicator for the equipped gyro; hiding it is left to SetUnlockStatus.
		if (this.id == UserDataManager.GyroEquipped.id)
        {
            indicatorEquip.SetActive(true);
			StartCoroutine(SetIndicator());
        }

		// Outside the tutorial the arrow is left in its current state.
		if (GameManager.Instance.isTutorial == true) {
			if (this.id == "GD034") {
				this.fxArrowTutorial.SetActive (true);
			} else {
				this.fxArrowTutorial.SetActive (false);
			}
		}

    }

	public void ShowNotification()
	{
		// Writing 0 makes the badge reappear on later SetInitialData calls as well.
		openedInt = 0;
		PlayerPrefs.SetInt (savedString, openedInt);
		notification.SetActive (true);
		if (GameManager.Instance.isTutorial == false) {
			if (UIManager.Instance.GetHomeUI ().notificationGyropedia.activeInHierarchy == false)
				UIManager.Instance.GetHomeUI ().notificationGyropedia.SetActive (true);
		} else {
			UIManager.Instance.GetHomeUI ().notificationGyropedia.SetActive (false);
		}
	}

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Finds rows whose KiloID is this id and stores their MegaID and Giga gyro. If that Mega gyro
    /// is unlocked in UserDataManager.GyrosState, this Kilo entry is shown as owned and UpdateGyro
    /// receives this item's own P_Gyro. With no matching row, idMega keeps its previous value
    /// before the Giga check runs.
    /// </summary>
    private void CheckMegaRankUnlock() {
        B_GyroEvo[] DataEvo = UIManager.Instance.GetManageGyroList().gyroEvo();

        for(int j = 0;j< DataEvo.Length;j++)
        {
            
            if (this.id == DataEvo [j].KiloID)
            {
                this.nextGyro = DataEvo [j].MegaID;
                this.idMega = nextGyro;
                this.gigaGyro = DataViewManager.Instance.GetGyroByID(DataEvo [j].GigaID);

                for (int h = 0; h < UserDataManager.GyrosState.Length; h++)
                {
                    if (this.nextGyro == UserDataManager.GyrosState[h].gyro.id)
                    {
                        if (UserDataManager.GyrosState [h].state == UnlockGyroState.Unlocked)
                        {
                            if(!isAlreadyAddGyroCount)
                            {
                                this.manageGyroList.AddHaveGyro();
                                isAlreadyAddGyroCount = true;
                            }
                            this.isMegaUnlock = true;
                            this.lockIcon.SetActive(false);
                            this.frame.color = new Color32(255, 255, 255, 255);
                            this.gyroIcon.color = new Color32(255, 255, 255, 255);
                            this.lblGyroName.color = new Color32(255, 255, 255, 255);

                            this.lockIcon.SetActive(false);

                            P_Gyro[] pGyro = new P_Gyro[1];
                            pGyro[0] = DataViewManager.Instance.GetGyroByID(this.id);
                            UserDataManager.Instance.UpdateGyro(pGyro);
                        }
                    }
                }
            }
        }
        CheckGigaRankUnlock ();
	}

	/// <summary>
	/// Matches rows on idMega and also requires the row's GyroHeaderID to equal this gyro's header
	/// ID. An unlocked Giga evolution marks the entry owned the same way the Mega check does.
	/// </summary>
	private void CheckGigaRankUnlock() {
        B_GyroEvo[] DataEvo = UIManager.Instance.GetManageGyroList().gyroEvo();
        for(int j = 0;j< DataEvo.Length;j++)
        {

            
            if (this.idMega == DataEvo[j].MegaID )
            {
                this.nextGyro = DataEvo [j].GigaID;

                if (DataEvo[j].GyroHeaderID == this.gyro.gyro.header.ID)
                {

                    for (int i = 0; i < UserDataManager.GyrosState.Length; i++)
                    {
                        if (this.nextGyro == UserDataManager.GyrosState[i].gyro.id)
                        {
                            if (UserDataManager.GyrosState [i].state == UnlockGyroState.Unlocked)
                            {
                                if (!isAlreadyAddGyroCount)
                                {
                                    this.manageGyroList.AddHaveGyro();
                                    isAlreadyAddGyroCount = true;
                                }
                                this.isMegaUnlock = true;
                                this.isGigaUnlock = true;
                                this.lockIcon.SetActive(false);
                                this.frame.color = new Color32(255, 255, 255, 255);
                                this.gyroIcon.color = new Color32(255, 255, 255, 255);
                                this.lblGyroName.color = new Color32(255, 255, 255, 255);

                                this.lockIcon.SetActive(false);
                                P_Gyro[] pGyro = new P_Gyro[1];
                                pGyro[0] = DataViewManager.Instance.GetGyroByID(this.id);
                                UserDataManager.Instance.UpdateGyro(pGyro);
                            }                         
                        }
                    }
                }
            }
        }
	}

	/// <summary>
	/// Sets the equipped label to "E" after 0.1 s, the same delay SetText uses.
	/// </summary>
	IEnumerator SetIndicator()
	{
		yield return new WaitForSeconds (0.1f);
		this.labelIndicatorEquipped.text = "E";
	}
	#endregion Private Methods
}
