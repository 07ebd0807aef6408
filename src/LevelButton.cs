using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// A level on the map, named by its level number. It loads its profile from the level list, is
/// open when the level before is complete, opens the level's description and starts the level.
/// </summary>
public class LevelButton : MonoBehaviour
{
	public static LevelButton main;

	/// <summary>
	/// The level last picked on the map (set through LevelDescriptionLogic.SaveLevel).
	/// </summary>
	public LevelButton previousLevelButton;
	public LevelProfile profile;

	void Awake ()
	{
		main = this;
	}

	/// <summary>
	/// Once the level list and the saved progress are loaded: the profile named by this button's
	/// level number, the button open or locked, and its stars when it has ScoreStarFromMemoryOutside
	/// children. Kept up to date while the map is shown (a level won or skipped opens the next).
	/// </summary>
	void Update ()
	{
		if (!LoadProfile () || DataManager.instance == null || DataManager.instance.completeLevel == null)
			return;

		Button button = GetComponent<Button> ();
		if (button != null)
			button.interactable = IsOpen ();
		foreach (ScoreStarFromMemoryOutside star in GetComponentsInChildren<ScoreStarFromMemoryOutside> ()) {
			star.button = this;
			star.SetStar ();
		}
	}

	/// <summary>
	/// The profile named by this button's level number, from the level list once it is loaded.
	/// </summary>
	bool LoadProfile ()
	{
		if (JsonManager.instance == null || JsonManager.instance.levelList == null)
			return false;
		if (profile == null || profile.level == 0)
			profile = LevelProfile.FromData (JsonManager.instance.levelList [int.Parse (name) - 1] as IDictionary);
		return true;
	}

	bool IsOpen ()
	{
		return profile.level == 1 || !DataManager.instance.ReturnBool (DataManager.TypeOfCategory.LevelData, profile.level - 1);
	}

	/// <summary>
	/// The button's click: shows the level's description popup.
	/// </summary>
	public void OnClick ()
	{
		if (!LoadProfile () || !IsOpen ())
			return;

		LevelProfile.main = profile;
		UIServer.main.DisplayLevelDescription ();
		LevelDescriptionLogic description = LevelDescriptionLogic.instance;
		description.SaveLevel (this);

		int bestScore = DataManager.instance.ReturnInt (DataManager.TypeOfData.LevelData, profile.level);
		if (bestScore > 0) {
			description.ShowBestScore (bestScore);
		} else {
			description.bestScoreLabel.gameObject.SetActive (false);
			description.bestScoreValue.gameObject.SetActive (false);
			description.bestScoreLabel1.gameObject.SetActive (false);
			description.bestScoreValue1.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// The description's Play: builds the board and starts the session, unless no life is left.
	/// </summary>
	public void LoadLevel ()
	{
		if (LifeManager.Instance.IsOutOfLife ()) {
			UIServer.main.DisplayNoLifePopup ();
			return;
		}

		LevelProfile.main = profile;
		UIServer.main.levelDescription.SetActive (false);
		FieldAssistant.main.CreateField ();
		SessionAssistant.main.StartSession (profile);
		UIServer.main.ShowPage ("Field");
	}
}
