/*
 * Keeps the latest six chat lines and mirrors them into text views. Each line is coloured by
 * whether it is public, sent by the player or a whisper to the player. Start subscribes to
 * GameManager's received-chat event and UIManager's private-send event, and both feed ProcessChat.
 */
using UnityEngine;
using TMPro;

public class PublicChatBox : MonoBehaviour
{
    struct ChatItem
    {
        public string msg;
        public Color color;
    }

    private const int MAX_CHAT = 6;

    [SerializeField] GameObject fullChatContainer;
    [SerializeField] Color playerChatColor;
    [SerializeField] Color otherPlayerPublicChatColor;
    [SerializeField] Color otherPlayerWispherChatColor;
    [SerializeField] TextMeshProUGUI[] chatsView = new TextMeshProUGUI[MAX_CHAT];
    /// <summary>
    /// The oldest message sits at index 0 and the newest at MAX_CHAT - 1; empty slots have a null
    /// msg.
    /// </summary>
    ChatItem[] latestChats = new ChatItem[MAX_CHAT];

    #region handle chat
    # region received chat
    /// <summary>
    /// ChatType is not used; received chats go straight to ProcessChat.
    /// </summary>
    private void GotChat(N_Chat nChat, ChatType type)
    {
        ProcessChat(nChat);
    }
    private void ProcessChat(N_Chat nChat)
    {
        // Shifts every entry one slot toward 0, dropping index 0, and writes the new message into
        // the last slot. For example, with slots 4 and 5 filled, a new message moves them to 3 and
        // 4 and lands in 5.
        ChatItem[] tmp = new ChatItem[MAX_CHAT];
        System.Array.Copy(latestChats, 1, tmp, 0, MAX_CHAT - 1);
        tmp[MAX_CHAT - 1].msg = BuildChat(nChat);
        tmp[MAX_CHAT - 1].color = GetChatColor(nChat);
        System.Array.Copy(tmp, latestChats, MAX_CHAT);

        int chatCount = chatsView.Length;
        int chatIdx = 0;
        // Walks back from the newest slot and stops at the first empty one. With three messages,
        // slots 5, 4 and 3 are shown and chatIdx ends at 3.
        for (int i = chatCount - 1; i >= 0; i--)
        {
            if (!string.IsNullOrEmpty(latestChats[i].msg))
            {
                chatsView[i].color = latestChats[i].color;
                chatsView[i].text = latestChats[i].msg;
                chatsView[i].gameObject.SetActive(true);
                chatIdx++;
            }
            else
            {
                break;
            }
        }

        // The full chat container opens once at least two messages exist and is never closed here.
        if (chatIdx > 1)
        {
            fullChatContainer.SetActive(true);
        }
    }

    private string BuildChat(N_Chat nChat)
    {
        string msg = "[" + nChat.Sender + "]: " + nChat.Message;
        return msg;
    }

    /// <summary>
    /// Order matters: any chat with no receiver gets the public colour, even one the player sent.
    /// </summary>
    private Color GetChatColor(N_Chat nChat)
    {
        if(string.IsNullOrEmpty(nChat.Receiver))
        {
            return otherPlayerPublicChatColor;
        }
        else if(nChat.Sender ==  UserDataManager.Nickname)
        {
            return playerChatColor;
        }
        else if (nChat.Receiver == UserDataManager.Nickname)
        {
            return otherPlayerWispherChatColor;
        }
        else
        {
            return Color.white;
        }
    }

    #endregion
    #endregion
    private void Start()
    {
        SingletonMonoBehaviour<GameManager>.Instance.onChatReceived += GotChat;
        SingletonMonoBehaviour<UIManager>.Instance.onSendPrivateChat += ProcessChat;
    }
}
