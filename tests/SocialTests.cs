// Facebook login, logout, share and invite; the mailbox; friends' leaderboard and friends on
// the map, with the Facebook and game server stand-ins.
using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks Facebook login and logout, sharing, inviting, the mailbox, leaderboards and coins held on
/// the game server through the host's buttons. Results are read from what FacebookAccount recorded
/// (shares, sent requests, inbox), from AppsFlyer events and from GameHost.Server's saved scores.
/// LoginSucceeds and NetworkDown on FacebookAccount decide how a step turns out, and fb-request or
/// ReceiveRequest put a friend's request in the inbox. Each test first waits a second in the
/// constructor.
/// </summary>
public class SocialTests : GameTest
{
	/// <summary>
	/// The player's id and two friends' ids, as login reports them.
	/// </summary>
	const string Me = "1000000000001", Ann = "1000000000002", Ben = "1000000000003";

	public SocialTests ()
	{
		// The saved lives and achievements load a moment after the start.
		Do ("wait 1");
	}

	void LogIn ()
	{
		Do ("click FBLoginButton", "wait 1");
		Assert.True (FB.IsLoggedIn);
	}

	static bool Active (string name)
	{
		GameObject go = Commands.Find (name);
		// A missing object counts as inactive, so absent and hidden both give false.
		return go != null && go.activeInHierarchy;
	}

	static int Rows (string name)
	{
		// Only active matches count, so hidden rows are left out.
		return Commands.FindAll (name).Count (g => g.activeInHierarchy);
	}

	static FacebookAppRequest[] Sent (string data)
	{
		// Sent requests whose Data is the given payload.
		return FacebookAccount.SentRequests.Where (r => r.Data == data).ToArray ();
	}

	[Fact]
	public void LoginFillsPlayerAndFriendsAndLogsInToTheServerAndLogoutClearsThem ()
	{
		LogIn ();
		FBLeaderBoardManager lb = FBLeaderBoardManager.instance;
		Assert.Equal (Me, lb.fbUserID);
		Assert.Equal ("Sam Player", lb.fbUserName);
		Assert.Equal (3, lb.friendsDict.Count);
		// The three friends' ids, joined by commas.
		Assert.Equal (Ann + ",1000000000003,1000000000004", lb.fbFriendsID);
		Assert.True (lb.serverUserID > 0 && !string.IsNullOrEmpty (lb.serverAccessToken));
		Assert.Equal ("Log out", TextOf ("FBLoginButtonText"));
		Assert.False (Open ("LoadingBG"));

		Do ("click FBLoginButton");
		Assert.False (FB.IsLoggedIn);
		Assert.Equal ("Log in", TextOf ("FBLoginButtonText"));
		Assert.Empty (lb.friendsDict);
		// Logout keeps the last player id.
		Assert.Equal (Me, SocialManager.instance.previousFbUserId);
	}

	[Fact]
	public void ShareAndInviteReachFacebook ()
	{
		// Counted before, so the check below holds whatever events came earlier.
		int events = AppsFlyer.Events.Count (e => e.Name == "af_share");
		Do ("click FBShareButton");
		Assert.Single (FacebookAccount.Shares);
		Assert.Equal (events + 1, AppsFlyer.Events.Count (e => e.Name == "af_share"));

		LogIn ();
		Do ("click FBInviteButton");
		// Single: the invite is the only request sent; no ActionType marks it as a plain invite to
		// all three friends.
		FacebookAppRequest invite = FacebookAccount.SentRequests.Single ();
		Assert.Null (invite.ActionType);
		Assert.Equal (3, invite.To.Count);
		Assert.False (Open ("LoadingBG"));
	}

	[Fact]
	public void MailboxAsksAcceptsAGiftAndSendsALifeBack ()
	{
		Do ("click MailBoxButton");
		// The mailbox needs a login; LoginFirstButton logs in and then opens the panel.
		Assert.True (Open ("LoginFirstPopup"));
		Do ("click LoginFirstButton", "wait 1");
		Assert.Equal ("MailBoxPanel", Page ());

		Do ("click AskLifeButton");
		FacebookAppRequest ask = Sent ("ASK_LIFE_OBJECT_ID").Single ();
		Assert.Equal (OGActionType.ASKFOR, ask.ActionType);

		// A poll that fails on a network error does not end the polling.
		FacebookAccount.NetworkDown = true;
		Do ("wait 5");
		FacebookAccount.NetworkDown = false;

		// The six-second wait lets a poll pick up both requests.
		Do ("fb-request " + Ann + " Ann rewardDiamond", "fb-request " + Ben + " Ben ASK_LIFE_OBJECT_ID", "wait 6");
		Do ("click GiftTab");
		Assert.Equal ("Ann has sent you a Gold", TextOf ("GiftRowMessage"));
		Do ("click GiftRowToggle", "click AcceptButton");
		// 20 + 1 = 21 coins from the gift.
		Assert.Equal (21, StoreManager.instance.GetDiamondsCount ());
		Assert.Equal (0, Rows ("GiftRowMessage"));

		Do ("click RequestTab");
		Assert.Equal ("Ben has requested you a Life", TextOf ("RequestRowMessage"));
		Do ("click RequestRowToggle", "click AcceptButton", "wait 1");
		// Accepting the ask sends a life back to the asker alone.
		Assert.Equal (new[] { Ben }, Sent ("rewardLife").Single ().To);
		Assert.Empty (FacebookAccount.Inbox);
	}

