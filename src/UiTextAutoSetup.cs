/*
 * Runs label setup on the active TextMeshProUGUI children, waits one fixed-update step, then does
 * the same for the legacy Text children.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiTextAutoSetup : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine(onStart());
	}

    private IEnumerator onStart(){
        TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();

        foreach (var t in texts){
            UiUtil.SetupLabel(t);
        }

        // Separates the two setup passes by a physics step.
        yield return new WaitForFixedUpdate();

        Text[] uTexts = GetComponentsInChildren<Text>();

        foreach (var t in uTexts){
            UiUtil.USetupLabel(t);
        }

        yield return new WaitForFixedUpdate();
    }
}
