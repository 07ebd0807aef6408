/*
 * Builds string-keyed parameter dictionaries for gameplay and store events and sends each one to
 * AppsFlyer through trackRichEvent. A single component, published through the static instance in
 * Awake, offers one method per event. Each call creates a fresh dictionary and fills it from its
 * arguments, fixed tables, or the shared LevelProfile.main and SessionAssistant.main objects. It
 * then sends the dictionary under an event name. The checkout and purchase methods share one
 * pack-index table and differ only in the price key and the event name.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppsFlyierEvents : MonoBehaviour
{

	/// <summary>
	/// Set in Awake. If several components exist, the one whose Awake runs last is kept, and
	/// callers that read it before any Awake has run get null.
	/// </summary>
	public static AppsFlyierEvents instance ;



	void Awake()
	{
	
		instance = this;

	
	}

	private static Dictionary<string,int> ki ;
	#region EventCalls

	public void AFShareEvent()
	{
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("af_description", "FB_Share");

		AppsFlyer.trackRichEvent ("af_share", dic);
	}

	public void AFLevelCompleteEvent()
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		// Reads the current level and score from the shared static objects, so both must already
		// be assigned when this is called.
		dic.Add("af_level", LevelProfile.main.level.ToString());
		dic.Add("af_score", SessionAssistant.main.score.ToString());
		AppsFlyer.trackRichEvent ("af_level_achieved", dic);
	}

	public void AFInitiatedEvent(int _packIndex)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();	

		// Pack indices 1 to 8 each add an id, a category and a price. Any other index adds none of
		// them, so the event still goes out carrying only the currency.
		switch (_packIndex)
		{
		case 1:
			{
				dic.Add("af_content_id", "com.elvodex.gd.300goldcoins");
				dic.Add("af_content_type", "Category1");
				dic.Add("af_price", "0.99");
				break;
			}

		case 2:
			{
				dic.Add("af_content_id", "com.elvodex.gd.700goldcoins");
				dic.Add("af_content_type", "Category2");
				dic.Add("af_price", "1.99");


				break;
			}

		case 3:
			{
				dic.Add("af_content_id", "com.elvodex.gd.1000goldcoins");
				dic.Add("af_content_type", "Category3");
				dic.Add("af_price", "2.99");
				break;
			}

		case 4:
			{
				dic.Add("af_content_id", "com.elvodex.gd.1500goldcoins");
				dic.Add("af_content_type", "Category4");
				dic.Add("af_price", "3.99");
				break;
			}

		case 5:
			{
				dic.Add("af_content_id", "com.elvodex.gd.4000goldcoins");
				dic.Add("af_content_type", "Category5");
				dic.Add("af_price", "9.99");
				break;
			}

		case 6:
			{
				dic.Add("af_content_id", "com.elvodex.gd.18000goldcoins");
				dic.Add("af_content_type", "Category6");
				dic.Add("af_price", "49.99");
				break;
			}

		case 7:
			{
				dic.Add("af_content_id", "com.elvodex.gd.50000goldcoins");
				dic.Add("af_content_type", "Category7");
				dic.Add("af_price", "99.99");
				break;
			}

		case 8:
			{
				dic.Add("af_content_id", "com.elvodex.gd.liferestore");
				dic.Add("af_content_type", "Category8");
				dic.Add("af_price", "00.99");
				break;
			}

		}

		// Added after the switch, so every checkout event carries a currency, even when the index
		// matched no pack.
		dic.Add("af_currency", "USD");

		AppsFlyer.trackRichEvent("af_initiated_checkout", dic);

	}


	public void AFPurchasedEvent(int _packIndex)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();	

		// Uses the same pack table as the checkout event, but the price goes under af_revenue.
		// When packs change, both switches must be edited together.
		switch (_packIndex)
		{
		case 1:
			{
				dic.Add("af_content_id", "com.elvodex.gd.300goldcoins");
				dic.Add("af_content_type", "Category1");
				dic.Add("af_revenue","0.99");
				break;
			}

		case 2:
			{
				dic.Add("af_content_id", "com.elvodex.gd.700goldcoins");
				dic.Add("af_content_type", "Category2");
				dic.Add("af_revenue","1.99");


				break;
			}

		case 3:
			{
				dic.Add("af_content_id", "com.elvodex.gd.1000goldcoins");
				dic.Add("af_content_type", "Category3");
				dic.Add("af_revenue","2.99");
				break;
			}

		case 4:
			{
				dic.Add("af_content_id", "com.elvodex.gd.1500goldcoins");
				dic.Add("af_content_type", "Category4");
				dic.Add("af_revenue","3.99");
				break;
			}

		case 5:
			{
				dic.Add("af_content_id", "com.elvodex.gd.4000goldcoins");
				dic.Add("af_content_type", "Category5");
				dic.Add("af_revenue","9.99");
				break;
			}

		case 6:
			{
				dic.Add("af_content_id", "com.elvodex.gd.18000goldcoins");
				dic.Add("af_content_type", "Category6");
				dic.Add("af_revenue","49.99");
				break;
			}

		case 7:
			{
				dic.Add("af_content_id", "com.elvodex.gd.50000goldcoins");
				dic.Add("af_content_type", "Category7");
				dic.Add("af_revenue","99.99");
				break;
			}

		case 8:
			{
				dic.Add("af_content_id", "com.elvodex.gd.liferestore");
				dic.Add("af_content_type", "Category8");
				dic.Add("af_revenue","00.99");
				break;
			}

		}

		dic.Add("af_currency", "USD");

		AppsFlyer.trackRichEvent("af_purchase", dic);

	}


	public void AFPurchasePowerupEvent(string itemname, int amount)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("af_content_id", itemname);
		dic.Add("af_content_type", "Powerup_Purchase");
		// Revenue is fixed at zero, so powerup purchases share the paid-pack event name while
		// reporting zero revenue.
		dic.Add("af_revenue","0");
		dic.Add("af_currency", "USD");
		dic.Add("af_quantity", amount.ToString());


		AppsFlyer.trackRichEvent("af_purchase", dic);


	

	}


	public void AFPowerupConsumeEvent(string itemname, int amount)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();


		// Maps in-game powerup names to the ids that are reported; for example, "switch" is sent
		// as "shake". An unlisted name sends no content id, only the quantity and the type.
		switch (itemname)
		{
		case "cut":
			{
				dic.Add("af_content_id", "Cut");


				break;
			}

		case "colorchanger":
			{
				dic.Add("af_content_id", "colorFlip");
				break;
			}
		case "switch":
			{
				dic.Add("af_content_id", "shake");
				break;
			}

		case "finger":
			{
				dic.Add("af_content_id", "freeBomb");
				break;
			}

		}


		dic.Add("af_quantity", amount.ToString());
		dic.Add("af_content_type", "Powerup_Consume");



		// The consume, revive and PVP events all use af_update and are told apart only by
		// af_content_type.
		AppsFlyer.trackRichEvent("af_update", dic);



	}


	public void AFRevieveEvent(int amount)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();


		dic.Add("af_content_id", "Revieve");

		dic.Add("af_content_type", "Revieve_Used");
		
		dic.Add("af_quantity", amount.ToString());



		AppsFlyer.trackRichEvent("af_update", dic);



	}

	public void AFPVPEvent(int amount)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();


		dic.Add("af_content_id", "PVP");

		dic.Add("af_content_type", "PVP_Used");

		dic.Add("af_quantity", amount.ToString());



		AppsFlyer.trackRichEvent("af_update", dic);



	}




	
	
	#endregion
}
