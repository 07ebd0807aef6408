/*
 * Holds star images, progress texts, fill images and empty and full sprites for a star bar; Awake
 * only allocates two five-element integer arrays.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Unity.Linq;

public class ThemeTwoStarBar : MonoBehaviour {

	private int[] minStarsTheme2;
	private int[] maxStarsTheme2;
	private int currentStarTheme2;
	private int displayStarCountTheme2;


	public Image[] starRepresentationTheme2;
	public Text[] starsProgressCountTheme2;
	public Image[] starProgressFillTheme2;
	public Sprite emptyStar;
	public Sprite fullStar;


	void Awake(){
		minStarsTheme2 = new int[5];
		maxStarsTheme2 = new int[5];
	}

}
