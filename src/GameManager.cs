/*
 * Drives the client side of an online game. Init subscribes to X_Client's connection, login,
 * packet and disconnect events. Public methods turn UI actions into server commands through
 * X_Client.Instance.CommandManager. OnPacketReceived routes each reply by packet code to a Process
 * method, which updates UserDataManager, DataViewManager, GameplayManager and UIManager. Many
 * requests store a one-shot callback in a private field that the matching Process method invokes
 * later, so a newer request replaces the older handler. Login runs platform credentials, a
 * server-status poll, connect, login, then post-login packets, and the first successful post-login
 * packet sends the initial batch of sync requests.
 */
using System;
using System.Linq;
using System.Collections;
using server;
using PRIRONOR.ThirdParty;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Being a SingletonMonoBehaviour, it is reached as GameManager.Instance or
/// SingletonMonoBehaviour&lt;GameManager&gt;.Instance, and every coroutine started here runs on its
/// GameObject. These include the energy countdown, the server-status poll, the tutorial start and
/// the in-battle check. Battle replies depend on fields set when commands were sent, so send and
/// receive paths must be changed together.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager> {

    /// <summary>
    /// Set once by Init. It is forwarded resource-loading progress from DatabaseManager through
    /// InitProgress, which also updates the title screen label.
    /// </summary>
    private System.Action<int> onInitProgress;
    /// <summary>
    /// Pending result handlers, one field per kind of request. The request method stores the
    /// handler and the matching Process method invokes it when the reply arrives. A second request
    /// sent before the first reply overwrites the handler, so only the latest caller is notified.
    /// RetryConnection and ClearData set most of these fields back to null.
    /// </summary>
    private System.Action<bool> onRefreshShopFinish;
    private System.Action<bool> onRefreshIAPFinish;
    private System.Action<bool> onGyroChanged;
    private System.Action<bool> onClaimed;
    private System.Action<bool> onOpenedSlot;
    private System.Action<bool> onUsedItem;
    private System.Action<bool> onSocialActivity;
    private System.Action<P_TxShop> onBoughtItemWithBit;
    private System.Action<SocialResult> onSyncSocialFinished;
    /// <summary>
    /// Raised by ProcessChatPacket for each chat that reaches the listeners. It carries
    /// ChatType.Self when the sender equals UserDataManager.Nickname and ChatType.Other otherwise.
    /// </summary>
    public delegate void OnChatReceived(N_Chat nChat, ChatType chatType);
    public event OnChatReceived onChatReceived;
    private P_Gyro[] currEnemies;
    /// <summary>
    /// Stage of the battle in progress. It is set from N_EnterStage and BEGIN replies and emptied
    /// when a shadow battle starts. It is sent back with BEGIN, END and skill-cast commands and
    /// reported to analytics with the result.
    /// </summary>
    private string currStageId;
    private double currentTime;
    /// <summary>
    /// Index of the gyro whose action reply is awaited. OnGameplaySkill and OnGameplayAction set
    /// it, and UsePotion sets it to -1. The skill-result and stat handlers pass it as the actor
    /// when they apply effects.
    /// </summary>
    private int currentActorId;
    private string currEnemygyroId;
    /// <summary>
    /// Skill definition looked up in OnGameplaySkill. When an N_SkillResult arrives, entry i of its
    /// stats and effects takes its delay from skillDetails[i] of this skill. The two arrays must
    /// therefore line up by position.
    /// </summary>
    private P_Skill currentPSkill;
    /// <summary>
    /// Counts battle losses on stages whose type ID is 1. AddBMLoseCount adds one to
    /// rewardedAdsCount on every third such loss.
    /// </summary>
    private int bmLoseCount;
    private int rewardedAdsCount;
    /// <summary>
    /// Item id offered by the rewarded-ads reply with _msg 1. GetRewardItemId returns it, and
    /// EndRewardedAds clears it to null.
    /// </summary>
    private string rewardId;

    public bool isTutorial;
    /// <summary>
    /// Folder passed to DatabaseManager.Init. Init overwrites it from the saved language index
    /// before the database is loaded.
    /// </summary>
    public string dbPath = "/DB/";

    //lang
    //0== EN, 1== ID 2 == JP, 3 == KO

    const int responseTime = 15; //sec for wait Response
    /// <summary>
    /// One energy point is granted per 180 seconds, so an empty bar needs 100 × 180 = 18,000
    /// seconds, five hours, to refill to the cap of 100.
    /// </summary>
    const int regenSeconds = 180; //seconds for add energy

    //Energy Regen
    public int _energy = 0;

    private DateTime startEpoch;
    /// <summary>
    /// Seconds carried between regen periods. UpdateEnergy resets it to 0 when energy is capped and
    /// otherwise keeps a value from 0 to 179.
    /// </summary>
    private int energyLeftoverSeconds = 0;
    /// <summary>
    /// Stage cost remembered by GoToBattle. When the server confirms entry with N_EnterStage, it is
    /// passed to UserDataManager.SetEnergy.
    /// </summary>
    private int currentStageCost = 0;
    /// <summary>
    /// Server-side IAP list from the last B_IAPs reply. OnInitIAPSuccess keeps only the entries
    /// whose SKU the store reported, so this must be filled before IAPHandler calls back.
    /// </summary>
    private B_IAP[] iap_array;


    /// <summary>
    /// PlayerPrefs key, not a value. On a successful connection the string stored under it, if
    /// non-empty, is sent as the login GCM_ID.
    /// </summary>
    public string keyOneSignal;

    public TutorialManager tutorialManager;
    /// <summary>
    /// Makes SuccesPotLoginned act only on the first successful post-login packet of a session.
    /// RetryConnection and ClearData reset it so the next login syncs again.
    /// </summary>
    public bool postLogined = false;
    private int retryCount = 0;
    /// <summary>
    /// Handle to the running readyToConnect poll. A repeated platform login stops the previous poll
    /// before starting a new one, so two polls never both call Connect.
    /// </summary>
    private Coroutine connectRoutine;

    /// <summary>
    /// True when daily-login items were received and not yet shown. ShowDailyReward consumes the
    /// items and clears the flag.
    /// </summary>
    private bool isDailyRewardWait = false;
    private P_Item[] itemDailyReward;
    public P_News[] newsGet;
    private P_Item[] itemDefault;

    /// <summary>
    /// Parallel to itemDailyReward: entry i is the quantity granted for item i. Both arrays are
    /// always assigned together with the same length.
    /// </summary>
    private int[] quantityitemDailyReward;

    /// <summary>
    /// Id of the potion sent by UsePotion. The successful use-item reply removes one of it from the
    /// workshop inventory.
    /// </summary>
    private string lastItemUsedId;
    /// <summary>
    /// Select how the next N_Stat reply is applied. A buff heals, a debuff damages, and a set
    /// assigns the value, with modes 1, 2 and 0 passed to UpdateHealthFromServer. SetGetStats sets
    /// them, and each handled stat reply resets all three to false.
    /// </summary>
    private bool isGetStatBuff = false;
    private bool isGetStatDebuff = false;
    private bool isGetStatSet = false;

    /// <summary>
    /// Set by BuyItem and cleared when the exchange reply arrives, so ProcessDoExchange only
    /// reports P_TxShop replies that follow a BuyItem call.
    /// </summary>
    private bool isBuyItem = false;

    /// <summary>
    /// SKUs whose purchase was delivered this session. The same SKUs are also written to
    /// PlayerPrefs with the delivery time.
    /// </summary>
    public List<string> hiddenPromoIAP = new List<string>();

    /// <summary>
    /// Two-digit minute and second of the energy countdown. They are cut from TimeSpan text in
    /// StartTimerEnergy and cleared by Logout.
    /// </summary>
    public string minute;
    public string second;
	/// <summary>
	/// True while an energy countdown is considered running. RunTimerEnergy checks it so that
	/// repeated calls do not start a second countdown.
	/// </summary>
	private bool isRechargeEnergy = false;

    private int evolveRequiment = 0;

    /// <summary>
    /// Shadow-battle free refreshes left. The first _msg 105 reply after opening seeds it from the
    /// server, and each later refresh decrements it.
    /// </summary>
    public int ShadowFightFreeCount = 5;

    /// <summary>
    /// Ensures PostLogin is requested at least once per session even when the server does not flag
    /// a new connection. ClearData resets it.
    /// </summary>
    public bool hasCalledPostLogin;
    public bool BA;
    public bool eula;
    public bool isShadowFightOpened;
    /// <summary>
    /// Set from the activity reply with _msg 443 by unboxing packet.obj, so that payload must be a
    /// bool. While it is false, CheckIsFromGoogle shows an interstitial ad.
    /// </summary>
    public bool isFromGoogle;
    public bool isPlayerInfo;
    /// <summary>
    /// Starts true and is set to false by OnPlatformLoginSuccess when the supplied id is non-empty
    /// and does not end in -GA.
    /// </summary>
    public bool checkServerStatus = true;

    #region Language lock

    /// <summary>
    /// PlayerPrefs key holding the language index. Init maps indices 0 to 7 to localized database
    /// folders, and 0 is the default when the key is missing.
    /// </summary>
    public const string savedLanguageInt = "savedLanguageInt";

    #endregion

    /// <summary>
    /// Raw clock value from X_Client. UpdateEnergy divides the same value by 1000 before comparing
    /// it with the server's last-used epoch.
    /// </summary>
    public double CurrentTime {
        get {
            return (double)(X_Client.Instance.currentTime);
        }
    }

    #region Unity Method

    /// <summary>
    /// Removes any local notifications still scheduled from an earlier run as soon as the manager
    /// starts. UpdateEnergy later schedules a fresh energy-full notification.
    /// </summary>
    void Start()
    {
        LocalNotificationAgasper.ClearNotifications();
    }

    #endregion

    #region Rewarded Ads

    /// <summary>
    /// Called after a loss on a stage of type ID 1. Losses 3, 6, 9 and so on each add one to
    /// rewardedAdsCount, while losses 1, 2, 4 and 5 only advance bmLoseCount.
    /// </summary>
    public void AddBMLoseCount() {
        bmLoseCount++;
        if (bmLoseCount >= 3)
        {
            if (bmLoseCount % 3 == 0)
            {
                rewardedAdsCount++;
            }
        }
    }

    /// <summary>
    /// Shows an interstitial ad through the third-party wrapper only while isFromGoogle is false.
    /// The flag is set by the server reply with _msg 443.
    /// </summary>
    public void CheckIsFromGoogle() {
        if (isFromGoogle == false) {
            PRIRONOR.ThirdParty.ThirdParty.Instance.ShowInterstitialAds();
        }
    }

    #endregion

    #region Energy Logics
    /// <summary>
    /// Sync energy to handle AFK time
    /// </summary>
    public IEnumerator SyncEnergy() {
        // Coroutine, so it must be started with StartCoroutine. It waits one second and then sends
        // a user-activity SYNC with no target or item, whose reply refreshes the user and energy
        // state.
        yield return new WaitForSeconds(1);
        X_Client.Instance.CommandManager.DoUserActivity(Enums.USER_ACTIVITY_COMMAND.SYNC, -1, -1, -1, string.Empty, -1);    
    }

    /// <summary>
    /// Timer Energy to Calculates Energy
    /// </summary>
    public void RunTimerEnergy()
    {
        // Needs a loaded user. Below 100 energy it starts the 180-second countdown, unless
        // isRechargeEnergy shows one is already running. At 100 or more it only hides the timer
        // bar, so the displayed timer never runs when energy is full.
        if (UserDataManager.Instance.GetPuser() != null)
        {
            if (UserDataManager.Energy < 100)
            {
                if (isRechargeEnergy == false)
                {
                    isRechargeEnergy = true;
                    SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetTimerBar().SetActive(true);
                    SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetTimerLabel().text = "03:00";
                    StopCoroutine("StartTimerEnergy");
                    StartCoroutine(StartTimerEnergy(regenSeconds));
                }           
            }
            else if (UserDataManager.Energy >= 100)
            {
                SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetTimerBar().SetActive(false);
            }
        }     
    }

    public P_Item[] GetDefaultItem() {
        return itemDefault;
    }

    /// <summary>
    /// Ticks the countdown once per second by starting a fresh copy of itself with one second less.
    /// It does not loop, so each tick is a separate coroutine. It reads isRechargeEnergy only
    /// before its first yield. At zero it grants one energy point and, below the cap, restarts at
    /// 180 seconds.
    /// </summary>
    private IEnumerator StartTimerEnergy(int timer)
    {
        if (UserDataManager.Instance.GetPuser() != null)
        {
            if (isRechargeEnergy == true)
            {

                if (timer > 0)
                {
                    var seconds = timer;
                    yield return new WaitForSeconds(1);
                    if (UserDataManager.Instance.GetPuser() != null)
                    {
                        if (UserDataManager.Energy < 100)
                        {
                            isRechargeEnergy = true;
                            SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetTimerBar().SetActive(true);
                            seconds--;
                            // TimeSpan text for under a day is hh:mm:ss. For example 179 seconds
                            // gives "00:02:59", so split[1] is "02", split[2] is "59", and the
                            // label shows "02:59".
                            var time = TimeSpan.FromSeconds(seconds);
                            var set = time.ToString();
                            var split = set.Split(':');
                            minute = split[1];
                            second = split[2];
                            SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetTimerLabel().text = GameManager.Instance.minute + ":" + GameManager.Instance.second;

                            if (seconds > 0)
                            {
                                // Chains the next tick. The coroutine just started has already
                                // passed its flag check, because that check runs before its first
                                // yield.
                                StartCoroutine(StartTimerEnergy(seconds));

                            }
                            else if (seconds <= 0)
                            {
                                // The countdown reached zero. One point is added, the header shows
                                // the new total out of 100, and below 100 a new 180-second
                                // countdown is chained.
                                UserDataManager.AddEnergy(1);
                                SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetAmountEnergy().text = UserDataManager.Energy.ToString() + "/100";
                                if (UserDataManager.Energy < 100)
                                {
                                    isRechargeEnergy = true;
                                    SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetTimerBar().SetActive(true);
                                    SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetTimerLabel().text = "03:00";
                                    StopCoroutine("StartTimerEnergy");
                                    StartCoroutine(StartTimerEnergy(regenSeconds));

                                }
                            }
                        }
                        else if (UserDataManager.Energy >= 100)
                        {
                            isRechargeEnergy = false;
                            SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetTimerBar().SetActive(false);
                        }

                        // Runs after the zero branch above. It clears the flag and hides the bar
                        // even when a new countdown was just chained. That countdown keeps ticking
                        // anyway, and its next tick sets the flag and shows the bar again.
                        if (seconds <= 0)
                        {
                            isRechargeEnergy = false;
                            SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetTimerBar().SetActive(false);
                        }
                    }
                }
                else
                {
                    isRechargeEnergy = false;
                    SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetTimerBar().SetActive(false);
                }
            }
        }
    }

    public int LocalNotifInt
    {
        get
        {
            // Id of the scheduled energy-full notification, persisted under "ln" with a default of
            // 1. UpdateEnergy cancels this id and then stores the id returned by the new
            // notification.
            return PlayerPrefs.GetInt("ln", 1);
        }
        set
        {
            PlayerPrefs.SetInt("ln", value);
        }
    }

	/// <summary>
	/// Get Server Energy
	/// </summary>
	/// <param name="_lastEpochTime"></param>
	public void UpdateEnergy(long _lastEpochTime)
    {
        // Rebuilds energy after time away from the server's last-used epoch and the current clock
        // in seconds. It adds one point per full 180-second period and caps at 100. Below the cap
        // it replaces the energy-full notification with one due when the bar would refill.
        _energy = UserDataManager.Energy;
        double epochTime = X_Client.Instance.currentTime / 1000d;
        SLogger.D("Energy: " + _energy.ToString() + " - Epoch: " + (epochTime - _lastEpochTime));

        // The cast applies to the elapsed time before the division, so both steps truncate. For
        // example 40 energy and 1,000.9 seconds elapsed give (int)1000.9 = 1000, then 1000 / 180 =
        // 5, so _energy becomes 45.
        int counterEnergy = (int)(epochTime - _lastEpochTime) / regenSeconds;

        _energy += counterEnergy;
        if (_energy >= 100)
        {
            _energy = 100;
            energyLeftoverSeconds = 0;
        }
        else
        {
            // Remainder of the absolute epoch seconds plus the previous leftover, taken modulo
            // 180. For a positive clock it stays between 0 and 179.
            energyLeftoverSeconds = (int)(epochTime + energyLeftoverSeconds) % regenSeconds;
        }

        if (_energy < 100)
        {
            LocalNotificationAgasper.CancelNotification(LocalNotifInt);
            // Milliseconds until full energy, counting whole periods only. For example at 45
            // energy: (100 − 45) × 180 × 1000 = 9,900,000 ms, which is 2 h 45 min. The
            // notification text comes from the UI string table.
            long delay = (long)(100 - _energy) * regenSeconds * 1000;
            LocalNotificationAgasper.ClearNotifications();
            LocalNotifInt = LocalNotificationAgasper.SendNotification(LocalNotifInt, delay,
                X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_system"),
                X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_energy_full"),
                Color.black, true, true, true, "app_icon", null, "default", new LocalNotificationAgasper.Action[0]);
            SLogger.D("Delay LocalNotification: " + delay.ToString());
        }
    }
    #endregion

    #region Initialize HERE

    public string GetRewardItemId()
    {
        return rewardId;
    }

    /// <summary>
    /// Asks the server for the current rewarded-ads offer. The reply with _msg 1 stores rewardId
    /// and shows it on the home menu or the win/lose popup. This is re-sent after a reward is
    /// granted and after qualifying battle losses.
    /// </summary>
    public void SendRewardedAdsRequest()
    {
        X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.REWARDED_ADS_GET, false);
    }

    /// <summary>
    /// Tells the server an ad is starting, then shows the ad. Only a successful view hides the
    /// offer box, logs the analytics event, sends the END command and shows the loading overlay.
    /// The END reply with _msg 3 later hides the overlay and grants the item. If the ad fails,
    /// nothing further is sent.
    /// </summary>
    public void StartRewardedAds(GameObject box, RewardedAdsMenu type)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.REWARDED_ADS_START, false);

        ThirdParty.Instance.ShowRewardedAds((isSuccess) =>
        {
            if (isSuccess)
            {
                box.SetActive(false);
                Analytic.Instance.SendRewardedAds(AnalyticType.r_ads_end, type);
                X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.REWARDED_ADS_END, false);
                SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
            }
        });


    }

    /// <summary>
    /// Coroutine that waits 30 seconds and then sends the END command through EndRewardedAds, with
    /// no ad shown.
    /// </summary>
    IEnumerator EndRewardedAdsEditor()
    {
        yield return new WaitForSeconds(30.0f);
        EndRewardedAds();

    }

    /// <summary>
    /// Sends the END command without the success checks of StartRewardedAds and forgets the offered
    /// item id.
    /// </summary>
    public void EndRewardedAds()
    {
        X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.REWARDED_ADS_END, false);
        rewardId = null;
    }

    /// <summary>
    /// Called with no arguments it clears all three stat flags. That reset runs after every handled
    /// N_Stat reply, so a flag affects only one stat reply.
    /// </summary>
    public void SetGetStats(bool buff = false, bool debuff = false, bool set = false)
    {
        isGetStatBuff = buff;
        isGetStatDebuff = debuff;
        isGetStatSet = set;
    }

    /// <summary>
    /// Must run before any login. It stores the progress callback, sets startEpoch to the Unix
    /// epoch in UTC and subscribes the four X_Client handlers. It prepares the request table, picks
    /// the database folder for the saved language, starts the database load and listens for
    /// platform logins. Calling it twice would subscribe every handler twice.
    /// </summary>
    public void Init(System.Action<int> OnInitProgress)
    {
        onInitProgress = OnInitProgress;
        startEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        X_Client.Instance.onConnectionCompleted += OnConnectionCompleted;
        X_Client.Instance.onLoginCompleted += OnLoginCompleted;
        X_Client.Instance.onPacketReceived += OnPacketReceived;
        X_Client.Instance.onDisconnected += OnDisconnected;
        N_Constants.REQUEST.InitDict();
        X_Client.Instance.DatabaseManager.initProgress += InitProgress;


        // WORK LANG
        switch (PlayerPrefs.GetInt(savedLanguageInt, 0))
        {
            case 0:
                dbPath = "/DB/";
               
                break;

            case 1:
                dbPath = "/DB_id/";        
                break;

            case 2:
                dbPath = "/DB_ja/";         
                break;

            case 3:
                dbPath = "/DB_ko/";
                break;
            case 4:
                dbPath = "/DB_cn/";
                break;
            case 5:
                dbPath = "/DB_th/";
                break;
            case 6:
                dbPath = "/DB_scn/";
                break;
            case 7:
                dbPath = "/DB_tg/";
                break;
        }

        // An index outside 0 to 7 leaves dbPath unchanged, which is "/DB/" from its initializer
        // unless something changed it earlier. The subscription to the progress event is made
        // above, before this Init call.
        X_Client.Instance.DatabaseManager.Init(dbPath);
        // Every platform login success now goes through OnPlatformLoginSuccess, the same path used
        // by CheckAuthentication and AuthenticateUser.
        PlatformScript.Instance._LoginSuccess += OnPlatformLoginSuccess;


    }
    #endregion

    #region Authentication
    /// <summary>
    /// Reuses the stored credentials when the user has logged in before and a unique id exists.
    /// Otherwise it opens the platform login screen. The stored token may be empty; only the id is
    /// checked.
    /// </summary>
    public void CheckAuthentication()
    {
        bool logged = UserDataManager.Instance.IsUserEverLoggedIn;
        if (logged == true && !string.IsNullOrEmpty(UserDataManager.Instance.UniqueId))
        {
            OnPlatformLoginSuccess(new string[] { UserDataManager.Instance.UniqueId, UserDataManager.Instance.UserToken});
        }
        else
        {
            ShowLogin();
        }
    }


    /// <summary>
    /// Same path as a platform login success with the given id and token. The email argument is not
    /// passed on.
    /// </summary>
    public void AuthenticateUser(string uniqueId, string token, string email)
    {
        OnPlatformLoginSuccess(new string[] { uniqueId, token });
    }


    #endregion

    #region Nickname
    /// <summary>
    /// Sends the chosen nickname to the server. The result comes back as a post-login packet: on
    /// failure during the tutorial it goes to PreventDuplicateNickname, and on success it updates
    /// the stored nickname.
    /// </summary>
    public static void RegisterNickname(string nickname)
    {
        X_Client.Instance.CommandManager.Register(nickname);
    }
    #endregion

    #region Update
    public static void ShowUpdateGame()
    {
    }
    #endregion

    #region Shop
    /// <summary>
    /// Stores the handler, then requests the shop. ProcessRefreshShop calls the handler with true
    /// when a P_Shops payload arrives and false for any other payload.
    /// </summary>
    public void RefreshShop(System.Action<bool> onRefreshShopFinish)
    {
        this.onRefreshShopFinish = onRefreshShopFinish;
        X_Client.Instance.CommandManager.RefreshShop();
    }

	/// <summary>
	/// Starts a store purchase. The loading overlay stays up until IAPHandler calls onSuccess or
	/// onFailed, and both only hide it. Delivered items arrive separately as an IAP packet with
	/// N_Items.
	/// </summary>
	public void BuyIAP(string id)
	{
		SingletonMonoBehaviour<IAPHandler>.Instance.BuyProductID(id, new Action<IAPItem>(onSuccess), new Action<string>(onFailed));
		SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
    }

    public void onSuccess(IAPItem iap)
    {
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
    }

    public void onFailed(string msg)
    {
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
    }

    /// <summary>
    /// Only stores the handler. It is invoked by ProcessIAP when the next IAP packet arrives, with
    /// true for a B_IAPs list and false for a payload that is neither a list nor items.
    /// </summary>
    public void RefreshIAP(System.Action<bool> onRefreshIAPFinish)
	{
		this.onRefreshIAPFinish = onRefreshIAPFinish;
	}
    #endregion
    #region Inventory
    public static void UpdateEquippedItem(string[] itemsIds)
    {
        X_Client.Instance.CommandManager.ChangeItemEquipped(itemsIds);
    }
    #endregion

    #region Session
    /// <summary>
    /// Fills sender and avatar from the local user, so a loaded user is required. The server's echo
    /// comes back through ProcessChatPacket.
    /// </summary>
    public void SendChat(string message, Enums.CHAT_COMMAND cmd, string receiver = "")
    {
        N_Chat nChat = new N_Chat();
        nChat.Message = message;
        nChat.Receiver = receiver;
        nChat.Sender = UserDataManager.Nickname;
        nChat.AvatarIconName = UserDataManager.Instance.GetPuser().AvatarIconName.ToString();
        X_Client.Instance.CommandManager.Chat(nChat, cmd);

    }

    /// <summary>
    /// Marks a purchase as pending and stores the handler. ProcessDoExchange passes the returned
    /// P_TxShop to it only while isBuyItem is set, then clears the flag.
    /// </summary>
    public void BuyItem(string shopItemId, int quantity, System.Action<P_TxShop> OnFinish)
    {
        isBuyItem = true;
        this.onBoughtItemWithBit = OnFinish;
		X_Client.Instance.CommandManager.DoExchange(shopItemId, quantity);
    }



    /// <summary>
    /// Shows loading and remembers the cost and enemy gyro for the coming N_EnterStage reply.
    /// Normal and gauntlet modes send ENTER_BATTLE for the stage, shadow battles use their own
    /// command without a stage, and any other battle type sends nothing.
    /// </summary>
    public void GoToBattle(string enemyGyroId = "", string stageId = "", int stageCost = 0)
    {
        SingletonMonoBehaviour<UIManager>.Instance.ShowLoading();
        currentStageCost = stageCost;
        currEnemygyroId = enemyGyroId;

        switch (SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
        {
            case Enums.BATTLE_TYPE.NORMAL_MODE:
                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.ENTER_BATTLE, stageId, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                break;

            case Enums.BATTLE_TYPE.GAUNTLET_MODE:
                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.ENTER_BATTLE, stageId, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                break;

            case Enums.BATTLE_TYPE.SHADOW_BATTLE:
                X_Client.Instance.CommandManager.DoShadowBattle(Enums.BATTLE_COMMAND.ENTER_BATTLE, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                break;

            default:
                break;
        }
    }

    #region Social
    /// <summary>
    /// The handler is not called here. ProcessSocial passes it to DataViewManager.RefreshSocial
    /// when a SYNC, BLACKLIST or N_Socials reply arrives.
    /// </summary>
    public void SyncSocial(System.Action<SocialResult> onSyncSocialFinished)
    {
        this.onSyncSocialFinished = onSyncSocialFinished;
        X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.SYNC, -1, -1, string.Empty);

    }

    public void SyncDailyReward()
    {
        X_Client.Instance.CommandManager.DoUserActivity(Enums.USER_ACTIVITY_COMMAND.SYNC_DAILY_REWARDS, -1, -1, -1, string.Empty, -1);
    }

    /// <summary>
    /// Stores the handler and asks the server to equip the gyro. ProcessChangeGyroEquipped calls
    /// the handler with true on success and does not clear it.
    /// </summary>
    public void ChangeGyro(string gyroId, System.Action<bool> onGyroChanged)
    {
        this.onGyroChanged = onGyroChanged;
        X_Client.Instance.CommandManager.ChangeGyroEquipped(gyroId);
    }

    /// <summary>
    /// Add, accept, reject and remove all follow this pattern: store the handler, then send the
    /// social command with the local user id and the target. ProcessSocial calls the handler once
    /// with true or false and then clears it.
    /// </summary>
    public void AddFriend(int userId, string playerName, System.Action<bool> onSocialActivity)
    {
        this.onSocialActivity = onSocialActivity;
        X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.ADD, UserDataManager.UserId, userId, playerName);
    }

    public void AcceptFriend(int userId, string playerName, System.Action<bool> onSocialActivity)
    {
        this.onSocialActivity = onSocialActivity;
        X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.ACCEPT, UserDataManager.UserId, userId, playerName);
    }

    public void RejectFriendRequest(int userId, string playerName, System.Action<bool> onSocialActivity)
    {
        this.onSocialActivity = onSocialActivity;
        X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.REJECT, UserDataManager.UserId, userId, playerName);
    }

    /// <summary>
    /// Search, blacklist, application list and get send no handler. Their results arrive in
    /// ProcessSocial through the P_Social cmd switch or as N_UserInspect.
    /// </summary>
    public void SearchPlayer(string playerName)
    {
        X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.SEARCH, UserDataManager.UserId, -1, playerName);
    }

    public void BlackListSocial(int userId, string playerName)
    {
        X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.BLACKLIST, UserDataManager.UserId, userId, playerName);
    }

    public void ApplicationListSocial(int userId, string playerName)
    {
        // Unlike the other social commands, this passes -1 instead of the local user id as the
        // first id.
        X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.APPLICATION_LIST, -1, userId, playerName);
    }

	public void GetSocial(int userId, string playerName)
	{
		X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.GET, UserDataManager.UserId, userId, playerName);
    }

    public void RemoveFriend(int userId, string playerName, System.Action<bool> onSocialActivity)
    {
        this.onSocialActivity = onSocialActivity;
        X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.REMOVE, UserDataManager.UserId, userId, playerName);
    }
    #endregion

    #region Battle
    /// <summary>
    /// runInBackground keeps the game loop running while the app is unfocused, so battle updates
    /// continue. BEGIN uses the stage id stored from the N_EnterStage reply.
    /// </summary>
    public void BeginBattle()
    {
        Application.runInBackground = true;

        switch (SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
        {
            case Enums.BATTLE_TYPE.NORMAL_MODE:
                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.BEGIN, currStageId, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                break;

            case Enums.BATTLE_TYPE.GAUNTLET_MODE:
                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.BEGIN, currStageId, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                break;

            case Enums.BATTLE_TYPE.SHADOW_BATTLE:
                X_Client.Instance.CommandManager.DoShadowBattle(Enums.BATTLE_COMMAND.BEGIN, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                break;

            default:

                break;
        }
    }

    /// <summary>
    /// Sends END for the current battle type, using the stored stage id for normal and gauntlet
    /// modes. The result arrives as a packet with _msg 2.
    /// </summary>
    public void EndBattle()
    {
        switch (SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
        {
            case Enums.BATTLE_TYPE.NORMAL_MODE:
                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.END, currStageId, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                break;

            case Enums.BATTLE_TYPE.GAUNTLET_MODE:
                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.END, currStageId, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                break;

            case Enums.BATTLE_TYPE.SHADOW_BATTLE:
                X_Client.Instance.CommandManager.DoShadowBattle(Enums.BATTLE_COMMAND.END, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                break;

            default:

                break;
        }
    }

    public void CancelSkill(int indexActor, string skillId)
    {
        X_Client.Instance.CommandManager.CancelSkill(indexActor, skillId);
    }
    #endregion

    #region Item
    /// <summary>
    /// Do Use Item
    /// </summary>
    /// <param name="itemId"></param>
    public void DoUseItem(string itemId, System.Action<bool> onUsedItem, int evolveRequiment = 0)
    {
        // Only the item id is sent. The evolveRequiment argument is not stored here;
        // SetEvolveRequiment does that. The handler is called with true when a Build reply with
        // items arrives in ProcessUserActivity.
        this.onUsedItem = onUsedItem;
        X_Client.Instance.CommandManager.DoUserActivity(Enums.USER_ACTIVITY_COMMAND.USE_ITEM, -1, -1, -1, itemId, -1);
    }

    public void SetEvolveRequiment(int evolveRequiment)
    {
        this.evolveRequiment = evolveRequiment;
    }

    public int GetEvoRequiment()
    {
        return evolveRequiment;
    }

    public void SetAugmented(string[] augmentedId)
    {
        X_Client.Instance.CommandManager.ChangeAugChips(augmentedId);
    }

    /// <summary>
    /// Stores the handler and asks the server to open an aug-chip slot. ProcessEquipped calls it
    /// with true on any successful equipped reply and with false on a failed reply with _msg 5,
    /// clearing it either way.
    /// </summary>
    public void OpenSlotAugmented(System.Action<bool> OnOpenedSlot)
    {
        this.onOpenedSlot = OnOpenedSlot;
        X_Client.Instance.CommandManager.OpenAugChipSlot();
    }

    public void DoSellItem(string itemId, int quantity)
    {
        X_Client.Instance.CommandManager.DoUserActivity(Enums.USER_ACTIVITY_COMMAND.SELL_ITEM, -1, -1, -1, itemId, quantity);
    }

    /// <summary>
    /// Prepares for the reply before sending. The actor is reset to -1, the buff flag is set so the
    /// next stat reply heals, and the item id is saved so its success can remove one from the
    /// inventory. The command goes to the battle or shadow-battle channel by battle type.
    /// </summary>
    public void UsePotion(string id)
    {
        currentActorId = -1;
        SetGetStats(true);
        lastItemUsedId = id;
        switch (SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
        {
            case Enums.BATTLE_TYPE.NORMAL_MODE:
                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.USE_ITEM, string.Empty, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, id);
                break;

            case Enums.BATTLE_TYPE.GAUNTLET_MODE:
                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.USE_ITEM, string.Empty, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, id);
                break;

            case Enums.BATTLE_TYPE.SHADOW_BATTLE:
                X_Client.Instance.CommandManager.DoShadowBattle(Enums.BATTLE_COMMAND.USE_ITEM, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, id);
                break;

            default:

                break;
        }
    }
    #endregion

    #region Activity

    //daily
    public void GetAchievement()
    {
        // Achievement, mission and counter requests. Their replies are sorted by payload type in
        // ProcessActivity and refresh DataViewManager.
        X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.ACHIEVEMENT_GET);
    }

    public void GetMission()
    {
        X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.MISSION_GET);
    }

    public void GetCounter()
    {
        X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.COUNTER_GET);
    }

    public void UpdateCounter()
    {
        X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.COUNTER_UPDATE);
    }

    /// <summary>
    /// Both claims store the same onClaimed field, so claiming an achievement and a mission at once
    /// leaves only the later handler. The N_Items reply with _msg 8 or 9 calls it.
    /// </summary>
    public void ClaimAchievement(string id, System.Action<bool> onClaimed)
    {
        this.onClaimed = onClaimed;
        X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.ACHIEVEMENT_CLAIM, false, id);
    }

    public void ClaimMission(string id, System.Action<bool> onClaimed)
    {
        this.onClaimed = onClaimed;
        X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.MISSION_CLAIM, false, id);
    }

    public void GetCounterClaim()
    {
        X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.COUNTER_CLAIM_GET);
    }

    //shadow
    public void ShadowBattleGetInfoReward()
    {
        // Shadow-battle information requests. The replies come back through ProcessShadowFight
        // with _msg 101 to 105.
        X_Client.Instance.CommandManager.DoShadowBattle(Enums.SHADOW_BATTLE_COMMAND.GET_REWARDS, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
    }

    public void ShadowBattlegetInfoPlayer()
    {
        X_Client.Instance.CommandManager.DoShadowBattle(Enums.SHADOW_BATTLE_COMMAND.GET_INFO_PLAYER, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
    }

    public void ShadowBattlegetInfoEnemy()
    {
        X_Client.Instance.CommandManager.DoShadowBattle(Enums.SHADOW_BATTLE_COMMAND.GET_ENEMY, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
    }

    public void ShadowBattleGetTopTen()
    {
        X_Client.Instance.CommandManager.DoShadowBattle(Enums.SHADOW_BATTLE_COMMAND.GET_TOP_10, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
    }

    public void ShadowBattleRefreshEnemy()
    {
        X_Client.Instance.CommandManager.DoShadowBattle(Enums.SHADOW_BATTLE_COMMAND.REFRESH_ENEMY, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
    }

    /// <summary>
    /// Asks whether the server still has the player in battle. ProcessActivity reacts to the
    /// N_IsInBattle reply, either ending the battle as a loss or asking again after one second.
    /// </summary>
    public void CheckIsOnBattle()
    {
        X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.IS_ON_BATTLE);
	}
    #endregion

    #region User
    /// <summary>
    /// Sends a new name only when it differs from the current one. Otherwise the rename popup shows
    /// the error text.
    /// </summary>
    public void RenameUserName(string newName)
    {
        if (newName != UserDataManager.Nickname)
        {
            X_Client.Instance.CommandManager.Register(newName);
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.GetRenamePopUp().SetErrorMessage("namemu sama");
        }
    }
    #endregion

    #endregion

    #region Chat
    /// <summary>
    /// Ignores null or empty text, so no empty broadcast is ever sent.
    /// </summary>
    public void SendPublicBroadcast(string message)
    {
        if (message != null && message != string.Empty)
        {
            SendChat(message, Enums.CHAT_COMMAND.BROADCAST);
        }
    }
    #endregion

    #region connection

    /// <summary>
    /// Drops the pending result handlers so replies to requests sent before the reconnect cannot
    /// invoke them, and allows post-login to run again. X_Client then retries the connection.
    /// </summary>
    public void RetryConnection()
    {
        onRefreshShopFinish = null;
        onRefreshIAPFinish = null;
        onGyroChanged = null;
        onClaimed = null;
        onOpenedSlot = null;
        onUsedItem = null;
        onBoughtItemWithBit = null;
        onSyncSocialFinished = null;
        postLogined = false;
        X_Client.Instance.Retry();
    }
    #endregion

    #region Battle Stage
    public void GetStage()
    {
        X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.STAGE_GET);
    }
    #endregion

    public string GetCurrenStageId()
    {
        return currStageId;
    }

    /// <summary>
    /// Returns the cost stored by GoToBattle, or 0 when none was given.
    /// </summary>
    public int GetCurrentStageCost()
    {
        if (currentStageCost != 0)
        {
            return currentStageCost;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Treats null and empty the same and returns null for both, so callers only need a null check.
    /// </summary>
    public string GetCurrendtEnemyGyroId()
    {
        if (currEnemygyroId != string.Empty && currEnemygyroId != null)
        {
            return currEnemygyroId;
        }
        else
        {
            return null;
        }
    }

    #region Authentication

    /// <summary>
    /// Resolves credentials and takes one of three paths. With BA set and a real id and token it
    /// sends a bind-account request. With BA set and an id ending in -GA it shows a bind failure
    /// and reopens login. Otherwise it hides the login popup and starts the server-status poll that
    /// leads to Connect.
    /// </summary>
    void OnPlatformLoginSuccess(string[] uniqeIdToken)
    {
        SLogger.isDebug = false;

        #region General Initialization
        string uid = string.Empty;
        string token = string.Empty;

        //Guest Login
        if (uniqeIdToken == null)
        {
            // A null or empty array means a guest login: a new id is generated and stored with the
            // "GA-Token" token. The local token stays empty, so a guest never takes the bind path.
            uid = GUtil.GenerateGuestUniqueID();
            UserDataManager.SetUniqueIdTokenEmail(uid, "GA-Token", string.Empty);
        }
        else if (uniqeIdToken.Length == 0)
        {
            uid = GUtil.GenerateGuestUniqueID();
            UserDataManager.SetUniqueIdTokenEmail(uid, "GA-Token", string.Empty);
        }
        else
        {
            // A non-empty array must hold at least two entries, id then token, or indexing the
            // token would throw.
            uid = uniqeIdToken[0];
            token = uniqeIdToken[1];

            if (uid != string.Empty && !uid.EndsWith("-GA"))
            {
                checkServerStatus = false;
            }

            // Credentials are stored only for a normal login. While binding, the stored
            // credentials are replaced only by the server's bind reply in ProcessActivity.
            if (BA == false) {
                UserDataManager.SetUniqueIdTokenEmail(uid, uniqeIdToken[1], string.Empty);
            }
        }
        #endregion

        SLogger.D("isIt BindingAcc: " + BA.ToString());
        if (BA && uid != string.Empty && token != string.Empty && !uid.EndsWith("-GA"))
        {
            #region Bind Account Request
            N_Login nLogin = new N_Login();
            nLogin.token = token;
            nLogin.uniqueId = uid;
            nLogin.deviceId = X_Client.Instance.DEVICE_ID;
            nLogin.deviceName = X_Client.Instance.DEVICE_NAME;
            nLogin.deviceOS = X_Client.Instance.DEVICE_OS;
            nLogin.VERSION = X_Client.Instance.GetVersion();
            // The sending limit is raised to 30 for the bind request and put back to 10 right
            // after the command is issued.
            X_Client.Instance.LIMIT_SENDING_TIME = 30;
            X_Client.Instance.CommandManager.DoActivity(Enums.ACTIVITY_COMMAND.BIND_ACCOUNT, false, string.Empty, nLogin);
            #endregion

            X_Client.Instance.LIMIT_SENDING_TIME = 10;
            SingletonMonoBehaviour<UIManager>.Instance.HidePopup(UIManager.Popup.Login);
        }
        else if (BA && uid.EndsWith("-GA"))
        {
            #region Notify Player that account can't be bind
            // Ids ending in -GA are refused for binding. Pressing OK reopens the platform login.
            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_bind_fail_title),
                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_bind_fail_guest),
                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay),
                string.Empty, ShowLogin);
            #endregion
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.HidePopup(UIManager.Popup.Login);
            // Stops any earlier poll so only the newest credentials reach Connect.
            if (connectRoutine != null)
            {
                StopCoroutine(connectRoutine);
            }
            connectRoutine = StartCoroutine(readyToConnect(uid, token));
        }
    }

    /// <summary>
    /// Polls the status URL until it answers without error. An empty body means the server is
    /// available, so it connects and stops. Any other body is shown in a warning whose button quits
    /// the app. On a transport error neither branch runs, and a new request is sent at once with no
    /// delay.
    /// </summary>
    IEnumerator readyToConnect(string uid, string token)
    {
        SLogger.D("check before connect:" + uid);
        bool doConnect = false;
        while (true)
        {
            // Appending the current tick count makes each request URL different.
            WWW www = new WWW(PlatformScript.GYRO_STATUS + "a=" + DateTime.UtcNow.Ticks.ToString());

            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                if (www.text == string.Empty)
                {
                    doConnect = true;
                }
                else
                {
                    SLogger.E(www.text);
                    SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_warning),
                        www.text,
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_quit),
                        string.Empty, Application.Quit);
                    yield break;
                }
            }
            if (doConnect)
            {
                Connect(uid, token);
                yield break;
            }
        }
    }

    /// <summary>
    /// Stores the credentials on X_Client, then resets the connection when the client is not yet
    /// initialized or is already connected. The server-selection screen opens only when an address
    /// or TCP port is configured. The actual login is sent later by OnConnectionCompleted.
    /// </summary>
    void Connect(string uniqueId, string token)
    {
        X_Client.Instance.uniqueId = uniqueId;
        X_Client.Instance.token = token;

        if (!X_Client.Instance.isInit)
        {
            X_Client.Instance.resetConnection();
        }
        else if (X_Client.Instance.IsConnected)
        {
            X_Client.Instance.resetConnection();
        }

        if (X_Client.Instance.serverAddress != string.Empty || X_Client.Instance.serverPortTCP != 0)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowServSelect();
        }
    }

    /// <summary>
    /// Opens the platform login screen and removes the loading view, so the user can act on it.
    /// </summary>
    public void ShowLogin()
    {
        PlatformScript.Instance.showLogin();
        SingletonMonoBehaviour<UIManager>.Instance.HideLoading();
    }
	#endregion

	#region packet arrived
	/// <summary>
	/// Single entry point for server packets. Latency from ping-pong payloads updates the header
	/// signal and, during gameplay, the gameplay UI. The packet is then routed by code, and unknown
	/// codes are ignored.
	/// </summary>
	private void OnPacketReceived(N_Packet packet)
    {
        if (packet.obj is N_PingPong)
        {
            N_PingPong pingpong = (N_PingPong)packet.obj;
            SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetSignal(pingpong.latency);

            if (SingletonMonoBehaviour<GameplayManager>.Instance.IsGameplay())
            {
                SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.SetSignal(pingpong.latency);
            }
        }

        switch (packet.code)
        {
            case N_Constants.REQUEST.CODE.POST_LOGIN:
                ProcessPostLoginData(packet);
                break;

            case N_Constants.REQUEST.CODE.MAIL:
                ProcessMailPacket(packet);
                break;

            case N_Constants.REQUEST.CODE.CHAT:
                ProcessChatPacket(packet);
                break;

            case N_Constants.REQUEST.CODE.SYNC_TIME:
                {
                    SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetTimeServer(packet.msg);
                }
                break;

            case N_Constants.REQUEST.CODE.SYNC_WORKSHOP:
                {
                    P_Item[] workshopItem = (P_Item[])packet.obj;
                }
                break;

            case N_Constants.REQUEST.CODE.REFRESH_SHOP:
                ProcessRefreshShop(packet);
                break;

            case N_Constants.REQUEST.CODE.IAP:
                ProcessIAP(packet);
                break;

            case N_Constants.REQUEST.CODE.REFRESH_NEWS:
                ProcessRefreshNews(packet);
                break;

            case N_Constants.REQUEST.CODE.DO_EXCHANGE:
                ProcessDoExchange(packet);
                break;

            case N_Constants.REQUEST.CODE.BATTLE_STAGE:
                ProcessBattleStage(packet);
                break;

            case N_Constants.REQUEST.CODE.SOCIAL:
                ProcessSocial(packet);
                break;

            case N_Constants.REQUEST.CODE.DAILY:
                ProcessDaily(packet);
                break;

			case N_Constants.REQUEST.CODE.USER_ACTIVITY:
                ProcessUserActivity(packet);
                break;

            case N_Constants.REQUEST.CODE.EQUIPPED:
                ProcessEquipped(packet);
                break;

            case N_Constants.REQUEST.CODE.ACTIVITY:
                ProcessActivity(packet);
                break;

            case N_Constants.REQUEST.CODE.BATTLE_SHADOW:
                ProcessShadowFight(packet);
                break;

            default:
                break;
        }
    }
    #endregion

    #region Mail
    /// <summary>
    /// Routes mail replies by sub-code as labelled below. Success updates the mailbox and header.
    /// Failure shows the server's text when present, otherwise a localized fallback.
    /// </summary>
    private void ProcessMailPacket(N_Packet packet)
    {
        switch (packet._msg)
        {
            // sync mail
            case 1:
                {
                    if (packet.status == 1)
                    {
                        N_Mails mails = (N_Mails)packet.obj;
                        SingletonMonoBehaviour<UIManager>.Instance.GetMailbox.RefreshInbox(mails);
                        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
                    }
                    else if (packet.status == 0)
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
                    }
                }
                break;
            // send mail
            case 2:
                {
                    if (packet.status == 1)
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetUiNotificationBar().SetMailSent();
                        SingletonMonoBehaviour<UIManager>.Instance.GetMailbox.gameObject.SetActive(false);
                        // A successful send charges the mailbox's current mail cost in crystals
                        // and refreshes the header.
                        UserDataManager.SubstractCrystal(SingletonMonoBehaviour<UIManager>.Instance.GetMailbox.GetMailCost());
                        SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetData();
                        SingletonMonoBehaviour<UIManager>.Instance.GetMailbox.ClearSend();
                        
                        N_Items itemToSend = SingletonMonoBehaviour<UIManager>.Instance.GetMailbox.GetItemsToSend();
                        if (itemToSend != null && itemToSend.Collections != null)
                        {
                            foreach (N_Item item in itemToSend.Collections)
                            {
                                // The sent items are removed from the inventory by negating their
                                // quantity. For example an item sent ×3 becomes −3 and is passed
                                // to RefreshInventoryNItem. The negation changes the N_Item
                                // objects held by the mailbox.
                                item.Quantity = item.Quantity * -1;
                                SingletonMonoBehaviour<UIManager>.Instance.RefreshInventoryNItem(item, item.Quantity);
                            }
                        }
                    }
                    else if (packet.status == 0)
                    {
                        if (packet.msg != null && !packet.msg.Equals(string.Empty))
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
                                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                        }
                        else
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, 
                                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_send_mail_failed), 
                                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                        }
                    }
                }
                break;
            // claim mail
            case 4:
                {
                    if (packet.status == 1)
                    {
                        // The message carries the mail id as text; int.Parse throws on anything
                        // that is not an integer.
                        int id = int.Parse(packet.msg);
                        SingletonMonoBehaviour<UIManager>.Instance.GetMailbox.ShowClaimedPopup(id);
                    }
                    else if(packet.status == 0)
                    {
                        if (packet.msg != null && !packet.msg.Equals(string.Empty))
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
                                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                        }
                        else
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty,
                                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_claim_mail_failed), 
                                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                        }
                    }
                }
                break;
            //delete mail
            case 5:
                {
                    if (packet.status == 1)
                    {
                        int id = int.Parse(packet.msg);
                        SingletonMonoBehaviour<UIManager>.Instance.GetMailbox.DeleteFromInbox(id);
                        SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetUiNotificationBar().SetMailDeleted();
                    }
                    else if (packet.status == 0)
                    {
                        if (packet.msg != null && !packet.msg.Equals(string.Empty))
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
                                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                        }
                        else
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty,
                                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_delete_mail_failed),
                                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                        }
                    }
                }
                break;
            // broadcast mail
            case 6:
                {
                    if (packet.status == 1)
                    {
                        // A broadcast mail lights the home inbox badge only while the mailbox is
                        // closed. The notification bar is updated in both cases.
                        if (!SingletonMonoBehaviour<UIManager>.Instance.GetMailbox.gameObject.activeInHierarchy)
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().notificationInbox.SetActive(true);
                        }
                        SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetUiNotificationBar().SetHaveMail();
                    }
                }
                break;
            //failed
            case -1:
                {
                    if (packet.msg != null && !packet.msg.Equals(string.Empty))
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                    }
                    else
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, 
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_send_mail_failed),
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                    }
                }
                break;
        }
    }
    #endregion

    #region Post Login
    /// <summary>
    /// Handles each post-login packet. Failures either feed the tutorial's duplicate-nickname
    /// handling or show a popup. On success the payload type decides what is stored: items, gyros,
    /// equipped potions, equipped gyro, daily-login rewards or aug chips. Each success ends with
    /// SuccesPotLoginned, which acts only the first time.
    /// </summary>
    private void ProcessPostLoginData(N_Packet packet)
    {

        if (packet.status == 0)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            if (isTutorial)
            {
                if (tutorialManager != null)
                {
                    if (packet.msg != null)
                    {
                        tutorialManager.PreventDuplicateNickname(packet.msg);
                    }
                    else
                    {
                        tutorialManager.PreventDuplicateNickname(string.Empty);
                    }
                }
            }
            else
            {
                if (packet.msg != null && !packet.msg.Equals(string.Empty))
                {
                    SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                }
                else
                {
                    SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty,
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_get_data_failed),
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                }
            }
        }

        if (packet.status == 1)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            // A non-empty message on success is taken as the confirmed nickname.
            if (packet.msg != string.Empty) UserDataManager.Instance.UpdateNickname(packet.msg);
            // The || short-circuits, so the user record is only read when isTutorial is false.
            // Tutorial users get the name-registered step.
            if (isTutorial || UserDataManager.Instance.GetPuser().TutorialStep < 8)
            {
                if (tutorialManager != null)
                {
                    tutorialManager.OnSuccesRegisterName();
                }
            }

            if (packet.obj is P_Item[])
            {
                P_Item[] packItem = (P_Item[])packet.obj;
                foreach (P_Item item in packItem)
                {
                    item.print();
                }
                DataViewManager.Instance.SetAllOwnedItems(packItem);
                SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().showAllItems();
            }
            else if (packet.obj is P_Gyro[])
            {
                P_Gyro[] gyro = (P_Gyro[])packet.obj;
                UserDataManager.Instance.UpdateGyro(gyro);
                SingletonMonoBehaviour<UIManager>.Instance.GetManageGyroList().Init();
            }
            else if (packet.obj is P_ItemEquipped[])
            {
                P_ItemEquipped[] itemEquip = (P_ItemEquipped[])packet.obj;
                UserDataManager.SetEquippedPotion(itemEquip);

            }
            else if (packet.obj is P_GyroEquipped[])
            {
                P_GyroEquipped[] gyroEquip = (P_GyroEquipped[])packet.obj;

                // Only the first equipped-gyro entry is used; the array must not be empty.
                for (int i = 0; i < 1; i++)
                {
                    if (gyroEquip[i].obj != null)
                    {
                        UserDataManager.SetEquippedGyro(gyroEquip[i].obj);
                    }
                }
                SingletonMonoBehaviour<UIManager>.Instance.UpdateUserData();
            }
            else if (packet.obj is N_DailyLoginPostLogin)
            {
                if (packet.obj != null)
                {
                    N_DailyLoginPostLogin postLogin = (N_DailyLoginPostLogin)packet.obj;
                    // The rewards are kept only when the first entry is present. Quantities and
                    // items are copied into parallel arrays with null gaps preserved, and
                    // ShowDailyReward shows them later.
                    int[] ints = new int[postLogin.items.Length];
                    if (postLogin.items[0] != null)
                    {
                        for (int i = 0; i < postLogin.items.Length; i++)
                        {
                            if (postLogin.items[i] != null)
                            {
                                ints[i] = postLogin.items[i].quantity;
                            }
                        }
                        quantityitemDailyReward = ints;
                        itemDailyReward = new P_Item[postLogin.items.Length];

                        for (int i =0; i < itemDailyReward.Length; i++)
                        {
                            if (postLogin.items[i] != null)
                            {
                                itemDailyReward[i] = postLogin.items[i];
                            }

                        }
                        isDailyRewardWait = true;
                    }
                }
            }
            else if (packet.obj is P_AugChipEquipped[])
            {
                P_AugChipEquipped[] Augchip = (P_AugChipEquipped[])packet.obj;
                SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().SyncAugmented(Augchip);
            }
            else if (packet.obj is string)
            {
                object obj = packet.obj;
            }

            // Runs on every successful post-login packet; the postLogined guard inside limits its
            // work to the first.
            SuccesPotLoginned();
        }
    }


    /// <summary>
    /// Show DailyReward
    /// </summary>
    public void ShowDailyReward()
    {
        // Adds each pending daily-login item to the inventory, shows one reward popup for all of
        // them and clears the pending state. When nothing is pending, the tutorial is off and the
        // daily menu is closed, the device back button is set to the home check.
        if (isDailyRewardWait && !isTutorial && isTutorial == false)
        {
            for (int i = 0; i < itemDailyReward.Length; i++)
            {
                if (itemDailyReward[i] != null)
                {
                    SingletonMonoBehaviour<UIManager>.Instance.RefreshInventoryPITem(itemDailyReward[i], quantityitemDailyReward[i]);
                }
            }
            SingletonMonoBehaviour<UIManager>.Instance.ShowRewardPopUp(UiRewardPopup.PopupState.DailyReward, UiRewardPopup.OnMenuState.Home, itemDailyReward.Length, itemDailyReward, quantityitemDailyReward);
            itemDailyReward = null;
            quantityitemDailyReward = null;
            isDailyRewardWait = false;
        }

        if (!isDailyRewardWait && !isTutorial && SingletonMonoBehaviour<UIManager>.Instance.GetDailyMenu().gameObject.activeInHierarchy == false)
        {
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(
                SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
        }
    }

    /// <summary>
    /// Builds two fixed default items, each with quantity 2. Logout clears the array.
    /// </summary>
    public void SetDefaultItem()
    {
        B_Item biomassBase = new B_Item();
        P_Item Biomass = new P_Item(biomassBase);

        B_Item catalystBase = new B_Item();
        P_Item Catalyst = new P_Item(catalystBase);

        Biomass.id = "IM047";
        Catalyst.id = "IM048";
        Biomass.quantity = 2;
        Catalyst.quantity = 2;

        List<P_Item> itemDefaultList = new List<P_Item>();
        itemDefaultList.Add(Biomass);
        itemDefaultList.Add(Catalyst);
        itemDefault = itemDefaultList.ToArray();
    }

    /// <summary>
    /// First-success-only setup after post-login. It checks whether the tutorial is needed. Unless
    /// the user has PendingAction 1, it requests news, time, IAP, mail, the rewarded-ads offer,
    /// counters, achievements, missions and stages, logs the shop out and sets the working energy
    /// to 100.
    /// </summary>
    void SuccesPotLoginned()
    {
        if (!postLogined)
        {
            postLogined = true;
            P_User pUser = UserDataManager.Instance.GetPuser();

            CheckIfTutorial();

            #region first sync on Post login
            // A user with PendingAction 1 skips this initial sync; OnLoginCompleted also runs
            // CheckIfTutorial for that case.
            if (pUser.PendingAction != 1)
            {

                X_Client.Instance.CommandManager.RefreshNews(); // News
                X_Client.Instance.CommandManager.SyncTime();
                X_Client.Instance.CommandManager.DoIAP(Enums.IAP_COMMAND.SYNC);
                X_Client.Instance.CommandManager.DoMail(Enums.MAIL_COMMAND.SYNC);
                SendRewardedAdsRequest();

                GetCounterClaim();
                GetCounter();
                GetAchievement();
                GetMission();
                GetStage();

                if( SingletonMonoBehaviour<UIManager>.Instance != null)
                 if( SingletonMonoBehaviour<UIManager>.Instance.GetShop() != null)
                       SingletonMonoBehaviour<UIManager>.Instance.GetShop().LogOut();

                _energy = 100;
                UserDataManager.Instance.GetPuser().print();
            }
            #endregion
        }
    }
    #endregion

    /// <summary>
    /// Maps the disconnect reason to a localized label. Kicked and dual-login show a popup whose OK
    /// quits the app, and they return before the loading overlay. Dual login also deletes the "u_d"
    /// preference. An unknown reason retries the connection. Every other reason ends with the
    /// loading overlay left on.
    /// </summary>
    private void OnDisconnected(NetworkEnum.DISCONNECTED_REASON type, string reason)
    {
        string disconnectReason = string.Empty;
        switch (type)
        {
            case NetworkEnum.DISCONNECTED_REASON.RTO:
                disconnectReason = SingletonMonoBehaviour<DataManager>.Instance.GetLabel(Enums.UI_STRING.lbl_rto);
                break;

            case NetworkEnum.DISCONNECTED_REASON.IDLE:
                disconnectReason = SingletonMonoBehaviour<DataManager>.Instance.GetLabel(Enums.UI_STRING.lbl_idle);
                break;

            case NetworkEnum.DISCONNECTED_REASON.KICKED:
                disconnectReason = SingletonMonoBehaviour<DataManager>.Instance.GetLabel(Enums.UI_STRING.lbl_kicked);
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
                SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
                    disconnectReason,
                    reason,
                    SingletonMonoBehaviour<DataManager>.Instance.GetLabel(Enums.UI_STRING.lbl_okay),
                    string.Empty, Application.Quit);
                return;
            case NetworkEnum.DISCONNECTED_REASON.DUAL_LOGIN:
                disconnectReason = SingletonMonoBehaviour<DataManager>.Instance.GetLabel(Enums.UI_STRING.lbl_dual_login);
                PlayerPrefs.DeleteKey("u_d");
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
                SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
                    SingletonMonoBehaviour<DataManager>.Instance.GetLabel(Enums.UI_STRING.lbl_disc),
                    disconnectReason,
                    SingletonMonoBehaviour<DataManager>.Instance.GetLabel(Enums.UI_STRING.lbl_okay),
                    string.Empty, Application.Quit);
                return;
            case NetworkEnum.DISCONNECTED_REASON.MANUAL:
                disconnectReason = SingletonMonoBehaviour<DataManager>.Instance.GetLabel(Enums.UI_STRING.lbl_manual);
                break;

            case NetworkEnum.DISCONNECTED_REASON.SHUTDOWN:
                disconnectReason = SingletonMonoBehaviour<DataManager>.Instance.GetLabel(Enums.UI_STRING.lbl_shutdown);
                break;

            case NetworkEnum.DISCONNECTED_REASON.UNKNOWN:
                disconnectReason = SingletonMonoBehaviour<DataManager>.Instance.GetLabel(Enums.UI_STRING.lbl_unknown);
                RestartGame();
                break;

            case NetworkEnum.DISCONNECTED_REASON.BANNED:
                disconnectReason = SingletonMonoBehaviour<DataManager>.Instance.GetLabel(Enums.UI_STRING.lbl_banned);
                break;
            default:
                break;
        }
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
    }

    /// <summary>
    /// Users below tutorial step 8 start the tutorial, unless a tutorial manager is already active.
    /// Users at step 8 or beyond leave the title screen for the Init view and, when auto-login and
    /// automatic sign-in are allowed, sign in to the Google platform.
    /// </summary>
    void CheckIfTutorial()
    {
        if (tutorialManager == null || !tutorialManager.gameObject.activeInHierarchy)
        {
            if (UserDataManager.Instance.GetPuser().TutorialStep < 8)
            {
                isTutorial = true;
                StartCoroutine(EnableTutorial());
            }
        }

        if (UserDataManager.Instance.GetPuser() != null && UserDataManager.Instance.GetPuser().TutorialStep >= 8)
        {
            SingletonMonoBehaviour<UIManager>.Instance.HideTitleScreen();
            SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.Init, true);
            if (PlatformScript.Instance.isAutoLogin && PlatformScript.Instance.IsAllowedAutoGPGS)
            {
                PlatformScript.Instance.SignInGooglePlatform();
            }
		}
	}

    /// <summary>
    /// Brings the tutorial up over several fixed-update frames: loading first, then the tutorial
    /// manager moved to the top of its siblings and activated, then loading hidden after 0.1 s. The
    /// manager is taken from UIManager here, so tutorialManager is set before any tutorial callback
    /// uses it.
    /// </summary>
    IEnumerator EnableTutorial()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);

        yield return new WaitForFixedUpdate();
        P_User pUser = UserDataManager.Instance.GetPuser();

        yield return new WaitForFixedUpdate();
        tutorialManager = SingletonMonoBehaviour<UIManager>.Instance.tutorial;
        tutorialManager.transform.SetAsLastSibling();
        isTutorial = true;

        yield return new WaitForFixedUpdate();
        tutorialManager.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
    }

    /// <summary>
    /// On success it routes by sub-code: 1 syncs equipment, 2 changes the gyro, 3 changes potions,
    /// 4 finishes the augment step, 5 opens a slot. During the tutorial it also sets the tutorial
    /// step. Any successful reply fires and clears onOpenedSlot with true; only a failed _msg 5
    /// fires it with false.
    /// </summary>
    private void ProcessEquipped(N_Packet packet)
    {
        if (packet.status == 1)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            if (packet._msg == 1)
            {
                ProcessSyncEquippedItemPacket(packet);
            }
            else if (packet._msg == 2)
            {
                ProcessChangeGyroEquipped(packet);

                // During the tutorial the step written to UserDataManager and the tutorial manager
                // depends on which equip reply came back: 8 after a gyro change, 7 after potions,
                // 6 after augments.
                if (isTutorial)
                {
                    UserDataManager.SetTutorialStep(8);
                    tutorialManager.tutorialPhase = 8;
                }
            }
            else if (packet._msg == 3)
            {
                ProcessChangeItemEquipped(packet);
                if (isTutorial)
                {
                    UserDataManager.SetTutorialStep(7);
                    tutorialManager.tutorialPhase = 7;

                    if (isTutorial)
                    {
                        tutorialManager.OnCloseSetItem();
                    }
                }
            }
            else if (packet._msg == 4)
            {
                if (isTutorial)
                {
                    UserDataManager.SetTutorialStep(6);
                    tutorialManager.tutorialPhase = 6;
                    if (isTutorial)
                    {
                        tutorialManager.OnCloseSetAugmented();
                    }
                }
            }
            else if (packet._msg == 5)
            {
                //success open augslot

            }
            if (onOpenedSlot != null)
            {
                onOpenedSlot(true);
                onOpenedSlot = null;
            }
        }
        else if (packet.status == 0)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            // Failure popups appear only for sub-codes 1 and 5. The server's text wins; otherwise
            // _msg 5 gets the slot-open failure label and _msg 1 the generic equip failure label.
            if (packet._msg == 1 || packet._msg == 5)
            {
                if (packet.msg != null && !packet.msg.Equals(string.Empty))
                {
                    SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                }
                else if (packet._msg == 5)
                {
                    SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty,
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_open_augslot_failed),
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                }
                else
                {
                    SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty,
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_equip_process_failed),
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                }
            }
            if (packet._msg == 5 && onOpenedSlot != null)
            {
                onOpenedSlot(false);
                onOpenedSlot = null;
            }
        }
    }


    #region Activity
    /// <summary>
    /// Routes activity replies, mostly by payload type. A successful bind (_msg 442) resets the
    /// connection, stores the returned credentials and reports success. After that come rewarded
    /// ads, achievements, missions, counters, claims and stages. The _msg 443 flag and the
    /// N_IsInBattle check are evaluated independently of those branches.
    /// </summary>
    void ProcessActivity(N_Packet packet)
    {
        if (packet.status == 1)
        {
            if (packet._msg == 442)
            {
                // RestartGame only clears handlers and asks X_Client to retry. The new credentials
                // are stored right after, before the reconnect sends its login.
                RestartGame();

                N_Login resultLogin = (N_Login)packet.obj;
                UserDataManager.SetUniqueIdTokenEmail(resultLogin.uniqueId, resultLogin.token, string.Empty);

                SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
                    X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_bind_success_title),
                    X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_bind_success_msg),
                    X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));

            }
        }
        else if (packet.status == 0 && packet._msg == 442)
        {
            string msg;
            if (packet.msg != null)
            {
                msg = packet.msg;
            }
            else
            {
                msg = X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_bind_fail_msg);
            }

            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
                    X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_bind_fail_title),
                    msg,
                    X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));

        }

        if (packet.obj is N_RewardedAds)
        {
            if (packet.status == 1)
            {
                N_RewardedAds resultAds = (N_RewardedAds)packet.obj;
                if (packet._msg == 1)
                {
                    // Offer reply: the item id is saved and shown on whichever menu is active, the
                    // home menu or the gameplay win/lose popup. On other menus only the id is
                    // kept.
                    rewardId = resultAds.ItemID;
                    if (SingletonMonoBehaviour<UIManager>.Instance.GetMenuActive() == SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().gameObject)
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().SetReward(resultAds.ItemID);
                    }
                    else if (SingletonMonoBehaviour<UIManager>.Instance.GetMenuActive() == SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.gameObject)
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.GetWinLosePopUp().SetRewardAds(resultAds.ItemID);
                    }
                    
                }
                else if (packet._msg == 3)
                {
                    SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
                    // Reward reply: the single granted item is added to the inventory and shown in
                    // a one-entry popup. The next offer is then requested so the button can be
                    // refilled.
                    P_Item[] itemList = new P_Item[1];
                    int[] ints = new int[1];

                    N_Item item = new N_Item();
                    item.ItemID = resultAds.ItemID;
                    item.Quantity = resultAds.Quantity;

                    itemList[0] = DataViewManager.Instance.GetItemByID(item.ItemID);
                    ints[0] = item.Quantity;
                    SingletonMonoBehaviour<UIManager>.Instance.RefreshInventoryNItem(item, item.Quantity);
                    SingletonMonoBehaviour<UIManager>.Instance.ShowRewardPopUp(UiRewardPopup.PopupState.DailyMission, UiRewardPopup.OnMenuState.Home, 1, itemList, ints);
                    SendRewardedAdsRequest();
                }
            }
            else if (packet.status == 0)
            {
                if (packet._msg == 3 || packet._msg == 2)
                {
                    SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
                    if (packet.msg != null && !packet.msg.Equals(string.Empty))
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                    }
                    else
                    {
                        switch (packet._msg)
                        {
                            case 2:
                                SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty,
                                    X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_videoads_start_failed),
                                    X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                                break;

                            case 3:
                                SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty,
                                    X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_videoads_end_failed),
                                    X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                                break;
                        }
                    }
                }  
            }
        }
        else if (packet.obj is B_Achievements)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            if (packet.status == 1)
            {
                B_Achievements achievement = (B_Achievements)packet.obj;
                DataViewManager.Instance.RefreshAchievements(achievement.Collections);
            }
        }
        else if (packet.obj is B_Missions)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            if (packet.status == 1)
            {
                B_Missions mission = (B_Missions)packet.obj;
                DataViewManager.Instance.RefreshMission(mission.Collections);
            }
        }

        else if (packet.obj is N_Counters)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            if (packet.status == 1)
            {
                // Sub-codes 7 and 5 both refresh the counter list. The second test is a separate
                // if, so a _msg 7 reply also reaches it but matches neither branch there.
                if (packet._msg == 7)
                {
                    N_Counters counter = (N_Counters)packet.obj;
                    DataViewManager.Instance.GetCounter(counter.Collections);
                }

                if (packet._msg == 5)
                {
                    N_Counters counter = (N_Counters)packet.obj;
                    DataViewManager.Instance.GetCounter(counter.Collections);
                }
                else if (packet._msg == 6)
                {
                    N_Counters counter = (N_Counters)packet.obj;

                }
            }
            else if (packet.status == 0)
            {
                if (onClaimed != null)
                {
                    onClaimed(false);
                }
            }

        }
        else if (packet.obj is N_Counter)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            if (packet.status == 1)
            {
                if (packet._msg == 7)
                {
                    N_Counter counter = (N_Counter)packet.obj;
                    if (counter != null)
                    {
                        DataViewManager.Instance.UpdateCounter(counter);
                    }
                }

                if (packet._msg == 5)
                {
                    N_Counter counter = (N_Counter)packet.obj;
                    if (counter != null)
                    {
                        DataViewManager.Instance.UpdateCounter(counter);
                    }
                }
                else if (packet._msg == 6)
                {
                    N_Counter counter = (N_Counter)packet.obj;
                    // Finds the achievement whose ID text equals the counter ID and unlocks its
                    // Google Play achievement when it has an id. Counter type 1 raises the
                    // achievement notification and type 2 the daily-mission notification.
                    B_Achievement achievement = System.Array.Find<B_Achievement>(DataViewManager.Instance.Achievementss, ach => ach.ID == counter.ID.ToString());
                    if (achievement != null && achievement.GooglePlayID != string.Empty)
                    {
                        PlatformScript.Instance.UnlockAchievement(achievement.GooglePlayID);

                    }

                    if (counter.CounterType == 1)
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().notificationAchievement.SetActive(true);
                        SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetUiNotificationBar().SetAchievement(DataViewManager.Instance.GetAchievementName(counter.Type, counter.Counter));
                    }
                    else if (counter.CounterType == 2)
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().notificationActivity.SetActive(true);
                        SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetUiNotificationBar().SetDailyMission(DataViewManager.Instance.GetDailyMissionName(counter.Type, counter.Counter));
                    }
                }
            }
            else if (packet.status == 0)
            {
                if (onClaimed != null)
                {
                    onClaimed(false);
                }
            }
        }
        else if (packet.obj is N_Items)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            // Claim results. _msg 8 is an achievement claim, whose popup shows only the first
            // item. _msg 9 is a mission claim, whose popup shows every item. Items are added to
            // the inventory only when a claim handler is set, and the handler is left set
            // afterwards.
            if (packet._msg == 8)
            {
                N_Items item = (N_Items)packet.obj;

                if (packet.status == 1)
                {
                    if (onClaimed != null)
                    {
                        onClaimed(true);
                        SingletonMonoBehaviour<UIManager>.Instance.GetAchievementUI().ShowRewardPopUp(item.Collections[0]);

                        for (int i = 0; i < item.Collections.Length; i++)
                        {
                            if (item.Collections[i] != null)
                            {
                                SingletonMonoBehaviour<UIManager>.Instance.RefreshInventoryNItem(item.Collections[i], item.Collections[i].Quantity);
                                SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetData();
                            }
                        }
                    }
                }
                else if (packet.status == 0)
                {
                    if (onClaimed != null)
                    {
                        onClaimed(false);
                    }
                }
            }
            else if (packet._msg == 9)
            {
                // Builds parallel quantity and item arrays before the status is known, leaving
                // null gaps for missing entries.
                N_Items item = (N_Items)packet.obj;
                int[] ints = new int[item.Collections.Length];
                P_Item[] itemss = new P_Item[item.Collections.Length];
                for (int i = 0; i < ints.Length; i++)
                {
                    if (item.Collections[i] != null)
                    {
                        ints[i] = item.Collections[i].Quantity;
                        itemss[i] = DataViewManager.Instance.GetItemByID(item.Collections[i].ItemID);
                    }
                }
                if (packet.status == 1)
                {
                    if (onClaimed != null)
                    {
                        onClaimed(true);
                        SingletonMonoBehaviour<UIManager>.Instance.ShowRewardPopUp(UiRewardPopup.PopupState.DailyMission, UiRewardPopup.OnMenuState.DailyMenu, item.Collections.Length, itemss, ints);

                        for (int i = 0; i < item.Collections.Length; i++)
                        {
                            if (item.Collections[i] != null)
                            {
                                SingletonMonoBehaviour<UIManager>.Instance.RefreshInventoryNItem(item.Collections[i], item.Collections[i].Quantity);
                                SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetData();
 
                               
                            }
                        }
                    }
                }
                else if (packet.status == 0)
                {
                    if (onClaimed != null)
                    {
                        onClaimed(false);
                    }
                }
            }

        }
        else if (packet.obj is N_CounterClaims)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            if (packet.status == 1 && packet._msg == 10)
            {
                N_CounterClaims resultCounterClaim = (N_CounterClaims)packet.obj;
                DataViewManager.Instance.GetCounterClaim(resultCounterClaim.Collections);
            }
        }
        else if (packet.obj is N_TrStages)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            if (packet.status == 1)
            {
                N_TrStages resultStages = (N_TrStages)packet.obj;
                UserDataManager.SyncUnlockedStages(resultStages);
            }
        }

        // The cast unboxes packet.obj and would throw if this reply carried anything but a bool.
        if (packet._msg == 443)
        {
            isFromGoogle = (bool)packet.obj;
        }

        // Ends the battle as a loss once the server reports the player is no longer in one. While
        // still in battle it asks again after one second through CheckStillBattle, which repeats
        // until the server says the battle is over.
        if (packet.obj is N_IsInBattle)
        {
            N_IsInBattle obj = (N_IsInBattle)packet.obj;
            switch (SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
            {
                case Enums.BATTLE_TYPE.NORMAL_MODE:
                    if (obj.inBattleStage == false)
                    {
                        SingletonMonoBehaviour<GameplayManager>.Instance.Lose();
                    }
                    else if (obj.inBattleStage == true)
                    {
                        StartCoroutine(CheckStillBattle());
                    }

                    break;

                case Enums.BATTLE_TYPE.GAUNTLET_MODE:
                    if (obj.inBattleStage == false)
                    {
                        SingletonMonoBehaviour<GameplayManager>.Instance.Lose();
                    }
                    else if (obj.inBattleStage == true)
                    {
                        StartCoroutine(CheckStillBattle());
                    }
                    break;

                case Enums.BATTLE_TYPE.SHADOW_BATTLE:
                    if (obj.inBattleShadowFight == false)
                    {
                        SingletonMonoBehaviour<GameplayManager>.Instance.Lose();
                    }
                    else if (obj.inBattleShadowFight == true)
                    {
                        StartCoroutine(CheckStillBattle());
                    }
                    break;

                default:

                    break;
            }

        }
    }
    #endregion

    /// <summary>
    /// Handles user-activity replies with several independent checks on sub-code and payload type,
    /// so one packet can trigger more than one of them. Sub-codes 2 and 3 drive tutorial steps,
    /// P_User replies resync energy, N_Items replies act on the workshop's current activity, and
    /// _msg 7 stores daily-login rewards.
    /// </summary>
    private void ProcessUserActivity(N_Packet packet)
	{
		if (packet.status == 1)

		{
			// Tutorial gyro choice: the gyro named in the message is equipped, added to the owned
			// list and reported to the tutorial.
			if (packet._msg == 2)
			{
				SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
				if (isTutorial)
				{

					P_Gyro gyro = DataViewManager.Instance.GetGyroByID(packet.msg);
					UserDataManager.SetEquippedGyro(gyro);
					SingletonMonoBehaviour<UIManager>.Instance.UpdateUserData();
					tutorialManager.OnSuccesChooseGyro();
					P_Gyro[] gyros = new P_Gyro[1];
					gyros[0] = gyro;
					UserDataManager.Instance.UpdateGyro(gyros);
				}
			}

			if (packet._msg == 3)
			{
				if (isTutorial)
				{
					tutorialManager.OnClick44SelectAvatar();
				}

				X_Client.Instance.CommandManager.DoUserActivity(Enums.USER_ACTIVITY_COMMAND.SYNC, -1, -1, -1, string.Empty, -1);
			}

			if (packet.obj is P_User)
			{
				if (SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy == false)
				{
					SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
				}
				P_User user = (P_User)packet.obj;

				// Energy sync: the server energy is taken, the user record updated, time away
				// credited through UpdateEnergy, and the result written back into the synced user
				// before the header is redrawn.
				if (user != null && packet._msg == 1)
				{
					_energy = user.Energy;

					UserDataManager.UpdateUser(user);

					UpdateEnergy(user.LastUsedEnergy);

					user.Energy = _energy;
					SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetEnergy();
				}
				if (packet._msg == 4)
				{
					X_Client.Instance.CommandManager.DoUserActivity(Enums.USER_ACTIVITY_COMMAND.SYNC, -1, -1, -1, string.Empty, -1);
				}
			}

			if (packet.obj is N_Items)
			{
				SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
				N_Items items = (N_Items)packet.obj;

				// Items with this id are added to UserDataManager.Bit: the new value is the
				// current value plus the quantity.
				for (int i = 0; i < items.Collections.Length; i++)
				{
					if (items.Collections[i] != null && items.Collections[i].ItemID == "IM001")
					{
						UserDataManager.SetBit(items.Collections[i].Quantity + UserDataManager.Bit);
						SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetData();
					}
				}

				if (SingletonMonoBehaviour<UIManager>.Instance.GetMenuActive() == SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().gameObject)
				{


					if (SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().doUserActivity == UiWorkshopMenu.DoUserActivity.Unpack)
					{
						if (SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().tabInventory == UiWorkshopMenu.TabInventory.Pack ||
							SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().tabInventory == UiWorkshopMenu.TabInventory.All)
						{
							SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().SetGotUnpack(items.Collections);
						}
					}
				}

				// When selling, Bit is then set to the quantity itself, replacing the sum written
				// by the loop above.
				if (SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().doUserActivity == UiWorkshopMenu.DoUserActivity.Sell)
				{
					for (int i = 0; i < items.Collections.Length; i++)
					{
						if (items.Collections[i] != null && items.Collections[i].ItemID == "IM001")
						{
							UserDataManager.SetBit(items.Collections[i].Quantity);
							SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetData();
							SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().ItemSold();
						}
					}
				}

				if (SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().doUserActivity == UiWorkshopMenu.DoUserActivity.Build)
				{
                    if (onUsedItem != null)
                    {
                        onUsedItem(true);
                    }

                    for (int i = 0; i < items.Collections.Length; i++)
					{
						if (items.Collections[i] != null)
						{
							// The first two characters of the id decide the item kind, so ids must
							// have at least two characters. One prefix marks a gyro result, shown
							// in the convert view for the previous menu; the other is an item
							// added to the inventory. Each result also consumes the evolve
							// materials.
							string idTypes = items.Collections[i].ItemID.Substring(0, 2);
							if (idTypes == "GD")
							{
								if (SingletonMonoBehaviour<UIManager>.Instance.GetMEnuBerfore() == SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().gameObject)
								{
									SingletonMonoBehaviour<UIManager>.Instance.GetConvert().SetGyroConvert(items.Collections[i].ItemID, true);
								}
								else if (SingletonMonoBehaviour<UIManager>.Instance.GetMEnuBerfore() == SingletonMonoBehaviour<UIManager>.Instance.GetManageGyroInfo().gameObject)
								{
									SingletonMonoBehaviour<UIManager>.Instance.GetConvert().SetGyroConvert(items.Collections[i].ItemID, false);
								}

								if (isTutorial)
								{
									UserDataManager.SetTutorialStep(5);
									tutorialManager.tutorialPhase = 5;
								}
							}

							else if (idTypes == "IM")
							{
								SingletonMonoBehaviour<UIManager>.Instance.GetConvert().SetItemConvert(items.Collections[i].ItemID, items.Collections[i].Quantity.ToString());
								SingletonMonoBehaviour<UIManager>.Instance.RefreshInventoryNItem(items.Collections[i], items.Collections[i].Quantity);
							}
							SingletonMonoBehaviour<UIManager>.Instance.SubstracItemEvolve();
						}

					}
				}

				// Convert results show each granted item in the workshop and add it to the
				// inventory. During the tutorial the step becomes 4 and the blueprint step is
				// shown.
				if (SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().doUserActivity == UiWorkshopMenu.DoUserActivity.Convert)
				{
					for (int i = 0; i < items.Collections.Length; i++)
					{
						if (items.Collections[i] != null)
						{
							string idTypes = items.Collections[i].ItemID.Substring(0, 2);
							if (idTypes == "IM")
							{
								P_Item iteConvert = DataViewManager.Instance.GetItemByID(items.Collections[i].ItemID);
								SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().SetGetConvert(iteConvert.id, iteConvert.name);
								SingletonMonoBehaviour<UIManager>.Instance.RefreshInventoryNItem(items.Collections[i], items.Collections[i].Quantity);
								if (isTutorial)
								{
									UserDataManager.SetTutorialStep(4);
									tutorialManager.tutorialPhase = 4;

									if (isTutorial)
									{
										tutorialManager.OnGetRandomBlueprint();
									}
								}
							}
						}
					}
				}

				// With the energy popup open, the first item's quantity is reported as the unpack
				// result; the collection must not be empty.
				if (SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().isEnergyPopUpOpened)
				{
					SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().UnpackSucces(items.Collections[0].Quantity);
				}
			}
			// The payload must be a P_Item array. The rewards are stored the same way as in
			// post-login and shown later by ShowDailyReward.
			if (packet._msg == 7)
			{
				var temp = (P_Item[])packet.obj;
				if (temp != null)
				{
					int[] ints = new int[temp.Length];
					if (temp[0] != null)
					{
						for (int i = 0; i < temp.Length; i++)
						{
							if (temp[i] != null)
							{
								ints[i] = temp[i].quantity;
							}
						}
						quantityitemDailyReward = ints;
						itemDailyReward = new P_Item[temp.Length];

						for (int i = 0; i < itemDailyReward.Length; i++)
						{
							if (temp[i] != null)
							{
								itemDailyReward[i] = temp[i];

							}

						}
						isDailyRewardWait = true;
					}
				}
			}

			//Check if finish fight

			if (packet.obj is N_IsInBattle)
			{

				// Same handling as the N_IsInBattle check in ProcessActivity: a loss when the
				// server reports no battle, another check after one second otherwise.
				N_IsInBattle obj = (N_IsInBattle)packet.obj;
				switch (SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
				{
					case Enums.BATTLE_TYPE.NORMAL_MODE:
						if (obj.inBattleStage == false)
						{
							SingletonMonoBehaviour<GameplayManager>.Instance.Lose();
						}
						else if (obj.inBattleStage == true)
						{
							StartCoroutine(CheckStillBattle());
						}

						break;

					case Enums.BATTLE_TYPE.GAUNTLET_MODE:
						if (obj.inBattleStage == false)
						{
							SingletonMonoBehaviour<GameplayManager>.Instance.Lose();
						}
						else if (obj.inBattleStage == true)
						{
							StartCoroutine(CheckStillBattle());
						}
						break;

					case Enums.BATTLE_TYPE.SHADOW_BATTLE:
						if (obj.inBattleShadowFight == false)
						{
							SingletonMonoBehaviour<GameplayManager>.Instance.Lose();
						}
						else if (obj.inBattleShadowFight == true)
						{
							StartCoroutine(CheckStillBattle());
						}
						break;

					default:

						break;
				}

			}
		}

		else if (packet.status == 0)
		{
			// User-activity failures show the server's text, or a fallback for avatar (_msg 3) or
			// gyro choice (_msg 2). Other sub-codes without text show nothing.
			if (packet.msg != null && !packet.msg.Equals(string.Empty))
			{
				SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
					X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
			}
			else
			{
				switch (packet._msg)
				{
					//user.avatarIconname
					case 3:
                        SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty,
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_choose_avatar_failed),
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                        break;

					//Change Gyro
					case 2:
                        SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty,
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_choose_gyro_failed),
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                        break;
				}
			}
		}
	}

	/// <summary>
	/// One-second delay between in-battle checks, so the polling loop sends at most one request per
	/// second.
	/// </summary>
	private IEnumerator CheckStillBattle()
    {
        yield return new WaitForSeconds(1);
        CheckIsOnBattle();
    }

    /// <summary>
    /// Ignores packets without a chat payload. Broadcasts (_msg 2) with text are shown on screen
    /// and passed to listeners. Other chats only reach listeners, and a failure popup for the
    /// user's own message is shown only when a listener is subscribed.
    /// </summary>
    private void ProcessChatPacket(N_Packet packet)
    {
        N_Chat nChat = (N_Chat)packet.obj;
        if (nChat == null)
        {
            return;
        }

        if (packet._msg == 2)
        {
            //broadcast
            if (nChat.Message != null && nChat.Message != string.Empty)
            {
                SingletonMonoBehaviour<UIManager>.Instance.DisplayBroadcastMessage(nChat);

                if (onChatReceived != null)
                {
                    if (nChat.Sender == UserDataManager.Nickname)
                    {
                        onChatReceived(nChat, ChatType.Self);

                    }
                    else
                    {
                        onChatReceived(nChat, ChatType.Other);
                    }
                }
            }
        }
        else
        {
            if (onChatReceived != null)
            {
                if (nChat.Sender == UserDataManager.Nickname)
                {
                    onChatReceived(nChat, ChatType.Self);
                    //Failed
                    if (packet.status == 0)
                    {
                        if (packet.msg != null && !packet.msg.Equals(string.Empty))
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
                                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                        }
                        else
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, 
                                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_send_chat_failed), 
                                X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                        }
                    }
                }
                else
                {
                    onChatReceived(nChat, ChatType.Other);
                }
            }
        }
    }

    #region Daily Login
    /// <summary>
    /// Refreshes daily-login data when present and always hides loading, even for an empty payload.
    /// </summary>
    private void ProcessDaily(N_Packet packet)
    {
        P_DailyLogin dailyLogin = (P_DailyLogin)packet.obj;
        if (dailyLogin != null)
        {
            DataViewManager.Instance.RefreshDailyLogins(dailyLogin);
        }
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
    }
    #endregion

    #region equipment
    /// <summary>
    /// Of the three equipment payloads, only aug chips change anything here; they are synced into
    /// the workshop.
    /// </summary>
    private void ProcessSyncEquippedItemPacket(N_Packet packet)
    {
        if (packet.obj is P_ItemEquipped[])
        {
            P_ItemEquipped[] itemEquips = (P_ItemEquipped[])packet.obj;
        }
        else if (packet.obj is P_GyroEquipped[])
        {

            P_GyroEquipped[] gyroEquips = (P_GyroEquipped[])packet.obj;
        }
        else if (packet.obj is P_AugChipEquipped[])
        {
            P_AugChipEquipped[] Augchip = (P_AugChipEquipped[])packet.obj;
            SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().SyncAugmented(Augchip);
        }
    }
    #endregion

    #region Shop
    private void ProcessRefreshShop(N_Packet packet)
    {
        if (packet.obj is P_Shops)
        {
            P_Shops shops = (P_Shops)packet.obj;
            DataViewManager.Instance.RefreshShopData(shops.Collections);

            if (onRefreshShopFinish != null)
            {
                onRefreshShopFinish(true);
            }
        }
        else
        {
            if (onRefreshShopFinish != null) onRefreshShopFinish(false);
        }
    }

    /// <summary>
    /// Returns Complete; ProcessIAP calls it after a successful _msg 2 reply and does not use the
    /// value.
    /// </summary>
    private PurchaseProcessingResult CompletePurchase()
    {
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Keeps the server IAP entries whose SKU matches a product reported by the store and refreshes
    /// the IAP view with them. With m store products and n server entries it compares every pair,
    /// so a SKU listed twice by the server appears twice. Nothing is refreshed when no product
    /// matches.
    /// </summary>
    private void OnInitIAPSuccess(IAPItem[] iapItems)
    {
        if (iapItems == null) return;

        List<B_IAP> iapList = new List<B_IAP>();

        for (int i = 0; i < iapItems.Length; i++)
        {
            for (int j = 0; j < iap_array.Length; j++)
            {
                if (iapItems[i] != null && iap_array[j] != null && iapItems[i].productId.Equals(iap_array[j].SKU))
                {
                    iapList.Add(iap_array[j]);
                }
            }
        }

        if (iapList.Count > 0)
        {
            B_IAP[] iaps = new B_IAP[iapList.Count];
            for (int i = 0; i < iapList.Count; i++)
            {
                if (iapList[i] != null)
                {
                    iaps[i] = iapList[i];
                }
            }
            DataViewManager.Instance.RefreshIAPData(iaps);
        }
    }

    /// <summary>
    /// A B_IAPs payload is stored, reported to the refresh handler and used to initialise the store
    /// wrapper. An N_Items payload is a delivered purchase. Any other payload reports failure to
    /// the refresh handler.
    /// </summary>
    private void ProcessIAP(N_Packet packet)
    {
        if (packet.obj is B_IAPs)
        {
            B_IAPs iaps = (B_IAPs)packet.obj;
            iap_array = iaps.Collections;

            if (onRefreshIAPFinish != null)
            {
                onRefreshIAPFinish(true);
            }

            SingletonMonoBehaviour<IAPHandler>.Instance.Init(OnInitIAPSuccess, null, iap_array);
        }
        else if (packet.obj is N_Items)
        {
            // Each delivered item is added to the inventory and shown in the purchase popup. The
            // payload's item ids must exist in the database, since the lookup result is used
            // directly.
            N_Items items = (N_Items)packet.obj;
            N_Item[] n_items = items.Collections;

            int n = n_items.Length;
            P_Item[] p_items = new P_Item[n];

            for (int i = 0; i < n; i++)
            {
                p_items[i] = X_Client.Instance.DatabaseManager.GetPItemByID(n_items[i].ItemID);
                SingletonMonoBehaviour<UIManager>.Instance.RefreshInventoryNItem(n_items[i], n_items[i].Quantity);
                SingletonMonoBehaviour<UIManager>.Instance.GetShop().OpenPurchasedIAPPopUp(p_items[i], n_items[i].Quantity);
              
                // A non-empty SKU marks a promotion: the offer popup is hidden, the SKU recorded
                // in hiddenPromoIAP, and the local delivery time saved under the SKU as
                // DateTime.ToBinary text.
                string sku = SingletonMonoBehaviour<ResourceManager>.Instance.GetSKUFromItemName(p_items[i].id, n_items[i].Quantity);
                if (!sku.Equals(string.Empty)) {
                    
                    SingletonMonoBehaviour<UIManager>.Instance.GetOfferPopup().Hide();
                    hiddenPromoIAP.Add(sku);
                    PlayerPrefs.SetString(sku, DateTime.Now.ToBinary().ToString());
                }
            }

            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
        }
        else
        {
            if (onRefreshIAPFinish != null)
            {
                onRefreshIAPFinish(false);
            }
        }

        if (packet.status == 1)
        {
            if (packet._msg == 2)
            {
                CompletePurchase();
            }
        }
    }
    #endregion

    #region News
    /// <summary>
    /// Stores and shows the news list on success, then runs OpenPopUpNews. That call either shows
    /// the news popup or falls through to the daily reward.
    /// </summary>
    private void ProcessRefreshNews(N_Packet packet)
    {
        if (packet.status == 1)
        {
            if (packet.obj is P_Newss)
            {
                P_Newss newss = (P_Newss)packet.obj;
                DataViewManager.Instance.RefreshNewss(newss.Collections);
                newsGet = newss.Collections;
                OpenPopUpNews();
            }
        }
    }

    /// <summary>
    /// Only after the tutorial (phase 8 or more). Unshown news opens the news popup once per
    /// session; otherwise, when there is no news or it was already shown, the daily reward is
    /// shown.
    /// </summary>
    public void OpenPopUpNews()
    {
        if (!isTutorial && UserDataManager.TutorialPhase >= 8)
        {
            if (newsGet != null && !SingletonMonoBehaviour<UIManager>.Instance.GetPopupNewsShown())
            {
                SingletonMonoBehaviour<UIManager>.Instance.GetPopUpNews().SetData(newsGet);
                SingletonMonoBehaviour<UIManager>.Instance.SetPopupNewsShown(true);
            }
            else
            {
                ShowDailyReward();
            }
        }
    }
    #endregion

    #region Buy
    /// <summary>
    /// Successful exchanges are reported to the BuyItem handler only while a purchase is pending.
    /// Failures show the server's text or the buy-failed label.
    /// </summary>
    private void ProcessDoExchange(N_Packet packet)
    {
        if (packet.status == 1)
        {
            if (packet.obj is P_TxShop)
            {
                if (isBuyItem)
                {
                    P_TxShop txShop = (P_TxShop)packet.obj;
                    if (onBoughtItemWithBit != null)
                    {
                        onBoughtItemWithBit(txShop);
                    }
                    isBuyItem = false;
                }
            }
            else
            {
                onBoughtItemWithBit(null);
            }
        }
        else if (packet.status == 0)
        {
            if (packet.msg != null && !packet.msg.Equals(string.Empty))
            {
                SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
                    X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
            }
            else
            {
                SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, 
                    X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_buy_shop_failed), 
                    X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
            }
        }
    }
    #endregion

    #region Social
    /// <summary>
    /// Social replies. Successful P_Social payloads are routed by command, then online status and
    /// friend-request notifications are updated for the user they carry. Lists, inspections and
    /// empty results have their own branches. The pending social handler is called once with the
    /// outcome and cleared, and failures show a popup unless the sub-code is 1, 8, 10 or 11.
    /// </summary>
    private void ProcessSocial(N_Packet packet)
    {
        if (packet.status == 1)
        {
            if (packet.obj is P_Social)
            {
                P_Social social = (P_Social)packet.obj;
                N_Social user = social.social;

				// SYNC and BLACKLIST share one branch: the friend list is refreshed through the
				// sync handler and the requested list, mailbox recipients, chat back button and
				// player-info view are updated when open. Loading is hidden only when player info
				// is closed.
				switch (social.cmd)
				{
                    case Enums.SOCIAL_COMMAND.BLACKLIST:
                    case Enums.SOCIAL_COMMAND.SYNC:
                        DataViewManager.Instance.RefreshSocial(social.socials.Collections, onSyncSocialFinished);
                        SingletonMonoBehaviour<UIManager>.Instance.GetSocialMenu().RefreshRequestedList(social);
                        if (SingletonMonoBehaviour<UIManager>.Instance.GetMailbox.gameObject.activeInHierarchy)
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.GetMailbox.ShowRecipients(social);
                        }
                        if (SingletonMonoBehaviour<UIManager>.Instance.GetSocialChatPopUp().gameObject.activeInHierarchy)
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(
                                SingletonMonoBehaviour<UIManager>.Instance.GetSocialChatPopUp().Hide);
                        }
                        if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
                        }
                        else if (SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().RefreshRequestedList(social);
                            SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().SyncPlayerInfoOtherPlayer();
                        }
                        break;

                    case Enums.SOCIAL_COMMAND.SEARCH:
                        DataViewManager.Instance.GotSearchResult(social.socials.Collections);
                        if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
                        }
                        else if (SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().NotFriend(social.socials.Collections);
                        }
                        break;

                    case Enums.SOCIAL_COMMAND.APPLICATION_LIST:
                        SingletonMonoBehaviour<UIManager>.Instance.GetSocialMenu().InitApplication(social.socials.Collections);
                        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
                        break;

                    case Enums.SOCIAL_COMMAND.ACCEPT:
                        break;

                    case Enums.SOCIAL_COMMAND.REJECT:
                        break;
                    default:
                        break;
                }

				// Runs for any P_Social command that carries a user. An ADD command raises the
				// friend-request notification, and an open application-list tab is rebuilt by
				// switching to it again.
				if (user != null)
				{
					if (SingletonMonoBehaviour<UIManager>.Instance.GetSocialChatPopUp().gameObject.activeInHierarchy)
					{
						SingletonMonoBehaviour<UIManager>.Instance.GetSocialChatPopUp().GetChatFriendList().RefreshStatusOnline(user);
					}

					if (SingletonMonoBehaviour<UIManager>.Instance.GetSocialMenu().gameObject.activeInHierarchy)
					{
						SingletonMonoBehaviour<UIManager>.Instance.GetSocialMenu().RefreshStatusOnline(user);
					}

					if (social.cmd == Enums.SOCIAL_COMMAND.ADD)
					{
						//add Notification
						if (SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().gameObject.activeInHierarchy)
						{
							SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetUiNotificationBar().SetNewFriendRequest(user.Nickname);
						}

						if (SingletonMonoBehaviour<UIManager>.Instance.GetSocialMenu().gameObject.activeInHierarchy)
						{
							if (SingletonMonoBehaviour<UIManager>.Instance.GetSocialMenu().tabState == UiSocialMenu.TabState.ApplicationList)
							{
								SingletonMonoBehaviour<UIManager>.Instance.GetSocialMenu().ChangeTab(UiSocialMenu.TabState.ApplicationList);
							}
						}
					}
				}
            }
            else if (packet.obj is N_Socials)
            {
                N_Socials socials = (N_Socials)packet.obj;
                DataViewManager.Instance.RefreshSocial(socials.Collections, onSyncSocialFinished);

                SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            }
            else if (packet.obj is N_UserInspect)
            {
                // Inspection results are used only while isPlayerInfo is set. Outside shadow
                // battle they fill and show the player-info popup; inside it only the enemy avatar
                // is set. The gyro id must resolve, since its name is read.
                N_UserInspect nUser = (N_UserInspect)packet.obj;

                if (isPlayerInfo)
                {
                    PlayerInfoData playerInfoData;

                    playerInfoData = new PlayerInfoData();

                    P_Gyro gyro = DataViewManager.Instance.GetGyroByID(nUser.Gyro);
                    if (!SingletonMonoBehaviour<UIManager>.Instance.GetShadowBattleUI().gameObject.activeInHierarchy)
                    {
                        playerInfoData.playerName = nUser.Nickname;
                        playerInfoData.gyroName = gyro.name;
                        playerInfoData.avatarSpriteName = SingletonMonoBehaviour<UIManager>.Instance.GetAvatarIconName(nUser.AvatarIconName);
                        playerInfoData.gyroIconName = nUser.Gyro;
                        playerInfoData.winRate = nUser.WinRate;
                        playerInfoData.rating = nUser.Rating;
                        playerInfoData.totalBattle = nUser.TotalBattle;
                        playerInfoData.rank = nUser.Rank;
                        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
                        SingletonMonoBehaviour<UIManager>.Instance.ShowPlayerInfo(playerInfoData);
                        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
                        SingletonMonoBehaviour<UIManager>.Instance.makeDimmerForPopup();
                    }
                    else
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.GetShadowBattleUI().SetAvatarEnemyId(nUser.AvatarIconName);
                    }
                }
            }
            else
            {
                // A success without a recognised payload counts as an empty search result.
                DataViewManager.Instance.GotSearchResult(null);
                SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            }

            if (onSocialActivity != null)
            {
                onSocialActivity(true);

                onSocialActivity = null;
                SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            }

        }
        else if (packet.status == 0)			// failed
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            if (onSocialActivity != null)
            {
                onSocialActivity(false);
                onSocialActivity = null;
            }
        }

		// Sub-codes 1, 8, 10 and 11 never show a popup here. Other failures use the server's text
		// or a per-command fallback, and sub-codes without a fallback, such as 6, show nothing.
		if (packet.status == 0 && packet._msg != 1 && packet._msg != 8 && packet._msg != 10 && packet._msg != 11)
        {
			if (packet.msg != null && !packet.msg.Equals(string.Empty))
			{
				SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
					X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
			}
			else
			{
				string msg = string.Empty;
				switch (packet._msg)
				{
					case 2:
						msg = X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_social_add_failed);
						break;

					case 3:
						msg = X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_social_accept_failed);
						break;

					case 4:
						msg = X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_social_reject_failed);
						break;

					case 5:
						msg = X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_social_search_failed);
						break;

					case 7:
						msg = X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_social_application_failed);
						break;

					case 9:
						msg = X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_social_remove_failed);
						break;

					case 12:
						msg = X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_social_inspect_failed);
						break;
				}
				if (!msg.Equals(string.Empty))
				{
					SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, msg,
						X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
				}
			}
		}
	}
    #endregion

    #region PVE Battle
    /// <summary>
    /// Battle-stage replies in one else-if chain, so the order of tests matters. The sub-codes 999
    /// and 2 are tested first, so a packet with either never reaches the payload-type branches.
    /// Each branch handles one reply kind: log, result, begin, item use, stage entry, charge power,
    /// collisions, cooldowns, skill results, wave end, stats and enemy data.
    /// </summary>
    private void ProcessBattleStage(N_Packet packet)
    {
        // Loading is hidden for every battle reply, including the stage-entry reply that
        // GoToBattle waits for.
        SingletonMonoBehaviour<UIManager>.Instance.HideLoading();

        // Battle log text is shown only while the gameplay UI is active, as a coroutine on that
        // UI.
        if (packet._msg == 999)
        {
            if (packet.msg != string.Empty)
            {
                if (SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.gameObject.activeInHierarchy)
                {
                    SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.StartCoroutine(SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.SetBattleLog(packet.msg));
                }
            }
        }

        else if (packet._msg == 2)
        {
            if (packet.obj is N_BattleResult)
            {
                if (packet.status == 1)
                {
                    SingletonMonoBehaviour<GameplayManager>.Instance.SetStateGameplay(false);
                    N_BattleResult result = (N_BattleResult)packet.obj;

                    SingletonMonoBehaviour<GameplayManager>.Instance.SetFinalData(result.Information.DamageDealt, result.Information.DamageTaken, result.Information.BattleTime, result.Information.HealthLeft);
                    SingletonMonoBehaviour<GameplayManager>.Instance.UpdateRewardWinPopUp(result.Items);
                    SingletonMonoBehaviour<GameplayManager>.Instance.ResetFacedGyro();

                    SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.EnableAllButton();

                    if (result.Result == 1)
                    {
                        if (currStageId != null)
                        {
                            Analytic.Instance.SendPlayerGyroStage(AnalyticType.stage_win, currStageId);
                        }
                        SingletonMonoBehaviour<GameplayManager>.Instance.Win();
                        UserDataManager.Instance.UnlockStage(currStageId);
                    }
                    else if (result.Result == 0)
                    {
                        if (currStageId != null)
                        {
                            Analytic.Instance.SendPlayerGyroStage(AnalyticType.stage_lose, currStageId);
                        }
                        SingletonMonoBehaviour<GameplayManager>.Instance.Lose();
                        if (UserDataManager.TutorialPhase >= 8)
                        {
                            SingletonMonoBehaviour<GameManager>.Instance.SendRewardedAdsRequest();
                        }
                        // The stage's type ID decides whether the loss counts toward rewarded ads;
                        // the result's stage id must exist in the database.
                        var resultStage = X_Client.Instance.DatabaseManager.GetPStageByID(result.StageID);
                        int bm = resultStage.type.ID;
                        if (bm == 1)
                        {
                            SingletonMonoBehaviour<GameManager>.Instance.AddBMLoseCount();
                        }
                    }
                }
                else if (packet.status == 0)
                {
                    if (packet.msg != null && !packet.msg.Equals(string.Empty))
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                    }
                    else
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty,
                           X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_battle_result_error),
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                    }
                }
            }
        }
        else if (packet.obj is P_Battle)
        {
            // BEGIN stores the stage id and routes gameplay skill casts to OnGameplaySkill. Failed
            // P_Battle replies are ignored.
            if (packet.status == 1)
            {
                P_Battle pBattle = (P_Battle)packet.obj;

                switch (pBattle.cmd)
                {
                    case Enums.BATTLE_COMMAND.BEGIN:
                        currStageId = pBattle.stageId;
                        SingletonMonoBehaviour<GameplayManager>.Instance.SetOnGameplaySkill(new System.Action<int, string, Enums.SKILL_COMMAND>(OnGameplaySkill));
                        break;

                    case Enums.BATTLE_COMMAND.COLLIDING_GYRO:
                        break;

                    case Enums.BATTLE_COMMAND.COLLIDING_OBSTACLE:
                        break;

                    default:
                        break;
                }
            }
            else if (packet.status == 0)
            {

            }
        }
        //Use Item
        else if (packet._msg == 11)
        {
            if (packet.status == 1)
            {

                if (lastItemUsedId != null && lastItemUsedId != string.Empty)
                {
                    SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().SubstractItem(lastItemUsedId, 1);
                }
                N_Stat nStat = (N_Stat)packet.obj;
                if (nStat.StatModifier == Enums.STAT_MODIFIER.HP)
                {
                    SingletonMonoBehaviour<GameplayManager>.Instance.UpdateHealthFromServer(-1, SingletonMonoBehaviour<GameplayManager>.Instance.GetSkillManager().gyros[1].GyroIndexInServer, nStat.Value, FloatingTextManager.TextType.Heal, false, 1);
                }
                else if (nStat.StatModifier == Enums.STAT_MODIFIER.ARMOR)
                {
                    SingletonMonoBehaviour<GameplayManager>.Instance.GetSkillManager().gyros[0].ShowFloating("[ARMOR+]", FloatingTextManager.TextType.ArmorUp);
                }

                // After a potion the current stats are requested. UsePotion set the buff flag,
                // which the N_Stat branch reads when a stat arrives.
                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.GET_STAT, string.Empty, -1, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);
            }
        }
        else if (packet.obj is N_EnterStage)
        {
            // Stage entry confirmed: the cost stored by GoToBattle goes to SetEnergy, the stage
            // starts with server data, and gameplay skill and action callbacks are attached.
            // Battle music follows the selected state and the stage-selection screen closes. On
            // failure the selection screen reopens with an error.
            if (packet.status == 1)
            {
                UserDataManager.SetEnergy(currentStageCost);
                SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetData();
                N_EnterStage nEnterStage = (N_EnterStage)packet.obj;
                currStageId = nEnterStage.stageId;
                SingletonMonoBehaviour<GameplayManager>.Instance.EnterStage(nEnterStage.stageId, nEnterStage.duration, nEnterStage.rewards, nEnterStage.enemyIds, SingletonMonoBehaviour<UIManager>.Instance.HideLoading, OnGameplayAction);
                SingletonMonoBehaviour<GameplayManager>.Instance.SetOnGameplaySkill(new System.Action<int, string, Enums.SKILL_COMMAND>(OnGameplaySkill));
				SingletonMonoBehaviour<AudioManager>.Instance.SetBGMBattle(SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().selectedState);
				SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().gameObject.SetActive(false);
                SingletonMonoBehaviour<GameplayManager>.Instance.SetStageMultiplier(nEnterStage.stageMultipliers.Collections);
            }
            else if (packet.status == 0)
            {
                SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().gameObject.SetActive(true);
                if (packet.msg != null && !packet.msg.Equals(string.Empty))
                {
                    SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                }
                else
                {
                    SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty,
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_send_chat_failed),
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                }
            }

        }
        else if (packet.obj is N_BattleStage)
        {
            if (packet.status == 1)
            {
                N_BattleStage nBS = (N_BattleStage)packet.obj;
                int indexActor = nBS.IndexActor;
                int indexTarget = nBS.IndexTarget;
                int chargePower = nBS.ChargePower;

                SingletonMonoBehaviour<GameplayManager>.Instance.UpdateChargePowerFromServer(indexActor, indexTarget, chargePower);
            }
        }
        else if (packet.obj is N_BattleStages)
        {
            if (packet.status == 1)
            {

                N_BattleStages nBS = (N_BattleStages)packet.obj;
                SingletonMonoBehaviour<GameplayManager>.Instance.SetGyroDataFromCollideGyro(nBS);
            }
        }

        else if (packet.obj is N_SkillCooldown)
        {
            if (packet.status == 1)
            {
                N_SkillCooldown nSkillCooldown = (N_SkillCooldown)packet.obj;
                if (nSkillCooldown.status == 1)
                {
                    SingletonMonoBehaviour<GameplayManager>.Instance.SkillReady(nSkillCooldown);
                }
            }
        }

        else if (packet.obj is N_SkillResult)
        {
            // Replays the server's skill outcome. Each stat and effect entry starts its own
            // coroutine with the actor from OnGameplaySkill and the delay of skillDetails at the
            // same index. The skill must have at least as many details as entries.
            if (packet.status == 1)
            {
                N_SkillResult nSkillResult = (N_SkillResult)packet.obj;


                if (nSkillResult.stats != null)
                {
                    if (currentPSkill.skillDetails != null)
                    {
                        for (int i = 0; i < nSkillResult.stats.Length; i++)
                        {
                            if (nSkillResult.stats[i] != null)
                            {
                                N_Stat nStat = nSkillResult.stats[i];
                                StartCoroutine(SingletonMonoBehaviour<GameplayManager>.Instance.GetSkillManager().CastSkillStatsModifier(currentPSkill, nStat.Value, nStat.StatModifier, nStat.Duration, nStat.SkillDetailID, currentActorId, nStat.IndexTarget, currentPSkill.skillDetails[i].delay));
                            }
                        }
                    }
                }


                if (nSkillResult.effects != null)
                {
                    for (int i = 0; i < nSkillResult.effects.Length; i++)
                    {
                        if (nSkillResult.effects[i] != null)
                        {
                            N_Effect nEffect = nSkillResult.effects[i];
                            StartCoroutine(SingletonMonoBehaviour<GameplayManager>.Instance.GetSkillManager().CastSkillEffectModifier(currentPSkill, nEffect.Value, nEffect.EffectModifier, nEffect.Duration, nEffect.SkillDetailID, nEffect.IsLerp, nEffect.SummonID, nEffect.SummonType, nEffect.TriggeredBy, nEffect.EndedBy, nEffect.IgnoreCollision, nEffect.Alpha, nEffect.Interval, nEffect.Distance, nEffect.Total, nEffect.LerpDuration, nEffect.Operator, nEffect.DirectionHorizontal, nEffect.DirectionVertical, currentActorId, nEffect.IndexTarget, currentPSkill.skillDetails[i].delay));
                        }
                    }
                }
                // One specific skill id also marks the actor's basic attack as used.
                if (currentPSkill.id == "SH043")
                {
                    SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(currentActorId).BasicAttackUsed();
                }
            }
            else if (packet.status == 0)
            {
                if (packet.msg != null && !packet.msg.Equals(string.Empty))
                {
                    SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                }
                else
                {
                    SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, 
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_use_skill_battle_failed), 
                        X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                }
            }
        }

        else if (packet.obj is int)
        {
            if (packet.status == 1 && packet._msg == 9)
            {
                int resultWave = (int)packet.obj;
				SingletonMonoBehaviour<GameplayManager>.Instance.DoWaveEnd(resultWave);
            }
        }

		else if (packet.obj is N_Stat)
		{
			if (packet.status == 1)
			{
				// Applies the stat to the target gyro according to the flags set before the
				// request. The actor is currentActorId and the enemy index comes from the second
				// gyro in the skill manager. Targets not found are skipped, and the flags are
				// cleared afterwards either way.
				N_Stat nStat = (N_Stat)packet.obj;

				Gyro gyro = SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(nStat.IndexTarget);
				// The enemy of the current wave.
				int enemyIndex = SingletonMonoBehaviour<GameplayManager>.Instance.GetSkillManager().gyros[1].GyroIndexInServer;

				if (isGetStatBuff && gyro != null)
				{
					SingletonMonoBehaviour<GameplayManager>.Instance.UpdateHealthFromServer(currentActorId, enemyIndex, nStat.Value, FloatingTextManager.TextType.None, false, 1);
					gyro.ShowFloating(nStat.Value.ToString(), FloatingTextManager.TextType.Heal);
				}
				if (isGetStatDebuff && gyro != null)
				{
					SingletonMonoBehaviour<GameplayManager>.Instance.UpdateHealthFromServer(currentActorId, enemyIndex, nStat.Value, FloatingTextManager.TextType.None, false, 2);
					gyro.ShowFloating(nStat.Value.ToString(), FloatingTextManager.TextType.DamageIn);
				}
				if (isGetStatSet && gyro != null)
				{
					SingletonMonoBehaviour<GameplayManager>.Instance.UpdateHealthFromServer(currentActorId, enemyIndex, nStat.Value, FloatingTextManager.TextType.None, false, 0);
					gyro.ShowFloating(nStat.Value.ToString(), FloatingTextManager.TextType.None);
				}
				SetGetStats();
			}
		}

        else if (packet.obj is N_Enemy)
        {
            // Sets the enemy's base HP. In gauntlet mode the enemy index also ends the current
            // wave.
            N_Enemy nEnemy = (N_Enemy)packet.obj;
            SingletonMonoBehaviour<GameplayManager>.Instance.SetEnemyHp(nEnemy.BaseHP);

            if (SingletonMonoBehaviour<GameplayManager>.Instance.battleType == Enums.BATTLE_TYPE.GAUNTLET_MODE)
            {
                SingletonMonoBehaviour<GameplayManager>.Instance.DoWaveEnd(nEnemy.Index);
            }
        }
    }

    /// <summary>
    /// Records the actor and skill so the later N_SkillResult can be replayed, then sends the cast
    /// command for the current battle type. Shadow battles send no stage id.
    /// </summary>
    public void OnGameplaySkill(int actorIndex, string skillId, Enums.SKILL_COMMAND sc)
    {
        currentActorId = actorIndex;
        currentPSkill = X_Client.Instance.DatabaseManager.GetPSkillByID(skillId);

        switch (SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
        {
            case Enums.BATTLE_TYPE.NORMAL_MODE:
                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.CASTING_SKILL, currStageId, actorIndex, skillId, sc, Enums.STAT_MODIFIER.NONE, string.Empty);
                break;

            case Enums.BATTLE_TYPE.GAUNTLET_MODE:
                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.CASTING_SKILL, currStageId, actorIndex, skillId, sc, Enums.STAT_MODIFIER.NONE, string.Empty);
                break;

            case Enums.BATTLE_TYPE.SHADOW_BATTLE:
                X_Client.Instance.CommandManager.DoShadowBattle(Enums.BATTLE_COMMAND.CASTING_SKILL, actorIndex, skillId, sc, Enums.STAT_MODIFIER.NONE, string.Empty);
                break;

            default:

                break;
        }
    }

    /// <summary>
    /// Forwards collisions and plain skill casts to the server only while gameplay is running.
    /// Skill casts also record the actor. END and other commands send nothing.
    /// </summary>
    private void OnGameplayAction(Enums.BATTLE_COMMAND battleCommand, int actorIndex)
    {
        if (!SingletonMonoBehaviour<GameplayManager>.Instance.IsGameplay())
        {
            return;
        }

        switch (battleCommand)
        {
            case Enums.BATTLE_COMMAND.COLLIDING_GYRO:
                switch (SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
                {
                    case Enums.BATTLE_TYPE.NORMAL_MODE:
                        X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.COLLIDING_GYRO, string.Empty, actorIndex, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                        break;

                    case Enums.BATTLE_TYPE.GAUNTLET_MODE:
                        X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.COLLIDING_GYRO, string.Empty, actorIndex, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                        break;

                    case Enums.BATTLE_TYPE.SHADOW_BATTLE:
                        X_Client.Instance.CommandManager.DoShadowBattle(Enums.BATTLE_COMMAND.COLLIDING_GYRO, actorIndex, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                        break;

                    default:

                        break;
                }

                break;
            case Enums.BATTLE_COMMAND.COLLIDING_OBSTACLE:
                switch (SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
                {
                    case Enums.BATTLE_TYPE.NORMAL_MODE:
                        X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.COLLIDING_OBSTACLE, string.Empty, actorIndex, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                        break;

                    case Enums.BATTLE_TYPE.GAUNTLET_MODE:
                        X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.COLLIDING_OBSTACLE, string.Empty, actorIndex, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                        break;

                    case Enums.BATTLE_TYPE.SHADOW_BATTLE:
                        X_Client.Instance.CommandManager.DoShadowBattle(Enums.BATTLE_COMMAND.COLLIDING_OBSTACLE, actorIndex, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                        break;

                    default:

                        break;
                }
                break;
            case Enums.BATTLE_COMMAND.CASTING_SKILL:
                switch (SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
                {
                    case Enums.BATTLE_TYPE.NORMAL_MODE:
                        X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.CASTING_SKILL, string.Empty, actorIndex, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                        currentActorId = actorIndex;
                        break;

                    case Enums.BATTLE_TYPE.GAUNTLET_MODE:
                        X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.CASTING_SKILL, string.Empty, actorIndex, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                        currentActorId = actorIndex;
                        break;

                    case Enums.BATTLE_TYPE.SHADOW_BATTLE:
                        X_Client.Instance.CommandManager.DoShadowBattle(Enums.BATTLE_COMMAND.CASTING_SKILL, actorIndex, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
                        currentActorId = actorIndex;
                        break;

                    default:

                        break;
                }
                break;

            case Enums.BATTLE_COMMAND.END:
                break;

            default:
                break;
        }
    }
    #endregion

    #region Shadow Fight
    /// <summary>
    /// Shadow-battle replies use separate if statements, so one packet can hit several branches.
    /// For example, a successful _msg 11 reply carrying N_Stat is handled both as item use and as a
    /// stat with the flags from UsePotion. The battle result (_msg 2) is checked outside the
    /// success block.
    /// </summary>
    private void ProcessShadowFight(N_Packet packet)
    {
        if (packet.status == 1)
        {
            if (packet.obj is N_Enemy)
            {
                N_Enemy nEnemy = (N_Enemy)packet.obj;
                SingletonMonoBehaviour<GameplayManager>.Instance.SetEnemyHp(nEnemy.BaseHP);
            }

            // Sub-codes 101 to 104 carry rewards, player information, the leaderboard and user
            // data. Rewards are applied and the shadow-battle view switched only while the header
            // is active.
            if (packet._msg == 101)
            {
                N_ShadowBattleRewards rewards = (N_ShadowBattleRewards)packet.obj;
                if (SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().gameObject.activeInHierarchy)
                {
                    SingletonMonoBehaviour<UIManager>.Instance.GetShadowBattleUI().SetReward(rewards);
                }
            }

            if (packet._msg == 102 && packet.obj is N_ShadowBattleInformation)
            {
                N_ShadowBattleInformation information = (N_ShadowBattleInformation)packet.obj;
                UserDataManager.Instance.SetRating(information.Rating);
                SingletonMonoBehaviour<UIManager>.Instance.GetShadowBattleUI().SetPlayer(information);
                SingletonMonoBehaviour<UIManager>.Instance.GetLeaderboard().SetRankPlayer();
            }

            if (packet._msg == 103)
            {
                N_ShadowBattleInformations nInformations = (N_ShadowBattleInformations)packet.obj;
                SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.LeaderBoard, true);
                SingletonMonoBehaviour<UIManager>.Instance.GetLeaderboard().SetData(nInformations);
                SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            }

            if (packet._msg == 104)
            {
                N_ShadowBattleUserData nUserData = (N_ShadowBattleUserData)packet.obj;
                if (SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().gameObject.activeInHierarchy)
                {
                    SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.ShadowBattleMode, true);
                    SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
                }
                SingletonMonoBehaviour<UIManager>.Instance.GetShadowBattleUI().SetData(nUserData);
            }

            // The first _msg 105 reply after opening seeds the free count from the server, and
            // each reply while the header is active uses one. For example with 5 free refreshes
            // the counter goes 4, 3, 2, 1, 0. The sixth reply drops it to −1, and from then on the
            // refresh cost is taken from Bit whenever the price is above 0.
            if (packet._msg == 105)
            {
                N_ShadowBattleUserData nUserData = (N_ShadowBattleUserData)packet.obj;
                if (!isShadowFightOpened)
                {
                    ShadowFightFreeCount = nUserData.FreeCount;
                    isShadowFightOpened = true;
                }
                if (SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().gameObject.activeInHierarchy)
                {
                    ShadowFightFreeCount--;

                    if (ShadowFightFreeCount <= -1 && nUserData.RefreshPrice > 0)
                    {
                        UserDataManager.SubstractBit(SingletonMonoBehaviour<UIManager>.Instance.GetShadowBattleUI().GetCost());
                    }

                    SingletonMonoBehaviour<UIManager>.Instance.GetShadowBattleUI().SetData(nUserData);
                    SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetData();
                }
            }

            // Shadow battle start: no stage id, a fixed duration of 60, no rewards, and enemies
            // taken from the shadow-battle UI. The callbacks and music are set as for a normal
            // stage entry.
            if (packet._msg == 6)
            {
                currStageId = string.Empty;
                SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetData();

                SingletonMonoBehaviour<GameplayManager>.Instance.EnterStage(string.Empty, 60, null, SingletonMonoBehaviour<UIManager>.Instance.GetShadowBattleUI().enemyIds, SingletonMonoBehaviour<UIManager>.Instance.HideLoading, OnGameplayAction);
                SingletonMonoBehaviour<GameplayManager>.Instance.SetOnGameplaySkill(new System.Action<int, string, Enums.SKILL_COMMAND>(OnGameplaySkill));
                SingletonMonoBehaviour<AudioManager>.Instance.SetBGMBattle(SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().selectedState);
                SingletonMonoBehaviour<UIManager>.Instance.GetShadowBattleUI().gameObject.SetActive(false);
            }


            if (packet._msg == 11)
            {
                if (packet.status == 1)
                {

                    if (lastItemUsedId != null && lastItemUsedId != string.Empty)
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().SubstractItem(lastItemUsedId, 1);
                    }
                    N_Stat nStat = (N_Stat)packet.obj;
                    if (nStat.StatModifier == Enums.STAT_MODIFIER.HP)
                    {
                        SingletonMonoBehaviour<GameplayManager>.Instance.GetSkillManager().gyros[0].ShowFloating(nStat.Value.ToString(), FloatingTextManager.TextType.Heal);
                    }
                    else if (nStat.StatModifier == Enums.STAT_MODIFIER.ARMOR)
                    {
                        SingletonMonoBehaviour<GameplayManager>.Instance.GetSkillManager().gyros[0].ShowFloating("[ARMOR+]", FloatingTextManager.TextType.ArmorUp);
                    }
                }
                else if (packet.status == 0)
                {
                    if (packet.msg != null && !packet.msg.Equals(string.Empty))
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                    }
                    else
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, 
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_use_item_battle_failed), 
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                    }
                }

            }

            // Charge power, collisions, cooldowns and skill results are handled the same way as in
            // ProcessBattleStage.
            if (packet.obj is N_BattleStage)
            {
                if (packet.status == 1)
                {
                    N_BattleStage nBS = (N_BattleStage)packet.obj;
                    int indexActor = nBS.IndexActor;
                    int indexTarget = nBS.IndexTarget;
                    int chargePower = nBS.ChargePower;

                    SingletonMonoBehaviour<GameplayManager>.Instance.UpdateChargePowerFromServer(indexActor, indexTarget, chargePower);
                }
            }

            if (packet.obj is N_BattleStages)
            {
                if (packet.status == 1)
                {

                    N_BattleStages nBS = (N_BattleStages)packet.obj;
                    SingletonMonoBehaviour<GameplayManager>.Instance.SetGyroDataFromCollideGyro(nBS);
                }
            }

            if (packet.obj is N_SkillCooldown)
            {
                if (packet.status == 1)
                {
                    N_SkillCooldown nSkillCooldown = (N_SkillCooldown)packet.obj;
                    if (nSkillCooldown.status == 1)
                    {
                        SingletonMonoBehaviour<GameplayManager>.Instance.SkillReady(nSkillCooldown);
                    }
                }
            }

            if (packet.obj is N_SkillResult)
            {
                if (packet.status == 1)
                {
                    N_SkillResult nSkillResult = (N_SkillResult)packet.obj;

                    if (nSkillResult.stats != null)
                    {
                        if (currentPSkill.skillDetails != null)
                        {
                            for (int i = 0; i < nSkillResult.stats.Length; i++)
                            {
                                if (nSkillResult.stats[i] != null)
                                {
                                    N_Stat nStat = nSkillResult.stats[i];
                                    StartCoroutine(SingletonMonoBehaviour<GameplayManager>.Instance.GetSkillManager().CastSkillStatsModifier(currentPSkill, nStat.Value, nStat.StatModifier, nStat.Duration, nStat.SkillDetailID, currentActorId, nStat.IndexTarget, currentPSkill.skillDetails[i].delay));
                                }
                            }
                        }
                    }


                    if (nSkillResult.effects != null)
                    {
                        for (int i = 0; i < nSkillResult.effects.Length; i++)
                        {
                            if (nSkillResult.effects[i] != null)
                            {
                                N_Effect nEffect = nSkillResult.effects[i];
                                StartCoroutine(SingletonMonoBehaviour<GameplayManager>.Instance.GetSkillManager().CastSkillEffectModifier(currentPSkill, nEffect.Value, nEffect.EffectModifier, nEffect.Duration, nEffect.SkillDetailID, nEffect.IsLerp, nEffect.SummonID, nEffect.SummonType, nEffect.TriggeredBy, nEffect.EndedBy, nEffect.IgnoreCollision, nEffect.Alpha, nEffect.Interval, nEffect.Distance, nEffect.Total, nEffect.LerpDuration, nEffect.Operator, nEffect.DirectionHorizontal, nEffect.DirectionVertical, currentActorId, nEffect.IndexTarget, currentPSkill.skillDetails[i].delay));
                            }

                        }
                    }
                }
                else if (packet.status == 0)
                {
                    if (packet.msg != null && !packet.msg.Equals(string.Empty))
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, packet.msg,
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                    }
                    else
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, 
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_use_skill_battle_failed), 
                            X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay));
                    }
                }
            }

            if (packet.obj is N_Stat)
            {
                if (packet.status == 1)
                {
                    N_Stat nStat = (N_Stat)packet.obj;

                    // Same as the stage N_Stat branch, except the enemy index passed is always 1.
                    Gyro gyro = SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(nStat.IndexTarget);

                    if (isGetStatBuff && gyro != null)
                    {
                        SingletonMonoBehaviour<GameplayManager>.Instance.UpdateHealthFromServer(currentActorId, 1, nStat.Value, FloatingTextManager.TextType.None, false, 1);
                        gyro.ShowFloating(nStat.Value.ToString(), FloatingTextManager.TextType.Heal);
                    }
                    if (isGetStatDebuff && gyro != null)
                    {
                        SingletonMonoBehaviour<GameplayManager>.Instance.UpdateHealthFromServer(currentActorId, 1, nStat.Value, FloatingTextManager.TextType.None, false, 2);
                        gyro.ShowFloating(nStat.Value.ToString(), FloatingTextManager.TextType.DamageIn);
                    }
                    if (isGetStatSet && gyro != null)
                    {
                        SingletonMonoBehaviour<GameplayManager>.Instance.UpdateHealthFromServer(currentActorId, 1, nStat.Value, FloatingTextManager.TextType.None, false, 0);
                        gyro.ShowFloating(nStat.Value.ToString(), FloatingTextManager.TextType.None);
                    }
                    SetGetStats();
                }
            }
        }

        // Battle results: a win also adds the first reward item's quantity as battle tokens, and a
        // loss requests a rewarded-ads offer after the tutorial.
        if (packet._msg == 2)
        {
            if (packet.status == 1)
            {
                SingletonMonoBehaviour<GameplayManager>.Instance.SetStateGameplay(false);
                N_BattleResult result = (N_BattleResult)packet.obj;

                SingletonMonoBehaviour<GameplayManager>.Instance.SetFinalData(result.Information.DamageDealt, result.Information.DamageTaken, result.Information.BattleTime, result.Information.HealthLeft);
                SingletonMonoBehaviour<GameplayManager>.Instance.UpdateRewardWinPopUp(result.Items);
                SingletonMonoBehaviour<GameplayManager>.Instance.ResetFacedGyro();

                SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.EnableAllButton();

                if (result.Result == 1)
                {
                    if (currStageId != null)
                    {
                        Analytic.Instance.SendPlayerGyroStage(AnalyticType.stage_win, currStageId);
                    }
                    SingletonMonoBehaviour<GameplayManager>.Instance.Win();
                    UserDataManager.Instance.UnlockStage(currStageId);
                    if (result.Items != null && result.Items[0] != null)
                    {
                        UserDataManager.AddBattleToken(result.Items[0].Quantity);
                    }
                }
                else if (result.Result == 0)
                {
                    if (currStageId != null)
                    {
                        Analytic.Instance.SendPlayerGyroStage(AnalyticType.stage_lose, currStageId);
                    }
                    SingletonMonoBehaviour<GameplayManager>.Instance.Lose();
                    if (UserDataManager.TutorialPhase >= 8)
                    {
                        SendRewardedAdsRequest();
                    }
                }
            }
        }
        else if (packet.status == 0)
        {

        }
    }
    #endregion

    #region Change Gyro Process
    /// <summary>
    /// Stores the new potion set, refreshes the potion UI and hides loading. Other payloads are
    /// ignored.
    /// </summary>
    private void ProcessChangeItemEquipped(N_Packet packet)
    {
        if (packet.obj is P_ChangeItemEquipped[])
        {
            P_ChangeItemEquipped[] nItemEquip = (P_ChangeItemEquipped[])packet.obj;
            UserDataManager.SetEquippedPotionPChangeItemEquipped(nItemEquip);
            SingletonMonoBehaviour<UIManager>.Instance.UpdatePotionEquippedOnUI();
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
        }
    }

    /// <summary>
    /// Equips the gyro named in the reply, refreshes the UI and reports success to the ChangeGyro
    /// handler without clearing it.
    /// </summary>
    private void ProcessChangeGyroEquipped(N_Packet packet)
    {
        if (packet.obj is P_ChangeGyroEquipped)
        {
            P_ChangeGyroEquipped nGyroEquip = (P_ChangeGyroEquipped)packet.obj;
            UserDataManager.SetEquippedGyro(DataViewManager.Instance.GetGyroByID(nGyroEquip.newGyro));
            SingletonMonoBehaviour<UIManager>.Instance.UpdateGyroEquippedOnUI();

            if (onGyroChanged != null)
            {
                onGyroChanged(true);
            }
        }
    }
    #endregion

    #region connection
    /// <summary>
    /// Forgets the stored credentials and opens the platform login before dropping the connection.
    /// </summary>
    public void BackToLogin()
    {
        UserDataManager.ClearCredential();
        ShowLogin();
        X_Client.Instance.Disconnect();
    }

    /// <summary>
    /// A failed login carries text, optionally "CODE|detail"; only the part before the pipe is
    /// compared. UPDATE_CLIENT needs the pipe form, because the detail is read from the second
    /// part. INVALID_TOKEN returns to login at once, and any other text shows a warning that
    /// returns to login on OK. On success the user is stored and PostLogin requested when needed.
    /// </summary>
    private void OnLoginCompleted(NetworkEnum.LOGIN_RESULT result, object obj)
    {
        if (result == NetworkEnum.LOGIN_RESULT.FAILED)
        {
            string s = (string)obj;
            string[] sp = null;

            if (s.Contains("|"))
            {
                sp = s.Split('|');
                if (sp.Length == 2)
                {
                    s = sp[0];
                }
            }

            if (s == Enums.LOGIN_ERROR.UPDATE_CLIENT.ToString())
            {
                SingletonMonoBehaviour<UIManager>.Instance.ShowUpdatePopup(X_Client.Instance.GetVersion().ToString(), sp[1]);
            }
            else if (s == Enums.LOGIN_ERROR.INVALID_TOKEN.ToString())
            {
                BackToLogin();
            }
            else
            {
                SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
                    X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_warning),
                    s,
                    X_Client.Instance.DatabaseManager.uis.GetContentByName(Enums.UI_STRING.lbl_okay),
                    string.Empty, BackToLogin);
            }
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.setConnectingTitleScreen();
            P_User user = (P_User)obj;
            // Users still in the tutorial start with full energy locally.
            if (user.TutorialStep < 8)
            {
                user.Energy = 100;
            }
            UserDataManager.UpdateUser(user);


            // PostLogin is requested when the server reports a new connection or none was sent yet
            // this session. Users with no nickname or with PendingAction 1 are checked for the
            // tutorial right away.
            if (user.IsNewConnection || !hasCalledPostLogin)
            {
                X_Client.Instance.PostLogin();
                hasCalledPostLogin = true;

                if (string.IsNullOrEmpty(user.Nickname))
                {
                    CheckIfTutorial();
                }

                if (UserDataManager.Instance.GetPuser().PendingAction == 1)
                {
                    CheckIfTutorial();
                }
            }
        }
    }

    /// <summary>
    /// A successful connection sends the login with the stored credentials, device data, version
    /// and stored notification id. It also closes an open shadow-battle view and reseeds the
    /// free-refresh count on the next refresh. A failure counts a retry and reconnects, and RETRY
    /// asks X_Client to retry with loading shown. RESUME does nothing.
    /// </summary>
    private void OnConnectionCompleted(NetworkEnum.CONNECTION_RESULT result)
    {
        SLogger.E("<color=red>Connection Result : " + result.ToString() + "</color>");
        if (result == NetworkEnum.CONNECTION_RESULT.SUCCESS)
        {
            N_Login nLogin = new N_Login();
            nLogin.token = X_Client.Instance.token;
            nLogin.uniqueId = X_Client.Instance.uniqueId;
            nLogin.deviceId = X_Client.Instance.DEVICE_ID;
            nLogin.deviceName = X_Client.Instance.DEVICE_NAME;
            nLogin.deviceOS = X_Client.Instance.DEVICE_OS;
            nLogin.VERSION = X_Client.Instance.GetVersion();

            if (!string.IsNullOrEmpty(PlayerPrefs.GetString(keyOneSignal)))
            {
                nLogin.GCM_ID = PlayerPrefs.GetString(keyOneSignal);
            }

            X_Client.Instance.CommandManager.Login(nLogin);
            SingletonMonoBehaviour<UIManager>.Instance.setAuthenticatingTitleScreen();

            if (SingletonMonoBehaviour<UIManager>.Instance.GetShadowBattleUI().gameObject.activeInHierarchy)
            {
                SingletonMonoBehaviour<UIManager>.Instance.GetShadowBattleUI().BackFromError();
            }
            isShadowFightOpened = false;
        }
        else if (result == NetworkEnum.CONNECTION_RESULT.FAILED)
        {
            retryCount++;
            RestartGame();
        }
        else if (result == NetworkEnum.CONNECTION_RESULT.RESUME)
        {
        }
        else if (result == NetworkEnum.CONNECTION_RESULT.RETRY)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
            X_Client.Instance.FailedReconnection();
            X_Client.Instance.Retry();
            SingletonMonoBehaviour<UIManager>.Instance.setRetryingTitleScreen();
        }
    }

    /// <summary>
    /// Coroutine that waits one fixed frame after hiding the 3D view. It then clears the local
    /// state, credentials and session data, waits another fixed frame and opens the login screen.
    /// </summary>
    public IEnumerator Logout()
    {
        SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetGyroboAI().SetActiveDeactiveGyrobo(false);
        yield return new WaitForFixedUpdate();
        itemDefault = null;
        isDailyRewardWait = false;
        isRechargeEnergy = false;
        StopCoroutine("StartTimerEnergy");
        minute = string.Empty;
        second = string.Empty;
        lastItemUsedId = string.Empty;
        isRechargeEnergy = false;
        UserDataManager.ClearCredential();
        ClearData();

        yield return new WaitForFixedUpdate();
        ShowLogin();
    }


    /// <summary>
    /// Resets the session so the next login runs tutorial checks, post-login and the initial sync
    /// from scratch. It drops the pending handlers, resets the tutorial submit state and logs out
    /// the user data.
    /// </summary>
    public void ClearData()
    {
        isTutorial = false;
        postLogined = false;
        onRefreshShopFinish = null;
        onRefreshIAPFinish = null;
        onGyroChanged = null;
        onClaimed = null;
        onOpenedSlot = null;
        onUsedItem = null;
        onBoughtItemWithBit = null;
        onSyncSocialFinished = null;
        hasCalledPostLogin = false;

        if (tutorialManager != null)
        {
            tutorialManager.SetBtnSubmitPressed(false);
            tutorialManager.counter = 0;
        }
        UserDataManager.LogOut();
    }

    /// <summary>
    /// Reconnects through RetryConnection; the scene is not reloaded.
    /// </summary>
    public void RestartGame()
    {
        RetryConnection();
    }

    private void QuitGame()
    {
        Application.Quit();
    }
    #endregion

    /// <summary>
    /// Shows p out of 100 on the title screen and forwards it to the Init callback. Nothing happens
    /// before Init has stored a callback.
    /// </summary>
    private void InitProgress(int p)
    {
        if (onInitProgress != null)
        {
            SingletonMonoBehaviour<UIManager>.Instance.titleScreen.SetBottomLabel("Loading Resources (" + p + " / 100)");
            onInitProgress(p);
        }
            
    }

}
