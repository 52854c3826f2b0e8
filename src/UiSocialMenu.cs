/*
 * Drives the social panel's friend, application and search tabs plus a blacklist view. Each data
 * array (friends, applications, blacklists, search results) is paired index by index with an array
 * of ListSocial rows instantiated under the viewer's container. Show subscribes to search results
 * once and asks GameManager to sync; its callback stores the arrays and rebuilds the friend tab.
 * Tab clicks then go through ChangeTab and ReinitPlayer, which hides the current rows, resizes or
 * re-enables the tab's rows, fills them and records them in currActiveViews. Removal and
 * blacklisting share one popup whose target comes from SetSelectedNSocial and SetData, and tab
 * switching and list rebuilding do nothing while the player info view is active in the hierarchy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiSocialMenu : MonoBehaviour
{

    [SerializeField] public GameObject socialLeftButtons;

    [SerializeField] private TextMeshProUGUI labelEmptyList;
    [SerializeField] private TextMeshProUGUI labelContain4Char;

    [SerializeField] private GameObject lblFriendList;
    [SerializeField] private GameObject lblApplicationList;
    [SerializeField] private GameObject lblBlackList;
    [SerializeField] private GameObject lblSearchPlayer;
    [SerializeField] private TextMeshProUGUI labelEnterPlayerName;
    [SerializeField] private GameObject scrollBarSearchPlayer;
    
    /// <summary>
    /// Left-side buttons that Show snaps to x = -220 and then slides to x = -5, one after another.
    /// </summary>
    [SerializeField] private RectTransform[] leftBtnRectTransform;

    [SerializeField] private InputField inputFieldComponent;
    [SerializeField] private ListSocial listSocialPrefab;

    /// <summary>
    /// Row arrays, one per list; ReinitPlayer resizes each to match its data array so that row i
    /// displays entry i.
    /// </summary>
    private ListSocial[] friendListViews;
    private ListSocial[] applicationListViews;
    private ListSocial[] blackListViews;
    private ListSocial[] searchedListViews;

    /// <summary>
    /// Rows of whichever list is on screen; ReinitPlayer and InitApplication set it, and
    /// RefreshStatusOnline, CheckCurrActiveViews and ChangeTab read it.
    /// </summary>
    private ListSocial[] currActiveViews;

    /// <summary>
    /// Data from the last sync or changed locally; AddFriend and the Substract methods copy these
    /// into lists, so they must be non-null by the time those run.
    /// </summary>
    private N_Social[] friends;
    private N_Social[] applications;
    private N_Social[] blacklists;

    [SerializeField] private RectTransform removePopUp;
    [SerializeField] private TextMeshProUGUI removeFriendText;
    [SerializeField] private TextMeshProUGUI removeBlacklistText;

    /// <summary>
    /// Target of the popup actions, set by SetData; BlackListPlayer, RemoveFriend and the removal
    /// notice in OnRemoved use them.
    /// </summary>
    private int userId;
    private string playerName;
    /// <summary>
    /// Players from the last RefreshRequestedList other than blacklisted ones; OnSearchUserFinished
    /// drops them from search results.
    /// </summary>
    public List<N_Social> playersRequested = new List<N_Social>();
    /// <summary>
    /// Guards the search subscription in Show so that repeated openings add the handler only once.
    /// </summary>
    private bool IsOpened = false;

    /// <summary>
    /// Set by SetSelectedNSocial; SetData reads its avatar and OnRemoved uses it to drop the
    /// friend, so it must be set before a popup opens.
    /// </summary>
    private N_Social selectedNSocial;
    
    //POPUP NOTIFICATION
    [SerializeField] private GameObject popUp;
    [SerializeField] private GameObject isRemoveFriend;
    [SerializeField] private GameObject isBlackList;
    [SerializeField] private TextMeshProUGUI lblPlayerName;
    [SerializeField] private TextMeshProUGUI lblRank;
    [SerializeField] private Image avatarIconPopUp;
    [SerializeField] private GameObject okayButton;
    /// <summary>
    /// Index 0 is the removed-friend label and index 1 the blacklisted label.
    /// </summary>
    [SerializeField] private GameObject[] lblRemoved;
    [SerializeField] private Button searchBtn;
    [SerializeField] private Button friendBtnTab;
    [SerializeField] private Button applicationBtnTab;
    [SerializeField] private Button searchBtnTab;
    [SerializeField] private SocialListContainer viewer;
    

    public enum TabState
    {
        FriendList,
        ApplicationList,
        SearchResult
    }

    public TabState tabState;

    /// <summary>
    /// Tab highlights by index: 0 friends, 1 applications, 2 search.
    /// </summary>
    [SerializeField] private GameObject[] glowButton;

    private bool isInitedAplicationList;
    
    
    /// <summary>
    /// Upper-cases the search box on every edit, so SearchPlayer receives upper-case text.
    /// </summary>
    private void Manage()
    {
        inputFieldComponent.text = inputFieldComponent.text.ToUpper();
    }

    public void SetActiveLabelEmpty(bool set)
    {
        if (labelEmptyList.gameObject.activeInHierarchy != set)
        {
            labelEmptyList.gameObject.SetActive(set);
        }
    }

    public N_Social[] GetFriendList()
    {
        return friends;
    }

    public N_Social[] GetApplicationList()
    {
        return applications;
    }
    
    public void RefreshRequestedList(P_Social pSocial)
    {
        // The explicit cast throws if the collection is not an N_Social array.
        N_Social[] arr = (N_Social[])pSocial.socials.Collections;

        // Empties the list back to front before refilling it; blacklisted entries are then
        // skipped, so only other statuses count as requested.
        for (int i = playersRequested.Count - 1; i >= 0; i--)
        {
            playersRequested.Remove(playersRequested[i]);
        }
        
        for (var i = 0; i < arr.Length; i++)
        {
            if (arr[i].STATUS != Enums.SOCIAL_STATUS.BLACKLIST)
            {
                playersRequested.Add(arr[i]);
            }
        }
        
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);
    }
    
    /// <summary>
    /// Shows the empty label with text for the friend or application tab; on the search tab the
    /// text is left as it was. CheckCurrActiveViews hides it again when any row is visible.
    /// </summary>
    private void SetEmptyList()
    {
        labelEmptyList.gameObject.SetActive(false);

        if (tabState == TabState.FriendList)
            labelEmptyList.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_have_no_friend");
        else if (tabState == TabState.ApplicationList)
            labelEmptyList.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_have_no_application");

        labelEmptyList.gameObject.SetActive(true);
    }

    /// <summary>
    /// Matches rows by nickname, not user ID, and updates every visible row with that name.
    /// </summary>
    public void RefreshStatusOnline(N_Social nSocial)
    {
        if (nSocial != null && currActiveViews != null)
        {
            for (int i = 0; i < currActiveViews.Length; i++)
            {
                if (currActiveViews[i].GetName() == nSocial.Nickname)
                {
                    currActiveViews[i].SetStatus(nSocial);
                }
            }
        }
    }
    
    /// <summary>
    /// Appends the friend and one extra row so that both arrays stay the same length, e.g. 3
    /// friends with 3 rows become 4 and 4. If no rows exist yet, one row is created per friend. It
    /// then fills every row and calls ClickFriendTab, which only rebuilds when another tab was
    /// selected.
    /// </summary>
    public void AddFriend(N_Social newNSocial)
    {
        // Building a list from a null friends array throws, so a sync must have run first.
        List<N_Social> newList = new List<N_Social>(friends);
        newList.Add(newNSocial);
        friends = newList.ToArray();
        int arrLen = friends.Length;

        if (friendListViews == null)
        {
            friendListViews = new ListSocial[arrLen];
            for (int i = 0; i < arrLen; i++)
            {
                friendListViews[i] = Instantiate(listSocialPrefab, viewer.listContainer);
            }
        }
        else
        {
            if (friendListViews != null)
            {
                ListSocial newFriend = Instantiate(listSocialPrefab, viewer.listContainer);
                List<ListSocial> friendList = new List<ListSocial>(friendListViews);
                friendList.Add(newFriend);
                friendListViews = friendList.ToArray();
            }
        }
        RefreshItemData(friends, friendListViews, ListSocial.ListType.FRIEND);

        ClickFriendTab();
        
        CheckCurrActiveViews();
    }

    /// <summary>
    /// Removes the entry from applications with List.Remove, which compares with N_Social's Equals,
    /// and drops rows whose ID matches the entry's UserID. Rows are redrawn only when the
    /// application tab is showing and at least one application remains.
    /// </summary>
    public void SubstractPendingFriendRequest(N_Social nSocial)
    {
        List<N_Social> newList = new List<N_Social>(applications);
        newList.Remove(nSocial);
        applications = newList.ToArray();
        if (applications != null && applications.Length >= 1)
        {
            List<ListSocial> tmpAppListViews = new List<ListSocial>();
            for (int i = 0; i < applicationListViews.Length; i++)
            {
                if (applicationListViews[i].GetId() == nSocial.UserID)
                    continue;
                else
                    tmpAppListViews.Add(applicationListViews[i]);
            }

            applicationListViews = tmpAppListViews.ToArray();
            if (tabState == TabState.ApplicationList)
                ReinitPlayer(applications,applicationListViews,ListSocial.ListType.APPLICATION);
        }
        CheckCurrActiveViews();
    }

    /// <summary>
    /// Drops rows whose ID equals the friend's UserID and removes the friend from friends with
    /// List.Remove; the row object itself is hidden by OnRemoved through friendToRemove.
    /// </summary>
    public void SubstractFriendList(N_Social nSocial)
    {
        List<N_Social> newList = new List<N_Social>(friends);

        if (friendListViews != null)
        {
            List<ListSocial> tmpFriendListViews = new List<ListSocial>(friendListViews);
            for (int i = 0; i < tmpFriendListViews.Count; i++)
            {
                if (tmpFriendListViews[i].GetId() == nSocial.UserID)
                    tmpFriendListViews.Remove(tmpFriendListViews[i]);
            }

            friendListViews = tmpFriendListViews.ToArray();
        }
        newList.Remove(nSocial);
        friends = newList.ToArray();

        // With no friends left nothing is rebuilt here; OnRemoved calls CheckCurrActiveViews
        // afterwards to set the empty label.
        if (friends != null && friends.Length >= 1)
        {
            ReinitPlayer(friends, friendListViews, ListSocial.ListType.FRIEND);
        }
    }

    public void SetSelectedNSocial(N_Social nSocial)
    {
        selectedNSocial = nSocial;
    }

    /// <summary>
    /// Records the popup target and fills the name and avatar. The avatar comes from
    /// selectedNSocial rather than from id, so SetSelectedNSocial must run first, and
    /// AvatarIconName must parse as an integer for Convert.ToInt32.
    /// </summary>
    public void SetData(int id, string nm)
    {
        userId = id;
        playerName = nm;
        lblPlayerName.text = ("<color=#dgff00ff>" + nm.ToUpper() + "</color>");
        string icon = SingletonMonoBehaviour<UIManager>.Instance.GetAvatarIconName(Convert.ToInt32((selectedNSocial.AvatarIconName)));
        avatarIconPopUp.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(icon);
    }

    // Use this for initialization
    private void Start()
    {
        // Listeners are wired once, in Start.
        inputFieldComponent.onValueChanged.AddListener(
            delegate
            {
                Manage();
            });
                
        searchBtn.onClick.AddListener(ClickSearch);
        
        friendBtnTab.onClick.AddListener(ClickFriendTab);
        
        applicationBtnTab.onClick.AddListener(ClickApplicationListTab);
        searchBtnTab.onClick.AddListener(ClickSearchPlayerTab);

        labelEnterPlayerName.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_enter_player_name");
    }

    /// <summary>
    /// Lights only the highlight at the given index and turns the rest off; an index outside the
    /// array turns all of them off.
    /// </summary>
    void SetGlowButton(int button)
    {
        for (int i = 0; i < glowButton.Length; i++)
        {
            if (i == button)
            {
                glowButton[i].SetActive(true);
            }
            else
            {
                glowButton[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides the current rows, then makes views match datas in length. When the lengths differ,
    /// every old row is destroyed and one fresh row is instantiated per entry, e.g. 2 rows for 3
    /// friends become 3 new rows. When they match, the existing rows are re-enabled. The rows are
    /// then filled, become currActiveViews, and the empty label is updated.
    /// </summary>
    private void ReinitPlayer(N_Social[] datas, ListSocial[] views, ListSocial.ListType socialListType)
    {
        if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
        {
            if (currActiveViews != null)
                Array.ForEach(currActiveViews, DisableItem);

            // A null datas array throws here.
            int arrLen = datas.Length;
            if (views == null || views.Length != arrLen)
            {
                if (views != null)
                {
                    for (int i = 0; i < views.Length; i++)
                    {
                        if (views[i] != null)
                            Destroy(views[i].gameObject);
                    }
                }

                views = new ListSocial[arrLen];
                for (int i = 0; i < arrLen; i++)
                {
                    views[i] = Instantiate(listSocialPrefab, viewer.listContainer);
                }

                // The new array is written back to the field for its list type, because assigning
                // views only changes the parameter; without this, the next call would see the old
                // array and rebuild again.
                if (socialListType == ListSocial.ListType.FRIEND)
                    friendListViews = views;
                else if (socialListType == ListSocial.ListType.APPLICATION)
                    applicationListViews = views;
                else if (socialListType == ListSocial.ListType.BLACKLIST)
                    blackListViews = views;
                else if (socialListType == ListSocial.ListType.SEARCH)
                    searchedListViews = views;
            }
            else
            {
                Array.ForEach(views, EnableItem);
            }

            RefreshItemData(datas, views, socialListType);
            currActiveViews = views;
        
            CheckCurrActiveViews();
        }
    }

    /// <summary>
    /// Shows the empty label first, then hides it at the first non-null active row, so it stays
    /// visible only when no row is showing.
    /// </summary>
    public void CheckCurrActiveViews()
    {
        if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
        {
            SetEmptyList();
            if (currActiveViews != null)
            {
                for (int i = 0; i < currActiveViews.Length; i++)
                {
                    if (currActiveViews[i] != null && currActiveViews[i].gameObject.activeInHierarchy)
                    {
                        labelEmptyList.gameObject.SetActive(false);
                        break;
                    }
                }
            }
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);
        }
    }

    public ListSocial[] GetListSocialCUrrActiveViews()
    {
        return currActiveViews;
    }

    /// <summary>
    /// Fills row i from entry i, so callers must supply at least as many rows as entries. Null
    /// entries are skipped and leave that row with its previous content; an empty data or row array
    /// fills nothing.
    /// </summary>
    private void RefreshItemData(N_Social[] datas , ListSocial[] views, ListSocial.ListType listType)
    {
        if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
        {
            if (datas != null && datas.Length >= 1 && views != null && views.Length >= 1)
            {
                for (int i = 0, length = datas.Length; i < length; i++)
                    if (datas[i] != null)
                        views[i].SetData(datas[i], listType, this);
            }
        }
    }

    private void DisableItem(ListSocial view)
    {
        view.gameObject.SetActive(false);
    }

    private void EnableItem(ListSocial view)
    {
        view.gameObject.SetActive(true);
    }

    /// <summary>
    /// Acts only when switching from another tab, so repeated clicks neither replay the sound nor
    /// rebuild the rows.
    /// </summary>
    public void ClickFriendTab()
    {
        if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
        {
            if (tabState != TabState.FriendList)
            {
                SetGlowButton(0);
                tabState = TabState.FriendList;
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
                lblFriendList.SetActive(true);
                lblApplicationList.SetActive(false);
                lblBlackList.SetActive(false);
                lblSearchPlayer.SetActive(false);
                // ChangeTab sets tabState again and adjusts the viewer and input box before the
                // rows are rebuilt.
                ChangeTab(TabState.FriendList);
                ReinitPlayer(friends, friendListViews, ListSocial.ListType.FRIEND);
            }
        }
    }

    public void ClickApplicationListTab()
    {
        if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
        {
            if (tabState != TabState.ApplicationList)
            {
                SetGlowButton(1);
                tabState = TabState.ApplicationList;
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
                lblFriendList.SetActive(false);
                lblApplicationList.SetActive(true);
                lblBlackList.SetActive(false);
                lblSearchPlayer.SetActive(false);
                ChangeTab(TabState.ApplicationList);
                ReinitPlayer(applications, applicationListViews, ListSocial.ListType.APPLICATION);
            }
        }
    }

    /// <summary>
    /// Unlike the tab handlers, it leaves tabState and the highlights unchanged and has no
    /// already-selected check, so it rebuilds the blacklist rows on every call.
    /// </summary>
    public void ShowBlackList()
    {
        if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            lblFriendList.SetActive(false);
            lblApplicationList.SetActive(false);
            lblBlackList.SetActive(true);
            lblSearchPlayer.SetActive(false);
            ReinitPlayer(blacklists, blackListViews, ListSocial.ListType.BLACKLIST);
        }
    }

    /// <summary>
    /// Switches to the search tab without building any rows; rows appear only once
    /// OnSearchUserFinished accepts results.
    /// </summary>
    public void ClickSearchPlayerTab()
    {
        if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
        {
            if (tabState != TabState.SearchResult)
            {
                labelContain4Char.gameObject.SetActive(false);
                labelEnterPlayerName.text =
                    SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_enter_player_name");
                
                SetGlowButton(2);
                tabState = TabState.SearchResult;
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
                lblFriendList.SetActive(false);
                lblApplicationList.SetActive(false);
                lblBlackList.SetActive(false);
                lblSearchPlayer.SetActive(true);
                ChangeTab(TabState.SearchResult);
                labelEmptyList.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Replaces the application list wholesale: every old row is destroyed, the incoming array is
    /// copied, and one row is made and filled per entry. These rows become currActiveViews whatever
    /// tab is selected, and newnSocial must be non-null.
    /// </summary>
    public void InitApplication(N_Social[] newnSocial)
    {
        if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
        {
            if (applicationListViews != null)
            {
                for (int i = 0; i < applicationListViews.Length; i++)
                {
                    Destroy(applicationListViews[i].gameObject);
                }
            }

            applicationListViews = null;
        
        
            List<N_Social> socialList = new List<N_Social>();
            for (int i = 0; i < newnSocial.Length; i++)
            {
                socialList.Add(newnSocial[i]);
            }
            applications = socialList.ToArray();
        
            int arrLen = applications.Length;
        
            if (applicationListViews == null)
            {
                applicationListViews = new ListSocial[arrLen];
                for (int i = 0; i < arrLen; i++)
                {
                    applicationListViews[i] = Instantiate(listSocialPrefab, viewer.listContainer);
                }
            }
        
            RefreshItemData(applications, applicationListViews, ListSocial.ListType.APPLICATION);
            currActiveViews = applicationListViews;
        
            CheckCurrActiveViews();
        }
    }

    /// <summary>
    /// Each case sets the viewer mode, the search scroll bar and the input text; only the
    /// application case asks GameManager for the application list.
    /// </summary>
    public void ChangeTab(TabState tab)
    {
        if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
        {
            tabState = tab;
            switch (tab)
            {
                case TabState.ApplicationList:
                    SingletonMonoBehaviour<GameManager>.Instance.ApplicationListSocial(UserDataManager.UserId,
                        UserDataManager.Nickname);
                    inputFieldComponent.text = string.Empty;
                    viewer.SetAsFriend();
                    scrollBarSearchPlayer.gameObject.SetActive(false);
                    labelContain4Char.gameObject.SetActive(false);
                    break;
                case TabState.FriendList:
                    if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
                    {
                        viewer.SetAsFriend();
                        inputFieldComponent.text = string.Empty;
                        scrollBarSearchPlayer.gameObject.SetActive(false);
                        labelContain4Char.gameObject.SetActive(false);
                    }
                    break;
                // Hides the current rows without replacing currActiveViews, so they stay hidden
                // until search results or another tab rebuild the list.
                case TabState.SearchResult:
                    viewer.SetAsSearch();
                    if (currActiveViews != null)
                        Array.ForEach(currActiveViews, DisableItem);
                    scrollBarSearchPlayer.gameObject.SetActive(true);
                    labelContain4Char.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }

            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);
        }
    }

    /// <summary>
    /// Points both back callbacks at BackToHome, shows the loading overlay, requests a sync, and
    /// shows the panel and animates the left buttons without waiting for the sync.
    /// </summary>
    public void Show()
    {
        if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
        {
            SingletonMonoBehaviour<UIManager>.Instance.SetBtnBackCallback(BackToHome);
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);

            if (!IsOpened)
            {
                DataViewManager.Instance.onSearchUserFinished += OnSearchUserFinished;
                IsOpened = true;
            }

            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);

            // The callback stores the data through OnSocialRefreshed, which rebuilds rows for the
            // previously selected tab. It then forces the friend tab by setting the state
            // directly, which bypasses ClickFriendTab's already-selected check.
            SingletonMonoBehaviour<GameManager>.Instance.SyncSocial((SocialResult sr) => {
                OnSocialRefreshed(sr.friends, sr.pendingFriends, sr.blacklists);
                SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
                SetGlowButton(0);
                tabState = TabState.FriendList;
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
                lblFriendList.SetActive(true);
                lblApplicationList.SetActive(false);
                lblBlackList.SetActive(false);
                lblSearchPlayer.SetActive(false);
                ChangeTab(TabState.FriendList);
                ReinitPlayer(friends, friendListViews, ListSocial.ListType.FRIEND);
            });

            gameObject.SetActive(true);

            // Each button snaps to x = -220 and slides to x = -5 over 0.1 s, delayed 0.05 s per
            // index: button 0 starts at once and button 3 after 0.15 s.
            int leftBtnRectTransformLength = leftBtnRectTransform.Length;
            for (int i = 0; i < leftBtnRectTransformLength; i++)
            {
                Vector3 posNow = new Vector3(0,leftBtnRectTransform[i].localPosition.y,leftBtnRectTransform[i].localPosition.z);

                LeanTween.move(leftBtnRectTransform[i], new Vector3(-220, posNow.y, posNow.z), 0.1f).setFrom(new Vector3(-220, posNow.y, posNow.z));
                LeanTween.move(leftBtnRectTransform[i], new Vector3(-5, posNow.y, posNow.z), 0.1f).setDelay(i * 0.05f).setFrom(new Vector3(-220, posNow.y, posNow.z));
            }
        }
    }

    public void BackToHome()
    {
        SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.Home, true);
    }

    /// <summary>
    /// Hands the device back button to the home screen's own check.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
    }

    /// <summary>
    /// Acts on userId and playerName from the last SetData; it shows the blacklisted label and
    /// closes the popup at once, without waiting for a reply.
    /// </summary>
    public void BlackListPlayer()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
        okayButton.SetActive(true);
        lblRemoved[1].SetActive(true);
        SingletonMonoBehaviour<GameManager>.Instance.BlackListSocial(userId, playerName);
        ClosePopUp();
    }

    /// <summary>
    /// The loading overlay is shown and the popup stays open until GameManager reports through
    /// OnRemoved.
    /// </summary>
    public void RemoveFriend()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        SingletonMonoBehaviour<GameManager>.Instance.RemoveFriend(userId, playerName, OnRemoved);
    }

    /// <summary>
    /// On success it posts the formatted notice and hides the row object given to
    /// OpenPopUpRemoveFriend. It drops the friend from DataViewManager, from friends and its rows,
    /// and from playersRequested by UserID, then closes the popup. On failure nothing changes and
    /// the popup stays open.
    /// </summary>
    public void OnRemoved(bool isSuccess)
    {
        if (isSuccess)
        {
            string label = SingletonMonoBehaviour<DataManager>.Instance.GetLabel(
                "lbl_removed_from_friendlist");
            string concatedString = server.Util.GetFormattedString(label, playerName);
            SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetUiNotificationBar().SetFriendRemoved(concatedString);

            // friendToRemove must have been set by OpenPopUpRemoveFriend, or this throws.
            friendToRemove.SetActive(false);
            okayButton.SetActive(true);
            lblRemoved[0].SetActive(true);

            if (selectedNSocial != null)
            {
                DataViewManager.Instance.SubstractFriendList(selectedNSocial);
                SubstractFriendList(selectedNSocial);
                
                //Hilangin di requested
                if (playersRequested != null)
                {
                    for (int i = 0; i < playersRequested.Count; i++)
                    {
                        if (playersRequested[i] != null && playersRequested[i].UserID == selectedNSocial.UserID)
                        {
                            playersRequested.Remove(playersRequested[i]);
                        }
                    }
                }
               
            }
            ClosePopUp();
            friendToRemove = null;
            CheckCurrActiveViews();
        }
        else
        {
            //gagal remove friend
        }
    }

    private GameObject friendToRemove;
    /// <summary>
    /// Moves the popup under the main canvas and last among its siblings so that it draws above
    /// other UI. It shows only the remove variant and resets the result labels and okay button. It
    /// grows from 0 to 1.1 over 0.2 s, settles to 1 over the next 0.2 s, and fades in over 0.4 s;
    /// the device back button then closes it.
    /// </summary>
    public void OpenPopUpRemoveFriend(int id, string name, GameObject removedFriend)
    {
        friendToRemove = removedFriend;
        SingletonMonoBehaviour<UIManager>.Instance.makeDimmerForPopup();
        popUp.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.canvas.transform);
        popUp.transform.SetAsLastSibling();
        popUp.SetActive(true);
        isRemoveFriend.SetActive(true);
        isBlackList.SetActive(false);

        okayButton.SetActive(false);
        lblRemoved[0].SetActive(false);
        lblRemoved[1].SetActive(false);
        SetData(id, name);

        LeanTween.scale(removePopUp,new Vector3(1.1f,1.1f,1.1f),0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0,0,0));
        LeanTween.scale(removePopUp,new Vector3(1,1,1),0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f,1.1f,1.1f));
        LeanTween.alpha(removePopUp,1f,0.4f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0,0,0));
        
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClosePopUp);
    }
    
    /// <summary>
    /// Same setup and animation as the remove popup but for the blacklist variant; the device back
    /// button is not redirected here.
    /// </summary>
    public void OpenPopUpBlackList(int id, string name)
    {
        SingletonMonoBehaviour<UIManager>.Instance.makeDimmerForPopup();
        popUp.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.canvas.transform);
        popUp.transform.SetAsLastSibling();
        popUp.SetActive(true);
        isRemoveFriend.SetActive(false);
        isBlackList.SetActive(true);

        okayButton.SetActive(false);
        lblRemoved[0].SetActive(false);
        lblRemoved[1].SetActive(false);
        SetData(id, name);

        LeanTween.scale(removePopUp,new Vector3(1.1f,1.1f,1.1f),0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0,0,0));
        LeanTween.scale(removePopUp,new Vector3(1,1,1),0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f,1.1f,1.1f));
        LeanTween.alpha(removePopUp,1f,0.4f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0,0,0));
    }

    /// <summary>
    /// Returns the popup under this object, grows it to 1.1 and then shrinks it to 0.4 with a fade,
    /// 0.2 s in all. DisablePopUp waits the same 0.2 s before deactivating it, so the animation can
    /// finish.
    /// </summary>
    public void ClosePopUp()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
        SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
        popUp.transform.SetParent(gameObject.transform);
        popUp.transform.SetAsLastSibling();
        LeanTween.scale(removePopUp,new Vector3(1.1f,1.1f,1.1f),0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1,1,1));
        LeanTween.scale(removePopUp,new Vector3(0.4f,0.4f,0.4f),0.1f).setDelay(0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f,1.1f,1.1f));
        LeanTween.alpha(removePopUp,0f,0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1,1,1));
        StartCoroutine(DisablePopUp());
    }

    private IEnumerator DisablePopUp()
    {
        yield return new WaitForSeconds(0.2f);
        popUp.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);
    }

    /// <summary>
    /// Replaces all three arrays as received, then rebuilds rows only if the friend or application
    /// tab is selected.
    /// </summary>
    private void OnSocialRefreshed(N_Social[] friends, N_Social[] pendingFriends, N_Social[] blacklists)
    {
        if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            this.friends = friends;
            applications = pendingFriends;
            this.blacklists = blacklists;

            switch (tabState)
            {
                case TabState.FriendList:
                    ReinitPlayer(friends, friendListViews, ListSocial.ListType.FRIEND);
                    break;
                case TabState.ApplicationList:
                    ReinitPlayer(pendingFriends, applicationListViews, ListSocial.ListType.APPLICATION);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Needs at least 4 characters; shorter input shows the hint and sends nothing.
    /// ClickSearchPlayerTab then sets tabState to SearchResult, which OnSearchUserFinished requires
    /// before it accepts results.
    /// </summary>
    private void ClickSearch()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.menu_button);
        if (inputFieldComponent.text.Length >= 4)
        {
            labelContain4Char.gameObject.SetActive(false);
            SingletonMonoBehaviour<GameManager>.Instance.SearchPlayer(inputFieldComponent.text.ToString());
            ClickSearchPlayerTab();
        }
        else if (inputFieldComponent.text.Length < 4)
        {
            labelContain4Char.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Ignores results unless the search tab is showing. Removes results whose UserID is in
    /// playersRequested: results with IDs 5, 7 and 9 and requested ID 7 leave 5 and 9. If nothing
    /// remains, the viewer shows not found.
    /// </summary>
    private void OnSearchUserFinished(N_Social[] searchResult)
    {
        if (!SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy &&
            tabState == TabState.SearchResult)
        {
            if (searchResult == null || searchResult.Length == 0)
            {
                viewer.SetSearchNotFound();
            }
            else
            {
                List<N_Social> socialList = new List<N_Social>();
                for (int i = 0; i < searchResult.Length; i++)
                {
                    socialList.Add(searchResult[i]);
                }


                // Collects the matching IDs first and then removes one entry per ID, so the list
                // is not changed while the first loop reads it.
                List<int> playerSearchIndex = new List<int>();
                for (int i = 0; i < socialList.Count; i++)
                {
                    for (int j = 0; j < playersRequested.Count; j++)
                    {
                        if (socialList[i].UserID == playersRequested[j].UserID)
                        {
                            playerSearchIndex.Add(socialList[i].UserID);
                            break;
                        }
                    }
                }

                for (int i = 0; i < playerSearchIndex.Count; i++)
                {
                    for (int j = 0; j < socialList.Count; j++)
                    {
                        if (socialList[j].UserID == playerSearchIndex[i])
                        {
                            socialList.Remove(socialList[j]);
                            break;
                        }
                    }
                }

                if (socialList.Count == 0)
                {
                    viewer.SetSearchNotFound();
                    // Returning early also skips the back button reset below.
                    return;
                }
                else
                {
                    viewer.SetSearchFound();
                    N_Social[] searchResultArr = new N_Social[socialList.Count];
                    for (int i = 0; i < searchResultArr.Length; i++)
                    {
                        searchResultArr[i] = socialList[i];
                    }
                    ReinitPlayer(searchResultArr, searchedListViews, ListSocial.ListType.SEARCH);
                }
                
            }

            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);
        }
    }
}
