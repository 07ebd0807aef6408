/*
 * Sets the Text on its own object to the level-failed message when enabled, or to empty when no
 * LevelProfile exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelFail : MonoBehaviour
{
    Text label;

    void Awake()
    {
        label = GetComponent<Text>();
    }

    void OnEnable()
    {
        if (LevelProfile.main != null)
        {
            label.text = "LEVEL FAILED!";
        }
        else
        {
            label.text = string.Empty;
        }
    }
}
