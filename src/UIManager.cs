/*
 * Loads every UI prefab from Resources at startup, places each one under a single canvas and then
 * switches between screens and popups for the rest of the session. InitFirstPage must run before
 * Init, because Init writes to the title screen's loading bar and labels. Each load stores its
 * request in the shared resourceRequest field, and the next GetGameObject call reads it. SetState
 * is the central screen switch: it sets cameras, shows the target screen and calls ChangeMenu,
 * which records the previous screen in menuBefore so the Back methods can route by it. One shared
 * dimmer is moved behind popups as they open, and Update forwards the device Escape key to a
 * single replaceable back action with a short cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each screen and popup is held here as a private field and reached by the rest of the game
/// through the getters and Show methods, so nearly every method assumes Init has already filled
/// these fields.
/// </summary>
public class UIManager : SingletonMonoBehaviour<UIManager>
{

    /// <summary>
    /// Gates the ViewState.Init branch of SetState so the one-time home setup runs once per
    /// session. Logout sets it back to false so the next login repeats that setup.
    /// </summary>
    private bool isInited = false;
    public bool isIPhoneX;
    
    /// <summary>
    /// -----LANGUAGE-----//
    /// Language ID
    /// 0 English
    /// 1 Indonesia
    /// 2 Japan
    /// 3 Korean
    /// 4 Cantonese
    /// 5 Thailand
    /// 6 Simplified Cantonese
    /// 7 Tagalog
    /// </summary>
    public enum Language
    {
        English,
        Indonesia,
        Japan,
        Korea,
        Cantonese,
        Thailand,
        SimplifiedCantonese,
        Tagalog
    }

    /// <summary>
    /// The current language, written by SetLanguage or restored by GetLanguageSettings from the
    /// saved integer.
    /// </summary>
    public Language language;
    /// <summary>
    /// Raised by OnSendPrivateChatHandler, which Init subscribes to the social chat popup's own
    /// event, so outside code can listen here without holding a reference to the popup.
    /// </summary>
    public delegate void OnSendPrivateChat(N_Chat nChat);
	public event OnSendPrivateChat onSendPrivateChat;

    /// <summary>
    /// Both flags are reset to true in Logout and passed negated to offerPopup.SetToggle.
    /// </summary>
    public bool s_offerPopupStatus = true;
    public bool c_offerPopupStatus = true;

    public string hexColorKilo = "#00FFFF1E";
    public string hexColorMega = "#5d10ac";
    public string hexColorGiga = "#ffc600";

    /// <summary>
    /// Switched on or off in almost every SetState case, and switched on again in Logout.
    /// </summary>
    public GameObject cameraShader;
    public Canvas canvas;
    public TutorialManager tutorial;
    public UiTitleScreen titleScreen;
    /// <summary>
    /// All private screen references stay null until Init has loaded them, so calling their Show or
    /// getter methods earlier throws or returns null.
    /// </summary>
    private UiHome home;
    private UiSelectMode selectMode;
    private UiSelectPveMode selectPveMode;
    private UiSelectPvpMode selectPvpMode;
    private UiPveStageSelection pveStageSelection;
    private UIShadowBattle shadowBattle;
    private UiManageGyroInfo manageGyroInfo;
    private UiManageGyroList manageGyroList;
    private UiWorkshopMenu workshopMenu;
    private UiDailyMenu dailyMenu;
    private UiShopMenu shopMenu;
    private UiSocialMenu socialMenu;
    private UiLeaderBoard leaderBoard;
    private UiAchievement achievement;
    private UiPlayerInfo playerInfo;
    private UiHeader header;
    private UiRewardPopup rewardPopup;
    private UiNewsPopup newsPopup;
    private UiSettingsPopup settingsPopup;
    private UiPause pausePopup;
    private UiWinLosePopUp winLosePopUp;
    private UiNotEnoughtEnergyPopUp notEnoughtPopup;
    private UiSocialChatPopUp socialChat;
    private UiConvert convert;
    private UiMatching1vs1 matching1Vs1;
    private UiGameplay gameplay;
    private UiLogin loginPopup;
    private UiRateUsPopup rateUsPopup;
    private UiHelp helpPopUp;
    private UiMailbox mailbox;
    private UiMessagePopup messagePopup;
    private UiUpdatePopup updatePopup;
    private UiBroadcast uiBroadcast;
    private UiQuit quit;
    private UiLoadingProcess loadingProcess;
    private UiOfferPopup offerPopup;
    private UiLoading loading;
    /// <summary>
    /// A single dimmer shared by all popups. It is reparented on demand, either into a popup such
    /// as the loading process or back onto the canvas by ResetDimmerPosition.
    /// </summary>
    private RectTransform dimmer;
    private GameObject particleBackground;
    private Gyro3DView gyro3DView;
    private ServerSelect selectServer;
    private UIRenamePopup renamePopup;
    private UiPublicBroadcast publicBroadcastPopup;

    private B_Stage[] bs;

    [Header("UI FONT")]
    public Font uiFontArial;

    /// <summary>
    /// Retry counter for RandomizeOffer. A value of 6 or more stops further draws, and an empty
    /// candidate list subtracts 3.
    /// </summary>
    public int randomizeCount = 0;
    /// <summary>
    /// Counts returns to Home from the gyro list or stage selection. On the third such return a
    /// starter-pack offer is rolled and the counter goes back to 0.
    /// </summary>
    public int fromGyroCount = 0;
    /// <summary>
    /// Counts returns to Home from the shop or workshop. On the third such return a crystal offer
    /// is rolled and the counter goes back to 0.
    /// </summary>
    public int fromShopCount = 0;

    /// <summary>
    /// Only stored and returned through SetPopupNewsShown and GetPopupNewsShown. Callers use it to
    /// remember whether the news popup has already appeared.
    /// </summary>
    private bool popupNewsShown;

    /// <summary>
    /// Stores the enum as its integer under "savedLanguageInt", the same key GetLanguageSettings
    /// reads, so the choice survives a restart. The saved value is the enum's position, so
    /// reordering the enum changes what existing saves mean.
    /// </summary>
    public void SetLanguage(Language language)
    {
        PlayerPrefs.SetInt ("savedLanguageInt", (int)language);
        this.language = language;
    }

    public UiLogin GetLogin()
    {
        return loginPopup;
    }

    /// <summary>
    /// Cooldown flag for the device back key. EnableBackButtonDevice clears it for a set time after
    /// each handled press.
    /// </summary>
    private bool canClickBackButtonDevice = true;
    /// <summary>
    /// Polls Escape every frame, but only once the title screen exists and both the loading and
    /// loading-process overlays exist and are hidden, so a press during loading is dropped. Outside
    /// the tutorial it runs the current back action and locks the key for 0.5 s. During the
    /// tutorial it reacts only from phase 4 onward, and only to close an open workshop, with no
    /// cooldown.
    /// </summary>
    private void Update()
    {
        if (canClickBackButtonDevice) 
        {
            // These null checks cover the frames before InitFirstPage and Init have created the
            // title screen and the two loading overlays.
            if (titleScreen != null && loading != null && loadingProcess != null) {
                if (loading.gameObject != null && loadingProcess.gameObject != null) 
                {
                    if (!loading.gameObject.activeInHierarchy && !loadingProcess.gameObject.activeInHierarchy)
                    {
                        if (Input.GetKeyDown (KeyCode.Escape)) 
                        {
                            if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial) 
                            {
                                // A null action disables the key. SetState(Home) clears it first
                                // and then CheckBackOnHome installs a new one.
                                if (backButtonDevice != null) {
                                    backButtonDevice ();
                                    canClickBackButtonDevice = false;
                                    // Without this lock, quick repeated presses could run the same
                                    // handler again within half a second, before the next screen
                                    // has installed its own back action.
                                    StartCoroutine (EnableBackButtonDevice (0.5f));
                                }
                            } else if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial && UserDataManager.TutorialPhase >= 4 && workshopMenu.gameObject.activeInHierarchy) {
                                workshopMenu.ClosePopUp ();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Locks the back key, waits the given seconds and unlocks it. WaitForSeconds counts scaled
    /// time, so with Time.timeScale at 0 the key stays locked until time runs again. Overlapping
    /// runs can unlock early, because the first one to finish sets the flag to true.
    /// </summary>
    private System.Collections.IEnumerator EnableBackButtonDevice(float value) 
    {
        canClickBackButtonDevice = false;
        yield return new WaitForSeconds (value);
        canClickBackButtonDevice = true;
    }

    /// <summary>
    /// Holds one back action at a time. SetBackButtonDevice replaces it rather than adding to it,
    /// so only the most recently installed handler runs.
    /// </summary>
    private Action backButtonDevice;

    public void SetBackButtonDevice(Action doBack) 
    {
        backButtonDevice = doBack;
    }



    /// <summary>
    /// Reads the saved integer, defaulting to 0 (English) when nothing has been saved yet. A stored
    /// value outside 0 to 7 matches no case and leaves the current language unchanged.
    /// </summary>
    public void GetLanguageSettings()
    {
        switch (PlayerPrefs.GetInt ("savedLanguageInt", 0)) 
        { 
            case 0:
                language = UIManager.Language.English;
                break;
            case 1:
                language = UIManager.Language.Indonesia;
                break;
            case 2:
                language = UIManager.Language.Japan;
                break;
            case 3:
                language = UIManager.Language.Korea;
                break;
            case 4:
                language = UIManager.Language.Cantonese;
                break;
            case 5:
                language = UIManager.Language.Thailand;
                break;
            case 6:
                language = UIManager.Language.SimplifiedCantonese;
                break;
            case 7:
                language = UIManager.Language.Tagalog;
                break;
        }
    }

    public UiOfferPopup GetOfferPopup()
    {
        return offerPopup;
    } 

    /// <summary>
    /// Forwards to the settings popup, which does not exist until Init has loaded it.
    /// </summary>
    public int GetVibrateSettings()
    {
        return settingsPopup.GetVibrateSettings();
    }

    public int GetGraphicSettings()
    {
        return settingsPopup.GetGraphicSettings();
    }

    /// <summary>
    /// Returns the screen last passed to ChangeMenu, or null before the first one.
    /// </summary>
    public GameObject GetMenuActive()
    {
        return menuActive;
    }

    /// <summary>
    /// Returns the screen that was active before the last ChangeMenu call, or whatever
    /// SetMenuBefore stored after it.
    /// </summary>
    public GameObject GetMEnuBerfore()
    {
        return menuBefore;
    }

    public UiPveStageSelection GetPveStageSelection() { return pveStageSelection; }

    public UIShadowBattle GetShadowBattleUI()
    {
        return shadowBattle;
    }

    public UiSocialChatPopUp GetSocialChatPopUp()
    {
        return socialChat;
    }

    public UiSelectPveMode GetSelectPveMode() { return selectPveMode; }

    /// <summary>
    /// Reads the stage type from the stage selection screen, so it reflects the mode that screen
    /// was last shown with.
    /// </summary>
    public StageType GetPVEStageSelectionType()
    {
        return pveStageSelection.GetStageType();
    }

    public UiSelectMode GetSelectMode() { return selectMode; }

    public UiGameplay GetGameplayUI
    {
        get { return gameplay; }
    }

    public UiMailbox GetMailbox
    {
        get { return mailbox; }
    }

    /// <summary>
    /// Set in the Inspector. Exposed only through read-only properties so callers cannot change the
    /// shared colours.
    /// </summary>
    [SerializeField]
    private Color onlineColor;
    public Color OnlineColor
    {
        get{return onlineColor;}
    }
    [SerializeField]
    private Color offlineColor;
    public Color OfflineColor
    {
        get{ return offlineColor;}
    }

    /// <summary>
    /// Shows the popup before filling in its version text. The popup was loaded by InitFirstPage,
    /// so this works even before Init.
    /// </summary>
    public void ShowUpdatePopup(string currentVersion, string latestVersion)
    {
        updatePopup.Show();
        updatePopup.SetVersionText(currentVersion, latestVersion);
    }

    [SerializeField]
    private Color goodSignal;
    [SerializeField]
    private Color middleSignal;
    [SerializeField]
    private Color badSignal;
    /// <summary>
    /// Buckets latency in the same unit the caller passes. A value of 100 or less, including 0 or
    /// negative values, gives the good colour, 101 to 500 gives the middle colour and anything
    /// above 500 gives the bad colour. For example, 250 falls in the second branch and returns
    /// middleSignal, while 501 returns badSignal.
    /// </summary>
    public Color GetSignalColor(int latency)
    {
        if(latency <= 100) //it means good signal
        {
            return goodSignal;
        }
        else if(latency > 100 && latency <= 500)
        {
            return middleSignal;
        }
        else if(latency > 500)
        {
            return badSignal;
        }
        return badSignal;
    }

    public void SetPopupNewsShown(bool status)
    { 
        this.popupNewsShown = status;
    }

    public bool GetPopupNewsShown()
    {
        return popupNewsShown;
    }

    #region Set Data
    /// <summary>
    /// Loads the title screen synchronously with Resources.Load and activates it at once, so
    /// something is on screen while the rest loads. It then loads the message and update popups
    /// asynchronously, so errors or update prompts can be shown before Init. It must run before
    /// Init, which fills the title screen's bar and labels.
    /// </summary>
    public IEnumerator InitFirstPage()
    {
        GameObject gameObj = Resources.Load<GameObject>(PREFABS_PATH + "TitleScreen");
        gameObj = (GameObject)Instantiate(gameObj, Global.v3zero, Global.qIdentity);
        // Passing false keeps the prefab's local RectTransform values instead of preserving its
        // world position under the canvas.
        gameObj.transform.SetParent(this.canvas.transform, false);
        this.titleScreen = this.Load<UiTitleScreen>(gameObj);
        this.titleScreen.gameObject.SetActive(true);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "MessagePopUp"));
        // The same three-step pattern is used for every screen. LoadGameObject waits for the
        // asset, GetGameObject instantiates it hidden under the canvas, and Load fetches the
        // wanted component from the instance.
        messagePopup = this.Load<UiMessagePopup>(GetGameObject(this.resourceRequest.asset));
        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "UpdatePopup"));
        updatePopup = this.Load<UiUpdatePopup>(GetGameObject(this.resourceRequest.asset));
    }
    /// <summary>
    /// The three status strings start empty and are filled by Init. Before that, the setters below
    /// write an empty top label.
    /// </summary>
    private string connecting = string.Empty;
    /// <summary>
    /// Changes the label only while the title screen is active, so these calls are harmless after
    /// login.
    /// </summary>
    public void setConnectingTitleScreen()
    {
        if (titleScreen.gameObject.activeSelf)
        {
            titleScreen.SetTopLabel (connecting);
        }

    }
    string retryng = string.Empty;
    public void setRetryingTitleScreen()
    {
        if (titleScreen.gameObject.activeSelf)
        {
            titleScreen.SetTopLabel (retryng);
        }

    }
    string authenticating = string.Empty;
    public void setAuthenticatingTitleScreen()
    {
        if (titleScreen.gameObject.activeSelf)
        {
            titleScreen.SetTopLabel (authenticating);
        }

    }
    /// <summary>
    /// Runs the full load sequence as a coroutine and calls onFinish at the end. onFinish is
    /// invoked without a null check, so it must be supplied. Each load must finish before the next
    /// starts, because every step reads the single shared resourceRequest field.
    /// </summary>
    public IEnumerator Init(Action onFinish)
    {
        // Passing the component keeps its GameObject, and with it this manager, alive across scene
        // loads.
        DontDestroyOnLoad(this);

        // The bar grows by 0.02 per step, 44 times in all, which adds 0.88 to whatever fill the
        // title screen started with. The last call, which adds 1.0, then forces it to full.
        AddFillAmountTitleScreen (0.02f);
        GetLanguageSettings();
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "Dimmer"));
        dimmer = this.Load<RectTransform>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        // Fills the status strings used by the setConnecting and setAuthenticating methods from
        // the label table.
        connecting = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_connecting_to_server");;
        authenticating = SingletonMonoBehaviour<DataManager>.Instance.GetLabel ("lbl_authenticating");
        retryng = "RETYRNG";

        // The bottom label's text is looked up in the client database by the name the title screen
        // reports.
        titleScreen.SetBottomLabel (X_Client.Instance.DatabaseManager.uis.GetContentByName (titleScreen.GetBottomLabelName ()));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "Gyro3DView"));
        // Instantiated directly rather than through GetGameObject, so the 3D view is not parented
        // to the canvas and keeps the prefab's own active state.
        gyro3DView = ((GameObject)Instantiate(this.resourceRequest.asset as GameObject)).GetComponent<Gyro3DView>();
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "Home"));
        home = this.Load<UiHome>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "SelectMode"));
        selectMode = this.Load<UiSelectMode>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "SelectPVEMode"));
        selectPveMode = this.Load<UiSelectPveMode>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "SelectPVPMode"));
        selectPvpMode = this.Load<UiSelectPvpMode>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "PveStageSelection"));
        pveStageSelection = this.Load<UiPveStageSelection>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "ShadowBattle"));
        shadowBattle = this.Load<UIShadowBattle>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "ManageGyroList"));
        manageGyroList = this.Load<UiManageGyroList>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "ManageGyroInfo"));
        manageGyroInfo = this.Load<UiManageGyroInfo>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "WorkshopMenu"));
        workshopMenu = this.Load<UiWorkshopMenu>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "DailyMenu"));
        dailyMenu = this.Load<UiDailyMenu>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "ShopMenu"));
        shopMenu = this.Load<UiShopMenu>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "SocialMenu"));
        socialMenu = this.Load<UiSocialMenu>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "LeaderBoard"));
        leaderBoard = this.Load<UiLeaderBoard>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "Achievement"));
        achievement = this.Load<UiAchievement>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "Header"));
        header = this.Load<UiHeader>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "Mailbox"));
        mailbox = this.Load<UiMailbox>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);


        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "GameplayUi"));
        gameplay = this.Load<UiGameplay>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        // Loaded synchronously and parented under the canvas in whatever active state the prefab
        // has. SetParticleBackground later moves it under the current screen.
        particleBackground = Instantiate (Resources.Load ("Prefabs/UI/ParticleBackground") as GameObject, canvas.transform);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "PlayerInfo"));
        playerInfo = this.Load<UiPlayerInfo>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "RewardPopUp"));
        rewardPopup = this.Load<UiRewardPopup>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "NewsPopup"));
        newsPopup = this.Load<UiNewsPopup>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "SettingsPopup"));
        settingsPopup = this.Load<UiSettingsPopup>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "OfferPopup"));
        offerPopup = this.Load<UiOfferPopup>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "PausePopup"));
        pausePopup = this.Load<UiPause>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "WinLosePopUp"));
        winLosePopUp = this.Load<UiWinLosePopUp>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "NotEnoughtEnergyPopUp"));
        notEnoughtPopup = this.Load<UiNotEnoughtEnergyPopUp>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "SocialChatPopUp"));
        socialChat = this.Load<UiSocialChatPopUp>(GetGameObject(this.resourceRequest.asset));
        // Initialised before the handler is attached, so the relay is in place once Init continues
        // and any later private chat send reaches onSendPrivateChat.
        socialChat.Init();
        socialChat.onSendPrivateChat += this.OnSendPrivateChatHandler;
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "Convert"));
        convert = this.Load<UiConvert>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "Matching1vs1"));
        matching1Vs1 = this.Load<UiMatching1vs1>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "QuitPopUp"));
        quit = this.Load<UiQuit>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "RateUsPopUp"));
        rateUsPopup = this.Load<UiRateUsPopup>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "HelpPopUp"));
        helpPopUp = this.Load<UiHelp>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "LoadingProcess"));
        loadingProcess = this.Load<UiLoadingProcess>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "Broadcast"));
        uiBroadcast = this.Load<UiBroadcast>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        // Looks in home's hierarchy for a child named PointBroadcast. The broadcast bar is briefly
        // parented under it, a fixed update passes, and zeroing its local position snaps it onto
        // that point. It is then moved to home's parent so it stays in place without being hidden
        // along with home. If no such child is found, the broadcast keeps its loaded position.
        yield return new WaitForFixedUpdate ();
        foreach(Transform child in home.gameObject.GetComponentsInChildren<Transform>())
        {
            if(child.name == "PointBroadcast")
            {
                uiBroadcast.transform.SetParent(child);
                yield return new WaitForFixedUpdate();
                uiBroadcast.GetComponent<RectTransform>().localPosition = Vector3.zero;
                uiBroadcast.transform.SetParent(home.transform.parent);
                break;
            }
        }

        AddFillAmountTitleScreen (0.02f);
        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "Loading"));
        loading = this.Load<UiLoading>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "LoginPopUp"));
        loginPopup = this.Load<UiLogin>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "SelectServer"));
        selectServer = this.Load<ServerSelect>(GetGameObject(this.resourceRequest.asset));
		// In uGUI a later sibling draws on top, so these two are lifted above every screen loaded
		// before them.
		titleScreen.transform.SetAsLastSibling ();
		loginPopup.transform.SetAsLastSibling ();
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "RenamePopup"));
        renamePopup = this.Load<UIRenamePopup>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        yield return StartCoroutine(LoadGameObject(PREFABS_PATH + "PublicBroadcast"));
        publicBroadcastPopup = this.Load<UiPublicBroadcast>(GetGameObject(this.resourceRequest.asset));
        AddFillAmountTitleScreen (0.02f);

        // These run after the title and login moves, so the message popup, update popup and server
        // select draw above them, with server select on top of everything.
        messagePopup.transform.SetAsLastSibling();
        updatePopup.transform.SetAsLastSibling();
        selectServer.gameObject.transform.SetAsLastSibling();

        // Adding 1.0 pushes the bar past full, and AddFillAmountTitleScreen clamps it to exactly
        // 1.
        AddFillAmountTitleScreen (1.0f);
        titleScreen.SetTopLabel (connecting);
        
        onFinish();
    }

    public UiSocialMenu GetSocialMenu()
    {
        return socialMenu;
    }

    /// <summary>
    /// Activates the broadcast bar if it is hidden, then passes the message on to it.
    /// </summary>
    public void DisplayBroadcastMessage(N_Chat nChat)
    {
        if(!uiBroadcast.gameObject.activeInHierarchy)
        {
            uiBroadcast.gameObject.SetActive(true);
        }
        uiBroadcast.DisplayMessage(nChat);
    }

    #endregion

    #region BACK
    /// <summary>
    /// The screen shown before the current one. The Back methods read it to decide where to return.
    /// </summary>
    GameObject menuBefore;
    public void SetMenuBefore(GameObject go) { menuBefore = go; }

    /// <summary>
    /// Deactivates every direct child of the canvas and resets the per-session flags and screen
    /// data. It then reactivates the title screen, home and header so the next login starts from
    /// the title with home behind it. Finally it waits for the GameManager logout. isInited is
    /// cleared so the next SetState(Init) runs the home setup again.
    /// </summary>
    public IEnumerator Logout()
    {
        for (int a = 0; a < canvas.transform.childCount; a++){canvas.transform.GetChild(a).gameObject.SetActive(false);}
        isInited = false;
        this.s_offerPopupStatus = true;
        this.c_offerPopupStatus = true;
        // Both flags were just set to true, so each call passes false.
        offerPopup.SetToggle(!s_offerPopupStatus);
        offerPopup.SetToggle(!c_offerPopupStatus);
        this.achievement.LogOut();
        this.GetWorkshop().LogOut();
        this.home.LogOut();
        this.GetAchievementUI().ClearList();
        this.GetDailyMenu().LogOut();
        this.GetManageGyroList().LogOut();
        cameraShader.SetActive(true);
        titleScreen.gameObject.SetActive(true);
        home.gameObject.SetActive(true);
        header.gameObject.SetActive(true);
        pveStageSelection.LogOut();
        shopMenu.LogOut();
        shadowBattle.LogOut();
        leaderBoard.ClearLeaderboard();
        gyro3DView.GetArenaCamera().SetActive(true);
        yield return StartCoroutine(SingletonMonoBehaviour<GameManager>.Instance.Logout());
    }

    /// <summary>
    /// Routes back by the screen that was active before the gyro list. Home and gyro info both lead
    /// Home, stage selection reopens with its last stage type, PVP select reopens PVP, and shadow
    /// battle reopens shadow battle. Any other value, including null, goes Home.
    /// </summary>
    public void BackFromGyroList()
    {
        if(menuBefore == home.gameObject || menuBefore == manageGyroInfo.gameObject)
        {
            SetState(ViewState.Home, true);
        }
        else if(menuBefore == pveStageSelection.gameObject)
        {
            ShowPveStageSelectionMode(pveStageSelection.GetStageType(), true);
        }
        else if (menuBefore == selectPvpMode.gameObject)
        {
            ShowSelectPVPMode();
        }
        else if (menuBefore == shadowBattle.gameObject)
        {
            SetState(ViewState.ShadowBattleMode, true);
        }else
        {
            SetState(ViewState.Home, true);
        }
    }
    public UiLeaderBoard GetLeaderboard()
    {
        return leaderBoard;
    }
    /// <summary>
    /// Only a preceding shadow battle screen leads back there. Every other case, including null,
    /// returns Home.
    /// </summary>
    public void BackFromLeaderboard()
    {
        if (menuBefore == home.gameObject || menuBefore == leaderBoard.gameObject)
        {
            SetState(ViewState.Home, true);
        }else if (menuBefore == shadowBattle.gameObject)
        {
            SetState(ViewState.ShadowBattleMode, true);
        }
        else
        {
            SetState(ViewState.Home, true);
        }
    }


    #endregion

    /// <summary>
    /// Adds to the title bar and clamps it at 1. For example, 0.99 + 0.02 becomes 1, not 1.01.
    /// </summary>
    public void AddFillAmountTitleScreen(float val)
    {
        titleScreen.loadingBarFill.fillAmount += val;
        if (titleScreen.loadingBarFill.fillAmount >= 1f)
            titleScreen.loadingBarFill.fillAmount = 1f;
    }

    /// <summary>
    /// Refreshes the header and home screen from their own data sources after currency, energy or
    /// profile changes.
    /// </summary>
    public void UpdateUserData()
    {
        header.SetData();
        home.SetData();
    }

    #region LOADING

    public void ShowLoading()
    {
        loading.Show();
    }

    public void HideLoading()
    {
        loading.Hide();
    }

    /// <summary>
    /// Works only after the title screen has been hidden, so loading calls made during startup are
    /// ignored. Showing while already visible does nothing. Showing starts the delayed dimmer and
    /// icon step, while hiding removes the dimmer and returns it to its canvas slot before hiding
    /// the overlay.
    /// </summary>
    public void ActivateLoadingProcess(bool isActive)
    {
        if (titleScreen != null && !titleScreen.gameObject.activeInHierarchy)
        {
            if (isActive)
            {
                if (!loadingProcess.gameObject.activeInHierarchy)
                {
                    loadingProcess.Show();
                    StartCoroutine (ShowLoadingProcces ());
                }
            }
            else
            {
                RemoveDimmerForPopup();
                ResetDimmerPosition();
                loadingProcess.Hide();
            }
        }

    }
    #endregion

    /// <summary>
    /// Linear search of GameManager's hidden promo list using ordinal string equality. It returns
    /// true on the first match and false for an empty list or no match. promoSKU must be non-null
    /// whenever the list has entries, since Equals is called on it.
    /// </summary>
    private bool CheckHiddenPromoIAP(string promoSKU)
    {
        bool result = false;
        int length = SingletonMonoBehaviour<GameManager>.Instance.hiddenPromoIAP.Count;

        if (length > 0)
        {
            for (int a = 0; a < length; a++)
            {
                if (promoSKU.Equals(SingletonMonoBehaviour<GameManager>.Instance.hiddenPromoIAP[a]))
                {
                    result = true;
                    return result;
                }
            }

            return result;
        }

        return result;
    }

    /// <summary>
    /// Picks a random offer, from the promo list for a starter pack or otherwise from the IAP items
    /// whose SKU contains "crystal". A hidden pick increments randomizeCount and draws again,
    /// independently, so the same item can come up twice. A visible pick resets the counter and is
    /// returned. For example, three hidden picks in a row raise the count to 3, and a visible
    /// fourth returns that item and sets it to 0.
    /// </summary>
    public B_IAP RandomizeOffer(bool isStarterPack)
    {
        //UI dengan IAP popup masih belum bisa digabung, jadi dipisah code-nya, dicari IAP crystal, IAP promo, IAP starter pack menggunakan binary
        if (randomizeCount < 6)
        {
            List<B_IAP> lIAP = new List<B_IAP>();

            if (isStarterPack)
            {
                lIAP = DataViewManager.Instance.GetPromoIAP();
            }
            else
            {
                B_IAP[] binaryIAP = DataViewManager.Instance.GetIAPItems(); 
                for (int a = 0; a < binaryIAP.Length; a++)
                {
                    // String.Contains is an ordinal, case-sensitive match, so "Crystal" would not
                    // be picked.
                    if (binaryIAP[a].SKU.Contains("crystal"))
                    {
                        lIAP.Add(binaryIAP[a]);
                    }
                }
            }

            if (lIAP != null && lIAP.Count > 0)
            {
                // The integer overload of Random.Range excludes its maximum, so the index runs
                // from 0 to Count - 1.
                int indexRandom = UnityEngine.Random.Range(0, lIAP.Count);
                if (CheckHiddenPromoIAP(lIAP[indexRandom].SKU))
                {
                    randomizeCount++;
                    return RandomizeOffer(isStarterPack);
                }
                else
                {
                    randomizeCount = 0;
                    return lIAP[indexRandom];
                }
            }
            else
            {
                // An empty or null list returns null and can push the counter below zero. Any
                // value under 6 still enters the search branch on the next call.
                randomizeCount -= 3;

                return null;
            }
        }
        else
        {
            if (randomizeCount < 0)
            {
                randomizeCount = 0;
                return null;
            }

            return null;
        }

    }

    #region DIMMER
    /// <summary>
    /// Moves the dimmer back under the canvas at sibling index 16, so it draws above the canvas
    /// children before that index and below those after it.
    /// </summary>
    public void ResetDimmerPosition()
    {
        dimmer.transform.SetParent (canvas.transform);
        dimmer.transform.SetSiblingIndex (16);
    }

    /// <summary>
    /// As first sibling the dimmer sits behind the parent's other children as a backdrop. As last
    /// sibling it covers them.
    /// </summary>
    public void SetParentDimmer (Transform parent, bool isFirstSibling)
    {
        dimmer.SetParent (parent);
        if (isFirstSibling)
        {
            dimmer.SetAsFirstSibling ();
        }
        else
        {
            dimmer.SetAsLastSibling ();
        }
    }

    /// <summary>
    /// Waits 0.3 s and then acts only if the loading overlay is still up, so loads that finish
    /// sooner never show the dimmer or icon. The dimmer becomes the overlay's first child to sit
    /// behind the icon, and the overlay is then moved above every other canvas child.
    /// </summary>
    IEnumerator ShowLoadingProcces ()
    {
        yield return new WaitForSeconds (0.3f);
        if (loadingProcess.gameObject.activeInHierarchy)
        {
            makeDimmerForPopup();
            dimmer.transform.SetParent (loadingProcess.transform);
            dimmer.transform.SetAsFirstSibling ();
            loadingProcess.ShowIcon ();
            loadingProcess.transform.SetAsLastSibling ();
        }
    }

    #endregion
    public GameObject GetGyroFaced(int IndexTarget)
    {
        return gyro3DView.GetFacedgyro(IndexTarget);
    }

    public Gyro3DView GetGyro3dView()
    {
        return gyro3DView;
    }

    public UiConvert GetConvert()
    {
        return convert;
    }

    public UiWorkshopMenu GetWorkshop()
    {
        return workshopMenu;
    }

    public UiWinLosePopUp GetWinLosePopUp()
    {
        return winLosePopUp;
    }

    public GameObject GetTargetGyroPosition()
    {
        return gyro3DView.GetTargetGyroPosition();
    }

    /// <summary>
    /// Does nothing before InitFirstPage has created the title screen. Otherwise it fills the bar,
    /// hides the title, switches to the menu music and starts an energy sync coroutine on this
    /// manager.
    /// </summary>
    public void HideTitleScreen()
    {
        if(this.titleScreen == null)
        {
            return;
        }

        this.titleScreen.loadingBarFill.fillAmount = 1;

        titleScreen.gameObject.SetActive(false);
        SingletonMonoBehaviour<AudioManager>.Instance.ChangeBGMClip(BGM.menu);

        StartCoroutine (SingletonMonoBehaviour<GameManager>.Instance.SyncEnergy ()); 
    }

    /// <summary>
    /// Resolves the network item to its data item by ID and updates the workshop inventory. The bit
    /// and energy checks are independent, so an item matching both updates both the totals and the
    /// header.
    /// </summary>
    public void RefreshInventoryNItem(N_Item itm, int quantity)
    {
        P_Item item = DataViewManager.Instance.GetItemByID(itm.ItemID);

        workshopMenu.RefreshInventory(item, quantity);

        if(DataViewManager.Instance.IsValidBit(item))
        {
            UserDataManager.AddBit(quantity);
            UpdateUserData();
        }

        if(DataViewManager.Instance.IsValidEnergyItem(itm.ItemID))
        {
            UserDataManager.AddEnergy(quantity);
            header.SetEnergy();
        }
    }

    /// <summary>
    /// Same as RefreshInventoryNItem, but takes the data item directly, so no lookup by ID is
    /// needed.
    /// </summary>
    public void RefreshInventoryPITem(P_Item itm, int quantity)
    {
        workshopMenu.RefreshInventory(itm, quantity);

        if(DataViewManager.Instance.IsValidBit(itm))
        {
            UserDataManager.AddBit(quantity);
            UpdateUserData();
        }

        if(DataViewManager.Instance.IsValidEnergyItem(itm.id))
        {
            UserDataManager.AddEnergy(quantity);
            header.SetEnergy();
        }
    }

    /// <summary>
    /// Refreshes the header and then clears the dimmer and loading overlay that were shown while
    /// the equip request was pending.
    /// </summary>
    public void UpdateGyroEquippedOnUI()
    {
        this.header.SetData();
        this.RemoveDimmerForPopup ();
        loadingProcess.Hide();
    }

    public void UpdatePotionEquippedOnUI()
    {
        this.workshopMenu.SetEquipItems();
        this.RemoveDimmerForPopup ();
    }

    /// <summary>
    /// The guard matters because ChangeMenu, called with the screen that is already active, would
    /// deactivate that very screen. The header dimmer is removed in either case.
    /// </summary>
    public void ShowBattleMenu()
    {
        if (menuActive != selectMode.gameObject)
        {
            SetState(ViewState.SelectMode, true);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            ShowPopup(Popup.ClosePopUp);
        }
        this.header.RemoveMenuDimmer();

    }

    /// <summary>
    /// Opening the mailbox hides home's inbox notification marker.
    /// </summary>
    public void ShowMailbox()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        this.mailbox.Show ();
        home.notificationInbox.SetActive(false);
    }

    /// <summary>
    /// Resets the list to GyroRank.None before SetState shows it, and clears the stage list so
    /// stage selection rebuilds it when next opened.
    /// </summary>
    public void ShowManageGyroList()
    {
        manageGyroList.SetCurrentView (GyroRank.None);
        SetState(ViewState.ManageGyro, true);
        pveStageSelection.ClearStageList();
        ShowPopup(Popup.ClosePopUp);
        this.header.RemoveMenuDimmer();
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
    }

    /// <summary>
    /// SetState(Convert) passes this ID to the convert screen, so it must be set before that state
    /// is entered.
    /// </summary>
    public string itemSelectedId;

    /// <summary>
    /// Stores the ID for the workshop and the convert screen, then asks GameManager to use the
    /// item. The screen changes only if ItemConvertUsed is called with true.
    /// </summary>
    public void ShowConvertMenu(string id)
    {
        itemSelectedId = id;
        this.GetWorkshop().SetItemSelectedId(itemSelectedId);
        SingletonMonoBehaviour<GameManager>.Instance.DoUseItem(id, ItemConvertUsed,0);
    }

    /// <summary>
    /// A false result leaves the current screen untouched. On success it enters the convert state,
    /// then hides the header and the gyro container so only the convert preview remains.
    /// </summary>
    private void ItemConvertUsed(bool used)
    {
        if (used)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            SetState (ViewState.Convert, true);
            ShowPopup (Popup.ClosePopUp);
            this.header.RemoveMenuDimmer ();
            this.header.Hide ();
            this.gyro3DView.SetConvertPreview ();
            this.gyro3DView.GetContainerGyro ().SetActive (false);
        }
    }

    /// <summary>
    /// Sets the sell quantity to the evolution requirement, and refreshes the inventory tab only
    /// while this manager's GameObject is active in the hierarchy.
    /// </summary>
    public void SubstracItemEvolve()
    {
        workshopMenu.SetQuantitySell (SingletonMonoBehaviour<GameManager>.Instance.GetEvoRequiment ());
        if (this.gameObject.activeInHierarchy)
        {
            workshopMenu.SetInventoryTab (UiWorkshopMenu.TabInventory.All);
            workshopMenu.ItemSold ();
        }
    }

    /// <summary>
    /// menuBefore here is the screen left when entering convert: gyro info leads back to the gyro
    /// list, anything else to the workshop. Afterwards it restores the header and gyro container
    /// that ItemConvertUsed hid.
    /// </summary>
    public void BackFromConvertMenu()
    {
        if (menuBefore == manageGyroInfo.gameObject)
        {
            ShowManageGyroList ();
        }
        else
        {
            ShowWorkshopMenu ();
        }
        ShowPopup (Popup.ClosePopUp);
        this.header.RemoveMenuDimmer ();
        this.header.Show ();
        this.gyro3DView.SetManagePrevie ();
        this.gyro3DView.GetContainerGyro ().SetActive (true);
    }

    public void ShowWorkshopMenu()
    {
        if (menuActive != workshopMenu.gameObject)
        {
            SetState(ViewState.Workshop, true);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            ShowPopup(Popup.ClosePopUp);
        }
        this.header.RemoveMenuDimmer();

    }

    public int intTabWorkShopMenu;

    public void ShowShopMenu()
    {
        if (menuActive != shopMenu.gameObject)
        {

            SetState(ViewState.Shop, true);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            ShowPopup(Popup.ClosePopUp);
        }
        this.header.RemoveMenuDimmer();
    }

    public void ShowSocialMenu()
    {
        if (menuActive != socialMenu.gameObject)
        {
            SetState(ViewState.Social, true);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            ShowPopup(Popup.ClosePopUp);
            this.header.RemoveMenuDimmer();
        }
    }

    public UiPlayerInfo GetUIPlayerInfo()
    {
        return playerInfo;
    }

    /// <summary>
    /// Sends a tap analytics event, dims the screen, shows the info for the given data and then
    /// updates the header buttons for the current menu.
    /// </summary>
    public void ShowPlayerInfo(PlayerInfoData pd)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        PlayerInfoTap pt = new PlayerInfoTap();
        if(pt != null)
        {
            Analytic.Instance.Send(AnalyticType.player_info_tapped, pt);
        }
        this.makeDimmerForPopup();
        playerInfo.Show(pd);
        setSettingsButton();
        this.header.RemoveMenuDimmer();
    }

    public void ShowAchievement()
    {
        if (menuActive != this.achievement.gameObject)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            SetState(ViewState.Achievement, true);

            ShowPopup(Popup.ClosePopUp);
            this.header.RemoveMenuDimmer();
        }
    }

    public void ShowSelectPVEMode()
    {
        SetState(ViewState.PVE, true);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        ShowPopup(Popup.ClosePopUp);
    }

    public void ShowSelectPVPMode()
    {
        SetState(ViewState.PVP, true);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        ShowPopup(Popup.ClosePopUp);
    }

    public UiSelectPvpMode GetPVPSelectMode() { return selectPvpMode; }

    /// <summary>
    /// Only opens the settings popup through ShowPopup, which adds the dimmer and shows the popup.
    /// </summary>
    public void ShowSettingMenu()
    {
        if (menuActive != this.settingsPopup.gameObject)
        {
            ShowPopup(Popup.SettingsPopup);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        }
    }

    public void ShowDailyMenu()
    {
        if (menuActive != this.dailyMenu.gameObject)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            SetState(ViewState.DailyMenu, true);
            ShowPopup(Popup.ClosePopUp);
            this.header.RemoveMenuDimmer();
        }
    }

    public void SetDailyRewardList()
    {
        dailyMenu.SetRewardsList();
    }

    /// <summary>
    /// Uses ChangeMenu directly instead of SetState, so cameras and particles stay as the previous
    /// screen left them and the gyro list is the screen that gets hidden. The help state switches
    /// to preview.
    /// </summary>
    public void ShowManageGyroInfo(GyroState gs, GyroState[] list)
    {
        manageGyroInfo.Show (gs, list);
        ChangeMenu (manageGyroInfo.gameObject);
        setSettingsButton ();
        this.gyro3DView.SetConvertPreview ();
        this.helpPopUp.helpState = UiHelp.HelpState.preview;
    }
    public UiManageGyroInfo GetManageGyroInfo()
    {
        return manageGyroInfo;
    }

    public void BackToManageGyroList()
    {
        manageGyroList.Show();
    }

    public void RemoveMenuDimmer()
    {
        this.header.RemoveMenuDimmer();
    }

    public void MakeMenuDimmer()
    {
        this.header.makeMenuDimmer();
    }

    public void LoadToBattle()
    {
        this.ShowLoading ();
        pveStageSelection.Hide ();
    }
    public UiRateUsPopup GetRateUs()
    {
        return rateUsPopup;
    }
    public void ShowServSelect()
    {
        this.selectServer.gameObject.SetActive(true);
    }

    public bool isHeaderActive
    {
        get { return this.header.gameObject.activeInHierarchy; }
    }

    /// <summary>
    /// Replaces any previous callback on the header's back button.
    /// </summary>
    public void SetBtnBackCallback(Action callback)
    {
        this.header.OnBtnBackClicked = callback;
    }
    public UiManageGyroList GetManageGyroList()
    {
        return manageGyroList;
    }

    /// <summary>
    /// Forwards to whichever of achievements and daily menu is visible, to both if both are. A null
    /// box is ignored.
    /// </summary>
    public void SetActiveOpenedDescriptionBox(GameObject box)
    {
        if(box != null)
        {
            if(achievement.gameObject.activeInHierarchy)
            {
                achievement.SetActiveDescriptionRewardBox(box);
            }
            if(dailyMenu.gameObject.activeInHierarchy)
            {
                dailyMenu.SetActiveDescriptionRewardBox(box);
            }
        }
    }

    /// <summary>
    /// Stage selection is always told to close its reward descriptions, while the other screens are
    /// told only when they are visible.
    /// </summary>
    public void CloseAllStageRewardDesc()
    {
        pveStageSelection.CloseAllStageRewardDesc();

        if(winLosePopUp.gameObject.activeInHierarchy)
        {
            winLosePopUp.CloseAllStageRewardDesc();
        }

        if(achievement.gameObject.activeInHierarchy)
        {
            achievement.CloseAllRewardDesc();
        }

        if(dailyMenu.gameObject.activeInHierarchy)
        {
            dailyMenu.CloseAllRewardDesc();
        }
    }

    /// <summary>
    /// Runs the 3D view's display coroutine on this manager, so callers can yield on it until the
    /// gyro is shown.
    /// </summary>
    public IEnumerator DisplayGyroPreview(string gyroId,int menu,int vfx,UiConvert convertUI = null)
    {
        yield return StartCoroutine(gyro3DView.DisplayGyro(gyroId,menu,vfx,convertUI));
    }

    /// <summary>
    /// Home shows the settings button, and every other screen shows the back button instead. It
    /// reads menuActive, so it must follow ChangeMenu, which it does in every SetState case.
    /// </summary>
    public void setSettingsButton()
    {
        if (menuActive == home.gameObject)
        {
            this.header.settingsButton.SetActive (true);
            header.backButton.gameObject.SetActive (false);
        }
        else
        {
            this.header.settingsButton.SetActive (false);
            header.backButton.gameObject.SetActive (true);
        }
    }
    #region Dimmer Pop UP
    /// <summary>
    /// Does nothing before the dimmer is loaded, when it is already hidden, or while the social
    /// chat is open, so closing another popup over the chat keeps the chat dimmed.
    /// </summary>
    public void RemoveDimmerForPopup()
    {
        if(dimmer != null)
        {
            if(dimmer.gameObject.activeInHierarchy)
            {
                if(!socialChat.gameObject.activeInHierarchy)
                {
                    LeanTween.alpha (dimmer, 0f, 0.1f).setFrom (new Vector3 (0.8f, 0.8f, 0.8f));
                    dimmer.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Requires the dimmer loaded by Init. It runs only when the dimmer is hidden, and tweens its
    /// alpha from 0 to 0.8 over 0.1 s.
    /// </summary>
    public void makeDimmerForPopup()
    {
        if(!dimmer.gameObject.activeInHierarchy)
        {
            LeanTween.alpha(dimmer, 0.8f, 0.1f).setFrom(new Vector3(0f, 0f, 0f));
            dimmer.gameObject.SetActive(true);
        }
    }
    #endregion

    /// <summary>
    /// Sets the gameplay type first, then opens the matching screen: NormalMode goes to BattleMode
    /// and BossMode to GauntletMode. Any other stage type changes no screen, but still clears the
    /// dimmer, shows the header and plays the button sound. isDefault is passed through to the
    /// stage selection's Show.
    /// </summary>
    public void ShowPveStageSelectionMode(StageType _pveMode, bool isDefault = true)
    {
        SingletonMonoBehaviour<GameplayManager>.Instance.SetGameplayType(_pveMode);

	    if (_pveMode == StageType.NormalMode)
        {
            SetState(ViewState.BattleMode, isDefault);
	    }
        else if (_pveMode == StageType.BossMode)
        {
            SetState(ViewState.GauntletMode, isDefault);
	    }
        RemoveDimmerForPopup();
        if (!header.gameObject.activeInHierarchy)
        {
            header.Show();
        }
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
    }

    public void ShowPVEMode()
    {
        selectPveMode.Show ();
    }

    public void ShowSelectMode()
    {
        SetState(ViewState.SelectMode, true);
    }

    public void SetRewardWinPopUp(N_Item[] itm)
    {
        winLosePopUp.setReward(itm);
    }

    #region SOCIAL MENU ACTION
    /// <summary>
    /// Fills the daily menu's news view with the item and opens its web view panel, with the
    /// panel's URL set to the news content. The panel instance is stored on the news view.
    /// </summary>
    public void OpenNews(P_News news)
    {
        dailyMenu.GetUiNews().SetDataOpenNews(news);
        dailyMenu.GetUiNews().loadWebView().ShowPanel();
        dailyMenu.GetUiNews().loadWebView().m_panel_instance.GetComponent<WebViewPanel>().m_url = news.Content;
        dailyMenu.GetUiNews().webViewPanel = dailyMenu.GetUiNews().loadWebView().m_panel_instance;
    }

    public RectTransform ContainerNewsOpened()
    {
        return null;
    }

    public void TriggerRateUs()
    {
        rateUsPopup.TriggerRateUs();
    }

    #endregion

    #region MESSAGE POP UP
    /// <summary>
    /// Adds a dimmer only when withDimmer is true and none is already up. Empty button texts and a
    /// null callback are the defaults passed on to the popup.
    /// </summary>
    public void ShowMessagePopUp(string messageTitle,string message,string textYes = "",string textNo = "",Action function = null,bool hasBtnClose = true, bool withDimmer = true)
    {
        if (!IsDimmerActive() && withDimmer)
        {
            this.makeDimmerForPopup();
        }

        messagePopup.SetData(messageTitle,message,textYes,textNo,function,hasBtnClose);
    }

    public void ForceHide()
    {
        messagePopup.ForceHide();
    }

    /// <summary>
    /// During the tutorial the dimmer stays in place, and only the popup is hidden.
    /// </summary>
    public void HideMessagePopUp(bool isTutotial)
    {
        messagePopup.Hide();

        if (!isTutotial)
        {
            RemoveDimmerForPopup();
        }
    }

    public MainCamera GetMainCamera()
    {
        return gyro3DView.mainCamera;
    }

    public Camera GetCamera()
    {
        return gyro3DView.theCamera;
    }

    public bool IsMessagePopupActive()
    {
        return messagePopup.gameObject.activeInHierarchy;
    }

    public bool IsLoadingProccesActive()
    {
        return loadingProcess.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Returns false before Init has created the dimmer.
    /// </summary>
    public bool IsDimmerActive()
    {
        if (dimmer != null)
        {
            return dimmer.gameObject.activeInHierarchy;
        }
        return false;
    }
    #endregion

    #region AVATAR METHOD

    public void SetAvatarIcon(Sprite img)
    {
        header.SetAvatar(img);
    }

    /// <summary>
    /// Builds the icon name by prefixing "a", so 7 becomes "a7".
    /// </summary>
    public string GetAvatarIconName(int i)
    {
        string fileName = "a" + i;
        return fileName;
    }

    /// <summary>
    /// Reverses GetAvatarIconName: "a12" loses its first character to give "12", which parses to
    /// 12. An empty string throws ArgumentOutOfRangeException, and a remainder that is not an
    /// integer throws FormatException.
    /// </summary>
    public int GetAvatarIconIndex(string fileName)
    {
        int index = int.Parse(fileName.Remove(0, 1));
        return index;
    }
    #endregion

    public void ShowEquipGyroOnHeader()
    {
        header.ShowEquippedGyroFrame();
    }

    public void HideEquipGyroOnHeader()
    {
        header.HideEquippedGyroFrame();
    }

    /// <summary>
    /// A duration of 0 or less is ignored, so the gameplay UI never receives a buff that has
    /// already expired.
    /// </summary>
    public void SetBuff(int value, string stats, float duration, int target)
    {
        if(duration > 0)
        {
            gameplay.SetBuff(value, stats, duration, target);
        }
    }
    #region GETTER
    public UiTitleScreen GetTitleScreenUI()
    {
        return titleScreen;
    }
    public UiHome GetHomeUI()
    {
        return home;
    }
    public UiHeader GetHeaderUI()
    {
        return header;
    }
    public UiSettingsPopup GetSettings()
    {
        return settingsPopup;
    }
    public UiAchievement GetAchievementUI()
    {
        return achievement;
    }
    public UiDailyMenu GetDailyMenu()
    {
        return dailyMenu;
    }
    public UiShopMenu GetShop()
    {
        return shopMenu;
    }
    public void ShowEula()
    { 
        titleScreen.ShowEula(); 
    }
    public UiNewsPopup GetPopUpNews() { return newsPopup; }

    public UIRenamePopup GetRenamePopUp()
    {
        return renamePopup;
    }

    public UiPublicBroadcast GetPublicBroadcast()
    {
        return publicBroadcastPopup;
    }

    #endregion

    /// <summary>
    /// The screen currently shown. It is set only by ChangeMenu, apart from the ManageGyro case of
    /// SetState, and is null until the first change.
    /// </summary>
    GameObject menuActive;
    public enum ViewState
    {
        Home,
        SelectMode,
        ManageGyro,
        DailyMenu,
        Shop,
        Workshop,
        Matching,
        Gameplay,
        LeaderBoard,
        Social,
        Convert,
        Init,
        Achievement,
        PVP,
        PVE,
        GauntletMode,
        BattleMode,
        ShadowBattleMode
    }

    /// <summary>
    /// Shifts the active screen into menuBefore and deactivates it, except for the gameplay HUD,
    /// which Home and the Win and Lose popups hide explicitly. For example, going from home to the
    /// shop sets menuBefore to home, hides home and makes the shop active. Passing the already
    /// active screen hides it, which is why the Show methods check first.
    /// </summary>
    private void ChangeMenu(GameObject targetMenu)
    {
        menuBefore = menuActive;
        if(menuBefore != null && menuBefore != gameplay.gameObject)
        {
            menuBefore.SetActive(false);
        }
        menuActive = targetMenu;
    }

    public UiRewardPopup GetRewardPopUp()
    { 
        return rewardPopup; 
    }

    /// <summary>
    /// Shows nothing when items is null or value is below 1.
    /// </summary>
    public void ShowRewardPopUp(UiRewardPopup.PopupState popup, UiRewardPopup.OnMenuState menu, int value, P_Item[] items, int[] quantityRewards)
    {
        if (items != null)
        {
            if (value >= 1)
            {
                rewardPopup.ShowDailyRewardsPopUp(popup, menu, value, items, quantityRewards);
            }
        }
    }

    /// <summary>
    /// Moves the particles under the current screen at sibling index 1, above that screen's first
    /// child and below the rest. It needs a non-null menuActive, so SetState calls it after
    /// ChangeMenu.
    /// </summary>
    public void SetParticleBackground(bool IsActive)
    {
        if(IsActive)
        {
            if(!particleBackground.activeInHierarchy)
            {
                particleBackground.SetActive(true);
            }
            particleBackground.transform.SetParent(menuActive.transform);
            particleBackground.transform.SetSiblingIndex(1);
        }
        else
        {
            particleBackground.SetActive(false);
        }
    }

    public void ShowHelpPopUp()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.menu_button);
        makeDimmerForPopup();
        helpPopUp.Show();
    }

    public UiPause GetUIPause()
    {
        return pausePopup;
    }

    public void SetRewardPopupTime(DateTime timeGet, DateTime timeNow)
    {
        rewardPopup.SetTimeReward(timeGet, timeNow);
    }

    /// <summary>
    /// Installs the back action for home by priority: news, then reward, then offer, then rate-us,
    /// and with none of them open the settings popup's exit.
    /// </summary>
    public void CheckBackOnHome()
    {
        if(newsPopup.gameObject.activeInHierarchy)
        {
            SetBackButtonDevice (newsPopup.Hide);
        } 
        else if(rewardPopup.gameObject.activeInHierarchy)
        {
            SetBackButtonDevice (rewardPopup.Hide);
        } 
        else if(offerPopup.gameObject.activeInHierarchy)
        {
            SetBackButtonDevice (offerPopup.Hide);
        }else if(rateUsPopup.gameObject.activeInHierarchy)
        {
            SetBackButtonDevice (rateUsPopup.NotNowButton);
        }
        else
        {
            SetBackButtonDevice (GetSettings().ExitGame); 
        }
    }

    /// <summary>
    /// Each case sets cameras, shows the target screen, calls ChangeMenu, and then sets the help
    /// state, header and particles. Show runs before ChangeMenu, and setSettingsButton and
    /// SetParticleBackground run after it, because both read menuActive. isDefault is used only by
    /// the two stage selection states.
    /// </summary>
    public void SetState(ViewState viewState, bool isDefault = true)
    {
        switch (viewState)
        {
            case ViewState.Init:
                if(!isInited)
                {
                    // Keeps the device screen from sleeping for the rest of the session.
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                    this.gyro3DView.GetArenaCamera().SetActive(false);
                    this.gyro3DView.EnabelHomeCamera();
                    this.cameraShader.SetActive(false);
                    ChangeMenu(home.gameObject);
                    this.header.RemoveMenuDimmer();
                    this.HideEquipGyroOnHeader();
                    helpPopUp.helpState = UiHelp.HelpState.home;
                    this.SetParticleBackground(true);
                    setSettingsButton();
                    this.home.Show();
                    this.GetShop().stateShowed = UiShopMenu.ShopState.None;
                    this.UpdateUserData();

                    header.Show();
                    CheckBackOnHome();
                    // A 1 s lock right after reaching home, so a press carried over from login
                    // does not trigger the exit action.
                    StartCoroutine(EnableBackButtonDevice (1f));
                    isInited = true;
                    // Sends an activity command once per session, when the home screen is first
                    // set up.
                    X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.M, false, string.Empty, null);
                }
                break;
            case ViewState.Home:
                // Clears the back action first. CheckBackOnHome at the end of this case installs
                // the one matching whatever popup is open.
                SetBackButtonDevice (null);
                cameraShader.SetActive(false);
                gyro3DView.GetArenaCamera().SetActive(false);
                home.Show();

                ChangeMenu(home.gameObject);
                // Offers are rolled only while some promo IAPs are still not hidden. menuBefore
                // was just set by ChangeMenu, so the counters track the screen being left. On the
                // third return from the gyro list, a starter-pack offer is drawn and the counter
                // resets whether or not one was found.
                if (SingletonMonoBehaviour<GameManager>.Instance.hiddenPromoIAP.Count != DataViewManager.Instance.GetPromoIAP().Count)
                {
                    if (menuBefore == manageGyroList.gameObject || menuBefore == pveStageSelection.gameObject)
                    {
                        ++fromGyroCount;
                        if (fromGyroCount >= 3)
                        {
                            B_IAP iap = RandomizeOffer(true);
                            if (iap != null)
                            {
                                offerPopup.SetData(iap, false);
                            }
                            fromGyroCount = 0;
                        }
                    }
                    else if (menuBefore == shopMenu.gameObject || menuBefore == workshopMenu.gameObject)
                    {
                        ++fromShopCount;
                        if (fromShopCount >= 3)
                        {
                            B_IAP iap = RandomizeOffer(false);
                            if (iap != null)
                            {
                                offerPopup.SetData(iap, true);
                            }
                            fromShopCount = 0;
                        }
                    }
                }
                SetParticleBackground(true);
                HideEquipGyroOnHeader();
                gyro3DView.SetHomePreview();
                gyro3DView.EnabelHomeCamera();
                RemoveDimmerForPopup();
                setSettingsButton();
                header.RemoveMenuDimmer();
                header.Show();
                achievement.Hide();
                UpdateUserData();
                gameplay.Hide();
                GetShop().stateShowed = UiShopMenu.ShopState.None;
                this.helpPopUp.helpState = UiHelp.HelpState.home;
                CheckBackOnHome();
                break;
            case ViewState.SelectMode:
                cameraShader.SetActive(true);
                gyro3DView.GetArenaCamera().SetActive(true);
                selectMode.Show();
                ChangeMenu(selectMode.gameObject);
                setSettingsButton();
                header.Show();
                this.helpPopUp.helpState = UiHelp.HelpState.selectMode;
                particleBackground.SetActive(false);
                GetShop().stateShowed = UiShopMenu.ShopState.None;
                gyro3DView.DisableHomeCamera();
                break;
            case ViewState.ManageGyro:
                cameraShader.SetActive(false);
                gyro3DView.GetArenaCamera().SetActive(false);
                manageGyroList.Show();
                ChangeMenu(manageGyroList.gameObject);
                SetParticleBackground(true);
                HideEquipGyroOnHeader();
                menuActive = manageGyroList.gameObject;
                header.Show();
                GetShop().stateShowed = UiShopMenu.ShopState.None;
                helpPopUp.helpState = UiHelp.HelpState.gyropedia;
                gyro3DView.EnabelHomeCamera();
                setSettingsButton();
                break;
            case ViewState.DailyMenu:
                gyro3DView.GetArenaCamera().SetActive(false);
                Analytic.Instance.SendTapMenu(MenuAnalyticType.activity);
                cameraShader.SetActive(false);
                dailyMenu.Show();
                ChangeMenu(dailyMenu.gameObject);
                SetParticleBackground(true);
                setSettingsButton();
                GetShop().stateShowed = UiShopMenu.ShopState.None;
                helpPopUp.helpState = UiHelp.HelpState.daily;
                this.header.RemoveMenuDimmer();
                gyro3DView.DisableHomeCamera();
                break;
            case ViewState.Shop:
                cameraShader.SetActive(false);
                gyro3DView.GetArenaCamera().SetActive(false);
                this.helpPopUp.helpState = UiHelp.HelpState.shop;

                shopMenu.Show();

                ChangeMenu(shopMenu.gameObject);
                SetParticleBackground(true);
                setSettingsButton();
                gyro3DView.DisableHomeCamera();
                break;
            case ViewState.Workshop:
                Analytic.Instance.SendTapMenu(MenuAnalyticType.workshop);
                cameraShader.SetActive(false);
                gyro3DView.GetArenaCamera().SetActive(false);
                this.helpPopUp.helpState = UiHelp.HelpState.workshop;
                GetShop().stateShowed = UiShopMenu.ShopState.None;

                workshopMenu.Show(0);

                ChangeMenu(workshopMenu.gameObject);
                SetParticleBackground(true);
                setSettingsButton();
                gyro3DView.DisableHomeCamera();
                break;
            case ViewState.Matching:
                cameraShader.SetActive(true);
                RemoveDimmerForPopup();
                this.header.RemoveMenuDimmer();
                header.Hide();
                matching1Vs1.Show();
                ChangeMenu(matching1Vs1.gameObject);
                setSettingsButton();
                SetParticleBackground(false);
                break;
            // Shadow battle and home are deactivated directly, in addition to the screen
            // ChangeMenu hides.
            case ViewState.LeaderBoard:
                cameraShader.SetActive(true);
                this.shadowBattle.gameObject.SetActive(false);
                this.home.gameObject.SetActive(false);
                ChangeMenu(leaderBoard.gameObject);
                setSettingsButton();
                helpPopUp.helpState = UiHelp.HelpState.leaderboard;
                SetParticleBackground(false);
                break;
            case ViewState.Achievement:
                cameraShader.SetActive(false);
                gyro3DView.GetArenaCamera().SetActive(false);
                achievement.Show();
                GetShop().stateShowed = UiShopMenu.ShopState.None;
                helpPopUp.helpState = UiHelp.HelpState.achievement;
                ChangeMenu(achievement.gameObject);
                SetParticleBackground(true);
                setSettingsButton();
                break;
            case ViewState.Social:
                GetShop().stateShowed = UiShopMenu.ShopState.None;
                Analytic.Instance.SendTapMenu(MenuAnalyticType.social);
                gyro3DView.GetArenaCamera().SetActive(false);
                cameraShader.SetActive(false);
                socialMenu.Show();
                ChangeMenu(socialMenu.gameObject);
                SetParticleBackground(true);
                setSettingsButton();
                helpPopUp.helpState = UiHelp.HelpState.social;
                gyro3DView.DisableHomeCamera();
                // Goes through the singleton, which is this manager, to install the social menu's
                // return-home handler on the back key.
                SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice (socialMenu.BackToHome);
                break;
            // The header is hidden and the win/lose popup is reset, so the last match's result
            // does not carry over. ChangeMenu never hides gameplay later, so leaving it relies on
            // explicit Hide calls.
            case ViewState.Gameplay:
                gyro3DView.DisableHomeCamera();
                GetShop().stateShowed = UiShopMenu.ShopState.None;
                gyro3DView.GetArenaCamera().SetActive(false);
                cameraShader.SetActive(false);
                gameplay.Show();

                ChangeMenu(gameplay.gameObject);
                HideEquipGyroOnHeader();
                header.Hide();
                gyro3DView.DisableHomeCamera();
                winLosePopUp.ResetState();
                SetParticleBackground(false);
                break;
            // Hides gyro info and the workshop explicitly, since either may have led here. The
            // convert screen is shown with itemSelectedId.
            case ViewState.Convert:
                GetShop().stateShowed = UiShopMenu.ShopState.None;
                gyro3DView.GetArenaCamera().SetActive(false);
                cameraShader.SetActive(false);
                convert.Show(itemSelectedId);

                ChangeMenu(convert.gameObject);
                SetParticleBackground(false);
                manageGyroInfo.Hide();
                workshopMenu.Hide();
                gyro3DView.EnabelHomeCamera();
                break;
            case ViewState.PVP:
                header.Show();
                GetShop().stateShowed = UiShopMenu.ShopState.None;
                gyro3DView.GetArenaCamera().SetActive(true);
                if (selectPvpMode != null)
                {
                    selectPvpMode.Show();
                }
                cameraShader.SetActive(true);
                ChangeMenu(selectPvpMode.gameObject);
                setSettingsButton();
                helpPopUp.helpState = UiHelp.HelpState.selectPvpMode;
                SetParticleBackground(false);
                gyro3DView.DisableHomeCamera();
                break;
            case ViewState.PVE:
                GetShop().stateShowed = UiShopMenu.ShopState.None;
                gyro3DView.GetArenaCamera().SetActive(true);
                selectPveMode.Show();
                cameraShader.SetActive(true);
                ChangeMenu(selectPveMode.gameObject);
                setSettingsButton();
                helpPopUp.helpState = UiHelp.HelpState.selectPveMode;
                SetParticleBackground(false);
                gyro3DView.DisableHomeCamera();
                break;
            case ViewState.GauntletMode:
                GetShop().stateShowed = UiShopMenu.ShopState.None;
                gyro3DView.GetArenaCamera().SetActive(false);
                cameraShader.SetActive(true);
                pveStageSelection.Show(StageType.BossMode, isDefault);
                ChangeMenu(pveStageSelection.gameObject);
                setSettingsButton();
                helpPopUp.helpState = UiHelp.HelpState.pveStageSelection;
                SetParticleBackground(false);
                UpdateUserData();
                gyro3DView.DisableHomeCamera();
                break;
            case ViewState.BattleMode:
                GetShop().stateShowed = UiShopMenu.ShopState.None;
                gyro3DView.GetArenaCamera().SetActive(false);
                cameraShader.SetActive(true);
                pveStageSelection.Show(StageType.NormalMode, isDefault);
                ChangeMenu(pveStageSelection.gameObject);
                setSettingsButton();
                helpPopUp.helpState = UiHelp.HelpState.pveStageSelection;
                SetParticleBackground(false);
                UpdateUserData();
                gyro3DView.DisableHomeCamera();
                break;
            // Closes header menus, hides PVP select and shows the shadow battle screen with the
            // header visible.
            case ViewState.ShadowBattleMode:
                ShowPopup(Popup.ClosePopUp);
                GetShop().stateShowed = UiShopMenu.ShopState.None;
                selectPvpMode.Hide();
                gyro3DView.GetArenaCamera().SetActive(false);
                cameraShader.SetActive(true);
                shadowBattle.Show();
                ChangeMenu(shadowBattle.gameObject);
                setSettingsButton();
                helpPopUp.helpState = UiHelp.HelpState.Shadow;
                SetParticleBackground(false);
                UpdateUserData();
                gyro3DView.DisableHomeCamera();
                header.Show();
                break;
        }
    }

    public enum Popup
    {
        DailyRewardPopupList,
        NewsPopup,
        SettingsPopup,
        QuitPopup,
        Pause,
        ClosePopUp,
        Win,
        Lose,
        NotEnoughtPopup,
        Login,
        Nickname,
        SocialChat,
        RateUs,
        PlayerInfo,
        RenamePopup,
        PublicBroadcast
    }

    /// <summary>
    /// DailyRewardPopupList and NewsPopup do nothing, and Nickname and PlayerInfo match no case.
    /// ClosePopUp only removes the header menu dimmer. Win and Lose close pause and quit, dim the
    /// screen, show the result, hide the gameplay HUD and sync energy. RateUs, RenamePopup and
    /// PublicBroadcast also install their close action on the back key.
    /// </summary>
    public void ShowPopup(Popup popup)
    {
        switch (popup)
        {
            case Popup.DailyRewardPopupList:
                break;
            case Popup.NewsPopup:
                break;
            case Popup.SettingsPopup:
                makeDimmerForPopup();
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
                this.settingsPopup.Show();
                break;
            // Adds no dimmer of its own. The pause popup is switched into its quit mode alongside
            // the quit popup.
            case Popup.QuitPopup:
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.back_button);
                quit.Show();
                this.pausePopup.PauseToQuit();
                break;
            case Popup.Pause:
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
                makeDimmerForPopup();
                this.pausePopup.Show();
                break;
            case Popup.ClosePopUp:
                this.header.RemoveMenuDimmer();
                break;
            case Popup.Win:
                pausePopup.Hide();
                quit.Hide();
                makeDimmerForPopup();
                this.winLosePopUp.Win();
                gameplay.Hide();
                StartCoroutine (SingletonMonoBehaviour<GameManager>.Instance.SyncEnergy ());
                break;
            case Popup.Lose:
                pausePopup.Hide();
                quit.Hide();
                makeDimmerForPopup();
                this.winLosePopUp.Lose();
                gameplay.Hide();
                StartCoroutine (SingletonMonoBehaviour<GameManager>.Instance.SyncEnergy ());
                break;
            case Popup.Login:
                makeDimmerForPopup();
                this.loginPopup.Show();
                break;
            case Popup.SocialChat:
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
                makeDimmerForPopup();
                this.socialChat.Show();
                break;
            case Popup.RateUs:
                makeDimmerForPopup ();
                this.rateUsPopup.Show();
                SetBackButtonDevice (rateUsPopup.NotNowButton);
                break;
            case Popup.RenamePopup:
                makeDimmerForPopup();
                this.renamePopup.Show();
                SetBackButtonDevice (renamePopup.Hide);
                break;
            case Popup.PublicBroadcast:
                makeDimmerForPopup();
                this.publicBroadcastPopup.Show();
                SetBackButtonDevice (publicBroadcastPopup.Hide);
                break;
        }
    }

    /// <summary>
    /// Dims the screen and shows the required energy, with isLose passed on to the popup.
    /// </summary>
    public void ShowNotEnoughEnergyPopup(int requiredEnergy, bool isLose)
    {
        makeDimmerForPopup();
        notEnoughtPopup.Show(requiredEnergy, isLose);
    }

    /// <summary>
    /// Only Login hides a popup, and Nickname only removes the dimmer. Every other value is a
    /// no-op.
    /// </summary>
    public void HidePopup(Popup popup)
    {
        switch (popup)
        {
            case Popup.DailyRewardPopupList:
                break;
            case Popup.NewsPopup:
                break;
            case Popup.SettingsPopup:
                break;
            case Popup.QuitPopup:
                break;
            case Popup.Pause:
                break;
            case Popup.ClosePopUp:
                break;
            case Popup.Win:
                break;
            case Popup.Lose:
                break;
            case Popup.Login:
                this.loginPopup.Hide();
                break;
            case Popup.Nickname:
                RemoveDimmerForPopup();
                break;
            case Popup.SocialChat:
                break;
            case Popup.RateUs:
                break;
            default:
                break;
        }
    }

    #region LOAD
    /// <summary>
    /// Prefab paths are relative to a Resources folder, as Resources.Load and LoadAsync require.
    /// </summary>
    private const string PREFABS_PATH = "Prefabs/UI/";
    /// <summary>
    /// Holds the most recent async request. Only one load may be in progress at a time, because the
    /// next LoadGameObject call overwrites it.
    /// </summary>
    private ResourceRequest resourceRequest;

    /// <summary>
    /// Calls GetComponent on the instance. GetGameObject returns null for a missing or
    /// non-GameObject asset, so a missing prefab throws a NullReferenceException here.
    /// </summary>
    private T Load<T>(GameObject gameObj)
    {
        return gameObj.GetComponent<T>();
    }

    /// <summary>
    /// Starts the async load and yields until Unity reports it done, leaving the request in the
    /// shared field for GetGameObject to read.
    /// </summary>
    private IEnumerator LoadGameObject(string prefabPath)
    {
        this.resourceRequest = Resources.LoadAsync<GameObject>(prefabPath);
        yield return this.resourceRequest;
    }

    /// <summary>
    /// Instantiates at the prefab's own position with identity rotation and deactivates the
    /// instance, so screens appear only when shown. It is parented under the canvas with its local
    /// layout kept. Null input, or an asset that is not a GameObject, returns null.
    /// </summary>
    private GameObject GetGameObject(UnityEngine.Object uObj)
    {
        if (uObj != null)
        {
            GameObject gameObj = uObj as GameObject;
            if (gameObj != null)
            {
                gameObj = (GameObject)Instantiate(gameObj, gameObj.transform.position, Quaternion.identity);
                gameObj.SetActive(false);
                gameObj.transform.SetParent(this.canvas.transform, false);
                return gameObj;
            }
		}
        return null;
    }
    #endregion

    /// <summary>
    /// Relays private chat sends from the chat popup, and skips the call when nothing is
    /// subscribed.
    /// </summary>
    private void OnSendPrivateChatHandler(N_Chat nChat)
    {
        if (this.onSendPrivateChat != null)
        {
			this.onSendPrivateChat (nChat);
        }
    }
}
