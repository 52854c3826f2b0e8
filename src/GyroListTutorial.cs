/*
 * A tutorial gyro entry: when enabled it loads the gyro record for its serialized id and shows
 * that gyro's icon and upper-cased name. On selection it hands its index and record to the
 * tutorial manager.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class GyroListTutorial : MonoBehaviour {
	[SerializeField] private string id;

	[SerializeField] private TextMeshProUGUI lblGyroName;
	[SerializeField] private Image gyroIcon;

	private string gyroName;
	private GyroState gyro;
	private P_Gyro pGyro;

	[SerializeField] private int intGyro;

	public void OnEnable(){
		pGyro = DataViewManager.Instance.GetGyroByID(id);
		id = pGyro.id;
		gyroIcon.sprite = ResourceManager.Instance.GetSprite (id);
		gyroName = pGyro.name.ToUpper ();
		SetText ();
	}
		
	public void SelectGyro(){
		GameManager.Instance.tutorialManager.gyroIdSelected = intGyro;
		GameManager.Instance.tutorialManager.pGyroSelected = pGyro;
		if (pGyro != null && pGyro.id != string.Empty) {
			Analytic.Instance.SendPlayerGyro (AnalyticType.tutorial_choose_gyro, pGyro.id);
		}
	}

	public void SetText(){
		// The label is filled 0.1 seconds later through Invoke, which finds the method by its name
		// string, so renaming SetTextMeshProLabel breaks this call.
		Invoke ("SetTextMeshProLabel", 0.1f);
	}

	public void Show(bool isShow){
		this.gameObject.SetActive (isShow);
	}

	private void SetTextMeshProLabel(){
		lblGyroName.text = gyroName;
		
	}
    public void Nothing(bool isSuccess) { if (isSuccess) { } }
}
