/*
 * Small shared helpers: the unique id of a guest account (guests are recognised by its "-GA"
 * ending), an asynchronous Resources load whose request stays in rr for the caller to read, and
 * conversions of the server's Java timestamps (milliseconds since the Unix epoch).
 */
using System;
using System.Collections;
using UnityEngine;

public static class GUtil
{
    public static ResourceRequest rr;

    public static string GenerateGuestUniqueID()
    {
        return Guid.NewGuid().ToString("N") + "-GA";
    }

    public static IEnumerator LoadGameObject(string path)
    {
        rr = Resources.LoadAsync<GameObject>(path);
        yield return rr;
    }

    public static DateTime JavaTimestampToDate(long javaTimestamp)
    {
        return DateTimeOffset.FromUnixTimeMilliseconds(javaTimestamp).LocalDateTime;
    }

    public static TimeSpan CalculateJavaPassedTime(long from, long to)
    {
        return TimeSpan.FromMilliseconds(to - from);
    }
}
