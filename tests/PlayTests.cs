// Pick a level, play it, win, lose and revive or quit, pause, resume and skip; then the rules
// they rest on: moves, swaps, refill, each goal's win and lose, revive, skip, stars.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives levels through the host's command lines and checks the session state, saved data and
/// popups that follow. Play marks the earlier levels complete, walks the map to a level and presses
/// Play; SwipeAMove, RunOut and Settle then push play forward through the frame loop. Ids,
/// MakesLine and LineAt rebuild the board as a grid of chip ids, so found moves and board changes
/// are checked by the tests' own rules. Many tests write session fields such as score, movesCount
/// or the candy counters directly and then wait, so the game's own end checks react to them. Each
/// test starts on the fresh save folder GameTest prepares.
/// </summary>
public class PlayTests : GameTest
{
	/// <summary>
	/// Read on each use, so it follows whatever SessionAssistant.main holds after a relaunch by
	/// Start.
	/// </summary>
	static SessionAssistant S {
		get { return SessionAssistant.main; }
	}

	static int Coins ()
	{
		return StoreManager.instance.GetDiamondsCount ();
	}

	static int Best (int level)
	{
		return DataManager.instance.ReturnInt (DataManager.TypeOfData.LevelData, level);
	}

	static bool Complete (int level)
	{
		// The stored flag is read negated: a false flag is what these tests treat as a completed
		// level.
		return !DataManager.instance.ReturnBool (DataManager.TypeOfCategory.LevelData, level);
	}

	static int Stars (int level)
	{
		return Convert.ToInt32 (JsonManager.instance.starsEarnedList [level]);
	}

	/// <summary>Opens the level on the map (the levels before it saved complete) and presses Play.</summary>
	void Play (int level, bool tutorial = false)
	{
		// Marks levels 1 to level-1 complete so the map lets the level open; Play(7) marks levels
		// 1 to 6.
		for (int i = 1; i < level; i++)
			DataManager.instance.AddLevelCompleted (i);
		// Set before Play is pressed, so the level starts with or without its tutorial.
		TutorialManager.instance.isItTutorialMode = tutorial;
		Do ("click PlayButton");
		// Levels above 50 sit on the second map, which is why level 51 leads to the LevelList1
		// page.
		if (level > 50)
			Do ("click NextMapButton");
		// The one-second wait lets the field page finish showing before Page is read.
		Do ("click " + level, "click LevelPlayButton", "wait 1");
		Assert.Equal ("Field", Page ());
	}

	void Swipe (int x1, int y1, int x2, int y2)
	{
		Do ("swipe " + x1 + " " + y1 + " " + x2 + " " + y2);
	}

	/// <summary>A real move: the tutorial's when it shows one, else the first FindMoves gives.</summary>
	void SwipeAMove ()
	{
		TutorialManager t = TutorialManager.instance;
		// While a tutorial step is on, its fromX to toY cells are swiped, so the move is the one
		// the tutorial shows.
		if (t.isTutorialOnProgress) {
			Swipe (t.fromX, t.fromY, t.toX, t.toY);
		} else {
			// Indexing [0] assumes the board has at least one move.
			SessionAssistant.Move m = S.FindMoves () [0];
			Swipe (m.fromX, m.fromY, m.toX, m.toY);
		}
	}

	/// <summary>Ends the level's limit (moves, or the clock runs out) and lets the end show.</summary>
	void RunOut ()
	{
		// Timer levels get 0.2 seconds, which run out during Settle's waits; move levels get zero
		// moves.
		if (LevelProfile.main.IsTimerLevel ())
			S.timeLeft = 0.2f;
		else
			S.movesCount = 0;
		Settle (2);
	}

	/// <summary>Waits for a cascade of random refills to end (it may chain for a while), then that many seconds.</summary>
	void Settle (int seconds)
	{
		// At most 15 one-second waits, ending early once the game has ended or CanIWait reports
		// the board idle; Settle(2) thus waits between 2 and 17 seconds.
		for (int i = 0; i < 15 && !S.isGameEnded && !S.CanIWait (); i++)
			Do ("wait 1");
		Do ("wait " + seconds);
	}

