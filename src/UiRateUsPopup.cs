/*
 * Decides when to ask the player for a store rating and keeps the answer in PlayerPrefs. OnEnable
 * reloads the rated flag and the stage counter. TriggerRateUs counts finished matches outside the
 * tutorial and requests the popup from the second one on. One button marks the app as rated for
 * good; the other resets the counter, so the prompt returns two matches later. Hide gives the back
 * button to whichever screen is showing.
 */
using UnityEngine;

public class UiRateUsPopup : MonoBehaviour
{
    [SerializeField] private GameObject thisGameObjectChild;
    private string linkUrl = "https://play.google.com/store/apps/details?id=com.example.app";
    private int stageEnteredCount;

    /// <summary>
    /// 0 means not yet rated and 1 means the rate button was pressed. TriggerRateUs counts only
    /// while this is 0.
    /// </summary>
    private int rated;
    private const string RATE_COUNT_STRING = "ratedCountString";
    private const string RATED_STRING = "ratedClicked";

    private void OnEnable()
    {
        if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            rated = PlayerPrefs.GetInt(RATED_STRING, 0);
            stageEnteredCount = PlayerPrefs.GetInt(RATE_COUNT_STRING, 0);

            if (rated == 1)
            {
                thisGameObjectChild.SetActive(false);
            }
            else if (rated == 0)
            {
                thisGameObjectChild.SetActive(true);
            }
        }
    }

    public void TriggerRateUs()
    {
        if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial && rated == 0)
        {
            stageEnteredCount++;
            PlayerPrefs.SetInt(RATE_COUNT_STRING, stageEnteredCount);

            // Example: on a fresh install the first match stores 1 and shows no popup. The second
            // match stores 2 and requests the popup.
            if (stageEnteredCount >= 2)
            {
                SingletonMonoBehaviour<UIManager>.Instance.ShowPopup(UIManager.Popup.RateUs);
            }
        }
    }

    public void Show()
    {
        if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();

        if (SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().gameObject.activeInHierarchy)
        {
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
        }
    }

    public void OkayButton()
    {
        // The analytics event is skipped when GyroEquipped is null or has an empty id.
        if (UserDataManager.GyroEquipped != null && UserDataManager.GyroEquipped.id != string.Empty)
        {
            Analytic.Instance.SendPlayerGyro(AnalyticType.rate_us_click, UserDataManager.GyroEquipped.id);
        }
        
        rated = 1;
        Application.OpenURL(linkUrl);
        PlayerPrefs.SetInt(RATED_STRING, rated);
        Hide();
    }

    public void NotNowButton()
    {
        if (UserDataManager.GyroEquipped != null && UserDataManager.GyroEquipped.id != string.Empty)
        {
            Analytic.Instance.SendPlayerGyro(AnalyticType.rate_us_later, UserDataManager.GyroEquipped.id);
        }

        Hide();
        rated = 0;
        stageEnteredCount = 0;
        PlayerPrefs.SetInt(RATED_STRING, rated);
        PlayerPrefs.SetInt(RATE_COUNT_STRING, stageEnteredCount);
    }
}
