/*
 * Records a level's best star count in JsonManager's shared list, then saves the whole list as
 * JSON.
 */
using UnityEngine;
using MiniJSON;

public class BuildingManager : MonoBehaviour {

	public static BuildingManager instance;
	
	void Awake()
	{
		instance = this;
	}

	public void SaveData() {
		string jsonStars = MiniJSON.Json.Serialize(JsonManager.instance.starsEarnedList);
		JsonManager.instance.SaveData(JsonManager.instance.starsEarnedKey, jsonStars);
	}

	public void SetStars(int level, int stars) {
		int savedStars = System.Convert.ToInt32(JsonManager.instance.starsEarnedList[level]) ;
		// Only a higher count replaces the saved one, but the list is saved either way.
		if(stars > savedStars) {
			JsonManager.instance.starsEarnedList[level] = stars;
		}
		SaveData();
	}

}
