// The store, coin packs, lives over time, the daily bonus and the rewarded ad; then the rules
// they rest on.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Checks store purchases, lives over time, the rewarded ad's wait and the daily bonus, reading
/// coins, lives and powerup counts from StoreManager and LifeManager after host clicks. Tests set
/// saved time stamps (lost life, ad reward, bonus launch date) in the past or future, then relaunch
/// or wait so the game reads them. Billing.PayNextPurchase and AdsSettings.Result choose how the
/// next purchase or ad ends, and Pushwoosh.Scheduled records the reminders set when the app is
/// left. Each test starts from a fresh save folder, with 20 coins and 4 lives.
/// </summary>
public class StoreTests : GameTest
{
	static int Coins ()
	{
		return StoreManager.instance.GetDiamondsCount ();
	}

	static int Lives ()
	{
		return LifeManager.Instance.GetLifeCount ();
	}

	static int Count (string item)
	{
		return StoreManager.instance.GetBalance (item);
	}

	/// <summary>Lives down to n through LifeManager.LoseLife, as failed levels do.</summary>
	static void LoseLivesDownTo (int n)
	{
		// One LoseLife call per life above n; from 4 down to 1 is three calls.
		while (Lives () > n)
			LifeManager.Instance.LoseLife ();
	}

	/// <summary>Restarts the game with the daily bonus due at that time (DailyBonusManager reads it at launch).</summary>
	void RestartWithBonusDue (DateTime due)
	{
		// Saved in the invariant culture, the same way the test reads LaunchDate back; the wait
		// after the restart lets the bonus timer label update.
		PlayerPrefs.SetString ("LaunchDate", due.ToString (CultureInfo.InvariantCulture));
		PlayerPrefs.Save ();
		Start ();
		Do ("wait 1.2");
	}

	/// <summary>Picks a chest and waits for the reward and its "tap to continue".</summary>
	void OpenChest (int chest)
	{
		Do ("click Chest" + chest, "wait 6");
	}

	// ---- the store, coin packs, lives, the daily bonus and the rewarded ad -------------

	[Fact]
	public void StoreSellsAnUnlockedPowerupForCoinsAndKeepsItAfterRestart ()
	{
		Do ("click StoreButton", "click StoreItem1", "wait 1");
		// The smasher costs 15 of 20 coins and adds 6 to the 3 held: 5 coins, 9 smashers.
		Assert.Equal ("Candy SmasherX 6 added", TextOf ("SmallPopupText"));
		Assert.Equal (5, Coins ());
		Assert.Equal (9, Count ("cut"));
		Assert.Equal ("9", TextOf ("StoreCount_cut"));
		Assert.Equal ("5", TextOf ("StoreGold"));

		Start ();
		Assert.Equal (5, Coins ());
		Assert.Equal (9, Count ("cut"));
	}

	[Fact]
	public void UnpaidCoinPackRestoreAndRemoveAdsCreditNothing ()
	{
		Do ("click StoreButton", "click CoinPack1");
		Assert.False (Open ("LoadingBG"));
		Do ("click RemoveAdsButton", "click RestorePurchasesButton");
		Assert.False (Open ("LoadingBG"));
		Assert.Equal (20, Coins ());
		Assert.Equal ("20", TextOf ("StoreGold"));
		Assert.Equal (4, Lives ());
	}

	[Fact]
	public void OutOfLivesPlayIsRefusedWithTheWaitAndLeavingTheAppSchedulesReminders ()
	{
		Do ("wait 0.5");
		Assert.Equal ("4", TextOf ("TitleLives"));
		LoseLivesDownTo (1);
		// Quitting a started level costs the last life.
		Do ("click PlayButton", "click 1", "click LevelPlayButton", "click PauseButton", "click PauseQuitButton", "click QuitYesButton");
		Assert.Equal (0, Lives ());
		Do ("click 1", "click LevelPlayButton");
		Assert.True (Open ("NoLifePopup"));
		Assert.Equal ("LevelList", Page ());
		// The next life is under 30 minutes away.
		Assert.StartsWith ("00:29:", TextOf ("NoLifeTimerText"));

		Pushwoosh.Scheduled.Clear ();
		Do ("pause");
		// On leaving the app, the daily bonus reminder is set one day (86400 seconds) ahead.
		Assert.Contains (Pushwoosh.Scheduled, n => n.Message.StartsWith ("Daily Bonus") && n.Seconds == 86400);
		Pushwoosh.LocalNotification full = Pushwoosh.Scheduled.Single (n => n.Message.StartsWith ("Life fully restored"));
		// Five lives at 1800 seconds each, less the time already run on the current wait.
		Assert.InRange (full.Seconds, 4 * 1800 + 1700, 5 * 1800);
		Assert.Equal (5, Pushwoosh.Scheduled.Count);
		Do ("resume");
		// Coming back removes every scheduled reminder.
		Assert.Empty (Pushwoosh.Scheduled);

		// The refill, bought at zero lives, shows 5 on the title.
		Do ("click NoLifeStoreButton", "click StoreItem9", "click StoreBackButton", "click LevelListBackButton", "wait 0.5");
		Assert.Equal ("5", TextOf ("TitleLives"));
	}

