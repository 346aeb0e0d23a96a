/*
 * Implements the push notification listener with two handlers that take the payload and do
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using SwrveUnity;

public class SwrvePushNotifListener : ISwrvePushNotificationListener
{
    public void OnNotificationReceived(Dictionary<string, object> notificationJson)
    {
    }

    public void OnOpenedFromPushNotification(Dictionary<string, object> notificationJson)
    {
    }
}
