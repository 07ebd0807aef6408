/*
 * On enable, shows a congratulation line and sends the level and session score to the leaderboard.
 * Without a LevelProfile it clears the text and sends nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelComplete : MonoBehaviour
{
    public Text failMessage;
    void OnEnable()
    {
        if (LevelProfile.main != null )
        {
            failMessage.text = "CONGRATULATIONS!";
            FBLeaderBoardManager.instance.UpdateScoreToServer(LevelProfile.main.level, SessionAssistant.main.score);
        }
        else
        {
            failMessage.text = string.Empty;
        }
    }
}
