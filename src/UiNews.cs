/*
 * Drives the news tab. LoadNews fills a container with one NewsList entry per item held by
 * DataViewManager and toggles the daily menu's no-news label. SetDataOpenNews fills the title,
 * subtitle and date labels of a single item and swaps the tab for the opened view. The web view
 * panel in webViewPanel is hidden, shown or destroyed through its WebViewPanel component, and
 * webPanel keeps the last one fetched. Returning to the list goes through dailyMenu before the
 * panel is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.Networking;

public class UiNews : MonoBehaviour
{
    [SerializeField] private UiDailyMenu dailyMenu = default;
    public GameObject tabNews;
    public GameObject newsOpened;
    public GameObject lblNews;

    [SerializeField] RectTransform containerNews;
    public RectTransform containerNewsOpened;

    [SerializeField] NewsList newsListPrefab;
    public NewsList[] newsList;

    [SerializeField] WebViewBtn webView = default;
    public GameObject webViewPanel; 
    public WebViewPanel webPanel;

    [SerializeField] TextMeshProUGUI lblTitleNewsOpened;
    [SerializeField] TextMeshProUGUI lblSubTitleNewsOpened;
    [SerializeField] TextMeshProUGUI lblDateNewsOpened;

    //buka web view
    public WebViewBtn loadWebView()
    {
        return webView;
    }

    public void SetDataOpenNews(P_News news)
    {
        // Started as a coroutine, so it runs across frames; the labels below are filled without
        // waiting for it.
        StartCoroutine(WebView.WritePersistentDataFromStreamingAsset("sample.html"));

        //title content
        char split = ';';
        // Title holds title and subtitle joined by ';'. For example, "Headline;More" gives
        // "Headline" and "More", a title with no ';' leaves the subtitle empty, and any text after
        // a second ';' is dropped.
        string[] data = news.Title.Split(split);
        lblTitleNewsOpened.text = data[0];
        lblSubTitleNewsOpened.text = data.Length > 1 ? data[1] : string.Empty;

        //date
        var dtDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // PublishDate is a count of milliseconds since the Unix epoch held as text, and it is
        // converted from UTC to the device's local time. long.Parse throws on non-numeric text, so
        // the news is then never opened.
        System.DateTime date = dtDateTime.AddMilliseconds(long.Parse(news.PublishDate)).ToLocalTime();
        // Shows a 12-hour clock with am/pm, then the day, short month and year, all lower-cased.
        lblDateNewsOpened.text = date.ToString("hh:mm tt , d MMM yyyy").ToLower();

        //show
        OpenNews();
    }

    private void BackToNewsList()
    {
        // Reopens the list tab before hiding the web view panel.
        dailyMenu.OpenTabNews();
        HideOpenedNews();
    }

    public void DeleteNews()
    {
        if(webViewPanel!=null)
        {
            // The component is looked up on each call and stored in webPanel.
            webPanel = webViewPanel.GetComponent<WebViewPanel>();
            webPanel.DestroyObject();
        }
    }

    public void HideOpenedNews()
    {
        if (webViewPanel != null)
        {
            webPanel = webViewPanel.GetComponent<WebViewPanel>();
            webPanel.HideObject();
        }
    }

    private void ShowOpenedNews()
    {
        if (webViewPanel != null)
        {
            webPanel = webViewPanel.GetComponent<WebViewPanel>();
            webPanel.LoadWebView();
            webPanel.ShowObject();
        }
    }
    public void LoadNews()
    {
        SingletonMonoBehaviour<UIManager>.Instance.GetDailyMenu().GetLabelNoNews().SetActive(false);
        if (DataViewManager.Instance.Newss!=null)
        {
            P_News[] news = DataViewManager.Instance.Newss;

            // Sized to the current data; each call builds a fresh array.
            newsList = new NewsList[news.Length];

            if (newsList != null)
            {
                for (int i = 0; i < news.Length; i++)
                {
                    // Each entry is parented under containerNews in data order.
                    newsList[i] = Instantiate(newsListPrefab, containerNews);

                    newsList[i].SetData(news[i]);
                    SingletonMonoBehaviour<UIManager>.Instance.GetDailyMenu().GetLabelNoNews().SetActive(false);
                }
            }

            // The no-news label ends up shown only when the data is null or holds zero items.
            if (DataViewManager.Instance.Newss.Length > 0)
            {
              SingletonMonoBehaviour<UIManager>.Instance.GetDailyMenu().GetLabelNoNews().SetActive(false);
            }
            else {
              SingletonMonoBehaviour<UIManager>.Instance.GetDailyMenu().GetLabelNoNews().SetActive(true);
            }

        }
        else
        {
           SingletonMonoBehaviour<UIManager>.Instance.GetDailyMenu().GetLabelNoNews().SetActive(true);
        }
        // The device back button leads from the list back to the home screen.
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetDailyMenu().BackToHome);
    }

    private void OpenNews()
    {
        // Shows the opened view in place of the list tab.
        newsOpened.SetActive(true);
        tabNews.SetActive(false);
    }
}