	[Fact]
	public void FriendsScoresShowOnTheLevelsLeaderboardAndTheirMarkersOnTheMap ()
	{
		GameHost.Server.SaveScore (Ann, 1, 7000);
		GameHost.Server.SaveScore (Ann, 3, 6000);
		GameHost.Server.SaveScore (Ben, 3, 5000);
		LogIn ();
		Do ("click PlayButton");
		// The two friends with scores on level 3 each show one marker, in Frame_0 or Frame_1.
		Assert.Equal (2, Commands.FindAll ("3/FBFriends/Frame_0").Count + Commands.FindAll ("3/FBFriends/Frame_1").Count);
		Assert.True (Active ("1/FBFriends/CurrentUser"));

		Do ("click 1", "click LevelPlayButton", "wait 1");
		// 6000 is above level 1's target of 5350, so zero moves ends it as a win.
		SessionAssistant.main.score = 6000;
		SessionAssistant.main.movesCount = 0;
		Do ("wait 3");
		Assert.True (Open ("WinPopup"));
		Do ("wait 1");
		// The wait lets the score reach the server.
		Assert.Equal (6000, GameHost.Server.GetScore (Me, 1));

		Do ("click WinLeaderBoardButton", "wait 1");
		Assert.Equal ("LeaderBoard", Page ());
		Assert.True (Active ("LeaderBoardPlayer2") && !Active ("LeaderBoardPlayer3"));
		string[] shown = new[] { "1Name", "1Score", "2Name", "2Score" }.Select (n => TextOf ("LeaderBoardPlayer" + n)).ToArray ();
		// Highest score first: the friend's 7000, then the player's 6000.
		Assert.Equal (new[] { "Ann Lee", "7000", "Sam Player", "6000" }, shown);
		Assert.False (Active ("LeaderBoardLoading"));

		// LeaderboardManger: the total of the won levels goes to Google Play.
		Do ("click LeaderBoardBackButton", "click WinOkButton", "wait 1");
		UIServer.main.ShowPage ("TitleScreen");
		Do ("click LeaderboardButton");
		// Only level 1 is won, so the total sent is its 6000.
		Assert.Equal (6000, GooglePlayServiceManager.SubmittedScores.Last ());
	}

	// ---- the rules ----

	[Fact]
	public void CancelledLoginChangesNothingAndTheMailboxOpensAfterTheNextLogin ()
	{
		// A failed login, which the rest of the test shows changes nothing.
		FacebookAccount.LoginSucceeds = false;
		Do ("click MailBoxButton", "click LoginFirstButton", "wait 1");
		Assert.False (FB.IsLoggedIn);
		Assert.False (Open ("LoadingBG"));
		Assert.Equal ("TitleScreen", Page ());
		Assert.Equal ("Log in", TextOf ("FBLoginButtonText"));

		FacebookAccount.LoginSucceeds = true;
		LogIn ();
		// The mailbox asked for before now opens after the successful login.
		Assert.Equal ("MailBoxPanel", Page ());
	}

	[Fact]
	public void ALifeGiftIsTakenBelowFullLivesAndKeptWhenFull ()
	{
		FacebookAccount.ReceiveRequest (Ann, "Ann", "rewardLife", "");
		FacebookAccount.ReceiveRequest (Ben, "Ben", "rewardLife", "");
		LogIn ();
		Do ("click MailBoxButton", "click GiftTab");
		Assert.Equal (2, Rows ("GiftRowMessage"));
		Do ("click SelectAllButton");
		Assert.True (Commands.FindAll ("GiftRowToggle").All (t => t.GetComponent<UnityEngine.UI.Toggle> ().isOn));
		Do ("click AcceptButton");
		// The first gift takes lives from 4 to 5; the second is refused and stays in the mailbox.
		Assert.Equal (5, LifeManager.Instance.GetLifeCount ());
		Assert.Equal ("Life already full!", TextOf ("SmallPopupText"));
		Assert.Equal (1, Rows ("GiftRowMessage"));
		Assert.Single (FacebookAccount.Inbox);
		Assert.Single (MailBoxManagerNew.instance.mailRewardsList);
	}

