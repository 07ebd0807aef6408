using UnityEngine;
using System.Collections;

/// <summary>
/// The board's camera and background: centred on the board of the level, with the background of
/// the level's map (levels 1-50 and 51-100).
/// </summary>
public class FieldCamera : MonoBehaviour
{
	public static FieldCamera main;

	public SpriteRenderer background;
	public Sprite[] backgrounds = new Sprite[0];

	void Awake ()
	{
		main = this;
	}

	public void SetBackGround ()
	{
		LevelProfile profile = LevelProfile.main;
		if (profile == null)
			return;
		transform.position = new Vector3 ((profile.width - 1) / 2f, (profile.height - 1) / 2f, transform.position.z);
		if (background == null)
			return;
		int theme = profile.level > 50 ? 1 : 0;
		if (theme < backgrounds.Length)
			background.sprite = backgrounds [theme];
		background.gameObject.SetActive (true);
	}

	/// <summary>
	/// Hides the board's background once the frame of the closing popup has passed.
	/// </summary>
	public IEnumerator HideFieldRoutine ()
	{
		yield return 0;
		if (background != null)
			background.gameObject.SetActive (false);
	}
}
