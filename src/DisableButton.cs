/*
 * Turns off its own Button's interactable flag on the first click, so it can't be pressed again
 * until something re-enables it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableButton : MonoBehaviour {
	private Button btn;
	// Use this for initialization
	void Awake () {
		btn = GetComponent <Button> ();
		if (btn != null) {
			btn.onClick.AddListener(() => OnClick()); 
		}
	}

	void OnClick ()
	{
		btn.interactable = false;
	}
}
