/*
 * Each time this object is enabled, shows the revive panel only if the session's canShowRevive
 * flag is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowReviveButton : MonoBehaviour {

    public GameObject revivePanel;


	void OnEnable () {
		if (SessionAssistant.main.canShowRevive) {
			revivePanel.gameObject.SetActive (true);
		} else {
			revivePanel.gameObject.SetActive (false);
		}
	}
}
