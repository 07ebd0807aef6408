// Stands in for the Pushwoosh notifications plug-in: local notifications the game schedules are
// logged and kept in Pushwoosh.Scheduled; clearing empties the list.
using System.Collections.Generic;
using UnityEngine;

public class Pushwoosh
{
    public class LocalNotification
    {
        public string Message;
        public int Seconds;
    }

    public static List<LocalNotification> Scheduled = new List<LocalNotification>();

    static readonly Pushwoosh instance = new Pushwoosh();

    public static Pushwoosh Instance
    {
        get { return instance; }
    }

    public void SetMultiNotificationMode()
    {
    }

    public int ScheduleLocalNotification(string message, int seconds)
    {
        LocalNotification n = new LocalNotification();
        n.Message = message;
        n.Seconds = seconds;
        Scheduled.Add(n);
        Debug.Log("[Pushwoosh] scheduled in " + seconds + " s: " + message);
        return Scheduled.Count;
    }

    public void ClearLocalNotifications()
    {
        Scheduled.Clear();
        Debug.Log("[Pushwoosh] cleared local notifications");
    }
}
