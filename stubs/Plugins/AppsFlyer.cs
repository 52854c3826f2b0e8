// Stand-in for the AppsFlyer attribution SDK: each call is recorded (printed).
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
    public static void setAppID(string appleAppId) { Console.WriteLine("[AppsFlyer] app id " + appleAppId); }

    public static void init(string devKey) { Console.WriteLine("[AppsFlyer] init " + devKey); }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, string> p in eventValues) pairs.Add(p.Key + "=" + p.Value);
        Console.WriteLine("[AppsFlyer] event " + eventName + " " + string.Join(",", pairs));
    }
}
