using System;
using UnityEngine;
using Assets.SimpleAndroidNotifications;

/// <summary>
/// Local notifications. LocalMessage is the text that the device hash of the users API is salted
/// with; it is set on the scene object.
/// </summary>
public class NotificationHandler : MonoBehaviour {

    public string LocalMessage;

    public void AddNotification(MessageStruct msg, double delaySeconds)
    {
        NotificationManager.Send(TimeSpan.FromSeconds(delaySeconds), msg.Title, msg.Message);
    }
}
