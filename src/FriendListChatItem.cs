/*
 * One friend row in the chat friend list. Set fills the avatar, nickname, rank line and online
 * status from an N_Social and stores the click callback. A click lights the active indicator and
 * hands the row to that callback. Activate, Deactivate and the unread methods let the owner
 * highlight the selected friend and count unseen messages.
 */
using UnityEngine.UI;

using System;
using UnityEngine;
using TMPro;

public class FriendListChatItem : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI playerName;
    [SerializeField] TextMeshProUGUI rank;
    [SerializeField] TextMeshProUGUI status;
    [SerializeField] GameObject activeIndicator;
    [SerializeField] Button button;
    [SerializeField] TextMeshProUGUI unreadMsg;
    [SerializeField] GameObject unreadContainer;
    [SerializeField] Image avatar;

    private Action<FriendListChatItem> onClick;
    int id;
    bool isOnline;
    int unreadMsgCount = 0;
    /// <summary>
    /// Localized rank prefix, looked up on the first Set and reused afterwards.
    /// </summary>
    string rankLbl = string.Empty;

    public string PlayerName
    {
        get {
            return playerName.text;
        }
    }

    /// <summary>
    /// Reads activeInHierarchy, so it is false whenever the row itself is inactive, even if the
    /// indicator is switched on.
    /// </summary>
    public bool isActive
    {
        get {
            return activeIndicator.activeInHierarchy;
        }
    }

    public int GetId()
    {
        return id;
    }

    private void Start()
    {
        // The listener is added once here; Set only replaces the callback it forwards to.
        button.onClick.AddListener(ClickBtn);
    }

    public void Set(N_Social nSocial, Action<FriendListChatItem> onClick = null)
    {
        if(string.IsNullOrEmpty(rankLbl))
        {
            rankLbl = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_rank");
        }
        id = nSocial.UserID;
        avatar.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetAvatar(nSocial.AvatarIconName);
        playerName.text = nSocial.Nickname;
        // The rank number is always shown as 0.
        rank.text = rankLbl + " 0";
        SetStatus(nSocial.IsOnline);

        // Passing a null callback keeps whatever callback an earlier Set stored.
        if(onClick != null)
        {
            this.onClick = onClick;
        }


    }

    public void SetStatus(bool isOnline)
    {
        if(isOnline)
        {
            status.text = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_online");
            status.color = SingletonMonoBehaviour<UIManager>.Instance.OnlineColor;
        }
        else
        {
            status.text = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_offline");
            status.color = SingletonMonoBehaviour<UIManager>.Instance.OfflineColor;

        }

        this.isOnline = isOnline;
    }

    public void Deactivate()
    {
        activeIndicator.SetActive(false);
    }

    public void Activate()
    {
        activeIndicator.SetActive(true);
        // Selecting a friend also resets that friend's unread badge to zero.
        ClearUnreadMsg();
    }

    public void ClearUnreadMsg()
    {
        unreadContainer.SetActive(false);
        unreadMsgCount = 0;
    }

    public void AddUnreadMsg()
    {
        // The count accumulates until ClearUnreadMsg or Activate resets it.
        unreadMsgCount++;
        unreadMsg.text = unreadMsgCount.ToString();
        unreadContainer.SetActive(true);
    }

    public void ClickBtn()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);

		// The indicator is lit before the callback runs, so the owner already sees this row as
		// active.
		activeIndicator.SetActive(true);

        if(onClick != null)
        {
            onClick(this);
        }
    }
}