	/// <summary>
	/// Snapshot of every chip id as ids[x, y]; Assert.Equal compares two such arrays cell by cell.
	/// Every slot must hold a chip, or GetChip().id fails.
	/// </summary>
	static int[,] Ids ()
	{
		LevelProfile f = FieldAssistant.main.field;
		int[,] ids = new int[f.width, f.height];
		for (int x = 0; x < f.width; x++)
			for (int y = 0; y < f.height; y++)
				ids [x, y] = FieldAssistant.main.GetSlot (x, y).GetChip ().id;
		return ids;
	}

	/// <summary>True when swapping the two cells leaves a line of three through one of them.</summary>
	static bool MakesLine (int[,] ids, int x1, int y1, int x2, int y2)
	{
		// The clone keeps the caller's snapshot unchanged, so one snapshot can test many swaps.
		int[,] g = (int[,])ids.Clone ();
		int t = g [x1, y1];
		g [x1, y1] = g [x2, y2];
		g [x2, y2] = t;
		// Only lines through the two swapped cells are checked, which is enough when the board
		// before the swap holds no line.
		return LineAt (g, x1, y1) || LineAt (g, x2, y2);
	}

	static bool LineAt (int[,] g, int x, int y)
	{
		// Counts equal ids running left, right, down and up from (x, y); the cell itself is the
		// third of a line.
		int w = g.GetLength (0), h = g.GetLength (1), id = g [x, y];
		int l = 0, r = 0, d = 0, u = 0;
		while (x - l - 1 >= 0 && g [x - l - 1, y] == id) l++;
		while (x + r + 1 < w && g [x + r + 1, y] == id) r++;
		while (y - d - 1 >= 0 && g [x, y - d - 1] == id) d++;
		while (y + u + 1 < h && g [x, y + u + 1] == id) u++;
		// For a row 2,2,2 with (x, y) in the middle, l = 1 and r = 1, so l + r = 2 and it is a
		// line.
		return l + r >= 2 || d + u >= 2;
	}

	static int Jellies ()
	{
		// Counts the Jelly objects in the scene, so cleared jellies drop out of the count.
		return UnityEngine.Object.FindObjectsOfType (typeof(Jelly)).Length;
	}

	void AssertFullAndStill ()
	{
		Settle (0);
		LevelProfile f = FieldAssistant.main.field;
		for (int x = 0; x < f.width; x++) {
			for (int y = 0; y < f.height; y++) {
				Slot s = FieldAssistant.main.GetSlot (x, y);
				Assert.NotNull (s.GetChip ());
				// Equal positions mean each chip has finished falling onto its slot.
				Assert.True (s.transform.position == s.GetChip ().transform.position);
			}
		}
		Assert.True (S.CanIWait ());
		Assert.False (S.HasMatch ());
	}

	// ---- pick, play, win, lose and revive, pause and skip ------------------------------

	[Fact]
	public void PickingALevelShowsItsObjectiveTargetBestScoreAndStars ()
	{
		// Level 1 complete opens level 2 only, so the click on 3 below shows no description.
		DataManager.instance.AddLevelCompleted (1);
		DataManager.instance.AddBestScore (1, 9000);
		Do ("click PlayButton", "click 3");
		Assert.False (Open ("LevelDescription"));

		Do ("click 1");
		Assert.True (Open ("LevelDescription"));
		Assert.Equal ("LEVEL 1", TextOf ("LevelNumberText"));
		// The objective, target and star limits come from level 1's data.
		Assert.Equal ("Score 5350 points in 22 moves", TextOf ("ObjectiveAltText"));
		Assert.Equal ("5350", TextOf ("TargetScoreValue"));
		Assert.Equal ("9000", TextOf ("BestScoreValue"));
		// 9000 reaches the second star (8550), not the third (11750).
		string[] stars = LevelDescriptionLogic.instance.scoreStars.Select (s => s.GetComponent<Image> ().sprite.name).ToArray ();
		Assert.Equal (new[] { "FullStar", "FullStar", "EmptyStar" }, stars);

		Do ("click LevelDescriptionCloseButton", "click 2");
		Assert.Equal ("LEVEL 2", TextOf ("LevelNumberText"));
		// Level 2 has no saved best score, so its best score field stays hidden.
		Assert.False (Commands.Find ("BestScoreValue").activeInHierarchy);
		Assert.Equal ("300", TextOf ("SkipCost"));
	}

