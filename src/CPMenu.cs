/*
 * Shows a scrolling list of other apps fetched from a server, in a portrait or landscape layout
 * that Init picks once from the screen size. Init must run before OpenMenu, because it binds the
 * prefab, content parent, close button, scrollbar and Animator that every later step uses. The
 * first open requests the list, builds one AppObject per entry and downloads each icon separately.
 * Later opens only replay the existing entries. CloseMenu animates the entries out in reverse and
 * moves the menu back under the home UI.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cross Promotion Menu
/// </summary>
public class CPMenu : MonoBehaviour {

    private enum ScreenMode
    {
        Landscape,
        Portrait
    }

    private ScreenMode mode;

    // PREFAB OBJECT
    public AppObject prefabLandscape;
    public AppObject prefabPortrait;

    /// PARENT OBJECT
    public GameObject contentLandscape;
    public GameObject contentPortrait;

    // CLOSE BUTTON OBJECT
    public Button btnCloseLandscape;
    public Button btnClosePortrait;

    public Scrollbar scrollPortrait;
    public Scrollbar scrollLandscape;

    public GameObject landscapeMode;
    public GameObject portraitMode;

    public GameObject loadingObject;

    private string packageName;

    private int platformID;

    /// <summary>
    /// Init sets this and the fields down to menu from the same layout choice, so all of them
    /// belong to one orientation.
    /// </summary>
    private AppObject prefabUsed;

    private GameObject contentObject;

    private Scrollbar scrollBar;

    private Button btnClose;

    /// <summary>
    /// apps and appData are parallel arrays, so entry x of apps is filled from entry x of appData.
    /// </summary>
    private AppObject[] apps;
    private B_App[] appData;

    /// <summary>
    /// isLoaded becomes true once every entry is built. startLoad becomes true when a response
    /// succeeds. A failed request clears both, so the next open retries.
    /// </summary>
    private bool isLoaded;
    private bool startLoad;

    private int size;

    private Animator menu;

    private string url = "https://platform.example/crosspromotion/serve_ads.php";
    private string imageUrl = "https://platform.example/crosspromotion/img/";

    private int count;

    public void Init()
    {
        // Init platform
        platformID = 1;

        // Get Bundle ID
        packageName = Application.identifier;

        // Initialize Orientation
        if (Screen.width < Screen.height)
            mode = ScreenMode.Portrait;
        else
            mode = ScreenMode.Landscape;

        // A 1080 by 1920 screen gives portrait, and a square screen gives landscape; the unused
        // layout root is deactivated.
        if (mode == ScreenMode.Landscape)
        {
            prefabUsed = prefabLandscape;
            contentObject = contentLandscape;
            btnClose = btnCloseLandscape;

            portraitMode.SetActive(false);
            menu = landscapeMode.GetComponent<Animator>();
            scrollBar = scrollLandscape;
        }
        else
        {
            prefabUsed = prefabPortrait;
            contentObject = contentPortrait;
            btnClose = btnClosePortrait;

            landscapeMode.SetActive(false);
            menu = portraitMode.GetComponent<Animator>();
            scrollBar = scrollPortrait;
        }
    }

    /// <summary>
    /// Open Cross Promotion Menu
    /// </summary>
    public void OpenMenu()
    {
        gameObject.SetActive(true);

        // The object is activated first, because a coroutine cannot start on an inactive
        // GameObject.
        StartCoroutine(_OpenMenu());

        // Becoming the last child of the canvas draws the menu above the other UI.
        transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.canvas.transform);
        transform.SetAsLastSibling();

    }

    private IEnumerator _OpenMenu()
    {
        menu.gameObject.SetActive(true);

        // While the menu is open, the device back button closes it.
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(CloseMenu);

        scrollBar.value = 1;

        menu.StopPlayback();
        menu.Play("Enter");
        yield return new WaitForSeconds(0.5f);

        if (isLoaded)
        {
            // On a reopen the entries appear 0.05 s apart, so 6 entries take about 0.3 s.
            count = contentObject.transform.childCount;
            for (var x = 0; x < count; x++)
            {
                apps[x].gameObject.SetActive(true);
                apps[x].StartAnimationFast();
                yield return new WaitForSeconds(0.05f);
            }
        }

        // A request goes out only when nothing is loaded and no successful response is being
        // processed.
        if (!isLoaded && !startLoad)
        {
            WWW www = new WWW(url + "?pkg=" + packageName + "&plt=" + platformID);
            StartCoroutine(WaitForRequest(www));
        }

    }

    IEnumerator WaitForRequest(WWW www)
	{

        loadingObject.SetActive(true);

        yield return www;

        if (www.error == null)
        {
            startLoad = true;

            foreach (Transform child in contentObject.transform)
            {
                Destroy(child.gameObject);
            }

            // JsonUtility cannot read a bare top-level array, so the response is wrapped in an
            // object under an apps key.
            string json = "{\"apps\":" + www.text + "}";
            www.Dispose();
            appData = JsonUtility.FromJson<B_Apps>(json).Apps;

            size = appData.Length;
            apps = new AppObject[size];

            for (var x = 0; x < size; x++)
            {
                apps[x] = Instantiate(prefabUsed, contentObject.transform);
                apps[x].StartAnimation();

                // Each icon downloads in its own coroutine, so the 0.4 s gap between entries never
                // waits for an image.
                StartCoroutine(_LoadAppIcon(x));

                apps[x].appTitle.text = appData[x].AppTitle;
                apps[x].appDesc.text = appData[x].AppDescription;
                apps[x].url = appData[x].AppURL;
                yield return new WaitForSeconds(0.4f);

                // The loading object is hidden after the first entry's delay.
                if(x == 0)
                {
                    loadingObject.SetActive(false);
                }
            }

            loadingObject.SetActive(false);

            // Closing is enabled only once every entry exists, because _CloseMenu indexes into
            // apps.
            btnClose.interactable = true;

            isLoaded = true;
        }
        else if (www.error != null)
        {
            Debug.LogError(www.error);
            www.Dispose();
            loadingObject.SetActive(false);

            isLoaded = false;

            // Set load status to false
            startLoad = false;
        }
    }

    IEnumerator _LoadAppIcon(int index)
    {
        // The tick count gives each request a different URL, so a cached icon is not reused.
        WWW imageWWW = new WWW(imageUrl + appData[index].AppPackage + ".png?dt=" + System.DateTime.Now.Ticks);
        yield return imageWWW;

        if (imageWWW.error == null)
        {
            var texture = imageWWW.texture;
            apps[index].appIcon.texture = texture;
        }
        imageWWW.Dispose();

    }

    /// <summary>
    /// Close Cross Promotion Menu
    /// </summary>
    public void CloseMenu()
    {
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
        StartCoroutine(_CloseMenu());
    }

    private IEnumerator _CloseMenu()
    {
        count = contentObject.transform.childCount;
        for (int x = 0; x < count; x++)
        {
            // Entries close in reverse order: with 3 children the indices run 2, 1, 0.
            apps[(count - 1) - x].CloseAnimation();
            yield return new WaitForSeconds(0.05f);
        }

        menu.Play("Exit");
        yield return new WaitForSeconds(0.05f);

        menu.gameObject.SetActive(false);
        gameObject.SetActive(false);

        // The menu returns under the home UI, ready for the next OpenMenu.
        transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().transform);
        transform.SetAsLastSibling();
    }

}
