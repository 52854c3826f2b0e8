/*
 * PvP mode screen that routes to 1 vs 1 matching or to shadow battle, or returns to mode
 * selection. It also grows or shrinks UI items as they enter or leave its 2D trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiSelectPvpMode : MonoBehaviour
{
    public GameObject[] button;
    public Transform[] buttonPVP;
   public void PlaySFXBtnNegative()
    {
        AudioManager.Instance.PlaySFX(SFX.negative_button);
    }

    /// <summary>
    /// If the shadow battle screen has no opponent yet, shows loading and requests player, enemy
    /// and reward info from GameManager instead of switching state. Otherwise it opens the shadow
    /// battle view directly.
    /// </summary>
    public void GoToShadowBattleMode()
    {
        AudioManager.Instance.PlaySFX(SFX.menu_button);
        if (UIManager.Instance.GetShadowBattleUI().isHaveOpponent == false)
        {
            UIManager.Instance.ActivateLoadingProcess(true);
            GameManager.Instance.ShadowBattlegetInfoPlayer();
            GameManager.Instance.ShadowBattlegetInfoEnemy();
            GameManager.Instance.ShadowBattleGetInfoReward();
        }
        else
        {
            UIManager.Instance.SetState(UIManager.ViewState.ShadowBattleMode, true);
        }
    }

    public void ShowMatching1vs1()
    {
        Hide();
        AudioManager.Instance.PlaySFX(SFX.play_button);
        UIManager.Instance.SetState(UIManager.ViewState.Matching, true);
    }

    public void BackToSelectMode()
    {
        Hide();
        UIManager.Instance.HideEquipGyroOnHeader();
        AudioManager.Instance.PlaySFX(SFX.back_button);
        UIManager.Instance.ShowSelectMode();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Records this screen as the menu to return to, then points the header and device back
        // buttons to BackToSelectMode.
        UIManager.Instance.SetMenuBefore(gameObject);
        UIManager.Instance.SetBtnBackCallback(BackToSelectMode);
        UIManager.Instance.SetBackButtonDevice(BackToSelectMode);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The colliding object is expected to have a RectTransform. It grows from 425 by 321 to 475 by
    /// 371 over 0.1 s, and OnTriggerExit2D reverses this.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        LeanTween.size(collision.gameObject.GetComponent<RectTransform>(),
            new Vector2(475f,371f), 0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(425f, 321f, 0f));
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        LeanTween.size(collision.gameObject.GetComponent<RectTransform>(),
           new Vector2(425f, 321f), 0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(475f, 371f, 0f));
    }
}
