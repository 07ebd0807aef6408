/*
 * Each frame sets the image fill to the session score divided by the third-star score read on
 * enable, so the image is full once the score reaches that target.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreFill : MonoBehaviour {
    float score;
    float targetScore;
    Image img;
    void Awake()
    {
        img = GetComponent<Image>();
    }
    void OnEnable()
    {
        targetScore = LevelProfile.main.thirdStarScore;
    }
    void Update()
    {
        score = SessionAssistant.main.score;
        img.fillAmount = score/targetScore;

    }
}
