/*
 * Fills the level-details popup for a chosen level button: the header, objective texts and icons
 * from the level's JSON entry, and the star and target-score displays. SaveLevel is the entry
 * point and must run before PlayButton, which loads the saved button's level. OnDisable hides both
 * objective panels, so the next GetDescription shows only the panel it picks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class LevelDescriptionLogic : MonoBehaviour {

	public static LevelDescriptionLogic instance;
	public Text currentLevelText;
	public Text DescriptionText;
	public Text Description2Text;
	public Text DescriptionAltText;
	public Text bestScoreValue;
	public Text bestScoreLabel;
	public Text bestScoreValue1;
	public Text bestScoreLabel1;
	public Text targetScoreValue;
	public bool isFromDescription=false;
	public GameObject Objectives;
	public GameObject objectivesAlt;
	LevelButton levelButton;
	public int level;
	public Sprite[] images;
	public List<ScoreStarFromMemoryOutside> scoreStars = new List<ScoreStarFromMemoryOutside>();
	private void Awake(){
		instance = this;

	}
	public void SaveLevel(LevelButton _levelButton)
	{		LevelButton.main.previousLevelButton = _levelButton;
		levelButton = _levelButton;
		ShowStarScores (levelButton);

		level = _levelButton.profile.level;

		currentLevelText.text = "LEVEL " + level.ToString ();

		GetDescription (level);
	}
	//Get description from JSON
	public void GetDescription(int level){
		isFromDescription = true;

		// Levels are 1-based, so level 1 reads levelList[0]. The panel choice below uses
		// LevelProfile.main.target, not the button's profile.
		var levelEntry = JsonManager.instance.levelList [level-1] as IDictionary;
		// Score-only targets use the single-icon panel: images[1] for Score and images[0] for
		// ScoreTimer.
		if (LevelProfile.main.target == FieldTarget.Score || LevelProfile.main.target == FieldTarget.ScoreTimer) {
			Objectives.SetActive (false);
			objectivesAlt.SetActive (true);
			DescriptionAltText.text = levelEntry ["Description"].ToString ();
			if (LevelProfile.main.target == FieldTarget.Score) {
				objectivesAlt.transform.GetChild (0).gameObject.transform.GetChild (1).gameObject.GetComponent<Image> ().sprite = images [1];			}
			if (LevelProfile.main.target == FieldTarget.ScoreTimer) {
				objectivesAlt.transform.GetChild (0).gameObject.transform.GetChild (1).gameObject.GetComponent<Image> ().sprite = images [0];			}
		}

		else {
			objectivesAlt.SetActive (false);
			Objectives.SetActive (true);
			// Texts and icons are set only when the entry has a Description key, and Description2
			// is then read as well. On the icon at child 1, images[0] goes with timer targets and
			// images[1] with move targets; child 0 gets images[3] for Color targets and images[2]
			// for Jelly targets.
			if (levelEntry.Contains ("Description")) {
			
				DescriptionText.text = levelEntry ["Description"].ToString ();
				Description2Text.text = levelEntry ["Description2"].ToString ();
				if (LevelProfile.main.target == FieldTarget.ColorTimer) {
					Objectives.transform.GetChild (1).gameObject.transform.GetChild (1).gameObject.GetComponent<Image> ().sprite = images [0];
					Objectives.transform.GetChild (0).gameObject.transform.GetChild (1).gameObject.GetComponent<Image> ().sprite = images [3];
				}
				if (LevelProfile.main.target == FieldTarget.ColorMove) {
					Objectives.transform.GetChild (1).gameObject.transform.GetChild (1).gameObject.GetComponent<Image> ().sprite = images [1];
					Objectives.transform.GetChild (0).gameObject.transform.GetChild (1).gameObject.GetComponent<Image> ().sprite = images [3];
				}
				if (LevelProfile.main.target == FieldTarget.JellyTimer) {
					Objectives.transform.GetChild (1).gameObject.transform.GetChild (1).gameObject.GetComponent<Image> ().sprite = images [0];
					Objectives.transform.GetChild (0).gameObject.transform.GetChild (1).gameObject.GetComponent<Image> ().sprite = images [2];
				}
				if (LevelProfile.main.target == FieldTarget.JellyMove) {
					Objectives.transform.GetChild (1).gameObject.transform.GetChild (1).gameObject.GetComponent<Image> ().sprite = images [1];
					Objectives.transform.GetChild (0).gameObject.transform.GetChild (1).gameObject.GetComponent<Image> ().sprite = images [2];
				}
			}

		}

	}
	/// <summary>
	/// Null until SaveLevel has run.
	/// </summary>
	public LevelButton GetLevelButton(){
		if (levelButton != null)
			return levelButton;
		return null;
	}
	private void SetStars(bool value)
	{
		for (int i = 0; i < scoreStars.Count; i++)
		{
			scoreStars[i].enabled = value;
		}
	}
	public void PlayButton(){
		// Star components are disabled before the level loads.
		SetStars(false);
		levelButton.LoadLevel ();
	}
		
	public void ShowBestScore(int bestScore)
	{
		bestScoreLabel.gameObject.SetActive(true);
		bestScoreValue.gameObject.SetActive(true);
		bestScoreValue.text = bestScore.ToString();


		// The same value is mirrored into a second label pair.
		bestScoreLabel1.gameObject.SetActive(true);
		bestScoreValue1.gameObject.SetActive(true);
		bestScoreValue1.text = bestScore.ToString();
	}
	void ShowStarScores(LevelButton button)
	{	
		
		for (int i = 0; i < scoreStars.Count; i++)
		{
			scoreStars[i].button = button;
			scoreStars[i].SetStar();
		}
		// The target shown is the first-star threshold.
		targetScoreValue.text = button.profile.firstStarScore.ToString();
	}

	private void OnDisable(){
		isFromDescription = false;
		Objectives.SetActive (false);
		objectivesAlt.SetActive (false);
		Debug.Log ("level description disabled...");
	}
}
