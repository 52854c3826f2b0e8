/*
 * Renders one chat message row in either a self or an other layout. Init picks the layout by chat
 * type, fills the name, message and avatar, moves the row to the end of its parent and activates
 * it. The self avatar comes from the local player's avatar ID rather than the passed icon name,
 * and it is refreshed on each enable. Clicking either avatar button sends an inspect request for
 * the stored sender name and shows the loading overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using X_Framework;

public class ItemListChat : MonoBehaviour
{
    public TextMeshProUGUI nameOtherLabel;
    public TextMeshProUGUI msgOtherLabel;
    public TextMeshProUGUI nameSelfLabel;
    public TextMeshProUGUI msgSelfLabel;
    public ChatType type;
    string name;
    public RectTransform rect;
    public GameObject otherContainer;
    public GameObject selfContainer;
    [SerializeField]
    Image otherAvatar;
    [SerializeField]
    Image selfAvatar;
    [SerializeField]
    Button selfBtn;
    [SerializeField]
    Button otherBtn;
    /// <summary>
    /// A chat type other than Self or Other fills nothing but still moves and activates the row.
    /// </summary>
    public void Init(string name, string message, string avatarIconName, ChatType type)
    {
        this.type = type;
        switch (type)
        {
            case ChatType.Other:
                InitOther(name, message , avatarIconName);
                break;
            case ChatType.Self:
                InitSelf(name, message, avatarIconName);
                break;
            default:
                break;
        }

        // Making the row the last sibling places it after the existing rows in its parent's order.
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
    }

    public void Init(Chat chat)
    {
        name = this.name;
        Init(chat.name, chat.message, chat.avatarId, chat.type);
    }

    public void DeInit()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Deactivating first means the SetActive(true) in Init fires OnEnable again, which refreshes
    /// the self avatar of the reused row.
    /// </summary>
    public void Recycle(N_Chat nChat, ChatType type)
    {
        gameObject.SetActive(false);
        Init(nChat.Sender, nChat.Message, nChat.AvatarIconName, type);
    }
    void InitSelf(string name, string message, string avatarIconName)
    {
        selfContainer.SetActive(true);
        otherContainer.SetActive(false);
        nameSelfLabel.text = name;
        this.name = name;
        msgSelfLabel.text = message;
        // The avatarIconName argument is ignored for self messages; the icon comes from the
        // player's current avatar ID.
        string tempAvatarIconName = SingletonMonoBehaviour<UIManager>.Instance.GetAvatarIconName(UserDataManager.AvatarId);
        selfAvatar.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(tempAvatarIconName);
    }

    private void OnEnable()
    {
       if(type == ChatType.Self)
        {
            string tempAvatarIconName = SingletonMonoBehaviour<UIManager>.Instance.GetAvatarIconName(UserDataManager.AvatarId);
            selfAvatar.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(tempAvatarIconName);
        }
    }

    void InitOther(string name, string message , string avatarIconName)
    {
        otherContainer.SetActive(true);
        selfContainer.SetActive(false);
        nameOtherLabel.text = name;
        this.name = name;
        msgOtherLabel.text = message;
        // Other players' avatars go through GetAvatar, a different lookup from the GetSprite used
        // for self.
        otherAvatar.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetAvatar(avatarIconName);
    }

    void Start()
    {
        selfBtn.onClick.AddListener(ClickInspectPlayer);
        otherBtn.onClick.AddListener(ClickInspectPlayer);
    }

    void ClickInspectPlayer()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.menu_button);
        SingletonMonoBehaviour<GameManager>.Instance.isPlayerInfo = true;
        SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().UseDimmer(true);
        // Inspects by the name last stored by InitSelf or InitOther, with the dimmer on and the
        // loading overlay switched on right after sending.
        X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.INSPECT,-1,-1,name);
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        
    }
}
