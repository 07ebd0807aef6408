using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class MoveCounter : MonoBehaviour
{
    Text label;

    void Awake()
    {
        label = GetComponent<Text>();
    }

    void Update()
    {
        // A timer level shows the whole seconds left, any other level its moves; negatives show as 0.
        int moveCount = LevelProfile.main.IsTimerLevel () ? Mathf.CeilToInt (SessionAssistant.main.timeLeft) : SessionAssistant.main.movesCount;
        if (moveCount < 0)
        {
            moveCount = 0;
        }
        label.text = moveCount.ToString();
    }
}
