/*
 * Writes the same failure message to an assigned Text field instead of a Text on its own object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LosePopup : MonoBehaviour
{
    public Text failMessage;
    void OnEnable()
    {
        if (LevelProfile.main != null )
        {
            failMessage.text = "LEVEL FAILED!";
        }
        else
        {
            failMessage.text = string.Empty;
        }
    }
}
