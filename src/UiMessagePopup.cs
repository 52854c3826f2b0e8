/*
 * Runs a modal message popup with optional yes, no and close buttons. SetData calls Show, fills
 * the labels and stores the yes callback. Show plays a scale-and-fade intro and, through
 * StartCanClick, enables input and the dimmer after 0.4 s. Taps and the device back button are
 * ignored while canClick is false, and Hide clears it again before its 0.2 s outro, so each
 * opening accepts one action.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiMessagePopup : MonoBehaviour {
	[SerializeField] private RectTransform frame;
	[SerializeField] private TextMeshProUGUI lblMessageTitle;
	[SerializeField] private TextMeshProUGUI lblMessage;
	[SerializeField] private TextMeshProUGUI lblNo;
	[SerializeField] private TextMeshProUGUI lblYes;
	[SerializeField] private Button buttonNo;
	[SerializeField] private Button buttonYes;
	[SerializeField] private Button buttonClose;
	
	/// <summary>
	/// Gates Hide, NoButton and YesButton; it is false during the intro and from the moment any
	/// close starts.
	/// </summary>
	private bool canClick;

	public Action OnBtnBackClicked;
	public void Show () {
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice (null);
		canClick = false;
		gameObject.SetActive (true);	
		transform.SetAsLastSibling ();
		// Pops from 0 to 1.1 over 0.2 s, then settles from 1.1 to 1 starting at 0.2 s, so the
		// intro ends at 0.4 s, when StartCanClick enables input.
		LeanTween.scale (frame, new Vector3 (1.1f,1.1f,1.1f), 0.2f).setEase (LeanTweenType.easeInQuad).setFrom (new Vector3 (0,0,0));
		LeanTween.scale (frame, new Vector3 (1,1,1), 0.2f).setDelay (0.2f).setEase (LeanTweenType.easeInQuad).setFrom (new Vector3 (1.1f,1.1f,1.1f));
		LeanTween.alpha (frame, 1, 0.3f).setEase (LeanTweenType.easeInQuad).setFrom (new Vector3 (0,0,0));
		StartCoroutine (StartCanClick (0.4f, true));
	}

	public void Hide()
	{
		if (canClick)
		{
			SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(null);
			canClick = false;
			LeanTween.scale (frame, new Vector3 (1.1f,1.1f,1), 0.1f).setEase (LeanTweenType.easeInQuad).setFrom (new Vector3 (1f,1f,1f));
			LeanTween.scale (frame, new Vector3 (0.3f,0.3f,0.3f), 0.1f).setDelay (0.1f).setEase (LeanTweenType.easeInQuad).setFrom (new Vector3 (1.1f,1.1f,1.1f));
			LeanTween.alpha (frame, 0, 0.2f).setEase (LeanTweenType.easeInQuad).setFrom (new Vector3 (1,1,1));
			
            SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
			// StartCoroutine cannot run on an inactive GameObject, so the delayed deactivation is
			// started only while the popup is shown.
			if (gameObject.activeInHierarchy) {
				StartCoroutine (StartHide ());
			}
		}
	}

	/// <summary>
	/// Closes at once, with no outro and without restoring the device back button.
	/// </summary>
	public void ForceHide()
	{
		canClick = false;
		SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Waits out the 0.2 s outro, then hands the device back button to CheckBackOnHome or to the
	/// header's back handler, depending on which menu is active.
	/// </summary>
	IEnumerator StartHide () {
		yield return new WaitForSeconds (0.2f);
		gameObject.SetActive (false);
		if (SingletonMonoBehaviour <UIManager>.Instance.GetMenuActive () == SingletonMonoBehaviour <UIManager>.Instance.GetHomeUI().gameObject) {
			SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice (SingletonMonoBehaviour <UIManager>.Instance.CheckBackOnHome);
		}else {
			SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice (SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
		}
	}
    
	/// <summary>
	/// The first line runs synchronously inside Show, before SetData sets NoButton; after the
	/// delay, Hide replaces NoButton as the back handler.
	/// </summary>
	IEnumerator StartCanClick (float timer, bool isTrue) {
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice (null);
		yield return new WaitForSeconds (timer);
		canClick = isTrue;
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice (Hide);
		SingletonMonoBehaviour<UIManager>.Instance.makeDimmerForPopup();
	}

	public void SetData(string messageTitle, string message, string textYes, string textNo, Action callback = null, bool hasBtnClose = true)
    {
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice (null);
		Show();
		lblYes.text 		= textYes.ToUpper();
		lblMessageTitle.text= messageTitle.ToUpper();
		lblMessage.text 	= message;
		// The labels are written now and again after the next fixed update.
		StartCoroutine (waitForMessage (messageTitle, message, textYes));

		buttonClose.gameObject.SetActive(hasBtnClose);

		if(textNo != string.Empty) {
			buttonNo.gameObject.SetActive(true);
			lblNo.text = textNo.ToUpper();
			StartCoroutine (waitForMessageNo (textNo));
		}else if(textNo == string.Empty){
			buttonNo.gameObject.SetActive(false);
		}

		if (textYes != string.Empty) {
			buttonYes.gameObject.SetActive(true);
			lblYes.text = textYes.ToUpper();
		}else if (textYes == string.Empty) {
			buttonYes.gameObject.SetActive(false);
		}
		
		// Only YesButton invokes this callback; NoButton and the device back button close the
		// popup without it.
		OnBtnBackClicked = callback;

		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(NoButton);
	}

	public void NoButton()
	{
		if (canClick) {
			Hide ();
			SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
		}
	}
	
	public void YesButton() {
		if (canClick) {
			Hide ();
			if (OnBtnBackClicked != null) {
				OnBtnBackClicked();
			}
		}
	}

	IEnumerator waitForMessage (string messageTitle, string message, string textYes) {
		yield return new WaitForFixedUpdate();
		lblYes.text 		= textYes.ToUpper();
		lblMessageTitle.text= messageTitle.ToUpper();
		lblYes.text 		= textYes.ToUpper();
		lblMessage.text 	= message;
	}

	IEnumerator waitForMessageNo(string textNo) {
		yield return new WaitForFixedUpdate();
		lblNo.text = textNo.ToUpper();
	}

	private void RestartGame()
	{
		Application.Quit();
	}
}
