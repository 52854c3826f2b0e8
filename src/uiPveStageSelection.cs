/*
 * Runs a single-player stage-selection screen, grouped into three rank tiers. Show turns the
 * screen on, then showEnum waits one fixed step and reapplies the current tier through SetRank.
 * SetRank rebuilds the stage list from DataViewManager and dims mega or giga when the unlock flag
 * set by GetGyroHave is false. SetData fills in one stage's enemy, skills, rewards and energy
 * cost. ShowBattlePopUp lifts the battle popup onto the main canvas, and ToBattle either starts
 * the battle or shows the energy popup. The alreadyOnThisMenu flag gates ClearStageList, and
 * lastScrollValue carries the list's scroll position from the popup back into SetRank.
 */
using UnityEngine;
using UnityEngine.UI;
using server;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class UiPveStageSelection : MonoBehaviour {

  /// <summary>
  /// Tiers in ascending order; kilo is the enum default, so a fresh instance starts on kilo.
  /// </summary>
  public enum SelectRank
  {
	kilo,
	mega,
	giga
  }

  [SerializeField]
  GameObject lblNormalMode;
  [SerializeField]
  GameObject lblBossMode;

  [SerializeField]
  TextMeshProUGUI lblGyroName, lblSkillName, lblSkillDesc;

  [SerializeField]
  RectTransform backgroundKilo, backgroundMega, backgroundGiga, outerCircle, circleRank;

  [SerializeField]
  Image circleRankImage;

  [SerializeField]
  GameObject disableRankKilo, disableRankMega, disableRankGiga,
			 enableRankKilo, enableRankMega, enableRankGiga;

  [SerializeField]
  TextMeshProUGUI lblEnergyValue;

  [SerializeField]
  RectTransform stageInfo, battleButton, battleButtonGlow;

  [SerializeField]
  GameObject nextSkillButton, prevSkillButton;

  [SerializeField]
  GameObject buttonSkillVfx;

  [SerializeField]
  GameObject dimmer;
  [SerializeField]
  TextMeshProUGUI lockText;

  /// <summary>
  /// Set by SetRank from UIManager's per-tier colour string and parsed at the end of SetRank.
  /// </summary>
  string hexColor;
  string toSkillInfo;
  /// <summary>
  /// Index of the skill being shown, kept in the range 0 to skillEnemyValue-1 by nextButton and
  /// prevButton.
  /// </summary>
  int skillCount;
  public SelectRank selectedState;

  /// <summary>
  /// Scroll position saved when the battle popup opens; SetRank restores it when called with
  /// isDefault false.
  /// </summary>
  private float lastScrollValue;

  /// <summary>
  /// These only change from false to true in GetGyroHave, and only LogOut resets them.
  /// </summary>
  public bool isMegaUnlock = false, isGigaUnlock = false;

  StageType pveMode = StageType.NormalMode;

  [SerializeField]
  Image gyroIcon;
  [SerializeField]
  ScrollRect stageScroll;
  [SerializeField]
  RectTransform StageListContainer, rewardContainer;
  [SerializeField]
  Image[] skillIcon;
  [SerializeField]
  StageRewardList[] rewardList;

  [SerializeField]
  GameObject rewardDescBox;

  [SerializeField]
  StageList stageListPrefab;

  StageList[] stageLists;
  
  [SerializeField]
  StageRewardList ItemListPrefab;

  [SerializeField]
  GameObject gyroChildContainer;
  [SerializeField]
  Image[] iconGyroChild;

  [SerializeField]
  GameObject popUpBattle;


  /// <summary>
  /// Stage IDs copied from UserDataManager by SyncUnlockedStages; a null source entry leaves a null
  /// at the same index.
  /// </summary>
  public string[] unlockedStage;

  private string enemyGyroName;
  private string[] enemySkillName;
  private string[] enemySkillDesc;

  private string enemygyroId;
  /// <summary>
  /// Skill count of mainEnemy; it sizes the skill name and description arrays and bounds skill
  /// cycling.
  /// </summary>
  private int skillEnemyValue;

  /// <summary>
  /// Becomes true once SetRank has filled the stage list, and ClearStageList destroys entries only
  /// while it is true.
  /// </summary>
  private bool alreadyOnThisMenu = false;

  private P_Gyro[] gyroEnemy;
  private P_Gyro mainEnemy;

  private P_Stage stage;

  /// <summary>
  /// Loads one stage into the popup. In normal mode only the first enemy is used. In boss mode
  /// every enemy is copied in turn, so mainEnemy, its id, name and skill count end up as those of
  /// the last enemy. Only the first three enemies get a child icon.
  /// </summary>
  public void SetData(P_Stage stg)
  {
    stage = stg;

    gyroEnemy = new P_Gyro[stg.enemies.Length];
    if (pveMode == StageType.NormalMode)
    {
      gyroEnemy[0] = stg.enemies[0];
      mainEnemy = gyroEnemy[0];
      enemygyroId = mainEnemy.id;

      enemyGyroName = mainEnemy.name;
      this.lblGyroName.text = enemyGyroName.ToUpper();
      // The coroutine writes the label again 0.1 s later, reading enemyGyroName at that moment. In
      // boss mode every started coroutine therefore writes the last enemy's name.
      StartCoroutine(WaitToSetEnemyGyroName());
      skillEnemyValue = mainEnemy.skills.Length;

      gyroChildContainer.SetActive(false);
    }
    else if (pveMode == StageType.BossMode)
    {
      gyroChildContainer.SetActive(true);
      for(int i=0; i<stg.enemies.Length; i++)
      {
        gyroEnemy[i] = stg.enemies[i];
        mainEnemy = stg.enemies[i];
        enemygyroId = mainEnemy.id;

        enemyGyroName = mainEnemy.name;
        this.lblGyroName.text = enemyGyroName.ToUpper();
        StartCoroutine(WaitToSetEnemyGyroName());
        skillEnemyValue = mainEnemy.skills.Length;

        if(i < 3)
          iconGyroChild[i].sprite = ResourceManager.Instance.GetSprite(gyroEnemy[i].id);
      }
    }

    // The big icon uses enemygyroId, which in boss mode is the last enemy's id.
    gyroIcon.sprite = ResourceManager.Instance.GetSprite(enemygyroId);

    enemySkillName = new string[skillEnemyValue];
    enemySkillDesc = new string[skillEnemyValue];

    // The template text is looked up by the label's GameObject name and filled with the cost, so
    // renaming that object changes which text is fetched.
    string context = X_Client.Instance.DatabaseManager.uis.GetContentByName(lblEnergyValue.name);
    string result = server.Util.GetFormattedString(context, stg.cost.ToString());
    lblEnergyValue.text = result;


	  P_StageDrop stageDropData = stg.stageDrop;

    // Destroys the previous stage's reward items first. On the first call this also destroys any
    // items assigned in the inspector.
    ClearRewardList();

    // With no drop data, rewardList stays the empty array left by ClearRewardList.
    if (stageDropData != null)
    {
      rewardList = new StageRewardList[stageDropData.details.Length];
      for (int i = 0; i < rewardList.Length; i++)
      {
        rewardList[i] = Instantiate(ItemListPrefab, rewardContainer);
        rewardList[i].SetData(stageDropData.details[i].ItemID, true, stageDropData.details[i].ItemQuantity, false);
      }
    }

    for (int i = 0; i < skillEnemyValue; i++)
    {
      enemySkillName[i] = mainEnemy.skills[i].name;
      enemySkillDesc[i] = mainEnemy.skills[i].description;
      skillIcon[i].sprite = ResourceManager.Instance.GetSprite(mainEnemy.skills[i].id);
    }

    // With zero skills neither branch runs, so the cycling buttons keep their previous state.
    if (mainEnemy.skills.Length > 1)
    {
      nextSkillButton.SetActive(true);
      prevSkillButton.SetActive(true);
    }
    else if (mainEnemy.skills.Length == 1)
    {
      nextSkillButton.SetActive(false);
      prevSkillButton.SetActive(false);
    }

    // Only counts of one to three are covered; any other count leaves the icons' enabled states
    // unchanged.
    switch (skillEnemyValue)
    {
      case 1:
        skillIcon[0].enabled = true;
        skillIcon[1].enabled = false;
        skillIcon[2].enabled = false;
        break;
      case 2:
        skillIcon[0].enabled = true;
        skillIcon[1].enabled = true;
        skillIcon[2].enabled = false;
        break;
      case 3:
        skillIcon[0].enabled = true;
        skillIcon[1].enabled = true;
        skillIcon[2].enabled = true;
        break;
    }

    skillCount = 0;
    skillIcon[0].color = Color.white;;
    skillIcon[1].color = Color.grey;;
    skillIcon[2].color = Color.grey;
    lblSkillName.text = enemySkillName[0].ToUpper();
    StartCoroutine( WaitToSetEnemyGyroSkillName(0) );
    lblSkillDesc.text = enemySkillDesc[0];

    // This repeats the setup above through ChangeSkillInfo, which also plays the button sound and
    // upper-cases the description. The shown description therefore ends in capitals.
    ChangeSkillInfo(0);
  }

  /// <summary>
  /// Opens the battle popup over everything else and makes the device back button close it.
  /// </summary>
  public void ShowBattlePopUp ()
  {
    // Saved so that a later SetRank(..., false) can restore where the list was scrolled.
    lastScrollValue = stageScroll.horizontalNormalizedPosition;
    
    SingletonMonoBehaviour<UIManager>.Instance.makeDimmerForPopup();
    // Reparenting to the UIManager canvas and moving to the last sibling draws the popup above the
    // rest of that canvas; CloseBattlePopUp moves it back under this object.
    popUpBattle.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.canvas.transform);
    popUpBattle.transform.SetAsLastSibling();
    popUpBattle.SetActive(true);

    //Show Stage Info Popup
    LeanTween.scale(stageInfo, new Vector3(1,1,1), 0.2f)
      .setEase(LeanTweenType.easeInQuad)
      .setFrom(new Vector3(1,0,1));
    // The stage info and battle button grow from zero height to full size in 0.2 s while fading in
    // over 0.3 s.
    LeanTween.alpha(stageInfo, 1, 0.3f)
      .setEase(LeanTweenType.easeInQuad)
      .setFrom(new Vector3(0,0,0));


    //Show Battle Button
    LeanTween.scale(battleButton, new Vector3(1,1,1), 0.2f)
        .setEase(LeanTweenType.easeInQuad)
        .setFrom(new Vector3(1,0,1));

    LeanTween.alpha(battleButton, 1, 0.3f)
      .setEase(LeanTweenType.easeInQuad)
      .setFrom(new Vector3(0,0,0));

    LeanTween.scale(battleButtonGlow, new Vector3(1,1,1), 0.2f)
        .setEase(LeanTweenType.easeInQuad)
        .setFrom(new Vector3(1,0,1));

    // The highlight effect starts on the first skill icon, matching skillCount 0 as set by
    // SetData.
    buttonSkillVfx.transform.SetParent(skillIcon[0].transform);
    buttonSkillVfx.transform.localPosition = Vector3.zero;

    SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(
        new System.Action(CloseBattlePopUp)
    );
  }

  /// <summary>
  /// Reverses ShowBattlePopUp: removes the dimmer, returns the popup under this object, hides it
  /// and hands the device back button to BackToPveMode.
  /// </summary>
  public void CloseBattlePopUp ()
  {
    SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.back_button);
    SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
    popUpBattle.transform.SetParent(this.transform);
    popUpBattle.transform.SetAsLastSibling();
    popUpBattle.SetActive(false);
    
    SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(
      new System.Action(BackToPveMode)
    );
  }

  /// <summary>
  /// Reads enemySkillName when the 0.1 s delay ends, so a SetData call during the wait changes what
  /// gets written.
  /// </summary>
  IEnumerator WaitToSetEnemyGyroSkillName(int count)
  {
    yield return new WaitForSeconds(0.1f);
    lblSkillName.text = enemySkillName[count].ToUpper();
  }

  IEnumerator WaitToSetEnemyGyroName()
  {
    yield return new WaitForSeconds(0.1f);
    this.lblGyroName.text = enemyGyroName.ToUpper();
  }

  /// <summary>
  /// Leaves this screen: Hide clears the stage list, then the header gyro is hidden and UIManager
  /// switches to the PVE view.
  /// </summary>
  public void BackToPveMode()
  {
    Hide();

    SingletonMonoBehaviour<UIManager>.Instance.HideEquipGyroOnHeader();
    
    SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.back_button);
    SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.PVE, true);
  }

  void SetStageType(StageType _pveMode)
  {
    pveMode = _pveMode;
  }

  public StageType GetStageType()
  {
    return pveMode;
  }

  /// <summary>
  /// If UserDataManager has no unlocked stages, unlockedStage keeps its previous value.
  /// </summary>
  public void SyncUnlockedStages ()
  {
    if (UserDataManager.UnlockedStages != null)
    {
      this.unlockedStage = new string[UserDataManager.UnlockedStages.Length];
      for (int i = 0; i < UserDataManager.UnlockedStages.Length; i++)
      {
        if (UserDataManager.UnlockedStages [i] != null)
        {
          this.unlockedStage [i] = UserDataManager.UnlockedStages [i].StageID;
        }
      }
    }
  }
    
    /******
     * Show() 
     * - Handles showing of the Stage Selection
     *  - Shows Stage info based on current gyro rank
    ******/
  public void Show(StageType _pveMode, bool isDefault = true)
  {
    // Refreshes the mega and giga unlock flags before any list is built, because SetRank reads
    // them to decide on the lock dimmer.
    GetGyroHave();

    ClearStageList();

    // circleRank turns 359 degrees every 5 seconds, repeating without end, while the glow pulses
    // in and out over 1.5 s.
    LeanTween.cancel(circleRank.gameObject);
    LeanTween.cancel(battleButtonGlow.gameObject);
    LeanTween.rotateAround(circleRank, new Vector3(0,0,1), 359, 5)
      .setRepeat(-1);

    LeanTween.alpha(battleButtonGlow, 1, 1.5f)    
      .setEase(LeanTweenType.easeInQuad)
      .setFrom(new Vector3(0,0,0))
      .setRepeat(-1)
      .setLoopPingPong();

    SingletonMonoBehaviour<UIManager>.Instance.ShowEquipGyroOnHeader();

    SingletonMonoBehaviour<UIManager>.Instance.SetMenuBefore (this.gameObject);
    this.gameObject.SetActive (true);
    // The rest of the setup runs in showEnum, which resumes only after the next fixed update.
    StartCoroutine(showEnum(_pveMode, isDefault));
  }

  /// <summary>
  /// Resets the list flag, wires the back buttons, shows the mode label and reapplies the tier kept
  /// in selectedState, so reopening the screen returns to the last chosen tier.
  /// </summary>
  IEnumerator showEnum(StageType _pveMode, bool isDefault = true)
  {
    yield return new WaitForFixedUpdate();
    
    // Clears once more, then marks the list as not built, so the clear at the start of SetRank
    // does nothing on this pass.
    ClearStageList();
    alreadyOnThisMenu = false;

	SingletonMonoBehaviour<UIManager>.Instance.SetBtnBackCallback (new System.Action (BackToPveMode));

    // While the rate-us dialog is visible, the device back button goes to its NotNowButton;
    // otherwise it leaves this screen.
    if (!SingletonMonoBehaviour<UIManager>.Instance.GetRateUs ().gameObject.activeInHierarchy) {
      SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(
        new System.Action(BackToPveMode)
      );
    } else if (SingletonMonoBehaviour<UIManager>.Instance.GetRateUs ().gameObject.activeInHierarchy) {
      
	  SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(
		new System.Action(SingletonMonoBehaviour<UIManager>.Instance.GetRateUs().NotNowButton)
	  );
    }

    if(_pveMode == StageType.NormalMode)
    {
      lblNormalMode.SetActive(true);
      lblBossMode.SetActive(false);
    }
    else
    {
      lblNormalMode.SetActive(false);
      lblBossMode.SetActive(true);
    }
      

    SetStageType (_pveMode);
	// Each case sets the same tier toggles that SetRank sets, and passes isDefault on so a scroll
	// position can be restored.
	switch (this.selectedState) {
	case SelectRank.kilo:
		this.selectedState = SelectRank.kilo;
		SetRank(SelectRank.kilo, isDefault);
		disableRankKilo.SetActive(false);
		disableRankMega.SetActive(true);
		disableRankGiga.SetActive(true);

		enableRankKilo.SetActive(true);
		enableRankMega.SetActive(false);
		enableRankGiga.SetActive(false);
		break;
	case SelectRank.mega:
		this.selectedState = SelectRank.mega;
		SetRank(SelectRank.mega, isDefault);
		disableRankKilo.SetActive(true);
		disableRankMega.SetActive(false);
		disableRankGiga.SetActive(true);

		enableRankKilo.SetActive(false);
		enableRankMega.SetActive(true);
		enableRankGiga.SetActive(false);
		break;
	case SelectRank.giga:
		this.selectedState = SelectRank.giga;
		SetRank(SelectRank.giga, isDefault);
		disableRankKilo.SetActive(true);
		disableRankMega.SetActive(true);
		disableRankGiga.SetActive(false);

		enableRankKilo.SetActive(false);
		enableRankMega.SetActive(false);
		enableRankGiga.SetActive(true);
		break;
	}
    
    rewardDescBox.SetActive(false);

  }
  /// <summary>
  /// Positions the description box at the x of the reward item at count, which must be a valid
  /// index into rewardList.
  /// </summary>
  public void ShowRewardDesc (int count)
  {
    ShowRewardDescBoxPosition(rewardList[count].transform.localPosition.x);
  }

  /// <summary>
  /// Only x is taken from the reward item; the box keeps its own y and z. Both values are local
  /// positions, each in its own parent's space.
  /// </summary>
  void ShowRewardDescBoxPosition (float positionX)
  {
    rewardDescBox.SetActive(true);
    RectTransform rewardBoxRect = rewardDescBox.GetComponent<RectTransform>();
    Vector3 rewardBoxPosition = new Vector3( 0, rewardBoxRect.localPosition.y, rewardBoxRect.localPosition.z );
    rewardDescBox.transform.localPosition = new Vector3( positionX, rewardBoxPosition.y, rewardBoxPosition.z );
  }

  public void HideRewardDesc ()
  {
    rewardDescBox.SetActive(false);
  }

  /******
   * Select[Kilo/Mega/Giga]Rank()
   * - This function is called when you press the corresponding button
  ******/
  public void SelectKiloRank()
  {
    SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.menu_button);
    if(this.selectedState != SelectRank.kilo)
    {
      this.selectedState = SelectRank.kilo;
      ClearStageList();
      SetRank(SelectRank.kilo);
    }
    else
      return;
  }

  public void SelectMegaRank()
  {
    SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.menu_button);
    if(this.selectedState != SelectRank.mega)
    {
      this.selectedState = SelectRank.mega;
      ClearStageList();
      SetRank(SelectRank.mega);
    }
    else
      return;
  }

  public void SelectGigaRank()
  {
    SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.menu_button);
    if(this.selectedState != SelectRank.giga)
    {
      this.selectedState = SelectRank.giga;
      ClearStageList();
      SetRank(SelectRank.giga);
    }
    else
      return;
  }

  /// <summary>
  /// Unity's Destroy takes effect at the end of the frame, so childCount stays the same during the
  /// loop and every child is reached.
  /// </summary>
  public void ClearStageList()
  {
    if (alreadyOnThisMenu)
    {
      for (int i = 0; i < StageListContainer.childCount; i++)
      {
        Destroy(StageListContainer.transform.GetChild(i).gameObject);
      }
      stageLists = null;
    }
  }

  /// <summary>
  /// Hides each reward item's description box, but only once the stage list has been built.
  /// </summary>
  public void CloseAllStageRewardDesc()
  {
    if (alreadyOnThisMenu)
    {
      for (int i = 0; i < rewardList.Length; i++)
      {
        rewardList[i].descriptionBox.SetActive(false);
      }
      stageLists = new StageList[0];
    }
  }

  private void ClearRewardList()
  {
    if (rewardList != null)
    {
      for (int i = 0; i < rewardList.Length; i++)
      {
        Destroy(rewardList[i].gameObject);
      }
      rewardList = new StageRewardList[0];
    }
  }

  /******
   * SetRank()
   * - Needs option for what rank to set
   * Sets the appropriate Rank then fetches data
  ******/
  public void SetRank(SelectRank selectRank, bool isDefault = true)
  {
    // A one-off half-second spin, separate from the endless rotation started in Show.
    LeanTween.rotateAround(circleRank, new Vector3(0, 0, 0.5f), 359, 0.5f);
    selectedState = selectRank;
    switch(selectRank)
    {
      case SelectRank.kilo:
        dimmer.SetActive(false);
        lockText.gameObject.SetActive (false);
        ClearStageList();
        disableRankKilo.SetActive(false);
        disableRankMega.SetActive(true);
        disableRankGiga.SetActive(true);

        enableRankKilo.SetActive(true);
        enableRankMega.SetActive(false);
        enableRankGiga.SetActive(false);

        backgroundKilo.gameObject.SetActive(true);
        backgroundMega.gameObject.SetActive(false);
        backgroundGiga.gameObject.SetActive(false);

        circleRankImage.sprite = ResourceManager.Instance.GetSprite("circle_kilo");

        hexColor = SingletonMonoBehaviour<UIManager>.Instance.hexColorKilo;
        var stages = DataViewManager.GetStages(pveMode, GyroRank.Kilo);
        stageLists = new StageList[stages.Length];
        for(int i = 0; i < stages.Length; i++)
        {
          stageLists[i] = Instantiate(stageListPrefab, StageListContainer);
          stageLists[i].SetData(stages[i], this, i+1, SelectRank.kilo);

          // In normal mode the kilo list turns off the line on its second-to-last entry, and in
          // boss mode on its last; the mega and giga lists always turn it off on the last entry.
          if (i == stages.Length-2 && pveMode == StageType.NormalMode)
            stageLists[i].DisableLine();
          if (i == stages.Length-1 && pveMode == StageType.BossMode)
            stageLists[i].DisableLine();
        }

        SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().arena[0].SetActive(true);
        SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().arena[1].SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().arena[2].SetActive(false);

        // Set only after the entries exist, so a later ClearStageList knows there is something to
        // destroy.
        alreadyOnThisMenu = true;
        break;
      case SelectRank.mega:
        ClearStageList();
        disableRankKilo.SetActive(true);
        disableRankMega.SetActive(false);
        disableRankGiga.SetActive(true);

        enableRankKilo.SetActive(false);
        enableRankMega.SetActive(true);
        enableRankGiga.SetActive(false);

        backgroundKilo.gameObject.SetActive(false);
        backgroundMega.gameObject.SetActive(true);
        backgroundGiga.gameObject.SetActive(false);

        circleRankImage.sprite = ResourceManager.Instance.GetSprite("circle_mega");

        hexColor = SingletonMonoBehaviour<UIManager>.Instance.hexColorMega;
        var stagesMega = DataViewManager.GetStages(pveMode, GyroRank.Mega);
        stageLists = new StageList[stagesMega.Length];
        for (int i = 0; i < stagesMega.Length; i++)
        {
          stageLists[i] = Instantiate(stageListPrefab, StageListContainer);
          stageLists[i].SetData(stagesMega[i], this, i+1, SelectRank.mega);
          if (i == stagesMega.Length-1)
            stageLists[i].DisableLine();
        }

        SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().arena[0].SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().arena[1].SetActive(true);
        SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().arena[2].SetActive(false);

        alreadyOnThisMenu = true;
		if ( !isMegaUnlock ) {
			dimmer.SetActive(true);
			lockText.gameObject.SetActive (true);
			string context = X_Client.Instance.DatabaseManager.uis.GetContentByName(lockText.name);
			// The lock template is filled with the tier name in capitals; for mega that argument
			// is "MEGA".
			string result = server.Util.GetFormattedString(context, selectRank.ToString().ToUpper());
			lockText.text = result;
		} else {
			dimmer.SetActive(false);
			lockText.gameObject.SetActive (false);
		}
        break;
      case SelectRank.giga:
        ClearStageList();
        disableRankKilo.SetActive(true);
        disableRankMega.SetActive(true);
        disableRankGiga.SetActive(false);

        enableRankKilo.SetActive(false);
        enableRankMega.SetActive(false);
        enableRankGiga.SetActive(true);

        backgroundKilo.gameObject.SetActive(false);
        backgroundMega.gameObject.SetActive(false);
        backgroundGiga.gameObject.SetActive(true);

        circleRankImage.sprite = ResourceManager.Instance.GetSprite("circle_giga");
        
        hexColor = SingletonMonoBehaviour<UIManager>.Instance.hexColorGiga;
        var stagesGiga = DataViewManager.GetStages(pveMode, GyroRank.Giga);
        stageLists = new StageList[stagesGiga.Length];
        for (int i = 0; i < stagesGiga.Length; i++)
        {
          stageLists[i] = Instantiate(stageListPrefab, StageListContainer);
          stageLists[i].SetData(stagesGiga[i], this, i+1, SelectRank.giga);
          if (i == stagesGiga.Length-1)
            stageLists[i].DisableLine();
        }

        SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().arena[0].SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().arena[1].SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().arena[2].SetActive(true);

        alreadyOnThisMenu = true;
		if ( !isGigaUnlock ) {
			dimmer.SetActive(true);
			lockText.gameObject.SetActive (true);
			string context = X_Client.Instance.DatabaseManager.uis.GetContentByName(lockText.name);
			string result = server.Util.GetFormattedString(context, selectRank.ToString().ToUpper());
			lockText.text = result;
		} else {
			dimmer.SetActive(false);
			lockText.gameObject.SetActive (false);
		}
        break;
    }
	// ForceUpdateCanvases lays out the newly created entries first, so the restored position
	// applies to the list's new size. The saved value is clamped to 0 to 1.
	if ( !isDefault ) {
		Canvas.ForceUpdateCanvases();
		stageScroll.horizontalNormalizedPosition = Mathf.Clamp (lastScrollValue, 0f, 1f);
	}
    Color myColorOuter;
    ColorUtility.TryParseHtmlString (hexColor, out myColorOuter);
  }

	/// <summary>
	/// Scans the gyro states: any gyro whose current rank is Mega and whose state is Unlocked turns
	/// on the mega flag, and likewise for Giga. A flag that is already true is not checked again.
	/// </summary>
	void GetGyroHave() {
		if (this.isMegaUnlock == false) {
			for (int i = 0; i < UserDataManager.GyrosState.Length; i++) {
				if (UserDataManager.GyrosState[i].current_rank == GyroRank.Mega) {
					if (UserDataManager.GyrosState[i].state == UnlockGyroState.Unlocked) {
						this.isMegaUnlock = true;
					}
				}
			}
		}
		if (this.isGigaUnlock == false) {
			// The giga loop's bound comes from DataViewManager's gyro list, while the entries come
			// from UserDataManager.GyrosState.
			for (int i = 0; i < DataViewManager.Instance.GetAllGyro().Length; i++) {
				if (UserDataManager.GyrosState[i].current_rank == GyroRank.Giga) {
					if (UserDataManager.GyrosState[i].state == UnlockGyroState.Unlocked) {
						this.isGigaUnlock = true;
					}
				}
			}
		}
	}
  /******
   * nextButton()
   * - View next skill description
  ******/
  public void nextButton()
  {
    // Wraps around: with 3 skills the index goes 0, 1, 2, then back to 0.
    if(skillCount == skillEnemyValue-1)
    {
      skillCount = 0;
    }
    else
      skillCount++;
    ChangeSkillInfo();
  }
  /******
   * prevButton()
   * - view previous skill description
  ******/
  public void prevButton()
  {
    // Wraps backwards: with 3 skills, 0 goes to 2.
    if(skillCount == 0)
    {
      skillCount = skillEnemyValue-1;
    }
    else
      skillCount--;
    ChangeSkillInfo();
  }
	/******
	* LogOut()
	* - Resets the stage selection to its initial state
	******/
	public void LogOut()
	{
		this.selectedState = SelectRank.kilo;
		this.pveMode = StageType.NormalMode;
		this.alreadyOnThisMenu = false;
    this.unlockedStage = null;
    this.isMegaUnlock = false;
    this.isGigaUnlock = false;
    this.selectedState = SelectRank.kilo;
    this.ClearStageList ();
    this.SetRank(SelectRank.kilo);
	}
  /// <summary>
  /// Sets the index directly, then refreshes the display; SetData uses this with 0.
  /// </summary>
  public void ChangeSkillInfo(int count)
  {
    this.skillCount = count;
    ChangeSkillInfo();
  }
  /******
   * ChangeSkillInfo()
   * - Changes text on skill info depending on skill count
   * - Counter handled by next and prev button
  ******/
  private void ChangeSkillInfo()
  {
    SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
    switch(skillCount)
    {
      case 0:
        skillIcon[0].color = Color.white;
        skillIcon[1].color = Color.grey;
        skillIcon[2].color = Color.grey;
        lblSkillName.text = enemySkillName[0].ToUpper();
        StartCoroutine( WaitToSetEnemyGyroSkillName(0) );
        lblSkillDesc.text = enemySkillDesc[0].ToUpper();
        buttonSkillVfx.transform.SetParent(skillIcon[0].transform);
        buttonSkillVfx.transform.localPosition = Vector3.zero;
        break;
      case 1:
        skillIcon[0].color = Color.grey;
        skillIcon[1].color = Color.white;
        skillIcon[2].color = Color.grey;
        lblSkillName.text = enemySkillName[1].ToUpper();
        StartCoroutine( WaitToSetEnemyGyroSkillName(1) );
        lblSkillDesc.text = enemySkillDesc[1].ToUpper();
        buttonSkillVfx.transform.SetParent(skillIcon[1].transform);
        buttonSkillVfx.transform.localPosition = Vector3.zero;
        break;
      case 2:
        skillIcon[0].color = Color.grey;
        skillIcon[1].color = Color.grey;
        skillIcon[2].color = Color.white;
        lblSkillName.text = enemySkillName[2].ToUpper();
        StartCoroutine( WaitToSetEnemyGyroSkillName(2) );
        lblSkillDesc.text = enemySkillDesc[2].ToUpper();
        buttonSkillVfx.transform.SetParent(skillIcon[2].transform);
        buttonSkillVfx.transform.localPosition = Vector3.zero;
        break;
    }
  }
  /******
   * ToBattle()
   * - Starts the battle for the selected stage if there is enough energy
  ******/
  public void ToBattle()
  {
    SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.play_button);
    if (UserDataManager.Energy >= stage.cost && UserDataManager.Energy != -1)
    {
      CloseBattlePopUp();
      // The enemy id passed is enemygyroId, which in boss mode is the last enemy that SetData
      // copied.
      SingletonMonoBehaviour<GameManager>.Instance.GoToBattle(
        enemygyroId, 
        stage.id, 
        stage.cost);
    }
    else
    {
      SingletonMonoBehaviour<UIManager>.Instance.ShowNotEnoughEnergyPopup(
        stage.cost,
        false);
      // A rewarded-ads request is sent only from tutorial phase 8 onward.
      if(UserDataManager.TutorialPhase >= 8)
      {
        SingletonMonoBehaviour<GameManager>.Instance.SendRewardedAdsRequest();
      }
      // The battle popup is hidden and returned under this object, as in CloseBattlePopUp, but the
      // popup dimmer and back button are left as they were.
      popUpBattle.transform.SetParent(this.transform);
      popUpBattle.transform.SetAsLastSibling();
      popUpBattle.SetActive(false);
    }
  }
	/// <summary>
	/// ClearStageList runs before deactivation, so the entries are destroyed only if the list had
	/// been built.
	/// </summary>
	public void Hide() {
		this.ClearStageList ();
		this.gameObject.SetActive(false);
	}

  /// <summary>
  /// Sets a Unity UI Text label after a 0.1 s delay.
  /// </summary>
  IEnumerator SetText(Text label, string text)
  {
    yield return new WaitForSeconds(0.1f);
    label.text = text;
  }
}