	[Fact]
	public void DailyBonusChestGrantsARewardAndStartsTheNextDay ()
	{
		Do ("wait 1.2");
		Assert.Equal ("BONUS!", TextOf ("DailyBonusTimer"));
		// The sum over all powerup counts, which one chest raises by one.
		int items = StoreManager.instance.powerupCountDict.Values.Sum ();
		Do ("click DailyBonusButton");
		Assert.True (Open ("DailyBonusPopup"));
		OpenChest (1);
		Assert.Equal (items + 1, StoreManager.instance.powerupCountDict.Values.Sum ());
		Do ("click TapToContinue", "wait 1");
		Assert.False (Open ("DailyBonusPopup"));
		Assert.True (Open ("VisitStorePopup"));
		Assert.StartsWith ("23:59:", TextOf ("DailyBonusTimer"));
		DateTime next = Convert.ToDateTime (PlayerPrefs.GetString ("LaunchDate"), CultureInfo.InvariantCulture);
		// The next bonus falls about 24 hours on.
		Assert.InRange ((next - DateTime.Now).TotalHours, 23.9, 24);

		// A life comes one chest in nine: chests bought until one does, the title's lives label shows it at once.
		for (int i = 0; i < 100 && Lives () == 4; i++) {
			// 50 coins a round pay for the early bonus each time.
			StoreManager.instance.AddDiamonds (50);
			Do ("click VisitStoreCloseButton", "click DailyBonusButton", "click BuyDailyBonusButton");
			OpenChest (1);
			Do ("click TapToContinue");
		}
		Assert.Equal ("5", TextOf ("TitleLives"));
	}

	[Fact]
	public void RewardedAdGrantsALifeThenShowsTheWaitAndFullLivesAreRefused ()
	{
		Do ("click WatchAdButton", "wait 1.2");
		// The ad's life brings 4 to 5 and starts a three-hour wait.
		Assert.Equal (5, Lives ());
		Assert.Equal ("Life X 1 added", TextOf ("SmallPopupText"));
		Assert.StartsWith ("02:59:", TextOf ("WatchAdText"));
		Assert.Equal ("5", TextOf ("TitleLives"));
		// Game time runs at normal speed again after the ad.
		Assert.Equal (1f, Time.timeScale);

		Do ("click WatchAdButton");
		Assert.Equal ("Life already full!", TextOf ("SmallPopupText"));
		Assert.False (Open ("RewardPopup"));
	}

	// ---- the store's items: price, lock and life rules ----------------------------------

	[Fact]
	public void EachPowerupCostsItsPriceUnlessLockedOrTooDear ()
	{
		Do ("click StoreButton", "click StoreItem7");
		// The finger costs 30, more than the 20 held.
		Assert.Equal ("Not enough coins! It can be purchased in store.", TextOf ("SmallPopupText"));
		Assert.Equal (20, Coins ());
		Assert.Equal (3, Count ("finger"));
		// A price equal to the balance is enough.
		Do ("click StoreItem5");
		// The switch's price is the whole 20 coins.
		Assert.Equal (0, Coins ());
		Assert.Equal (6, Count ("switch"));

		StoreManager.instance.AddDiamonds (500);
		// item, key, quantity, price, level that unlocks it
		var items = new[] { (1, "cut", 6, 15, 1), (2, "colorFlip", 4, 25, 1), (3, "shake", 4, 25, 6), (4, "freeBomb", 6, 30, 12), (7, "finger", 8, 30, 1) };
		foreach (var (item, key, quantity, price, level) in items)
		{
			int coins = Coins (), count = Count (key);
			if (level > 1)
			{
				Do ("click StoreItem" + item);
				Assert.Equal ("Complete level " + level + " to unlock!", TextOf ("SmallPopupText"));
				Assert.Equal (coins, Coins ());
				Assert.Equal (count, Count (key));
				DataManager.instance.AddLevelCompleted (level);
			}
			Do ("click StoreItem" + item);
			Assert.Equal (coins - price, Coins ());
			Assert.Equal (count + quantity, Count (key));
			Assert.Equal ((count + quantity).ToString (), TextOf ("StoreCount_" + key));
		}
		// The smasher badge shows once more than ten are held.
		Assert.False (Commands.Find ("SmasherBadgeIcon").activeSelf);
		// The cut count passes ten here.
		Do ("click StoreItem1");
		Assert.True (Commands.Find ("SmasherBadgeIcon").activeSelf);
	}

