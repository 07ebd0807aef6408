/*
 * Shows video ads and keeps a three-hour wait between rewarded lives. ShowRewardedAd plays the
 * rewarded placement when it is ready and otherwise falls back to ShowAd's default placement. Both
 * pause the game with timeScale 0 and leave it to their result handlers to restore time and audio.
 * A life is granted only when the rewarded ad finishes and isRewarded was set to true before it.
 * canRewardLife decides separately whether the wait has passed, and if so it saves the next
 * allowed time.
 */
using UnityEngine;
using System;
using System.Globalization;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{
    public static UnityAds Instance;
    public bool isDisplaying = false;
    /// <summary>
    /// Must be true before a rewarded ad finishes for a life to be granted, and it is cleared after
    /// granting, so setting it once pays out once.
    /// </summary>
    [HideInInspector]
    public bool isRewarded;
    bool showNoAdsPopup=true;
    void Awake()
    {
        Instance = this;
    }
    public void SetNoAdsPopup(bool _showNoAdsPopup)
    {
        showNoAdsPopup = _showNoAdsPopup;
    }
    
    /// <summary>
    /// With no saved stamp, or a saved time already passed, saves now plus three hours through
    /// ADDReawrdLife and returns true, and it returns false while the time is still ahead. Example:
    /// a stamp of 14:00 checked at 13:30 leaves 1800 seconds, so false, while at 14:00 or later it
    /// is true and the stamp becomes three hours later.
    /// </summary>
    public bool canRewardLife()
    {

        if (!string.IsNullOrEmpty(DataManager.instance.gameData_Main.rewardLifeTimeStamp))
        {
            
            string stamp = DataManager.instance.gameData_Main.rewardLifeTimeStamp;


            // The stamp is parsed with the invariant culture, the same one used when it is written
            // below, so a change of the device's culture does not break it.
            DateTime nextRewardTime = System.Convert.ToDateTime(stamp, CultureInfo.InvariantCulture);
            // Both sides use local time, so the result follows the device clock.
            TimeSpan difference = nextRewardTime - System.DateTime.Now;

            if(difference.TotalSeconds <= 0)
            {



                DateTime after = System.DateTime.Now.AddHours(3);

                string timeStamp = System.Convert.ToString(after, CultureInfo.InvariantCulture);

               
                Debug.Log("reward  :+" + after);

                DataManager.instance.ADDReawrdLife(timeStamp);

                
                return true;
            }
            else
                return false;

        }
        else
        {
            

            DateTime after = System.DateTime.Now.AddHours(3);

            string timeStamp = System.Convert.ToString(after, CultureInfo.InvariantCulture);

             Debug.Log("reward  :+" + after);


            DataManager.instance.ADDReawrdLife(timeStamp);



            return true;
        }
       
    }
  #region Rewarded Video
    /// <summary>
    /// Shows the rewarded ad.
    /// </summary>
    public void ShowRewardedAd()
    {
      // The loading background is hidden whether or not an ad is ready.
      UIServer.main.loadingBG.SetActive(false);
     
        Debug.Log("Test mode " + Advertisement.testMode);
        Debug.Log("Advertisement.IsReady " + Advertisement.IsReady("rewardedVideo"));
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // Only HandleShowResult undoes this pause, so the game stays frozen until the ad
            // reports a result.
            Time.timeScale = 0;
            UIServer.main.loadingBG.SetActive(false);
            var options = new ShowOptions
            {
                resultCallback = HandleShowResult,
            };
            AudioAssistant.main.MuteAllAudio(true);
            Advertisement.Show("rewardedVideo", options);
           
            // This is called right after Show, before the ad ends, and called again in the
            // Finished branch.
            LifeCounter.instance.ShowLifeDelayed();

        }
        else
        {
            ShowAd();
        }
       
    }
    /// <summary>
    /// Handle Show Result 
    /// </summary>
    /// <param name="result">Result.</param>
    private void HandleShowResult(ShowResult result)
    {
        // The reward popup closes on every result, before the switch.
        UIServer.main.DisableRewardPopup();

        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                AudioAssistant.main.MuteAllAudio(false);
                 Time.timeScale = 1;

                if (isRewarded)
                {
                    RewardPlayer();
                    isRewarded = false;
                }
                LifeCounter.instance.ShowLifeDelayed();
                break;

            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                AudioAssistant.main.MuteAllAudio(false);
                Time.timeScale = 1;
                break;

            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                AudioAssistant.main.MuteAllAudio(false);
                Time.timeScale = 1;
                break;  
        }
        // Audio is unmuted again after the switch, whatever the result was.
        AudioAssistant.main.MuteAllAudio(false);
    }
    #endregion

    /// <summary>
    /// Result handler for the plain ad: it restores audio and time on each of the three results but
    /// grants nothing.
    /// </summary>
    private void HandleNoRewardsAd(ShowResult result)
    {

        Debug.Log(result.ToString());

        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                AudioAssistant.main.MuteAllAudio(false);
                LifeCounter.instance.ShowLifeDelayed();
                Time.timeScale = 1;
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                AudioAssistant.main.MuteAllAudio(false);
                Time.timeScale = 1;
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                AudioAssistant.main.MuteAllAudio(false);
                Time.timeScale = 1;
                break;
        }
    }
   public void ShowAd()
    {
        Debug.Log("Advertisement.IsReady() " + Advertisement.IsReady());
        // When no ad is ready, nothing is shown and timeScale is left as it was.
        if (Advertisement.IsReady())
        {


            Time.timeScale = 0;

            var options = new ShowOptions
            {
                resultCallback = HandleNoRewardsAd,
                
            };
            // Shows the default placement, the one checked above, with a handler that grants nothing.
            Advertisement.Show(options);

        }
    }
    /// <summary>
    /// Shows a purchase popup for one life, then adds the life through LifeManager.
    /// </summary>
    private void RewardPlayer()
    {
         UIServer.main.DisplaySmallPopup("purchase", 0, "Life ",1);
        LifeManager.Instance.BuyLife(true);
    }
}
