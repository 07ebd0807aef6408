/*
 * Fills one achievement card when it is enabled, choosing which achievement by achievementType's
 * name. Completed cards get a set of fixed colors and a claim button that shows only while
 * unclaimed. Locked cards get colors parsed from hex strings in the "DisabledState" dictionary.
 * ChangeClaimStatus marks the card's achievement as claimed in the shared dictionary and asks the
 * achievement manager to store it.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class DisplayParticularDetails : MonoBehaviour {
	public Sprite achievementImages;
	public Sprite lockedImage;
	public GameObject claim;
	public Text content;
	public Text title;
	public Text reward;
	public Text goldCount;
	public GameObject coin;
	public GameObject recurringStar;
	public Sprite[] images;

	public achievement achievementType;

	private IDictionary achievementsDetails;

	private IDictionary disabledDict;

	private IDictionary activeDict;

	/// <summary>
	/// Names of the achievements that show the recurring star. They are compared with
	/// achievementType's enum name.
	/// </summary>
	private string[] recurring = {
		"Achievement_6",
		"Achievement_15",
		"Achievement_2",
		"Achievement_3",
		"Achievement_14",
		"Achievement_19",
		"Achievement_18",
		"Achievement_9",
		"Achievement_8",
		"Achievement_10"
	};
	/// <summary>
	/// The enum member names double as dictionary keys through ToString, so they must match the
	/// keys in "AchievementDetails".
	/// </summary>
	public enum achievement {
		Achievement_1,
		Achievement_2,
		Achievement_3,
		Achievement_4,
		Achievement_5,
		Achievement_6,
		Achievement_7,
		Achievement_8,
		Achievement_9,
		Achievement_10,
		Achievement_11,
		Achievement_12,
		Achievement_13,
		Achievement_14,
		Achievement_15,
		Achievement_16,
		Achievement_17,
		Achievement_18,
		Achievement_19, 
		Achievement_20,
	}
	void OnEnable ()
	{
		achievementsDetails = AchievmentManager.instance.achievementDict ["AchievementDetails"] as IDictionary;
    
		disabledDict = AchievmentManager.instance.achievementDict ["DisabledState"] as IDictionary;

		IDictionary achievementDetails = achievementsDetails [achievementType.ToString()] as IDictionary;

		bool isCompleted = Convert.ToBoolean (achievementDetails ["isCompleted"].ToString ());
		// All flags are stored as strings such as "True", which Convert.ToBoolean parses. A
		// missing key makes the lookup return null, and ToString on it throws.
		bool isclaimed = Convert.ToBoolean (achievementDetails ["isclaimed"].ToString ());
		bool isRecurring = Convert.ToBoolean (achievementDetails ["isRecurring"].ToString ());


		string resultcontent = Convert.ToString (achievementDetails ["Content"].ToString ());
		string resulttitle = Convert.ToString (achievementDetails ["Title"].ToString ());
		string resultcoin = Convert.ToString (achievementDetails ["coin"].ToString ());

		// These hex color strings are used only by the locked branch below, but they are read on
		// every enable.
		string titleHex = Convert.ToString (disabledDict ["Title"].ToString ());
		string contentHex = Convert.ToString (disabledDict ["Content"].ToString ());
		string rewardHex = Convert.ToString (disabledDict ["Reward"].ToString ());
		string coinHex = Convert.ToString (disabledDict ["Coinalpha"].ToString ());

		if (isCompleted) {
			
			transform.GetChild (0).gameObject.GetComponent <Image> ().sprite = achievementImages;

			content.text = resultcontent;
		
			title.text = resulttitle;

			goldCount.text = resultcoin;

			content.GetComponent<Text> ().color = new Color (0.611f, 0.38f, 0.262f, 0.913f); 

			title.GetComponent<Text> ().color = new Color (0.8784f, 0.313f, 0.039f, 1f); 

			reward.GetComponent<Text> ().color = new Color (0.266f, 0.533f, 0.098f, 1f); 

			goldCount.GetComponent<Text> ().color = new Color (0.498f, 0.062f, 0.0431f, 0.913f); 

			coin.gameObject.GetComponent <Image> ().color = new Color (1f, 1f, 1f, 1f); 

			gameObject.GetComponent <Image> ().sprite = images [0];
		
			// Both branches do the same thing: the claim button is shown exactly when the reward
			// has not been claimed.
			if(isRecurring) {
				if (isclaimed) {
					claim.SetActive (false);	
				}
				else if (!isclaimed) {
					claim.SetActive (true);
				}
			}
			else {
				if (isclaimed) {
					claim.SetActive (false);

				}
					
				else if (!isclaimed) {
					claim.SetActive (true);
				
				}
			}
		} else {
			gameObject.GetComponent <Image> ().sprite = images [1];
			transform.GetChild (0).gameObject.GetComponent <Image> ().sprite = lockedImage;
		
			content.text = resultcontent;
			content.GetComponent<Text> ().color = hexToColor(contentHex); 

			title.GetComponent<Text> ().color = hexToColor(titleHex); 
		
			reward.GetComponent<Text> ().color = hexToColor(rewardHex); 

			// The gold count reuses the content color, not a color of its own.
			goldCount.GetComponent<Text> ().color = hexToColor(contentHex);

			coin.gameObject.GetComponent <Image> ().color = hexToColor(coinHex); 
	
			title.text = resulttitle;

			goldCount.text = resultcoin;

			// For locked cards the claim button is hidden only when unclaimed; otherwise its
			// active state is left unchanged.
			if (!isclaimed)
				claim.SetActive (false);
		}

		// The star is turned on for a listed achievement but never turned off here.
		for (int i = 0; i < recurring.Length; i++) {
			if (achievementType.ToString () == recurring [i]) {
				recurringStar.SetActive (true);
				break;
			}
		}
	}

	/// <summary>
	/// Uses the achievementsDetails fetched by the latest OnEnable, so it must run after the card
	/// has been enabled. The flag is stored as the string "True", matching how OnEnable parses it.
	/// </summary>
	public void ChangeClaimStatus ()
	{
		bool newValue = true;
		IDictionary achievementDetails = achievementsDetails [achievementType.ToString()] as IDictionary;
		achievementDetails ["isclaimed"] = newValue.ToString ();
		AchievmentManager.instance.StoreData ();
	}

	/// <summary>
	/// Strips a "0x" or "#" prefix and reads two hex digits each for red, green and blue. For
	/// example, "#FF8000" gives r=255, g=128, b=0. An 8-digit string also supplies alpha; otherwise
	/// alpha is 255. Fewer than 6 digits makes Substring throw, and non-hex digits make byte.Parse
	/// throw.
	/// </summary>
	public static Color hexToColor(string hex)
	{
		hex = hex.Replace ("0x", "");//in case the string is formatted 0xFFFFFF
		hex = hex.Replace ("#", "");//in case the string is formatted #FFFFFF
		byte a = 255;
		byte r = byte.Parse (hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse (hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse (hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		if (hex.Length==8)
		{
			a= byte.Parse (hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
		}
		return new Color32(r,g,b,a);
	}
}
