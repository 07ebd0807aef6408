using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using MiniJSON;

/// <summary>
/// Facebook login, logout, share and invite. SocialManager calls these after its connection check.
/// A login fills FBLeaderBoardManager with the player and friends and starts the game server login
/// and the mailbox polling; a logout clears them again.
/// </summary>
public class FacebookManager : MonoBehaviour
{
	public static FacebookManager instance;

	/// <summary>
	/// An action that asked for login first (UIServer.EnableMailBoxPanel sets mailBox). It goes on
	/// after a successful login; a cancelled or failed login keeps it for the next try.
	/// </summary>
	[HideInInspector]
	public SocialManager.ActionType currentType = SocialManager.ActionType.None;

	void Awake ()
	{
		instance = this;
		if (!FB.IsInitialized) {
			FB.Init ();
		}
	}

	public void LoginOutToggle ()
	{
		if (FB.IsLoggedIn) {
			CallFBLogout ();
		} else {
			CallFBLogin ();
		}
	}

	#region Login

	public void CallFBLogin ()
	{
		if (FB.IsLoggedIn) {
			UIServer.main.loadingBG.SetActive (false);
			UIServer.main.DisplaySmallPopup ("AlreadyLoggedIN", 0, string.Empty, 0);
			return;
		}
		FB.LogInWithReadPermissions (new List<string> () { "public_profile", "user_friends" }, LoginCallback);
	}

	void LoginCallback (ILoginResult result)
	{
		if (result.Cancelled || !string.IsNullOrEmpty (result.Error) || !FB.IsLoggedIn) {
			Debug.Log ("FB login cancelled or failed: " + result.Error);
			UIServer.main.loadingBG.SetActive (false);
			return;
		}
		FetchPlayerDetails ();
	}

	void FetchPlayerDetails ()
	{
		FB.API ("me?fields=id,name,friends", HttpMethod.GET, PlayerDetailsCallback);
	}

	/// <summary>
	/// Friends' ids go to the game server as one comma-separated list (fbFriendsID).
	/// </summary>
	void PlayerDetailsCallback (IGraphResult result)
	{
		IDictionary me = Json.Deserialize (result.RawResult) as IDictionary;
		if (!string.IsNullOrEmpty (result.Error) || me == null || !me.Contains ("id")) {
			// Without the player's details nothing else can work, so the login is undone.
			Debug.Log ("FB player details failed: " + result.Error);
			FB.LogOut ();
			UIServer.main.loadingBG.SetActive (false);
			return;
		}

		FBLeaderBoardManager lb = FBLeaderBoardManager.instance;
		lb.fbUserID = (string)me ["id"];
		lb.fbUserName = (string)me ["name"];
		lb.fbEscapedUserName = WWW.EscapeURL (lb.fbUserName);
		lb.fbAccessToken = AccessToken.CurrentAccessToken.TokenString;

		lb.friendsDict.Clear ();
		List<string> friendIds = new List<string> ();
		IDictionary friends = me.Contains ("friends") ? me ["friends"] as IDictionary : null;
		if (friends != null && friends.Contains ("data")) {
			foreach (IDictionary friend in (IList)friends ["data"]) {
				string id = (string)friend ["id"];
				friendIds.Add (id);
				lb.friendsDict [id] = (string)friend ["name"];
			}
		}
		lb.fbFriendsID = string.Join (",", friendIds.ToArray ());

		lb.LoginToServer ();

		// CheckFBMessage reschedules itself; a pending poll is dropped first so only one runs.
		MailBoxManagerNew.instance.CancelInvoke ("CheckFBMessage");
		MailBoxManagerNew.instance.CheckFBMessage ();

		SocialManager.instance.LoginToggleButtonText.text = "Log out";
		UIServer.main.loadingBG.SetActive (false);

		ContinuePendingAction ();
	}

	void ContinuePendingAction ()
	{
		SocialManager.ActionType pending = currentType;
		currentType = SocialManager.ActionType.None;

		switch (pending) {
		case SocialManager.ActionType.mailBox:
			UIServer.main.LogginFirstForMailBoxPanel.SetActive (false);
			UIServer.main.EnableMailBoxPanel ();
			break;
		}
	}

	#endregion

	public void CallFBLogout ()
	{
		FB.LogOut ();

		// Kept so the level map's friend markers (FBFrndsLevelBased) rebuild when another user logs in.
		SocialManager.instance.previousFbUserId = FBLeaderBoardManager.instance.fbUserID;
		FBLeaderBoardManager.instance.ClearFriendsLevelBasedDict ();
		FBLeaderBoardManager.instance.ClearLeaderBoardLevelBasedDict ();

		MailBoxManagerNew.instance.CancelInvoke ("CheckFBMessage");
		MailBoxManagerNew.instance.ResetMailboxTabFields ();

		SocialManager.instance.LoginToggleButtonText.text = "Log in";
		UIServer.main.loadingBG.SetActive (false);
	}

	public void ShareOnFB ()
	{
		FB.ShareLink (new Uri ("https://play.google.com/store/apps/details?id=com.example.game"),
			"Come and play with me!", "I am matching my way through the levels. Can you beat my score?",
			null, ShareCallback);
	}

	void ShareCallback (IShareResult result)
	{
		UIServer.main.loadingBG.SetActive (false);
		if (result.Cancelled || !string.IsNullOrEmpty (result.Error)) {
			Debug.Log ("FB share cancelled or failed: " + result.Error);
			return;
		}
		AchievmentManager.instance.PlayerSharedScore ();
		AppsFlyierEvents.instance.AFShareEvent ();
	}

	public void InviteOnFB ()
	{
		FB.AppRequest ("Come and play with me!", null, null, null, null, string.Empty, "Invite friends", InviteCallback);
	}

	/// <summary>
	/// A sent invite refills the lives, at most once every five minutes (LifeManager.IsWaitingOver on
	/// the saved invite time); InviteLifeImage then counts the wait down again.
	/// </summary>
	void InviteCallback (IAppRequestResult result)
	{
		UIServer.main.loadingBG.SetActive (false);
		if (result.Cancelled || !string.IsNullOrEmpty (result.Error) || string.IsNullOrEmpty (result.RequestID)) {
			Debug.Log ("FB invite cancelled or failed: " + result.Error);
			return;
		}
		DateTime lastInvite = DataManager.instance.ReturnDate (DataManager.TypeOfCategory.inviteTime);
		if (LifeManager.Instance.IsWaitingOver (lastInvite)) {
			LifeManager.Instance.GrandInviteBonus (lastInvite);
			DataManager.instance.AddLife ();
			LifeCounter.instance.ShowLifeDelayed ();
		}
	}
}