	[Fact]
	public void PlayingALevelClearsAMatchScoresRefillsAndSpendsAMove ()
	{
		// Starts play by hand, with a wait first, instead of through Play.
		Do ("wait 1", "click PlayButton", "click 1", "click LevelPlayButton", "wait 1");
		Assert.Equal ("Field", Page ());
		Assert.Contains ("level 1 Score  score 0  moves 22", Do ("board"));
		Assert.Equal ("22", TextOf ("MoveCounter"));

		SwipeAMove ();
		Settle (1);
		Assert.Equal ("21", TextOf ("MoveCounter"));
		Assert.True (S.score > 0);
		Assert.Equal (S.score.ToString (), TextOf ("ScoreCounter"));
		AssertFullAndStill ();
	}

	[Fact]
	public void WinningSavesTheLevelWithStarsAndBestScoreAndOpensTheNext ()
	{
		AppsFlyer.Events.Clear ();
		Play (1, true);
		// 12000 is above the third star limit (11750), and one move left makes the next swipe end
		// the level as won with three stars.
		S.score = 12000;
		S.movesCount = 1;
		SwipeAMove ();
		Settle (3);
		Assert.True (Open ("WinPopup"));
		int best = S.score;
		Assert.Equal (best.ToString (), TextOf ("WinBestScore"));
		Assert.True (Complete (1));
		Assert.Equal (best, Best (1));
		Assert.Equal (3, Stars (1));
		Assert.Contains (AppsFlyer.Events, e => e.Name == "af_level_achieved" && e.Values ["af_score"] == best.ToString ());
		// No slot at (0, 0) shows the field was torn down when the level ended.
		Assert.Null (FieldAssistant.main.GetSlot (0, 0));

		Do ("click WinOkButton");
		Assert.Equal ("LevelList", Page ());
		Assert.True (Commands.Find ("2").GetComponent<Button> ().interactable);
		// A relaunch on the same folder: levelNumber 2 and the best score prove both were saved.
		Start ();
		Assert.Equal (2, DataManager.instance.levelNumber);
		Assert.Equal (best, Best (1));
	}

	[Fact]
	public void NextOpensTheNextLevelOnItsMapAndRetryTheSameLevel ()
	{
		Play (50);
		// Zeroing the three candy counters meets this level's goal without playing it out.
		S._candy1Count = 0;
		S._candy2Count = 0;
		S._candy3Count = 0;
		Settle (2);
		// Level 50 gives a building part first.
		Do ("wait 8");
		Assert.True (Open ("WinPopup"));
		Do ("click NextLevelButton");
		Assert.Equal ("LevelList1", Page ());
		Assert.True (Open ("LevelDescription"));
		Assert.Equal ("LEVEL 51", TextOf ("LevelNumberText"));

		Do ("click LevelPlayButton", "wait 1");
		// Running out at once, short of the goal, makes level 51 a loss.
		RunOut ();
		Assert.True (Open ("LosePopup"));
		Do ("click LoseRetryButton");
		Assert.True (Open ("LevelDescription"));
		Assert.Equal ("LEVEL 51", TextOf ("LevelNumberText"));
	}

	[Fact]
	public void LosingCostsALifeAndTheReviveIsPaidOrSendsToTheGoldPopupAndBack ()
	{
		Play (1);
		RunOut ();
		Assert.True (Open ("LosePopup"));
		Assert.Equal ("Out of moves!", TextOf ("LoseFailText"));
		// The loss took one of the 4 starting lives.
		Assert.Equal (3, LifeManager.Instance.GetLifeCount ());
		Assert.Equal ("10", TextOf ("ReviveCost"));

		// The revive spends 10 of the 20 starting coins and gives 5 moves.
		Do ("click ReviveButton", "click ReviveOkButton");
		Assert.False (Open ("LosePopup"));
		Assert.Equal (10, Coins ());
		Assert.Equal (5, S.movesCount);
		SwipeAMove ();
		Settle (3);
		Assert.Equal (4, S.movesCount);

		RunOut ();
		// A second loss takes another life, and the revive price doubles from 10 to 20, more than
		// the 10 coins left, so the gold popup opens.
		Assert.Equal (2, LifeManager.Instance.GetLifeCount ());
		Assert.Equal ("20", TextOf ("ReviveCost"));
		Do ("click ReviveButton");
		Assert.True (Open ("MoreGoldPopup"));
		Assert.False (Open ("LosePopup"));
		Do ("click GoldCloseButton");
		Assert.True (Open ("LosePopup"));
		Do ("click ReviveButton", "click GoldStoreButton");
		Assert.Equal ("Store", Page ());
		Do ("click StoreBackButton", "wait 1");
		Assert.True (Open ("LosePopup"));
		// Visiting the gold popup and store leaves the coins at 10.
		Assert.Equal (10, Coins ());

		Do ("click LoseQuitButton");
		Assert.Equal ("LevelList", Page ());
		Assert.True (Commands.Find ("1").activeInHierarchy);
		Assert.Null (FieldAssistant.main.GetSlot (0, 0));
		// Quitting leaves the level incomplete.
		Assert.False (Complete (1));
	}

