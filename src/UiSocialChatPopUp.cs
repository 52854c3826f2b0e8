/*
 * The chat popup with a public tab and a private tab. Messages appear as the server sends them,
 * one's own included (the server answers a sent message with the message it delivered). The private
 * tab lists the friends (ChatFriendsList); picking one shows the conversation with that friend. A
 * sent private message is also raised through onSendPrivateChat; an incoming one from a friend not
 * on view marks that friend unread and raises the header's new-message notice. Each list keeps its
 * last MAX_ROWS rows, reusing the oldest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UiSocialChatPopUp : MonoBehaviour
{
    private enum Tab { Public, Private }

    /// <summary>
    /// Caps both the rows kept in each container and the private messages stored in privateChats.
    /// </summary>
    private const int MAX_ROWS = 30;

    public event Action<N_Chat> onSendPrivateChat;

    [SerializeField] RectTransform frame;
    [SerializeField] GameObject tabPublic;
    [SerializeField] GameObject tabPrivate;
    [SerializeField] RectTransform containerPublic;
    [SerializeField] RectTransform containerPrivate;
    [SerializeField] ItemListChat itemListChatPrefab;
    [SerializeField] ChatFriendsList chatFriendsList;
    [SerializeField] TMP_InputField inputMessage;
    [SerializeField] TextMeshProUGUI lblReceiver;

    /// <summary>
    /// The current tab decides where SendChat sends and whether an incoming private message counts
    /// as unread.
    /// </summary>
    private Tab tab;
    /// <summary>
    /// An empty value means no friend is chosen. Private sends are then ignored, and no private
    /// rows are shown.
    /// </summary>
    private string receiver = string.Empty;
    private List<ItemListChat> publicRows = new List<ItemListChat>();
    private List<ItemListChat> privateRows = new List<ItemListChat>();
    /// <summary>
    /// Holds the last MAX_ROWS private messages across all friends. The private rows are rebuilt
    /// from it whenever a friend is picked.
    /// </summary>
    private List<N_Chat> privateChats = new List<N_Chat>();

    /// <summary>
    /// Must run before chat arrives, since it hooks the GameManager event that feeds
    /// OnChatReceived.
    /// </summary>
    public void Init()
    {
        SingletonMonoBehaviour<GameManager>.Instance.onChatReceived += OnChatReceived;
        chatFriendsList.SetSelectFriendCallback(OnFriendSelected);
    }

    public ChatFriendsList GetChatFriendList()
    {
        return chatFriendsList;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // The frame grows from zero height (y scale 0) to full size over 0.2 seconds.
        LeanTween.scale(frame, new Vector3(1f, 1f, 1f), 0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1f, 0f, 1f));
        ShowPublicTab();
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(Hide);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();

        // If the home screen is showing, back goes to its handler; otherwise back goes to the
        // header's back button.
        if (SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().gameObject.activeInHierarchy)
        {
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
        }
    }

    public void ShowPublicTab()
    {
        tab = Tab.Public;
        tabPublic.SetActive(true);
        tabPrivate.SetActive(false);
        chatFriendsList.Hide();
    }

    public void ShowPrivateTab()
    {
        ActivatePrivateChat(0);
    }

    /// <summary>
    /// Opens the private tab; a userId other than 0 selects that friend once the list is synced.
    /// </summary>
    public void ActivatePrivateChat(int userId)
    {
        tab = Tab.Private;
        tabPublic.SetActive(false);
        tabPrivate.SetActive(true);
        // ShowPrivateTab passes 0, which opens the list without picking a friend.
        chatFriendsList.Show(userId);
    }

    public void SendChat()
    {
        string message = inputMessage.text;
        if (string.IsNullOrEmpty(message))
        {
            return;
        }

        // Text on the public tab is always sent. On the private tab it is sent only to a chosen
        // friend. With no friend chosen the method returns before clearing, so the typed text
        // stays.
        if (tab == Tab.Public)
        {
            SingletonMonoBehaviour<GameManager>.Instance.SendChat(message, Enums.CHAT_COMMAND.PUBLIC);
        }
        else if (receiver != string.Empty)
        {
            SingletonMonoBehaviour<GameManager>.Instance.SendChat(message, Enums.CHAT_COMMAND.PRIVATE, receiver);

            // This N_Chat exists only for onSendPrivateChat. It is never added to privateChats;
            // the row appears when the server's copy arrives.
            N_Chat nChat = new N_Chat();
            nChat.Message = message;
            nChat.Receiver = receiver;
            nChat.Sender = UserDataManager.Nickname;
            nChat.AvatarIconName = UserDataManager.Instance.GetPuser().AvatarIconName.ToString();
            if (onSendPrivateChat != null)
            {
                onSendPrivateChat(nChat);
            }
        }
        else
        {
            return;
        }
        inputMessage.text = string.Empty;
    }

    private void OnChatReceived(N_Chat nChat, ChatType type)
    {
        // An empty Receiver marks a public message. Its rows keep the type the server reported.
        if (string.IsNullOrEmpty(nChat.Receiver))
        {
            AddRow(containerPublic, publicRows, nChat, type);
        }
        else
        {
            AddPrivateChat(nChat);
            // For example, a message from A while B's conversation is open still marks A unread,
            // as it does when the popup is hidden or the public tab is showing. The user's own
            // messages never raise the notice.
            if (type == ChatType.Other && (!gameObject.activeInHierarchy || tab != Tab.Private || receiver != nChat.Sender))
            {
                chatFriendsList.ReceivePrivateChat(nChat.Sender);
                SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetUiNotificationBar().SetHaveMessage();
            }
        }
    }

    /// <summary>
    /// Picking a friend destroys every private row and then replays the stored messages that
    /// involve that friend.
    /// </summary>
    private void OnFriendSelected(string friendName)
    {
        receiver = friendName;
        lblReceiver.text = friendName;

        foreach (ItemListChat row in privateRows)
        {
            Destroy(row.gameObject);
        }
        privateRows.Clear();
        foreach (N_Chat nChat in privateChats)
        {
            ShowIfCurrent(nChat);
        }
    }

    private void AddPrivateChat(N_Chat nChat)
    {
        privateChats.Add(nChat);
        // The 31st stored message pushes out the oldest, so at most 30 remain.
        if (privateChats.Count > MAX_ROWS)
        {
            privateChats.RemoveAt(0);
        }
        ShowIfCurrent(nChat);
    }

    private void ShowIfCurrent(N_Chat nChat)
    {
        // A message matches in either direction: sent by the friend or sent to the friend.
        if (receiver != string.Empty && (nChat.Sender == receiver || nChat.Receiver == receiver))
        {
            // Private rows get their type from the sender's name compared with the user's own
            // nickname, not from the server's type.
            ChatType type = nChat.Sender == UserDataManager.Nickname ? ChatType.Self : ChatType.Other;
            AddRow(containerPrivate, privateRows, nChat, type);
        }
    }

    private void AddRow(RectTransform container, List<ItemListChat> rows, N_Chat nChat, ChatType type)
    {
        ItemListChat row;
        // Below 30 rows a new row is created. At 30 the oldest row (index 0) is taken out, moved
        // to the end of the list and refilled, so the list stays ordered oldest first.
        if (rows.Count < MAX_ROWS)
        {
            row = Instantiate(itemListChatPrefab, container);
        }
        else
        {
            row = rows[0];
            rows.RemoveAt(0);
        }
        rows.Add(row);
        row.Recycle(nChat, type);
    }
}
