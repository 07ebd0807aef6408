/*
 * Shows the session score as a number that counts towards it. The last awakened instance and its
 * current shown value are public for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ScoreCounter : MonoBehaviour
{
    public static ScoreCounter instance;

    Text label;
    int target;

    [HideInInspector]
    public int current;

    public float updateSpeed = 0.1f;

    void Awake()
    {
        instance = this;
        label = GetComponent<Text>();
    }

    void OnEnable()
    {
        current = SessionAssistant.main.score;
    }

    void Update()
    {
        target = SessionAssistant.main.score;
        // Each frame covers updateSpeed of the remaining gap, rounded up. From 0 towards 500 at
        // 0.1, the label reads 50, then 95, then 136.
        current = Mathf.CeilToInt(Mathf.MoveTowards(current, target, (target - current) * updateSpeed));
        if (SessionAssistant.main.score == 0)
        {
            current = 0;
        }

        label.text = current.ToString();
    }
}
