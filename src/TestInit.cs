/*
 * Runs WebView.WritePersistentDataFromStreamingAsset for sample.html as a coroutine at Start.
 */
using UnityEngine;

public class TestInit : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        StartCoroutine(WebView.WritePersistentDataFromStreamingAsset("sample.html"));
    }
}
