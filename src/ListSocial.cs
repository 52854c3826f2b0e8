/*
 * Drives one row of the social panel. SetData stores a player record and a list kind, turns on the
 * matching button group and fills the avatar and status, while each button goes through the game
 * and UI singletons and the owning social menu. Add, accept and reject go through GameManager with
 * a callback, and on success each callback hides this row and updates both the shared data view
 * and the menu's lists. Name and avatar are written one fixed-update step after each enable, and
 * the last-login text 0.1 s after SetData, so a SetData call made right after instantiation has
 * stored the record before either write.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ListSocial : MonoBehaviour
{
    /// <summary>
    /// Selects the button group that SetList shows; the values are explicit, so a serialized
    /// listType keeps its meaning if members are reordered.
    /// </summary>
    public enum ListType
    {
        FRIEND = 0,
        APPLICATION = 1,
        BLACKLIST = 2,
        SEARCH = 3,
    }

    /// <summary>
    /// Copies of the record's ID, nickname and avatar id taken in SetData; avatarId stays a string
    /// and is converted to an int only in SetDataName.
    /// </summary>
    private int userId;
    private string playerName;
    private string avatarId;

    [SerializeField]
    private UiTextPopUp textPopup;
    [SerializeField]
    private Button addFriendBtn;
    [SerializeField]
    private Button acceptFriendBtn;
    [SerializeField]
    private Button rejectFriendBtn;
    [SerializeField]
    private Button removeFriendBtn;
    [SerializeField]
    private Button playerInfoBtn;
    [SerializeField]
    private Button playerInfoInvisibleBtn;
    [SerializeField]
    private Button chatBtn;
    [SerializeField]
    private Button blackListBtn;
    /// <summary>
    /// Set only by SetData; every click handler and success callback calls into it, so SetData must
    /// run before any button is used.
    /// </summary>
    private UiSocialMenu socialMenu;

    [SerializeField]
    private TextMeshProUGUI lblPlayerName;
    /// <summary>
    /// One group per ListType; SetList turns on one of these four and turns off the other three.
    /// </summary>
    [SerializeField]
    private GameObject IsFriendList;
    [SerializeField]
    private GameObject IsApplicationList;
    [SerializeField]
    private GameObject IsBlackList;
    [SerializeField]
    private GameObject IsSearchedList;
    [SerializeField]
    private ListType listType;

    [SerializeField]
    private TextMeshProUGUI lastLoginLbl;
    [SerializeField]
    private Image avatar;

    /// <summary>
    /// Full record kept for the callbacks, which read Nickname, UserID and online state from it
    /// rather than from the copied fields.
    /// </summary>
    N_Social nSocial;

    /// <summary>
    /// Localized fragments filled by SetLabel; lbl_hr being empty is the test for whether they
    /// still need loading.
    /// </summary>
    string lbl_hr = string.Empty; 
    string lbl_min_ago = string.Empty; 
    string lbl_yesterday = string.Empty; 
    string lbl_days_ago = string.Empty; 
    string lbl_online = string.Empty; 
    string lbl_last_login = string.Empty; 

	/// <summary>
	/// Wires each button once; playerInfoBtn and playerInfoInvisibleBtn both lead to the same
	/// inspect request.
	/// </summary>
	private void Start()
        {
            addFriendBtn.onClick.AddListener(ClickAddFriend);
            acceptFriendBtn.onClick.AddListener(ClickAcceptFriend);
            rejectFriendBtn.onClick.AddListener(ClickRejectFriendRequest);
            removeFriendBtn.onClick.AddListener(ClickRemoveFriend);
            playerInfoBtn.onClick.AddListener(ClickPlayerInfo);
            playerInfoInvisibleBtn.onClick.AddListener(ClickPlayerInfo);
            chatBtn.onClick.AddListener(ClickChat);
            blackListBtn.onClick.AddListener(ClickBlackListPlayer);
        }
	/// <summary>
	/// Runs on every enable, so name and avatar are refreshed each time the row is shown again, not
	/// only the first time.
	/// </summary>
	private void OnEnable()
        {
            StartCoroutine(SetDataName());
        }
        public string GetName()
        {
            return playerName;
        }
        /// <summary>
        /// Waits one fixed-update step, then writes the name and looks the avatar up by number.
        /// Convert.ToInt32 throws on non-numeric text and gives 0 for null. When this runs after
        /// SetList, its sprite replaces the one SetList chose.
        /// </summary>
        private IEnumerator SetDataName(){
            yield return new WaitForFixedUpdate();
            lblPlayerName.text = playerName;
            string avatarName = SingletonMonoBehaviour<UIManager>.Instance.GetAvatarIconName(System.Convert.ToInt32(avatarId));
            avatar.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(avatarName);
        }
        /// <summary>
        /// Order matters: labels load before SetList so the delayed SetLoginLabel finds them, and
        /// every field is assigned before SetList reads nSocial.
        /// </summary>
        public void SetData(N_Social nSocial, ListType listType, UiSocialMenu socialMenu)
        {
            // A row is being filled, so the menu's empty-list label is hidden.
            socialMenu.SetActiveLabelEmpty(false);
            SetLabel();
            this.nSocial = nSocial;
            userId = nSocial.UserID;
            playerName = nSocial.Nickname;
            this.socialMenu = socialMenu;
            this.listType = listType;
            avatarId = nSocial.AvatarIconName;
            SetList(listType);
        }

        /// <summary>
        /// FRIEND, APPLICATION and BLACKLIST share the same avatar and status handling; SEARCH only
        /// hides the last-login label and leaves the avatar to SetDataName.
        /// </summary>
        private void SetList(ListType list)
        {
            switch (list)
            {
                case ListType.FRIEND:
                    IsFriendList.SetActive(true);
                    IsApplicationList.SetActive(false);
                    IsBlackList.SetActive(false);
                    IsSearchedList.SetActive(false);
                    avatar.sprite = GetAvatar(nSocial.AvatarIconName);
                    // Invoke finds the method by its name string, so renaming SetLoginLabel means
                    // changing this string too.
                    Invoke("SetLoginLabel",0.1f);
                    break;
                case ListType.APPLICATION:
                    IsFriendList.SetActive(false);
                    IsApplicationList.SetActive(true);
                    IsBlackList.SetActive(false);
                    IsSearchedList.SetActive(false);
                    avatar.sprite = GetAvatar(nSocial.AvatarIconName);
                    Invoke("SetLoginLabel",0.1f);
                    break;
                case ListType.BLACKLIST:
                    IsFriendList.SetActive(false);
                    IsApplicationList.SetActive(false);
                    IsBlackList.SetActive(true);
                    IsSearchedList.SetActive(false);
                    avatar.sprite = GetAvatar(nSocial.AvatarIconName);
                    Invoke("SetLoginLabel",0.1f);
                    break;
                case ListType.SEARCH:
                    IsFriendList.SetActive(false);
                    IsApplicationList.SetActive(false);
                    IsBlackList.SetActive(false);
                    IsSearchedList.SetActive(true);
                    lastLoginLbl.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Builds the sprite name by putting "a" in front of the record's AvatarIconName.
        /// </summary>
        private Sprite GetAvatar(string dbAvatarName){
            return SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("a" + nSocial.AvatarIconName);
        }

        /// <summary>
        /// With a null or empty name the click only plays the sound; otherwise the loading overlay
        /// is shown and OnAddFriendSended gets the result.
        /// </summary>
        private void ClickAddFriend()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            if (playerName != null && playerName != string.Empty)
            {
                SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
                SingletonMonoBehaviour<GameManager>.Instance.AddFriend(userId, playerName, OnAddFriendSended);
            }
        }

        /// <summary>
        /// No name check here, unlike ClickAddFriend; OnFriendAccepted gets the result.
        /// </summary>
        private void ClickAcceptFriend()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
            SingletonMonoBehaviour<GameManager>.Instance.AcceptFriend(userId, playerName, OnFriendAccepted);
        }

        private void ClickRejectFriendRequest()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
            SingletonMonoBehaviour<GameManager>.Instance.RejectFriendRequest(userId, playerName, OnRejected);
        }

        /// <summary>
        /// On success, selects this record in the menu, shows a notice, hides the row, drops the
        /// record from the pending requests in both the data view and the menu, and adds it to the
        /// menu's requested list. A failure changes nothing here.
        /// </summary>
        public void OnAddFriendSended(bool isSuccess)
        {
            if (isSuccess)
            {
                socialMenu.SetSelectedNSocial(nSocial);
                SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetUiNotificationBar().SetFriendRequestSent(nSocial.Nickname);
                gameObject.SetActive(false);
                DataViewManager.Instance.SubstractPendingFriendRequest(nSocial);
                socialMenu.SubstractPendingFriendRequest(nSocial);
                socialMenu.playersRequested.Add(nSocial);
            }
            else
            {

            }
        }
        
        /// <summary>
        /// On success, moves the record from pending to friends in both the shared data view and
        /// the menu, and hides this application row.
        /// </summary>
        public void OnFriendAccepted(bool isSuccess)
        {
            if (isSuccess)
            {
                socialMenu.SetSelectedNSocial(nSocial);
                SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetUiNotificationBar().SetFriendAccepted(nSocial.Nickname);
			    gameObject.SetActive(false);
                DataViewManager.Instance.AddFriend(nSocial);
                socialMenu.SubstractPendingFriendRequest(nSocial);
                socialMenu.AddFriend(nSocial);
            }
            else
            {

            }
        }

        /// <summary>
        /// Besides dropping the pending entry in both places, removes entries with this UserID from
        /// the menu's requested list.
        /// </summary>
        public void OnRejected(bool isSuccess)
        {
            if (isSuccess)
            {
                socialMenu.SetSelectedNSocial(nSocial);
                SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetUiNotificationBar().SetFriendRejected(nSocial.Nickname);
                gameObject.SetActive(false);
                DataViewManager.Instance.SubstractPendingFriendRequest(nSocial);
                socialMenu.SubstractPendingFriendRequest(nSocial);
                for(int i=0; i<socialMenu.playersRequested.Count;i++){
                    if(socialMenu.playersRequested[i].UserID == nSocial.UserID){
                        socialMenu.playersRequested.Remove(socialMenu.playersRequested[i]);
                    }
                }
            }
            else
            {

            }
        }

        /// <summary>
        /// Selects this record in the menu, then opens the menu's blacklist popup with the ID and
        /// name.
        /// </summary>
        private void ClickBlackListPlayer()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            socialMenu.SetSelectedNSocial(nSocial);
            socialMenu.OpenPopUpBlackList(userId, playerName);
        }

        /// <summary>
        /// Also passes this row's GameObject, so the popup gets the row object along with the ID
        /// and name.
        /// </summary>
        private void ClickRemoveFriend()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            socialMenu.SetSelectedNSocial(nSocial);
            socialMenu.OpenPopUpRemoveFriend(userId, playerName,gameObject);
        }

        /// <summary>
        /// Sets GameManager.isPlayerInfo, turns the player-info dimmer off and sends an INSPECT
        /// command by nickname, with the loading overlay shown.
        /// </summary>
        private void ClickPlayerInfo()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.menu_button);
            SingletonMonoBehaviour<GameManager>.Instance.isPlayerInfo = true;
            SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().UseDimmer(false);
            X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.INSPECT, -1, -1, nSocial.Nickname);
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        }

        private void ClickChat()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            SingletonMonoBehaviour<UIManager>.Instance.ShowPopup(UIManager.Popup.SocialChat);
            StartCoroutine(StartOpenPrivateChat());
        }

        /// <summary>
        /// Waits 0.1 s so the private chat with this user is opened only after the chat popup has
        /// been requested in ClickChat.
        /// </summary>
        private IEnumerator StartOpenPrivateChat()
        {
            yield return new WaitForSeconds(0.1f);
            SingletonMonoBehaviour<UIManager>.Instance.GetSocialChatPopUp().ActivatePrivateChat(userId);

        }
        public int GetId()
        {
            return userId;
        }

        public N_Social GetNSocial()
        {
            return nSocial;
        }

        /// <summary>
        /// Elapsed time from the login timestamp to the client's current time picks the text. Under
        /// 24 h gives hours and minutes, so 5 h 30 min gives "5", the hour label, "30" and the
        /// minutes label. 24 h up to 48 h gives the yesterday label, and anything longer gives
        /// whole days, so 72.5 h gives "3" and the days label.
        /// </summary>
        string DisplayLastLogin(long javaTimestamp){
            System.TimeSpan diffDate = GUtil.CalculateJavaPassedTime(javaTimestamp,(long)X_Client.Instance.currentTime);

            if(diffDate.TotalHours < 24){
                return diffDate.Hours + " " + lbl_hr + " " + diffDate.Minutes + " " + lbl_min_ago;
            }else if(diffDate.TotalHours >= 24 && diffDate.TotalHours < 48){
                return " " + lbl_yesterday; 
            }else{
                return diffDate.Days + " " + lbl_days_ago;
            }
        }

        /// <summary>
        /// Fetches all six fragments only while lbl_hr is empty, so repeat SetData calls skip the
        /// lookups; an empty result for lbl_hr causes another fetch next time.
        /// </summary>
        void SetLabel(){
            if(string.IsNullOrEmpty(lbl_hr)){
                lbl_hr = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_hr"); 
                lbl_min_ago = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_min_ago"); 
                lbl_yesterday = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_yesterday"); 
                lbl_days_ago = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_days_ago"); 
                lbl_online = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_online"); 
                lbl_last_login = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_last_login"); 
            }
        }

        /// <summary>
        /// Online players get the online label in the online colour; others get the last-login
        /// label and DisplayLastLogin's elapsed text in the offline colour.
        /// </summary>
        void SetLoginLabel(){
            lastLoginLbl.gameObject.SetActive(true);
            if(nSocial.IsOnline){
                lastLoginLbl.color = SingletonMonoBehaviour<UIManager>.Instance.OnlineColor;
                lastLoginLbl.text = lbl_online ;
            }else{
                lastLoginLbl.text = lbl_last_login + " " + DisplayLastLogin(nSocial.LastLoginAt);
                lastLoginLbl.color = SingletonMonoBehaviour<UIManager>.Instance.OfflineColor ;
            }
        }

        /// <summary>
        /// Rewrites only the status line from a given record, using different labels from
        /// SetLoginLabel; the stored nSocial is not replaced, so later callbacks still use the
        /// record from SetData.
        /// </summary>
        public void SetStatus(N_Social nSocial){
            lastLoginLbl.gameObject.SetActive(true);
            if(nSocial.IsOnline){
                lastLoginLbl.color = SingletonMonoBehaviour<UIManager>.Instance.OnlineColor;
                lastLoginLbl.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_recently_online") ;
            }else{
                lastLoginLbl.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_recently_offline");
                lastLoginLbl.color = SingletonMonoBehaviour<UIManager>.Instance.OfflineColor ;
            }
        }
}
