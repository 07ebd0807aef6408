/*
 * Tracks which booster the player has selected, decides which of four powerup buttons are shown
 * and with which sprite set, and hands out level rewards. Its data comes from dictionaries parsed
 * by JsonManager. Milestone entries keyed "Milestone1", "Milestone2" and so on pair a level number
 * with a powerup name. Reward entries keyed "Reward1" and so on pair a level number with a
 * Rewarded flag and a list of powerups. Balances change through StoreManager, reward details reach
 * the popup through PopupsManager's static arrays, and other scripts reach this component through
 * the static instance set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class BoosterManager : MonoBehaviour {

	public enum CurrentBooster {
		None,
		Cut,
		ColorChanger,
		ColorFlip,
		FreeBomb,
		FreeSwitch,
		Shake,
		MagicFinger
	};

    
    public List<Button> powerupButtons = new List<Button> ();
	public List<Image> powerupButton = new List<Image> ();

	/// <summary>
	/// Visibility flags for the four field powerup buttons, indexed 0 cut, 1 colorFlip, 2 shake, 3
	/// freeBomb; the same index selects the entry in powerupButton and in both sprite arrays.
	/// </summary>
	[HideInInspector] public bool[] showPowerUps = new bool[4];

	public static BoosterManager instance;

	/// <summary>
	/// Map1 sprites are used while the current level is 50 or below and Map2 above that; each array
	/// needs at least four entries.
	/// </summary>
	public Sprite[] powerUpUnLockedMap1;
	public Sprite[] powerUpUnLockedMap2;
	public CanvasGroup fieldCanvasGroup;

	public IDictionary _powerupUnlocked;
	public IDictionary rewardsForLevel;
	/// <summary>
	/// Cleared to empty strings in Awake and again at the start of every RewardBooster call.
	/// </summary>
	public string[] rewards;
	public int[] rewardCount;

	public static bool canEnable = true;
	public bool showPopup;
	public static int targetStarsCount;
    [HideInInspector]public bool fromFieldPowerButton;

    public Button pulsingPowerButton;
    [HideInInspector]public bool canPulse = true;
    public CurrentBooster currentBooster;


    void Awake() {
        instance = this;
        for(int i = 0; i < rewards.Length; i++) {
            rewards[i] = string.Empty;
        }
	}

    public void SetCurrentBooster(CurrentBooster _cb) {
        currentBooster = _cb;
    }

    public bool IsCurrentBooster(CurrentBooster _cb) {

        if (currentBooster == _cb)
            return true;

        return false;
    }

    /// <summary>
    /// Clearing the selection also turns off the static canEnable flag, which is shared across all
    /// instances.
    /// </summary>
    public void ResetCurrentBooster() {
        canEnable = false;
        currentBooster = CurrentBooster.None;
    }

    /// <summary>
    /// After a 60 second wait, the pulse animation plays only if the cut, colorFlip, shake and
    /// freeBomb balances are all zero at that moment; otherwise canPulse stays false.
    /// </summary>
    IEnumerator DelayToPulsePower() {
        yield return new WaitForSeconds(60);
        if (StoreManager.instance.GetBalance("cut") == 0 && StoreManager.instance.GetBalance("colorFlip") == 0 &&
            StoreManager.instance.GetBalance("shake") == 0 && StoreManager.instance.GetBalance("freeBomb") == 0) {
            canPulse = true;
            pulsingPowerButton.GetComponent<Animation>().Play();
        }
    }

    public void SetPowerPulse() {
        fromFieldPowerButton = true;
        // The coroutine is stopped and started by name because Unity's string StopCoroutine only
        // stops coroutines started by name; restarting resets the 60 second wait.
        StopCoroutine("DelayToPulsePower");
        canPulse = false;
        StartCoroutine("DelayToPulsePower");
    }

    /// <summary>
    /// Passing false stops the field canvas group from receiving pointer input, and passing true
    /// restores it.
    /// </summary>
    public void DisableTouchOnField(bool val){
		fieldCanvasGroup.blocksRaycasts = val;
	}

	/// <summary>
	/// Rebuilds the four button flags from scratch, so a powerup whose milestone is no longer met
	/// ends up hidden.
	/// </summary>
	public void SetPowerupButtons(){
        for (int i = 0; i < showPowerUps.Length; i++) {
            showPowerUps[i] = false;
        }

        _powerupUnlocked = JsonManager.instance.powerupUnlockDict;

        // Assumes the keys run Milestone1 through MilestoneN, where N is the entry count.
        for (int i = 0; i < _powerupUnlocked.Count; i++) {
            IDictionary power = (IDictionary)_powerupUnlocked["Milestone" + (i + 1)];
            int lvlNumber = System.Convert.ToInt32(power["LevelNumber"]);
            string powerName = power["PowerupName"].ToString();


            if (LevelProfile.main.level > 50) {

                // A milestone counts as reached when the stored level data for its level number is
                // above zero.
                if (DataManager.instance.ReturnInt(DataManager.TypeOfData.LevelData, lvlNumber) > 0) {
                    // Matching is by substring, so one milestone name that contains several keys
                    // lights several buttons.
                    if (powerName.Contains("cut")) {
                        showPowerUps[0] = true;
                        powerupButton[0].sprite = powerUpUnLockedMap2[0];
                    }
                    if (powerName.Contains("colorFlip")) {
                        showPowerUps[1] = true;
                        powerupButton[1].sprite = powerUpUnLockedMap2[1];
                    }

                    if (powerName.Contains("shake")) {
                        showPowerUps[2] = true;
                        powerupButton[2].sprite = powerUpUnLockedMap2[2];
                    }
                    if (powerName.Contains("freeBomb")) {
                        showPowerUps[3] = true;
                        powerupButton[3].sprite = powerUpUnLockedMap2[3];
                    }
                }
            } else {
                if (DataManager.instance.ReturnInt(DataManager.TypeOfData.LevelData, lvlNumber) > 0) {
                    if (powerName.Contains("cut")) {
                        showPowerUps[0] = true;
                        powerupButton[0].sprite = powerUpUnLockedMap1[0];
                    }
                    if (powerName.Contains("colorFlip")) {
                        showPowerUps[1] = true;
                        powerupButton[1].sprite = powerUpUnLockedMap1[1];
                    }

                    if (powerName.Contains("shake")) {
                        showPowerUps[2] = true;
                        powerupButton[2].sprite = powerUpUnLockedMap1[2];
                    }
                    if (powerName.Contains("freeBomb")) {
                        showPowerUps[3] = true;
                        powerupButton[3].sprite = powerUpUnLockedMap1[3];
                    }
                }
            }
        }
    }


	public void SaveData(){
		DataManager.instance.SaveData(DataManager.TypeOfData.GameData);
	}



	/// <summary>
	/// Grants the powerups of the first unclaimed reward entry whose level equals the given level.
	/// It fills at most two popup slots and persists game data afterwards.
	/// </summary>
	public void RewardBooster(int level) {
        int rewardCounter = 0;

        for (int i = 0; i < rewards.Length; i++) {  
			rewards [i] = string.Empty;
		}

		// The popup shows two slots, so both are blanked first; with no matching reward they stay
		// empty.
		for (int i = 0; i < 2; i++) {
			PopupsManager.rewardNames [i] = string.Empty;
			PopupsManager.rewardQty [i] = 0;
		}

		for (int i = 0; i < JsonManager.instance.rewardsDict.Count; i++) {

			IDictionary rewardlevel = (IDictionary)JsonManager.instance.rewardsDict ["Reward" + (i + 1)];
			int rewardlevelNumber = Convert.ToInt32 (rewardlevel ["LevelNumber"]);
			bool rewarded = Convert.ToBoolean (rewardlevel ["Rewarded"]);

			if (level == rewardlevelNumber && !rewarded) {
				// The flag is written into the dictionary shared with JsonManager.rewardsDict, so
				// later IsRewarded and GetBuildingPartsCount calls see the claim.
				rewardlevel ["Rewarded"] = true;
				PopupsManager.levelNumber = i + 1;

				IList powerupRewardDetails = (IList)rewardlevel ["PowerUps"];
				foreach (IDictionary powerupReward in powerupRewardDetails) {
					string rewardpowerupName = (string)powerupReward ["PowerupName"];
					int quantity = Convert.ToInt32 (powerupReward ["Quantity"]);
                    // With three powerups in one reward, the first two fill the popup slots, but
                    // all three are credited to the store below.
                    if (rewardCounter < 2) {
                        PopupsManager.rewardNames[rewardCounter] = rewardpowerupName;
                        PopupsManager.rewardQty[rewardCounter] = quantity;
                        rewardCounter++;
                    }
                    
					StoreManager.instance.IncresePowerupCount (rewardpowerupName, quantity);
					ItemCount.RefreshAll ();
				}
                SessionAssistant.main.ShowBuildingUnlockedPage();
                // Only one reward entry is processed per call, even if several share the level.
                break;
			} 
		}
		// Runs on every call, including when no reward matched.
		SaveData ();
	}

	/// <summary>
	/// Linear scan of the milestones; true as soon as any milestone's level number equals the given
	/// level.
	/// </summary>
	public bool IsBoosterUnlockLevel(int level){
		_powerupUnlocked = JsonManager.instance.powerupUnlockDict;

		for (int i = 0; i < _powerupUnlocked.Count; i++) {
			IDictionary power = (IDictionary)_powerupUnlocked ["Milestone" + (i + 1)];
			int lvlNumber = Convert.ToInt32 (power ["LevelNumber"]);
            
			if (level == lvlNumber) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the powerup name of the first milestone at this level, or null when no milestone
	/// matches.
	/// </summary>
	public string GetUnlockedBoosterName(int level){
		_powerupUnlocked = JsonManager.instance.powerupUnlockDict;

		for (int i = 0; i < _powerupUnlocked.Count; i++) {
			IDictionary power = (IDictionary)_powerupUnlocked ["Milestone" + (i + 1)];
			int lvlNumber = Convert.ToInt32 (power ["LevelNumber"]);
			string powerName = power ["PowerupName"].ToString();
            
			if (level == lvlNumber) {
				return powerName;
			}
		}
		return null;
	}

	public void UnlockPowerupInStore(string powerupName){
		// Adds a fixed quantity of two to the named powerup's balance.
		StoreManager.instance.IncresePowerupCount (powerupName, 2);
	}

	/// <summary>
	/// True only when some reward entry for this level has its Rewarded flag set.
	/// </summary>
	public bool IsRewarded(int level){
		rewardsForLevel = JsonManager.instance.rewardsDict;
		for (int i = 0; i < rewardsForLevel.Count; i++) {
			IDictionary rewardLevel = (IDictionary)rewardsForLevel ["Reward" + (i + 1)];
			bool rewarded = Convert.ToBoolean (rewardLevel ["Rewarded"]);
			int lvlNumber = Convert.ToInt32 (rewardLevel ["LevelNumber"]);
			if (lvlNumber == level && rewarded) {
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Counts claimed reward entries; for example, Reward1 and Reward3 claimed with Reward2
    /// unclaimed gives 2.
    /// </summary>
    public int GetBuildingPartsCount() {
        int count = 0;
        rewardsForLevel = JsonManager.instance.rewardsDict;
        for (int i = 0; i < rewardsForLevel.Count; i++) {
            IDictionary rewardLevel = (IDictionary)rewardsForLevel["Reward" + (i + 1)];
            bool rewarded = Convert.ToBoolean(rewardLevel["Rewarded"]);
            if (rewarded) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Sets showPopup after half a second; nothing in this class sets it back to false.
    /// </summary>
    IEnumerator ShowRewardPopup() {
		yield return new WaitForSeconds (0.5f);
		showPopup = true;
	}

	public void ShowRPopup(){
		StartCoroutine (ShowRewardPopup ());
	}

	/// <summary>
	/// powerupIndex is the 1-based milestone number, used directly in the "Milestone" key.
	/// </summary>
	public bool IsPowerupUnlocked(int powerupIndex /* u have to give me the milestone, and i will return locking status*/){
		_powerupUnlocked = JsonManager.instance.powerupUnlockDict;

		IDictionary milestone = (IDictionary)_powerupUnlocked ["Milestone" + powerupIndex];
		int lvlNumber = Convert.ToInt32 (milestone ["LevelNumber"]);

        
		// Milestones at level 0 or 1 are reported unlocked without consulting saved data.
		if (lvlNumber < 2) {
			return true;
		}

		// Otherwise the result is the inverse of the stored level flag for the milestone's level.
		if (DataManager.instance.ReturnBool (DataManager.TypeOfCategory.LevelData, lvlNumber)) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Returns the level number of the given 1-based milestone; an index with no entry makes the
	/// lookup fail.
	/// </summary>
	public int GetLevelForPowerup(int powerupIndex){
		_powerupUnlocked = JsonManager.instance.powerupUnlockDict;
		IDictionary milestone = (IDictionary)_powerupUnlocked ["Milestone" + powerupIndex];
		int lvlNumber = Convert.ToInt32 (milestone ["LevelNumber"]);
		return lvlNumber;
	}

    public void FetchData(int level) {
        bool isPassed = false;

        _powerupUnlocked = JsonManager.instance.powerupUnlockDict;
        for (int i = 0; i < _powerupUnlocked.Count; i++) {
            IDictionary power = (IDictionary)_powerupUnlocked["Milestone" + (i + 1)];
            int lvlNumber = System.Convert.ToInt32(power["LevelNumber"]);
            if (level > lvlNumber) {
                isPassed = true;
            } else {
                isPassed = false;
            }
            string powerName = power["PowerupName"].ToString();
        }
    }
}
