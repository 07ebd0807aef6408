using UnityEngine;

/// <summary>
/// A piece on the board: a SimpleChip of colour id, or a bomb (VertBomb, SimpleBomb) that keeps
/// the colour it was made from. A chip moves to its slot by itself when move is set (falls,
/// swaps, shuffles), and the session counts it as gravity until it lands.
/// </summary>
public class Chip : MonoBehaviour
{
	/// <summary>
	/// Score of one chip cleared by a line; SetScore scales it.
	/// </summary>
	public const int chipScore = 20;
	/// <summary>
	/// Board units per second.
	/// </summary>
	public const float speed = 12f;

	public int id;
	public string chipType = "SimpleChip";
	public SlotForChip parentSlot;
	public bool destroing = false;
	/// <summary>
	/// The session's eventCount when a bomb was made; such a bomb stays on the board in that event.
	/// </summary>
	public int birth = -1;

	bool mMove;

	/// <summary>
	/// True while the chip travels to its slot; kept counted once in SessionAssistant.main.gravity.
	/// </summary>
	public bool move
	{
		get {
			return mMove;
		}
		set {
			if (value == mMove)
				return;
			mMove = value;
			if (SessionAssistant.main == null)
				return;
			if (mMove)
				SessionAssistant.main.gravity++;
			else
				SessionAssistant.main.gravity--;
		}
	}

	void Update ()
	{
		if (!move)
			return;
		if (parentSlot == null) {
			move = false;
			return;
		}
		Vector3 target = parentSlot.transform.position;
		transform.position = Vector3.MoveTowards (transform.position, target, speed * Time.deltaTime);
		if (transform.position == target)
			move = false;
	}

	void OnDestroy ()
	{
		move = false;
		if (parentSlot != null && parentSlot.chip == this)
			parentSlot.chip = null;
	}

	/// <summary>
	/// Puts the chip on a slot; it travels there unless it already stands on it.
	/// </summary>
	public void SetSlot (SlotForChip slot)
	{
		if (parentSlot != null && parentSlot.chip == this)
			parentSlot.chip = null;
		parentSlot = slot;
		slot.chip = this;
		transform.parent = slot.transform;
		move = transform.position != slot.transform.position;
	}

	/// <summary>
	/// Takes the chip off its slot, which is left empty for gravity. The chip stays on the board
	/// until it is destroyed, out of reach of touches and of the tutorial.
	/// </summary>
	public void ParentRemove ()
	{
		if (parentSlot == null)
			return;
		if (parentSlot.chip == this)
			parentSlot.chip = null;
		ManageTouchOnChip touch = GetComponent<ManageTouchOnChip> ();
		if (touch != null)
			touch.enabled = false;
		transform.parent = parentSlot.transform.parent;
		parentSlot = null;
		move = false;
	}

	/// <summary>
	/// Scores this chip: 1 for a chip of a line, 0.5 for one blown up by a bomb, times the combo of
	/// the current matching round.
	/// </summary>
	public void SetScore (float s)
	{
		SessionAssistant.main.score += Mathf.RoundToInt (chipScore * s * SessionAssistant.main.GetCombo ());
	}

	/// <summary>
	/// Hands the destruction to the chip's own DestroyChipFunction (SimpleChip or a bomb). A bomb
	/// may refuse and clear destroing again.
	/// </summary>
	public void DestroyChip ()
	{
		if (destroing)
			return;
		destroing = true;

		foreach (MonoBehaviour b in GetComponents<MonoBehaviour> ()) {
			if (b is SimpleChip || b is VertBomb || b is SimpleBomb) {
				b.StartCoroutine ("DestroyChipFunction");
				return;
			}
		}
		ParentRemove ();
		Destroy (gameObject);
	}
}
