/*
 * Button handler for choosing a tutorial avatar. It stores and reports the avatar number and
 * copies its image to the tutorial battle card. It then moves the tutorial to step and phase 1 and
 * starts loading.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarListTutorial : MonoBehaviour
{
    [SerializeField] private int intAvatar;
    [SerializeField] private Image imgAvatar;

    public void SelectAvatar()
    {
        UserDataManager.Instance.SetAvatarId(intAvatar);
        X_Client.Instance.CommandManager.DoUserActivity(Enums.USER_ACTIVITY_COMMAND.CHOOSE_AVATAR, -1, -1, intAvatar,
            string.Empty, -1);
        GameManager.Instance.tutorialManager.GetBattleCardAvatar().sprite = imgAvatar.sprite;
        UserDataManager.SetTutorialStep(1);
        GameManager.Instance.tutorialManager.tutorialPhase = 1;
        UIManager.Instance.ActivateLoadingProcess(true);
    }
}
