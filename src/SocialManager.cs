/*
 * Gates every online action behind a synchronous connectivity probe. CheckNCallFunction takes an
 * ActionType and CallCheckNCall takes its name as a string, for UI events. Both run
 * CheckForInternetConnection, which opens a web request and, only when the response carries
 * headers, dispatches through ChooseAction to the Facebook, Play Services, store, life or ad
 * managers. The probe sets isInternetConnected, which the callers read right after to show a
 * no-internet popup. The loading background is shown on entry and hidden when the probe finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Net;
using System.Net.Sockets;

public class SocialManager : MonoBehaviour 
{
	public enum ActionType
	{
		None = 0,
		Flogin = 1,
		Flogout = 2,
		FaceBookShare = 3,
		FaceBookInvite = 4,
		LeaderBoard = 5,
		IAP = 6,
		RateTheApp = 7,
		RemoveAds = 8,
		NoMoreLife = 9,
		FBToggle = 10,
		UnityAds = 11,
		mailBox = 12,
		RestorePurchase = 13,
	}             

	public static SocialManager instance;

	public Text LoginToggleButtonText;
	public Text testDebug;
	public IAP iapScript;
	public GameObject rateTheAppButton;

	string actionTypeString;
	public int showCount;
	public int adFrequency;
	/// <summary>
	/// Written by each probe and read immediately afterwards; it holds only the result of the
	/// latest probe.
	/// </summary>
	public bool isInternetConnected;

	[HideInInspector]
	public string previousFbUserId;



		void Awake()
		{
			instance = this;
			// Integer Random.Range excludes its upper bound, so adFrequency is 2 to 5.
			adFrequency = UnityEngine.Random.Range (2,6);
		}

		void Start () 
		{
		// The startup probe sets isInternetConnected; None has no case in ChooseAction, so nothing
		// is dispatched.
		CheckForInternetConnection (ActionType.None);
		}
		
		//Checking for internet connection before each action call
		public void CheckNCallFunction (ActionType action) 
		{
			UIServer.main.loadingBG.SetActive (true);
			CheckForInternetConnection(action);
			// Valid because the probe finishes before returning, so the flag reflects this call's
			// probe.
			if (!(instance.isInternetConnected)) 
			{
				UIServer.main.DisplaySmallPopup("noInternet", 0 , string.Empty, 0);
			}
			
		}
		
		public void CallCheckNCall (string action)
		{
			UIServer.main.loadingBG.SetActive (true);
			// Walks every enum value in order and compares its name with the argument,
			// case-sensitively; "UnityAds" matches ActionType.UnityAds. If no name matches, no
			// probe or action runs.
			for (ActionType act = ActionType.None; act <= ActionType.RestorePurchase; act++) 
			{
				actionTypeString = act.ToString();
				testDebug.text = "Comparing " + action + "  with " + actionTypeString;
				if (actionTypeString.CompareTo(action) == 0) 
				{
					testDebug.text = "Match found!";
					CheckForInternetConnection(act);
					if (!(instance.isInternetConnected)) 
					{
						UIServer.main.DisplaySmallPopup("noInternet", 0 , string.Empty, 0);
					}
					break;
				}
			}
		}
		
		public void CheckForInternetConnection (ActionType action)
		{
			UIServer.main.loadingBG.SetActive (true);
			testDebug.text = "Inside CheckForInternetConnection --> action : " + action;
			WebClient wc = null ;
			System.IO.Stream stream = null;
			try 
			{
				wc = new WebClient ();
				// OpenRead waits for the response on the calling thread; any exception, such as a
				// failed lookup or refused connection, lands in the catch and sets the flag false.
				stream = wc.OpenRead ("http://www.google.com");
				if (wc.ResponseHeaders != null) 
				{
					if (wc.ResponseHeaders.Count > 0)	
					{
						isInternetConnected = true;
						// ChooseAction runs inside the try, so an exception from a dispatched
						// action is also caught and marks the connection as down.
						ChooseAction (action);
					}
					
					else
					{
						UIServer.main.loadingBG.SetActive (false);
						
						isInternetConnected = false;
					}
				}
				else
				{
					UIServer.main.loadingBG.SetActive (false);
					
					isInternetConnected = false;
				}

				// Hidden on every path through the try, including after ChooseAction has shown it
				// again.
				UIServer.main.loadingBG.SetActive (false);
			} 
			catch (Exception) 
			{
				UIServer.main.loadingBG.SetActive (false);
								
				isInternetConnected = false;
			}
			finally 
			{
				//no matter what happens, make sure you clean up and close any open connections:
				if (wc != null)
					wc.Dispose ();
				if (stream != null)
					stream.Dispose ();
			}

		}

		/// <summary>
		/// Opens and closes a TCP connection on port 80; true only if the connection succeeds,
		/// false on any exception.
		/// </summary>
		public static bool IsConnectedToInternet()
		{
			try
			{
				TcpClient tcpClient = new TcpClient("www.google.com", 80);
				tcpClient.Close();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
		
		/// <summary>
		/// Maps each action to its handler; RemoveAds and RestorePurchase do nothing, and None and
		/// mailBox have no case.
		/// </summary>
		void ChooseAction (ActionType action)
		{
			UIServer.main.loadingBG.SetActive (true);
			switch (action) 
			{
			case ActionType.Flogin:
				FacebookManager.instance.CallFBLogin ();
				break;
				
			case ActionType.Flogout:
				FacebookManager.instance.CallFBLogout();
				break;
				
			case ActionType.FaceBookShare:
				FacebookManager.instance.ShareOnFB();
				break;
				
			case ActionType.FaceBookInvite:
				FacebookManager.instance.InviteOnFB();
				break;
				
			case ActionType.LeaderBoard:
				Debug.Log ("Choose action ");
				GooglePlayServiceManager.instance.OnShowLeaderBoard();
				break;
				
			case ActionType.IAP:
				testDebug.text = "Choose action method --> action : " + action;
				StoreManager.instance.PurchaseDiamonds();
				break;
				
			case ActionType.RateTheApp:
						RateTHeApp();
				break;
				
			case ActionType.RemoveAds:
				break;
				
			case ActionType.RestorePurchase:
				break;
				
			case ActionType.NoMoreLife:
				LifeManager.Instance.BuyLife(false);
				break;
				
			case ActionType.FBToggle:
				FacebookManager.instance.LoginOutToggle ();
				break;

			case ActionType.UnityAds:
				// Audio is muted first and unmuted on every branch. A rewarded ad plays only when
				// lives are below the maximum and an ad can reward; otherwise a reward or LifeFull
				// popup is shown.
				AudioAssistant.main.MuteAllAudio (true);
				if (LifeManager.Instance.currentLifeCount < LifeManager.Instance.maxLife) {
					if (UnityAds.Instance.canRewardLife ()) {
						UnityAds.Instance.isRewarded = true;
						AudioAssistant.main.MuteAllAudio (false);
						UnityAds.Instance.ShowRewardedAd ();
					} else {
						AudioAssistant.main.MuteAllAudio (false);
						UIServer.main.EnableRewardPopup ();
					}
				} else {
					AudioAssistant.main.MuteAllAudio (false);
					UIServer.main.DisplaySmallPopup ("LifeFull", 0, string.Empty, 0);
				}
				break;
			}
		}
		
		/// <summary>
		/// Returns true on both branches, so RateTheAppButton always proceeds.
		/// </summary>
		public bool CanRateTheApp()
		{
			if (PlayerPrefs.HasKey ("RateTheApp")) 
			{
					return true;
			}
			else
			{
				return true;
			}
		}
		
		public void RateTheAppButton ()
		{
			if (CanRateTheApp ()) 
			{
				CheckNCallFunction (ActionType.RateTheApp);
			}
		}

		void RateTHeApp()
		{
			// Records the RateTheApp key that CanRateTheApp checks.
			PlayerPrefs.SetInt ("RateTheApp", 1);
			
			// The store page opens only on Android and iOS; other platforms just record the key
			// and hide the loading background.
			if(Application.platform == RuntimePlatform.Android)
			{
				print("Android");
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
			}

			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				print("IPone");
				Application.OpenURL("https://itunes.apple.com/us/app/example-game/id0000000000?ls=1&mt=8");
			}
			
			UIServer.main.loadingBG.SetActive (false);
		}
		
		void RateTHeAppButtonStatus (bool val)
		{
			rateTheAppButton.SetActive (val);
		}
}
