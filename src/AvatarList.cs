/*
 * On a tap, plays a sound, saves the avatar number set in the Inspector, shows this button's
 * sprite in the player panel, closes the picker and sends the choice as a user activity.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AvatarList : MonoBehaviour {

	[SerializeField]
	private UiPlayerInfo uiPlayerInfo;

	[SerializeField]
	private int intAvatar;
	
    public void ChooseAvatar(){
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.menu_button);
        UserDataManager.Instance.SetAvatarId(intAvatar);
        uiPlayerInfo.SetAvatar(GetComponent<Image>().sprite);
        uiPlayerInfo.CloseChooseAvatar();
        X_Client.Instance.CommandManager.DoUserActivity(Enums.USER_ACTIVITY_COMMAND.CHOOSE_AVATAR, -1, -1, intAvatar, string.Empty, -1);
    }
}
