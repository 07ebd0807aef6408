/*
 * Sets up in-app purchasing for eight consumable packs and grants their rewards. Awake builds a
 * configuration that maps each internal id (Pack_1 to Pack_8) to a store product id under one
 * store name, then starts initialization; OnInitialized keeps the controller that BuyButton needs.
 * BuyButton starts a purchase and sets m_PurchaseInProgress, which ProcessPurchase or
 * OnPurchaseFailed clears when the store answers. These callbacks, the initialization-failure
 * handler and OnDeferred each hide the loading overlay that BuyButton shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;


/// <summary>
/// Example script showing how to use the Unity IAP system.
/// </summary>
[AddComponentMenu("Unity IAP/Demo")]
public class IAP : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Stays null until OnInitialized runs, and BuyButton uses it directly, so a purchase can only
	/// start after initialization has succeeded.
	/// </summary>
	IStoreController m_Controller;
	IAppleExtensions m_AppleExtensions;
	/// <summary>
	/// While true, BuyButton returns early, so only one purchase is pending at a time.
	/// </summary>
	bool m_PurchaseInProgress;
	static Dictionary<string, int> se;

	int m_SelectedItemIndex = -1;
	string gpPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY"; 


	public void Awake()
	{
		// The products are registered under the "GooglePlay" store name, so the store ids below
		// apply to that store.
		InitializePurchaseIDs("GooglePlay");
	}
	void InitializePurchaseIDs(string storeType)
	{
		Debug.Log("Initialize PurchaseIDs Called");
		var module = StandardPurchasingModule.Instance();

		var builder = ConfigurationBuilder.Instance(module);
		builder.Configure<IGooglePlayConfiguration>().SetPublicKey(gpPublicKey);


		// The first argument is the id that ProcessPurchase switches on. All eight products are
		// consumable, so each can be bought again and is granted again.
		builder.AddProduct ("Pack_1", ProductType.Consumable, new IDs {
			{ "com.elvodex.gd.300goldcoins", storeType }
		});

		builder.AddProduct ("Pack_2", ProductType.Consumable, new IDs {
			{ "com.elvodex.gd.700goldcoins", storeType }
		});

		builder.AddProduct ("Pack_3", ProductType.Consumable, new IDs {
			{ "com.elvodex.gd.1000goldcoins", storeType }
		});

		builder.AddProduct ("Pack_4", ProductType.Consumable, new IDs {
			{ "com.elvodex.gd.1500goldcoins", storeType }
		});

		builder.AddProduct ("Pack_5", ProductType.Consumable, new IDs {
			{ "com.elvodex.gd.4000goldcoins", storeType }
		});

		builder.AddProduct ("Pack_6", ProductType.Consumable, new IDs {
			{ "com.elvodex.gd.18000goldcoins", storeType }
		});

		builder.AddProduct ("Pack_7", ProductType.Consumable, new IDs {
			{ "com.elvodex.gd.50000goldcoins", storeType }
		});

		builder.AddProduct ("Pack_8", ProductType.Consumable, new IDs {
			{ "com.elvodex.gd.liferestore", storeType }
		});


		// Now we're ready to initialize Unity IAP.
		UnityPurchasing.Initialize(this, builder);
	}

	#region Unity IAP Methods for IStoreListener
	/// <summary>
	/// Called when Unity IAP is ready to make purchases.
	/// </summary>
	/// <param name="controller"></param>
	/// <param name="extensions"></param>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_Controller = controller;

		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();


		if (m_Controller.products.all.Length > 0){
			m_SelectedItemIndex = 0;	
		}
	}

	/// <summary>
	/// Called when a purchase completes.
	/// 
	/// May be called at any time after OnInitialized().
	/// </summary>
	/// <param name="e"></param>
	/// <returns></returns>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Debug.Log("Receipt: " + e.purchasedProduct.receipt);
		Debug.Log("Product id " + e.purchasedProduct.definition.id);
		string purchasedPack = e.purchasedProduct.definition.id;
		// Analytics parameters are filled per pack. af_currency is added after the switch, so
		// every event carries it, and an unmatched id sends only the currency.
		Dictionary<string, string> dict = new Dictionary<string, string> ();

		Debug.Log("Purchased pack is : "+purchasedPack);
		switch(purchasedPack)
		{
		case("Pack_1"):
			
			
				// Pack_1 to Pack_7 credit a fixed amount through StoreManager and report a fixed
				// revenue string and the pack number; for example, Pack_3 adds 1000 and reports
				// 2.99.
				StoreManager.instance.AddDiamonds (300);
				dict.Add ("af_content_id", "com.elvodex.gd.300goldcoins");
				dict.Add ("af_content_type", "Category1");
				dict.Add ("af_revenue", "0.99");
				AppsFlyierEvents.instance.AFPurchasedEvent (1);
			
			
			break;
		case("Pack_2"):
			
			
				StoreManager.instance.AddDiamonds (700);
				dict.Add ("af_content_id", "com.elvodex.gd.700goldcoins");
				dict.Add ("af_content_type", "Category2");
				dict.Add ("af_revenue", "1.99");
				AppsFlyierEvents.instance.AFPurchasedEvent (2);
			
			
			break;
		case("Pack_3"):
			
			
				StoreManager.instance.AddDiamonds (1000);
				dict.Add ("af_content_id", "com.elvodex.gd.1000goldcoins");
				dict.Add ("af_content_type", "Category3");
				dict.Add ("af_revenue", "2.99");
				AppsFlyierEvents.instance.AFPurchasedEvent (3);
			
			
			break;
		case("Pack_4"):
			
			
				StoreManager.instance.AddDiamonds (1500);
				dict.Add ("af_content_id", "com.elvodex.gd.1500goldcoins");
				dict.Add ("af_content_type", "Category4");
				dict.Add ("af_revenue", "3.99");
				AppsFlyierEvents.instance.AFPurchasedEvent (4);
			
			
			break;
		case("Pack_5"):
			
				StoreManager.instance.AddDiamonds (4000);
				dict.Add ("af_content_id", "com.elvodex.gd.4000goldcoins");
				dict.Add ("af_content_type", "Category5");
				dict.Add ("af_revenue", "9.99");
				AppsFlyierEvents.instance.AFPurchasedEvent (5);
			
			
			break;
		case("Pack_6"):
			
			
				StoreManager.instance.AddDiamonds (18000);
				dict.Add ("af_content_id", "com.elvodex.gd.18000goldcoins");
				dict.Add ("af_content_type", "Category6");
				dict.Add ("af_revenue", "49.99");
				AppsFlyierEvents.instance.AFPurchasedEvent (6);
			
			
			break;
		case("Pack_7"):
			
				StoreManager.instance.AddDiamonds (50000);
				dict.Add ("af_content_id", "com.elvodex.gd.50000goldcoins");
				dict.Add ("af_content_type", "Category7");
				dict.Add ("af_revenue", "99.99");
				AppsFlyierEvents.instance.AFPurchasedEvent (7);
			
			
			break;
		case("Pack_8"):
			
			// BuyLife is called with no argument, so single is false and lives are refilled to
			// MAX_LIFE rather than raised by one.
			SocialManager.instance.testDebug.text="Purchase successfull and Grats Life";
			LifeManager.Instance.BuyLife ();
			dict.Add ("af_content_id", "com.elvodex.gd.liferestore");
			dict.Add ("af_content_type", "Category8");
			dict.Add ("af_revenue", "0.99");
			AppsFlyierEvents.instance.AFPurchasedEvent (8);
			SocialManager.instance.testDebug.text = "Purchase successfull and life Granted";
			
			break;
		default:
			break;
		}
		// Runs for every id, including ids that the switch does not match.
		StoreManager.instance.StoreData ();
		dict.Add ("af_currency", "USD");
		AppsFlyer.trackRichEvent ("af_purchase", dict);
		m_PurchaseInProgress = false;
		BuyButtonMask.RefreshAll();
		UIServer.main.loadingBG.SetActive(false);
		// Complete tells Unity IAP that the consumable has been granted, so it is not delivered to
		// ProcessPurchase again.
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Called when a purchase fails.
	/// </summary>
	/// <param name="item"></param>
	/// <param name="r"></param>
	public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
	{
		Debug.Log("Purchase failed: " + item.definition.id);
		Debug.Log(r);
		// Clears the flag and hides the overlay without granting anything or sending an analytics
		// event.
		m_PurchaseInProgress = false;
		UIServer.main.loadingBG.SetActive(false);
	}

	/// <summary>
	/// Called when Unity IAP encounters an unrecoverable initialization error.
	///
	/// Note that this will not be called if Internet is unavailable; Unity IAP
	/// will attempt initialization until it becomes available.
	/// </summary>
	/// <param name="error"></param>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		UIServer.main.loadingBG.SetActive(false);
		Debug.Log("Billing failed to initialize!");
		// Reasons not listed below produce only the general message above.
		switch (error)
		{
		case InitializationFailureReason.AppNotKnown:
			Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
			break;
		case InitializationFailureReason.PurchasingUnavailable:
			// Ask the user if billing is disabled in device settings.
			Debug.Log("Billing disabled!");
			break;
		case InitializationFailureReason.NoProductsAvailable:
			// Developer configuration error; check product metadata.
			Debug.Log("No products available for purchase!");
			break;
		}
	}
	/// <summary>
	/// Callback for RestorePurchase; it logs the same message whether success is true or false.
	/// </summary>
	void OnTransactionsRestored(bool success)
	{
		Debug.Log("Transactions restored.");
	}

	/// <summary>
	/// iOS Specific.
	/// Handles a purchase that was deferred for approval.
	/// </summary>
	/// <param name="item">Item.</param>
	void OnDeferred(Product item)
	{
		Debug.Log("Purchase deferred: " + item.definition.id);
		// Hides the overlay but leaves m_PurchaseInProgress set, so BuyButton keeps returning
		// early until ProcessPurchase or OnPurchaseFailed runs.
		UIServer.main.loadingBG.SetActive(false);
	}

	public void BuyButton(int itemIndex)
	{
		// The overlay is shown before the in-progress check, so a call made while a purchase is
		// pending still shows it.
		UIServer.main.loadingBG.SetActive (true);
		if (m_PurchaseInProgress == true)
        {
			return;
        }
		Debug.Log ("Purchase Index-->" + itemIndex);
		// Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
		m_Controller.InitiatePurchase(m_Controller.products.all[itemIndex]);
		m_PurchaseInProgress = true;
	}
	/// <summary>
	/// Restores previous transactions.
	/// 
	/// iOS Specific.
	/// </summary>
	public void RestorePurchase(){
		// Needs m_AppleExtensions from OnInitialized; the result arrives in
		// OnTransactionsRestored.
		m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
	}
	#endregion
}
