/*
 * Shows one selectable recipient's avatar and nickname from an N_Social. The getters return what
 * is currently displayed, and the button is looked up on the avatar image's object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemSelectRecipient : MonoBehaviour {

    #region Serialized fields
    [SerializeField]
    private Image imgRecipient;

    [SerializeField]
    private TextMeshProUGUI txtNickname;
    #endregion

    private Button btnObject;

    #region Public methods

    public void SetData(N_Social player) {
        this.imgRecipient.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetAvatar(player.AvatarIconName);
        this.txtNickname.text = player.Nickname;

        // GetButtonObject returns null until SetData has run.
        this.btnObject = this.imgRecipient.GetComponent<Button>();
    }

    public Button GetButtonObject() {
        return this.btnObject;
    }

    public Sprite GetAvatarSprite() {
        return this.imgRecipient.sprite;
    }

    public string GetNickname() {
        return this.txtNickname.text;
    }
    #endregion
}
