/*
 * Runs the in-game pause panel: it loads saved music, sound and graphics choices from PlayerPrefs
 * into sliders and toggles, writes them back as the player changes them, and pushes volume to
 * AudioManager and graphics to QualitySettings. Show pops the frame in, swaps the pause button
 * out, hides the touch controls and lifts the header above the panel, then makes Hide the device
 * back action. Hide saves the volumes, reverses those steps, resumes the game and deactivates the
 * panel once its 0.2 s close tween ends. Init should run first, because until it does sfxSaved and
 * bgmSaved hold -1 and Hide would write that to PlayerPrefs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UiPause : MonoBehaviour
{
    [SerializeField]
    private RectTransform framePause;

    public Slider bgmSlider;
    public Slider sfxSlider;

    public Toggle graphicLow;
    public Toggle graphicMed;
    public Toggle graphicHigh;

    public const string SFX_SAVED_STRING = "sfxSaved";
    public const string BGM_SAVED_STRING = "bgmSaved";
    public const string GRAPHICS_SAVED_STRING = "graphicSaved";

    private const int graphicLowVal = 0;
    private const int graphicMedVal = 1;
    private const int graphicHighVal = 2;

    private float bgmVol;
    private float sfxVol;

    /// <summary>
    /// -1 means the value has not been read from PlayerPrefs yet; GetGraphicSettings checks
    /// graphicSaved against it.
    /// </summary>
    private float sfxSaved = -1f;
    private float bgmSaved = -1f;
    private int graphicSaved = -1;
    private int vibrationSaved = -1;

    /// <summary>
    /// With no saved keys, both volumes start at 1 and graphics at 1, which selects the medium
    /// toggle.
    /// </summary>
    public void Init()
    {
        sfxSaved = PlayerPrefs.GetFloat(SFX_SAVED_STRING, 1f);
        ChangeSFXSlider(sfxSaved);

        bgmSaved = PlayerPrefs.GetFloat(BGM_SAVED_STRING, 1f);
        ChangeBGMSlider(bgmSaved);

        bgmVol = bgmSaved;
        sfxVol = sfxSaved;

        graphicSaved = PlayerPrefs.GetInt(GRAPHICS_SAVED_STRING, 1);
        ChangeGraphicToggle(graphicSaved);
    }

    private void ChangeBGMSlider(float value)
    {
        bgmSlider.value = value;
    }

    private void ChangeSFXSlider(float value)
    {
        sfxSlider.value = value;
    }

    /// <summary>
    /// Keeps exactly one toggle on; any value other than 0, 1 or 2 leaves all three toggles as they
    /// are.
    /// </summary>
    private void ChangeGraphicToggle(int value)
    {
        switch (value)
        {
            case graphicLowVal:
            graphicLow.isOn = true;
            graphicMed.isOn = false;
            graphicHigh.isOn = false;
            break;
            case graphicMedVal:
            graphicLow.isOn = false;
            graphicMed.isOn = true;
            graphicHigh.isOn = false;
            break;
            case graphicHighVal:
            graphicLow.isOn = false;
            graphicMed.isOn = false;
            graphicHigh.isOn = true;
            break;
        }
    }

    /// <summary>
    /// Reads the slider rather than an argument, so it fits a slider change event; the volume is
    /// applied and saved at once, not only when the panel closes.
    /// </summary>
    public void SetBGMVolume()
    {
        bgmSaved = bgmSlider.value;
        AudioManager.Instance.ChangeBGMVolume(bgmSaved);
        PlayerPrefs.SetFloat(BGM_SAVED_STRING, bgmSlider.value);
    }

    public void SetSFXVolume()
    {
        sfxSaved = sfxSlider.value;
        AudioManager.Instance.ChangeSFXVolume(sfxSaved);
        PlayerPrefs.SetFloat(SFX_SAVED_STRING, sfxSlider.value);
    }


    /// <summary>
    /// Lazily loads the graphics choice when Init has not run yet, falling back to 1 (medium).
    /// </summary>
    public int GetGraphicSettings()
    {
        if (graphicSaved == -1)
        {
            graphicSaved = PlayerPrefs.GetInt(GRAPHICS_SAVED_STRING, 1);
        }

        return graphicSaved;
    }

    /// <summary>
    /// The choice is stored before the isOn checks, so every call records settings even when its
    /// toggle is off.
    /// </summary>
    public void SetGraphicSettings(int settings)
    {
        AudioManager.Instance.PlaySFX(SFX.button);

        graphicSaved = settings;
        PlayerPrefs.SetInt(GRAPHICS_SAVED_STRING, settings);

        // Toggles fire their callback when switched off too; checking isOn means only the toggle
        // being turned on changes the quality level, low to index 6, medium 7, high 8.
        if (settings == graphicLowVal && graphicLow.isOn)
        {
            QualitySettings.SetQualityLevel(6);
        }
        else if (settings == graphicMedVal && graphicMed.isOn)
        {
            QualitySettings.SetQualityLevel(7);
        }
        else if (settings == graphicHighVal && graphicHigh.isOn)
        {
            QualitySettings.SetQualityLevel(8);
        }

    }

    public void Show()
    {
        bgmVol = bgmSaved;
        sfxVol = sfxSaved;

        // Pops the frame in: scale 0 to 1.1 over 0.1 s, then back to 1 after a 0.1 s delay, while
        // alpha fades 0 to 1 over 0.2 s.
        LeanTween.scale(framePause, new Vector3(1.1f, 1.1f, 1.1f), 0.1f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(0f, 0f, 0f));
        LeanTween.scale(framePause, new Vector3(1f, 1f, 1f), 0.1f).setDelay(0.1f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1.1f, 1.1f, 1.1f));

        LeanTween.alpha(framePause, 1f, 0.2f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(0f, 0f, 0f));

        gameObject.SetActive(true);
        // Disabling the pause button stops it reopening the panel while the panel is open.
        UIManager.Instance.GetGameplayUI.GetPauseButton().enabled = false;
        UIManager.Instance.GetGameplayUI.GetPauseButton().gameObject.SetActive(false);


        // Hides the touch controls and moves the header under the canvas as its last child, so it
        // draws above the pause frame.
        HideGameplayUI(false, false);

        UIManager.Instance.SetBackButtonDevice(Hide);

    }

    public void Hide()
    {
        PlayerPrefs.SetFloat(SFX_SAVED_STRING, sfxSaved);
        PlayerPrefs.SetFloat(BGM_SAVED_STRING, bgmSaved);

        LeanTween.scale(framePause, new Vector3(1.1f, 1.1f, 1.1f), 0.1f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1f, 1f, 1f));
        LeanTween.scale(framePause, new Vector3(.4f, .4f, 0.4f), 0.1f).setDelay(0.1f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1.1f, 1.1f, 1.1f));
        LeanTween.alpha(framePause, 0f, 0.2f).setEase(LeanTweenType.easeOutCubic).setFrom(new Vector3(1f, 1f, 1f));

        // A coroutine cannot start on an inactive object, so the delayed deactivation runs only if
        // the panel is still showing.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(StartHide());
        }

        UIManager.Instance.GetGameplayUI.GetPauseButton().enabled = true;
        UIManager.Instance.GetGameplayUI.GetPauseButton().gameObject.SetActive(true);

        UIManager.Instance.RemoveDimmerForPopup();
        GameplayManager.Instance.PauseOrResumeGame(false);
        HideGameplayUI(true, true);
        UIManager.Instance.SetBackButtonDevice(UIManager.Instance.GetGameplayUI.Pause);
    }

    private IEnumerator StartHide()
    {
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sibling order sets draw order in Unity UI: first sibling draws beneath the rest, last
    /// sibling draws on top of them.
    /// </summary>
    public void HideGameplayUI(bool parentIsGameplayUI, bool setActiveUI)
    {
        UIManager.Instance.GetGameplayUI.GetBasicAttack().gameObject.SetActive(setActiveUI);
        UIManager.Instance.GetGameplayUI.GetSkillUI().gameObject.SetActive(setActiveUI);
        UIManager.Instance.GetGameplayUI.GetItemUI().gameObject.SetActive(setActiveUI);
        UIManager.Instance.GetGameplayUI.leftJoystick.gameObject.SetActive(setActiveUI);
        if (parentIsGameplayUI)
        {
            UIManager.Instance.GetGameplayUI.GetHeaderUI().transform.SetParent(UIManager.Instance.GetGameplayUI.transform);
            UIManager.Instance.GetGameplayUI.GetHeaderUI().transform.SetAsFirstSibling();
        }
        else
        {
            UIManager.Instance.GetGameplayUI.GetHeaderUI().transform.SetParent(UIManager.Instance.canvas.transform);
            UIManager.Instance.GetGameplayUI.GetHeaderUI().transform.SetAsLastSibling();
        }
        
    }

    /// <summary>
    /// Deactivates the panel at once and skips everything Hide restores: pause button, controls,
    /// header, dimmer and game resume.
    /// </summary>
    public void PauseToQuit()
    {
        gameObject.SetActive(false);
    }

    public void Quit()
    {
        UIManager.Instance.ShowPopup(UIManager.Popup.QuitPopup);
    }
}
