// Stand-in for the Simple Android Notifications plugin (namespace Assets.SimpleAndroidNotifications):
// scheduling is recorded as a "notification" outside effect.
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        static int lastId;

        // Returns the scheduled notification's id.
        public static int Send(TimeSpan delay, string title, string message)
        {
            var id = ++lastId;
            OutsideEffects.Record("notification", "#" + id + " in " + (int)delay.TotalSeconds + "s: " + title + " | " + message);
            return id;
        }
    }
}
