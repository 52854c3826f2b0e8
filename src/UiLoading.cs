/*
 * Shows a loading overlay with a looping spinner and one random tip, and runs a 60-second watchdog
 * that retries the client connection once and, if loading is still marked active at the end, shows
 * a popup whose button quits the application. Show activates the overlay, cancels any pending
 * watchdog or delayed hide, and starts a fresh watchdog plus a tip pick. Hide clears the loading
 * flag, stops the watchdog and deactivates after one second. Close deactivates at once and opens
 * the normal-mode stage selection. isStillLoading is the flag the watchdog reads once its wait is
 * over.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

public class UiLoading : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI lblTipsDesc;
    [SerializeField]
    private Image loadingIcon;
    [SerializeField]
    private Sprite[] loadingIconSprite;

    /// <summary>
    /// Filled in Start from labels lbl_loading_1 to lbl_loading_19, so the loop bound there must
    /// match this size.
    /// </summary>
    string[] tips = new string[19];
    static System.Action me;

    bool isStillLoading = false;
    private Coroutine timeOutRoutine;
    private Coroutine hideRoutine;
    void Start()
    {
        for (int i=0;i<19;i++) {
            tips[i] = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_loading_" + (i + 1));
        }
        // Replaces any inspector-assigned sprites with six frames from tp2 entries 84 to 89,
        // stored at index i - 84 (84 goes to 0, 89 to 5).
        loadingIconSprite = new Sprite[6];
        for (int i = 84; i <= 89; i++)
        {
            loadingIconSprite[i-84] = SingletonMonoBehaviour<ResourceManager>.Instance.tp2[i];
        }
        // A repeat count of -1 loops the frame animation forever, at 30 frames per second.
        LeanTween.play(loadingIcon.GetComponent<RectTransform>(), loadingIconSprite).setFrameRate(30f).setEase(LeanTweenType.easeInQuad).setRepeat(-1);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        if (timeOutRoutine != null)
        {
            StopCoroutine(timeOutRoutine);
        }
        // Cancelling a pending delayed hide stops a Hide called just before this Show from
        // deactivating the overlay a second later.
        if (hideRoutine != null)
        {
            StopCoroutine(hideRoutine);
            hideRoutine = null;
        }
        timeOutRoutine = StartCoroutine(timeOut());
        StartCoroutine(tipsLoading());
        
        // The watchdog reads this flag only after its 60 waits, so setting it after starting the
        // coroutine is enough.
        isStillLoading = true;
    }
    public void Hide()
    {
        isStillLoading = false;
        if (timeOutRoutine != null)
        {
            StopCoroutine(timeOutRoutine);
            timeOutRoutine = null;
        }
        // Coroutines cannot start on an inactive object, so the delayed hide is scheduled only
        // while the overlay is active.
        if (gameObject.activeInHierarchy)
        {
            if (hideRoutine != null)
            {
                StopCoroutine(hideRoutine);
            }
            hideRoutine = StartCoroutine(HideLoading());
        }
    }
    IEnumerator HideLoading()
    {
        yield return new WaitForSeconds(1f);
        // Cleared first so a later Show finds no pending hide to stop.
        hideRoutine = null;
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Deactivating the object also stops its running coroutines, including the watchdog.
    /// </summary>
    public void Close() {
        isStillLoading = false;
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            SingletonMonoBehaviour<UIManager>.Instance.ShowPveStageSelectionMode(StageType.NormalMode, true);
        }
    }
    IEnumerator tipsLoading() {
        yield return new WaitForFixedUpdate();
        // The integer overload of Random.Range excludes its upper bound, so the index runs from 0
        // to 18.
        lblTipsDesc.text = tips[Random.Range(0, tips.Length)];
    }
    IEnumerator timeOut()
    {
        for (int i= 0; i < 60; i++) {
            // Checked only on the fourth tick (i == 3, about three seconds in), so at most one
            // retry is made per run.
            if (i == 3 && !X_Client.Instance.IsConnected)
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
            
        }
    }
}
