using UnityEngine;

/// <summary>
/// A booster in the BoosterList. modeMask holds the level targets the booster serves.
/// </summary>
public class BoosterButton : MonoBehaviour
{
	public FieldTarget[] modeMask = new FieldTarget[0];
}
