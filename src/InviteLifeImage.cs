using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InviteLifeImage : MonoBehaviour {

    public static InviteLifeImage instance;

    public Sprite[] images;
    public Image imageRenderer;

    private int id = 0;

    private System.DateTime _lastInvite;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// On resume, re-read the last invite time and hide the indicator until five minutes have
    /// passed again.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if (!pauseStatus) {
            SetupTimer();
        }
    }

    /// <summary>
    /// Initializes the timer start time and the behaviour
    /// </summary>
    public void SetupTimer() {

        SetLastInviteTime();
        ShowImage(false);
        StartCoroutine(Timer());
    }

    /// <summary>
    /// sets the sprite bool and handles the life imagation
    /// </summary>
    /// <param name="show"></param>
    void ShowImage(bool show) {
        imageRenderer.gameObject.SetActive(show);
    }


    /// <summary>
    /// Sets the last invite time from datamanager
    /// </summary>
    void SetLastInviteTime() {

        _lastInvite = DataManager.instance.ReturnDate(DataManager.TypeOfCategory.inviteTime);
    }

    /// <summary>
    /// Checks for difference in timeStamps and handles further processing 
    /// </summary>
    /// <returns></returns>
    IEnumerator Timer() {

        // Polls once per frame and ends after the first show, so the indicator stays on until
        // SetupTimer hides it again.
        while (true) {

            System.DateTime time = System.DateTime.Now;
            // Compares local time with the stored date. For example, an invite at 10:00 shows the
            // indicator from 10:05.
            if ((time - _lastInvite).TotalMinutes >= 5) {

                ShowImage(true);
                yield break;
            }
            yield return 0;
        }
    }
}
