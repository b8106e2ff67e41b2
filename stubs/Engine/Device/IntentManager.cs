// Stand-in for the device's share and store intents (IntentManager) and the push service's tags
// (PushNotificationManager): each request is recorded as a "share", "store" or "push" outside effect.
using System;
using UnityEngine;

public static class IntentManager
{
    public static void SharePicture(Texture pic, Enum network, string message, object p4)
    {
        OutsideEffects.Record("share", network + ": " + message + (pic != null ? " [" + pic.name + "]" : ""));
    }

    public static void RateToApp(string packageName) { OutsideEffects.Record("store", "rate " + packageName); }
}

public static class PushNotificationManager
{
    public static void SendTag(string key, string value) { OutsideEffects.Record("push", key + "=" + value); }
}
