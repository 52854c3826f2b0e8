/*
 * Shows the 1vs1 matching screen with a countdown label; three seconds after it is enabled, it
 * hides itself and switches the UI to gameplay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiMatching1vs1 : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI lblPlayerGyroName;
	[SerializeField] private TextMeshProUGUI lblPlayerName;
	[SerializeField] private TextMeshProUGUI lblEnemyGyroName;
	[SerializeField] private TextMeshProUGUI lblEnemyName;
	[SerializeField] private TextMeshProUGUI lblCount;
	float countdown;

    void Update()
    {
        // Counts down from the 60 set in OnEnable, rounded by the "0" format, so 59.6 shows as 60.
        // The screen leaves after about 3 s, at around 57.
        lblCount.text = (countdown -= Time.deltaTime).ToString("0");
    }

    private void OnEnable()
    {
        countdown = 60f;
        StartCoroutine(forceIntoGameplay());
    }

    public void BackButton() {
    	
	}

	public void Show () {
		gameObject.SetActive(true);

	}

	public void Hide ()
	{
		gameObject.SetActive(false);
	}

	private void GetOpponent() {
		
		Hide();
		SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.Gameplay, true);
	}

	private IEnumerator forceIntoGameplay(){
		yield return new WaitForSeconds (3f);
		GetOpponent();
	}
}
