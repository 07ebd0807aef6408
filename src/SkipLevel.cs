/*
 * Each enable shows the skip button only if the level's saved Complete_ value is 0, as it is when
 * nothing was saved.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SkipLevel : MonoBehaviour {

	public GameObject skipButton;
	
	void OnEnable () {

		int levelComplete = PlayerPrefs.GetInt ("Complete_" + LevelProfile.main.level);

	if (levelComplete.Equals (0)) {
			skipButton.SetActive (true);
		} else {
			skipButton.SetActive (false);
		}
	}	
}
