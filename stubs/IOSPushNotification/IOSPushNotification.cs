// Stands in for the iOS local-notification helper. Nothing is scheduled through it (the game's
// notifications go through Pushwoosh); clearing is only logged.
using UnityEngine;

public class IOSPushNotification
{
    public static void ClearExistingNotification()
    {
        Debug.Log("[IOSPushNotification] cleared existing notifications");
    }
}
