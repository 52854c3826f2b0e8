/*
 * Holds the settings popup for music and effect volume, graphics quality, vibration and language,
 * and saves each choice to PlayerPrefs. Start loads the stored values into the sliders and
 * toggles. Show takes a snapshot of the current values, animates the frame in, and allows clicks
 * after half a second. When clicks are allowed, Hide compares the values with that snapshot, sends
 * one analytics event per changed setting and animates out. The credit, language and restart
 * panels swap places with the main frame, and each one re-registers the device back button so that
 * back returns to the right screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class UiSettingsPopup : MonoBehaviour
{
    #region slider
    public Slider bgmSlider;
    public Slider sfxSlider;

    [SerializeField] private RectTransform frame;
    [SerializeField] private RectTransform frameLanguage;
    [SerializeField] private RectTransform frameRestartPopup;
    [SerializeField] private GameObject settingFrame;
    [SerializeField] private GameObject creditPopUp;
    [SerializeField] private GameObject languagePopup;
    [SerializeField] private GameObject restartPopup;
    [SerializeField] private GameObject btnBindAccountOn;
    [SerializeField] private GameObject btnBindAccountOff;
    
    public const string SFX_SAVED_STRING = "sfxSaved";
    public const string BGM_SAVED_STRING = "bgmSaved";
    public const string GRAPHICS_SAVED_STRING = "graphicSaved";
    public const string VIBRATION_SAVED_STRING = "vibrationSaved";
    /// <summary>
    /// The -1 sentinel marks a value as not yet loaded. GetGraphicSettings and GetVibrateSettings
    /// read PlayerPrefs only while their field is still -1, and Start overwrites all four fields.
    /// </summary>
    private float sfxSaved = -1;
    private float bgmSaved = -1;
    private int graphicSaved = -1;
    private int vibrationSaved = -1;
    /// <summary>
    /// These four hold the values as they were when the popup opened, set in Start and again in
    /// Show. Hide reports only the settings that differ from them.
    /// </summary>
    private float bgmVol;
    private float sfxVol;
    private int graphicAnalytic;
    private int vibrationAnalytic;
    #endregion

    #region GraphicsToggle
    public Toggle graphicLow;
    public Toggle graphicMed;
    public Toggle graphicHigh;

    /// <summary>
    /// These are the integers stored under GRAPHICS_SAVED_STRING. They match the cases in
    /// ChangeGraphicToggle.
    /// </summary>
    private const int graphicLowVal = 0;
    private const int graphicMedVal = 1;
    private const int graphicHighVal = 2;
    #endregion

    #region VibrationToggle
    public Toggle vibOn;
    public Toggle vibOff;
    #endregion

    #region Language
    [SerializeField] private Image[] languageButton;
    [SerializeField] private TextMeshProUGUI[] languageLabel;
    #endregion

    /// <summary>
    /// Hide, ShowCredit, ShowSelectLanguage and Logout do nothing while this is false. That is the
    /// case during the first 0.5 s after Show and after Hide starts.
    /// </summary>
    public bool canCLick;

    public GameObject GetSettingsFrame()
    {
        return settingFrame;
    }

    private void SetOffLanguage(UIManager.Language language)
    {
        // The Language enum's integer value is used as the array index, so languageButton must be
        // in enum order. The current language's button is greyed out.
        languageButton[(int)language].color = new Color32(50, 50, 50, 255);
    }

    #region Slider
    public void SetBGMVolume()
    {
        // The volume is applied and written at once, and Hide writes it again on close.
        bgmSaved = bgmSlider.value;
        SingletonMonoBehaviour<AudioManager>.Instance.ChangeBGMVolume(bgmSaved);
        PlayerPrefs.SetFloat(BGM_SAVED_STRING, bgmSlider.value);
    }

    public void SetSFXVolume()
    {
        sfxSaved = sfxSlider.value;
        SingletonMonoBehaviour<AudioManager>.Instance.ChangeSFXVolume(sfxSaved);
        PlayerPrefs.SetFloat(SFX_SAVED_STRING, sfxSlider.value);
    }
    #endregion

    #region Graphic
    public int GetGraphicSettings()
    {
        if (graphicSaved == -1) 
        {
            // If no value is stored, the default is graphicMedVal (1).
            graphicSaved = PlayerPrefs.GetInt(GRAPHICS_SAVED_STRING, graphicMedVal);
        }
        return graphicSaved;
    }

    public void SetGraphicSettings(int settings)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        graphicSaved = settings;
        PlayerPrefs.SetInt(GRAPHICS_SAVED_STRING, settings);
        // The value is always stored, but the quality level changes only when the toggle for that
        // value is on. For example, settings=0 with graphicLow on selects quality index 6, while
        // settings=0 with graphicLow off changes nothing.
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

    #endregion

    #region Vibration
    public int GetVibrateSettings()
    {
        if (vibrationSaved == -1) 
        {
            // The default 1 matches ChangeVibrateToggle, where 1 turns vibOn on.
            vibrationSaved = PlayerPrefs.GetInt(VIBRATION_SAVED_STRING, 1);
        }
        return vibrationSaved;
    }

    public void SetVibrateSettings(int value)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        // This only records the choice; nothing here vibrates the device.
        vibrationSaved = value;
        PlayerPrefs.SetInt(VIBRATION_SAVED_STRING, value);
    }
    #endregion

    #region Show and Hide

    public void Show()
    {
        // Ids ending in "-GA" show the active bind button. Show reads the id from UserDataManager,
        // while BindAccount reads it from X_Client.
        if (UserDataManager.Instance.UniqueId.EndsWith("-GA")) 
        {
            btnBindAccountOn.SetActive(true);
            btnBindAccountOff.SetActive(false);
        }
        else
        {
            btnBindAccountOn.SetActive(false);
            btnBindAccountOff.SetActive(true);
        }

        // Clicks stay blocked until StartCanClick fires after 0.5 s. That outlasts the 0.2 s pop
        // plus the 0.2 s settle scale tweens that follow.
        canCLick = false;
        gameObject.SetActive(true);

        restartPopup.SetActive(false);

        // The frame scales from a flat (1,0,1) up to 1.1 in 0.2 s. The tween below waits 0.2 s and
        // then brings it back to 1, giving an overshoot pop.
        LeanTween.scale(frame, new Vector3(1.1f, 1.1f, 1f), .2f)
            .setEase(LeanTweenType.easeInQuad)
            .setFrom(new Vector3(1, 0, 1));

        LeanTween.alpha(frame, 1, .4f)
            .setEase(LeanTweenType.easeInQuad)
            .setFrom(new Vector3(0, 0, 0));

        LeanTween.scale(frame, new Vector3(1, 1, 1), .2f)
            .setDelay(.2f)
            .setEase(LeanTweenType.easeInQuad)
            .setFrom(new Vector3(1.1f, 1.1f, 1f));

        // This snapshot is what Hide compares against to decide which analytics events to send.
        bgmVol = bgmSaved;
        sfxVol = sfxSaved;
        graphicAnalytic = graphicSaved;
        vibrationAnalytic = vibrationSaved;

        settingFrame.SetActive(true);

        StartCoroutine(StartCanClick(0.5f, true));

		// While the main frame is open, the device back button closes the popup.
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(Hide);
    }

    private IEnumerator StartCanClick(float timer, bool isTrue)
    {
        yield return new WaitForSeconds(timer);
        canCLick = isTrue;
    }

    public void Hide()
    {
        if (canCLick)
        {
            // The comparisons are exact, so a slider moved away and back to the same value sends
            // no event.
            if (bgmVol != bgmSaved)
            {
                SendAnalytic(bgmSaved, AnalyticType.bgm);
            }

            if (sfxVol != sfxSaved)
            {
                SendAnalytic(sfxSaved, AnalyticType.sfx);
            }

            if (graphicAnalytic != graphicSaved)
            {
                SendAnalyticGraphicVibration(graphicSaved, AnalyticType.change_graphic);
            }

            if (vibrationAnalytic != vibrationSaved)
            {
                SendAnalyticGraphicVibration(vibrationSaved, AnalyticType.change_vibration);
            }

            // Both volumes are saved again here, even though SetSFXVolume and SetBGMVolume already
            // wrote them.
            PlayerPrefs.SetFloat(SFX_SAVED_STRING, sfxSaved);
            PlayerPrefs.SetFloat(BGM_SAVED_STRING, bgmSaved);

            LeanTween.scale(frame, new Vector3(1.1f, 1.1f, 1f), .2f)
                .setEase(LeanTweenType.easeInQuad)
                .setFrom(new Vector3(1, 1, 1));

            LeanTween.scale(frame, new Vector3(0.3f, 0.3f, 0.3f), .2f)
                .setDelay(0.1f)
                .setEase(LeanTweenType.easeInQuad)
                .setFrom(new Vector3(1.1f, 1.1f, 1f));
                
            LeanTween.alpha(frame, 0, .3f)
                .setEase(LeanTweenType.easeInQuad)
                .setFrom(new Vector3(1, 1, 1));
            // The dimmer is removed at once. HideAnimation deactivates the object 0.2 s later.
            SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
            StartCoroutine(HideAnimation());
            // Setting this to false blocks a second Hide, or any other gated button, while the
            // close animation runs.
            canCLick = false;
        }
    }

    IEnumerator HideAnimation()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.back_button);
        yield return new WaitForSeconds(.2f);
        gameObject.SetActive(false);
        // After closing, the back button goes back to UIManager's home handler.
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
    }
    #endregion

    #region Init
    private void Start()
    {
        // Both volumes default to 1 when nothing has been stored.
        sfxSaved = PlayerPrefs.GetFloat(SFX_SAVED_STRING, 1);
        ChangeSFXSlider(sfxSaved);

        bgmSaved = PlayerPrefs.GetFloat(BGM_SAVED_STRING, 1);
        ChangeBGMSlider(bgmSaved);

        bgmVol = bgmSaved;
        sfxVol = sfxSaved;

        graphicSaved = PlayerPrefs.GetInt(GRAPHICS_SAVED_STRING, graphicMedVal);
        ChangeGraphicToggle(graphicSaved);

        vibrationSaved = PlayerPrefs.GetInt(VIBRATION_SAVED_STRING, 1);
        ChangeVibrateToggle(vibrationSaved);

        graphicAnalytic = graphicSaved;
        vibrationAnalytic = vibrationSaved;

        // This greys out the button for the language UIManager currently uses.
        SetOffLanguage(SingletonMonoBehaviour<UIManager>.Instance.language);
    }
    #endregion

    public void ExitGame()
    {
        // The settings popup is hidden before the confirmation appears. Choosing yes calls
        // _ExitGame.
        gameObject.SetActive(false);
        B_UIs ui = X_Client.Instance.DatabaseManager.uis;
        SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
            ui.GetContentByName("lbl_exit_game"),
            ui.GetContentByName("lbl_quit_game"),
            ui.GetContentByName("lbl_yes"),
            ui.GetContentByName("lbl_no"), 
            _ExitGame,
            true,
            true
        );
        // While the confirmation is shown, back goes to the header's back handler.
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
    }

    private void _ExitGame()
    {
        // The client disconnects first, but only if it is connected, and then the application
        // quits.
        if (X_Client.Instance.IsConnected) X_Client.Instance.Disconnect();
        canCLick = true;
        Application.Quit();
    }

    private void ChangeBGMSlider(float value)
    {
        bgmSlider.value = value;
    }

    private void ChangeSFXSlider(float value)
    {
        sfxSlider.value = value;
    }

    private void ChangeGraphicToggle(int value)
    {
        // Values outside 0 to 2 leave all three toggles unchanged.
        switch (value)
        {
            case 0:
                graphicLow.isOn = true;
                graphicMed.isOn = false;
                graphicHigh.isOn = false;
                break;
            case 1:
                graphicLow.isOn = false;
                graphicMed.isOn = true;
                graphicHigh.isOn = false;
                break;
            case 2:
                graphicLow.isOn = false;
                graphicMed.isOn = false;
                graphicHigh.isOn = true;
                break;
        }
    }

    private void ChangeVibrateToggle(int value)
    {
        // Values other than 0 and 1 leave both toggles unchanged.
        if (value == 1)
        {
            vibOn.isOn = true;
            vibOff.isOn = false;
        }
        else if (value == 0)
        {
            vibOff.isOn = true;
            vibOn.isOn = false;
        }
    }

    public void BindAccount()
    {
        if (X_Client.Instance.uniqueId.EndsWith("-GA"))
        {
            // BA is set before ShowLogin. LogOutCoroutine resets it to false.
            SingletonMonoBehaviour<GameManager>.Instance.BA = true;
            SingletonMonoBehaviour<GameManager>.Instance.ShowLogin();
        }
    }

    public void ShowCredit()
    {
        if (canCLick)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            // The credit panel replaces the main frame, and back then runs CloseCredit.
            settingFrame.SetActive(false);
            creditPopUp.SetActive(true);
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(CloseCredit);
        }
    }

	/// <summary>
	/// Unlike ShowSelectLanguage, this does not check canCLick. It restores the main frame and
	/// routes back to Hide.
	/// </summary>
	public void CloseSelectLanguage()
	{
		languagePopup.SetActive (false);
		settingFrame.SetActive (true);		
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(Hide);	
	}

	public void ShowSelectLanguage()
	{
		if (canCLick)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);

			// The language frame scales to 1.1 in 0.2 s. The next tween starts at 0.1 s and
			// settles it to 1, while alpha fades in over 0.3 s.
			LeanTween.scale(frameLanguage, new Vector3(1.1f, 1.1f, 1f), .2f)
				.setEase(LeanTweenType.easeInQuad)
				.setFrom(new Vector3(1, 0, 1));

			LeanTween.scale(frameLanguage, new Vector3(1, 1, 1), .2f)
				.setDelay(0.1f)
				.setEase(LeanTweenType.easeInQuad)
				.setFrom(new Vector3(1.1f, 1.1f, 1f));
				
			LeanTween.alpha(frameLanguage, 1, .3f)
				.setEase(LeanTweenType.easeInQuad)
				.setFrom(new Vector3(0, 0, 0));			
			
			settingFrame.SetActive (false);
			languagePopup.SetActive (true);
			SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(CloseSelectLanguage);
		}
	}

	public void CloseCredit()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.back_button);
		settingFrame.SetActive (true);
		creditPopUp.SetActive (false);
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(Hide);	
	}

    public void Logout()
    {
        if (canCLick)
        {
            StartCoroutine(LogOutCoroutine());
        }
    }

    IEnumerator LogOutCoroutine()
    {
        // The coroutine's code runs right away when started, up to the first yield. So Hide below
        // still sees canCLick as true, which Logout checked, and plays its close animation.
        DataViewManager.Instance.ClearAllHiddenPromo();
        SingletonMonoBehaviour<UIManager>.Instance.randomizeCount = 0;
        SingletonMonoBehaviour<UIManager>.Instance.fromGyroCount = 0;
        SingletonMonoBehaviour<UIManager>.Instance.fromShopCount = 0;

        SingletonMonoBehaviour<GameManager>.Instance.BA = false;
        Hide();
        canCLick = false;
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
        // The connection is reset, the "u_d" key is removed and the id and token are cleared
        // before UIManager's logout runs.
        X_Client.Instance.resetConnection();
        PlayerPrefs.DeleteKey("u_d");
        X_Client.Instance.uniqueId = string.Empty;
        X_Client.Instance.token = string.Empty;
        SingletonMonoBehaviour<GameManager>.Instance.isTutorial = true;
        // The coroutine waits one fixed update, then runs UIManager.Logout and waits for it to
        // finish.
        yield return new WaitForFixedUpdate();
        yield return StartCoroutine(SingletonMonoBehaviour<UIManager>.Instance.Logout());
    }

    private void SendAnalytic(float val, AnalyticType type)
    {
        PlayerSfxBgm data = new PlayerSfxBgm();

        // Negative values are sent as "0". Other values get one decimal place in the current
        // culture, so 0.46 becomes "0.5".
        data.value = val < 0 ? "0" : val.ToString("F1");

        if (data != null) Analytic.Instance.Send(type, data);
    }

    private void SendAnalyticGraphicVibration(int val, AnalyticType type)
    {
        PlayerIntVal data = new PlayerIntVal();

        data.val = val;

        if (data != null) Analytic.Instance.SendPlayerValInt(type, data);
    }

    public void SelectLanguage(int setTo)
	{
		// Choosing the current language does nothing. Indices 0 to 7 set a language; any other
		// differing index skips SetLanguage but still opens the restart popup.
		if ((int)SingletonMonoBehaviour<UIManager>.Instance.language != setTo)
		{
			switch (setTo)
			{
				case 0:
					SingletonMonoBehaviour<UIManager>.Instance.SetLanguage (UIManager.Language.English);
					break;
				case 1:
					SingletonMonoBehaviour<UIManager>.Instance.SetLanguage (UIManager.Language.Indonesia);
					break;
				case 2:
					SingletonMonoBehaviour<UIManager>.Instance.SetLanguage (UIManager.Language.Japan);
					break;
				case 3:
					SingletonMonoBehaviour<UIManager>.Instance.SetLanguage (UIManager.Language.Korea);
					break;
				case 4:
					SingletonMonoBehaviour<UIManager>.Instance.SetLanguage(UIManager.Language.Cantonese);
					break;
				case 5:
					SingletonMonoBehaviour<UIManager>.Instance.SetLanguage(UIManager.Language.Thailand);
					break;
				case 6:
					SingletonMonoBehaviour<UIManager>.Instance.SetLanguage(UIManager.Language.SimplifiedCantonese);
					break;
				case 7:
					SingletonMonoBehaviour<UIManager>.Instance.SetLanguage(UIManager.Language.Tagalog);
                    break;
			}
			languagePopup.SetActive (false);
			restartPopup.SetActive (true);

			// The restart popup pops in the same way as the other frames: it scales from flat to
			// 1.1, then settles to 1 from 0.1 s, while alpha fades in over 0.3 s.
			LeanTween.scale(restartPopup, new Vector3(1.1f, 1.1f, 1f), .2f)
				.setEase(LeanTweenType.easeInQuad)
				.setFrom(new Vector3(1, 0, 1));

			LeanTween.scale(restartPopup, new Vector3(1, 1, 1), .1f)
				.setDelay(0.1f)
				.setEase(LeanTweenType.easeInQuad)
				.setFrom(new Vector3(1.1f, 1.1f, 1f));
				
			LeanTween.alpha(restartPopup, 1, .3f)
				.setEase(LeanTweenType.easeInQuad)
				.setFrom(new Vector3(0, 0, 0));

            // From the restart popup, the back button quits the application through RestartGame.
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(RestartGame);
        }
	}

    public void RestartGame()
    {
        // The application only quits here; nothing in this method starts it again.
        Application.Quit();
    }
}
