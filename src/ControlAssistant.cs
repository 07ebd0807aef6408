using UnityEngine;
using System.Collections;

/// <summary>
/// Turns the player's swipes on the board into swaps: press on a chip, move more than half a slot
/// toward a neighbour (the larger axis gives the direction). Input positions are in board units.
/// </summary>
public class ControlAssistant : MonoBehaviour
{
	public enum TouchState
	{
		Enabled,
		Disabled
	}

	public static ControlAssistant main;

	public TouchState touchState = TouchState.Enabled;

	Chip pressedChip;

	void Awake ()
	{
		main = this;
	}

	void Update ()
	{
		SessionAssistant session = SessionAssistant.main;
		if (touchState == TouchState.Disabled || !session.IscontrollerEnabled || session.isPaused || session.isGameEnded) {
			pressedChip = null;
			return;
		}

		if (Input.GetMouseButtonDown (0))
			pressedChip = GetChipFromTouch ();

		if (pressedChip != null && (Input.GetMouseButton (0) || Input.GetMouseButtonUp (0))) {
			Slot from = pressedChip.parentSlot != null ? pressedChip.parentSlot.slot : null;
			Vector3 delta = from != null ? Input.mousePosition - from.transform.position : Vector3.zero;
			if (from != null && Mathf.Max (Mathf.Abs (delta.x), Mathf.Abs (delta.y)) > 0.5f) {
				int dx = 0;
				int dy = 0;
				if (Mathf.Abs (delta.x) > Mathf.Abs (delta.y))
					dx = delta.x > 0 ? 1 : -1;
				else
					dy = delta.y > 0 ? 1 : -1;
				Slot to = FieldAssistant.main.GetSlot (from.x + dx, from.y + dy);
				pressedChip = null;
				if (to != null && IsTouchable (to.GetChip ()) && session.CanIWait () && session.HasLimitLeft ())
					AnimationAssistant.main.StartCoroutine (AnimationAssistant.main.SwapTwoItem (from, to));
			}
		}

		if (Input.GetMouseButtonUp (0))
			pressedChip = null;
	}

	/// <summary>
	/// Turns the controller on or off after delay seconds.
	/// </summary>
	public IEnumerator TurnController (bool b, float delay)
	{
		if (delay > 0)
			yield return new WaitForSeconds (delay);
		enabled = b;
		if (!b)
			pressedChip = null;
	}

	/// <summary>
	/// The chip on the slot nearest to the input position, or null. A chip whose collider is off
	/// (the tutorial leaves only two on) cannot be touched.
	/// </summary>
	public Chip GetChipFromTouch ()
	{
		Vector3 p = Input.mousePosition;
		Slot slot = FieldAssistant.main.GetSlot (Mathf.RoundToInt (p.x), Mathf.RoundToInt (p.y));
		if (slot == null)
			return null;
		Chip chip = slot.GetChip ();
		return IsTouchable (chip) ? chip : null;
	}

	bool IsTouchable (Chip chip)
	{
		if (chip == null || chip.destroing)
			return false;
		BoxCollider2D box = chip.GetComponent<BoxCollider2D> ();
		return box == null || box.enabled;
	}
}
