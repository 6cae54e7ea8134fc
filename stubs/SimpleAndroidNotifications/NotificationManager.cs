// Stand-in for the Simple Android Notifications plug-in (Assets.SimpleAndroidNotifications; no Android here): prints
// what would be scheduled or cancelled on the console (what the device would show, whether Debug logging is on or
// not). The plug-in's NotificationCallback stays in src/.
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title, Message, LargeIcon;
        public bool Sound, Vibrate, Light;
        public Color SmallIconColor;
    }

    public static class NotificationIdHandler
    {
        static int lastId;
        public static int GetNotificationId() { return ++lastId; }
    }

    public static class NotificationManager
    {
        public static void SendCustom(NotificationParams p)
        {
            Console.WriteLine("[Notification] #" + p.Id + " in " + p.Delay + ": " + p.Title + ": " + p.Message);
        }

        public static void CancelAll() { Console.WriteLine("[Notification] all cancelled"); }
    }
}
