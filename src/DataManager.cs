/*
 * Keeps the player's progress in four binary files under Application.persistentDataPath:
 * achievements, tutorials, game data and level data. Start loads them, or rewrites them with
 * defaults on first run or when resetData is set. Each Save/Reset first runs a Manage* method that
 * fills or clears the in-memory container, then serializes it. Save pulls current values from the
 * other manager singletons. Loading game data pushes values back into StoreManager and
 * LifeManager. Other scripts read values through the Return* getters and write them through the
 * Add* methods, and each Add* method rewrites its whole file at once.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using MiniJSON;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/// <summary>
/// Serialized as a unit to the level file. Each dictionary is keyed by a level-number string with
/// 0/1 or score values.
/// </summary>
[Serializable]
public class LevelData{
	public Dictionary<string,int> bestScore = new Dictionary<string,int>();
	public Dictionary<string,int> completeLevel = new Dictionary<string,int>();
}

/// <summary>
/// Serialized to the game file. The three string fields hold JSON text made by MiniJSON, and
/// lastInviteTime and rewardLifeTimeStamp are set only by their own Add* methods.
/// </summary>
[Serializable]
public class GameData{
	public int diamonds;
	public string powerUpCpuntDict_Main;
	public string rewardDict_Main;
	public string powerupUnlocked_Main;
	public int LifeCounter;
	public DateTime lostLifeTimeStamp;
	public DateTime lastInviteTime;
	public string rewardLifeTimeStamp;

}

public class DataManager : MonoBehaviour
{
	
	public enum TypeOfCategory
	{
		AchievementData,
		TutorialData,
		Diamonds,
		PowerUps,
		lifeCounter,
		inviteTime,
		powerupUnlocked,
		lostTimeStamp,
		Reward,
		LevelData,
		OtherData,
	}

	public enum TypeOfData {
		AchievementData,
		TutorialData,
		GameData,
		LevelData,
		OtherData,
	}

	/// <summary>
	/// Selects the branch in each Manage* method. Only ManageGameData handles Load, because
	/// LoadData assigns the other containers directly.
	/// </summary>
	private enum Action {
		Save,
		Load,
		Reset,
	}

	public bool resetData;

	/// <summary>
	/// Set by the first instance to wake, which survives scene loads. Later duplicates destroy
	/// themselves.
	/// </summary>
	public static DataManager instance;
	
	public IDictionary AchievementDetails_Main; 
	public Dictionary<string,string> Tutorial_Main;
	public LevelData levelData_Main;
	public Dictionary<string,int> bestScore;
	public Dictionary<string,int> completeLevel;
	public GameData gameData_Main;

	public int levelNumber;

	private  string AchievementDataFile = "/AchievementInfo.dat";
	private  string TutorialDataFile = "/TutorialInfo.dat";
	private  string gameDataFile = "/gameInfo.dat";
	private  string levelDataFile = "/levelInfo.dat";

	public void add ()
	{
		FBLeaderBoardManager.instance.UpdateScoreToServer (1, 2000);
	}

	void Awake ()
	{
		if (instance == null) {
			DontDestroyOnLoad (this.gameObject);
			instance = this;
		} else if (instance != this) {
			Destroy (this.gameObject);
		}
	}

	void Start ()
	{
		// The "OnlyOnce" key marks a first run. The files are then recreated with defaults before
		// the load below reads them back.
		if(!PlayerPrefs.HasKey("OnlyOnce")) {
			Debug.Log ("inside playerprefs!!!!!");
			ResetData (TypeOfData.AchievementData);
			ResetData (TypeOfData.TutorialData);
			ResetData (TypeOfData.GameData);
			ResetData (TypeOfData.LevelData);
			PlayerPrefs.SetInt("OnlyOnce", 1);
		} 

		// With resetData set, the defaults are written twice: once by ResetData and again by
		// SaveData. The second pass pulls values from the other managers, so those singletons must
		// already exist.
		if (resetData) {
			ResetData (TypeOfData.AchievementData);
			ResetData (TypeOfData.TutorialData);
			ResetData (TypeOfData.GameData);
			ResetData (TypeOfData.LevelData);
			SaveData (TypeOfData.LevelData);
			SaveData (TypeOfData.GameData);
			SaveData (TypeOfData.AchievementData);
			SaveData (TypeOfData.TutorialData);
		} else {	
			LoadData (TypeOfData.AchievementData);
			LoadData (TypeOfData.TutorialData);
			LoadData (TypeOfData.OtherData);
			LoadData (TypeOfData.LevelData);
			LoadData (TypeOfData.GameData);
		}
		// Caches the first unfinished level so that SelectMap can pick a map page.
		levelNumber = PlayNextLevel ();
	}

	/// <summary>
	/// Scans levels 1 to 100 and stops at the first one whose "Complete_" value is 0. For example,
	/// if levels 1 to 4 are done, it returns 5. If all 100 are done, the loop ends and returns 101.
	/// </summary>
	int PlayNextLevel ()
	{
		int x;
		for(x = 1; x<=100; x++) {
			if(instance.ReturnBool (DataManager.TypeOfCategory.LevelData, x)){
				break;
			}
		}
		return x;
	}
	/// <summary>
	/// Levels 51 and up, including the 101 "all done" result, open the second level list page.
	/// </summary>
	public void SelectMap ()
	{
		if (levelNumber >= 51) {
			UIServer.main.ShowPage ("LevelList1");
		} else {
			UIServer.main.ShowPage ("LevelList");
		}
	}

	/// <summary>
	/// OtherData has no file, so it gets null. The path is then the bare data directory, which
	/// File.Exists reports as missing, so LoadData does nothing for it.
	/// </summary>
	string GetFilePath (DataManager.TypeOfData typeofData)
	{
		switch (typeofData) {

		case DataManager.TypeOfData.AchievementData :  
			return AchievementDataFile;

		case DataManager.TypeOfData.TutorialData :  
			return TutorialDataFile;

		case DataManager.TypeOfData.GameData :  
			return gameDataFile;

		case DataManager.TypeOfData.LevelData :  
			return levelDataFile;
		
		}

		return null;
	}

	/// <summary>
	/// Resets the data File to the default values.
	/// </summary>
	/// <param name="typeofData">Type of data.</param>
	public void ResetData (DataManager.TypeOfData typeofData)
	{
		// File.Create truncates any existing file, so the old contents are lost even before the
		// new defaults are written.
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = File.Create (Application.persistentDataPath + GetFilePath(typeofData));
				
		switch (typeofData) {

		case DataManager.TypeOfData.AchievementData :
			ManageAchievementData (Action.Reset);
			bf.Serialize (file, AchievementDetails_Main);
			break;

		case DataManager.TypeOfData.TutorialData :
			ManageTutorialData (Action.Reset);
			bf.Serialize (file, Tutorial_Main);
			break;

		case DataManager.TypeOfData.LevelData :
			ManageLevelData (Action.Reset);
			bf.Serialize (file, levelData_Main);
			break;

		case DataManager.TypeOfData.GameData :
			ManageGameData (Action.Reset);
			bf.Serialize (file, gameData_Main);
			break;
		}
		file.Close ();
	}

	/// <summary>
	/// Saves the data to file.
	/// </summary>
	/// <param name="typeofData">Type of data.</param>
	public void SaveData (DataManager.TypeOfData typeofData)
	{
		// Like ResetData, except the Manage* step copies live state in from other managers instead
		// of defaults.
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = File.Create (Application.persistentDataPath + GetFilePath(typeofData));

		switch (typeofData) {

		case DataManager.TypeOfData.AchievementData :
			ManageAchievementData (Action.Save);
			bf.Serialize (file, AchievementDetails_Main);
			break;

		case DataManager.TypeOfData.TutorialData :
			ManageTutorialData (Action.Save);
			bf.Serialize (file, Tutorial_Main);
			break;

		case DataManager.TypeOfData.LevelData :
			ManageLevelData (Action.Save);
			bf.Serialize (file, levelData_Main);
			break;

		case DataManager.TypeOfData.GameData :
			ManageGameData (Action.Save);
			bf.Serialize (file, gameData_Main);
			break;
		}

		file.Close ();
	}

	public void LoadData (DataManager.TypeOfData typeofData)
	{
		// If the file is missing, the in-memory fields keep whatever values they already had.
		if (File.Exists (Application.persistentDataPath + GetFilePath(typeofData))) {
			BinaryFormatter bf = new BinaryFormatter ();
			FileStream file = File.Open (Application.persistentDataPath + GetFilePath(typeofData), FileMode.Open);
		
			// The file is closed also when a corrupt save makes Deserialize or the cast throw.
			try {
				switch (typeofData) {

				case DataManager.TypeOfData.AchievementData :
					// "as" yields null instead of throwing when the stored object is not a
					// dictionary.
					AchievementDetails_Main = bf.Deserialize (file) as IDictionary;
					break;

				case DataManager.TypeOfData.TutorialData :
					Tutorial_Main = new Dictionary<string, string> ();
					Tutorial_Main = bf.Deserialize (file) as Dictionary<string, string>;
					break;

				case DataManager.TypeOfData.LevelData :
					levelData_Main = (LevelData)bf.Deserialize (file);
					completeLevel = new Dictionary<string, int> ();
					bestScore = new Dictionary<string, int> ();
					// completeLevel and bestScore become the same dictionary objects as those
					// inside levelData_Main. Edits through AddLevelCompleted or AddBestScore
					// therefore change the container directly.
					completeLevel = levelData_Main.completeLevel;
					bestScore = levelData_Main.bestScore;
					break;

				case DataManager.TypeOfData.GameData :
					gameData_Main = (GameData)bf.Deserialize (file);
					// Loading game data also updates the diamond and life managers from the stored
					// values.
					ManageGameData (Action.Load);
					break;
				}
			} finally {
				file.Close ();
			}
		} 
	}

	void ManageAchievementData (DataManager.Action action)
	{
		switch (action) {
		
		case DataManager.Action.Save:
			// Stores a reference to the achievement manager's dictionary, not a copy.
			AchievementDetails_Main = AchievmentManager.instance.achievementDict;
			break;

		case DataManager.Action.Reset:
			AchievementDetails_Main = Json.Deserialize (JsonManager.instance.achievement_Details) as IDictionary;
			break;
		}
	}

	void ManageTutorialData (DataManager.Action action)
	{
		switch (action) {
		
		case DataManager.Action.Save:
			Tutorial_Main = TutorialManager.instance.completedTutorials_Dict;
			break;

		case DataManager.Action.Reset:
			Tutorial_Main = new Dictionary<string, string>();
			break;
		}
	}

	/// <summary>
	/// Reset builds 100 entries in each dictionary, "Complete_1".."Complete_100" and
	/// "Best_Score_1".."Best_Score_100", all set to 0. It then points the public fields at them.
	/// </summary>
	void ManageLevelData (DataManager.Action action)
	{
		switch (action) {
		
		case DataManager.Action.Save:
			levelData_Main.completeLevel = completeLevel;
			levelData_Main.bestScore = bestScore;
			break;

		case DataManager.Action.Reset:
			completeLevel = new Dictionary<string, int> ();
			bestScore = new Dictionary<string, int> ();
			levelData_Main.completeLevel = new Dictionary<string, int> ();
			levelData_Main.bestScore = new Dictionary<string, int> ();

			for(int i = 1; i <= 100; i++) {
				levelData_Main.completeLevel.Add(("Complete_" + i).ToString (), 0);
				levelData_Main.bestScore.Add(("Best_Score_" + i).ToString (), 0);
			}
			completeLevel = levelData_Main.completeLevel;
			bestScore = levelData_Main.bestScore;
			break;
		}
	}

	void ManageGameData (DataManager.Action action)
	{
		switch (action) {

		// Save leaves powerUpCpuntDict_Main, lastInviteTime and rewardLifeTimeStamp unchanged.
		// Those fields change only through their own Add* methods.
		case DataManager.Action.Save:
			gameData_Main.diamonds = StoreManager.instance.GetDiamondsCount ();
			gameData_Main.rewardDict_Main = Json.Serialize (JsonManager.instance.rewardsDict);
			gameData_Main.powerupUnlocked_Main = Json.Serialize (JsonManager.instance.powerupUnlockDict);
			gameData_Main.lostLifeTimeStamp = LifeManager.Instance.lostLifeTimeStamp;
			gameData_Main.LifeCounter = LifeManager.Instance.GetLifeCount ();
			break;

		case DataManager.Action.Reset:
			// The defaults are 20 diamonds, 4 lives and no stored JSON. The invite time equals the
			// fallback that ReturnDate uses.
			gameData_Main.diamonds = 20;
			gameData_Main.powerUpCpuntDict_Main = string.Empty;
			gameData_Main.powerupUnlocked_Main = string.Empty;
			gameData_Main.rewardDict_Main = string.Empty;
			gameData_Main.lostLifeTimeStamp = System.DateTime.Now;
			gameData_Main.lastInviteTime = new System.DateTime(2010,1,1);
			gameData_Main.rewardLifeTimeStamp = null;
			gameData_Main.LifeCounter = 4;
			break;

		case DataManager.Action.Load:
			StoreManager.instance.LoadDiamondCount ();
			LifeManager.Instance.lostLifeTimeStamp = gameData_Main.lostLifeTimeStamp;
			LifeManager.Instance.currentLifeCount = gameData_Main.LifeCounter;
			break;
		}
	}

	/// <summary>
	/// Each of these setters changes one field and then rewrites the whole game-data file.
	/// </summary>
	public void ADDReawrdLife(string s){
		gameData_Main.rewardLifeTimeStamp = s;
		SaveData (TypeOfData.GameData);
	}

	public void AddPowerUpCounts ()
	{
		gameData_Main.powerUpCpuntDict_Main = Json.Serialize (StoreManager.instance.powerupCountDict);
		SaveData (TypeOfData.GameData);
	}

	public void AddLife ()
	{
		gameData_Main.LifeCounter = LifeManager.Instance.GetLifeCount ();
		SaveData (TypeOfData.GameData);
	}

	public void AddInviteTime (System.DateTime time)
	{
		gameData_Main.lastInviteTime = time;
		SaveData (TypeOfData.GameData);
	}

	public void AddLevelCompleted (int level)
	{
		// The indexer adds the key if it is missing. For example, level 7 sets "Complete_7" to 1,
		// and then the level file is saved.
		completeLevel["Complete_"+level] = 1;
		SaveData (TypeOfData.LevelData);
	}

	public void AddBestScore (int level, int score)
	{
		bestScore["Best_Score_"+level] = score;
		SaveData (TypeOfData.LevelData);
	}

	/// <summary>
	/// For LevelData this returns the stored best score for level i, or 0 if that key is absent.
	/// For GameData it returns the life count and ignores i. Other types return 0.
	/// </summary>
	public int ReturnInt (DataManager.TypeOfData type, int i)
	{
		int returnValue = 0;
		switch (type) {
		
		case DataManager.TypeOfData.LevelData :
			if(bestScore.ContainsKey("Best_Score_"+i) != false) {
				returnValue = bestScore["Best_Score_"+i];
			}
			break;

		case DataManager.TypeOfData.GameData :
			returnValue = gameData_Main.LifeCounter;
			break;
		}
		return returnValue;
	}

	/// <summary>
	/// Only Diamonds is handled; any other category returns 0.
	/// </summary>
	public int ReturnInt (DataManager.TypeOfCategory type)
	{
		int returnValue = 0;
		switch (type) {

		case DataManager.TypeOfCategory.Diamonds :
			returnValue = gameData_Main.diamonds;
			break;
		}
		return returnValue;
	}

	/// <summary>
	/// Categories without a case return an empty string.
	/// </summary>
	public string ReturnString (DataManager.TypeOfCategory type)
	{
		string returnValue = string.Empty;
		switch (type) {

		case DataManager.TypeOfCategory.PowerUps :
			returnValue = gameData_Main.powerUpCpuntDict_Main;
			break;

		case DataManager.TypeOfCategory.Reward :
			returnValue = gameData_Main.rewardDict_Main;
			break;
		
		case DataManager.TypeOfCategory.powerupUnlocked :
			returnValue = gameData_Main.powerupUnlocked_Main;
			break;
		}
		return returnValue;
	}

	/// <summary>
	/// Returns true when level i is NOT completed, meaning its value is 0. For LevelData a missing
	/// "Complete_" key makes the indexer throw KeyNotFoundException. Other categories return true.
	/// </summary>
	public bool ReturnBool (DataManager.TypeOfCategory type, int i)
	{
		bool returnValue = true;
		switch (type) {

		case DataManager.TypeOfCategory.LevelData :
			if(completeLevel["Complete_"+i] == 0) {
				returnValue = true;
			}
			else {
				returnValue = false;
			}
			break;
		}
		return returnValue;
	}
	/// <summary>
	/// Categories without a case get the same fixed past date used as the default invite time.
	/// </summary>
	public System.DateTime ReturnDate (DataManager.TypeOfCategory type)
	{
		System.DateTime returnTime = new System.DateTime(2010,1,1);
		switch (type) {

		case DataManager.TypeOfCategory.lostTimeStamp :
			returnTime = gameData_Main.lostLifeTimeStamp;
			break;

		case DataManager.TypeOfCategory.inviteTime :
			returnTime = gameData_Main.lastInviteTime;
			break;
		}
		return returnTime;
	}


}
