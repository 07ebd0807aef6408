/*
 * Loads the game's JSON text assets from Resources at startup, parses them with MiniJSON, and
 * exposes the resulting dictionaries and lists as public fields that other managers read through
 * the static instance. Awake reads the achievement text and can wipe PlayerPrefs. Start then
 * parses level details and initial powerup counts, then reward, unlock and star data, preferring
 * saved copies of those last three over the file defaults. These fields stay null until Start has
 * run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JsonManager : MonoBehaviour {

	public static JsonManager instance = null;
	public bool shouldClearData;
	public int rateAppCount;
	public int rateAppFrequency;

	public string levelDetailsFileName;
	public string powerupDetailsFileName;
	public string powerupCountFileName;
	public string achievementPlistFileName;
	[HideInInspector] public string achievement_Details;

	public IDictionary CompleteLevelDetailsDict;
	public IList levelList;
	public IDictionary initialPowerupcountDict;
	public IDictionary availablePowerups;
	public IDictionary rewardsDict;
	public IDictionary buildingPartsDict;
	public IDictionary powerupUnlockDict;
	public IDictionary achievementJson;
	public IDictionary powerUpCountJson;
	public IList starsEarnedList;

	public string rewardDetailsKey = "_rewardDetails";
	public string powerupUnlockDetailsKey = "_powerupUnlocked";
	public string starsEarnedKey = "_starsEarned";

	void Awake () {
		instance = this;

		// The integer overload of Random.Range excludes its upper bound, so the frequency is 7, 8,
		// 9 or 10.
		rateAppFrequency = UnityEngine.Random.Range(7, 11);

		// The wipe happens before any saved data is read, so everything below falls back to file
		// defaults.
		if(shouldClearData){
			PlayerPrefs.DeleteAll();
		}

		achievement_Details = GetDetailsFromFile(achievementPlistFileName);
	}

	void Start() {
		string sourceStr = GetDetailsFromFile(levelDetailsFileName);
		GetLevelDetailsData(sourceStr); 

		string powerupData = GetDetailsFromFile(powerupCountFileName);
		SetPowerUpcountData(powerupData);

		sourceStr = GetDetailsFromFile(powerupDetailsFileName);
		GetPowerupDetailsData(sourceStr);
	}

	void GetPowerupCountData(string sourceStr){
		initialPowerupcountDict = MiniJSON.Json.Deserialize(sourceStr) as IDictionary;
	}

	/// <summary>
	/// fileName is a Resources path without extension; if no TextAsset is found, reading text
	/// throws.
	/// </summary>
	string GetDetailsFromFile(string fileName){
		TextAsset textAsset = Resources.Load(fileName) as TextAsset;
		return textAsset.text;
	}

	void GetLevelDetailsData(string sourceStr){
		CompleteLevelDetailsDict = MiniJSON.Json.Deserialize (sourceStr) as IDictionary;
		// levelList is the "LevelDetails" array inside the parsed level file.
		levelList = CompleteLevelDetailsDict["LevelDetails"] as IList; 
	}

	void SetPowerUpcountData(string sourceStr){
		powerUpCountJson = MiniJSON.Json.Deserialize (sourceStr) as IDictionary;
		// Only the "PowerupCount" section becomes the initial count dictionary; the full parse is
		// kept in powerUpCountJson.
		initialPowerupcountDict = powerUpCountJson ["PowerupCount"] as IDictionary;
	}

	void GetPowerupDetailsData(string sourceStr){
		IDictionary data = (IDictionary)MiniJSON.Json.Deserialize (sourceStr);

		// A non-empty saved reward string wins over the file's "PowerupRewards", so claimed
		// Rewarded flags survive restarts.
		if(!String.IsNullOrEmpty(DataManager.instance.ReturnString(DataManager.TypeOfCategory.Reward))){
			string rewardData = DataManager.instance.ReturnString(DataManager.TypeOfCategory.Reward);
			rewardsDict = (IDictionary)MiniJSON.Json.Deserialize (rewardData);
		} else {
			rewardsDict = (IDictionary)data["PowerupRewards"];
		}

		if(!String.IsNullOrEmpty(DataManager.instance.ReturnString(DataManager.TypeOfCategory.powerupUnlocked))){
			string powerupUnLockData = DataManager.instance.ReturnString(DataManager.TypeOfCategory.powerupUnlocked);
			powerupUnlockDict = (IDictionary)MiniJSON.Json.Deserialize (powerupUnLockData);
		} else {
			powerupUnlockDict = (IDictionary)data["PowerupAvailability"];
		}


		// Saving right after choosing the sources writes game data once the reward and unlock
		// dictionaries are set.
		DataManager.instance.SaveData(DataManager.TypeOfData.GameData);

		// Stars come from PlayerPrefs under "_starsEarned" when present, else from the file's
		// "StarsEarned" list.
		if(HasKey(starsEarnedKey)){
			string starEarnedData = GetData(starsEarnedKey);
			starsEarnedList = (IList)MiniJSON.Json.Deserialize (starEarnedData);
		} else {
			starsEarnedList = (IList)data["StarsEarned"];
		}
	}

	public void SaveData(string key, string value){
		PlayerPrefs.SetString(key,value);
	}

	/// <summary>
	/// PlayerPrefs returns an empty string for a missing key, so use HasKey first when absence
	/// matters.
	/// </summary>
	public string GetData(string key){
		return PlayerPrefs.GetString (key);
	}

	public bool HasKey(string key){
		return PlayerPrefs.HasKey (key);
	}
}
