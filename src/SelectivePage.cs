/*
 * Hooks its own Button, if any, so that a click reopens whichever popup the player came from: each
 * set origin flag is cleared and, 0.6 seconds later, the level description, pause or lose popup is
 * shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SelectivePage : MonoBehaviour {


	// Use this for initialization
	void Awake() {
		var btn = GetComponent<Button>();
		if (btn != null) {
			btn.onClick.AddListener(() => { OnClick(); });
		}
	}

	public void OnClick () {
		if (SessionAssistant.main.fromLevelDis) {
			// Clearing the flag first means a second click cannot queue the same popup again.
			SessionAssistant.main.fromLevelDis = false;
			StartCoroutine ("DelayToLevelDescriptionPopup");
		}

		if (SessionAssistant.main.fromPause) {
			SessionAssistant.main.fromPause = false;
			StartCoroutine ("DelayToPauseopup");
		}


		if (SessionAssistant.main.fromRevive) {
			SessionAssistant.main.fromRevive = false;
			StartCoroutine ("DelayToRevivePopup");
		}
	}


	IEnumerator DelayToRevivePopup(){
		yield return new WaitForSeconds (0.6f);
		UIServer.main.LosePopup.SetActive (true);
	}


	IEnumerator DelayToPauseopup(){
		yield return new WaitForSeconds (0.6f);
		UIServer.main.DisplayPausePopup ();
	}



	IEnumerator DelayToLevelDescriptionPopup(){
		yield return new WaitForSeconds (0.6f);
		UIServer.main.DisplayLevelDescription ();
	}
}
