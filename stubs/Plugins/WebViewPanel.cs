// Stand-in for the web-view SDK's WebViewPanel component: no browser here, each call is recorded (printed).
using System;
using UnityEngine;

public class WebViewPanel : MonoBehaviour
{
    public string m_url;

    public void LoadWebView() { Console.WriteLine("[WebView] load " + m_url); }
    public void ShowObject() { Console.WriteLine("[WebView] show " + m_url); }
    public void HideObject() { Console.WriteLine("[WebView] hide " + m_url); }
    public void DestroyObject() { Console.WriteLine("[WebView] destroy " + m_url); }
}
