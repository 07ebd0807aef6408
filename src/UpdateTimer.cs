/*
 * While enabled, refreshes once a second a countdown to the saved rewardLifeTimeStamp, or shows
 * Watch AD when no stamp is saved or it has passed.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class UpdateTimer : MonoBehaviour {
	public Text adText;
	// Use this for initialization
	void OnEnable () {
		// Ticks every second; a repeat left from an earlier enable is dropped first.
		CancelInvoke ("OnUpdateTimer");
		InvokeRepeating ("OnUpdateTimer", 1f, 1f);
	}

	void OnUpdateTimer(){
		if (!string.IsNullOrEmpty (DataManager.instance.gameData_Main.rewardLifeTimeStamp)) {
			// The stamp is parsed with the invariant culture and compared with local DateTime.Now;
			// only the Hours part, 0 to 23, is shown, so 1 day 2 hours 3 minutes shows as 02:03
			// plus seconds.
			DateTime stateTime = Convert.ToDateTime (DataManager.instance.gameData_Main.rewardLifeTimeStamp, CultureInfo.InvariantCulture);
			TimeSpan remainingTime = stateTime - DateTime.Now;
			if (remainingTime.TotalSeconds <= 0) {
				adText.text = String.Format ("Watch AD",remainingTime.Hours,remainingTime.Minutes,remainingTime.Seconds);	
			} else {
				adText.text = String.Format ("{0:D2}:{1:D2}:{2:D2}",remainingTime.Hours,remainingTime.Minutes,remainingTime.Seconds);	
			}	
		} else {
			adText.text = String.Format ("Watch AD");
		}

	}

}
