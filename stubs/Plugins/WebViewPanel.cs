// Stand-in for the web-view SDK's WebViewPanel component: no browser here, each call is recorded (printed).
using UnityEngine;

public class WebViewPanel : MonoBehaviour
{
    public string m_url;

    public void LoadWebView() { Debug.Log("[WebView] load " + m_url); }
    public void ShowObject() { Debug.Log("[WebView] show " + m_url); }
    public void HideObject() { Debug.Log("[WebView] hide " + m_url); }
    public void DestroyObject() { Debug.Log("[WebView] destroy " + m_url); }
}
