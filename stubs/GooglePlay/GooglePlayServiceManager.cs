// Stands in for the Google Play Games leaderboard service: submitted scores are logged and kept
// in GooglePlayServiceManager.SubmittedScores; showing the leaderboard is logged.
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayServiceManager
{
    public static GooglePlayServiceManager instance = new GooglePlayServiceManager();

    public static List<long> SubmittedScores = new List<long>();

    public void OnAddScoreToLeaderBorad(long score)
    {
        SubmittedScores.Add(score);
        Debug.Log("[GooglePlay] score submitted: " + score);
    }

    public void OnShowLeaderBoard()
    {
        Debug.Log("[GooglePlay] show leaderboard");
    }
}
