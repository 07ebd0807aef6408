using UnityEngine;

/// <summary>
/// A block standing on a slot in a chip's place. Chips do not pass it; a match beside it, a bomb
/// or the cut booster crushes it (FieldAssistant.BlockCrush), and the refill fills its slot.
/// </summary>
public class Block : MonoBehaviour
{
}
