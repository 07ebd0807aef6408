/*
 * Fills its Image in proportion to the session score over the level's third-star score. The shown
 * value eases towards the real score each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBar : MonoBehaviour
{
    private Slider slider;
    private Image img;
    private float target;
    private float current;
    private int max;

    void Awake()
    {
        img = GetComponent<Image>();
    }

    void OnEnable()
    {
        if (SessionAssistant.main == null)
        {
            return;
        }
        
        current = SessionAssistant.main.score;
        if (LevelProfile.main != null)
        {
            max = LevelProfile.main.thirdStarScore;
        }

    }

    void Update()
    {
        target = (float)SessionAssistant.main.score;
        // Each step covers a third of the gap per second and is then rounded up. With a gap of 300
        // at 60 fps, current moves from 0 to 1.67, which CeilToInt makes 2.
        current = Mathf.CeilToInt(Mathf.MoveTowards(current, target, Time.deltaTime * (target - current) / 3));
        // A score reset to 0 empties the bar at once instead of easing it down.
        if (SessionAssistant.main.score == 0)
        {
            current = 0;
        }
        img.fillAmount = current / (float)max;
    }
}
