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
        int moveCount = SessionAssistant.main.movesCount;
        // Negative move counts show as 0.
        if (moveCount < 0)
        {
            moveCount = 0;
        }
        label.text = moveCount.ToString();
    }
}
