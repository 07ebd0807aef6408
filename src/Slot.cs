using UnityEngine;

/// <summary>
/// A cell of the board, named Slot_(x)x(y), at world position (x, y). Its chip is kept by the
/// SlotForChip beside it.
/// </summary>
public class Slot : MonoBehaviour
{
	public int x;
	public int y;

	SlotForChip slotForChip;

	/// <summary>
	/// The chip standing on this slot, or null.
	/// </summary>
	public Chip GetChip ()
	{
		if (slotForChip == null)
			slotForChip = GetComponent<SlotForChip> ();
		if (slotForChip == null || slotForChip.chip == null)
			return null;
		return slotForChip.chip;
	}
}
