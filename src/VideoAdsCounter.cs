/*
 * Counts the times any instance is enabled, in one static count for the running app. 0.8 seconds
 * after each enable, it may show the plain ad. Example: with adFrequency 3, the third enable shows
 * the ad if a test request returns headers, and the count then restarts at 0. Offline, the count
 * stays at or above the frequency, so the next enable tries again.
 */
using UnityEngine;

public class VideoAdsCounter : MonoBehaviour
{
    static int count = 0;


    void OnEnable()
    {
        Invoke("CheckAndDisplayAd", 0.8f);
    }

    void CheckAndDisplayAd()
    {
        // Every adFrequency-th opening, with the net available, shows the plain ad (it grants
        // nothing) and the count starts again.
        count++;
        if (count >= SocialManager.instance.adFrequency && IsNetAvailable())
        {
            count = 0;
            UnityAds.Instance.ShowAd();
        }
    }

    /// <summary>
    /// Runs the request synchronously on the calling thread, so it returns only after a response or
    /// an exception, and any exception reads as no connection.
    /// </summary>
    bool IsNetAvailable()
    {
        try
        {
            System.Net.WebClient client = null;
            System.IO.Stream stream = null;
            try
            {
                client = new System.Net.WebClient();
                stream = client.OpenRead("http://www.google.com");

                if (client.ResponseHeaders != null)
                {
                    return client.ResponseHeaders.Count > 0 ? true : false;
                }

                return false;
            }
            finally
            {
                if (client != null) client.Dispose();
                if (stream != null) stream.Dispose();
            }
        }
        catch (System.Exception)
        {
            return false;
        }
    }
}
