/*
 * Closes a popup panel: the button handlers hide it and set BoosterManager.canEnable, and
 * disabling the panel clears its message for the next showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPanel : MonoBehaviour {

	public Text popupMessage;
	public Button okButton;

	public void okORnoButtonCLK(){
		StartCoroutine (ControlAssistant.main.TurnController (true, 0f));
		this.gameObject.SetActive (false);
		BoosterManager.canEnable = true;
	}

	public void CloseNomoreLifePopup(){
		okORnoButtonCLK ();
		UIServer.main.ShowPage("LevelList");
	}

	void OnDisable(){
		popupMessage.text = string.Empty;
	}

}
