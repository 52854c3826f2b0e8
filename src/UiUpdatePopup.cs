/*
 * Update prompt. Start binds the button to open the store listing in the browser, Show and Hide
 * toggle the whole object, and SetVersionText puts "VER " before both the current and the latest
 * version strings.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiUpdatePopup : MonoBehaviour
{
	[SerializeField]
	private Button btnUpdate;
	[SerializeField]
	private TextMeshProUGUI currVersionText;
	[SerializeField]
	private TextMeshProUGUI latestVersionText;

	// Use this for initialization
	public void Start()
	{
		btnUpdate.onClick.AddListener(delegate { Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game"); });
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetVersionText(string currentVersion, string latestVersion)
	{
		currVersionText.text = "VER " + currentVersion;
		latestVersionText.text = "VER " + latestVersion;
	}
}
