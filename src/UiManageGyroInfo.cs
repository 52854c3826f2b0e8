/*
 * Shows one gyro's details: its name, six stat bars, three skill panels, an equip button and an
 * evolution section that compares owned parts against 125 or 200. Show animates the panels in,
 * keeps the list it was given, and starts the SetData coroutine. SetData spreads its work over
 * fixed updates: it sets the equip state from the unlock state, then fills skills, preview, name
 * and stats, and SetStat finally reveals buttonEquip. SetGyroSkillInfo branches on rank and hands
 * off to SetMegaPartEvoId or SetGigaPartEvoId, which write evoPartId, nextGyro and the evolve
 * button state that EvolveButton later uses. The previous and next buttons step through the stored
 * list, wrapping at the ends, and rerun SetData on the fields gyro and gyroId.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
/// <summary>
/// Only prevBtn and nextBtn are null-checked (in Start); the other inspector references are used
/// directly and must be assigned in the scene.
/// </summary>
public class UiManageGyroInfo : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI lblGyroName;
    [SerializeField]
    private RectTransform stats;
    [SerializeField]
    private RectTransform skill;
    [SerializeField]
    private RectTransform itemEquipped;
    [SerializeField]
    private ItemEquipped itemEquippedScrpt;
    [SerializeField]
    private SkillInfo[] skillIcons;
    /// <summary>
    /// Slots 0 to 2 are filled with the giga gyro's skills in SetGyroSkillInfo; slots from the
    /// gyro's own skill count upward are then overwritten with a locked state.
    /// </summary>
    [SerializeField]
    private SkillInfo[] skillInfos;
    [SerializeField]
    private Button nextBtn;
    [SerializeField]
    private Button prevBtn;
    [SerializeField]
    private UIHorizontalBar healthAttrib;
    [SerializeField]
    private UIHorizontalBar attackAttrib;
    [SerializeField]
    private UIHorizontalBar defenseAttrib;
    [SerializeField]
    private UIHorizontalBar speedAttrib;
    [SerializeField]
    private UIHorizontalBar weightAttrib;
    [SerializeField]
    private UIHorizontalBar chargeAttrib;
    [SerializeField]
    private Button equipButton;
    [SerializeField]
    private Button evolveButton;
    /// <summary>
    /// Only element 0 is used, toggled by the unlock state in SetData.
    /// </summary>
    [SerializeField]
    private RectTransform[] lockIcon;
    [SerializeField]
    private TextMeshProUGUI lblEquip;
    [SerializeField]
    private TextMeshProUGUI lblEquipped;

    [SerializeField]
    private GameObject evoPartFrame;
    [SerializeField]
    private TextMeshProUGUI lblLocked;
    /// <summary>
    /// Needs at least three entries, because ShowSkillDesc and SetData index 0 to 2.
    /// </summary>
    [SerializeField]
    private GameObject[] skillDescriptionBox;
    [SerializeField]
    private TextMeshProUGUI lblEvoRequiment;
    [SerializeField]
    private Image evoPartIcon;
    /// <summary>
    /// The evolution table is loaded in Show; SetMegaPartEvoId and SetGigaPartEvoId scan it, so
    /// they depend on Show having run first.
    /// </summary>
    private B_GyroEvo[] gyroEvos;
    /// <summary>
    /// The gyro currently displayed, set by SetData; GetPrevGyro and GetNextGyro find it in
    /// currentList by id.
    /// </summary>
    private GyroState gyro;
    /// <summary>
    /// Hidden at the start of Show and SetData and activated only at the end of SetStat, so it
    /// appears once the stats are filled.
    /// </summary>
    [SerializeField]
    private GameObject buttonEquip;

    /// <summary>
    /// Copied from the gyro in SetData and matched against KiloID or MegaID in the evolution table.
    /// </summary>
    private string gyroId;
    /// <summary>
    /// Part id that EvolveButton passes to the convert menu; emptied for rank 3, and left unchanged
    /// when no evolution entry matches gyroId.
    /// </summary>
    private string evoPartId;
    private int indexInList;
    private bool isEquippedItemInitiated;
    /// <summary>
    /// Localisation keys looked up by name in SetGyroSkillInfo and indexed by skill slot minus one:
    /// slot 1 uses the first key and slot 2 the second.
    /// </summary>
    private string[] lockedMsg = {"lbl_evo_to_mega", "lbl_evo_to_giga"};
    /// <summary>
    /// Part counts needed for the mega and giga evolutions; each is the denominator of
    /// lblEvoRequiment, so 40 owned parts shows "40/125".
    /// </summary>
    private const int EvoToMega = 125;
    private const int EvoToGiga = 200;
	/// <summary>
	/// Index of the current gyro in currentList, recomputed on each prev or next click; it is -1
	/// before the first click and also when FindIndex finds no match.
	/// </summary>
	private int gyroIndex = -1;
    /// <summary>
    /// Registered as the header's back callback in Show; hides this panel, reapplies the gyro
    /// list's own current view and switches the UIManager state back to the gyro list.
    /// </summary>
    public void BackToManageGyroList()
    {
        Hide();
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.back_button);
        SingletonMonoBehaviour<UIManager>.Instance.GetManageGyroList().SetCurrentView(SingletonMonoBehaviour<UIManager>.Instance.GetManageGyroList().GetCurrentView());
        SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.ManageGyro, true);
    }
    /// <summary>
    /// gs is the gyro to display and gyroList is the sequence the prev and next buttons cycle
    /// through; the array is stored by reference in currentList.
    /// </summary>
    public void Show (GyroState gs, GyroState[] gyroList)
    {      

        // Stays hidden until SetStat activates it again at the end of SetData.
        buttonEquip.SetActive( false );

        // Loaded here because SetGyroSkillInfo, which SetData calls, scans it.
        gyroEvos = DataManager.GetAllEvos();
        this.gameObject.SetActive(true);
        SingletonMonoBehaviour<UIManager>.Instance.SetBtnBackCallback(BackToManageGyroList);
        // Zero-duration tweens first snap the skill and item panels to transparent and zero scale,
        // so the staged intro below starts from hidden.
        LeanTween.alpha(itemEquipped,0f,0f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));
        LeanTween.alpha(skill,0f,0f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));
        LeanTween.scale(itemEquipped,new Vector3(0,0,0),0f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));
        LeanTween.scale(skill,new Vector3(0,0,0),0f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));
        // Staged intro, each step lasting 0.2 s: stats start at once, skill after 0.1 s and the
        // item panel after 0.2 s. Stats and skill grow from a y scale of 0, the item panel from an
        // x scale of 0.
        LeanTween.scale(stats,new Vector3(1,1,1),0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,0,1));
        LeanTween.alpha(stats,1f,0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));

        LeanTween.scale(skill,new Vector3(1,1,1),0.2f).setDelay(0.1f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,0,1));
        LeanTween.alpha(skill,1f,0.2f).setDelay(0.1f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));

        LeanTween.scale(itemEquipped,new Vector3(1,1,1),0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,1,1));
        LeanTween.alpha(itemEquipped,1f,0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));
        // Calls SetEquipItems 0.1 s later by name; the string must match the method name, and a
        // rename is not caught at compile time.
        Invoke("SetEquipItems",0.1f);
        // Must be set before any prev or next click, because GetPrevGyro and GetNextGyro read it.
        currentList = gyroList;

        StartCoroutine( SetData(gs) );
        // Points the device back button at the header's back handler; SetData sets it again when
        // it finishes.
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
    }
    public void Hide ()
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Runs after a delay from Show; fills the item-equipped panel's icons and records that it has
    /// done so.
    /// </summary>
    private void SetEquipItems ()
    {
        itemEquippedScrpt.SetIcons();
        isEquippedItemInitiated = true;
    }
    /// <summary>
    /// Shows the loading indicator and asks GameManager to switch to this gyro; GyroEquipped
    /// receives the result and is what clears the indicator.
    /// </summary>
    public void EquipGyro ()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.menu_button);
        SingletonMonoBehaviour<GameManager>.Instance.ChangeGyro(gyro.gyro.id,GyroEquipped);
    }
    /// <summary>
    /// On success the equip button becomes the disabled "equipped" state; on failure only the
    /// loading indicator is removed and the button stays as it was.
    /// </summary>
    public void GyroEquipped (bool isSuccess)
    {
        if(isSuccess)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            equipButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
            equipButton.enabled = false;
            lblEquipped.gameObject.SetActive(true);
            lblEquip.gameObject.SetActive(false);
            lblLocked.gameObject.SetActive(false);
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
        }
    }
    /// <summary>
    /// skill is 1-based: 1, 2 or 3 shows exactly that description box and hides the other two; any
    /// other value changes nothing, so an open box stays open.
    /// </summary>
    public void ShowSkillDesc (int skill)
    {

        switch(skill)
        {
            case 1 :
                skillDescriptionBox[0].SetActive(true);
                skillDescriptionBox[1].SetActive(false);
                skillDescriptionBox[2].SetActive(false);
            break;
            case 2 :
                skillDescriptionBox[0].SetActive(false);
                skillDescriptionBox[1].SetActive(true);
                skillDescriptionBox[2].SetActive(false);
            break;
            case 3 :
                skillDescriptionBox[0].SetActive(false);
                skillDescriptionBox[1].SetActive(false);
                skillDescriptionBox[2].SetActive(true);
            break;
        }
    }
    /// <summary>
    /// Rebuilds the whole panel for one gyro while the loading indicator is up, with a
    /// WaitForFixedUpdate between steps. Show and both nav clicks start it without stopping an
    /// earlier run, so two runs can overlap.
    /// </summary>
    private IEnumerator SetData ( GyroState gyro )
    {
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        yield return new WaitForFixedUpdate();
        // Cleared so that a value from the previous gyro does not carry over; the evolution setup
        // writes it again.
        nextGyro = string.Empty;
        
        // Both equip controls are hidden first; the unlock state below decides which ones come
        // back.
        buttonEquip.SetActive( false );

        equipButton.gameObject.SetActive(false);

        gyroId = gyro.gyro.id;
        gyroIdEquipeed = UserDataManager.GyroEquipped.id;        
        // The parameter shadows the field, so this.gyro is needed; the later steps and helpers
        // read the field.
        this.gyro = gyro;
        yield return new WaitForFixedUpdate();
        
        // The button_7 sprite goes with every disable of these buttons and button_5 with every
        // enable. Locked: the button is disabled and the lock label shown, but equipButton stays
        // inactive from above. Unlocked: the button is shown either as "equipped" (disabled) or
        // "equip". BlueprintAvailable: the button is only disabled and the lock icon hidden, and
        // the labels keep their previous states.
        switch ( gyro.state )
        {
            case UnlockGyroState.Locked:
                equipButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
                equipButton.enabled = false;                
                lockIcon[0].gameObject.SetActive(true);
                lblEquipped.gameObject.SetActive(false);
                lblEquip.gameObject.SetActive(false); 
                lblLocked.gameObject.SetActive(true);
            break;
            case UnlockGyroState.Unlocked:
                equipButton.enabled = true;             
                lockIcon[0].gameObject.SetActive(false);
                if( gyro.gyro.id == UserDataManager.GyroEquipped.id)
                {
                    equipButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
                    equipButton.enabled = false; 
                    
                    equipButton.gameObject.SetActive(true);
                    lblEquipped.gameObject.SetActive(true);
                    lblEquip.gameObject.SetActive(false);
                    lblLocked.gameObject.SetActive(false);
                    
                }

                // The complement of the check above, so exactly one of the two blocks runs.
                if( gyro.gyro.id != UserDataManager.GyroEquipped.id)
                {
                    equipButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_5");
                    lblEquipped.gameObject.SetActive(false);            
                    equipButton.gameObject.SetActive(true);
                    lblEquip.gameObject.SetActive(true);
                    lblLocked.gameObject.SetActive(false);
                }
            break;
            case UnlockGyroState.BlueprintAvailable:
                equipButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
                equipButton.enabled = false;
                lockIcon[0].gameObject.SetActive(false);

            break;
        }
        yield return new WaitForFixedUpdate();
        // Closes all three skill description boxes whenever the displayed gyro changes.
        for(int i=0; i<3; i++)
        {
            skillDescriptionBox[i].SetActive(false);
        }
        yield return new WaitForFixedUpdate();
        SetGyroSkillInfo();
        yield return new WaitForFixedUpdate();
        // Started without waiting, so the 3D preview loads alongside the rest of this routine.
        StartCoroutine( SingletonMonoBehaviour<UIManager>.Instance.DisplayGyroPreview(gyro.gyro.id, 0, 0, null));

        lblGyroName.text = gyro.gyro.name.ToUpper();
        // setGyroName writes the same name again 0.1 s later.
        StartCoroutine( setGyroName() );
        yield return new WaitForFixedUpdate();
        // Runs last and also reactivates buttonEquip.
        SetStat();
        yield return new WaitForFixedUpdate();
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
    }
    private IEnumerator setGyroName (){
        yield return new WaitForSeconds(0.1f);
        lblGyroName.text = gyro.gyro.name.ToUpper();
    }
    /// <summary>
    /// The skill slots show the skills of the giga gyro that shares this gyro's headerId, not the
    /// gyro's own skills. If no giga gyro shares the header, Array.Find returns null and reading
    /// its skills throws.
    /// </summary>
    private void SetGyroSkillInfo ()
    {
        P_Gyro[] gigaGyroList = DataViewManager.Instance.GetAllGigaGyro();
        string gyroHeaderID = gyro.gyro.headerId;
        P_Gyro gigaGyro = System.Array.Find(gigaGyroList,delegate (P_Gyro pGyro) {
            return pGyro.headerId == gyroHeaderID;
        });

        P_Skill[] gigaSkills = gigaGyro.skills;

        int total = gyro.gyro.skills.Length;
        
        // Reads gigaSkills 0 to 2, so the giga gyro needs at least three skills.
        for(int i=0; i<3; i++)
        {
            skillInfos[i].SetData( gigaSkills[i].name, gigaSkills[i].description, SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite ( gigaSkills[i].id ), gigaSkills[i].colldown );
        }
        int total2 = skillInfos.Length;
        // For example, a gyro with 1 skill locks slots 1 and 2 with the first and second lockedMsg
        // texts; a gyro with 3 skills locks none.
        for(int i = total; i<total2; i++)
        {
            skillInfos[i].SetDataLocked("Locked",X_Client.Instance.DatabaseManager.uis.GetContentByName(lockedMsg[i-1]), true);
        }

        // Rank 1 evolves to mega against EvoToMega and rank 2 to giga against EvoToGiga; rank 3
        // hides the part frame and disables evolving. Any other rank ID leaves the evolution
        // widgets as the previous gyro left them.
        if(gyro.gyro.rank.ID == 1)
        {
            evoPartFrame.SetActive(true);
            evolvedIcon.SetActive(false);
            fullEvolvedIcon.SetActive(false);
            evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_5");
            // Enabled for now; SetMegaPartEvoId below overrides this from the part count when an
            // evolution entry matches.
            evolveButton.enabled = true;            
            SetMegaPartEvoId(gyro.gyro.header.ID);
            SingletonMonoBehaviour<GameManager>.Instance.SetEvolveRequiment(EvoToMega);
        }
        else if(gyro.gyro.rank.ID == 2)
        {
            evoPartFrame.SetActive(true);
            evolvedIcon.SetActive(false);
            fullEvolvedIcon.SetActive(false);
            evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_5");
            evolveButton.enabled = true;
            // true selects the branch that matches gyroId against MegaID and applies the 200-part
            // threshold.
            SetGigaPartEvoId(gyro.gyro.header.ID, gyroId, true);
            SingletonMonoBehaviour<GameManager>.Instance.SetEvolveRequiment(EvoToGiga);
        }
        else if(gyro.gyro.rank.ID == 3)
        {
            evoPartFrame.SetActive(false);
            evolvedIcon.SetActive(false);
            fullEvolvedIcon.SetActive(true);
            evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
            evolveButton.enabled = false;
            evoPartId = string.Empty;
            evoPartIcon.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// Each bar receives the gyro's value and the global maximum for that stat from
    /// DataViewManager.MaxGyro.
    /// </summary>
    private void SetStat ()
    {
        MaxGyro maxGyro = DataViewManager.MaxGyro;

        healthAttrib.SetProgress(gyro.gyro.hp,maxGyro.hp);
        attackAttrib.SetProgress(gyro.gyro.attack,maxGyro.attack);
        defenseAttrib.SetProgress(gyro.gyro.armor,maxGyro.armor);
        speedAttrib.SetProgress(gyro.gyro.movementSpeed,maxGyro.movementSpeed);
        weightAttrib.SetProgress(gyro.gyro.weight,maxGyro.weight);
        chargeAttrib.SetProgress(gyro.gyro.chargeRate,maxGyro.chargeRate);
        buttonEquip.SetActive( true );
    }
    /// <summary>
    /// Wires the nav buttons once in Start, so the listeners are not added again each time Show
    /// runs.
    /// </summary>
    private void Start ()
    {
        if(prevBtn != null)
        {
            prevBtn.onClick.AddListener(ClickPrevBtn);
        }
        if(nextBtn != null)
        {
            nextBtn.onClick.AddListener(ClickNextBtn);
        }
    }
    /// <summary>
    /// Moves to the previous gyro and closes the part tooltip; SetData is started without stopping
    /// any run still in progress.
    /// </summary>
    private void ClickPrevBtn ()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.enemy_strike);
        GyroState gs = GetPrevGyro();
        StartCoroutine(SetData(gs));        
        descriptionItemParts.SetActive(false);
    }
    private void ClickNextBtn ()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.enemy_strike);
        GyroState gs = GetNextGyro();
        StartCoroutine(SetData(gs));
        descriptionItemParts.SetActive(false);
    }
    GyroState[] currentList;
    /// <summary>
    /// Finds the current gyro by id and steps back, wrapping to the end: in a 5-item list, index 0
    /// gives index 4. An id that is not found (-1) also gives the last item, and an empty list
    /// throws.
    /// </summary>
    private GyroState GetPrevGyro ()
    {
		gyroIndex = System.Array.FindIndex<GyroState>(currentList, item => item.gyro.id == gyro.gyro.id);
        int index = gyroIndex > 0 ? gyroIndex - 1 : currentList.Length-1;
        return currentList[index];
    }

    /// <summary>
    /// Steps forward, wrapping to the start: in a 5-item list, index 4 gives 0. For an id that is
    /// not found, -1 &lt; 4, so index 0 is returned; an empty list throws.
    /// </summary>
    private GyroState GetNextGyro ()
    {
		gyroIndex = System.Array.FindIndex<GyroState>(currentList, item => item.gyro.id == gyro.gyro.id);
        int index = gyroIndex < currentList.Length-1 ? gyroIndex + 1 : 0;
        return currentList[index];
    }
    #region evolve gyro
	/// <summary>
	/// Sets the workshop activity to Build and opens the convert menu for evoPartId, so it relies
	/// on SetGyroSkillInfo having set that id; for rank 3 the id is empty.
	/// </summary>
	public void EvolveButton()
	{
        SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().doUserActivity = UiWorkshopMenu.DoUserActivity.Build;
		SingletonMonoBehaviour<UIManager>.Instance.ShowConvertMenu(evoPartId);
	}

    private void evolved (bool isEvolved)
    {
    }
    
     /// <summary>
     /// Hides the header and nav buttons, slides equipButton from y -235.1 to -400 and collapses
     /// stats, skill and item panels in the same staged order as Show; AfterDoEvolve undoes this 3
     /// s later.
     /// </summary>
     private void DoEvolve ()
    {
        SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().Hide();
        nextBtn.enabled = false;
        prevBtn.enabled = false;
        LeanTween.alpha(nextBtn.gameObject,0f,0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,1,1));
        LeanTween.alpha(prevBtn.gameObject,0f,0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,1,1));
        LeanTween.move(equipButton.gameObject,new Vector3(0,-400,0),0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,-235.1f,0));
        
        LeanTween.alpha(itemEquipped,1f,0f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,1,1));
        LeanTween.alpha(skill,1f,0f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,1,1));
        LeanTween.scale(itemEquipped,new Vector3(1,1,1),0f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,1,1));
        LeanTween.scale(skill,new Vector3(0,0,0),0f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));
        LeanTween.scale(stats,new Vector3(1,0,1),0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,1,1));
        LeanTween.alpha(stats,0f,0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,1,1));

        LeanTween.scale(skill,new Vector3(1,0,1),0.2f).setDelay(0.1f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,1,1));
        LeanTween.alpha(skill,0f,0.2f).setDelay(0.1f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,1,1));

        LeanTween.scale(itemEquipped,new Vector3(0,1,1),0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,1,1));
        LeanTween.alpha(itemEquipped,0f,0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,1,1));
        // Invoked by name, 3 s after the collapse begins.
        Invoke("AfterDoEvolve",3);
    }

    /// <summary>
    /// Restores the header, the nav buttons and equipButton's y of -235.1, then replays the staged
    /// intro from Show.
    /// </summary>
    private void AfterDoEvolve ()
    {
        SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().Show();
        nextBtn.enabled = true;
        prevBtn.enabled = true;
        LeanTween.alpha(nextBtn.gameObject,1f,0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));
        LeanTween.alpha(prevBtn.gameObject,1f,0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));
        LeanTween.move(equipButton.gameObject,new Vector3(0,-235.1f,0),0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,-400,0));


        LeanTween.alpha(itemEquipped,0f,0f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));
        LeanTween.alpha(skill,0f,0f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));
        LeanTween.scale(itemEquipped,new Vector3(0,0,0),0f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));
        LeanTween.scale(skill,new Vector3(0,0,0),0f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));
        LeanTween.scale(stats,new Vector3(1,1,1),0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,0,1));
        LeanTween.alpha(stats,1f,0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));

        LeanTween.scale(skill,new Vector3(1,1,1),0.2f).setDelay(0.1f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(1,0,1));
        LeanTween.alpha(skill,1f,0.2f).setDelay(0.1f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));

        LeanTween.scale(itemEquipped,new Vector3(1,1,1),0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,1,1));
        LeanTween.alpha(itemEquipped,1f,0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutBack).setFrom(new Vector3(0,0,0));
    }

    #endregion
        /// <summary>
        /// Id of the gyro this one evolves into; the evolution setup writes it and compares it with
        /// the user's unlocked gyros.
        /// </summary>
        private string nextGyro;
        private string gyroIdEquipeed;
    /// <summary>
    /// For a rank 1 gyro: for each evolution entry whose KiloID equals gyroId, it sets the part id,
    /// icon, tooltip text and the "owned/125" label. Evolve is enabled only when the gyro is
    /// unlocked and owns at least 125 parts. Afterwards it passes the entry's giga id to
    /// SetGigaPartEvoId(false) to check the giga form.
    /// </summary>
    private void SetMegaPartEvoId ( string idGyroHeader )
    {
        P_Gyro nextGyroObj = null;


        for(int i=0; i<gyroEvos.Length; i++)
        {
            if (gyroId == gyroEvos[i].KiloID)
            {
                evoPartId = gyroEvos[i].MegaPartID;
                evoPartIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite (gyroEvos[i].MegaPartID);
                descriptionItemPartsLabel.text = DataViewManager.Instance.GetItemByID(gyroEvos[i].MegaPartID).description;
                evoPartIcon.gameObject.SetActive(true);
                // When the user owns none of the part, a placeholder item with quantity 0 stands
                // in so the count logic below still works.
                B_Item bItem = new B_Item();
                P_Item item = new P_Item(bItem);
                if( UserDataManager.GetPartById (evoPartId) != null )
                {
                    item = UserDataManager.GetPartById(evoPartId);
                }
                else
                {
                    item.quantity = 0;
                }
                nextGyro = gyroEvos[i].MegaID;
                // Looked up by GigaID, not MegaID, for the giga check after the loop; with no
                // matching entry it stays null and that call dereferences it.
                nextGyroObj = DataViewManager.Instance.GetGyroByID(gyroEvos[i].GigaID) ;

                evoPartRequiment = item.quantity;
                // A stored quantity of -1 is shown as 0, giving "0/125".
                if(evoPartRequiment == -1)
                {
                    evoPartRequiment = 0;

                }
                
                // SetText writes the label one fixed update later; the branches below may queue
                // another write for the same label.
                StartCoroutine(SetText(lblEvoRequiment,evoPartRequiment.ToString ()+"/"+ EvoToMega));
                if( gyro.state == UnlockGyroState.Unlocked )
                {
                    if(item.quantity > 0)
                    {
                        StartCoroutine(SetText(lblEvoRequiment,evoPartRequiment.ToString ()+"/"+ EvoToMega));
                        // For example, 130 owned enables evolve; 90 owned shows "90/125" with
                        // evolve disabled.
                        if( evoPartRequiment >= EvoToMega )
                        {
                            evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_5");
                            evolveButton.enabled = true;
                        }
                        else
                        {
                            evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
                            evolveButton.enabled = false;
                        }
                    }
                    else
                    {
                        evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
                        StartCoroutine(SetText(lblEvoRequiment,"0/"+ EvoToMega));
                        evolveButton.enabled = false;
                    }
                }
                else
                {

                    evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
                    evolveButton.enabled = false;
                }
                // If the mega form is already unlocked, the evolved icon replaces the part frame,
                // evolve is disabled and equipButton hidden, overriding the count-based state
                // above.
                for( int g = 0; g<UserDataManager.GyrosState.Length; g++ )
                {
                    if( nextGyro == UserDataManager.GyrosState[g].gyro.id && UserDataManager.GyrosState[g].state == UnlockGyroState.Unlocked )
                    {
                        equipButton.gameObject.SetActive(false);
                        fullEvolvedIcon.SetActive(false);
                        evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
                        evolveButton.enabled = false;
                        evoPartFrame.SetActive(false);
                        evolvedIcon.SetActive(true);
                    }
                }

            }
        }
        // false makes SetGigaPartEvoId only check whether the giga gyro is unlocked.
        SetGigaPartEvoId (gyro.gyro.header.ID, nextGyroObj.id, false);
    }
    [SerializeField]
    private GameObject fullEvolvedIcon;
    [SerializeField]
    private GameObject evolvedIcon;    
    /// <summary>
    /// Owned count of the current evolution part, with -1 read as 0; the numerator of
    /// lblEvoRequiment.
    /// </summary>
    private int evoPartRequiment;
    /// <summary>
    /// With isSetFromMega true (a rank 2 gyro), it matches gyroId against MegaID and sets up the
    /// giga part like the mega case, but with the 200 threshold. With false, it only looks for the
    /// entry whose GigaID is gyroNextId and switches to the evolved display if that gyro is
    /// unlocked.
    /// </summary>
    private void SetGigaPartEvoId ( string idGyroHeader, string gyroNextId, bool isSetFromMega )
    {
        
        for(int i = 0; i<gyroEvos.Length; i++)
        {     
            
            if( isSetFromMega )
            {
                if (gyroId == gyroEvos[i].MegaID)
                {
                    if( isSetFromMega )
                    {
                        evoPartId = gyroEvos[i].GigaPartID;
                        evoPartIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite (gyroEvos[i].GigaPartID);
                        descriptionItemPartsLabel.text = DataViewManager.Instance.GetItemByID(gyroEvos[i].GigaPartID).description;
                        evoPartIcon.gameObject.SetActive(true);
                        nextGyro = gyroEvos[i].GigaID;
                        // The count and evolve button are updated only when the entry's
                        // GyroHeaderID equals idGyroHeader; otherwise the icon and tooltip change
                        // but the label keeps its earlier text.
                        if( gyroEvos[i].GyroHeaderID == idGyroHeader )
                        {
                            B_Item bItem = new B_Item();
                            P_Item item = new P_Item(bItem);
                            if( UserDataManager.GetPartById (evoPartId) != null )
                            {
                                item = UserDataManager.GetPartById(evoPartId);
                            }
                            else
                            {
                                item.quantity = 0;
                            }
                            evoPartRequiment = item.quantity;
                            if(evoPartRequiment == -1)
                            {
                                evoPartRequiment = 0;
                            }
                            StartCoroutine(SetText(lblEvoRequiment,evoPartRequiment.ToString ()+"/"+ EvoToGiga));
                            if( gyro.state == UnlockGyroState.Unlocked )
                            {
                                if(item.quantity > 0)
                                {
                                    StartCoroutine(SetText(lblEvoRequiment,evoPartRequiment.ToString ()+"/"+ EvoToGiga));
                                    if( evoPartRequiment >= EvoToGiga )
                                    {
                                        evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_5");
                                        evolveButton.enabled = true;
                                    }
                                    else
                                    {
                                        evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
                                        evolveButton.enabled = false;
                                    }
                                }
                                else
                                {
                                    evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
                                    StartCoroutine(SetText(lblEvoRequiment,"0/"+ EvoToGiga));
                                    evolveButton.enabled = false;
                                }
                            }
                            else
                            {
                                evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
                                evolveButton.enabled = false;
                            }
                        }
                        // Unlike the mega case, this loop stops at the first unlocked match.
                        for( int g = 0; g<UserDataManager.GyrosState.Length; g++ )
                        {
                            if( nextGyro == UserDataManager.GyrosState[g].gyro.id && UserDataManager.GyrosState[g].state == UnlockGyroState.Unlocked )
                            {
                                equipButton.gameObject.SetActive(false);
                                fullEvolvedIcon.SetActive(false);
                                evoPartFrame.SetActive(false);
                                evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
                                evolveButton.enabled = false;
                                evolvedIcon.SetActive(true);
                                break;
                            }
                        }
                    }
                    else if(!isSetFromMega)
                    {   
                        nextGyro = gyroNextId;
                        for( int g = 0; g<UserDataManager.GyrosState.Length; g++ )
                        {
                            if( nextGyro == UserDataManager.GyrosState[g].gyro.id && UserDataManager.GyrosState[g].state == UnlockGyroState.Unlocked )
                            {
                                equipButton.gameObject.SetActive(false);
                                fullEvolvedIcon.SetActive(false);
                                evoPartFrame.SetActive(false);
                                evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
                                evolveButton.enabled = false;
                                evolvedIcon.SetActive(true);
                                break;
                            }
                        }
                    }
                }
            }
            else if( !isSetFromMega )
            {
                // Reached from SetMegaPartEvoId, so a rank 1 gyro whose giga form is already
                // unlocked also shows as evolved.
                if( gyroNextId == gyroEvos[i].GigaID )
                {
                    nextGyro = gyroNextId;
                    for( int g = 0; g<UserDataManager.GyrosState.Length; g++ )
                    {
                        if( nextGyro == UserDataManager.GyrosState[g].gyro.id && UserDataManager.GyrosState[g].state == UnlockGyroState.Unlocked )
                        {
                            equipButton.gameObject.SetActive(false);
                            fullEvolvedIcon.SetActive(false);
                            evoPartFrame.SetActive(false);
                            evolveButton.image.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_7");
                            evolveButton.enabled = false;
                            evolvedIcon.SetActive(true);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Forwards to the 3D view to rotate the preview container.
    /// </summary>
    public void RotateGyro ()
    {
        SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().RotateGyroContainer ();
    }
    /// <summary>
    /// Writes the label one fixed update after the coroutine starts rather than immediately.
    /// </summary>
    private IEnumerator SetText (TextMeshProUGUI label, string text)
    {
        yield return new WaitForFixedUpdate();
        label.text = text;
    }
    /// <summary>
    /// Tooltip for the evolution part: the evolution setup fills its text, ShowPartToolTips toggles
    /// it and the nav clicks close it.
    /// </summary>
    [SerializeField]
    private GameObject descriptionItemParts;
    [SerializeField]
    private TextMeshProUGUI descriptionItemPartsLabel;
    /// <summary>
    /// Toggles on activeInHierarchy, so with an inactive parent it reads as closed and the call
    /// activates it again, playing the open sound.
    /// </summary>
    public void ShowPartToolTips ()
    {
        if(!descriptionItemParts.activeInHierarchy)
        {
            descriptionItemParts.SetActive(true);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        }
        else
        {
            descriptionItemParts.SetActive(false);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
        }
    }
}
