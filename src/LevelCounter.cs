/*
 * Writes "LEVEL " plus the current level number to its Text each time it is enabled, or clears the
 * text when no LevelProfile exists.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LevelCounter : MonoBehaviour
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
            label.text = "LEVEL " + LevelProfile.main.level;
        }
        else
        {
            label.text = string.Empty;
        }
    }
}
