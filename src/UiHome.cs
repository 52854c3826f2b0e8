/*
 * Runs the home screen: it shows the equipped top's name and 3D preview, animates the menu buttons
 * in, sets the shop, activity and other badges, and sends each button tap to the matching
 * UIManager or GameManager call. Start builds the looping glow tweens, reads the shop badge
 * counters and wires the mailbox button once. Menu handlers that open another screen call Hide
 * afterwards, which gives the device back button to the header's back handler. The shop path is
 * asynchronous: ShowShopMenu turns on the loading overlay, and OnShopRefreshed either opens the
 * shop or only turns the overlay off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PRIRONOR.ThirdParty;
using UnityEngine.Events;

/// <summary>
/// UiHome
/// </summary>
public class UiHome : MonoBehaviour
{
    #region Inspector Parameter
    /// <summary>
    /// Names the three kinds of red-dot badge the home screen can show.
    /// </summary>
    public enum ReddotState
    {
        WORKSHOPREDDOT,
        ACTIVITYREDDOT,
        ACHIEVEMENTREDDOT
    }

    /// <summary>
    /// Filled with the equipped top's name in upper case, 0.1 seconds after SetData starts the
    /// coroutine.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI lblGyroName;

    /// <summary>
    /// btnGoogleAchievement
    /// </summary>
    [SerializeField]
    private GameObject btnGoogleAchievement;

    /// <summary>
    /// button container
    /// </summary>
    [SerializeField]
    private RectTransform containerBottomButton;

    /// <summary>
    /// animated buttons
    /// </summary>
    [SerializeField]
    private RectTransform[] buttonAnimate;

    /// <summary>
    /// Start reads indices 0 to 5, so the array needs at least six entries or it throws
    /// IndexOutOfRangeException.
    /// </summary>
    [SerializeField]
    private RectTransform[] glowButton;

    /// <summary>
    /// bottom button
    /// </summary>
    [SerializeField]
    private Button[] bottomButton;

    /// <summary>
    /// reward box
    /// </summary>
    [SerializeField]
    private Transform rewardBox;
    private P_Item itemReward;
    /// <summary>
    /// item icon image
    /// </summary>
    [SerializeField]
    private Image rewardIcon;

    /// <summary>
    /// item name label
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI rewardItemName;
    #endregion

    #region Member Variable
    /// <summary>
    /// Badge objects; LogOut hides all of them, and Start and ShowDailyMenu change only the shop
    /// and activity ones.
    /// </summary>
    public GameObject notificationSocial;
    public GameObject notificationWorkshop;
    public GameObject notificationGyropedia;
    public GameObject notificationShop;
    public GameObject notificationActivity;
    public GameObject notificationInbox;
    public GameObject notificationAchievement;

    public Button btnMailbox;
    #endregion

    /// <summary>
    /// Initialised at the start of Start, before any glow tween or badge is set.
    /// </summary>
    [SerializeField]
    private CPMenu cpMenu;
    /// <summary>
    /// PlayerPrefs keys for the shop badge counters, built in Start.
    /// </summary>
    private string savedShopRecommend;
    private string savedShopElite;
    private int intOpenedShopRecommend;
    private int intOpenedShopElite;
    /// <summary>
    /// True while buttonAnimate[0] is slid to its open position; Show resets it to false.
    /// </summary>
    private bool isMenuButtonOpened;
    private int messages;

    /// <summary>
    /// Shows an interstitial ad through the third-party wrapper, with no analytics or sound.
    /// </summary>
    public void TestAds()
    {
        ThirdParty.Instance.ShowInterstitialAds();
    }

    private void Start()
    {
        // The first five glows pulse between alpha 0 and 1 forever, each half-cycle taking 1.5
        // seconds.
        cpMenu.Init();
        // Create glow effect
        for (int i = 0; i < 5; i++)
        {
            LeanTween.alpha(glowButton[i], 1f, 1.5f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0,0,0)).setRepeat(-1).setLoopPingPong();
        }
        // The sixth glow starts at alpha 0.5 instead of 0, so it pulses between 0.5 and 1 and
        // never fades out fully.
        LeanTween.alpha(glowButton[5], 1f, 1.5f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0.5f, 0.5f, 0.5f)).setRepeat(-1).setLoopPingPong();

        // The key joins the shop constant with the string form of DateTime.Now; a key that was
        // never saved reads as 0, which turns the badge off.
        savedShopRecommend = NotificationManager.SHOP_RECOMMEND + "" + DateTime.Now;
        intOpenedShopRecommend = PlayerPrefs.GetInt(savedShopRecommend, 0);

        savedShopElite = NotificationManager.SHOP_ELITE + "" + DateTime.Now;
        intOpenedShopElite = PlayerPrefs.GetInt(savedShopElite, 0);

        // During the tutorial the shop badges are left as they are.
        if(!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            if(intOpenedShopElite >= 1)
            {
                notificationShop.SetActive(true);
                SingletonMonoBehaviour<UIManager>.Instance.GetShop().notificationElite.SetActive(true);
            }
            else if(intOpenedShopElite <= 0)
            {
                notificationShop.SetActive(false);
                SingletonMonoBehaviour<UIManager>.Instance.GetShop().notificationElite.SetActive(false);
            }

            // This block runs after the elite block, so it sets the final state of
            // notificationShop: the shop button badge stays on while either counter is 1 or more.
            if(intOpenedShopRecommend >= 1)
            {
                notificationShop.SetActive(true);
                SingletonMonoBehaviour<UIManager>.Instance.GetShop().notificationRecommend.SetActive(true);
            }
            else if(intOpenedShopRecommend <= 0)
            {
                notificationShop.SetActive(intOpenedShopElite >= 1);
                SingletonMonoBehaviour<UIManager>.Instance.GetShop().notificationRecommend.SetActive(false);
            }
        }
        // Added once in Start; a second AddListener on the same button would open the mailbox
        // twice per tap.
        btnMailbox.onClick.AddListener(SingletonMonoBehaviour<UIManager>.Instance.ShowMailbox);
    }

    /// <summary>
    /// Hides every home badge, with no check of the counters behind them.
    /// </summary>
    public void LogOut()
    {
        notificationSocial.SetActive(false);
        notificationWorkshop.SetActive(false);
        notificationGyropedia.SetActive(false);
        notificationShop.SetActive(false);
        notificationActivity.SetActive(false);
        notificationInbox.SetActive(false);
        notificationAchievement.SetActive(false);
    }
    /// <summary>
    /// Shows the reward box with the item's sprite and a "Get &lt;name&gt;" label when the id
    /// resolves to an item, and hides the box when it resolves to null.
    /// </summary>
    public void SetReward(string idItem)
    {
        P_Item item = DataViewManager.Instance.GetItemByID(idItem);
        if(item != null)
        {
            rewardIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(item.id);
            rewardItemName.text = "Get " + item.name;
            rewardBox.gameObject.SetActive(true);
        }
        else
        {
            rewardBox.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// GetContainerBottomButton
    /// </summary>
    /// <returns></returns>
    public RectTransform GetContainerBottomButton()
    {
        return containerBottomButton;
    }

    /// <summary>
    /// GetButton
    /// </summary>
    /// <param name="button"></param>
    /// <returns></returns>
    public GameObject GetButton(int button)
    {
        // Throws IndexOutOfRangeException when the index is outside bottomButton.
        return bottomButton[button].gameObject;
    }

    /// <summary>
    /// SetData
    /// </summary>
    public void SetData()
    {
        DataManager dataManager = SingletonMonoBehaviour<DataManager>.Instance;

        // StartCoroutine fails on an inactive object, so the name and preview update only while
        // the home screen is active in the hierarchy.
        if (UserDataManager.GyroEquipped != null && gameObject.activeInHierarchy)
        {
            StartCoroutine(SetNameGyro());
            StartCoroutine(SingletonMonoBehaviour<UIManager>.Instance.DisplayGyroPreview(UserDataManager.GyroEquipped.id, 0, 0, null));
        }
    }

    /// <summary>
    /// SetNameGyro
    /// </summary>
    /// <returns></returns>
    private IEnumerator SetNameGyro()
    {
        // The name is read again after the 0.1 second wait, so it shows whatever top is equipped
        // at that moment.
        yield return new WaitForSeconds(0.1f);
        lblGyroName.text = UserDataManager.GyroEquipped.name.ToUpper();
    }

    /// <summary>
    /// show battle menu
    /// </summary>
    public void ShowBattleMenu()
    {
        Analytic.Instance.SendTapMenu(MenuAnalyticType.battle);
        SingletonMonoBehaviour<UIManager>.Instance.ShowBattleMenu();
        
        Hide();
    }

    public void ClickFacebookPage()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        Analytic.Instance.SendTapMenu(MenuAnalyticType.fb_page);
        Application.OpenURL("https://www.facebook.com/ExamplePage/");
    }

    public void ClickContactUs()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        Analytic.Instance.SendTapMenu(MenuAnalyticType.contact_us);
        ThirdParty.Instance.SendEmail();
    }
    

    /// <summary>
    /// show manage gyro menu
    /// </summary>
    public void ShowManageGyroList()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ShowManageGyroList();
        Hide();
    }

    /// <summary>
    /// show workshop menu
    /// </summary>
    public void ShowWorkshopMenu()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ShowWorkshopMenu();
        Hide();
    }

    /// <summary>
    /// show shop menu
    /// </summary>
    public void ShowShopMenu()
    {
        // The overlay stays on until OnShopRefreshed runs. Both refreshes use the same callback,
        // so each one that completes turns the overlay off, and each success opens the shop again.
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        SingletonMonoBehaviour<GameManager>.Instance.RefreshShop(OnShopRefreshed);
        SingletonMonoBehaviour<GameManager>.Instance.RefreshIAP(OnShopRefreshed);
    }

    public void ShowDailyMenu()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ShowDailyMenu();
        notificationActivity.SetActive(false);
    }

    public void ShowLeaderBoard()
    {
        // Only requests the top-ten data and shows the loading overlay; the leaderboard opens
        // elsewhere once the data arrives.
        SingletonMonoBehaviour<GameManager>.Instance.ShadowBattleGetTopTen();
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
    }

    public void ShowSocialMenu()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ShowSocialMenu();
        Hide();
    }

    /// <summary>
    /// Callback for both shop refreshes. On success it makes the shop open on its Recommend tab and
    /// hides home; on failure it only clears the loading overlay.
    /// </summary>
    void OnShopRefreshed(bool isSuccess)
    {
        if (isSuccess)
        {
            SingletonMonoBehaviour<UIManager>.Instance.GetShop().stateShowed = UiShopMenu.ShopState.Recommend;
            SingletonMonoBehaviour<UIManager>.Instance.ShowShopMenu();
            Hide();
        }
        else
        {
        }
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
    }

    /// <summary>
    /// show achievement list
    /// </summary>
    public void ShowAchievment()
    {
        Analytic.Instance.SendTapMenu(MenuAnalyticType.achievement);
        SingletonMonoBehaviour<UIManager>.Instance.ShowAchievement();
        Hide();
    }
    
    /// <summary>
    /// show achievement list
    /// </summary>
    public void ShowGoogleAchievement()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        Analytic.Instance.SendTapMenu(MenuAnalyticType.google_ach);
        PlatformScript.Instance.OpenAchievement();
    }

    public void ShowChatPopUp()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        SingletonMonoBehaviour<UIManager>.Instance.ShowPopup(UIManager.Popup.SocialChat);
    }

    public void EvolveButton()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        // Starts evolving the top whose id the 3D view holds as its last id, not necessarily the
        // equipped one.
        SingletonMonoBehaviour<UIManager>.Instance.GetManageGyroList().EvolveOnHome(SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetGyroIdLast());
    }

    public void WatchAds()
    {
        RewardedAdsMenu menu = RewardedAdsMenu.home;
        Analytic.Instance.Send(AnalyticType.r_ads_start, menu);
        // The reward box object is passed along with the home placement so the rewarded-ad flow
        // can act on it.
        SingletonMonoBehaviour<GameManager>.Instance.StartRewardedAds(rewardBox.gameObject, menu);
    }

    /// <summary>
    /// Slides buttonAnimate[0] over 0.2 seconds between x 478 (closed) and x 290.765 (open), with y
    /// fixed, and flips the flag to match.
    /// </summary>
    public void ToggleMenuButton()
    {
        if(isMenuButtonOpened)
        {
            isMenuButtonOpened = false;
            LeanTween.move(buttonAnimate[0], new Vector3(478, -30.50998f, 0), 0.2f).setFrom(new Vector3(290.765f, -30.50998f, 0));
        }
        else
        {
            isMenuButtonOpened = true;
            LeanTween.move(buttonAnimate[0], new Vector3(290.765f, -30.50998f, 0), 0.2f).setFrom(new Vector3(478, -30.50998f, 0));
        }
    }

    /// <summary>
    /// Show
    /// </summary>
    public void Show()
    {
        // Puts buttonAnimate[0] back at its closed position if it was left open and resets the
        // flag, so the next toggle plays the opening slide.
        if (isMenuButtonOpened)
            buttonAnimate[0].anchoredPosition3D = new Vector3(478, -30.50998f, 0);
        isMenuButtonOpened = false;
        gameObject.SetActive(true);
        // Each button rises from y -37.215 to its row in 0.1 seconds. Buttons 2 and 4 then spread
        // to x -192.17 and x 190.9 after a 0.1 second delay. Buttons 1 and 3 wait 0.2 seconds, so
        // they pause for 0.1 seconds before spreading to x -400.1 and x 400.1.
        LeanTween.move(buttonAnimate[5], new Vector3(0, 36, 0), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, -37.21503f, 0));
        LeanTween.move(buttonAnimate[2], new Vector3(0, 28.49002f, 0), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, -37.21503f, 0));
        LeanTween.move(buttonAnimate[2], new Vector3(-192.17f, 28.49002f, 0), 0.1f).setDelay(0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, 28.49002f, 0));
        
        LeanTween.move(buttonAnimate[1], new Vector3(0, 28.49002f, 0), 0.1f).setFrom(new Vector3(0, -37.21503f, 0));
        LeanTween.move(buttonAnimate[1], new Vector3(-400.1f, 28.49002f, 0), 0.1f).setDelay(0.2f).setFrom(new Vector3(0, 28.49002f, 0));
        
        LeanTween.move(buttonAnimate[4], new Vector3(0, 28.49002f, 0), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, -37.21503f, 0));
        LeanTween.move(buttonAnimate[4], new Vector3(190.9f, 28.49002f, 0), 0.1f).setDelay(0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, 28.49002f, 0));
        
        LeanTween.move(buttonAnimate[3], new Vector3(0, 28.49002f, 0), 0.1f).setFrom(new Vector3(0, -37.21503f, 0));
        LeanTween.move(buttonAnimate[3], new Vector3(400.1f, 28.49002f, 0), 0.1f).setDelay(0.2f).setFrom(new Vector3(0, 28.49002f, 0));

        // The last two buttons slide in from the left over 0.2 seconds; indices up to 8 are read,
        // so buttonAnimate needs at least nine entries.
        LeanTween.move(buttonAnimate[7], new Vector3(70.36499f, 41.6f, 0), 0.2f).setFrom(new Vector3(-276, 41.6f, 0));
        LeanTween.move(buttonAnimate[8], new Vector3(164.31f, -0.7f, 0), 0.2f).setFrom(new Vector3(-175, -0.7f, 0));
    }

    /// <summary>
    /// Hide
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        // Home no longer handles the device back button once it is hidden, so back now goes
        // through the header's handler.
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
    }

    public void RotateGyro()
    {
        SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().RotateGyroContainer();
    }
}
