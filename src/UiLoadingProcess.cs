/*
 * Drives a loading overlay whose spinner and text stay hidden after Show until ShowIcon reveals
 * them, while a 60-second watchdog writes a retry count to the text and retries the client
 * connection every 15 seconds. Start builds the six-frame spinner and caches the loading label and
 * the text component that timeOut writes to. Show restarts the watchdog and sets the public
 * isStillLoading flag. Hide clears that flag, stops the watchdog and deactivates at once. If the
 * 60 seconds pass while still loading, a popup offers to quit and the overlay hides itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class UiLoadingProcess : MonoBehaviour
{
    [SerializeField]
    private Image loadingIcon;
    [SerializeField]
    private Sprite[] loadingIconSprite;
    [SerializeField]
    private GameObject text;
    private TextMeshProUGUI txtLoading;

    public bool isStillLoading = false;
    static System.Action mf;
    /// <summary>
    /// Written to the text at the start of every watchdog run, before any retry count replaces it.
    /// </summary>
    private string str = string.Empty;
    private Coroutine timeOutRoutine;

    void Start()
    {
        loadingIconSprite = new Sprite[6];
        for (int i = 84; i <= 89; i++)
        {
            loadingIconSprite[i - 84] = SingletonMonoBehaviour<ResourceManager>.Instance.tp2[i];
        }
        LeanTween.play(loadingIcon.GetComponent<RectTransform>(), loadingIconSprite).setFrameRate(30f).setEase(LeanTweenType.easeInQuad).setRepeat(-1);

        str = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_loading");
        // Stays null if the text object has no TextMeshProUGUI child; timeOut checks for null
        // before each write.
        txtLoading = text.GetComponentInChildren<TextMeshProUGUI>();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        loadingIcon.gameObject.SetActive(false);
        text.SetActive(false);
        if (timeOutRoutine != null)
        {
            StopCoroutine(timeOutRoutine);
        }
        timeOutRoutine = StartCoroutine(timeOut());
        isStillLoading = true;
        // Icon and text stay hidden until some caller uses ShowIcon.
        HideIcon();
    }

    public void ShowIcon() {
        loadingIcon.gameObject.SetActive(true);
        text.SetActive(true);
    }

    public void HideIcon() {
        loadingIcon.gameObject.SetActive(false);
        text.SetActive(false);
    }

    public void Hide()
    {
        isStillLoading = false;
        if (timeOutRoutine != null)
        {
            StopCoroutine(timeOutRoutine);
            timeOutRoutine = null;
        }
        if (gameObject.activeInHierarchy)
        {
            // Deactivates immediately, with no delayed hide as in UiLoading.
            gameObject.SetActive(false);
        }
    }
    public IEnumerator timeOut()
    {
        if(txtLoading != null)
        {
            txtLoading.text = str;
        }
        string frmt = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_retrying");
        for (int i = 0; i < 60; i++)
        {
            // From i = 5 on, the label becomes the retry format filled with i + 1, so 6, 7 and so
            // on up to 60; this is skipped when the retrying label is empty.
            if (i > 4 && frmt != string.Empty)
            {
                if (txtLoading != null)
                {
                    txtLoading.text = string.Format(frmt, i + 1);
                }
            }
            // i % 15 == 0 holds at 0, 15, 30 and 45, so a disconnected client is retried on the
            // first tick and then every 15 seconds.
            if (i % 15 == 0 && !X_Client.Instance.IsConnected)
            {
                X_Client.Instance.Retry();
            }
            yield return new WaitForSeconds(1);

        }
        if (isStillLoading)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
                SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_unable_connect")
                , SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_restart_game")
                , SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_okay"), string.Empty, Application.Quit, false, true);
            // Hide clears the flag and deactivates the overlay, and icon and text are switched off
            // too.
            Hide();
            loadingIcon.gameObject.SetActive(false);
            text.SetActive(false);
        }
    }
}
