/*
 * Runs the confirm-to-leave popup shown during a match. Show pops the frame in with a scale
 * overshoot and fade, and makes the device back button act as No. Hide plays the reverse animation
 * and gives the back button to the pause screen's Hide. Yes ends the battle, syncs energy, resets
 * gameplay, may ask for a rating and returns home with menu music. No closes this popup and
 * reopens the pause popup.
 */
using UnityEngine;

public class UiQuit : MonoBehaviour
{
    [SerializeField] private RectTransform frameQuit;

    public void Show()
    {
        // Two 0.1 s scale tweens run back to back, the second delayed by 0.1 s. The frame grows
        // from 0 to 1.1, then settles at 1, giving a 0.2 s pop.
        LeanTween.scale(frameQuit, new Vector3(1.1f, 1.1f, 1.1f), 0.1f).setEase(LeanTweenType.easeInQuad)
         .setFrom(new Vector3(0, 0, 0));

        LeanTween.scale(frameQuit, new Vector3(1f, 1f, 1f), 0.1f).setDelay(0.1f).setEase(LeanTweenType.easeInQuad)
               .setFrom(new Vector3(1.1f, 1.1f, 1.1f));

        LeanTween.alpha(frameQuit, 1f, 0.2f).setEase(LeanTweenType.easeInQuad)
             .setFrom(new Vector3(0, 0, 0));

        gameObject.SetActive(true);

        // While this popup is open, the hardware back button cancels as if No were pressed.
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(No);
    }

    public void Hide()
    {
        LeanTween.scale(frameQuit, new Vector3(1.1f, 1.1f, 1.1f), 0.1f).setEase(LeanTweenType.easeInQuad)
         .setFrom(new Vector3(1, 1, 1));

        LeanTween.scale(frameQuit, new Vector3(0.4f, 0.4f, 0.4f), 0.1f).setDelay(0.1f).setEase(LeanTweenType.easeInQuad)
               .setFrom(new Vector3(1.1f, 1.1f, 1.1f));

        LeanTween.alpha(frameQuit, 0f, 0.1f).setEase(LeanTweenType.easeInQuad)
             .setFrom(new Vector3(1, 1, 1));

        gameObject.SetActive(false);

        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetUIPause().Hide);
    }

    public void Yes()
    {
        SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetGyroboAI().SetActiveDeactiveGyrobo(true);
        SingletonMonoBehaviour<GameManager>.Instance.EndBattle();

        // A coroutine can only start on an active object, so the sync runs on the game manager,
        // which stays active after Hide below deactivates this one.
        if (SingletonMonoBehaviour<GameManager>.Instance.gameObject.activeInHierarchy)
        {
            SingletonMonoBehaviour<GameManager>.Instance.StartCoroutine(SingletonMonoBehaviour<GameManager>.Instance.SyncEnergy());
        }

        Hide();

        SingletonMonoBehaviour<GameplayManager>.Instance.ResetGame(false, false);
        SingletonMonoBehaviour<UIManager>.Instance.GetUIPause().HideGameplayUI(true, false);
        SingletonMonoBehaviour<UIManager>.Instance.TriggerRateUs();
        SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.EnableAllButton();
        SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.Home, true);
        SingletonMonoBehaviour<AudioManager>.Instance.ChangeBGMClip(BGM.menu);
    }

    public void No()
    {
        Hide();
        SingletonMonoBehaviour<UIManager>.Instance.ShowPopup(UIManager.Popup.Pause);
    }
}
