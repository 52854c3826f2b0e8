/*
 * Pairs the local player with a recorded opponent on one screen and plays a fake search before
 * revealing that opponent. SetData stores the server's opponent, rating stakes and refresh price.
 * If the screen is active, it runs a timed coroutine that cycles placeholder names and then calls
 * SetEnemy; if not, it calls SetEnemy at once. Show and SetPlayer fill the player's side from user
 * data. The stakes, refresh cost and enemyIds that SetData and SetEnemy produce are exposed
 * through getters and public fields. The shop, leaderboard, refresh and battle buttons hand their
 * work to GameManager.
 */
using System.Collections;
using Enums;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIShadowBattle : MonoBehaviour
{
    public string stageId = string.Empty;
    public bool isHaveOpponent;
    /// <summary>
    /// Filled only by SetReward through an as cast, so it is null when Collections is not this
    /// array type; LogOut clears it again.
    /// </summary>
    private N_ShadowBattleReward[] reward;

    private N_ShadowBattleUserData shadowBattleData;

    #region Player
    [Header("Player")]
    private N_ShadowBattleInformation playerInfo;
    [SerializeField] private Image playerAvater;
    [SerializeField] private Image playerGyro;
    [SerializeField] private TextMeshProUGUI playerName;
    [SerializeField] private TextMeshProUGUI playerGyroName;
    [SerializeField] private Image playerTierIcon;
    [SerializeField] private TextMeshProUGUI playerTierLabel;
    [SerializeField] private TextMeshProUGUI playerRankValue;
    #endregion

    #region Enemy
    [Header("Enemy")]
    [SerializeField] private GameObject enemyFrame;
    private N_ShadowBattleInformation enemyInfo;
    [SerializeField] private Image enemyAvater;
    [SerializeField] private Image enemyGyro;
    [SerializeField] private TextMeshProUGUI enemyName;
    [SerializeField] private TextMeshProUGUI enemyGyroName;
    [SerializeField] private Image enemyTierIcon;
    [SerializeField] private TextMeshProUGUI enemyTierLabel;
    [SerializeField] private TextMeshProUGUI enemyRankValue;
    /// <summary>
    /// SetData resets this to 1. A later SetAvatarEnemyId only shows if SetEnemy has not run yet,
    /// which holds during the search delay but not when the screen was inactive.
    /// </summary>
    private int avatarEnemyId;
    #endregion

    #region Search
    [Header("Search")]
    [SerializeField] private GameObject searchFrame;
    [SerializeField] private Image searchAvatar;
    [SerializeField] private Image searchGyro;
    [SerializeField] private TextMeshProUGUI searchName;
    [SerializeField] private TextMeshProUGUI serachGyroName;
    /// <summary>
    /// Zero while free refreshes remain; SetData sets it to RefreshPrice only when FreeCount is at
    /// most zero and the price is positive.
    /// </summary>
    private int cost;
    [SerializeField] private Sprite[] avatarSprites;
    [SerializeField] private Sprite[] gyroSprites;
    [SerializeField] private string[] randomString;
    [SerializeField] private string[] randomStringGyro;
    /// <summary>
    /// Whole seconds of fake search. The int overload of Random.Range excludes its upper bound, so
    /// the value is 1 to 4.
    /// </summary>
    private int second;
    #endregion

    [SerializeField] private TextMeshProUGUI refreshPrice;
    [SerializeField] private GameObject battleButtonOn;
    [SerializeField] private GameObject battleButtonOff;

    [SerializeField] private GameObject gyrobo;
    [SerializeField] private GameObject vsLabel;
    [SerializeField] private GameObject labelWait;
    [SerializeField] private TextMeshProUGUI labelRatingGet;
    [SerializeField] private TextMeshProUGUI labelRatingDetuct;

    [SerializeField] private GameObject fxBack;
    [SerializeField] private GameObject fxFront;
    [SerializeField] private RectTransform circle;

    private int hpEnemy;
    public int GetRatingPlayer()
    {
        return ratingPlayer;
    }
    private int ratingPlayer;
    private int ratingWillGet;
    private int ratingWillDetuct;

    public int GetCost()
    {
        return cost;
    }

    public int GetEnemyHp()
    {
        return hpEnemy;
    }

    public void SetAvatarEnemyId(int id)
    {
        avatarEnemyId = id;
    }

    /// <summary>
    /// True returns the rating gained on a win, false the rating deducted on a loss; both are set
    /// in SetData.
    /// </summary>
    public int rattingGet(bool isGet)
    {
        if(isGet)
        {
            return ratingWillGet;
        }
        else
        {
            return ratingWillDetuct;
        }
    }

    public int duration;
    public N_Item[] rewards;
    public string[] enemyIds;
    public P_StageMultipliers stageMultipliers;

    public N_ShadowBattleReward[] GetRewards()
    {
        return reward;
    }

    /// <summary>
    /// The looping tweens start once and keep running because setRepeat(-1) repeats indefinitely.
    /// The gyrobo bobs 8 units down and back, the two sprite flipbooks run at 8 and 20 frames per
    /// second, and the circle turns once every 5 seconds.
    /// </summary>
    void Start()
    {
        isHaveOpponent = false;
        Vector3 originPos = gyrobo.transform.localPosition;
        LeanTween.moveLocal(gyrobo, new Vector3(originPos.x, originPos.y - 8f, originPos.z), 1f).setEase(LeanTweenType.pingPong).setFrom(new Vector3(originPos.x, originPos.y, originPos.z)).setRepeat(-1).setLoopPingPong();
        LeanTween.play(searchAvatar.GetComponent<RectTransform>(), avatarSprites).setFrameRate(8f).setEase(LeanTweenType.easeInQuad).setRepeat(-1);
        LeanTween.play(searchGyro.GetComponent<RectTransform>(), gyroSprites).setFrameRate(20f).setEase(LeanTweenType.easeInQuad).setRepeat(-1);
        LeanTween.rotateAround(circle, new Vector3(0f, 0f, 1f), 359, 5f).setRepeat(-1);
    }

    public void BackToPvpMode()
    {
        Hide();
        UIManager.Instance.HideEquipGyroOnHeader();
        AudioManager.Instance.PlaySFX(SFX.back_button);
        UIManager.Instance.SetState(UIManager.ViewState.PVP, true);
    }

    /// <summary>
    /// Rating and tier are refreshed only once SetPlayer has stored playerInfo. Otherwise
    /// ratingPlayer keeps its last value, 0 on a first show, and that value still goes to the
    /// win/lose popup as the old rating.
    /// </summary>
    public void Show()
    {
        fxBack.SetActive(false);
        fxFront.SetActive(false);

        this.gameObject.SetActive(true);
        GameplayManager.Instance.battleType = Enums.BATTLE_TYPE.SHADOW_BATTLE;
        string avatarIconName = UIManager.Instance.GetAvatarIconName(UserDataManager.AvatarId);
        playerAvater.sprite = ResourceManager.Instance.GetSprite(avatarIconName);
        playerName.text = UserDataManager.Nickname;
        playerGyro.sprite = ResourceManager.Instance.GetSprite(UserDataManager.GyroEquipped.id);
        playerGyroName.text = DataViewManager.Instance.GetGyroByID(UserDataManager.GyroEquipped.id).name;
        if (playerInfo != null) {
            ratingPlayer = UserDataManager.Instance.GetRating();
            DataViewManager.Instance.GetRatingPVPTier(ratingPlayer, playerTierLabel, playerTierIcon);
            playerRankValue.text = UserDataManager.Instance.GetRating().ToString();
        }
        UIManager.Instance.GetWinLosePopUp().SetRatingOld(ratingPlayer);
    }

    /// <summary>
    /// Called without info, it keeps the stored playerInfo, so some info must have been passed on
    /// an earlier call.
    /// </summary>
    public void SetPlayer(N_ShadowBattleInformation info = null)
    {
        if(info != null)
            playerInfo = info;
        playerGyroName.text = DataViewManager.Instance.GetGyroByID(playerInfo.GyroEquippedID).name;
        playerGyro.sprite = ResourceManager.Instance.GetSprite(playerInfo.GyroEquippedID);
        ratingPlayer = UserDataManager.Instance.GetRating();
        DataViewManager.Instance.GetRatingPVPTier(ratingPlayer, playerTierLabel, playerTierIcon);
        playerRankValue.text = UserDataManager.Instance.GetRating().ToString();
    }

    /// <summary>
    /// Timeline for second = 3: the enemy appears about 3.4 s after the start, and the effects turn
    /// off about 1 s later. Name cycling starts at once.
    /// </summary>
    private IEnumerator SetEnemyTransition()
    {
        UIManager.Instance.SetBtnBackCallback(BackToPvpMode);
        // While the rate-us popup is showing, the device back button is routed to its not-now
        // action instead of leaving the screen.
        if (!UIManager.Instance.GetRateUs().gameObject.activeInHierarchy)
        {
            UIManager.Instance.SetBackButtonDevice(BackToPvpMode);
        } else
        {
            if (UIManager.Instance.GetRateUs().gameObject.activeInHierarchy)
            {
                UIManager.Instance.SetBackButtonDevice(UIManager.Instance.GetRateUs().NotNowButton);
            }
        }
        StopCoroutine("SetSearchNameAndGyro");
        StartCoroutine("SetSearchNameAndGyro", 1);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(second);
        fxBack.SetActive(true);
        fxFront.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        SetEnemy();
        yield return new WaitForSeconds(1f);
        fxBack.SetActive(false);
        fxFront.SetActive(false);
        yield break;
    }

    /// <summary>
    /// Shows the get-th entry of both arrays, counting from 1, after 0.02 s, then starts a new
    /// coroutine for the next index. For three names the order is 1, 2, 3, 1, and so on.
    /// randomStringGyro must be at least as long as randomString, and the chain ends only when
    /// coroutines stop or the object is deactivated.
    /// </summary>
    private IEnumerator SetSearchNameAndGyro(int get)
    {
        int getInt = get;
        yield return new WaitForSeconds(0.02f);
        searchName.text = randomString[get - 1];
        serachGyroName.text = randomStringGyro[get - 1];
        if (getInt < randomString.Length)
        {
            StartCoroutine("SetSearchNameAndGyro", getInt + 1);
        }
        else if (getInt >= randomString.Length)
        {
            StartCoroutine("SetSearchNameAndGyro", 1);
        }
        yield break;
    }

    /// <summary>
    /// Switches the layout from searching to versus and fills the opponent from the enemyInfo that
    /// SetData stored. It also marks that an opponent is shown and removes the loading overlay.
    /// </summary>
    public void SetEnemy()
    {
        labelRatingDetuct.gameObject.SetActive(true);
        labelRatingGet.gameObject.SetActive(true);
        enemyFrame.SetActive(true);
        labelWait.SetActive(false);
        searchFrame.SetActive(false);
        battleButtonOff.SetActive(false);
        battleButtonOn.SetActive(true);
        gyrobo.SetActive(false);
        vsLabel.SetActive(true);

        enemyName.text = enemyInfo.Nickname;
        P_Gyro playerGyro = DataViewManager.Instance.GetGyroByID(enemyInfo.GyroEquippedID);
        enemyGyroName.text = playerGyro.name;
        enemyGyro.sprite = ResourceManager.Instance.GetSprite(playerGyro.id);
        // The battle reads the opponent's gyro from this single-entry array.
        enemyIds = new string[1];
        enemyIds[0] = playerGyro.id;

        string avatarName = UIManager.Instance.GetAvatarIconName(avatarEnemyId);
        enemyAvater.sprite = ResourceManager.Instance.GetSprite(avatarName);

        refreshPrice.text = cost.ToString();

        // With ratingWillGet = 15 the label reads "+15". The deduction label gets no sign added,
        // so any minus sign must come from the data.
        string labelGetString = '+' + ratingWillGet.ToString();
        string labelDetuctString = ratingWillDetuct.ToString();
        labelRatingGet.text = labelGetString;
        labelRatingDetuct.text = labelDetuctString;
        isHaveOpponent = true;

        UIManager.Instance.ActivateLoadingProcess(false);

        DataViewManager.Instance.GetRatingPVPTier(enemyInfo.Rating, enemyTierLabel, enemyTierIcon);
        enemyRankValue.text = enemyInfo.Rating.ToString();
    }

    /// <summary>
    /// Must run before SetEnemy, which reads enemyInfo, cost and the stakes set here.
    /// </summary>
    public void SetData(N_ShadowBattleUserData userData)
    {
        avatarEnemyId = 1;
        ratingWillGet = userData.RatingWillGet;
        ratingWillDetuct = userData.RatingWillDeduct;
        shadowBattleData = userData;
        enemyInfo = shadowBattleData.Information;
        cost = 0;
        // The inspect request is sent only while no opponent is shown; the flag turns true in
        // SetEnemy and false again in BackFromError and LogOut.
        if (!isHaveOpponent)
        {
            GameManager.Instance.isPlayerInfo = true;
            UIManager.Instance.GetUIPlayerInfo().UseDimmer(false);
            X_Client.Instance.CommandManager.DoSocial(SOCIAL_COMMAND.INSPECT, -1, -1, enemyInfo.Nickname);
        }

        if (userData.FreeCount <= 0 && userData.RefreshPrice > 0)
            cost = userData.RefreshPrice;

        // Coroutines cannot be started on an inactive object, so the inactive case skips the
        // animation and reveals the opponent directly.
        if (this.gameObject.activeInHierarchy == true)
        {
            labelWait.SetActive(true);
            searchFrame.SetActive(true);
            enemyFrame.SetActive(false);
            battleButtonOff.SetActive(true);
            battleButtonOn.SetActive(false);
            gyrobo.SetActive(true);
            vsLabel.SetActive(false);

            labelRatingDetuct.gameObject.SetActive(false);
            labelRatingGet.gameObject.SetActive(false);

            UIManager.Instance.ShowEquipGyroOnHeader();

            // Draws a new random delay on each call, so every refresh plays a search of 1 to 4
            // seconds before the reveal.
            second = UnityEngine.Random.Range(1, 5);

            StopCoroutine("SetEnemyTransition");
            StartCoroutine("SetEnemyTransition");
        } else
        {
            SetEnemy();                        
        }
    }

    /// <summary>
    /// BackToPvpMode hides the screen first, so the next SetData sends the inspect request again.
    /// </summary>
    public void BackFromError()
    {
        BackToPvpMode();
        isHaveOpponent = false;
    }

    public void SetReward(N_ShadowBattleRewards rewards)
    {
        reward = rewards.Collections as N_ShadowBattleReward[];
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// When the cost is 0, any balance passes. Otherwise a short balance opens a popup whose yes
    /// action is the header's bit purchase.
    /// </summary>
    public void RefreshOpponent()
    {
        fxBack.SetActive(false);
        fxFront.SetActive(false);
        AudioManager.Instance.PlaySFX(SFX.button);
        DataManager dm = DataManager.Instance;
        if (UserDataManager.Bit >= cost)
        {
            GameManager.Instance.ShadowBattleRefreshEnemy();
        }
        else
        {
            UIManager.Instance.ShowMessagePopUp(dm.GetLabel("lbl_not_enough_bit"), dm.GetLabel("lbl_get_more_bit"), dm.GetLabel("lbl_yes"), dm.GetLabel("lbl_no"), UIManager.Instance.GetHeaderUI().BuyBit, true, true);
        }
    }

    /// <summary>
    /// If the shop is already the active menu, it only switches to the battle tab. Otherwise the
    /// shop and IAP refreshes both report to the same callback.
    /// </summary>
    public void GoToBattleShop()
    {
        if (UIManager.Instance.GetMenuActive() == UIManager.Instance.GetShop().gameObject)
        {
            UIManager.Instance.GetShop().ShowBattleShop();
            return;
        }

        UIManager.Instance.ActivateLoadingProcess(true);
        GameManager.Instance.RefreshShop(OnShopRefreshedToToken);
        GameManager.Instance.RefreshIAP(OnShopRefreshedToToken);
    }

    /// <summary>
    /// The loading overlay turns off whether or not the refresh succeeded; the shop opens on its
    /// battle tab only on success.
    /// </summary>
    private void OnShopRefreshedToToken(bool isSuccess)
    {
        if (isSuccess)
        {
            UIManager.Instance.GetShop().stateShowed = UiShopMenu.ShopState.BattleShop;
            UIManager.Instance.ShowShopMenu();
        }

        UIManager.Instance.ActivateLoadingProcess(false);
    }

    public void ShowRankSytemPopUp()
    {
        DataManager dm = DataManager.Instance;
        string message = string.Empty;
        foreach (N_ShadowBattleReward rankReward in GetRewards())
        {
            message += dm.GetLabel("lbl_rank") + " " + rankReward.RankPosition + ":";
            foreach (N_Item item in rankReward.items.Collections)
                message += " " + DataViewManager.Instance.GetItemByID(item.ItemID).name + " x" + item.Quantity;
            message += "\n";
        }
        UIManager.Instance.ShowMessagePopUp(dm.GetLabel("lbl_rank"), message, dm.GetLabel("lbl_okay"));
    }

    /// <summary>
    /// The overlay turns on after the top-ten request is sent, and this method never turns it off.
    /// </summary>
    public void ShowLeaderboard()
    {
        GameManager.Instance.ShadowBattleGetTopTen();
        UIManager.Instance.ActivateLoadingProcess(true);
    }

    public void SetBattleMatchCount(int match)
    {
    }

    public void ShowPlayerInfo()
    {
    }

    /// <summary>
    /// The battle type was already set to shadow battle in Show, so this passes empty ids and a
    /// zero argument.
    /// </summary>
    public void PlayShadowFight()
    {
        AudioManager.Instance.PlaySFX(SFX.play_button);
        GameManager.Instance.GoToBattle(string.Empty, string.Empty, 0);
    }

    /// <summary>
    /// Clears the opponent flag and cached data, so the next SetData is treated as a first
    /// opponent.
    /// </summary>
    public void LogOut()
    {
        isHaveOpponent = false;
        reward = null;
        shadowBattleData = null;
    }
}
