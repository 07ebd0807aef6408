// Stands in for the AppsFlyer analytics plug-in: every event the game tracks is logged and kept
// in AppsFlyer.Events for tests to read.
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer
{
    public class TrackedEvent
    {
        public string Name;
        public Dictionary<string, string> Values;
    }

    public static List<TrackedEvent> Events = new List<TrackedEvent>();

    public static void init(string devKey)
    {
        Debug.Log("[AppsFlyer] init");
    }

    /// <summary>
    /// setIsDebug, setAppID and loadConversionData do nothing in this stub, unlike the real
    /// plug-in, so no conversion-data callback is ever sent.
    /// </summary>
    public static void setIsDebug(bool shouldEnable)
    {
    }

    public static void setAppID(string appleAppId)
    {
    }

    public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
    {
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        TrackedEvent e = new TrackedEvent();
        e.Name = eventName;
        e.Values = eventValues == null ? new Dictionary<string, string>() : new Dictionary<string, string>(eventValues);
        Events.Add(e);
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, string> pair in e.Values)
            pairs.Add(pair.Key + "=" + pair.Value);
        Debug.Log("[AppsFlyer] " + eventName + " {" + string.Join(", ", pairs) + "}");
    }
}
