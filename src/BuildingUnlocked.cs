/*
 * Plays the castle animation 1.5 s after being enabled. At 5 s it hides its parent and asks
 * SessionAssistant for the alternate win popup.
 */
using UnityEngine;

public class BuildingUnlocked : MonoBehaviour {

	public Animator animator;
	void OnEnable () {
		Invoke("HideMe",5f);
		Invoke("AnimateCastle",1.5f);
	}
	void HideMe(){
		transform.parent.gameObject.SetActive(false);
		SessionAssistant.main.WinPopupAlternate();
	}
	void AnimateCastle(){
		animator.Play("CastlePopup");
	}
}
