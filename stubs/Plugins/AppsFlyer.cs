// Stand-in for the AppsFlyer attribution SDK: each call is recorded (printed).
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppID(string appleAppId) { Debug.Log("[AppsFlyer] app id " + appleAppId); }

    public static void init(string devKey) { Debug.Log("[AppsFlyer] init " + devKey); }

    /// <summary>
    /// This stub only prints the event; the AppsFlyer SDK sends it to its servers as an in-app
    /// event.
    /// </summary>
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, string> p in eventValues) pairs.Add(p.Key + "=" + p.Value);
        Debug.Log("[AppsFlyer] event " + eventName + " " + string.Join(",", pairs));
    }
}
