// Boosters, the column bomb and the tutorial hints, on a real board; then blocks.
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoosterTests : GameTest
{
	// Level 1's board set to known colours (top row first): no line, a few moves; cutting (3,3) or
	// recolouring it makes no line, nor does swapping (0,0) and (1,0).
	static readonly string[] Known = { "0203213", "1100301", "3211332", "3001132", "1220123", "2303201", "2110313" };

	/// <summary>Opens a level from the map; the tutorial stays off unless asked for.</summary>
	void Level (int n, bool tutorial = false)
	{
		TutorialManager.instance.isItTutorialMode = tutorial;
		Do ("click PlayButton", "click " + n, "click LevelPlayButton", "wait 1");
		Assert.Equal ("Field", Page ());
	}

	/// <summary>Gives the board's chips these colours (a block keeps its slot), then lets the session look at it again.</summary>
	void SetBoard (string[] rows)
	{
		for (int y = 0; y < rows.Length; y++)
			for (int x = 0; x < rows [y].Length; x++)
				if (Chip (x, rows.Length - 1 - y) != null)
					Chip (x, rows.Length - 1 - y).id = rows [y] [x] - '0';
		SessionAssistant.main.MatchingCounter ();
		Do ("wait 0.5");
	}

	static Chip Chip (int x, int y)
	{
		return FieldAssistant.main.GetSlot (x, y).GetChip ();
	}

	static int Id (int x, int y)
	{
		return Chip (x, y).id;
	}

	static int Count (string item)
	{
		return StoreManager.instance.GetBalance (item);
	}

	static int[] Ids ()
	{
		return Enumerable.Range (0, 49).Select (i => Id (i % 7, i / 7)).ToArray ();
	}

	[Fact]
	public void CutKnocksOneChipOffAndItsColumnFalls ()
	{
		Level (1);
		SetBoard (Known);
		Do ("click CutButton", "wait 1");
		Assert.Equal ("BoosterCut", Page ());
		Do ("tap 3 3", "wait 3");
		Assert.Equal ("Field", Page ());
		Assert.Equal (new[] { 1, 0, 3 }, new[] { Id (3, 3), Id (3, 4), Id (3, 5) });
		Assert.Equal (2, Count ("cut"));
		Assert.Equal ("2", TextOf ("CutButtonCount"));
		Assert.Equal (22, SessionAssistant.main.movesCount);
	}

	[Fact]
	public void FingerTurnsAChipIntoABombEachTime ()
	{
		Level (1);
		SetBoard (Known);
		Do ("click FingerButton", "wait 1", "tap 3 3", "wait 3");
		Assert.Equal ("SimpleBomb", Chip (3, 3).chipType);
		Assert.Equal (1, Id (3, 3));
		Assert.Equal ("Field", Page ());
		// Its page taken down blocks boosters; the next use must still answer.
		Do ("click FingerButton", "wait 1", "tap 0 6", "wait 3");
		Assert.Equal ("SimpleBomb", Chip (0, 6).chipType);
		Assert.Equal (1, Count ("finger"));
	}

	[Fact]
	public void ShakeShufflesTheBoard ()
	{
		Level (1);
		SetBoard (Known);
		int[] before = Ids ();
		Do ("click ShakeButton", "wait 3");
		int[] after = Ids ();
		Assert.NotEqual (before, after);
		Assert.Equal (before.OrderBy (i => i), after.OrderBy (i => i));
		Assert.False (SessionAssistant.main.HasMatch ());
		Assert.Equal (2, Count ("shake"));
		Assert.True (SessionAssistant.main.CanIWait ());
	}

	[Fact]
	public void SwitchSwapsWithoutAMatchForFree ()
	{
		Level (1);
		SetBoard (Known);
		Do ("click SwitchButton", "wait 1", "swipe 0 0 1 0", "wait 3");
		Assert.Equal (new[] { 1, 2 }, new[] { Id (0, 0), Id (1, 0) });
		Assert.Equal (22, SessionAssistant.main.movesCount);
		Assert.Equal (2, Count ("switch"));
		Assert.Equal ("Field", Page ());
		// The next swap without a match swaps back again.
		Do ("swipe 0 0 1 0", "wait 1");
		Assert.Equal (new[] { 1, 2 }, new[] { Id (0, 0), Id (1, 0) });
	}

	[Fact]
	public void ColorChangerStepsTheColourAndOkSpendsOne ()
	{
		Level (1);
		SetBoard (Known);
		Do ("click ColorChangerButton", "wait 1", "tap 3 3");
		Assert.Equal (2, Id (3, 3));
		Do ("tap 3 3");
		Assert.Equal (3, Id (3, 3));
		Assert.Equal (3, Count ("colorchanger"));
		Do ("click ColorOkButton");
		Assert.Equal ("Field", Page ());
		Assert.Equal (3, Id (3, 3));
		Assert.Equal (2, Count ("colorchanger"));
		Assert.True (SessionAssistant.main.isPlaying);
	}

	[Fact]
	public void ALineOfBombsMadeInTheSameSwapWaitsForTheNextOne ()
	{
		Level (1);
		SetBoard (Known);
		int score = SessionAssistant.main.score;
		for (int y = 0; y < 3; y++) {
			Chip (0, y).id = 0;
			FieldAssistant.main.AddPowerup (0, y, Powerup.VertBomb);
		}
		Do ("wait 2");
		Assert.Equal (score, SessionAssistant.main.score);
		Assert.All (Enumerable.Range (0, 3), y => Assert.Equal ("VertBomb", Chip (0, y).chipType));
		Assert.True (SessionAssistant.main.CanIWait ());
	}

	[Fact]
	public void ColumnBombClearsItsColumnBreaksItsJelliesAndCounts ()
	{
		DataManager.instance.AddLevelCompleted (6);
		Level (7);
		// (1,1) becomes a column bomb of colour 2; swapped down it makes 2 2 2 on the bottom row.
		SetBoard (new[] { "0203213", "1100301", "3211332", "3001132", "1220123", "2203201", "2021313" });
		FieldAssistant.main.AddPowerup (1, 1, Powerup.VertBomb);
		Do ("wait 0.5");
		Chip[] column = Enumerable.Range (0, 7).Select (y => Chip (1, y)).ToArray ();
		Assert.Equal ("VertBomb", column [1].chipType);
		IDictionary bombs = (IDictionary)((IDictionary)AchievmentManager.instance.achievementDict ["AchievementDetails"]) ["Achievement_8"];
		int detonated = int.Parse (bombs ["Count"].ToString ());
		int score = SessionAssistant.main.score;

		Do ("swipe 1 1 1 0", "wait 3");
		Assert.All (column, c => Assert.True (c == null));
		Assert.All (Enumerable.Range (1, 5), y => Assert.Null (FieldAssistant.main.GetSlot (1, y).GetComponentInChildren<Jelly> ()));
		Assert.True (SessionAssistant.main.score >= score + 3 * 20 + 6 * 10);
		Assert.Equal (detonated + 1, int.Parse (bombs ["Count"].ToString ()));
		Assert.Equal (31, SessionAssistant.main.movesCount);
	}

	/// <summary>Level 1 on the known board, then the tutorial looks at it.</summary>
	void TutorialOnKnownBoard ()
	{
		Level (1);
		SetBoard (Known);
		TutorialManager.instance.isItTutorialMode = true;
		SessionAssistant.main.MatchingCounter ();
		Do ("wait 0.5");
	}

	[Fact]
	public void TutorialShowsTheHandAndOnlyItsTwoChipsAnswer ()
	{
		TutorialOnKnownBoard ();
		TutorialManager t = TutorialManager.instance;
		Assert.True (t.isTutorialOnProgress);
		Assert.Equal ("Swipe this candy to match 3 of the same!", TextOf ("TutorialText"));
		Assert.NotNull (Commands.Find ("Slots/TutorialHand(Clone)"));
		Assert.Contains ("COMBO_3", DataManager.instance.Tutorial_Main.Keys);
		Assert.Contains ("covered", Do ("click ShakeButton"));

		int[] taught = { t.fromX + t.fromY * 7, t.toX + t.toY * 7 };
		SessionAssistant.Move other = SessionAssistant.main.FindMoves ().First (m => !taught.Contains (m.fromX + m.fromY * 7) && !taught.Contains (m.toX + m.toY * 7));
		Do ("swipe " + other.fromX + " " + other.fromY + " " + other.toX + " " + other.toY, "wait 1");
		Assert.Equal (22, SessionAssistant.main.movesCount);
		Assert.True (t.isTutorialOnProgress);

		Do ("swipe " + t.fromX + " " + t.fromY + " " + t.toX + " " + t.toY, "wait 1");
		Assert.Equal (21, SessionAssistant.main.movesCount);
		// The step is over: its hand is gone (a next kind may bring its own).
		Assert.True (Commands.FindAll ("Slots/TutorialHand(Clone)").Count <= 1);
		Assert.NotEqual ("Swipe this candy to match 3 of the same!", t.isTutorialOnProgress ? TextOf ("TutorialText") : null);
	}

	// ---- the rules ----

	[Fact]
	public void WrongChipTapsAndCancelsSpendNothing ()
	{
		Level (1);
		SetBoard (Known);
		FieldAssistant.main.AddPowerup (5, 5, Powerup.SimpleBomb);
		Do ("wait 0.5", "click CutButton", "wait 1", "tap 5 5");
		Assert.Equal ("Cannot be used on bombs!", TextOf ("SmallPopupText"));
		Do ("wait 4", "click CutCancelButton");

		Do ("click FingerButton", "wait 1", "tap 5 5");
		Assert.True (Open ("NotProperFruitPopup"));
		Do ("wait 1.5");
		Assert.False (Open ("NotProperFruitPopup"));
		Do ("click FingerCancelButton");

		Do ("click ColorChangerButton", "wait 1", "tap 5 5");
		Assert.True (Open ("NotProperFruitPopup"));
		Do ("wait 1.5", "click ColorOkButton");
		Do ("click SwitchButton", "wait 2", "click SwitchCancelButton");
		Assert.Equal ("Field", Page ());
		Assert.Equal ("B0", BoardPrinter.Cell (FieldAssistant.main.GetSlot (5, 5)));
		foreach (string item in new[] { "cut", "finger", "colorchanger", "switch" })
			Assert.Equal (3, Count (item));
	}

	[Fact]
	public void ShakeSpendsAfterTheShuffleAndIgnoresPressesWhileBusy ()
	{
		Level (1);
		SetBoard (Known);
		host.SettleSeconds = 0f;
		Do ("click ShakeButton");
		// A second press in the same frame, before the field stops taking presses.
		Commands.Find ("ShakeButton").GetComponent<BoosterShake> ().BoosterActivate ();
		Assert.Equal (3, Count ("shake"));
		// The field's buttons let presses through until it is done.
		Assert.Contains ("covered", Do ("click CutButton"));
		Do ("wait 3");
		Assert.Equal (2, Count ("shake"));
		Assert.Equal ("Field", Page ());
		Do ("click ShakeButton", "wait 3");
		Assert.Equal (1, Count ("shake"));
	}

	[Fact]
	public void ColorChangerCancelPutsTheFirstChipBack ()
	{
		Level (1);
		SetBoard (Known);
		Do ("click ColorChangerButton", "wait 1", "tap 3 3", "tap 3 3");
		Assert.Equal (3, Id (3, 3));
		Do ("click ColorCancelButton", "wait 1");
		Assert.Equal (1, Id (3, 3));
		Assert.Equal ("Field", Page ());
		Assert.Equal (3, Count ("colorchanger"));
		Assert.True (SessionAssistant.main.isPlaying);
	}

	[Fact]
	public void ALevelLeftMidStepEndsTheStep ()
	{
		TutorialOnKnownBoard ();
		Do ("click PauseButton", "click PauseQuitButton", "click QuitYesButton", "wait 1");
		Assert.Equal ("LevelList", Page ());
		Do ("click 1", "click LevelPlayButton", "wait 1");
		TutorialManager t = TutorialManager.instance;
		// No step, or a new one with its hand and another kind.
		Assert.True (!t.isTutorialOnProgress || Commands.Find ("Slots/TutorialHand(Clone)") != null);
		Assert.False (t.isTutorialOnProgress && TextOf ("TutorialText").StartsWith ("Swipe this candy"));
	}

	[Fact]
	public void ATutorialKindIsOfferedOnceEvenAfterARelaunch ()
	{
		TutorialOnKnownBoard ();
		Assert.Equal ("Swipe this candy to match 3 of the same!", TextOf ("TutorialText"));
		Start ();
		Do ("wait 1.5");
		Assert.Contains ("COMBO_3", TutorialManager.instance.completedTutorials_Dict.Keys);
		TutorialOnKnownBoard ();
		Assert.False (TutorialManager.instance.isTutorialOnProgress && TextOf ("TutorialText").StartsWith ("Swipe this candy"));
	}

	// ---- blocks ----

	// Level 16 (blocks on (2,4), (4,4), (5,1) and (6,1)) set to known colours, a digit under a block
	// for the chip that takes its place: no line; 4 2 -> 4 1 makes 2 2 2 on row 1 beside (5,1); a
	// column bomb on (6,4) swapped to (5,4) makes 1 1 1 in column 5.
	static readonly string[] Blocked = { "4320043", "0221311", "0303241", "3043013", "4114234", "2322323", "0022043" };

	/// <summary>Level 16 on the known board, with this many blocks counted toward Achievement_10.</summary>
	IDictionary BlockLevel (string count)
	{
		DataManager.instance.AddLevelCompleted (15);
		Level (16);
		SetBoard (Blocked);
		IDictionary mining = (IDictionary)((IDictionary)AchievmentManager.instance.achievementDict ["AchievementDetails"]) ["Achievement_10"];
		mining ["Count"] = count;
		return mining;
	}

	static bool IsBlock (int x, int y)
	{
		return BoardPrinter.Cell (FieldAssistant.main.GetSlot (x, y)) == "#";
	}

	void Still ()
	{
		for (int i = 0; i < 15 && !SessionAssistant.main.CanIWait (); i++)
			Do ("wait 1");
	}

	[Fact]
	public void AMatchBesideABlockCrushesItTheRefillFillsUnderBlocksAndTheWinCountsIt ()
	{
		IDictionary mining = BlockLevel ("499");
		Assert.Contains (" 1 |   2   3   2   2   3   #   #", Do ("board"));
		Do ("swipe 4 2 4 1");
		Assert.False (IsBlock (5, 1));
		// Still, no slot is empty: those under (2,4) and (4,4) got new chips.
		Still ();
		Assert.DoesNotContain ("-", Do ("board"));
		SessionAssistant.main.score = LevelProfile.main.firstStarScore;
		SessionAssistant.main.movesCount = 0;
		Do ("wait 2");
		Assert.True (int.Parse (mining ["Count"].ToString ()) >= 500);
		Assert.Equal ("True", mining ["isCompleted"]);
	}

	[Fact]
	public void TheCutCrushesTheBlocksBesideItsChipAColumnBombOnlyItsColumnAndALossCountsThoseLeft ()
	{
		IDictionary mining = BlockLevel ("0");
		Do ("click CutButton", "wait 1", "tap 3 4");
		Assert.Equal (new[] { false, false, true, true }, new[] { IsBlock (2, 4), IsBlock (4, 4), IsBlock (5, 1), IsBlock (6, 1) });
		Do ("wait 3");
		Still ();
		SetBoard (Blocked);
		FieldAssistant.main.AddPowerup (6, 4, Powerup.VertBomb);
		Do ("wait 0.5");
		// Checked when the column is cleared, before its refill can make a line beside (6,1).
		host.SettleSeconds = 0f;
		Do ("swipe 6 4 5 4", "wait 0.8");
		Assert.Equal (new[] { false, true }, new[] { IsBlock (5, 1), IsBlock (6, 1) });

		Still ();
		SessionAssistant.main.score = 0;
		SessionAssistant.main.movesCount = 0;
		Do ("wait 2");
		Assert.True (Open ("LosePopup"));
		// A loss hands over the blocks left, and the total grows by the blocks crushed.
		int left = Object.FindObjectsOfType (typeof(Block)).Length;
		Assert.Equal ((4 - left).ToString (), mining ["Count"]);
	}
}
