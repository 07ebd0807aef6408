// Not a stand-in of its own: a shared helper for the plug-in stand-ins (Facebook, Purchasing,
// Advertisements). The real plug-ins answer their callbacks later, from the native side, on a
// following frame; this delivers them on the next frame from a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class NextFrame : MonoBehaviour
{
    static NextFrame runner;
    readonly Queue<Action> queue = new Queue<Action>();

    /// <summary>Runs the action in the next frame's Update.</summary>
    public static void Call(Action action)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("PluginCallbacks");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<NextFrame>();
        }
        runner.queue.Enqueue(action);
    }

    void Update()
    {
        // Only what was queued before this frame runs now; an exception ends this call (the
        // engine logs it) and the rest waits for the next frame.
        int count = queue.Count;
        for (int i = 0; i < count && queue.Count > 0; i++)
            queue.Dequeue()();
    }
}
