// Achievements; rate the app, info and quotes; analytics; the small screen widgets. Then
// AchievmentManager's rules and DisplayParticularDetails.hexToColor.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the achievement, rating, info, quote, analytics and widget screens through named clicks
/// and waits, then calls AchievmentManager directly to check its unlock, claim and counter rules
/// against the dictionaries it keeps.
/// </summary>
public class AchievementTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for every fact, so this wait runs before each test and every
	/// fact can read achievementDict straight away.
	/// </summary>
	public AchievementTests ()
	{
		// The achievements load half a second after the start.
		Do ("wait 1");
	}

	/// <summary>
	/// Reads the singleton on every use rather than caching it, so after Start () the helpers see
	/// whichever instance is current.
	/// </summary>
	static AchievmentManager Am { get { return AchievmentManager.instance; } }

	static IDictionary Entry (int i)
	{
		// Two nested lookups, for example Entry (20) reads AchievementDetails, then
		// Achievement_20; a missing key or non-dictionary value fails the cast. Flags and counts
		// in it are strings such as "True" or "9".
		return (IDictionary)((IDictionary)Am.achievementDict ["AchievementDetails"]) ["Achievement_" + i];
	}

	static bool Active (string name)
	{
		GameObject go = Commands.Find (name);
		// A missing object and a hidden one both give false; activeInHierarchy is also false when
		// a parent is inactive.
		return go != null && go.activeInHierarchy;
	}

	static string SpriteOf (string name)
	{
		// Throws if the object or its Image is missing, which fails the calling test.
		return Commands.Find (name).GetComponent<Image> ().sprite.name;
	}

	static int Coins ()
	{
		return StoreManager.instance.GetDiamondsCount ();
	}

	/// <summary>The notification on screen (null when none).</summary>
	static AchievementNotificationField Shown ()
	{
		Transform panel = Commands.Find ("AchievementNotification").transform;
		// The panel's first child is taken as the notification now on screen; an empty panel means
		// none is showing.
		return panel.childCount == 0 ? null : panel.GetChild (0).GetComponent<AchievementNotificationField> ();
	}

	static string Notification ()
	{
		return Shown () == null ? null : Shown ().achievementTitle.text;
	}

	static float NotificationY ()
	{
		// The panel's anchored height tells whether it is in or out: -30 while a notification
		// rests on screen, 180 once it has slid away.
		return Commands.Find ("AchievementNotification").GetComponent<RectTransform> ().anchoredPosition.y;
	}

	// ---- achievements -----------------------------------------------------------------------

	[Fact]
	public void UnlocksSlideInTurnAndTheScreenShowsAndClaimsThemOnce ()
	{
		// Each command runs half a second: slide in 0.5 s, rest to 3 s, slide out 0.5 s.
		Do ("click FBShareButton");
		// A second unlock arrives while ShowOff is still showing; it waits its turn, so Calorie
		// Burner appears only after ShowOff has gone through its whole cycle.
		Am.WonWithAllMove ();
		Do ("wait 0.2");
		Assert.Equal ("ShowOff", Notification ());
		Assert.Equal ("AchievementIcon0", Shown ().achievementIcon.sprite.name);
		Assert.Equal (-30f, NotificationY (), 1);
		Do ("wait 1");
		Assert.Equal ("ShowOff", Notification ());
		Assert.Equal (-30f, NotificationY (), 1);
		Do ("wait 1.5");
		Assert.Equal ("Calorie Burner", Notification ());
		Assert.Equal (-30f, NotificationY (), 1);
		Do ("wait 3");
		Assert.Null (Notification ());
		Assert.Equal (180f, NotificationY (), 1);
		// With both shown and gone, the queue must be empty and the panel parked off screen.
		Assert.Empty (Am.notifications);

		Do ("click AchievementsButton", "wait 1");
		// Achievement_20 is completed and unclaimed: panel 0, Done icon and an active Claim
		// button. Achievement_1 is locked: panel 1, Locked icon, grey 0x8C title and no Claim
		// button.
		Assert.Equal ("AchievementPanel0", SpriteOf ("Achievement_20"));
		Assert.Equal ("Achievement_20_Done", SpriteOf ("Achievement_20_Icon"));
		Assert.Equal ("AchievementPanel1", SpriteOf ("Achievement_1"));
		Assert.Equal ("Locked", SpriteOf ("Achievement_1_Icon"));
		Assert.Equal ((Color)new Color32 (0x8C, 0x8C, 0x8C, 255), Commands.Find ("Achievement_1_Title").GetComponent<Text> ().color);
		Assert.True (Active ("Achievement_2_Recurring"));
		Assert.False (Active ("Achievement_1_Recurring"));
		Assert.False (Active ("Claim_1"));
		Assert.True (Active ("Claim_20"));

		Do ("click Claim_20");
		// Claiming pays into the diamond balance (40 here) and hides the button, and reopening the
		// screen must not bring it back.
		Assert.Equal (40, Coins ());
		Assert.False (Active ("Claim_20"));
		Do ("click AchievementsBackButton", "wait 1");
		Assert.True (Active ("AchievementMarker"));
		Do ("click AchievementsButton", "wait 1");
		Assert.False (Active ("Claim_20"));
		Do ("click Claim_16", "click AchievementsBackButton", "wait 1");
		// Claim_16 adds 20 more; with nothing left to claim, the marker on the title screen turns
		// off.
		Assert.Equal (60, Coins ());
		Assert.False (Active ("AchievementMarker"));

		Start ();
		Do ("wait 1");
		// The claimed flag and the balance both outlast Start (), so the reward cannot be
		// collected twice.
		Assert.Equal ("True", Entry (20) ["isclaimed"]);
		Assert.Equal (60, Coins ());
	}

	// ---- rate the app, info and quotes ------------------------------------------------------

	[Fact]
	public void RatingOpensTheStorePageAndIsRememberedInfoAndQuotesShow ()
	{
		List<string> log = new List<string> ();
		// Log lines are collected only between subscribe and unsubscribe, so the OpenURL line must
		// come from RateNowButton.
		Engine.Logged += log.Add;
		Do ("click RateButton");
		Assert.True (Open ("RateTheAppPopup"));
		Do ("click RateNowButton");
		Engine.Logged -= log.Add;
		Assert.Contains ("OpenURL: https://play.google.com/store/apps/details?id=com.example.game", log);
		Assert.False (Open ("RateTheAppPopup"));
		// After rating, the RateNow button stays disabled, and RateTheApp is kept as 1 across
		// Start ().
		Assert.False (Commands.Find ("RateNowButton").GetComponent<Button> ().interactable);
		Do ("click RateButton", "click RateLaterButton");
		Assert.False (Open ("RateTheAppPopup"));

		Do ("click InfoButton");
		Assert.True (Open ("InfoPopup"));
		Do ("click InfoCloseButton");
		Assert.False (Open ("InfoPopup"));

		// Reads the same resource the quote popup draws from. Six presses should show at least two
		// different quotes; this assumes the pick varies.
		IList quotes = (IList)((IDictionary)MiniJSON.Json.Deserialize (((TextAsset)Resources.Load ("MotivationalQuotes")).text)) ["MotivationalQuotes"];
		HashSet<string> seen = new HashSet<string> ();
		for (int i = 0; i < 6; i++) {
			Do ("click QuoteButton");
			Assert.Contains (TextOf ("QuoteText"), quotes.Cast<object> ().Select (q => q.ToString ()));
			seen.Add (TextOf ("QuoteText"));
			Do ("click QuoteCloseButton");
		}
		Assert.True (seen.Count > 1);

		Start ();
		Assert.Equal (1, PlayerPrefs.GetInt ("RateTheApp"));
	}

	// ---- analytics --------------------------------------------------------------------------

	static Dictionary<string, string> Event (int from, string name, string key, string value)
	{
		// Only events logged after index `from` are searched; First throws when none matches name
		// and key/value, which fails the test.
		return AppsFlyer.Events.Skip (from).First (e => e.Name == name && e.Values.ContainsKey (key) && e.Values [key] == value).Values;
	}

	[Fact]
	public void StoreBoosterReviveAndLevelEventsReachAnalytics ()
	{
		// Taken before any click so events from startup or earlier steps are skipped.
		int from = AppsFlyer.Events.Count;
		Do ("click StoreButton", "click StoreItem1", "click CoinPack2");
		// CoinPack2 only starts a checkout (Category2 at 1.99). The next purchase, CoinPack1, is
		// paid, giving an af_purchase with 0.99 revenue; StoreItem1 yields the cut purchase of 6.
		Billing.PayNextPurchase ();
		Do ("click CoinPack1", "wait 4");
		Assert.Equal ("6", Event (from, "af_purchase", "af_content_id", "cut") ["af_quantity"]);
		Assert.Equal ("1.99", Event (from, "af_initiated_checkout", "af_content_type", "Category2") ["af_price"]);
		Assert.Equal ("0.99", Event (from, "af_purchase", "af_content_type", "Category1") ["af_revenue"]);

		// Completing level 1 unlocks level 2 on the map, and the tutorial is switched off so it
		// cannot block the cut booster.
		DataManager.instance.AddLevelCompleted (1);
		TutorialManager.instance.isItTutorialMode = false;
		Do ("click StoreBackButton", "click PlayButton", "click 2", "click LevelPlayButton", "wait 2");
		Do ("click CutButton", "wait 0.5", "tap 3 3", "wait 2");
		Assert.Equal ("1", Event (from, "af_update", "af_content_id", "Cut") ["af_quantity"]);

		// Zero moves ends the level; after the wait the revive is taken and reported as
		// Revieve_Used with quantity 10.
		SessionAssistant.main.movesCount = 0;
		Do ("wait 6", "click ReviveButton", "click ReviveOkButton");
		Assert.Equal ("10", Event (from, "af_update", "af_content_type", "Revieve_Used") ["af_quantity"]);

		// A score of 20000 with no moves left wins level 2, and the event carries that score.
		SessionAssistant.main.score = 20000;
		SessionAssistant.main.movesCount = 0;
		Do ("wait 6");
		Assert.Equal ("20000", Event (from, "af_level_achieved", "af_level", "2") ["af_score"]);
	}

	// ---- the small screen widgets -----------------------------------------------------------

	static RectTransform Rect (string name)
	{
		return Commands.Find (name).GetComponent<RectTransform> ();
	}

	[Fact]
	public void TitleWidgetsPlaceTurnAndPick ()
	{
		// Start positions; once all three rewards are marked Rewarded, the logo moves from -335 to
		// -295 and the play button from 392 to 435.
		Assert.Equal (new Vector2 (0f, -335f), Rect ("Logo").anchoredPosition);
		Assert.Equal (new Vector2 (-383.5f, 392f), Rect ("PlayButton").anchoredPosition);
		IDictionary rewards = JsonManager.instance.rewardsDict;
		for (int i = 1; i <= 3; i++)
			((IDictionary)rewards ["Reward" + i]) ["Rewarded"] = true;
		Do ("click PlayButton", "click LevelListBackButton", "wait 1");
		Assert.Equal (new Vector2 (0f, -295f), Rect ("Logo").anchoredPosition);
		Assert.Equal (new Vector2 (-383.5f, 435f), Rect ("PlayButton").anchoredPosition);

		GameObject background = Commands.Find ("TitleBackground");
		Assert.StartsWith ("TitleBackground", background.GetComponent<SpriteRenderer> ().sprite.name);
		Assert.Null (background.GetComponent<RandomSprite> ());

		float sheen = Commands.Find ("Sheen").transform.eulerAngles.z;
		UIServer.main.loadingBG.SetActive (true);
		Do ("wait 0.5");
		// The sheen turns 352 degrees in the half second, wrapped by % 360; a start of 10 is
		// expected at 2. The spinner is expected at 90.
		Assert.Equal ((sheen + 352f) % 360f, Commands.Find ("Sheen").transform.eulerAngles.z, 1);
		Assert.Equal (90f, Commands.Find ("LoadingSpinner").transform.eulerAngles.z, 1);
	}

	[Fact]
	public void ScrollArrowsFollowTheirLists ()
	{
		Do ("click StoreButton", "click StoreScrollArrow");
		ScrollRect store = Commands.Find ("StoreScroll").GetComponent<ScrollRect> ();
		// The first arrow click jumps the store to its bottom (0), flips the arrow 180 degrees and
		// puts it at height 100; the second returns to the top (1) at 39.
		Assert.Equal (0f, store.verticalNormalizedPosition);
		Assert.Equal (180f, Rect ("StoreScrollArrow").eulerAngles.z, 1);
		Assert.Equal (100f, Rect ("StoreScrollArrow").anchoredPosition.y);
		Do ("click StoreScrollArrow");
		Assert.Equal (1f, store.verticalNormalizedPosition);
		Assert.Equal (39f, Rect ("StoreScrollArrow").anchoredPosition.y);

		Do ("click StoreBackButton", "click AchievementsButton", "click AchievementsScrollArrow");
		Assert.Equal (70f, Rect ("AchievementsScrollArrow").anchoredPosition.y);
		Do ("click AchievementsBackButton", "click AchievementsButton");
		// Reopening the achievements screen starts it at the top again, with its arrow back at 28
		// rather than the 70 it had after the click.
		Assert.Equal (1f, Commands.Find ("AchievementsScroll").GetComponent<ScrollRect> ().verticalNormalizedPosition);
		Assert.Equal (28f, Rect ("AchievementsScrollArrow").anchoredPosition.y);

		// The map scrolled past its top and back: the arrow turns.
		Do ("click AchievementsBackButton", "click PlayButton");
		// Setting the list's position directly stands in for scrolling; the arrow sprite must
		// follow whether the map is past its top (Arrow1) or not (Arrow0).
		Rect ("LevelListLevels").anchoredPosition = new Vector2 (0f, 400f);
		Do ("wait 1");
		Assert.Equal ("Arrow1", SpriteOf ("LevelListScrollArrow"));
		Rect ("LevelListLevels").anchoredPosition = Vector2.zero;
		Do ("wait 1");
		Assert.Equal ("Arrow0", SpriteOf ("LevelListScrollArrow"));
	}

	[Fact]
	public void PopupAndMapWidgetsDoTheirPart ()
	{
		// Out of lives, the no-life popup's OK gives control and boosters back and returns to the map.
		while (LifeManager.Instance.GetLifeCount () > 0)
			LifeManager.Instance.LoseLife ();
		Do ("click PlayButton", "click 1", "click LevelPlayButton");
		Assert.True (Open ("NoLifePopup"));
		// Control and boosters are turned off by hand so the OK press is seen to switch both back
		// on.
		ControlAssistant.main.enabled = false;
		BoosterManager.canEnable = false;
		Do ("click NoLifeOkButton");
		Assert.False (Open ("NoLifePopup"));
		Assert.Equal ("LevelList", Page ());
		Assert.True (ControlAssistant.main.enabled);
		Assert.True (BoosterManager.canEnable);

		Do ("click LevelListRightBarHideButton");
		Assert.False (Active ("LevelListRightBar"));
		Do ("click LevelListRightBarShowButton");
		Assert.True (Active ("LevelListRightBar"));

		// Before level 50 the next map offers its popup, a button that marks every level and
		// closes it; it opens and closes again.
		Do ("click NextMapButton");
		Assert.True (Open ("CompleteAllLevelPopup"));
		Do ("click CompleteAllLevelPopup");
		// The popup's click marks every level: Complete_100 is set to 1, CompleteAllLevels to 100,
		// and it returns to the title screen.
		Assert.Equal (1, PlayerPrefs.GetInt ("Complete_100"));
		Assert.Equal (100, PlayerPrefs.GetInt ("CompleteAllLevels"));
		Assert.Equal ("TitleScreen", Page ());
		Assert.False (Open ("CompleteAllLevelPopup"));
		Do ("click PlayButton", "click NextMapButton");
		Assert.True (Open ("CompleteAllLevelPopup"));
		Do ("click CompleteAllLevelPopup");
		Assert.False (Open ("CompleteAllLevelPopup"));
	}

	// ---- AchievmentManager's rules ----------------------------------------------------------

	[Fact]
	public void OneTimeUnlocksOnceAndRecurringAgainOnlyOnceClaimed ()
	{
		Am.CheckForAchievements (12);
		// A one-time achievement checked twice adds only one notification and stays completed.
		Am.CheckForAchievements (12);
		Assert.Single (Am.notifications);
		Assert.Equal ("True", Entry (12) ["isCompleted"]);

		Am.CheckForRecurringAchievements (6);
		// A recurring one repeats only after it has been claimed; a new unlock sets isclaimed back
		// to "False". Two checks while unclaimed give one notification; the third, after the
		// claim, gives another.
		Am.CheckForRecurringAchievements (6);
		Assert.Equal (2, Am.notifications.Count);
		Assert.Equal ("True", Entry (6) ["isRecurring"]);
		Assert.Equal ("False", Entry (6) ["isclaimed"]);
		Entry (6) ["isclaimed"] = "True";
		Am.CheckForRecurringAchievements (6);
		Assert.Equal (3, Am.notifications.Count);
		Assert.Equal ("False", Entry (6) ["isclaimed"]);
	}

	[Fact]
	public void TenRevivesAndTenGiftsUnlockAndTheirCountersStartOver ()
	{
		for (int i = 0; i < 9; i++)
			Am.PlayerRevivedGame ();
		// The revive counter of Achievement_19 climbs as a string to "9" without unlocking; the
		// tenth unlocks Extra Boost and resets it to "0".
		Assert.Equal ("9", Entry (19) ["Count"]);
		Assert.Empty (Am.notifications);
		Am.PlayerRevivedGame ();
		Assert.Equal ("0", Entry (19) ["Count"]);
		Assert.Equal ("Extra Boost", Notification ());

		for (int i = 0; i < 10; i++)
			Am.ReceivedGift ();
		// Gifts behave the same on Achievement_15, and its reset count and completed flag survive
		// Start ().
		Assert.Equal ("0", Entry (15) ["Count"]);
		Assert.Equal (2, Am.notifications.Count);
		Start ();
		Do ("wait 1");
		Assert.Equal ("0", Entry (15) ["Count"]);
		Assert.Equal ("True", Entry (15) ["isCompleted"]);
	}

	static void Won3Stars (int level)
	{
		LevelProfile.main = new LevelProfile { level = level };
		// A fresh LevelProfile and the isDifferntlevel flag make each call count as a separate
		// level win.
		Am.isDifferntlevel = true;
		Am.PlayerWon3Stars ();
	}

	[Fact]
	public void ThreeStarRunCountsOnlyConsecutiveLevelsFromOne ()
	{
		for (int level = 2; level <= 12; level++)
			Won3Stars (level);
		// Levels 2 to 12 unlock nothing because the run has to include level 1. Winning 1 again
		// leaves 12 entries, so it is not added twice.
		Assert.Empty (Am.notifications);
		Won3Stars (1);
		Assert.Equal ("Eazy-Peazy", Notification ());
		Won3Stars (1);
		Assert.Equal (12, ((IList)Entry (1) ["PlayedLevels"]).Count);
	}

	static void Lost (int level, int jelliesLeft)
	{
		LevelProfile.main = new LevelProfile { level = level };
		// isPlayedAlready is cleared on every call, so only the jelly count and the level list
		// decide whether the loss is recorded.
		Am.isPlayedAlready = false;
		Am.SetLoseJellyBlockCount (jelliesLeft, 0);
		Am.AddLoseMatchJellyBlock ();
	}

	[Fact]
	public void LosingWithOneJellyLeftIsRecordedOnceALevel ()
	{
		Lost (7, 2);
		Assert.Empty ((IList)Entry (7) ["PlayedLevels"]);
		Lost (7, 1);
		Assert.Equal ("AFK", Notification ());
		Lost (7, 1);
		Lost (8, 1);
		// Two jellies left records nothing. One left records level 7 and unlocks AFK; a repeat on
		// 7 is ignored, 8 is appended in order, and there is only one notification.
		Assert.Equal (new object[] { 7, 8 }, ((IList)Entry (7) ["PlayedLevels"]).Cast<object> ());
		Assert.Single (Am.notifications);
	}

	[Fact]
	public void HexToColorReadsSixAndEightDigits ()
	{
		// Six digits give full alpha, and a 0x or # prefix is skipped. With eight digits the last
		// pair is alpha, so 80 gives 0x80.
		Assert.Equal ((Color)new Color32 (0x8C, 0xA0, 0x10, 255), DisplayParticularDetails.hexToColor ("8CA010"));
		Assert.Equal ((Color)new Color32 (0x8C, 0xA0, 0x10, 255), DisplayParticularDetails.hexToColor ("0x8CA010"));
		Assert.Equal ((Color)new Color32 (255, 255, 255, 0x80), DisplayParticularDetails.hexToColor ("#FFFFFF80"));
	}
}
