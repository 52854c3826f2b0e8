/*
 * PvE mode screen whose two choices open stage selection for normal or boss stages through
 * UIManager, with a back action that returns to mode selection.
 */
using UnityEngine;

public class UiSelectPveMode : MonoBehaviour
{

    #region Serialize field

    [SerializeField] private RectTransform[] button;

    #endregion

    #region Public function

    public void ShowPveNormalMode()
    {
        AudioManager.Instance.PlaySFX(SFX.menu_button);
        UIManager.Instance.ShowPveStageSelectionMode(StageType.NormalMode,true);
    }

    public void ShowPveBossMode()
    {
        AudioManager.Instance.PlaySFX(SFX.menu_button);
        UIManager.Instance.ShowPveStageSelectionMode(StageType.BossMode,true);
    }

    /// <summary>
    /// Hides this screen before asking UIManager to show mode selection.
    /// </summary>
    public void BackToSelectMode()
    {
        Hide();
        AudioManager.Instance.PlaySFX(SFX.back_button);
        UIManager.Instance.ShowSelectMode();
    }

    /// <summary>
    /// Both back paths lead to BackToSelectMode. The two buttons slide in over 0.1 s from x -700
    /// and x 700 toward the centre.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        UIManager.Instance.SetBtnBackCallback(BackToSelectMode);

        LeanTween.move(button[0], new Vector3(-169,-42,0), 0.1f).setFrom(new Vector3(-700,-42,0));
        LeanTween.move(button[1], new Vector3(125, -42, 0), 0.1f).setFrom(new Vector3(700, -42, 0));
        UIManager.Instance.SetBackButtonDevice(BackToSelectMode);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    #endregion


}