	[Fact]
	public void PauseStopsTheClockAndPlayAndSkipEndsTheLevelAsPassed ()
	{
		Play (5);
		// The field's counter shows the whole seconds left, falling with time.
		int shown = int.Parse (TextOf ("MoveCounter"));
		Do ("wait 2");
		// After two seconds the shown whole seconds fall by 1 to 3, allowing for rounding and
		// frame timing.
		Assert.InRange (int.Parse (TextOf ("MoveCounter")), shown - 3, shown - 1);
		Do ("click PauseButton");
		float time = S.timeLeft;
		int[,] ids = Ids ();
		SessionAssistant.Move m = S.FindMoves () [0];
		Swipe (m.fromX, m.fromY, m.toX, m.toY);
		Do ("wait 3");
		// While paused, neither the clock nor the board changes, even after a real move is swiped.
		Assert.Equal (time, S.timeLeft);
		Assert.Equal (ids, Ids ());
		Do ("click ResumeButton", "wait 1");
		Assert.False (Open ("PausePopup"));
		// At least 0.9 of the one second waited after Resume comes off the clock.
		Assert.True (S.timeLeft < time - 0.9f);

		// 20 + 280 = 300 coins, the skip price for this level, so the skip below leaves 0.
		StoreManager.instance.AddDiamonds (280);
		Do ("click PauseButton", "click PauseSkipButton");
		Assert.True (Open ("WinPopup"));
		Assert.Equal (0, Coins ());
		Assert.True (Complete (5));
		// A skip saves the level complete with a best score of 0.
		Assert.Equal (0, Best (5));
		Assert.Null (FieldAssistant.main.GetSlot (0, 0));
	}

	// ---- the rules ---------------------------------------------------------------------

	[Fact]
	public void FoundMovesAreTheRealMatchesAMissSwapsBackFreeAndAHitBreaksJellies ()
	{
		Play (7);
		AssertFullAndStill ();
		int[,] ids = Ids ();
		List<SessionAssistant.Move> found = S.FindMoves ();
		Assert.NotEmpty (found);
		int[] miss = null;
		// Every pair of neighbours to the right and above on the 7 by 7 board is checked:
		// FindMoves must list a pair exactly when MakesLine finds a line, and the last unlisted
		// pair is kept as a miss.
		for (int x = 0; x < 7; x++) {
			for (int y = 0; y < 7; y++) {
				foreach (int[] to in new[] { new[] { x + 1, y }, new[] { x, y + 1 } }) {
					if (to [0] > 6 || to [1] > 6)
						continue;
					bool listed = found.Any (f => f.fromX == x && f.fromY == y && f.toX == to [0] && f.toY == to [1]);
					Assert.Equal (MakesLine (ids, x, y, to [0], to [1]), listed);
					if (!listed)
						miss = new[] { x, y, to [0], to [1] };
				}
			}
		}

		// The miss must exist, so the board has at least one swap that makes no line.
		Swipe (miss [0], miss [1], miss [2], miss [3]);
		Do ("wait 1");
		Assert.Equal (ids, Ids ());
		// 32 is the level's starting move count, unchanged because the missed swap swapped back.
		Assert.Equal (32, S.movesCount);
		Assert.Equal (0, S.score);

		// A hit whose line lies on jellies: colours with no line, where swapping (3,3) and (3,4)
		// lines up (1,3) to (3,3), all three on the level's jelly cross.
		for (int x = 0; x < 7; x++)
			for (int y = 0; y < 7; y++)
				FieldAssistant.main.GetSlot (x, y).GetChip ().id = (x + 2 * y) % 4;
		// With ids (x + 2y) % 4, row 3 reads 2,3,0,1,2,3,0; setting (2, 3) to 3 gives 2,3,3,1, and
		// (3, 4) holds (3 + 8) % 4 = 3, so the swap makes 3,3,3 from (1, 3) to (3, 3).
		FieldAssistant.main.GetSlot (2, 3).GetChip ().id = 3;
		S.MatchingCounter ();
		Do ("wait 0.5");
		// No match after the rewrite confirms the pattern holds no line before the swipe.
		Assert.False (S.HasMatch ());
		int jellies = Jellies ();
		Swipe (3, 3, 3, 4);
		Settle (3);
		Assert.Equal (31, S.movesCount);
		Assert.True (S.score >= 60);
		// The three cells of the line lay on jellies, so at least three jellies are gone.
		Assert.True (Jellies () <= jellies - 3);
		AssertFullAndStill ();
	}

