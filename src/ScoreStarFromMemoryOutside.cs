using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ScoreStarFromMemoryOutside : MonoBehaviour
{
	Image image;
	public Sprite fullStar;
	public Sprite emptyStar;
	public StarType starType;	
	public LevelButton button;

	void Awake()
	{
		image = GetComponent<Image>();
	}
	// Evaluates whether the star corresponds to that score and paints it appropriately (can be part of another script)
	public void SetStar()
	{	float starScore = 0;
		switch (starType)
		{
		case StarType.First:
			starScore = button.profile.firstStarScore;
			break;
		case StarType.Second:
			starScore = button.profile.secondStarScore;

			break;
		case StarType.Third:
			starScore = button.profile.thirdStarScore;
			break;
		}
		bool isStarFull;
		// button must be assigned before this call; ShowStarScores does that.
		if (DataManager.instance.ReturnInt (DataManager.TypeOfData.LevelData, button.profile.level) >= starScore) {			
			isStarFull = true;
		} else {
			isStarFull = false;
		}
		image.sprite = isStarFull == true ? fullStar : emptyStar;
	}
}
