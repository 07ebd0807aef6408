using UnityEngine;

/// <summary>
/// The win and lose popups' Next and Retry: shows the map of the next level (or of the level just
/// played; levels over 50 are on the second map) and presses that level's button, which opens its
/// description as on the map.
/// </summary>
public class LevelNavigation : MonoBehaviour
{
	public void NextLevel ()
	{
		Open (LevelProfile.main != null ? LevelProfile.main.level + 1 : 1);
	}

	public void RetryLevel ()
	{
		Open (LevelProfile.main != null ? LevelProfile.main.level : 1);
	}

	void Open (int level)
	{
		string map = level > 50 ? "LevelList1" : "LevelList";
		UIServer.main.ShowPage (map);
		foreach (LevelButton button in FindObjectsOfType<LevelButton> ())
			if (button.name == level.ToString ())
				button.OnClick ();
	}
}