	[Theory]
	[InlineData (1)]
	[InlineData (9)]
	[InlineData (7)]
	[InlineData (5)]
	[InlineData (8)]
	[InlineData (11)]
	public void EachGoalLosesWhenTheLimitRunsOutShortAndWinsWhenMet (int level)
	{
		Play (level);
		LevelProfile p = LevelProfile.main;
		bool timer = p.IsTimerLevel ();
		// Score goals are won on score alone; jelly and colour goals need their own counts.
		bool score = p.target == FieldTarget.Score || p.target == FieldTarget.ScoreTimer;
		bool jelly = p.target == FieldTarget.JellyMove || p.target == FieldTarget.JellyTimer;
		// Short of the goal: lost, whatever the score on a jelly or colour level.
		S.score = score ? p.firstStarScore - 1 : p.thirdStarScore;
		if (jelly) {
			// Crushing row 3 clears some jellies before the loss, so the achievement count below
			// has something to count.
			for (int x = 0; x < p.width; x++)
				FieldAssistant.main.JellyCrush (x, 3);
		}
		int left = Jellies ();
		RunOut ();
		Assert.True (Open ("LosePopup"));
		Assert.Equal (timer ? "Time is up!" : "Out of moves!", TextOf ("LoseFailText"));
		if (jelly) {
			// The jellies destroyed count toward the 1000-jelly achievement, the ones left do not.
			IDictionary achievement = (IDictionary)((IDictionary)DataManager.instance.AchievementDetails_Main ["AchievementDetails"]) ["Achievement_9"];
			// Jellies on the level minus those still standing gives the number the achievement
			// counted.
			Assert.Equal ((p.jellies.Count (j => j) - left).ToString (), achievement ["Count"].ToString ());
		}

		// A revive gives 5 moves or 10 seconds and doubles the price.
		Do ("click ReviveButton", "click ReviveOkButton");
		Assert.Equal (timer ? "Got 10 more extra seconds!" : "Got 5 more extra moves!", TextOf ("ReviveText"));
		Assert.False (Open ("LosePopup"));
		if (timer)
			Assert.InRange (S.timeLeft, 9f, 10f);
		else
			Assert.Equal (5, S.movesCount);
		// After one revive the next one costs 20.
		Assert.Equal (20, S.reviveGoldCounter);
		// 20 - 10 = 10 coins left.
		Assert.Equal (10, Coins ());

		if (score) {
			S.score = p.firstStarScore;
			RunOut ();
		} else if (jelly) {
			// Crushing every cell clears all jellies, and the wait lets the end check run.
			for (int x = 0; x < p.width; x++)
				for (int y = 0; y < p.height; y++)
					FieldAssistant.main.JellyCrush (x, y);
			Do ("wait 2");
		} else {
			S._candy1Count = 0;
			S._candy2Count = 0;
			S._candy3Count = 0;
			Do ("wait 2");
		}
		Assert.True (Open ("WinPopup"));
		Assert.True (Complete (level));
	}

