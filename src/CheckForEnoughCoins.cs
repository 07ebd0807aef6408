/*
 * Prices skipping the current level from its number each time the object is enabled, and shows
 * that price. A click that can be paid for spends that many diamonds, clears the score, closes the
 * pause popup, shows the win popup and removes the field. Otherwise it flags which page the button
 * sits on and opens the more-gold popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckForEnoughCoins : MonoBehaviour {

	public Text goldCountText;
	int skipGoldCount = 0;

	public fromPage type;
	public enum fromPage
	{
		Pause,
		LevelDis
	}
	
	
	void Awake() {
		Button btn = GetComponent<Button> ();
		if (btn != null) {
			btn.onClick.AddListener (() => {
				OnClick ();
			});
		}
	}

	void OnEnable()
	{
		int currentLevel = LevelProfile.main.level;
		// The ranges do not overlap, so each level gets one price: level 15 costs 300, level 45
		// costs 500 and level 90 costs 800.
		if(currentLevel <= 20)
		{
			skipGoldCount = 300;
		}
		
		if(currentLevel >= 21 && currentLevel <= 40)
		{
			skipGoldCount = 400;
		}
		
		if(currentLevel >= 41 && currentLevel <= 60)
		{
			skipGoldCount = 500;
		}
		
		if(currentLevel >= 61 && currentLevel <= 80)
		{
			skipGoldCount = 650;
		}
		
		if(currentLevel >= 81)
		{
			skipGoldCount = 800;
		}
		goldCountText.text = skipGoldCount.ToString();
	}
	
	
	
	public void OnClick() {
		
		// The check is inclusive, so a balance exactly equal to the price is enough to pay.
		if (StoreManager.instance.GetDiamondsCount () >= skipGoldCount) {
			StoreManager.instance.TakeDiamonds (skipGoldCount);
			StoreManager.instance.printDiamonds ();
			SessionAssistant.main.score = 0;
			UIServer.main.pausePopup.SetActive (false);
			SessionAssistant.main.ShowWinPopup (false);
			FieldAssistant.main.RemoveField();
			SessionAssistant.main.IscontrollerEnabled = true;
		} else {
			
			// Only the flag that matches type is set before the popup opens.
			switch(type)
			{
				
			case fromPage.LevelDis:
				SessionAssistant.main.fromLevelDis=true;
				break;
			case fromPage.Pause:
				SessionAssistant.main.fromPause=true;
				break;
				
			}
			
			UIServer.main.DisplayMoreGoldPopup ();
			
		}
	}
}
