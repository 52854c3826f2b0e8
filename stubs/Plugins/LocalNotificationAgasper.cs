// Stand-in for the local-notification plugin LocalNotificationAgasper: no device notifications here,
// each call is recorded (printed).
using UnityEngine;

public static class LocalNotificationAgasper
{
    public class Action
    {
    }

    public static int SendNotification(int id, long delayMs, string title, string message, Color bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel, params Action[] actions)
    {
        Debug.Log("[Notification] send " + id + " in " + delayMs + " ms: " + title + " - " + message);
        return id;
    }

    public static void CancelNotification(int id) { Debug.Log("[Notification] cancel " + id); }

    public static void ClearNotifications() { Debug.Log("[Notification] clear"); }
}
