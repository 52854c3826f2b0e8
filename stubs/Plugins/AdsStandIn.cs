// Stand-in for the ads SDK behind the game's ThirdParty wrapper: an ad "plays" to its end. A rewarded
// ad reports success after one real-time second, on the main thread, from a hidden runner object.
using System;
using System.Collections;
using UnityEngine;

public static class AdsStandIn
{
    class Runner : MonoBehaviour
    {
    }

    static Runner runner;

    public static void ShowRewarded(Action<bool> onFinished)
    {
        Debug.Log("[Ads] rewarded shown");
        if (runner == null)
        {
            GameObject go = new GameObject("~AdsStandIn");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        runner.StartCoroutine(Finish(onFinished));
    }

    static IEnumerator Finish(Action<bool> onFinished)
    {
        yield return new WaitForSecondsRealtime(1f);
        if (onFinished != null) onFinished(true);
    }

    public static void ShowInterstitial()
    {
        Debug.Log("[Ads] interstitial shown");
    }
}
