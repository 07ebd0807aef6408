/*
 * Shows a per-level Facebook leaderboard panel, switching between the sign-in, no-internet,
 * loading and high-score views based on login and connection state. When enabled, it refreshes the
 * connection check and sets the views. When the player is logged in and online, it also requests
 * the current level's leaderboard. EnablePlayerDetails is then called with a level key and fills
 * the player slots from data cached in FBLeaderBoardManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardPlayersPanel : MonoBehaviour {

	public GameObject[] playersInfo;
	public GameObject signIn;
	public GameObject loading;
	public GameObject noInternet;
	public GameObject noFriendsFound;
	public GameObject highScore;

	/// <summary>
	/// CheckConnection runs first, so the settings below override the ones it made. For a
	/// logged-in, online player, loading ends up shown even though CheckLeaderBoardStatus hid it,
	/// and it stays on until EnablePlayerDetails hides it.
	/// </summary>
	void OnEnable()
	{
		CheckConnection ();
		for (int i = 0; i < playersInfo.Length; i++) 
		{
			playersInfo [i].SetActive (false);
		}



	if(Facebook.Unity.FB.IsLoggedIn) 
		{
			if (SocialManager.instance.isInternetConnected) 
			{
					signIn.SetActive(false);
					highScore.SetActive (true);
					loading.SetActive(true);
					noInternet.SetActive (false);
			
		} 
		else 
			{
					signIn.SetActive (false);
					highScore.SetActive (false);
					loading.SetActive(false);
					noInternet.SetActive (true);
		}
	}

	if(!Facebook.Unity.FB.IsLoggedIn) 
	{
			if (SocialManager.instance.isInternetConnected) 
			{
					signIn.SetActive(true);
										highScore.SetActive (false);
					loading.SetActive(false);
					noInternet.SetActive (false);
			} 
			else 
			{
					signIn.SetActive (false);
					highScore.SetActive (false);
					loading.SetActive(false);
					noInternet.SetActive (true);
			}
		}
	}
	void CheckConnection ()
	{
		SocialManager.instance.CheckForInternetConnection (SocialManager.ActionType.None);
		CheckLeaderBoardStatus ();
	}
	void CheckLeaderBoardStatus ()
	{

		
		if (Facebook.Unity.FB.IsLoggedIn) 
		{
			if (SocialManager.instance.isInternetConnected) 
			{
				signIn.SetActive (false);
				highScore.SetActive (true);
				loading.SetActive (false);
				noInternet.SetActive (false);
				// Only this branch requests data; the other three branches only choose which
				// message view is shown.
				FBLeaderBoardManager.instance.GetLearderBoardOnLevelButtonPress (LevelProfile.main.level);
			} 
			else 
			{
				for (int i = 0; i < playersInfo.Length; i++) 
				{
					playersInfo [i].SetActive (false);
				}
				signIn.SetActive (false);
				highScore.SetActive (false);
				loading.SetActive (false);
				noInternet.SetActive (true);
			}
		}

		if (!Facebook.Unity.FB.IsLoggedIn) 
		{
			if (SocialManager.instance.isInternetConnected) 
			{
				signIn.SetActive (true);
				highScore.SetActive (false);
				loading.SetActive (false);
				noInternet.SetActive (false);
			} 
			else 
			{
				signIn.SetActive (false);
				highScore.SetActive (false);
				loading.SetActive (false);
				noInternet.SetActive (true);
			}
		}
	}

	public void EnablePlayerDetails (string levelNumber)
	{
		// A level key with no cached data leaves the panel unchanged, so loading stays visible.
		if (FBLeaderBoardManager.instance.leaderboardDetailsDict.ContainsKey (levelNumber)) 
		{
			var leaderBoardPlayersDetail = FBLeaderBoardManager.instance.leaderboardDetailsDict [levelNumber];
			var leaderBoardPlayerCount = leaderBoardPlayersDetail.Count;
			if (Facebook.Unity.FB.IsLoggedIn) 
			{
				if (leaderBoardPlayerCount < 1) 
				{
					loading.SetActive (false);
					noFriendsFound.SetActive (true);
				} 
				else
				{
					noFriendsFound.SetActive (false);
					loading.SetActive (false);
				}
				
				// Slots are filled in order. There must be no more entries than playersInfo has
				// slots, and each slot needs at least two Text children.
				for (int i = 0; i < leaderBoardPlayerCount; i++) 
				{
					loading.SetActive (false);
					noInternet.SetActive (false);
					playersInfo [i].SetActive (true);
					// Slot i shows entry i, in the server's order: the player's name (the player's own
					// for the player) in its first Text, the score in its second.
					Text[] texts = playersInfo [i].GetComponentsInChildren<Text> ();
					FBLeaderBoard entry = leaderBoardPlayersDetail [i];
					// Entries other than the player's own are looked up in friendsDict, so every
					// friend id the leaderboard returns must be present there.
					texts [0].text = entry.fbID == FBLeaderBoardManager.instance.fbUserID ? FBLeaderBoardManager.instance.fbUserName : FBLeaderBoardManager.instance.friendsDict [entry.fbID];
					texts [1].text = entry.totalScore.ToString ();
				}
			} 

		}
	}

	void OnDisable()
	{
		// Hides the result slots and the loading and no-friends views so the next enable starts
		// with no results shown. OnEnable resets the remaining views.
		for (int i = 0; i < playersInfo.Length; i++) 
		{
			playersInfo [i].SetActive (false);
		}
		loading.SetActive (false);
		noFriendsFound.SetActive (false);
	}
}
