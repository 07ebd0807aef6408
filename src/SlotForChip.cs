using UnityEngine;

/// <summary>
/// Holds the chip of a slot; a chip's parentSlot points here.
/// </summary>
public class SlotForChip : MonoBehaviour
{
	public Slot slot;
	public Chip chip;
}
