/*
 * Lets a button mark levels 1 to 100 as complete in PlayerPrefs, then go back to the previous page
 * and hide itself. OnEnable sets the "CompleteAllLevels" flag to 1 if it is absent. A click writes
 * the "Complete_" keys only while that flag is 1, then sets the flag to 100, so later clicks do
 * not write them again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class CompleteAllLevel : MonoBehaviour {

	public bool isCompleted;

	void Awake ()
	{
		Button myButton = GetComponent<Button> ();
		if (myButton != null) {
			myButton.onClick.AddListener (() => OnClick ());
		}
	}

	void OnEnable ()
	{
		if(!PlayerPrefs.HasKey("CompleteAllLevels")) {
			PlayerPrefs.SetInt("CompleteAllLevels", 1);
		}
	}

	void OnClick ()
	{
		if(isCompleted == false) {
			if(PlayerPrefs.GetInt("CompleteAllLevels") == 1) {
				for (int i = 1; i < 101; i++) {
					PlayerPrefs.SetInt("Complete_"+i, 1);
				}
			}
			// The coroutine goes back a page at once but deactivates this object only after 0.2
			// seconds. Deactivating here instead would stop the coroutine before it ran.
			StartCoroutine ("PauseOFDelay");
			PlayerPrefs.SetInt ("CompleteAllLevels", 100);
		}
	}

	IEnumerator PauseOFDelay ()
	{
		UIServer.main.ShowPreviousPage ();
		yield return new WaitForSeconds (0.2f);
		gameObject.SetActive (false);
	}
}
