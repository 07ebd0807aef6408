/*
 * Sets the sprite of each achievement panel from the achievement manager's data each time this
 * object is enabled.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class DisplayAchievemenetDetails : MonoBehaviour {

	public Sprite[] images;
	public GameObject[] achievementPanels;

	private IDictionary achievementsDetails;

	void OnEnable ()
	{
		achievementsDetails = AchievmentManager.instance.achievementDict ["AchievementDetails"] as IDictionary;
    

		// Keys run "Achievement_1" up to the entry count. The achievementPanels array must be at
		// least that long.
		for (int i = 0; i < achievementsDetails.Count; i++) {
			IDictionary achievementDetails = achievementsDetails ["Achievement_"+(i+1)] as IDictionary;

			// Flags are stored as strings, so they are parsed with Convert.ToBoolean.
			bool isCompleted = Convert.ToBoolean (achievementDetails ["isCompleted"].ToString ());
			bool isRecurring = Convert.ToBoolean (achievementDetails ["isRecurring"].ToString ());
			if (!isCompleted) {
				achievementPanels [i].GetComponent <Image> ().sprite = images [1];
			}
			else{
			
				achievementPanels [i].GetComponent <Image> ().sprite = images [0];
			
			}

			// Recurring achievements always end with images[0], even when they are not completed.
			if (isRecurring)
			{
				
					achievementPanels [i].GetComponent <Image> ().sprite = images [0];
					
		}
        }
	}
}
