// Start the game, move between screens and popups.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the first launch and a relaunch, moving between title, map and store, the exit popup, the
/// small popup's timing and how often the plain ad shows on opening the map, all through the host's
/// click, key and wait commands.
/// </summary>
public class StartTests : GameTest
{
	[Fact]
	public void FirstLaunchWritesDefaultsAndLaterLaunchLoadsThem ()
	{
		Assert.Equal ("TitleScreen", Page ());
		foreach (string file in new[] { "gameInfo.dat", "levelInfo.dat", "AchievementInfo.dat", "TutorialInfo.dat" })
			Assert.True (File.Exists (Path.Combine (dataDir, file)), file);
		Assert.Equal (20, StoreManager.instance.GetDiamondsCount ());
		// The defaults: 20 coins, 4 lives, level 1.
		Assert.Equal (4, LifeManager.Instance.GetLifeCount ());
		Assert.Equal (1, DataManager.instance.levelNumber);
		Assert.NotNull (JsonManager.instance.levelList);

		DataManager.instance.AddLevelCompleted (1);
		Start ();
		// The relaunch loads saved progress, so the next level is 2.
		Assert.Equal (2, DataManager.instance.levelNumber);
		Assert.Equal (20, StoreManager.instance.GetDiamondsCount ());
	}

	[Fact]
	public void PlayOpensTheMapAndBackOpensTheExitPopup ()
	{
		// The plain ad shows on every adFrequency-th opening of the map: openings to the first ad (the
		// count is static, earlier tests ran it), then to the next one.
		List<string> log = new List<string> ();
		Engine.Logged += log.Add;
		int[] at = new int[2];
		// Opens the map up to 19 times, noting at which openings the first two ads show.
		for (int n = 1, k = 0; k < 2 && n < 20; n++) {
			Do ("click PlayButton", "wait 1");
			if (log.Count (l => l.StartsWith ("[Ads] show")) > k)
				at [k++] = n;
			Do ("click LevelListBackButton");
		}
		Engine.Logged -= log.Add;
		Assert.Equal (SocialManager.instance.adFrequency, at [1] - at [0]);

		Do ("click PlayButton");
		Assert.Equal ("LevelList", Page ());
		Do ("key Escape");
		Assert.True (Open ("ExitPopup"));
		Do ("click ExitNoButton");
		Assert.False (Open ("ExitPopup"));
		Do ("key Escape", "click ExitYesButton");
		Assert.True (Engine.QuitRequested);
	}

	[Fact]
	public void SmallPopupShowsItsTextAndHidesAfterFourSeconds ()
	{
		UIServer.main.DisplaySmallPopup ("powerupLocked", 12);
		Do ("wait 0.5");
		Assert.True (Open ("SmallPopup"));
		Assert.Equal ("Complete level 12 to unlock!", TextOf ("SmallPopupText"));
		Do ("wait 4");
		Assert.False (Open ("SmallPopup"));
		Assert.True (ControlAssistant.main.enabled);
	}

	[Fact]
	public void APageShownAgainWhileItsHideClipPlaysStaysOpen ()
	{
		CPanel title = Commands.Find ("TitleScreen").GetComponent<CPanel> ();
		// Giving the title Hide and Show clips makes its hide play, so Back lands during it.
		title.hide = "Hide";
		title.show = "Show";
		// Back from the map half way through the title's one-second hide clip.
		Do ("click PlayButton", "click LevelListBackButton", "wait 2");
		Assert.Equal ("TitleScreen", Page ());
		Assert.True (title.gameObject.activeInHierarchy);
		Do ("click PlayButton");
		Assert.Equal ("LevelList", Page ());
	}

	[Fact]
	public void PreviousPageReturnsOneStep ()
	{
		Do ("click PlayButton");
		UIServer.main.ShowPage ("Store");
		// Back from the store returns to the map, not the title.
		UIServer.main.ShowPreviousPage ();
		Do ("wait 1");
		Assert.Equal ("LevelList", Page ());
	}
}
