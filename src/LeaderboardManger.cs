/*
 * Keeps a per-level best-score table in PlayerPrefs as JSON and submits a total score to the
 * leaderboard. OnEnable loads the table, or first writes one with keys Level1 to Level100 all set
 * to 0. OnDisable writes it back. The submitted total is summed from DataManager level data, not
 * from this table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using System;
using UnityEngine.UI;

public class LeaderboardManger : MonoBehaviour
{

    public static  LeaderboardManger instance;                    
    IDictionary maxScoreDict;
    public GameObject leaderBoardProgress;
    public Text leaderBoardProgressText;
    public Text testCurrentScore;
    /// <summary>
    /// Sets both the number of keys in the table and the levels summed by GetTotalScore.
    /// </summary>
    int NoofLevels=100;
    void Awake()
    {
        instance=this;                

	 GameCenterSingleton.Instance.Initialize ();
    }




    void OnEnable()
    {
        if(PlayerPrefs.HasKey("LeaderboarScore"))                   
        {
          
            InitializeTheScore();
        }
        else
        {
        
            FirstTimeInitialize();
        }
    }
    void OnDisable()
    {
        StoreTheScore();
    }


    void FirstTimeInitialize()
    {
     
        Dictionary<string,int> levelScores=new Dictionary<string,int>();                 
        for (int i = 1; i <= NoofLevels; i++)
        {             
            levelScores.Add("Level" + i, 0);
          
        }        
      
        PlayerPrefs.SetString("LeaderboarScore",Json.Serialize(levelScores));             
        InitializeTheScore();										
    }

    void InitializeTheScore()
    {
        if(PlayerPrefs.HasKey("LeaderboarScore"))                       
        {
            string savedScores = PlayerPrefs.GetString("LeaderboarScore");       
            // An empty stored string leaves maxScoreDict as it was.
            if (!String.IsNullOrEmpty(savedScores))                        
            {
                maxScoreDict = Json.Deserialize(savedScores) as IDictionary;            
            }
        }
    }
    void StoreTheScore()
    {        
        string scoreSeriliazer = Json.Serialize(maxScoreDict);           
        PlayerPrefs.SetString("LeaderboarScore", scoreSeriliazer);
    }
    public int GetMaxScore(int level) // to be used for individual score retrieval
    {
        string name = "Best_Score_" + level;
        // Reads the level's value from DataManager; maxScoreDict is not consulted.
        return DataManager.instance.ReturnInt (DataManager.TypeOfData.LevelData,level);
    }     
    bool IsThisMaxscore(int _level, int _currentscore)                  
    {
        string levelString = "Level" + _level;
        // Returns true only when the current score is strictly greater than the stored one; equal
        // scores and missing keys give false. Convert.ToInt32 accepts whichever numeric type the
        // JSON parser produced.
        if (maxScoreDict.Contains(levelString) == true)                
        {
            int storedScore = Convert.ToInt32(maxScoreDict[levelString]);
            if (_currentscore > storedScore)           
            {
                return true;
            }
            return false;
        }
        else
        {
            print("storedScore not availabe ");
            return false;
        }
    }
    public int GetTotalScore()
    {
        int total = 0;
        for(int i=1;i<=NoofLevels;i++)
        {
            // Only levels for which ReturnBool gives false add to the total.
            if(!DataManager.instance.ReturnBool(DataManager.TypeOfCategory.LevelData,i))
            {
                total += DataManager.instance.ReturnInt (DataManager.TypeOfData.LevelData,i);
            }
        }
        return total;
    }


    public void UpdateScoreToLeaderboard()
    {
		int total = GetTotalScore ();
        Debug.Log("Total Score-->"+total);
		// Sends the summed total, not a single level's score.
		GooglePlayServiceManager.instance.OnAddScoreToLeaderBorad (total);
    }




    public void ShowLeaderBoard(){
        UIServer.main.ShowPage("LeaderBoard"); 
    }


    #region Leader Board Progress

    public void EnableLeaderBoardProgress(bool val){

        leaderBoardProgress.SetActive (val);
        // The text is reset on every call, whether the panel is being shown or hidden.
        leaderBoardProgressText.text = "LOADING LEADER BOARD ....";


    }


    #endregion
}
