/*
 * Closes the more-gold popup and reopens the screen that opened it, which is picked by flags on
 * SessionAssistant.main that are cleared once used.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitPage : MonoBehaviour
{
    private void Awake()
    {
    // Also hook into button if present
        var button = GetComponent<UnityEngine.UI.Button>();
    if (button != null)
        button.onClick.AddListener(() => { OnClick(); });

    }

    public void OnClick()
    {
        // These checks are independent, so if several flags are set, each matching branch runs in
        // turn and shows its screen.
        if (SessionAssistant.main.fromLevelDis)
        {
            SessionAssistant.main.fromLevelDis = false;
            UIServer.main.HideMoreGoldPopup();
            UIServer.main.DisplayLevelDescription();
        }
        if (SessionAssistant.main.fromPause)
        {
            SessionAssistant.main.fromPause = false;
            UIServer.main.HideMoreGoldPopup();
            UIServer.main.DisplayPausePopup();
        }
        if (SessionAssistant.main.fromRevive)
        {
            SessionAssistant.main.fromRevive = false;
            UIServer.main.HideMoreGoldPopup();
            UIServer.main.LosePopup.SetActive(true);
        }
    }
}
