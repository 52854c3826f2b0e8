/*
 * Shows a pop-up that pages through news pages in a web view, one URL per item, then hands off to
 * the daily reward. SetData copies each item's Content into listUrl, sets the arrow buttons and
 * calls Show. Show animates the frame in and loads the first URL after a short delay, and Next and
 * Prev move listLoaded and reload the web view. Hide, also bound to the device back button,
 * destroys the web view and animates out. After the animation it deactivates the pop-up and calls
 * ShowDailyReward, which Show also calls directly when there is nothing to display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiNewsPopup : MonoBehaviour
{
    [SerializeField] RectTransform frameRectTransform=default;
    [SerializeField] RectTransform backGroundWebView=default;

    [SerializeField] GameObject nextButtonOn=default;
    [SerializeField] GameObject prevButton=default;

    [SerializeField] WebViewPanel webView=default;

    /// <summary>
    /// Content of each news item, in the order given to SetData.
    /// </summary>
    private string[] listUrl;
    /// <summary>
    /// Index in listUrl of the page now loaded, kept between 0 and listUrl.Length - 1 by Next and
    /// Prev.
    /// </summary>
    private int listLoaded;

    public void SetData(P_News[] list)
    {
        listUrl=new string[list.Length];
        for(int i=0;i<listUrl.Length;i++)
        {
            listUrl[i] = list[i].Content;
        }

        // One item hides both arrows, and more than one shows only Next, since paging starts at
        // index 0. A zero-length list leaves the arrows as they were, and Show goes straight to
        // the daily reward.
        if (list.Length == 1)
        {
            nextButtonOn.SetActive(false);
            prevButton.SetActive(false);
        }
        else if (list.Length >1)
        {
            nextButtonOn.SetActive(true);
            prevButton.SetActive(false);
        }
        listLoaded = 0;
        Show();
    }

    public void Show()
    {
        // A null list, before any SetData, makes Show do nothing.
        if (listUrl != null)
        {
            if (listUrl.Length > 0)
            {
                // Only the first URL decides whether the pop-up opens; a null or empty first URL
                // skips to the daily reward.
                if (listUrl[0] != null && listUrl[0] != string.Empty && listUrl[0] != null)
                {
                    this.gameObject.SetActive(true);

                    // Frame and background grow from flat (y = 0) to 1.1 in 0.2 s, and the delayed
                    // tweens below settle them to 1 over the next 0.2 s. Meanwhile alpha fades in
                    // over 0.4 s, to 1 for the frame and 0.7 for the background.
                    LeanTween.scale(frameRectTransform, new Vector3(1.1f, 1.1f, 1f), 0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1f, 0f, 1f));
                    LeanTween.scale(backGroundWebView, new Vector3(1.1f, 1.1f, 1f), 0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1f, 0f, 1f));
                    LeanTween.alpha(frameRectTransform, 1f, 0.4f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0f, 0f, 0f));
                    LeanTween.alpha(backGroundWebView, 0.7f, 0.4f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0f, 0f, 0f));
                    LeanTween.scale(frameRectTransform, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f, 1.1f, 1f));
                    LeanTween.scale(backGroundWebView, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f, 1.1f, 1f));
                    StartCoroutine(StartLoadWebView());
                    SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(Hide);
                }
                else
                {
                    SingletonMonoBehaviour<GameManager>.Instance.ShowDailyReward();
                }
            }
            else
            {
                SingletonMonoBehaviour<GameManager>.Instance.ShowDailyReward();
            }
        }
    }

    IEnumerator StartLoadWebView()
    {
        // Waits past the 0.4 s open animation before loading the first page.
        yield return new WaitForSeconds(0.5f);
        webView.m_url = listUrl[0];
        webView.LoadWebView();
    }

    public void Next()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        prevButton.SetActive(true);
        // Advances only when a later page exists and is non-empty. For example, with 3 URLs, index
        // 0 goes to 1 and then 2, where the Next arrow is hidden. Prev is shown even when no step
        // is taken.
        if (listLoaded < listUrl.Length - 1 && listUrl[listLoaded + 1] != null && listUrl[listLoaded + 1] != string.Empty)
        {
            listLoaded++;
            webView.m_url = listUrl[listLoaded];
            webView.LoadWebView();
            if (listLoaded == listUrl.Length - 1)
            {
                nextButtonOn.SetActive(false);
            }
        }
    }
    public void Prev()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.back_button);
        nextButtonOn.SetActive(true);
        // Mirror of Next: steps back only to a non-empty earlier URL and hides Prev on reaching
        // index 0.
        if (listLoaded >0&& listUrl[listLoaded - 1] != null && listUrl[listLoaded - 1] != string.Empty)
        {
            listLoaded--;
            webView.m_url = listUrl[listLoaded];
            webView.LoadWebView();
            if (listLoaded == 0)
            {
                prevButton.SetActive(false);
            }
        }
    }

    public void PlaySFXBtnBack()
    {
       SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.back_button);
    }


    public void Hide()
    {
        webView.DestroyObject();

        // Frame and background swell to 1.1, then shrink to 0.5 after 0.2 s, while fading to
        // transparent over 0.3 s.
        LeanTween.scale(frameRectTransform, new Vector3(1.1f, 1.1f, 1f), 0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1f, 1f, 1f));
        LeanTween.scale(backGroundWebView, new Vector3(1.1f, 1.1f, 1f), 0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1f, 1f, 1f));
        LeanTween.scale(frameRectTransform, new Vector3(0.5f, 0.5f, 1f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f, 1.1f, 1f));
        LeanTween.scale(backGroundWebView, new Vector3(0.5f, 0.5f, 1f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f, 1.1f, 1f));
        LeanTween.alpha(frameRectTransform, 0f, 0.3f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1f, 1f, 1f));
        LeanTween.alpha(backGroundWebView, 0f, 0.3f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1f, 1f, 1f));
        StartCoroutine(StartAccept());
    }
    IEnumerator StartAccept()
    {
        // Matches the 0.3 s fade before the pop-up is deactivated.
        yield return new WaitForSeconds(0.3f);
        this.gameObject.SetActive(false);
        SingletonMonoBehaviour<GameManager>.Instance.ShowDailyReward();
    }
}
