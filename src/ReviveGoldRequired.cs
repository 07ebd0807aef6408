/*
 * Handles paying for a revive: the cost lives in SessionAssistant.main.reviveGoldCounter and is
 * checked against the diamond count. GameRevived shows the revive popup or, with too few diamonds,
 * the more-gold popup; GameReviveSettings then charges, grants 5 moves and 10 seconds, and doubles
 * the cost.
 */
using UnityEngine;
using UnityEngine.UI;


public class ReviveGoldRequired : MonoBehaviour {

	public Text goldCounterDisplay;
	public Text reviveText;


	// Use this for initialization
	void Start () {
		goldCounterDisplay.text = SessionAssistant.main.reviveGoldCounter.ToString ();

	}

    void OnEnable()
    {
        goldCounterDisplay.text = SessionAssistant.main.reviveGoldCounter.ToString();
    }

    public void incrementGoldCounter(){
		// Adding the counter to itself doubles it, so if the first revive costs 10, later ones
		// cost 20, then 40.
		SessionAssistant.main.reviveGoldCounter += SessionAssistant.main.reviveGoldCounter;
		goldCounterDisplay.text = SessionAssistant.main.reviveGoldCounter.ToString ();
	}


	public void GameRevived(){

		if (StoreManager.instance.GetDiamondsCount () >= SessionAssistant.main.reviveGoldCounter) {

			if (SessionAssistant.main.currentType == FieldTarget.Score || SessionAssistant.main.currentType == FieldTarget.JellyMove || SessionAssistant.main.currentType == FieldTarget.ColorMove) {
				reviveText.text = "Got 5 more extra moves!";
			}

			if (SessionAssistant.main.currentType == FieldTarget.ScoreTimer || SessionAssistant.main.currentType == FieldTarget.JellyTimer || SessionAssistant.main.currentType == FieldTarget.ColorTimer) {
				reviveText.text = "Got 10 more extra seconds!";
			}
				

			UIServer.main.DisplayRevivePopup ();
		} else {
			UIServer.main.LosePopup.SetActive (false);
			UIServer.main.DisplayMoreGoldPopup ();
			// SelectivePage and SelectiveHidePage read this flag to bring the lose popup back
			// after the gold page.
			SessionAssistant.main.fromRevive = true;
		}
	}

	public void GameReviveSettings(){
		SessionAssistant.main.isInReviveMode = true;


		AchievmentManager.instance.isFromReviveGame = true;
		AchievmentManager.instance.PlayerRevivedGame ();

		AppsFlyierEvents.instance.AFRevieveEvent (SessionAssistant.main.reviveGoldCounter);


		// The charge uses the cost before incrementGoldCounter doubles it below.
		StoreManager.instance.TakeDiamonds (SessionAssistant.main.reviveGoldCounter);

		SessionAssistant.main.movesCount = 5;
		SessionAssistant.main.timeLeft = 10f;

		SessionAssistant.main.ReviveGameSettings (SessionAssistant.main.currentType);

		incrementGoldCounter ();
		UIServer.main.LosePopup.SetActive (false);

	}
}
