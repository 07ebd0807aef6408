/*
 * Hooks its own Button, if any, to hide the pause popup or the lose popup according to session
 * flags, leaving those flags set.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectiveHidePage : MonoBehaviour {


	void Awake() {
		var btn = GetComponent<Button>();
		if (btn != null) {
			btn.onClick.AddListener(() => { OnClick(); });
		}
	}

	public void OnClick () {
		if (SessionAssistant.main.fromLevelDis) {

		}

		if (SessionAssistant.main.fromPause) {
			UIServer.main.HidePausePopup_1 ();
		}


		if (SessionAssistant.main.fromRevive) {
			UIServer.main.LosePopup.SetActive (false);
		}
	}


	// Update is called once per frame
	void Update () {
	
	}
}
