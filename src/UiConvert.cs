/*
 * Drives the result screen shown after a conversion. Show resets the panel and disables back
 * navigation. Then SetGyroConvert (a gyro was built or evolved) or SetItemConvert (an item was
 * granted) plays the animation and fills in the result text. Both paths shrink the item icon and
 * glow, and they only hand BackButton back to UIManager once the result is applied. BackButton and
 * Hide close the screen, restore menu music and destroy the 3D gyro.
 */
#pragma warning disable 1591
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiConvert : MonoBehaviour {
	[SerializeField]
	private TextMeshProUGUI lblGyroName;
	[SerializeField]
	private TextMeshProUGUI lblBuild;
	[SerializeField]
	RectTransform item;
	[SerializeField]
	RectTransform glow;
	[SerializeField]
	GameObject buildButton;
	[SerializeField]
	TextMeshProUGUI lblNamePlayer;
	[SerializeField]
	Image avatarPlayer;
	[SerializeField]
	GameObject backButton;
	[SerializeField]
	Image itemIcon;
	[SerializeField]
	RectTransform frameGetItem;
	[SerializeField]
	RectTransform frameGetGyro;
	[SerializeField]
	TextMeshProUGUI lblGetGyroBuild;
	[SerializeField]
	Image itemGetIcon;
	[SerializeField]
	TextMeshProUGUI lblItemValueGet;
	[SerializeField]
	GameObject gyrobo;
	[SerializeField]
	TextMeshProUGUI lblGetGyro;
	[SerializeField]
	TextMeshProUGUI lblGetItem;

	public GameObject[] button;

	/// <summary>
	/// Closes the menu; in the tutorial it records step 5 both in saved user data and on the
	/// tutorial manager before notifying it that the menu closed.
	/// </summary>
	public void BackButton() {
		SingletonMonoBehaviour<UIManager>.Instance.BackFromConvertMenu();

		
		//tutorial
		if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial) {
			UserDataManager.SetTutorialStep(5);
			SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.tutorialPhase = 5;
			SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.OnCloseConvertMenu();
		}
		//tutorial
		
		Hide();
	}

	private string itemId;
	
	/// <summary>
	/// Device back is cleared and the back button hidden here, and they stay that way until the end
	/// of SetGyroConvert or AnimateGetItem.
	/// </summary>
	public void Show (string id) {
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(null);
			itemId = id;
			lblNamePlayer.text = UserDataManager.Nickname;
			itemIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite (itemId);
			backButton.SetActive(false);
			avatarPlayer.sprite = SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI ().GetAvatar ().sprite;
			// Tweening from zero scale to zero scale keeps both result frames collapsed, so they
			// can later pop in from size 0.
			LeanTween.scale(frameGetItem, new Vector3(0, 0, 1), 0.1f).setFrom(new Vector3(0, 0, 1));           
			LeanTween.scale(frameGetGyro, new Vector3(0, 0, 1), 0.1f).setFrom(new Vector3(0, 0, 1));
			gameObject.SetActive(true);
			buildButton.SetActive(false);
			gyrobo.SetActive(false);
		
		
		//tutorial
			if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial) {
				SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.OnBuildedGyro();
			}
		//tutorial
	    
	}
	
	/// <summary>
	/// Sets the nickname again 0.1 s after each activation, on top of the assignment in Show.
	/// </summary>
	private void OnEnable(){
		StartCoroutine(SetPlayerName());
	}

	/// <summary>
	/// Also switches music back to the menu clip and destroys the built 3D gyro.
	/// </summary>
	public void Hide () {
		gameObject.SetActive(false);
		SingletonMonoBehaviour<AudioManager>.Instance.ChangeBGMClip (BGM.menu);
		SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().DestroyBuildedGyro ();
	}

	private IEnumerator SetPlayerName() {
		yield return new WaitForSeconds(0.1f);
		lblNamePlayer.text = UserDataManager.Nickname;
	}

	/// <summary>
	/// The third DisplayGyroPreview argument is 1 for a build and 2 for an evolve, matched with
	/// different sounds.
	/// </summary>
	public void SetGyroConvert(string GyroId, bool isBuild) {
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(null);
		frameGetItem.gameObject.SetActive (false);
		backButton.SetActive(false);

		LeanTween.scale(item, new Vector3(0, 0, 1), 0.3f).setFrom(new Vector3(1, 1, 1));
		LeanTween.scale(glow, new Vector3(0, 0, 1), 0.3f).setFrom(new Vector3(1, 1, 1));
		buildButton.SetActive(false);

		if (isBuild) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.convert_gyro);
			StartCoroutine (SingletonMonoBehaviour<UIManager>.Instance.DisplayGyroPreview (GyroId, 1, 1, this));
		} else {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.evolve_gyro);
			StartCoroutine (SingletonMonoBehaviour<UIManager>.Instance.DisplayGyroPreview (GyroId, 1, 2, this));
		}
		
		// Wrapped in a one-element array for UpdateGyro; p[0] is reused below for name, rank and
		// header.
		P_Gyro[] p = {DataViewManager.Instance.GetGyroByID(GyroId)};
		UserDataManager.Instance.UpdateGyro (p);
		
		string getGyroText;
		// Evolve text formats name, rank colour and rank name; build text uses only the name.
		if (isBuild) {
			string lbl = SingletonMonoBehaviour<DataManager>.Instance.GetLabel ("lbl_get_gyro");
			string formattedString = server.Util.GetFormattedString(lbl,p[0].name);
			getGyroText = formattedString;
		} else {
			string lbl = SingletonMonoBehaviour<DataManager>.Instance.GetLabel ("lbl_gyro_evolved");
			string formattedString = server.Util.GetFormattedString(lbl,p[0].name,p[0].rank.Color,p[0].rank.Name);
			getGyroText = formattedString;
		}
		
		lblGetGyro.text = getGyroText;

		// Notices fire only when the value is exactly 1, so 0 or 2 and above show nothing.
		int haveMega = UserDataManager.Instance.GetHaveGyroRank (GyroRank.Mega);
		int haveGiga = UserDataManager.Instance.GetHaveGyroRank (GyroRank.Giga);
		if (haveMega == 1) {
			SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetUiNotificationBar ().SetUnlockMegaRank ();
		}

		if (haveGiga == 1) {
			SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetUiNotificationBar ().SetUnlockGigaRank ();
		}

		
		//tutorial
			if(SingletonMonoBehaviour<GameManager>.Instance.isTutorial) {
				// In the tutorial the gyro goes to the tutorial manager. Outside it, a gyro whose
				// header matches the equipped one replaces it through ChangeGyro and
				// SetEquippedGyro.
				SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.pGyroSelected = p[0];
			} else if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial && p[0].header == UserDataManager.GyroEquipped.header)
		//tutorial
		{
			SingletonMonoBehaviour<GameManager>.Instance.ChangeGyro (GyroId, null);
			UserDataManager.SetEquippedGyro (p[0]);
		}	
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackButton);
	}

	/// <summary>
	/// The item frame is activated here but stays at zero scale until AnimateGetItem pops it in.
	/// </summary>
	public void SetItemConvert(string itemID, string value) {
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(null);
		frameGetItem.gameObject.SetActive (true);
		backButton.SetActive(false);

		LeanTween.scale(item, new Vector3(0, 0, 1), 0.3f).setFrom(new Vector3(1, 1, 1));
		LeanTween.scale(glow, new Vector3(0, 0, 1), 0.3f).setFrom(new Vector3(1, 1, 1));
		buildButton.SetActive(false);

		SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().PlayConvertVfx ();
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.convert_gyro);
		StartCoroutine(AnimateGetItem(itemID, value));
	}

	IEnumerator AnimateGetItem(string itemID, string value) {
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(null);
		
		// Scale 0 to 1.1 in 0.2 s, then 1.1 to 1 from 0.2 s, so the frame overshoots and settles
		// by 0.4 s while fading in over 0.3 s.
		yield return new WaitForSeconds(2.8f);
		LeanTween.scale (frameGetItem, new Vector3 (1.1f, 1.1f, 1.1f), 0.2f).setEase(LeanTweenType.easeInQuad).setFrom (new Vector3 (0, 0, 0));
		LeanTween.scale (frameGetItem, new Vector3 (1, 1, 1), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInQuad).setFrom (new Vector3 (1.1f, 1.1f, 1.1f));
		LeanTween.alpha (frameGetItem, 1, 0.3f).setEase(LeanTweenType.easeInQuad).setFrom (new Vector3 (0, 0, 0));

		itemGetIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite (itemID);
		lblItemValueGet.text = value;

		P_Item item = DataViewManager.Instance.GetItemByID(itemID);
		P_Gyro gyro = DataViewManager.Instance.GetGyroByItem(itemID);

		// Label plus upper-cased item name, then each @ becomes the upper-cased gyro name. For
		// item "coin" of gyro "ace", label "@ " gives "ACE COIN".
		string gyroName = (gyro.name).ToUpper();
		string getItemText = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_already_have_gyro")+item.name.ToUpper();
		getItemText = getItemText.Replace("@",gyroName);
		lblGetItem.text = getItemText;

		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackButton);
	}

	/// <summary>
	/// Waits 0.1 s, then assigns the DataManager label; SetText does the same for legacy Text.
	/// </summary>
	IEnumerator SetTextMesh(TextMeshProUGUI textMesh, string label) {
		yield return new WaitForSeconds(0.1f);
		textMesh.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel(label);
	}
	
	IEnumerator SetText(Text textMesh, string label) {
		yield return new WaitForSeconds(0.1f);
		textMesh.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel(label);
	}
	
	/// <summary>
	/// Uses the same overshoot pop and fade as the item frame, then shows the gyro object.
	/// </summary>
	public void ShowFrameGetGyro () {
		LeanTween.scale (frameGetGyro, new Vector3 (1.1f, 1.1f, 1.1f), 0.2f).setEase(LeanTweenType.easeInQuad).setFrom (new Vector3 (0, 0, 0));
		LeanTween.scale (frameGetGyro, new Vector3 (1, 1, 1), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInQuad).setFrom (new Vector3 (1.1f, 1.1f, 1.1f));
		LeanTween.alpha (frameGetGyro, 1, 0.3f).setEase(LeanTweenType.easeInQuad).setFrom (new Vector3 (0, 0, 0));		
		gyrobo.SetActive (true);
	}
}
