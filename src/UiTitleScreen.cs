/*
 * Drives the title screen. Start fills the version text, finds the bottom label, starts an endless
 * logo pulse, reads the stored EULA flag and begins a 5-second fallback that enables the EULA
 * button. ShowEula either skips straight to StartAccept when the flag is 1, or animates the EULA
 * panel in, loads the web view after 0.5 s and points the device back button at Disagree. Agree
 * stores the flag and also ends in StartAccept, which hides the panel after 0.3 s and calls
 * GameManager.CheckAuthentication. SelectLanguage needs SetInitializer to have been called first,
 * because it saves through the initializer and passes its progress callback to GameManager.Init.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UiTitleScreen : MonoBehaviour
{
	public Image loadingBarFill;

	[SerializeField]
	private GameObject eula;
	[SerializeField]
	private RectTransform eulaRectTransform;
	[SerializeField]
	private RectTransform backGroundWebView;
	[SerializeField]
	private WebViewPanel webView;
	[SerializeField]
	private GameObject loadedButton;
	[SerializeField]
	private GameObject unloadedButton;
	[SerializeField]
	private TextMeshProUGUI versionLabel;
	[SerializeField]
	private TextMeshProUGUI topLabel;
	[SerializeField]
	private RectTransform titleLogo;

	[SerializeField]
	private RectTransform dimmerLanguage;
	[SerializeField]
	private RectTransform languageFrame;

	private Initializer initializer;

	private const string SAVEDEULA = "eulasaved";
	/// <summary>
	/// Holds the stored "eulasaved" preference. Only the value 1 counts as accepted, and
	/// PlayerPrefs.GetInt returns 0 for a key that was never set.
	/// </summary>
	private int isSavedEula = 0;

	/// <summary>
	/// Set only in Start by a name lookup, so GetBottomLabelName and SetBottomLabel depend on Start
	/// having run and on that child label existing.
	/// </summary>
	private TextMeshProUGUI bottomLabel;

	public void SetInitializer(Initializer initializer)
	{
		this.initializer = initializer;
	}

	void Start()
	{
		versionLabel.text = "Version " + X_Client.Instance.GetVersion();

		// By default only active children are searched. The first label with the matching name is
		// kept and the loop stops there.
		TextMeshProUGUI[] labels = GetComponentsInChildren<TextMeshProUGUI>();
		foreach(TextMeshProUGUI label in labels)
		{
			if (label.name == "lbl_garsavo_all_rights_reserved")
			{
				bottomLabel = label;
				break;
			}
		}

		// The placeholder button shows until EnableButtonEeula runs, either when called directly
		// or from the 5-second fallback.
		unloadedButton.SetActive(true);
		loadedButton.SetActive(false);

		// Repeat -1 with ping-pong makes the logo scale from 1 to 1.1 and back, taking 5 s each
		// way, forever.
		LeanTween.scale(titleLogo, new Vector2(1.1f, 1.1f), 5.0f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1f, 1f, 1f)).setRepeat(-1).setLoopPingPong();

		isSavedEula = PlayerPrefs.GetInt(SAVEDEULA);
		StartCoroutine(AutoEnableEulaButton());
	}

	public string GetTopLabelName()
	{
		return topLabel.name;
	}

	public string GetBottomLabelName()
	{
		return bottomLabel.name;
	}

	public void SetTopLabel(string str)
	{
		this.topLabel.text = str;
	}

	public void SetBottomLabel(string str)
	{
		this.bottomLabel.SetText(str);
	}

	public void ShowEula()
	{
		// On the already-accepted path no panel opens. The back button is cleared and the flow
		// moves straight to authentication.
		if (isSavedEula == 1)
		{
			UIManager.Instance.SetBackButtonDevice(null);
			StartCoroutine(StartAccept());
			GameManager.Instance.eula = true;
		}
		else
		{
			eula.SetActive(true);

			// Panel and backdrop grow from a flat y of 0 to 1.1 in 0.2 s. The delayed tweens then
			// settle them to 1 between 0.2 and 0.4 s, while alpha fades in to 1 and 0.7.
			LeanTween.scale(eulaRectTransform, new Vector3(1.1f, 1.1f, 1f), 0.2f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1f, 0f, 1f));
			LeanTween.scale(backGroundWebView, new Vector3(1.1f, 1.1f, 1f), 0.2f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1f, 0f, 1f));
			LeanTween.alpha(eulaRectTransform, 1f, 0.4f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(0f, 0f, 0f));
			LeanTween.alpha(backGroundWebView, 0.7f, 0.4f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(0f, 0f, 0f));
			LeanTween.scale(eulaRectTransform, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1.1f, 1.1f, 1f
		));
			LeanTween.scale(backGroundWebView, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1.1f, 1.1f, 1f));

			StartCoroutine(StartLoadWebView());
			// While the EULA is open, the device back button acts as Disagree, which quits the
			// application.
			UIManager.Instance.SetBackButtonDevice(Disagree);
		}
		
	}

	public void ShowLanguage(bool isShow)
	{
		if (isShow)
		{
			dimmerLanguage.gameObject.SetActive(true);
			LeanTween.scale(languageFrame, new Vector3(1.1f, 1.1f, 1f), 0.2f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1f, 0f, 1f));
			LeanTween.alpha(languageFrame, 1f, 0.4f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(0f, 0f, 0f));
			LeanTween.scale(languageFrame, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1.1f, 1.1f, 1f));
		}
		else
		{
			// The frame fades out over 0.4 s and shrinks between 0.2 and 0.4 s. HideLanguage turns
			// the dimmer off at 0.5 s, after both tweens have finished.
			LeanTween.alpha(languageFrame, 0f, 0.4f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1f, 1f, 1f));
			LeanTween.scale(languageFrame, new Vector3(0f, 0f, 0f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1f, 1f, 1f));
			StartCoroutine(HideLanguage());
		}
	}

	public void SelectLanguage(int setTo)
	{
		// Indices 0 to 7 map to the languages below. An out-of-range index, or the current
		// language, leaves the setting unchanged, but the panel still closes, the language is
		// saved and initialization starts.
		if ((int)UIManager.Instance.language != setTo)
		{
			switch (setTo)
			{
				case 0:
					UIManager.Instance.SetLanguage(UIManager.Language.English);
					break;
				case 1:
					UIManager.Instance.SetLanguage(UIManager.Language.Indonesia);
					break;
				case 2:
					UIManager.Instance.SetLanguage(UIManager.Language.Japan);
					break;
				case 3:
					UIManager.Instance.SetLanguage(UIManager.Language.Korea);
					break;
				case 4:
					UIManager.Instance.SetLanguage(UIManager.Language.Cantonese);
					break;
				case 5:
					UIManager.Instance.SetLanguage(UIManager.Language.Thailand);
					break;
				case 6:
					UIManager.Instance.SetLanguage(UIManager.Language.SimplifiedCantonese);
					break;
				case 7:
					UIManager.Instance.SetLanguage(UIManager.Language.Tagalog);
					break;
			}
		}

		ShowLanguage(false);
		initializer.SaveLanguage();
		GameManager.Instance.Init(initializer.OnInitProgress);
	}

	IEnumerator HideLanguage()
	{
		yield return new WaitForSeconds(0.5f);
		dimmerLanguage.gameObject.SetActive(false);
	}

	IEnumerator StartLoadWebView()
	{
		yield return new WaitForSeconds(0.5f);
		LoadWebView();
	}

	public void LoadWebView()
	{
		webView.LoadWebView();
	}

	public void EnableButtonEeula()
	{
		unloadedButton.SetActive(false);
		loadedButton.SetActive(true);
	}

	IEnumerator AutoEnableEulaButton()
	{
		yield return new WaitForSeconds(5.0f);
		// activeInHierarchy is also false while a parent is inactive, so in that case the button
		// is enabled again.
		if(!loadedButton.activeInHierarchy)
		{
			EnableButtonEeula();
		}
	}

	public void PlaySFXBtnOK()
	{
		AudioManager.Instance.PlaySFX(SFX.button);
	}

	public void PlaySFXBtnBack()
	{
		AudioManager.Instance.PlaySFX(SFX.back_button);
	}

	public void Agree()
	{
		UIManager.Instance.SetBackButtonDevice(null);
		webView.DestroyObject();
		// Exit animation: the panel pops to 1.1, then shrinks to 0.5 from 0.2 s while fading to 0
		// over 0.3 s. StartAccept deactivates the panel at 0.3 s.
		LeanTween.scale(eulaRectTransform, new Vector3(1.1f, 1.1f, 1f), 0.4f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1f, 1f, 1f));
		LeanTween.scale(backGroundWebView, new Vector3(1.1f, 1.1f, 1f), 0.4f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1f, 1f, 1f));
		LeanTween.scale(eulaRectTransform, new Vector3(0.5f, 0.5f, 1f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1.1f, 1.1f, 1f));
		LeanTween.scale(backGroundWebView, new Vector3(0.5f, 0.5f, 1f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1.1f, 1.1f, 1f)
	);
		LeanTween.alpha(eulaRectTransform, 0f, 0.3f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1f, 1f, 1f));
		LeanTween.alpha(backGroundWebView, 0f, 0.3f).setEase(LeanTweenType.easeInOutQuad).setFrom(new Vector3(1f, 1f, 1f));

		StartCoroutine(StartAccept());
		GameManager.Instance.eula = true;
		// Setting both the field and the preference makes later ShowEula calls, in this session
		// and on later launches, take the accepted path.
		isSavedEula = 1;
		PlayerPrefs.SetInt(SAVEDEULA, 1);
	}

	IEnumerator StartAccept()
	{
		yield return new WaitForSeconds(0.3f);
		eula.SetActive(false);
		GameManager.Instance.CheckAuthentication();
	}

	public void Disagree()
	{
		UIManager.Instance.SetBackButtonDevice(null);
		webView.DestroyObject();
		Application.Quit();
	}
}
