/*
 * Runs the color-changer booster as a small state machine driven by Update. OnEnable takes input
 * away from the normal controller and waits for a tap. A tap on a SimpleChip pauses play and
 * switches to DoAction, which replaces that chip with one of the next color id and returns to
 * waiting, so repeated taps on the same slot cycle its color. OK charges one item and Cancel
 * restores the original chip; both end in CloseBooster, which resumes play.
 */
using UnityEngine;
using System.Collections;

public class ColorChanger : MonoBehaviour
{
	public enum State
	{
		Idle,
		Click,
		DoAction,
	}
	
	public State state;

	/// <summary>
	/// Stays true until the first DoAction pass records the original chip; OK and Cancel read it to
	/// tell whether anything was changed.
	/// </summary>
	bool isFirstTime = false;

	Slot InitialSlot;
	int id;
	Chip targetChip;

	Vector3 initialPosition;
	int initialId;

	Chip CurrentChip;

	void OnEnable ()
	{
		TurnController (false);
		isFirstTime = true;
		state = State.Click;
		BoosterManager.canEnable = true;
		BoosterManager.instance.SetCurrentBooster (BoosterManager.CurrentBooster.ColorChanger);
		BoosterManager.instance.DisableTouchOnField (false);
	}

	void TurnController (bool b)
	{
		if (ControlAssistant.main == null)
			return;

		ControlAssistant.main.enabled = b;
	}

	/// <summary>
	/// Advances id and wraps past the last chip color: with chipCount 5, id 3 gives 4 and id 4
	/// gives 0.
	/// </summary>
	int GetId ()
	{
			id++;

			if (id > LevelProfile.main.chipCount - 1) {
					id = 0;
					return id;
			}

			return id;
	}

	void Update ()
	{
		switch (state) {
		case State.Idle:
			break;
			
		case State.Click:
			if (Input.GetMouseButtonDown (0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) {
				if (BoosterManager.canEnable) {
					targetChip = ControlAssistant.main.GetChipFromTouch ();
					
					if (targetChip != null) {
						if (targetChip.gameObject.GetComponent<SimpleChip> () != null) {
							state = State.DoAction;
							// Play is paused from the first valid tap until OK or Cancel resumes
							// it in CloseBooster.
							SessionAssistant.main.MatchingCounter ();
							SessionAssistant.main.isPlaying = false;
		
						} else {
							if (canPopupEnabled) {
							canPopupEnabled= false;
							UIServer.main.EnablePopUp ("NotProperFruitPopup");		
							StartCoroutine(DisablePopup());
							}
							

						}
					}
				}
			
				
			}
			break;
			
		case State.DoAction:
			// Captured once per activation, so Cancel can rebuild the chip that was there before
			// any cycling.
			if (isFirstTime == true) {
				initialPosition = targetChip.transform.position;
				InitialSlot = targetChip.parentSlot.slot;
				id = targetChip.id;
				initialId = id;
				isFirstTime = false;
			}
			
			Vector3 position = targetChip.transform.position;
			Slot slot = targetChip.parentSlot.slot;
		
			// Only the first chosen slot may be cycled; a tap on any other chip shows the popup
			// and changes nothing.
			if (InitialSlot.x.Equals (slot.x) && InitialSlot.y.Equals (slot.y)) {				
				Destroy (targetChip.gameObject);
				CurrentChip = FieldAssistant.main.GetNewSimpleChip (slot.x, slot.y, position, GetId ());
				
			} else {
				if (canPopupEnabled) {
				canPopupEnabled = false;
				UIServer.main.EnablePopUp ("NotProperFruitPopup");
				StartCoroutine(DisablePopup());
				}
			}
			
			state = State.Click;
			break;

		}
	}
	/// <summary>
	/// Keeps the popup to one showing at a time; DisablePopup hides it after one second and clears
	/// the guard.
	/// </summary>
	bool canPopupEnabled =true;
	IEnumerator DisablePopup ()
	{
		yield return new WaitForSeconds (1);
		UIServer.main.DisablePopUp ("NotProperFruitPopup");
		canPopupEnabled = true;
	}

	public void OKButton ()
	{
		if (isFirstTime == false) 
		{		
			StoreManager.instance.TakeItem ("colorchanger", 1);
		}

		CloseBooster ();
	}
	public void CancelButton ()
	{
		// CurrentChip is the latest replacement, so it is destroyed and a chip with the original
		// id is rebuilt at the original slot and position.
		if (isFirstTime == false) {			
			FieldAssistant.main.GetNewSimpleChip (InitialSlot.x, InitialSlot.y, initialPosition, initialId);
			Destroy (CurrentChip.gameObject);
		}
		CloseBooster ();
				
	}

	void CloseBooster ()
	{
		UIServer.main.ShowPage ("Field");		
		TurnController (true);
		state = State.Idle;
		SessionAssistant.main.isPlaying = true;
		BoosterManager.instance.ResetCurrentBooster ();
		BoosterManager.instance.DisableTouchOnField (true);
	}
}