	[Fact]
	public void RewardAndUnlockLevelsShowTheirPopupBeforeTheWinPopup ()
	{
		// 6000 with the moves run out wins level 6, which unlocks a powerup.
		Play (6);
		S.score = 6000;
		RunOut ();
		Assert.True (Open ("PowerupUnlockedPopup"));
		Assert.Equal ("You have unlocked Shake Shaker", TextOf ("PowerupUnlockedName"));
		Do ("wait 6");
		Assert.True (Open ("WinPopup"));

		Do ("click WinOkButton");
		// The cut balance before level 10, whose reward adds 2.
		int cut = StoreManager.instance.GetBalance ("cut");
		for (int i = 7; i < 10; i++)
			DataManager.instance.AddLevelCompleted (i);
		Do ("wait 0.1", "click 10", "click LevelPlayButton", "wait 1");
		S.score = 6000;
		RunOut ();
		Assert.True (Open ("BuildingUnlockedPopup"));
		Assert.Equal (cut + 2, StoreManager.instance.GetBalance ("cut"));
		Do ("wait 5");
		Assert.True (Open ("WinPopup"));

		// The popup again, for a reward of one powerup: shown alone, with its own picture.
		Do ("click WinOkButton");
		((IList)((IDictionary)JsonManager.instance.rewardsDict ["Reward2"]) ["PowerUps"]).RemoveAt (1);
		for (int i = 11; i < 20; i++)
			DataManager.instance.AddLevelCompleted (i);
		Do ("wait 0.1", "click 20", "click LevelPlayButton", "wait 1");
		S._candy1Count = 0;
		S._candy2Count = 0;
		S._candy3Count = 0;
		Settle (2);
		Assert.True (Open ("BuildingUnlockedPopup"));
		Assert.True (Commands.Find ("Reward3Image").activeInHierarchy);
		Assert.Equal ("RewardPowerup2", Commands.Find ("Reward3Image").GetComponent<Image> ().sprite.name);
	}

	[Fact]
	public void StarsAndBestScoreAreSavedOnlyWhenHigher ()
	{
		Play (1);
		// Each row is score played, best expected, stars expected: 9000 sets 9000 and 2 stars,
		// 6000 keeps both, 12000 raises them to 12000 and 3.
		foreach (int[] c in new[] { new[] { 9000, 9000, 2 }, new[] { 6000, 9000, 2 }, new[] { 12000, 12000, 3 } }) {
			S.score = c [0];
			RunOut ();
			Assert.True (Open ("WinPopup"));
			Assert.Equal (c [1], Best (1));
			Assert.Equal (c [1].ToString (), TextOf ("WinBestScore"));
			Assert.Equal (c [2], Stars (1));
			// Retry then Play restarts level 1 for the next row.
			Do ("click WinRetryButton", "click LevelPlayButton", "wait 1");
		}
	}

	[Fact]
	public void SkipCostsByLevelBandAndWithoutCoinsOpensTheGoldPopupAndReturns ()
	{
		// The 20 starting coins are short of level 1's skip price.
		Do ("click PlayButton", "click 1", "click SkipButton");
		Assert.True (Open ("MoreGoldPopup"));
		Assert.Equal (20, Coins ());
		Assert.False (Complete (1));
		Do ("click GoldCloseButton");
		Assert.False (Open ("MoreGoldPopup"));
		Assert.True (Open ("LevelDescription"));

		// Prices step up past 20, 40, 60 and 80: 20 costs 300, 21 costs 400.
		int[] levels = { 20, 21, 40, 41, 60, 61, 80, 81, 100 };
		string[] costs = { "300", "400", "400", "500", "500", "650", "650", "800", "800" };
		for (int i = 0; i < levels.Length; i++) {
			UIServer.main.levelDescription.SetActive (false);
			// levelList is 0-based, so level 20 is index 19; the description is redrawn from that
			// data without playing.
			LevelProfile.main = LevelProfile.FromData (JsonManager.instance.levelList [levels [i] - 1] as IDictionary);
			UIServer.main.DisplayLevelDescription ();
			Assert.Equal (costs [i], TextOf ("SkipCost"));
		}
	}

	[Fact]
	public void OnTheSecondMapPauseStopsPlayAndTheWinPopupReturnsThere ()
	{
		// Level 51 is on the second map, with its own ResumeButton2 and WinOkButton2.
		Play (51);
		Do ("click PauseButton");
		float time = S.timeLeft;
		int[,] ids = Ids ();
		SessionAssistant.Move m = S.FindMoves () [0];
		Swipe (m.fromX, m.fromY, m.toX, m.toY);
		Do ("wait 2");
		Assert.Equal (time, S.timeLeft);
		Assert.Equal (ids, Ids ());
		Do ("click ResumeButton2");

		S.score = LevelProfile.main.firstStarScore;
		RunOut ();
		Assert.True (Open ("WinPopup"));
		Do ("click WinOkButton2");
		Assert.Equal ("LevelList1", Page ());
	}
}
