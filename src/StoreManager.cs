/*
 * Holds the player's diamond balance and per-powerup item counts. Start loads both once from
 * DataManager, using the saved powerup JSON or, if none is saved, JsonManager's initial counts.
 * PurchasePowerups checks unlock state and balance, deducts diamonds and adds a fixed pack of
 * items, while TakeItem consumes one item for a booster. Most changes end in StoreData, which
 * saves GameData through DataManager, and in ItemCount.RefreshAll or BuyButtonMask.RefreshAll to
 * update the UI. Real-money purchases are passed to the IAP component by index.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using UnityEngine.UI;
using System.Collections.Generic;

public class StoreManager : MonoBehaviour 
{
	public static StoreManager instance;
	public IAP iapScript;

	[HideInInspector]
	public bool fromFieldCoinButton;

	public GameObject pulsingCoinButton;

	public CanvasGroup storeCanvasGroup;

	public GameObject iapProgressBar;

	Text iapProgressBarText;

	/// <summary>
	/// In-memory balance. TakeDiamonds subtracts with no lower bound, so callers check with
	/// CanIPurchasePowerup first.
	/// </summary>
	int diamonds;

	/// <summary>
	/// One-based product index set by SetIndex; PurchaseDiamonds passes index minus one to the IAP
	/// component.
	/// </summary>
	int diamondPurchaseIndex;

	/// <summary>
	/// Item counts keyed by powerup name. FetchData adds only the seven known keys, so
	/// IncresePowerupCount and TakeItem ignore other names and GetBalance returns 0 for them.
	/// </summary>
	public Dictionary<string, int> powerupCountDict = new Dictionary<string, int>();

	public Text testDebug;

	public Text Gold;
	public Text levelListGoldButton;
	public Text mailBoxLife;
	public Text levelListGoldButton_1;
	
	[HideInInspector]
	public bool canPulse = true;
	IDictionary tempItemCountDict;

	/// <summary>
	/// Read at itemIndex - 1, so item 1 uses element 0; the list needs at least itemIndex entries
	/// or the lookup throws ArgumentOutOfRangeException.
	/// </summary>
	public List <int> PowerupPricelist = new List<int>();
	
	void Awake()
	{
		instance = this;
		iapScript = GetComponent<IAP> ();
	}
		
	void Start () 
	{
		FetchData();
	}
	
	IEnumerator DelayToPulseCoin ()
	{
		// Sixty seconds after SetCoinPulse, pulsing is allowed again and the coin button animation
		// replays.
		yield return new WaitForSeconds (60f);
		canPulse = true;
		pulsingCoinButton.GetComponent<Animation> ().Play ();
	}
	
	public void SetCoinPulse ()
	{
		fromFieldCoinButton = true;
		// The pulse is scheduled only when the balance is exactly zero.
		if (instance.GetDiamondsCount () == 0) {
			// Stopping by name before restarting makes repeated calls restart the 60-second wait
			// instead of stacking timers; StopCoroutine by string only affects coroutines started
			// by string.
			StopCoroutine ("DelayToPulseCoin");
			canPulse = false;
			StartCoroutine ("DelayToPulseCoin");	
		}
	}

	/// <summary>
	/// This reloads the saved balance.
	/// </summary>
	public void LoadDiamondCount()
	{
		// Overwrites the in-memory balance, so any change not yet saved is lost.
		diamonds = DataManager.instance.ReturnInt (DataManager.TypeOfCategory.Diamonds);
	}
	
	/// <summary>
	/// Only the keys the store sells or a booster spends are kept (cut, colorFlip, freeBomb, shake,
	/// switch, finger, colorchanger); other keys are ignored. Values must parse as whole numbers.
	/// Dictionary.Add throws on a key already present, so this must run once per instance.
	/// </summary>
	void FetchData ()
	{
		diamonds = DataManager.instance.ReturnInt (DataManager.TypeOfCategory.Diamonds);

		//powerup
		if (!string.IsNullOrEmpty (DataManager.instance.ReturnString (DataManager.TypeOfCategory.PowerUps))) {
			string powerupsJson = DataManager.instance.ReturnString (DataManager.TypeOfCategory.PowerUps);
			
			if (string.IsNullOrEmpty (powerupsJson) == false) {
				// If the JSON is not an object the cast gives null, and the loop below then throws
				// NullReferenceException.
				tempItemCountDict = Json.Deserialize (powerupsJson) as IDictionary;
				
				foreach (string s in tempItemCountDict.Keys) {
					switch (s)	{
					case "cut":
						powerupCountDict.Add (s, int.Parse (tempItemCountDict [s].ToString ()));
						break;
					case "colorFlip":
						powerupCountDict.Add (s, int.Parse (tempItemCountDict [s].ToString ()));
						break;
					case "freeBomb":
						powerupCountDict.Add (s, int.Parse (tempItemCountDict [s].ToString ()));
						break;
					case "switch": case "finger": case "colorchanger":
					case "shake":
						powerupCountDict.Add (s, int.Parse (tempItemCountDict [s].ToString ()));
						break;
					}
				}
			}
		} else {
			IDictionary dict = JsonManager.instance.initialPowerupcountDict;
			
			
			foreach (string s in dict.Keys) {
				switch (s) {
				case "cut":
					powerupCountDict.Add (s, int.Parse (dict [s].ToString ()));
					break;
				case "colorFlip":
					powerupCountDict.Add (s, int.Parse (dict [s].ToString ()));
					break;
				case "freeBomb":
					powerupCountDict.Add (s, int.Parse (dict [s].ToString ()));
					break;
				case "switch": case "finger": case "colorchanger":
				case "shake":
					powerupCountDict.Add (s, int.Parse (dict [s].ToString ()));
					break;
				}
			}
		}

		DataManager.instance.AddPowerUpCounts();
	}

	public void StoreData ()
	{
		DataManager.instance.SaveData (DataManager.TypeOfData.GameData);
	}

	void OnDisable ()
	{
		StoreData();
		DataManager.instance.LoadData (DataManager.TypeOfData.GameData);
	}
	
	public void SetIndex (int index)
	{
		diamondPurchaseIndex = index;
	}
	
	public void PurchaseDiamonds ()
	{
		// Product 8 is refused while the player still has a life; the loading background is hidden
		// before returning.
		if (diamondPurchaseIndex == 8 && LifeManager.Instance.GetLifeCount () > 0) {
			UIServer.main.DisplaySmallPopup ("LifeNotEmpty", 0, string.Empty, 0);
			UIServer.main.loadingBG.SetActive (false);
			return;
		}

		testDebug.text = "Inside Purchase Diamonds";
		UIServer.main.loadingBG.SetActive (true);
		if (iapScript != null)
		{

			// The IAP component indexes from zero: diamondPurchaseIndex 3 calls BuyButton(2).
			iapScript.BuyButton (diamondPurchaseIndex - 1);
			AppsFlyierEvents.instance.AFInitiatedEvent (diamondPurchaseIndex);
		}
		// Saves straight after the purchase is started, whatever its result.
		StoreData ();
		BuyButtonMask.RefreshAll ();
	}
	
	public void IAPBuyButton ()
	{
		BuyButtonMask.RefreshAll ();
	}

	public int GetDiamondsCount ()
	{
			return diamonds; 
	}

	public void printDiamonds()
	{
		Gold.text = diamonds.ToString ();
		mailBoxLife.text = diamonds.ToString ();
	}
	
	public void AddDiamonds (int _amount)
	{
		// Adds to the balance, saves, and writes the new total to both labels.
		diamonds += _amount;
		Debug.Log ("Added  "+_amount + " coins");
		StoreData();
		printDiamonds();
	}

	bool CanIPurchasePowerup (int _noofDiamonds)
	{
		// A balance exactly equal to the price passes: 50 diamonds with price 50 leaves 0, which
		// is allowed.
		if (diamonds - _noofDiamonds >= 0)
		{
			return true;
		}
		else
		{
			UIServer.main.DisplaySmallPopup("Not enough Gold coins", 0 , string.Empty, 0);
			return false;
		}
	}
	
	public void TakeDiamonds (int _amount)
	{
		diamonds -= _amount;
		Debug.Log ("Diamonds count after :" + diamonds);
		StoreData ();
	}
	
	public void PurchasePowerups (int itemIndex)
	{
		// The price is read before any check, so itemIndex 0 throws. Index 6 has no case and only
		// saves and refreshes.
		int powerupprice = PowerupPricelist [itemIndex - 1];
		
		Debug.Log ("Entered purchase powerups");
		// Only items below 8 are subject to unlock; the life items 8 and 9 skip the check.
		if (itemIndex < 8 && !BoosterManager.instance.IsPowerupUnlocked (itemIndex)) {
			int powerupLevel = BoosterManager.instance.GetLevelForPowerup (itemIndex);
			UIServer.main.DisplaySmallPopup ("powerupLocked", powerupLevel, string.Empty, 0);
			return;
		} else {
			switch (itemIndex) {
			
			case 1:
				// Each powerup case deducts the price and adds a fixed pack: with price 10 and
				// balance 25, item 1 leaves 15 diamonds and adds 6 cut.
				if (CanIPurchasePowerup (powerupprice)) {
					Debug.Log ("Can purchase Smasher");
					TakeDiamonds (powerupprice);
					IncresePowerupCount ("cut", 6);
					UIServer.main.DisplaySmallPopup ("purchase", 0, "Candy Smasher", 6);
					AnalyticsEvents.instance.PowerUpPurchasedAEvents(1);
					AppsFlyierEvents.instance.AFPurchasePowerupEvent("cut",6);
				} else {
					UIServer.main.DisplaySmallPopup ("notEnoughDiamonds", 0, string.Empty, 0);
				}
				StoreData ();
				break;
				
			case 2:
				if (CanIPurchasePowerup (powerupprice)) {
					TakeDiamonds (powerupprice);
					IncresePowerupCount ("colorFlip", 4);
					AppsFlyierEvents.instance.AFPurchasePowerupEvent("colorFlip",4);
					UIServer.main.DisplaySmallPopup ("purchase", 0, "Color Fate", 4);
				} else {
					UIServer.main.DisplaySmallPopup ("notEnoughDiamonds", 0, string.Empty, 0);
				}
				StoreData ();
				
				break;
				
			case 3:
				if (CanIPurchasePowerup (powerupprice)) {
					TakeDiamonds (powerupprice);
					IncresePowerupCount ("shake", 4);
					AppsFlyierEvents.instance.AFPurchasePowerupEvent("shake",4);
					UIServer.main.DisplaySmallPopup ("purchase", 0, "Shake Shaker", 4);
				} else {
					UIServer.main.DisplaySmallPopup ("notEnoughDiamonds", 0, string.Empty, 0);
				}
				StoreData ();
				break;
				
			case 4:
				if (CanIPurchasePowerup (powerupprice)) {
					TakeDiamonds (powerupprice);
					IncresePowerupCount ("freeBomb", 6);
					AppsFlyierEvents.instance.AFPurchasePowerupEvent("freeBomb",6);
					UIServer.main.DisplaySmallPopup ("purchase", 0, "Exploding Surprise", 6);
				} else {
					UIServer.main.DisplaySmallPopup ("notEnoughDiamonds", 0, string.Empty, 0);
				}
				StoreData ();
				break;
				
			case 5:
				if (CanIPurchasePowerup (powerupprice)) {
					TakeDiamonds (powerupprice);
					IncresePowerupCount ("switch", 3);
					AppsFlyierEvents.instance.AFPurchasePowerupEvent("switch",3);
					AnalyticsEvents.instance.PowerUpPurchasedAEvents(3);
				} else {
					UIServer.main.DisplaySmallPopup ("notEnoughDiamonds", 0, string.Empty, 0);
				}
				StoreData ();
				break;
				
			case 7:
				if (CanIPurchasePowerup (powerupprice)) {
					TakeDiamonds (powerupprice);
					IncresePowerupCount ("finger", 8);
					AppsFlyierEvents.instance.AFPurchasePowerupEvent("finger",8);
					AnalyticsEvents.instance.PowerUpPurchasedAEvents(4);
				} else {
					UIServer.main.DisplaySmallPopup ("notEnoughDiamonds", 0, string.Empty, 0);
				}
				StoreData ();
				break;
				
			case 8:
				// Buys a single life, refused when lives are already full.
				if (LifeManager.Instance.currentLifeCount == LifeManager.Instance.maxLife) {
					UIServer.main.DisplaySmallPopup ("LifeFull", 0, string.Empty, 0);
				} else {
					if (CanIPurchasePowerup (powerupprice)) {
						LifeManager.Instance.BuyLife (true);
						TakeDiamonds (powerupprice);
						
						LifeCounter.instance.ShowLifeDelayed ();
						UIServer.main.DisplaySmallPopup ("purchase", 0, "Life ", 1);
					} else {
						UIServer.main.DisplaySmallPopup ("notEnoughDiamonds", 0, string.Empty, 0);
					}
				}
				StoreData ();
				break;
				
			case 9:
				// Refills lives only when none are left; the popup reports maxLife as the amount.
				if (LifeManager.Instance.currentLifeCount > 0) {
					UIServer.main.DisplaySmallPopup ("LifeNotEmpty", 0, string.Empty, 0);
				} else {
					if (CanIPurchasePowerup (powerupprice)) {
						LifeManager.Instance.BuyLife (false);
						TakeDiamonds (powerupprice);
						
						AudioAssistant.Shot ("Buy", true);
						LifeCounter.instance.ShowLifeDelayed ();
						UIServer.main.DisplaySmallPopup ("purchase", 0, "Life ", LifeManager.Instance.maxLife);
					} else {
						UIServer.main.DisplaySmallPopup ("notEnoughDiamonds", 0, string.Empty, 0);
					}
				}
				
				
				StoreData ();
				break;
			}
		}
		
		// Every path except the locked early return ends here with a count refresh and a save.
		ItemCount.RefreshAll ();
		StoreData ();
	}
	
	/// <summary>
	/// Adds to known names only and saves; an unknown name changes and saves nothing.
	/// </summary>
	public void IncresePowerupCount (string _name, int _amount)
	{
		if (powerupCountDict.ContainsKey (_name))
		{
			powerupCountDict [_name] += _amount;
			DataManager.instance.AddPowerUpCounts();
			StoreData ();
		
		}
	}
	
	public void TakeItem (string name, int value)
	{
		if (powerupCountDict.ContainsKey (name))
		{
			// One item is removed per call.
			powerupCountDict[name] --;

			// Consume events are sent only for these four names; the other known items, such as
			// colorchanger, skip them.
			if (name == "cut")
			{
				AppsFlyierEvents.instance.AFPowerupConsumeEvent("cut",1);
			}
			if (name == "colorFlip")
			{
				AppsFlyierEvents.instance.AFPowerupConsumeEvent("colorFlip",1);
			}
			if (name == "shake")
			{
				AppsFlyierEvents.instance.AFPowerupConsumeEvent("shake",1);
			}
			if (name == "freeBomb")
			{
				AppsFlyierEvents.instance.AFPowerupConsumeEvent("freeBomb",1);
			}
 
			// Achievement checks run only for a name that is in the dictionary.
			AchievmentManager.instance.CheckForLevelPowerups(name);
			AchievmentManager.instance.UpdateLevelCountHistroy();
		}

		// Runs even for an unknown name, so the save and UI refresh always happen.
		DataManager.instance.AddPowerUpCounts();
		StoreData ();
		ItemCount.RefreshAll ();
	}
	
	public int GetBalance (string name)
	{
		if (powerupCountDict.ContainsKey (name)) {
			return powerupCountDict [name];
		}
		return 0;
	}

	public void RemoveAdsBuyButton ()
	{
		// The remove-ads product is IAP index 6.
		iapScript.BuyButton (6);
	}
	public void RestoringPurchases ()
	{
		iapScript.RestorePurchase ();
	}
}
