/*
 * Mode-selection screen that plays a menu sound and asks UIManager to open the PvE or PvP
 * selector, or returns to Home.
 */
using UnityEngine;

public class UiSelectMode : MonoBehaviour
{

    #region Serialize field

    [SerializeField] private RectTransform[] button;

    #endregion

    #region Public function

    public void ShowSelectPveMode()
    {
        AudioManager.Instance.PlaySFX(SFX.menu_button);
        UIManager.Instance.ShowSelectPVEMode();
    }

    public void ShowSelectPvpMode()
    {
        AudioManager.Instance.PlaySFX(SFX.menu_button);

        UIManager.Instance.ShowSelectPVPMode();
    }

    public void BackToHome()
    {
        UIManager.Instance.SetState(UIManager.ViewState.Home, true);
    }

    /// <summary>
    /// Registers BackToHome for both the header back button and the device back button. Then slides
    /// button[0] and button[1] in from mirrored x positions over 0.1 s, so button needs at least
    /// two entries.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        UIManager.Instance.SetBtnBackCallback(BackToHome);
        LeanTween.move(button[0], new Vector3(-293,33,0),0.1f).setFrom(new Vector3(369,33,0));
        LeanTween.move(button[1], new Vector3(293,-158,0), 0.1f).setFrom(new Vector3(-369,-158,0));
        UIManager.Instance.SetBackButtonDevice(BackToHome);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    #endregion


}