	[Fact]
	public void AnsweredRequestsGoBackInBatchesOnePerRepeatOfAFriend ()
	{
		FacebookAccount.ReceiveRequest (Ann, "Ann", "ASK_LIFE_OBJECT_ID", "");
		FacebookAccount.ReceiveRequest (Ann, "Ann", "ASK_LIFE_OBJECT_ID", "");
		FacebookAccount.ReceiveRequest (Ben, "Ben", "ASK_LIFE_OBJECT_ID", "");
		FacebookAccount.ReceiveRequest (Ann, "Ann", "ASK_DIAMONDS_OBJECT_ID", "");
		LogIn ();
		Do ("click MailBoxButton", "click RequestTab", "click SelectAllButton", "click AcceptButton", "wait 2");

		string[][] lives = Sent ("rewardLife").Select (r => r.To.ToArray ()).ToArray ();
		// One request per friend per batch: the friend who asked twice gets a second batch alone.
		Assert.Equal (new[] { new[] { Ann, Ben }, new[] { Ann } }, lives);
		Assert.Equal (new[] { Ann }, Sent ("rewardDiamond").Single ().To);
		Assert.Equal ("rewardDiamond", FacebookAccount.SentRequests.First (r => r.ActionType == OGActionType.SEND).Data);
		Assert.Empty (FacebookAccount.Inbox);
		Assert.Equal (0, Rows ("RequestRowMessage"));
	}

	[Fact]
	public void AnInviteRefillsLivesOnceEveryFiveMinutes ()
	{
		LogIn ();
		Do ("click FBInviteButton");
		// The invite refills lives from 4 to 5 and stamps the invite time.
		Assert.Equal (5, LifeManager.Instance.GetLifeCount ());
		Assert.True ((DateTime.Now - DataManager.instance.ReturnDate (DataManager.TypeOfCategory.inviteTime)).TotalMinutes < 1);
		Assert.False (Active ("InviteLifeReady"));

		LifeManager.Instance.LoseLife ();
		Do ("click FBInviteButton");
		// Within five minutes of the stamp, an invite refills nothing.
		Assert.Equal (4, LifeManager.Instance.GetLifeCount ());

		// A stamp five minutes old lets the next invite refill again.
		DataManager.instance.AddInviteTime (DateTime.Now.AddMinutes (-5));
		Do ("click FBInviteButton");
		Assert.Equal (5, LifeManager.Instance.GetLifeCount ());
		// Each of the three clicks still sends an invite.
		Assert.Equal (3, FacebookAccount.SentRequests.Count);
	}

	[Fact]
	public void WithoutInternetEveryActionShowsTheNoInternetPopup ()
	{
		// A relaunch without the server, so each button below meets no connection.
		Start (withServer: false);
		foreach (string button in new[] { "FBLoginButton", "FBShareButton", "FBInviteButton" }) {
			Do ("click " + button);
			Assert.True (Open ("SmallPopup"), button);
			Assert.Equal ("No Internet Connection!", TextOf ("SmallPopupText"));
			Assert.False (Open ("LoadingBG"));
			Do ("click SmallPopupOkButton");
		}
		Assert.False (FB.IsLoggedIn);
		Assert.Empty (FacebookAccount.Shares);
		Assert.Empty (FacebookAccount.SentRequests);

		Do ("click PlayButton", "click 1", "click LevelLeaderBoardButton");
		Assert.True (Active ("LeaderBoardNoInternet"));
		Assert.False (Active ("LeaderBoardSignIn"));
	}

	[Fact]
	public void TheLeaderboardAsksToSignInOrSaysNoFriendsPlayed ()
	{
		Do ("click PlayButton", "click 1", "click LevelLeaderBoardButton");
		Assert.True (Active ("LeaderBoardSignIn"));
		Assert.False (Active ("LeaderBoardHighScore"));

		// After login, no friend has a score on level 1, so the no-friends notice shows.
		Do ("click LeaderBoardLoginButton", "wait 1", "click LeaderBoardBackButton", "click 1", "click LevelLeaderBoardButton", "wait 1");
		Assert.False (Active ("LeaderBoardSignIn"));
		Assert.True (Active ("LeaderBoardNoFriends"));
		Assert.False (Active ("LeaderBoardPlayer1"));
	}

	[Fact]
	public void CoinsPendingOnTheServerAreCreditedOnce ()
	{
		GameHost.Server.AddPendingCoins (Me, 50);
		GameHost.Server.AddPendingCoins (Me, 10);
		LogIn ();
		// 20 + 50 + 10 = 80; the popup names one of the two amounts.
		Assert.Equal (80, StoreManager.instance.GetDiamondsCount ());
		Assert.Matches ("^You got (50|10) Diamonds$", TextOf ("SmallPopupText"));

		Do ("click FBLoginButton");
		LogIn ();
		// Logging in again credits nothing more.
		Assert.Equal (80, StoreManager.instance.GetDiamondsCount ());
	}
}