	[Fact]
	public void OneLifeSellsOnlyBelowFullAndTheRefillOnlyWhenEmpty ()
	{
		Do ("click StoreButton", "click StoreItem9");
		// The refill is refused with lives left; one life costs 5: 20 to 15 coins, 4 to 5 lives.
		Assert.Equal ("Cannot buy while there are still lives left.", TextOf ("SmallPopupText"));
		Do ("click StoreItem8");
		Assert.Equal (5, Lives ());
		Assert.Equal (15, Coins ());
		Do ("click StoreItem8");
		Assert.Equal ("Life already full!", TextOf ("SmallPopupText"));
		Assert.Equal (15, Coins ());

		LoseLivesDownTo (0);
		Do ("click StoreItem9");
		// With 15 coins the refill is refused for coins; with 20 it goes through and leaves 0.
		Assert.Equal ("Not enough coins! It can be purchased in store.", TextOf ("SmallPopupText"));
		Assert.Equal (0, Lives ());
		StoreManager.instance.AddDiamonds (5);
		Do ("click StoreItem9");
		Assert.Equal (5, Lives ());
		Assert.Equal (0, Coins ());
		Start ();
		Assert.Equal (5, Lives ());
	}

	[Fact]
	public void EmptyCoinsPulseTheMapButtonUntilRestocked ()
	{
		// Taking all 20 leaves no coins.
		StoreManager.instance.TakeDiamonds (20);
		Do ("click PlayButton");
		Animation pulse = Commands.Find ("LevelListCoinPlusButton").GetComponent<Animation> ();
		Assert.True (pulse.isPlaying);
		StoreManager.instance.AddDiamonds (5);
		Do ("wait 0.1");
		Assert.False (pulse.isPlaying);
	}

	// ---- billing ------------------------------------------------------------------------

	[Fact]
	public void APaidAnswerCreditsTheCoinPackAndTheLifeRefill ()
	{
		AppsFlyer.Events.Clear ();
		// An unpaid answer credits nothing; after PayNextPurchase, 20 + 1000 = 1020.
		Do ("click StoreButton", "click CoinPack3");
		Assert.Equal (20, Coins ());
		Billing.PayNextPurchase ();
		Do ("click CoinPack3");
		Assert.Equal (1020, Coins ());
		Assert.False (Open ("LoadingBG"));
		Assert.Contains (AppsFlyer.Events, e => e.Name == "af_purchase" && e.Values ["af_content_id"].EndsWith ("1000goldcoins"));

		// The life refill pack is refused while lives are left, and paid refills them.
		Do ("click LifeRefillPack");
		Assert.Equal ("Cannot buy while there are still lives left.", TextOf ("SmallPopupText"));
		Assert.Equal (4, Lives ());
		LoseLivesDownTo (0);
		Billing.PayNextPurchase ();
		Do ("click LifeRefillPack");
		Assert.Equal (5, Lives ());
		Assert.Equal (1020, Coins ());
	}

	// ---- lives over time ----------------------------------------------------------------

	[Fact]
	public void LostLivesComeBackByElapsedTimeUpToTheCapAcrossARestart ()
	{
		// One life left, lost 65 minutes ago with 30 minutes a life: two are back, and five
		// minutes of the next wait have passed.
		LifeManager.Instance.currentLifeCount = 1;
		// 65 minutes at 30 a life gives back two lives (1 + 2 = 3), five minutes into the next
		// wait, which leaves about 25.
		LifeManager.Instance.lostLifeTimeStamp = DateTime.Now.AddMinutes (-65);
		DataManager.instance.SaveData (DataManager.TypeOfData.GameData);
		Start ();
		Do ("wait 1");
		Assert.Equal (3, Lives ());
		Assert.Equal ("3", TextOf ("TitleLives"));
		Assert.InRange (LifeManager.Instance.waitTime.TotalMinutes, 24.5, 25.1);

		// Ten hours on, lives stop at the maximum.
		LifeManager.Instance.lostLifeTimeStamp = DateTime.Now.AddHours (-10);
		// Ten hours would give 20 lives; the count stops at MAX_LIFE.
		Do ("wait 0.2");
		Assert.Equal (LifeManager.MAX_LIFE, Lives ());
		Start ();
		Assert.Equal (LifeManager.MAX_LIFE, Lives ());
	}

