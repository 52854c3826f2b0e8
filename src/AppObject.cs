/*
 * UI entry for one listed app, holding its icon, title and description, and opening url when the
 * download button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppObject : MonoBehaviour 
{
	public RawImage appIcon;
	public Text appTitle;
	public Text appDesc;

	public string url;

	/// <summary>
	/// Animator states are played by name, so they must exist in the attached Animator.
	/// </summary>
	public void StartAnimation()
	{
		GetComponent<Animator>().Play("app_object_fade_in");
	}

	public void StartAnimationFast()
	{
		GetComponent<Animator>().Play("app_object_fade_in_1frame");
	}

	public void CloseAnimation()
	{
		GetComponent<Animator>().Play("app_object_fade_out");
	}

	public void ClickDownload()
	{
		Application.OpenURL(url);
	}
}
