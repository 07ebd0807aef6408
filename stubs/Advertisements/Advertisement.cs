// Stands in for Unity Ads (UnityEngine.Advertisements). An ad is always ready and, when shown,
// reports AdsSettings.Result (Finished unless a test sets another) on the next frame.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>Test switch: the result every shown ad reports.</summary>
    public static class AdsSettings
    {
        public static ShowResult Result = ShowResult.Finished;
    }

    public static class Advertisement
    {
        public static bool testMode { get; set; }

        public static bool IsReady()
        {
            return true;
        }

        public static bool IsReady(string placementId)
        {
            return true;
        }

        /// <summary>Shows the default placement.</summary>
        public static void Show(ShowOptions showOptions)
        {
            Show("default", showOptions);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = AdsSettings.Result;
            Debug.Log("[Ads] show " + placementId + ": " + result);
            if (showOptions != null && showOptions.resultCallback != null)
            {
                Action<ShowResult> callback = showOptions.resultCallback;
                NextFrame.Call(() => callback(result));
            }
        }
    }
}