	// ---- the rewarded ad's wait ---------------------------------------------------------

	[Fact]
	public void AnAdLifeOpensOnlyAfterTheThreeHourWait ()
	{
		LifeManager.Instance.LoseLife ();
		// A stamp two hours ahead keeps the wait on.
		DataManager.instance.ADDReawrdLife (DateTime.Now.AddHours (2).ToString ());
		Do ("click WatchAdButton");
		Assert.True (Open ("RewardPopup"));
		Assert.Equal (3, Lives ());
		Do ("wait 1.2");
		Assert.StartsWith ("01:59:", TextOf ("RewardAdTimer"));
		Do ("click RewardPopupOkButton");

		// A stamp in the past lets the ad give a life, 3 to 4, and sets the next stamp three hours
		// on.
		DataManager.instance.ADDReawrdLife (DateTime.Now.AddSeconds (-1).ToString ());
		Do ("click WatchAdButton");
		Assert.Equal (4, Lives ());
		Assert.False (Open ("RewardPopup"));
		DateTime next = Convert.ToDateTime (DataManager.instance.gameData_Main.rewardLifeTimeStamp);
		Assert.InRange ((next - DateTime.Now).TotalHours, 2.9, 3);

		// A skipped ad still starts the wait but gives nothing.
		DataManager.instance.ADDReawrdLife (null);
		AdsSettings.Result = ShowResult.Skipped;
		try { Do ("click WatchAdButton"); }
		finally { AdsSettings.Result = ShowResult.Finished; }
		Assert.Equal (4, Lives ());
		Assert.False (string.IsNullOrEmpty (DataManager.instance.gameData_Main.rewardLifeTimeStamp));
	}

	// ---- the daily bonus ----------------------------------------------------------------

	[Fact]
	public void AnEarlyBonusCostsOneCoinPerTwentyNineMinutesLeft ()
	{
		RestartWithBonusDue (DateTime.Now.AddHours (12));
		// 12 hours is 720 minutes, about 24.8 at 29 minutes a coin, which comes to 25.
		Assert.Equal ("25", TextOf ("BonusOpenPrice"));
		Do ("click DailyBonusButton");
		Assert.Equal ("Get the Daily Bonus by spending 25 Coins!!!", TextOf ("BuyDailyBonusText"));
		Do ("click BuyDailyBonusButton");
		Assert.True (Open ("BonusNotEnoughCoinsPopup"));
		Assert.False (Open ("DailyBonusPopup"));
		// 20 coins are short of 25; 20 + 10 = 30 less 25 leaves 5.
		Assert.Equal (20, Coins ());

		StoreManager.instance.AddDiamonds (10);
		Do ("click BonusNotEnoughCoinsCloseButton", "click DailyBonusButton", "click BuyDailyBonusButton");
		Assert.Equal (5, Coins ());
		Assert.True (Open ("DailyBonusPopup"));
	}

	[Fact]
	public void OnlyOnASundayDoesTheBonusComeTwiceWhateverDayItCameDue ()
	{
		// Due last Sunday: today's weekday, not that of the end of the wait, decides.
		DateTime sunday = DateTime.Today.AddDays (-7 - (int)DateTime.Today.DayOfWeek).AddHours (9);
		bool sundayToday = DateTime.Now.DayOfWeek == DayOfWeek.Sunday;
		RestartWithBonusDue (sunday);
		Assert.Equal ("BONUS!", TextOf ("DailyBonusTimer"));
		Do ("click DailyBonusButton");
		OpenChest (0);
		Do ("click TapToContinue", "click VisitStoreCloseButton", "wait 1");
		// Only today's weekday decides the heading and the second bonus.
		Assert.Equal (sundayToday ? "SUNDAY BONUS" : "DAILY BONUS", TextOf ("DailyBonusHeading"));
		if (!sundayToday) {
			Assert.StartsWith ("23:59:", TextOf ("DailyBonusTimer"));
			return;
		}
		Assert.Equal ("BONUS!", TextOf ("DailyBonusTimer"));
		// On a Sunday the launch date is left as it was, so the second bonus is still due.
		Assert.Equal (sunday.ToString (CultureInfo.InvariantCulture), PlayerPrefs.GetString ("LaunchDate"));

		int items = StoreManager.instance.powerupCountDict.Values.Sum ();
		Do ("click DailyBonusButton");
		Assert.True (Open ("DailyBonusPopup"));
		OpenChest (2);
		Assert.Equal (items + 1, StoreManager.instance.powerupCountDict.Values.Sum ());
		Do ("click TapToContinue", "wait 1");
		Assert.StartsWith ("23:59:", TextOf ("DailyBonusTimer"));
	}
}
