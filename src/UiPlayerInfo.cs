/*
 * Shows a player profile popup built from PlayerInfoData, with win rate, match count, rank,
 * rating, avatar and gyro. For another player it shows an add friend button and sends a social
 * SYNC command; the results come back through RefreshRequestedList, SyncPlayerInfoOtherPlayer and
 * NotFriend, which fill nSocialOtherPlayer and idOtherPlayer and pick which button to show.
 * AddFriend and SendMessage then act on that stored entry. The canClick flag, turned on 0.4 s
 * after each open animation, gates Hide and GoToGyroList so a tap during the tween does nothing.
 * Hide hands the device back button to the home check or to the header back action captured in
 * Show.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class UiPlayerInfo : MonoBehaviour
{
    /// <summary>
    /// Social entry for the viewed player, found by nickname during sync; null until a match is
    /// found.
    /// </summary>
    private N_Social nSocialOtherPlayer;
    /// <summary>
    /// UserID passed to AddFriend; only NotFriend sets it, and Show resets it to 0.
    /// </summary>
    private int idOtherPlayer;

    [SerializeField]
    private Image dimmerBack;
    [SerializeField]
    private TMPro.TextMeshProUGUI lblPlayerName;
    [SerializeField]
    private TMPro.TextMeshProUGUI lblGyroName;
    [SerializeField]
    private TMPro.TextMeshProUGUI lblPvpWinRateValue;
    [SerializeField]
    private TMPro.TextMeshProUGUI lblPvpMatchValue;
    [SerializeField]
    private TMPro.TextMeshProUGUI lblPvpRankValue;
    [SerializeField]
    private TMPro.TextMeshProUGUI lblPvpRatingValue;
    [SerializeField]
    private RectTransform frame;
    [SerializeField]
    private RectTransform chooseAvatar;

    /// <summary>
    /// False while the popup or avatar chooser is animating in, so Hide and GoToGyroList return
    /// without acting.
    /// </summary>
    private bool canClick;
    /// <summary>
    /// Header back handler captured in Show, given back to the device back button when Hide runs
    /// away from the home screen.
    /// </summary>
    private Action backAction;

    [SerializeField]
    private GameObject addFriendButton;
    [SerializeField]
    private GameObject messagesButton;
    [SerializeField]
    private GameObject friendRequestedSend;
    public Image avatar;
    public Image gyroIcon;

    private PlayerInfoData currPlayerInfoData;

    public void SetAvatar(Sprite avatarIcon)
    {
        UIManager.Instance.SetAvatarIcon(avatarIcon);
        avatar.sprite = avatarIcon;
    }

    public void BackToHome()
    {
        AudioManager.Instance.PlaySFX(SFX.back_button);
        UIManager.Instance.SetState(UIManager.ViewState.Home, true);
    }

    /// <summary>
    /// Alpha 100 of 255 gives a partly see-through black backdrop; the other branch makes it fully
    /// transparent.
    /// </summary>
    public void UseDimmer(bool isUse)
    {
        if (isUse)
            dimmerBack.color = new Color32(0, 0, 0, 100);
        else
            dimmerBack.color = new Color32(255, 255, 255, 0);
    }

    /// <summary>
    /// Every call resets the other-player state and hides all three social buttons first, so
    /// nothing from an earlier profile carries over.
    /// </summary>
    public void Show(PlayerInfoData pd)
    {
        nSocialOtherPlayer = null;
        idOtherPlayer = 0;
        // Taken before this popup sets its own back callbacks, so Hide can restore it later.
        backAction = UIManager.Instance.GetHeaderUI().OnBtnBackClicked;
        canClick = false;
        addFriendButton.SetActive(false);
        messagesButton.SetActive(false);
        friendRequestedSend.SetActive(false);

        // Frame fades in over 0.4 s while its height grows 0 to 1.1 in 0.2 s, then settles to 1 in
        // the next 0.2 s.
        LeanTween.alpha(frame, 1f, 0.4f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(0f, 0f, 0f));
        LeanTween.scale(frame, new Vector3(1f, 1.1f, 1f), 0.2f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1f, 0f, 1f));
        LeanTween.scale(frame, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1f, 1.1f, 1f));
        gameObject.SetActive(true);

        UIManager.Instance.SetBtnBackCallback(BackToHome);

        gyroIcon.sprite = ResourceManager.Instance.GetSprite(pd.gyroIconName);

        currPlayerInfoData = pd;

        // Names are filled 0.1 s later by SetTextMeshDelayed, which reads currPlayerInfoData, so
        // it must be assigned above this call.
        Invoke("SetTextMeshDelayed", 0.1f);

        // The own profile is found by nickname equality; it uses the local AvatarId instead of
        // pd.avatarSpriteName.
        if (currPlayerInfoData.playerName == UserDataManager.Nickname)
        {
            string iconNameFinal = UIManager.Instance.GetAvatarIconName(UserDataManager.AvatarId);
            avatar.sprite = ResourceManager.Instance.GetSprite(iconNameFinal);
        }
        else
        {
            avatar.sprite = ResourceManager.Instance.GetSprite(pd.avatarSpriteName);
        }

        StartCoroutine(StartCanClick(0.4f, true));
        UIManager.Instance.SetBackButtonDevice(Hide);

        // Only another player gets the add friend button and a SYNC request.
        if (pd.playerName != UserDataManager.Nickname)
        {
            addFriendButton.SetActive(true);
            messagesButton.SetActive(false);
            X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.SYNC, -1, -1, string.Empty);
        }

        // winRate is in tenths of a percent: 525 becomes "52.5%".
        lblPvpWinRateValue.text = (pd.winRate / 10f).ToString() + "%";
        lblPvpMatchValue.text = pd.totalBattle.ToString();
        lblPvpRankValue.text = pd.rank.ToString();
        lblPvpRatingValue.text = pd.rating.ToString();

        // Moving to the last sibling draws the popup above its siblings.
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Replaces the social menu's requested list with every received entry except blacklisted ones,
    /// which NotFriend then uses to filter. With three entries, one of them BLACKLIST, the list
    /// ends with two.
    /// </summary>
    public void RefreshRequestedList(P_Social pSocial)
    {
        N_Social[] recievedArray = pSocial.socials.Collections;

        for (int j = UIManager.Instance.GetSocialMenu().playersRequested.Count - 1; j >= 0; j--)
            UIManager.Instance.GetSocialMenu().playersRequested.Remove(UIManager.Instance.GetSocialMenu().playersRequested[j]);

        for (int i = 0; i < recievedArray.Length; i++)
        {
            if (recievedArray[i].STATUS != Enums.SOCIAL_STATUS.BLACKLIST)
                UIManager.Instance.GetSocialMenu().playersRequested.Add(recievedArray[i]);
        }
    }

    /// <summary>
    /// Both flags are true when checked, so a non-null friend list is always searched. A nickname
    /// match shows the message button instead of add friend; no match, or no list at all, falls
    /// through to a server player search.
    /// </summary>
    public void SyncPlayerInfoOtherPlayer()
    {
        bool isAlreadyActive = true;
        bool cont = true;

        N_Social[] array = UIManager.Instance.GetSocialMenu().GetFriendList();
        if (array != null)
        {
            if (isAlreadyActive && cont)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    if (currPlayerInfoData.playerName == array[i].Nickname)
                    {
                        nSocialOtherPlayer = array[i];
                        addFriendButton.SetActive(false);
                        messagesButton.SetActive(true);
                        cont = false;
                        isAlreadyActive = false;
                        break;
                    }
                }

                if (cont)
                {
                    isAlreadyActive = false;
                    GameManager.Instance.SearchPlayer(currPlayerInfoData.playerName);
                }
            }
        }
        else
        {
            GameManager.Instance.SearchPlayer(currPlayerInfoData.playerName);
        }

        UIManager.Instance.makeDimmerForPopup();
        UIManager.Instance.SetBackButtonDevice(Hide);
    }

    /// <summary>
    /// By default shows the request-sent marker. Entries whose UserID is already in
    /// playersRequested are dropped, and if the viewed player remains the add friend button
    /// returns. With users 5 and 9 received and 5 already requested, only 9 is left; if 9's
    /// nickname matches, idOtherPlayer becomes 9.
    /// </summary>
    public void NotFriend(N_Social[] nSocial)
    {
        addFriendButton.SetActive(false);
        messagesButton.SetActive(false);
        friendRequestedSend.SetActive(true);

        if (nSocial != null)
        {
            if (nSocial != null || nSocial.Length != 0)
            {
                System.Collections.Generic.List<N_Social> nSocialList = new System.Collections.Generic.List<N_Social>();

                for (int i = 0; i < nSocial.Length; i++)
                {
                    nSocialList.Add(nSocial[i]);
                }

                System.Collections.Generic.List<int> isFriend = new System.Collections.Generic.List<int>();

                for (int i = 0; i < nSocialList.Count; i++)
                {
                    for (int j = 0; j < UIManager.Instance.GetSocialMenu().playersRequested.Count; j++)
                    {
                        if (nSocialList[i].UserID == UIManager.Instance.GetSocialMenu().playersRequested[j].UserID)
                        {
                            isFriend.Add(nSocialList[i].UserID);
                            break;
                        }
                    }
                }

                for (int i = 0; i < isFriend.Count; i++)
                {
                    for (int j = 0; j < nSocialList.Count; j++)
                    {
                        if (nSocialList[j].UserID == isFriend[i])
                        {
                            nSocialList.Remove(nSocialList[j]);
                            break;
                        }
                    }
                }

                // Returning here also skips setting the back button below, leaving the
                // request-sent marker shown.
                if (nSocialList.Count == 0)
                {
                    return;
                }

                N_Social[] nSocialFinal = new N_Social[nSocialList.Count];

                for (int i = 0; i < nSocialFinal.Length; i++)
                {
                    nSocialFinal[i] = nSocialList[i];
                }

                for (int i = 0; i < nSocialFinal.Length; i++)
                {
                    if (currPlayerInfoData.playerName == nSocialFinal[i].Nickname)
                    {
                        nSocialOtherPlayer = nSocialFinal[i];
                        idOtherPlayer = nSocialFinal[i].UserID;
                        addFriendButton.SetActive(true);
                        friendRequestedSend.SetActive(false);
                        break;
                    }
                }
            }
        }

        UIManager.Instance.SetBackButtonDevice(Hide);
    }

    /// <summary>
    /// Sends nothing until sync has found a social entry and the name is non-empty; the result
    /// arrives in OnAddFriendSended.
    /// </summary>
    public void AddFriend()
    {
        AudioManager.Instance.PlaySFX(SFX.button);
        if (nSocialOtherPlayer != null && currPlayerInfoData.playerName != null && currPlayerInfoData.playerName != string.Empty)
            GameManager.Instance.AddFriend(idOtherPlayer, currPlayerInfoData.playerName, OnAddFriendSended);
    }

    /// <summary>
    /// On failure nothing changes. On success the user is added to playersRequested, so a later
    /// NotFriend treats them as already requested.
    /// </summary>
    public void OnAddFriendSended(bool isSuccess)
    {
        if (isSuccess)
        {
            Hide();

            UIManager.Instance.GetSocialMenu().SetSelectedNSocial(nSocialOtherPlayer);
            UIManager.Instance.GetHeaderUI().GetUiNotificationBar().SetFriendRequestSent(nSocialOtherPlayer.Nickname);
            DataViewManager.Instance.SubstractPendingFriendRequest(nSocialOtherPlayer);
            UIManager.Instance.GetSocialMenu().SubstractPendingFriendRequest(nSocialOtherPlayer);

            UIManager.Instance.GetSocialMenu().playersRequested.Add(nSocialOtherPlayer);

            // If the social menu is open, every visible row with this nickname is hidden.
            if (UIManager.Instance.GetMenuActive() == UIManager.Instance.GetSocialMenu().gameObject)
            {
                if (UIManager.Instance.GetSocialMenu().GetListSocialCUrrActiveViews() != null)
                {
                    for (int i = 0; i < UIManager.Instance.GetSocialMenu().GetListSocialCUrrActiveViews().Length; i++)
                    {
                        if (UIManager.Instance.GetSocialMenu().GetListSocialCUrrActiveViews()[i].GetNSocial().Nickname == nSocialOtherPlayer.Nickname)
                        {
                            UIManager.Instance.GetSocialMenu().GetListSocialCUrrActiveViews()[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hide only deactivates the popup after 0.2 s, so the 0.1 s chat coroutine started here still
    /// runs; coroutines stop when their object is deactivated.
    /// </summary>
    public void SendMessage()
    {
        Hide();
        AudioManager.Instance.PlaySFX(SFX.button);
        UIManager.Instance.ShowPopup(UIManager.Popup.SocialChat);

        StartCoroutine(StartOpenPrivateChat());
    }

    private IEnumerator StartOpenPrivateChat()
    {
        yield return new WaitForSeconds(0.1f);

        UIManager.Instance.GetSocialChatPopUp().ActivatePrivateChat(nSocialOtherPlayer.UserID);
    }

    /// <summary>
    /// Only the own profile can open the chooser. canClick goes false at once and returns after 0.4
    /// s, blocking Hide and GoToGyroList during the swap.
    /// </summary>
    public void OpenChooseAvatar()
    {
        if (currPlayerInfoData.playerName == UserDataManager.Nickname)
        {
            canClick = false;

            LeanTween.alpha(frame, 0f, 0.2f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1f, 1f, 1f));
            LeanTween.scale(frame, new Vector3(0f, 0f, 0f), 0.2f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1f, 1f, 1f));

            AudioManager.Instance.PlaySFX(SFX.button);

            // Moved under the canvas as last child so it draws above everything while the frame
            // shrinks away.
            chooseAvatar.transform.SetParent(UIManager.Instance.canvas.transform);
            chooseAvatar.transform.SetAsLastSibling();

            LeanTween.alpha(chooseAvatar, 1f, 0.4f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(0f, 0f, 0f));
            LeanTween.scale(chooseAvatar, new Vector3(1f, 1.1f, 1f), 0.2f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1f, 0f, 1f));
            LeanTween.scale(chooseAvatar, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1f, 1.1f, 1f));

            StartCoroutine(StartCanClick(0.4f, true));
            UIManager.Instance.SetBackButtonDevice(CloseChooseAvatar);
        }
    }
    /// <summary>
    /// Returns the chooser under this object and reverses the swap; canClick is left as it is, and
    /// the device back button goes back to Hide.
    /// </summary>
    public void CloseChooseAvatar()
    {
        AudioManager.Instance.PlaySFX(SFX.back_button);

        chooseAvatar.transform.SetParent(this.gameObject.transform);
        chooseAvatar.transform.SetAsLastSibling();

        LeanTween.alpha(frame, 1f, 0.4f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(0f, 0f, 0f));
        LeanTween.scale(frame, new Vector3(1f, 1.1f, 1f), 0.2f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(0f, 0f, 0f));
        LeanTween.scale(frame, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1f, 1.1f, 1f));

        LeanTween.alpha(chooseAvatar, 0f, 0.2f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1f, 1f, 1f));
        LeanTween.scale(chooseAvatar, new Vector3(0f, 0f, 0f), 0.2f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1f, 1f, 1f));

        UIManager.Instance.SetBackButtonDevice(Hide);
    }

    public void GoToGyroList()
    {
        if (currPlayerInfoData.playerName == UserDataManager.Nickname)
        {
            if (canClick == true)
            {
                AudioManager.Instance.PlaySFX(SFX.button);
                Hide();

                // Opens the gyro list unless it is already the active menu.
                if (UIManager.Instance.GetMenuActive() != UIManager.Instance.GetManageGyroList().gameObject)
                {
                    UIManager.Instance.ShowManageGyroList();
                }
            }
        }
    }

    private IEnumerator StartCanClick(float timer, bool isTrue)
    {
        yield return new WaitForSeconds(timer);
        canClick = isTrue;
    }

    /// <summary>
    /// Does nothing while canClick is false. The frame fades over 0.3 s and flattens to half height
    /// in 0.2 s, then the coroutine deactivates it.
    /// </summary>
    public void Hide()
    {
        if (canClick == true)
        {
            LeanTween.alpha(frame, 0f, 0.3f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1f, 1f, 1f));
            LeanTween.scale(frame, new Vector3(1f, 0.5f, 1f), 0.2f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1f, 1f, 1f));

            UIManager.Instance.RemoveDimmerForPopup();
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(disablePlayerInfo());
            }

            // The home screen gets its own back handler; any other screen gets the header action
            // saved in Show.
            if (UIManager.Instance.GetHomeUI().gameObject.activeInHierarchy)
            {
                UIManager.Instance.SetBackButtonDevice(UIManager.Instance.CheckBackOnHome);
            }
            else
            {
                UIManager.Instance.SetBackButtonDevice(backAction);
            }


        }
    }

    private IEnumerator disablePlayerInfo()
    {
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
    }

    private void SetTextMeshDelayed()
    {
        lblPlayerName.text = currPlayerInfoData.playerName.ToUpper();
        lblGyroName.text = currPlayerInfoData.gyroName.ToUpper();
    }
}
