// Stand-in for the web-view SDK's static WebView: no browser here, each call is recorded (printed).
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class WebView
{
    public static void LoadUrlOnUI(string url, RectTransform rect) { Console.WriteLine("[WebView] load " + url); }
    public static void Show() { Console.WriteLine("[WebView] show"); }
    public static void Hide() { Console.WriteLine("[WebView] hide"); }
    public static void Destroy() { Console.WriteLine("[WebView] destroy"); }
    public static void GoBack() { Console.WriteLine("[WebView] back"); }
    public static void GoForward() { Console.WriteLine("[WebView] forward"); }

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
