/*
 * Tracks player achievements in a persisted nested dictionary and shows a sliding popup for each
 * one unlocked. Gameplay code calls the event methods, which read the "AchievementDetails" →
 * "Achievement_N" entries, update their string fields ("Count", "isCompleted", "isRecurring",
 * "isclaimed") or "PlayedLevels" lists, and save through StoreData. When a threshold is hit,
 * CheckForAchievements (one-shot) or CheckForRecurringAchievements (earnable again after claiming)
 * calls DisplayAchievementPopup. That method queues a popup, and the queue is shown one at a time
 * through CheckNotification, ShowNotification, HideNotification and Complete. Per-level tallies
 * live in fields, and callers reset them with the Reset methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievmentManager : MonoBehaviour
{
	public string achievementDic;

	/// <summary>
	/// Holds the "AchievementDetails" sub-dictionary; each method that uses it fetches it again
	/// from achievementDict first.
	/// </summary>
	public IDictionary achievementsDetails;

	public Sprite[] achievemntIcon;

	/// <summary>
	/// Set in Awake, so the last AchievmentManager to wake is the one other code reaches.
	/// </summary>
	public static AchievmentManager instance;

	[HideInInspector]
	public bool isCompletedAllLevels;

	[HideInInspector]
	public bool isFromReviveGame;

	[HideInInspector]
	public bool isPlayedAlready;

	[HideInInspector]
	public bool isFromCombineBomb;

	/// <summary>
	/// Jellies counted through CountJelly during the current level; added to the lifetime total by
	/// AddWonMatchJellyBlock or AddLoseMatchJellyBlock.
	/// </summary>
	[HideInInspector]
	public int winJellyCount;

	/// <summary>
	/// Set by SetLoseJellyBlockCount. It is subtracted from winJellyCount on a loss, and a value of
	/// exactly 1 can unlock Achievement_7.
	/// </summary>
	private int loseJellycount;

	private int winBlockCount;

	private int loseBlockcount;

	/// <summary>
	/// Number of distinct recognised power-up names seen this level. It only grows together with
	/// powerType, so the two stay in step.
	/// </summary>
	private int powerUpType;

	/// <summary>
	/// Number of distinct recognised bomb names seen this level, kept in step with bombType.
	/// </summary>
	private int bombSpawnType;

	public GameObject achievementPopup;

	private List<int> playedLevels = new List<int>();

	private List<int> playedWithoutLosing = new List<int>();

	private List<int> looseLevel = new List<int>();

	private List<string> powerType = new List<string>();

	private List<string> bombType = new List<string>();

	private Dictionary<int, int> histroyOfLevelsPlayed = new Dictionary<int, int>();

	[HideInInspector]
	private bool isDifferentPowerUp = true;

	[HideInInspector]
	private bool isDifferntBomb = true;

	[HideInInspector]
	public bool isDifferntlevel = true;

	[HideInInspector]
	public bool isWinning = true;

	[HideInInspector]
	public bool isLoosing = true;

	/// <summary>
	/// Recomputed on every UpdateLevelCountHistroy call: true unless the current level is already
	/// in Achievement_18's list.
	/// </summary>
	[HideInInspector]
	public bool canCountThisLevel = true;

	/// <summary>
	/// The popup currently on screen; Complete destroys it.
	/// </summary>
	private GameObject shownNotification;

	/// <summary>
	/// True from ShowNotification until Complete, which stops CheckNotification from starting a
	/// second popup mid-animation.
	/// </summary>
	private bool animationProgress;

	public GameObject achievementNotifictn;

	/// <summary>
	/// FIFO queue of created popups. While animationProgress is true, index 0 is the one being
	/// shown.
	/// </summary>
	public List<GameObject> notifications = new List<GameObject>();

	/// <summary>
	/// Root achievement data from DataManager. Every event method indexes into it, so none may run
	/// before DelayForLoadData assigns it.
	/// </summary>
	public IDictionary achievementDict;

	private bool isFromTimer;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		StartCoroutine("DelayForLoadData");
	}

	private IEnumerator DelayForLoadData()
	{
		// Waits half a second before reading DataManager's achievement data, so event methods
		// called earlier than this find achievementDict unassigned.
		yield return new WaitForSeconds(0.5f);
		achievementDict = DataManager.instance.AchievementDetails_Main;
	}

	public void PlayerSharedScore()
	{
		CheckForAchievements(20);
	}

	/// <summary>
	/// Counts revives in Achievement_19's Count. The tenth revive triggers the recurring
	/// achievement and stores 0 in place of 10; for example, a stored "9" becomes 10, the check
	/// runs, and "0" is saved.
	/// </summary>
	public void PlayerRevivedGame()
	{
		achievementsDetails = achievementDict["AchievementDetails"] as IDictionary;
		IDictionary reviveAchievement = achievementsDetails["Achievement_19"] as IDictionary;
		int reviveCount = int.Parse(reviveAchievement["Count"].ToString());
		reviveCount++;
		if (reviveCount == 10)
		{
			CheckForRecurringAchievements(19);
			reviveCount = 0;
		}
		reviveAchievement["Count"] = reviveCount.ToString();
		StoreData();
	}

	public void CountJelly()
	{
		winJellyCount++;
	}

	public int GetInitialJellyCount()
	{
		return winJellyCount;
	}

	public void SetLoseJellyBlockCount(int countJelly, int countBlock)
	{
		loseJellycount = countJelly;
		loseBlockcount = countBlock;
	}

	public void CountBlock()
	{
		winBlockCount++;
	}

	/// <summary>
	/// Gift counter for Achievement_15. It saves the incremented count, and on reaching 10 triggers
	/// the recurring check, then saves the count again as 0.
	/// </summary>
	public void ReceivedGift()
	{
		achievementsDetails = achievementDict["AchievementDetails"] as IDictionary;
		IDictionary giftAchievement = achievementsDetails["Achievement_15"] as IDictionary;
		int giftCount = int.Parse(giftAchievement["Count"].ToString());
		giftCount++;
		giftAchievement["Count"] = giftCount.ToString();
		StoreData();
		if (giftCount == 10)
		{
			CheckForRecurringAchievements(15);
			giftCount = 0;
			giftAchievement["Count"] = giftCount.ToString();
			StoreData();
		}
	}

	public void WonWithAllMove()
	{
		// Only a level finished without reviving can unlock Achievement_16.
		if (!isFromReviveGame)
		{
			isFromReviveGame = false;
			CheckForAchievements(16);
		}
	}

	public void WonWithTimeLeft()
	{
		Debug.Log("1 second!!!!");
		// Only a level finished without reviving can unlock Achievement_17, whose popup also
		// grants 20 diamonds.
		if (!isFromReviveGame)
		{
			Debug.Log("1 second inside!!!!");
			isFromReviveGame = false;
			CheckForAchievements(17);
		}
	}

	/// <summary>
	/// Records each of the four known power-up names once per level. Unknown names are ignored but
	/// still run the count check. For example, "cut", "shake", "cut", "colorFlip", "freeBomb" moves
	/// powerUpType through 1, 2, (the duplicate is skipped), 3, 4, so the last call unlocks
	/// Achievement_11.
	/// </summary>
	public void CheckForLevelPowerups(string s)
	{
		isDifferentPowerUp = true;
		for (int i = 0; i < powerType.Count; i++)
		{
			if (powerType[i] == s)
			{
				isDifferentPowerUp = false;
				break;
			}
		}
		if (isDifferentPowerUp)
		{
			if (s == "cut")
			{
				powerUpType++;
				powerType.Add(s);
			}
			if (s == "colorFlip")
			{
				powerUpType++;
				powerType.Add(s);
			}
			if (s == "shake")
			{
				powerUpType++;
				powerType.Add(s);
			}
			if (s == "freeBomb")
			{
				powerUpType++;
				powerType.Add(s);
			}
			CheckForLevelPowerupsUsed();
		}
	}

	private void CheckForLevelPowerupsUsed()
	{
		// The one-shot guard in CheckForAchievements stops later levels that also reach 4 from
		// showing the popup again.
		if (powerUpType == 4)
		{
			CheckForAchievements(11);
		}
	}

	/// <summary>
	/// Same distinct-name counting as CheckForLevelPowerups, for the four bomb names; the fourth
	/// distinct name triggers recurring Achievement_14.
	/// </summary>
	public void CheckForBombSpawn(string s)
	{
		isDifferntBomb = true;
		for (int i = 0; i < bombType.Count; i++)
		{
			if (bombType[i] == s)
			{
				isDifferntBomb = false;
				break;
			}
		}
		if (isDifferntBomb)
		{
			if (s == "SimpleBomb")
			{
				bombSpawnType++;
				bombType.Add(s);
			}
			if (s == "ColorBomb")
			{
				bombSpawnType++;
				bombType.Add(s);
			}
			if (s == "HorBomb")
			{
				bombSpawnType++;
				bombType.Add(s);
			}
			if (s == "VertBomb")
			{
				bombSpawnType++;
				bombType.Add(s);
			}
			CheckForLevelBombSpawn();
		}
	}

	private void CheckForLevelBombSpawn()
	{
		if (bombSpawnType == 4)
		{
			CheckForRecurringAchievements(14);
		}
	}

	/// <summary>
	/// Adds this level's tallies to the lifetime totals. A total already at its cap (1000 jellies,
	/// 500 blocks) is left unchanged. For example, a stored 990 plus winJellyCount 15 gives 1005,
	/// which triggers Achievement_9 and is saved; later calls skip the add.
	/// </summary>
	public void AddWonMatchJellyBlock()
	{
		achievementsDetails = achievementDict["AchievementDetails"] as IDictionary;
		IDictionary jellyAchievement = achievementsDetails["Achievement_9"] as IDictionary;
		IDictionary blockAchievement = achievementsDetails["Achievement_10"] as IDictionary;
		int jellyTotal = int.Parse(jellyAchievement["Count"].ToString());
		int blockTotal = int.Parse(blockAchievement["Count"].ToString());
		if (jellyTotal < 1000)
		{
			jellyTotal += winJellyCount;
			if (jellyTotal >= 1000)
			{
				CheckForRecurringAchievements(9);
			}
		}
		if (blockTotal < 500)
		{
			blockTotal += winBlockCount;
			if (blockTotal >= 500)
			{
				CheckForRecurringAchievements(10);
			}
		}
		jellyAchievement["Count"] = jellyTotal.ToString();
		blockAchievement["Count"] = blockTotal.ToString();
		StoreData();
	}

	public void AddLoseMatchJellyBlock()
	{
		achievementsDetails = achievementDict["AchievementDetails"] as IDictionary;
		IDictionary jellyAchievement = achievementsDetails["Achievement_9"] as IDictionary;
		IDictionary blockAchievement = achievementsDetails["Achievement_10"] as IDictionary;
		int jellyTotal = int.Parse(jellyAchievement["Count"].ToString());
		int blockTotal = int.Parse(blockAchievement["Count"].ToString());
		if (jellyTotal < 1000)
		{
			// A loss adds only the difference; for example, winJellyCount 20 and loseJellycount 3
			// add 17.
			jellyTotal += winJellyCount - loseJellycount;
			if (jellyTotal >= 1000)
			{
				CheckForRecurringAchievements(9);
			}
		}
		if (blockTotal < 500)
		{
			blockTotal += winBlockCount - loseBlockcount;
			if (blockTotal >= 500)
			{
				CheckForRecurringAchievements(10);
			}
		}
		jellyAchievement["Count"] = jellyTotal.ToString();
		blockAchievement["Count"] = blockTotal.ToString();
		StoreData();
		// Achievement_7 records each level once. It unlocks when the level is not yet in its list
		// and loseJellycount is exactly 1.
		IDictionary oneJellyLeftAchievement = achievementsDetails["Achievement_7"] as IDictionary;
		IList savedLevels = oneJellyLeftAchievement["PlayedLevels"] as IList;
		List<int> levelNumbers = new List<int>();
		for (int i = 0; i < savedLevels.Count; i++)
		{
			levelNumbers.Add(Convert.ToInt32(savedLevels[i].ToString()));
		}
		if (levelNumbers.Contains(LevelProfile.main.level))
		{
			isPlayedAlready = true;
		}
		if (!isPlayedAlready && loseJellycount == 1)
		{
			levelNumbers.Add(LevelProfile.main.level);
			// Rebuilds the stored list in place, so the saved object stays the same and every
			// entry is written back as an int.
			savedLevels.Clear();
			for (int j = 0; j < levelNumbers.Count; j++)
			{
				savedLevels.Add(levelNumbers[j]);
			}
			StoreData();
			CheckForAchievements(7);
		}
	}

	/// <summary>
	/// Counts losses in Achievement_6. The tenth saved loss triggers the recurring check, and
	/// ResetLooseCount then zeroes and saves the count.
	/// </summary>
	public void PlayerIsLoosing()
	{
		achievementsDetails = achievementDict["AchievementDetails"] as IDictionary;
		IDictionary lossAchievement = achievementsDetails["Achievement_6"] as IDictionary;
		int lossCount = int.Parse(lossAchievement["Count"].ToString());
		lossCount++;
		lossAchievement["Count"] = lossCount.ToString();
		StoreData();
		if (lossCount == 10)
		{
			CheckForRecurringAchievements(6);
			ResetLooseCount();
		}
	}

	/// <summary>
	/// Adds the current level to Achievement_18's list once, then checks whether every level from 1
	/// to 100 is present.
	/// </summary>
	public void UpdateLevelCountHistroy()
	{
		achievementsDetails = achievementDict["AchievementDetails"] as IDictionary;
		IDictionary allLevelsAchievement = achievementsDetails["Achievement_18"] as IDictionary;
		IList savedLevels = allLevelsAchievement["PlayedLevels"] as IList;
		canCountThisLevel = true;
		List<int> levelNumbers = new List<int>();
		for (int i = 0; i < savedLevels.Count; i++)
		{
			levelNumbers.Add(Convert.ToInt32(savedLevels[i].ToString()));
		}
		if (levelNumbers.Contains(LevelProfile.main.level))
		{
			canCountThisLevel = false;
		}
		if (canCountThisLevel)
		{
			levelNumbers.Add(LevelProfile.main.level);
			savedLevels.Clear();
			for (int j = 0; j < levelNumbers.Count; j++)
			{
				savedLevels.Add(levelNumbers[j]);
			}
			StoreData();
		}
		// The flag ends true only if all of 1 to 100 are found; the loop breaks at the first gap,
		// leaving it false.
		for (int k = 1; k <= 100; k++)
		{
			if (levelNumbers.Contains(k))
			{
				isCompletedAllLevels = true;
				continue;
			}
			isCompletedAllLevels = false;
			break;
		}
		if (isCompletedAllLevels)
		{
			CheckForRecurringAchievements(18);
			// After unlocking, the list is emptied, so all 100 levels must be recorded again to
			// unlock it once more.
			resetList();
		}
	}

	private void resetList()
	{
		achievementsDetails = achievementDict["AchievementDetails"] as IDictionary;
		IDictionary allLevelsAchievement = achievementsDetails["Achievement_18"] as IDictionary;
		IList savedLevels = allLevelsAchievement["PlayedLevels"] as IList;
		savedLevels.Clear();
		StoreData();
	}

	/// <summary>
	/// One-shot unlocks for finishing level 50 and level 100.
	/// </summary>
	public void AchievementCompleteLevel()
	{
		if (LevelProfile.main.level == 50)
		{
			CheckForAchievements(12);
		}
		if (LevelProfile.main.level == 100)
		{
			CheckForAchievements(13);
		}
	}

	/// <summary>
	/// Counts detonations in Achievement_8. At 500 it triggers the recurring check, then stores 0
	/// so counting restarts.
	/// </summary>
	public void DetonatedBomb()
	{
		achievementsDetails = achievementDict["AchievementDetails"] as IDictionary;
		IDictionary bombAchievement = achievementsDetails["Achievement_8"] as IDictionary;
		int detonationCount = int.Parse(bombAchievement["Count"].ToString());
		detonationCount++;
		bombAchievement["Count"] = detonationCount.ToString();
		StoreData();
		if (detonationCount == 500)
		{
			CheckForRecurringAchievements(8);
			detonationCount = 0;
			bombAchievement["Count"] = detonationCount.ToString();
			StoreData();
		}
	}

	/// <summary>
	/// One-shot unlock: once isCompleted is stored as true, later calls for the same id do nothing.
	/// Convert.ToBoolean parses the stored "True"/"False" text without regard to case.
	/// </summary>
	public void CheckForAchievements(int i)
	{
		achievementsDetails = achievementDict["AchievementDetails"] as IDictionary;
		IDictionary achievement = achievementsDetails["Achievement_" + i] as IDictionary;
		if (!Convert.ToBoolean(achievement["isCompleted"].ToString()))
		{
			DisplayAchievementPopup("Achievement_" + i);
			achievement["isCompleted"] = true.ToString();
			StoreData();
		}
	}

	/// <summary>
	/// Shows the popup in two cases. The first is when the achievement is recurring and has been
	/// claimed (earned before, reward taken); the second is when it has never been recurring and is
	/// not completed (first unlock). The two tests need opposite isRecurring values, so at most one
	/// branch runs. Both branches leave the entry completed, recurring and unclaimed, so repeat
	/// triggers are ignored until isclaimed becomes true again.
	/// </summary>
	public void CheckForRecurringAchievements(int i)
	{
		achievementsDetails = achievementDict["AchievementDetails"] as IDictionary;
		IDictionary achievement = achievementsDetails["Achievement_" + i] as IDictionary;
		bool isCompleted = Convert.ToBoolean(achievement["isCompleted"].ToString());
		bool isRecurring = Convert.ToBoolean(achievement["isRecurring"].ToString());
		bool isClaimed = Convert.ToBoolean(achievement["isclaimed"].ToString());
		if (isRecurring && isClaimed)
		{
			DisplayAchievementPopup("Achievement_" + i);
			achievement["isCompleted"] = true.ToString();
			achievement["isRecurring"] = true.ToString();
			achievement["isclaimed"] = false.ToString();
			StoreData();
		}
		if (!isRecurring && !isCompleted)
		{
			DisplayAchievementPopup("Achievement_" + i);
			achievement["isCompleted"] = true.ToString();
			achievement["isRecurring"] = true.ToString();
			achievement["isclaimed"] = false.ToString();
			StoreData();
		}
	}

	/// <summary>
	/// Every change to achievement data is persisted through here, by saving the whole
	/// AchievementData category.
	/// </summary>
	public void StoreData()
	{
		DataManager.instance.SaveData(DataManager.TypeOfData.AchievementData);
	}

	/// <summary>
	/// Win-streak tracking in Achievement_2. Each new level adds one to Count and is recorded; 10
	/// triggers Achievement_2, and 20 triggers Achievement_3 and clears both the count and the
	/// list.
	/// </summary>
	public void PlayerWonWithOutLoosing()
	{
		achievementsDetails = achievementDict["AchievementDetails"] as IDictionary;
		IDictionary winStreakAchievement = achievementsDetails["Achievement_2"] as IDictionary;
		int winCount = int.Parse(winStreakAchievement["Count"].ToString());
		IList savedLevels = winStreakAchievement["PlayedLevels"] as IList;
		List<int> levelNumbers = new List<int>();
		for (int i = 0; i < savedLevels.Count; i++)
		{
			levelNumbers.Add(Convert.ToInt32(savedLevels[i].ToString()));
		}
		if (levelNumbers.Contains(LevelProfile.main.level))
		{
			isWinning = false;
		}
		if (isWinning)
		{
			winCount++;
			winStreakAchievement["Count"] = winCount.ToString();
			levelNumbers.Add(LevelProfile.main.level);
			savedLevels.Clear();
			for (int j = 0; j < levelNumbers.Count; j++)
			{
				savedLevels.Add(levelNumbers[j]);
			}
			StoreData();
			if (winCount == 10)
			{
				CheckForRecurringAchievements(2);
			}
			if (winCount == 20)
			{
				CheckForRecurringAchievements(3);
				ResetContinousWinWithoutLifeLost();
			}
		}
	}

	/// <summary>
	/// Records the current level for Achievement_1, then counts the unbroken run of recorded levels
	/// starting at 1.
	/// </summary>
	public void PlayerWon3Stars()
	{
		achievementsDetails = achievementDict["AchievementDetails"] as IDictionary;
		IDictionary threeStarAchievement = achievementsDetails["Achievement_1"] as IDictionary;
		IList savedLevels = threeStarAchievement["PlayedLevels"] as IList;
		List<int> levelNumbers = new List<int>();
		for (int i = 0; i < savedLevels.Count; i++)
		{
			levelNumbers.Add(Convert.ToInt32(savedLevels[i].ToString()));
		}
		if (levelNumbers.Contains(LevelProfile.main.level))
		{
			isDifferntlevel = false;
		}
		if (isDifferntlevel)
		{
			levelNumbers.Add(LevelProfile.main.level);
			savedLevels.Clear();
			for (int j = 0; j < levelNumbers.Count; j++)
			{
				savedLevels.Add(levelNumbers[j]);
			}
			StoreData();
		}
		int levelsInARow = 0;
		if (isDifferntlevel)
		{
			// Stops at the first missing level number. For example, with levels 1–12 and 14
			// recorded, the run is 12, which passes 10 and unlocks Achievement_1, while 50 and 100
			// are not reached.
			for (int k = 1; k < 101; k++)
			{
				if (levelNumbers.Contains(k))
				{
					levelsInARow++;
					if (levelsInARow == 10)
					{
						CheckForAchievements(1);
					}
					if (levelsInARow == 50)
					{
						CheckForAchievements(4);
					}
					if (levelsInARow == 100)
					{
						CheckForAchievements(5);
					}
				}
				else
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Clears the distinct power-up and bomb tallies, so the next round of distinct counting starts
	/// from zero.
	/// </summary>
	public void ResetPowerUpLevelsAndBomb()
	{
		powerUpType = 0;
		powerType.Clear();
		bombSpawnType = 0;
		bombType.Clear();
	}

	/// <summary>
	/// Zeroes and saves the Achievement_6 loss counter.
	/// </summary>
	public void ResetLooseCount()
	{
		achievementsDetails = achievementDict["AchievementDetails"] as IDictionary;
		IDictionary lossAchievement = achievementsDetails["Achievement_6"] as IDictionary;
		int lossCount = int.Parse(lossAchievement["Count"].ToString());
		lossCount = 0;
		lossAchievement["Count"] = lossCount.ToString();
		StoreData();
		isLoosing = true;
	}

	/// <summary>
	/// Clears the per-level jelly and block tallies. Both AddWonMatchJellyBlock and
	/// AddLoseMatchJellyBlock read them, so clearing before those calls adds nothing to the totals.
	/// </summary>
	public void ResetTempJellyBlockCount()
	{
		winJellyCount = 0;
		loseJellycount = 0;
		winBlockCount = 0;
		loseBlockcount = 0;
	}

	/// <summary>
	/// Zeroes the Achievement_2 streak count and empties its level list, then saves.
	/// </summary>
	public void ResetContinousWinWithoutLifeLost()
	{
		achievementsDetails = achievementDict["AchievementDetails"] as IDictionary;
		IDictionary winStreakAchievement = achievementsDetails["Achievement_2"] as IDictionary;
		int winCount = int.Parse(winStreakAchievement["Count"].ToString());
		IList savedLevels = winStreakAchievement["PlayedLevels"] as IList;
		winCount = 0;
		winStreakAchievement["Count"] = winCount.ToString();
		savedLevels.Clear();
		StoreData();
	}

	/// <summary>
	/// Maps an achievement id to its text, title and icon index; an id not listed here produces no
	/// popup.
	/// </summary>
	public void DisplayAchievementPopup(string eventName)
	{
		if (eventName == "Achievement_1")
		{
			CreateNotification("Get 3 stars in the first 10 levels", "Eazy-Peazy", 3);
		}
		if (eventName == "Achievement_2")
		{
			CreateNotification("Cross 10 new levels in a row without losing a life", "Health Conscious", 8);
		}
		if (eventName == "Achievement_3")
		{
			CreateNotification("Cross 20 new levels in a row without losing a life", "Survivor", 9);
		}
		if (eventName == "Achievement_4")
		{
			CreateNotification("Get 3 stars in first 50 levels", "Superb", 18);
		}
		if (eventName == "Achievement_5")
		{
			CreateNotification("Get 3 stars in first 100 levels", "Marvelous", 19);
		}
		if (eventName == "Achievement_6")
		{
			CreateNotification("Lose 5 times in a row", "Sour Loser", 2);
		}
		if (eventName == "Achievement_7")
		{
			CreateNotification("Lose a level with one jelly left", "AFK", 1);
		}
		if (eventName == "Achievement_8")
		{
			CreateNotification("Detonate a total of 500 bombs in the game", "Kaa-Boom", 14);
		}
		if (eventName == "Achievement_9")
		{
			CreateNotification("Destroy a total of 1000 jellies in the game", "Popper", 16);
		}
		if (eventName == "Achievement_10")
		{
			CreateNotification("Destroy a total of 500 blocks in the game", "Mining", 17);
		}
		if (eventName == "Achievement_11")
		{
			CreateNotification("Uses all PowerUps in a single level ", "Strawberry Sundae", 4);
		}
		if (eventName == "Achievement_12")
		{
			CreateNotification("Complete first 50 levels", "Sweetness Overload", 13);
		}
		if (eventName == "Achievement_13")
		{
			CreateNotification("Complete first 100 levels", "Champion", 15);
		}
		if (eventName == "Achievement_14")
		{
			CreateNotification("Spawn 3 different bombs in a single level without using powerups", "Explosive Specialist", 10);
		}
		if (eventName == "Achievement_15")
		{
			CreateNotification("Recieve gifts from 10 friends", "Seeker", 7);
		}
		if (eventName == "Achievement_16")
		{
			CreateNotification("Complete a level by using all of the moves", "Calorie Burner", 6);
		}
		if (eventName == "Achievement_17")
		{
			CreateNotification("Complete a level with 1 second left", "Sugar Rush", 5);
			StoreManager.instance.AddDiamonds(20);
		}
		if (eventName == "Achievement_18")
		{
			CreateNotification("Use one power up in all the levels", "Helping Hand", 12);
		}
		if (eventName == "Achievement_19")
		{
			CreateNotification("Use revive 10 times in the game", "Extra Boost", 11);
		}
		if (eventName == "Achievement_20")
		{
			CreateNotification("Share your score in Facebook", "ShowOff", 0);
		}
	}

	/// <summary>
	/// Creates the popup from the prefab, fills it in, queues it and tries to show it right away.
	/// </summary>
	public void CreateNotification(string content, string title, int iconIndex)
	{
		GameObject notification = Instantiate(achievementPopup, Vector3.zero, Quaternion.identity);
		notification.GetComponent<AchievementNotificationField>().SetData(content, title, iconIndex);
		notifications.Add(notification);
		CheckNotification();
	}

	/// <summary>
	/// Starts the head of the queue only when no popup is animating. It parents the popup under the
	/// notification panel, then resets its scale and anchored position so it sits at the panel's
	/// origin.
	/// </summary>
	public void CheckNotification()
	{
		if (!animationProgress && notifications.Count > 0)
		{
			shownNotification = notifications[0];
			notifications[0].transform.parent = achievementNotifictn.transform;
			notifications[0].transform.localScale = Vector3.one;
			Vector3 anchoredPosition3D = notifications[0].GetComponent<RectTransform>().anchoredPosition3D;
			anchoredPosition3D = Vector3.zero;
			notifications[0].GetComponent<RectTransform>().anchoredPosition3D = anchoredPosition3D;
			notifications[0].SetActive(true);
			ShowNotification();
		}
	}

	/// <summary>
	/// Slides the panel to y −30 over 0.5 s and schedules the hide 3 s later, so each popup stays
	/// up about 3 s after it is shown.
	/// </summary>
	private void ShowNotification()
	{
		animationProgress = true;
		RectTransform panelRect = achievementNotifictn.GetComponent<RectTransform>();
		AudioAssistant.Shot("AchievementUnlocked");
		LeanTween.moveY(panelRect, -30f, 0.5f).setEase(LeanTweenType.easeInOutSine);
		Invoke("HideNotification", 3f);
	}

	/// <summary>
	/// Slides the panel up to y 180, and Complete runs when the tween ends.
	/// </summary>
	private void HideNotification()
	{
		RectTransform panelRect = achievementNotifictn.GetComponent<RectTransform>();
		LeanTween.moveY(panelRect, 180f, 0.5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(Complete);
	}

	/// <summary>
	/// Dequeues and destroys the shown popup, clears the animation flag and starts the next one, so
	/// queued popups play back to back until the queue is empty.
	/// </summary>
	private void Complete()
	{
		notifications[0].transform.parent = null;
		notifications.RemoveAt(0);
		UnityEngine.Object.Destroy(shownNotification);
		animationProgress = false;
		CheckNotification();
	}

	/// <summary>
	/// Returns the text of a TextAsset loaded from Resources by name.
	/// </summary>
	private string GetDetailsFromFile(string fileName)
	{
		TextAsset textAsset = Resources.Load(fileName) as TextAsset;
		return textAsset.text;
	}
}
