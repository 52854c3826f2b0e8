/*
 * Drives a step-by-step tutorial by switching step panels on and off inside three phase
 * containers; button handlers and callbacks from other UI managers each move it one step. The
 * saved tutorial phase decides where a returning player resumes: 0 and 1 go back to the avatar and
 * battle-card steps, 2 enters the second phase, 3 to 6 open the third phase, and 7 opens a later
 * step inside it. Progress is written through UserDataManager.SetTutorialStep at steps 1, 2 and 8.
 * Labels carry placeholders, '@' for the player name and '%' for the chosen gyro name, which are
 * filled one fixed-update tick after a step is shown. Finishing resets the panels to their first
 * steps and disables this object.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class TutorialManager : MonoBehaviour
{
    [SerializeField] private GameObject gradientUI;
	[Header("Phase GameObject")]
    [SerializeField] private GameObject firstPhase;
	[SerializeField] private GameObject secondPhase;
	[SerializeField] private GameObject thirdPhase;

    /// <summary>
    /// Name typed during registration, upper-cased. It fills '@' in labels when no nickname is
    /// stored yet.
    /// </summary>
    string theName;
    string avatar;
    string gyroName;
    

    [Header ("Phase 2 step")]
	[SerializeField] private GameObject step41a, step41b, step42a;
	[SerializeField] private TMP_InputField nameInputField;
	[SerializeField] private GameObject step43a;
	[SerializeField] private TextMeshProUGUI lblStep4c;
	[SerializeField] private GameObject step44, step45a, step45;
    [SerializeField] private Image battleCardAvatar;
    [SerializeField] private TextMeshProUGUI battleCardName;
    [SerializeField] private GameObject step46a;
    [SerializeField] private TextMeshProUGUI lblStep4f;
	[SerializeField] private GameObject step48a, step49a, step410a, step410b;


	/// <summary>
	/// Current tutorial stage. OnEnable copies it from the user record, this class sets it to 1, 2
	/// and 8, and the workshop and augmented-tab checks read it to pick which hint to show.
	/// </summary>
	public int tutorialPhase;
	[Header ("Phase Tutorial Battle")]
    [SerializeField] private GameObject tutorialbattle;


    [Header ("Phase 3 step")]
	[SerializeField] private GameObject step525a;


	[Header ("Phase 4 step")]
	[SerializeField] private GameObject step61a, step65a, step611, step6111, step6112, step612a, step613, step615a, step615c;
	[SerializeField] private GameObject step620a, step620b, step17a;
	[SerializeField] private Transform step617a;
	[SerializeField] private GameObject  step20a, step622a, step625a, step623, step624a,
		step626, step627a, step629a, step631a, step632;
	[SerializeField] private Transform step634;
	[SerializeField] private GameObject step635a, step641;
	[SerializeField] private GameObject step51a;
	[SerializeField] UiNickname ifNickname;
	[SerializeField] private TextMeshProUGUI label49a;
	[SerializeField] private TextMeshProUGUI label410a;
	[SerializeField] private TextMeshProUGUI label620a;
	[SerializeField] private TextMeshProUGUI label252a;

    [SerializeField] Transform goToRegalThornButton;
    [SerializeField] private TextMeshProUGUI nameUsed;
    [SerializeField] private TextMeshProUGUI labelInputName;

    public GameObject submitNameButton;
    public GameObject convertButton;

    /// <summary>
    /// Set from outside through SetBtnSubmitPressed. PreventDuplicateNickname acts only while it is
    /// true and then clears it, so each submit can show one rejection message at most.
    /// </summary>
    bool btnSubmitPressed = false;
    public int gyroIdSelected;
    /// <summary>
    /// OnSuccesRegisterName proceeds only while this is 0 and then increments it, so a repeated
    /// success call does not run the name step again.
    /// </summary>
    public int counter;

    public P_Gyro pGyroSelected;
    public P_User pUser;

    [SerializeField] private TextMeshProUGUI labelShow;

	public Image GetBattleCardAvatar(){
		return this.battleCardAvatar;
	}
	public void SetBtnSubmitPressed(bool value)
	{
		btnSubmitPressed = value;
	}

	/// <summary>
	/// Hooked to every input change in Start. It upper-cases the text and strips spaces, so typing
	/// "ab cd" leaves "ABCD" in the field.
	/// </summary>
	void ManageInputFIeld()
	{
		nameInputField.text = nameInputField.text.ToUpper();
		string input = nameInputField.text;
		input = input.Replace (" ", string.Empty);
		nameInputField.text = input;
	} 

    void Start()
    {
        nameInputField.onValueChanged.AddListener(delegate { ManageInputFIeld(); });
    }

    /// <summary>
    /// Mirrors the typed name into labelShow and updates the submit button from the current length.
    /// </summary>
    public void ValueChangeCheck()
    {
        labelShow.text = nameInputField.text.ToUpper();

        CheckNameLength();
    }

	/// <summary>
	/// pUser and tutorialPhase are updated only when a user record exists; otherwise they keep
	/// their earlier values. Below step 2, this panel is moved last among its siblings so it draws
	/// on top, and the home and header UI are hidden until OnClick410bEnterStageTutorial shows them
	/// again.
	/// </summary>
	void OnEnable()
	{
        UIManager.Instance.HideTitleScreen();
        UIManager.Instance.SetState (UIManager.ViewState.Init, true);

        if (UserDataManager.Instance.GetPuser() != null) {
            pUser = UserDataManager.Instance.GetPuser();
            tutorialPhase = pUser.TutorialStep;

            if (tutorialPhase < 2) {
                this.gameObject.transform.SetAsLastSibling ();
                UIManager.Instance.GetHomeUI().gameObject.SetActive(false);
                UIManager.Instance.GetHeaderUI().gameObject.SetActive(false);
            }
        }

        UIManager.Instance.GetGyro3dView().GetArenaCamera().SetActive (true);
        UIManager.Instance.cameraShader.SetActive(true);
        labelInputName.text = DataManager.Instance.GetLabel("lbl_please_input_name");
    }

    public void CheckNameLength()
    {
        // Submit is shown only for four or more characters. For example, "ABC" hides it and "ABCD"
        // shows it.
        if (nameInputField.text.Length >= 4)
        {
            submitNameButton.gameObject.SetActive(true);
        }
        else
        {
            submitNameButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the rejected name, shows the given message and re-runs the length check. The field is
    /// now empty, so that check hides the submit button.
    /// </summary>
    public void PreventDuplicateNickname(string msg)
    {
        if (btnSubmitPressed)
        {
            nameInputField.text = string.Empty;
            nameUsed.text = msg;
            nameUsed.gameObject.SetActive(true);
            CheckNameLength();
            btnSubmitPressed = false;
        }
    }

    public void PlaySound() {
        AudioManager.Instance.PlaySFX(SFX.button);
    }

    public void PlayBack() {
        AudioManager.Instance.PlaySFX(SFX.back_button);
    }

	/// <summary>
	/// Entry from the first panel. With no user record, or a record without a nickname, it goes to
	/// name entry (step41b). Otherwise it fills the battle card from the stored nickname and avatar
	/// and resumes at the saved phase.
	/// </summary>
	public void OnClick41aMakePlayerInfo(){
		if (pUser == null) { 
            step41a.SetActive (false);
            step41b.SetActive (true);
		}else if (pUser != null) {
            UIManager.Instance.GetHeaderUI().SetData();
            
			if (string.IsNullOrEmpty(pUser.Nickname)) { 
                step41a.SetActive (false);
                step41b.SetActive (true);
			}

            else if (pUser.Nickname != string.Empty) {
                if (pUser.Nickname != null)
                {
                    battleCardName.text = UserDataManager.Nickname.ToUpper();
                }

                string avatarName = UIManager.Instance.GetAvatarIconName(UserDataManager.AvatarId);
                battleCardAvatar.sprite = ResourceManager.Instance.GetSprite(avatarName);

                // Phases 3 to 6 all open the third phase container. Phase 7 also swaps step61a for
                // step631a inside it. Any value outside 0 to 7 leaves the panels unchanged.
                switch(UserDataManager.TutorialPhase)
                {
                    case 0:
                        step41a.SetActive(false);
                        step44.SetActive(true);
                        break;
                    case 1:
                        step41a.SetActive(false);
                        step45.SetActive(true);
                        AllreadyHaveBattleCard();
                        break;
                    case 2:
                        OnClick410bEnterStageTutorial();
                        break;
                    case 3:
                        OnClickContinueWinTutorial();
                        break;
                    case 4:
                        OnClickContinueWinTutorial();
                        break;
                   case 5:
                        OnClickContinueWinTutorial();
                        break;
                    case 6:
                        OnClickContinueWinTutorial();
                        break;
                    case 7:
                        firstPhase.SetActive(false);
                        secondPhase.SetActive(false);
                        thirdPhase.SetActive(true);
                        step61a.SetActive(false);
                        step631a.SetActive(true);
                        break;
                }
            }
        }
    }

    public void OnSuccesRegisterName()
    {
        // Needs non-empty input and counter at 0. The loading indicator is turned off only inside
        // this branch.
        if (nameInputField.text != string.Empty && counter == 0)
        {
            this.theName = nameInputField.text.ToUpper();
            battleCardName.text = this.theName;
            step42a.SetActive(false);
            step43a.SetActive(true);
            // lblStep4c gets '@' replaced by the stored nickname or, when that is empty, by
            // theName set just above.
            ReplaceString(lblStep4c);
            counter++;
            UIManager.Instance.ActivateLoadingProcess(false);
        }     
    }

    /// <summary>
    /// Fills the battle card the same way as the resume path in OnClick41aMakePlayerInfo, from the
    /// stored nickname and avatar id.
    /// </summary>
    void AllreadyHaveBattleCard()
    {
        if (pUser.Nickname != null)
        {
            battleCardName.text = UserDataManager.Nickname.ToUpper();
        }

        string avatarName = UIManager.Instance.GetAvatarIconName(UserDataManager.AvatarId);
        battleCardAvatar.sprite = ResourceManager.Instance.GetSprite(avatarName);
    }
		
	public void OnClick43aConfirmation(){
        step43a.SetActive (false);
		step44.SetActive (true);
	}

	/// <summary>
	/// Saves step 1 through UserDataManager and also sets the phase on the manager held by
	/// GameManager.
	/// </summary>
	public void OnClick44SelectAvatar(){
        UserDataManager.SetTutorialStep(1);      
        GameManager.Instance.tutorialManager.tutorialPhase = 1;
        step44.SetActive(false);
        ReplaceString(lblStep4f);
        step46a.SetActive(true);
    }

	public void OnClick45aConfirmationBattleCard(){
		step45a.SetActive (false);
		step45.SetActive (true);
	}

    public void OnClickConfirmationBattleCard()
    {
        step45.SetActive(false);
        step46a.SetActive(true);
    }

	public void OnClick47aSelectGyro(){
		step48a.SetActive (true);
	}

	public void OnClick48aSelectGyro(){
		ReplaceString (label49a);
		step48a.SetActive (false);
		step49a.SetActive (true);
	}
		
	/// <summary>
	/// Turns the chosen gyro name in label49a back into '%', so that after a new choice
	/// OnClick48aSelectGyro can fill in the new name.
	/// </summary>
	public void BackTo48aSelectGyro(){
		string oldLabel = label49a.text;
        oldLabel = oldLabel.Replace(pGyroSelected.name, "%");
        label49a.text = oldLabel;
		step49a.SetActive (false);
		step48a.SetActive (true);
	}

	/// <summary>
	/// Saves step 2 and then shows the step410a confirmation with '%' and '@' filled. It also turns
	/// off the loading indicator that OnClick49aConfirmationGyro turned on.
	/// </summary>
	public void OnSuccesChooseGyro(){
        UIManager.Instance.ActivateLoadingProcess(false);

        UserDataManager.SetTutorialStep (2);
        this.tutorialPhase = 2;
		ReplaceString (label410a);
		step49a.SetActive (false);
		step410a.SetActive (true);
        GameManager.Instance.SyncDailyReward();
        GameManager.Instance.SetDefaultItem();
	}

    /// <summary>
    /// Sends the CHOOSE_GYRO user activity with gyroIdSelected, the index set by
    /// GyroListTutorial.SelectGyro. The loading indicator stays on until OnSuccesChooseGyro hides
    /// it.
    /// </summary>
    public void OnClick49aConfirmationGyro(){
        UIManager.Instance.ActivateLoadingProcess(true);
        X_Client.Instance.CommandManager.DoUserActivity(Enums.USER_ACTIVITY_COMMAND.CHOOSE_GYRO, gyroIdSelected);
    }

    public void OnClick410aConfirmation(){
		step410a.SetActive (false);
		step410b.SetActive (true);
	}

	/// <summary>
	/// Switches to the second phase and shows the home and header UI hidden in OnEnable, then
	/// refreshes their data. Saved phase 2 also resumes here.
	/// </summary>
	public void OnClick410bEnterStageTutorial(){
		firstPhase.SetActive (false);
		secondPhase.SetActive (true);
		UIManager.Instance.GetHomeUI ().gameObject.SetActive (true);
		UIManager.Instance.GetHeaderUI ().gameObject.SetActive (true);
        UIManager.Instance.cameraShader.SetActive(false);
        UIManager.Instance.HideLoading();
        UIManager.Instance.HideMessagePopUp(true);
        UIManager.Instance.GetHeaderUI().SetData();
        UIManager.Instance.GetHomeUI().SetData();
    }

    public void OnClick52aClickBattle(){
		UIManager.Instance.GetHomeUI().ShowBattleMenu();
	}

	public void OnClick57ClickPVE(){
		UIManager.Instance.GetSelectMode().ShowSelectPveMode ();
	}

	public void OnClick59ClickBattleMode(){
		UIManager.Instance.GetSelectPveMode().ShowPveNormalMode ();
	}

	/// <summary>
	/// Opens the battle popup for the fixed tutorial stage "SE999". It then moves this panel last
	/// so its hints draw above the popup.
	/// </summary>
	public void OnClick510aSelectStage(){
		P_Stage stage = DataManager.Instance.GetStageById ("SE999");
		UIManager.Instance.GetPveStageSelection ().ShowBattlePopUp ();
		UIManager.Instance.GetPveStageSelection ().SetData (stage);
        this.transform.SetAsLastSibling();
    }

	/// <summary>
	/// Starts the fixed battle "GD004" on stage "SE999" and hides the stage selection. It then
	/// passes 0 to UserDataManager.SetEnergy and refreshes the header to show the new value.
	/// </summary>
	public void OnClick512aClickBattle(){
		AudioManager.Instance.PlaySFX (SFX.play_button);
		UIManager.Instance.ShowLoading ();
		UIManager.Instance.GetPveStageSelection ().CloseBattlePopUp ();
		GameManager.Instance.GoToBattle ("GD004", "SE999", 0);
		AudioManager.Instance.SetBGMBattle (UiPveStageSelection.SelectRank.kilo);
        UIManager.Instance.GetPveStageSelection().gameObject.SetActive(false);
        int completeStage = 0;
        UserDataManager.SetEnergy(completeStage);
        UIManager.Instance.GetHeaderUI().SetData();
    }

	public void StartTutorialBattle(){
		StartCoroutine (_StartTutorialBattle ());
	}
	/// <summary>
	/// Waits one second of scaled time before showing the tutorial battle overlay.
	/// </summary>
	IEnumerator _StartTutorialBattle(){
		yield return new WaitForSeconds (1f);
        tutorialbattle.SetActive(true);
    }

	public void StartBatlleGameplay(){
		StartCoroutine (GameplayManager.Instance.HideStartLabelAndBegin ());
    }

	public void Show525aWin(){
		step525a.SetActive (true);
		ReplaceString (label252a);
	}

	/// <summary>
	/// Shows only the third phase container. Saved phases 3 to 7 and the win screen all pass
	/// through here.
	/// </summary>
	public void OnClickContinueWinTutorial(){
		firstPhase.SetActive (false);
		secondPhase.SetActive (false);
		thirdPhase.SetActive (true);
	}

	public void OnClick62GoToWorkshop(){
        UIManager.Instance.GetHomeUI().ShowWorkshopMenu();
    }

	/// <summary>
	/// Called when the workshop is shown. Phases 5 and 6 show the same hint, and any other phase
	/// shows nothing.
	/// </summary>
	public void CheckTutorialStepOnWorkshop(){
		switch (tutorialPhase) {
		case 3:
			step65a.SetActive (true);
			break;
		case 4:
			step615c.SetActive (true);
			break;
		case 5:
			step620b.SetActive (true);
			break;
		case 6:
			step620b.SetActive (true);
			break;
		}
	}

	public void OnGetRandomBlueprint(){
		step613.SetActive (false);
	}
		
	/// <summary>
	/// The close-popup hint appears only in phase 4.
	/// </summary>
	public void CheckClosePopUpStateTutorial(){
		if (tutorialPhase == 4) {
			step615a.SetActive (true);
		}
	}

	public void OnCloseConvertMenu(){
		step620a.SetActive (true);
		ReplaceString (label620a);
	}

    public void OnCloseSetAugmented(){
		step620a.SetActive (false);
		step623.SetActive (false);
		step624a.SetActive (true);
	}

	public void OnCloseSetItem(){
		step624a.SetActive (false);
		step620a.SetActive (false);
		step626.SetActive (false);
        step627a.SetActive(true);
    }

	/// <summary>
	/// Phase 5 shows the augment-choice hint (step622a) and phase 6 the step625a hint; other phases
	/// show none.
	/// </summary>
	public void CheckTutorialOnAugmentedTab(){
		switch (tutorialPhase) {
		case 5:
			step622a.SetActive (true);
			break;
		case 6:
			step625a.SetActive (true);
			break;
		}
	}
	/// <summary>
	/// The workshop is told the current activity is Convert. The blueprint and gyro-data pickers
	/// below set the same value.
	/// </summary>
	public void OnClick66OnClickConvert(){
		UIManager.Instance.GetWorkshop ().OpenConvert ();
		UIManager.Instance.GetWorkshop ().doUserActivity = UiWorkshopMenu.DoUserActivity.Convert;	
	}

	public void OnClick611OpenChooseBlueprint(){
		UIManager.Instance.GetWorkshop ().OpenChooseRandomBlueprint ();
		UIManager.Instance.GetWorkshop ().doUserActivity = UiWorkshopMenu.DoUserActivity.Convert;	
	}

	public void OnClick6112OpenChooseGyroData(){
		UIManager.Instance.GetWorkshop ().OpenChooseGyroData ();
		UIManager.Instance.GetWorkshop ().doUserActivity = UiWorkshopMenu.DoUserActivity.Convert;	
	}

	public void OnCloseSelectBlueprintCOnvert(){
		step611.SetActive (false);
		step6111.SetActive (true);
	}
		
	public void OnCloseSelectGyroDataConvert(){
		step6112.SetActive (false);
		step612a.SetActive (true);
	}

	public void OnClick613Convert(){
		UIManager.Instance.GetWorkshop ().ConvertGyroData ();
	}

	/// <summary>
	/// Moves the workshop inventory tab under step617a as its first child, so the tab appears
	/// inside the highlighted step. OnBuildedGyro moves it back.
	/// </summary>
	public void OnClick616OpenBuild(){
        UIManager.Instance.GetWorkshop().OpenBuild();
        Transform tab = UIManager.Instance.GetWorkshop().GetInventoryTab();
        tab.transform.SetParent(step617a.transform);
        tab.SetAsFirstSibling();
    }

	/// <summary>
	/// Returns the tab to the workshop at the fixed sibling index 2, not at an index saved
	/// beforehand. A change to the workshop's child order needs this number changed too.
	/// </summary>
	public void OnBuildedGyro(){
		step617a.gameObject.SetActive(false);

        Transform tab = UIManager.Instance.GetWorkshop().GetInventoryTab();
        tab.transform.SetParent(UIManager.Instance.GetWorkshop().transform);
        tab.SetSiblingIndex(2);
    }

    public void OnBackFromConvertMenu(){
		step20a.SetActive (true);
	}

	public void OnClick621OpenAugmented(){
		UIManager.Instance.GetWorkshop().OpenAugmentation();
	}

	public void OnClick623OpenChooseAugmented(){
		UIManager.Instance.GetWorkshop().OpenChooseAugmented(0);
	}

	public void OnEquippedAugmented(){
		step620a.SetActive (false);
		step623.SetActive (false);
		step624a.SetActive (true);
	}

	public void OnClick626OpenChoosePotion(){
        UIManager.Instance.GetWorkshop().OpenChoosePotion(0);
    }

	public void OnEquippedPotion(){
		step626.SetActive (false);
		step627a.SetActive (true);
	}

	public void OnClick628OpenHelp(){
		UIManager.Instance.GetHeaderUI ().OpenHelp();
	}

	public void OnCloseHelp(){
		step624a.SetActive (false);
		step629a.SetActive (true);
	}

	public void OnClick630OnClickBack(){
		UIManager.Instance.SetState (UIManager.ViewState.Home, true);
	}

	public void OnClick632OpenGyropedia(){
		UIManager.Instance.GetHomeUI ().ShowManageGyroList ();
		step632.SetActive (false);
	}

	/// <summary>
	/// Moves the gyro list container under step634 so it shows inside the highlight, and brings the
	/// jump button to the front. It then listens to scrolling so OnValueChangetGyroList can hide
	/// that button.
	/// </summary>
	public void OnClick633a(){
		Transform gyroList = UIManager.Instance.GetManageGyroList().GetContainerList();
		gyroList.SetParent (step634);
        goToRegalThornButton.SetAsLastSibling();
        UIManager.Instance.GetManageGyroList().GetContainerListScrollRect().onValueChanged.AddListener(a => OnValueChangetGyroList());
	}

	/// <summary>
	/// Reverses OnClick633a: the list goes back under its own parent at sibling index 4.
	/// RemoveAllListeners clears every runtime listener on that scroll rect, not only the one added
	/// in OnClick633a.
	/// </summary>
	public void OnClickGyroList(){
		step634.gameObject.SetActive (false);
		Transform gyroList = UIManager.Instance.GetManageGyroList().GetContainerList();
		gyroList.SetParent (UIManager.Instance.GetManageGyroList().transform);
		gyroList.SetSiblingIndex (4);
		step635a.SetActive (true);
        UIManager.Instance.GetManageGyroList().GetContainerListScrollRect().onValueChanged.RemoveAllListeners();
    }

    /// <summary>
    /// Jumps the scroll content to local x -2500 and keeps the current y and z.
    /// </summary>
    public void GoToRectRegalThorn()
    {
        var pos = UIManager.Instance.GetManageGyroList().GetContainerListScrollRect().content.localPosition;
        UIManager.Instance.GetManageGyroList().GetContainerListScrollRect().content.localPosition = new Vector3(-2500, pos.y, pos.z);
    }

    /// <summary>
    /// Hides the jump button once the content's world-space x reaches -1500 or less. Note that this
    /// checks world position, while GoToRectRegalThorn sets the local position.
    /// </summary>
    public void OnValueChangetGyroList()
    {
        if(UIManager.Instance.GetManageGyroList().GetContainerListScrollRect().content.position.x <= -1500f)
        {
            goToRegalThornButton.gameObject.SetActive(false);
        }
    }

	public void OnClick639EquipGyro(){
		UIManager.Instance.GetManageGyroInfo ().EquipGyro ();
	}


	/// <summary>
	/// Saves step 8 and clears GameManager.isTutorial before returning home. It then resets each
	/// phase to its first step (step41a, step51a, step61a) and clears the name input and error
	/// label, so a later enable starts clean. Google sign-in is attempted only when both auto-login
	/// and automatic sign-in are allowed.
	/// </summary>
	public void OnFinishTutorial()
	{
		tutorialPhase = 8;
        UserDataManager.SetTutorialStep(8);
        GameManager.Instance.isTutorial = false;
        UIManager.Instance.SetState(UIManager.ViewState.Home, true);
        GameManager.Instance.OpenPopUpNews();

        step641.SetActive (false);
		step61a.SetActive (true);

		thirdPhase.SetActive (false);
		step51a.SetActive (true);

		firstPhase.SetActive (true);
		step41a.SetActive (true);
        step410b.SetActive(false);

        ifNickname.EmptyInputField();
        nameUsed.gameObject.SetActive(false);

        this.gameObject.SetActive(false);

        if (PlatformScript.Instance.isAutoLogin && PlatformScript.Instance.IsAllowedAutoGPGS) {
            PlatformScript.Instance.SignInGooglePlatform();
        }
	}

	/// <summary>
	/// Restores normal game speed by setting the time scale back to 1.
	/// </summary>
	public void ContinueBattle(){
		Time.timeScale = 1f;
	}

	void ReplaceString(TextMeshProUGUI tmText){
		StartCoroutine (WaitToReplaceString (tmText));
	}

	/// <summary>
	/// Reads the label one fixed-update tick after the step is shown. Each '@' becomes the stored
	/// nickname, or theName when the nickname is null or empty, and each '%' becomes
	/// pGyroSelected.name. For example, "HI @" with nickname "ZED" becomes "HI ZED"; text with
	/// neither mark is written back unchanged.
	/// </summary>
	IEnumerator WaitToReplaceString(TextMeshProUGUI tmText){
		yield return new WaitForFixedUpdate ();
		string newLabel = tmText.text;

		if (Regex.IsMatch (newLabel, @"@")) {
			if (UserDataManager.Nickname != string.Empty && UserDataManager.Nickname != null) {
                newLabel = newLabel.Replace("@", UserDataManager.Nickname);
            } else {
                newLabel = newLabel.Replace("@", this.theName);
            }
		}

		if (Regex.IsMatch (newLabel, @"%")) {
			newLabel = newLabel.Replace ("%", pGyroSelected.name);
		}

		tmText.text = newLabel;
	}
}
