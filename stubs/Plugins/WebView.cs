// Stand-in for the web-view SDK's static WebView: no browser here, each call is recorded (printed).
using System.Collections;
using System.IO;
using UnityEngine;

public static class WebView
{
    public static void LoadUrlOnUI(string url, RectTransform rect) { Debug.Log("[WebView] load " + url); }
    public static void Show() { Debug.Log("[WebView] show"); }
    public static void Hide() { Debug.Log("[WebView] hide"); }
    public static void Destroy() { Debug.Log("[WebView] destroy"); }
    public static void GoBack() { Debug.Log("[WebView] back"); }
    public static void GoForward() { Debug.Log("[WebView] forward"); }

    // Copies StreamingAssets/<fileName> to the persistent data folder, if the file is there.
    public static IEnumerator WritePersistentDataFromStreamingAsset(string fileName)
    {
        string from = Path.Combine(Application.streamingAssetsPath, fileName);
        if (File.Exists(from))
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.Copy(from, Path.Combine(Application.persistentDataPath, fileName), true);
        }
        yield break;
    }
}
