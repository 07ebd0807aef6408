// Jobs 1 and 2: start the game, move between screens and popups.
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void FirstLaunchWritesDefaultsAndLaterLaunchLoadsThem ()
	{
		Assert.Equal ("TitleScreen", Page ());
		foreach (string file in new[] { "gameInfo.dat", "levelInfo.dat", "AchievementInfo.dat", "TutorialInfo.dat" })
			Assert.True (File.Exists (Path.Combine (dataDir, file)), file);
		Assert.Equal (20, StoreManager.instance.GetDiamondsCount ());
		Assert.Equal (4, LifeManager.Instance.GetLifeCount ());
		Assert.Equal (1, DataManager.instance.levelNumber);
		Assert.NotNull (JsonManager.instance.levelList);

		DataManager.instance.AddLevelCompleted (1);
		Start ();
		Assert.Equal (2, DataManager.instance.levelNumber);
		Assert.Equal (20, StoreManager.instance.GetDiamondsCount ());
	}

	[Fact]
	public void PlayOpensTheMapAndBackOpensTheExitPopup ()
	{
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
	public void PreviousPageReturnsOneStep ()
	{
		Do ("click PlayButton");
		UIServer.main.ShowPage ("Store");
		UIServer.main.ShowPreviousPage ();
		Do ("wait 1");
		Assert.Equal ("LevelList", Page ());
	}
}
