using UnityEngine;

/// <summary>
/// A jelly under a slot. It breaks when a chip on its slot is cleared (FieldAssistant.JellyCrush);
/// jelly levels are won when none is left.
/// </summary>
public class Jelly : MonoBehaviour
{
}
