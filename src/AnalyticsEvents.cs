/*
 * Keeps one scene-wide instance and a short lock that every public event method checks first,
 * returning at once while it is set. The restart, home, main-menu, level-fail and level-success
 * methods set the lock by starting a 0.2-second coroutine, so a second call in that window is
 * dropped. The other methods check the lock but never set it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsEvents : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null until this component wakes, and it points to the last one to
    /// wake if several exist.
    /// </summary>
    public static AnalyticsEvents instance;

    bool isButtonPressed = false;
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Holds the lock for 0.2 seconds of scaled time, so while Time.timeScale is 0 the wait does
    /// not end and the lock stays set.
    /// </summary>
    IEnumerator MakeClikable() {
		isButtonPressed = true;
		yield return new WaitForSeconds (0.2f);
		isButtonPressed = false;
    }

	public void FBShare () {
		if (isButtonPressed) {
			return;
		}
	}

	public void RestartButtonAEvents(int index) {
		if (isButtonPressed) {
			return;
		}
		// No case takes a different path, so whatever the index is, the method ends by starting
		// the lock.
		switch (index) {
		case 1:
			break;
		case 2:
			break;
		case 3:
			break;
		}			
		StartCoroutine (MakeClikable ());
	}

	public void HomeButtonAEvents(int index) {
		if (isButtonPressed) {
			return;
		}
		switch (index) {
		case 1:
			break;
		case 2:
			break;
		case 3:
			break;
		}
		StartCoroutine (MakeClikable ());
	}

    public void PowerUpPurchasedAEvents(int index)
    {
        if (isButtonPressed)
        {
            return;
        }
		switch (index) {
		case 1:
			break;
		case 2:
			break;
		case 3:
			break;
        case 4:
            break;
		}
	}

	public void PowerUpUsedAEvents(int index) {
		if (isButtonPressed) {
			return;
		}
		switch (index) {
		case 1:
			break;
		case 2:
			break;
		case 3:
			break;
		case 4:
			break;
		}

	}

	public void IAPurchaseAEvents(int index) {
		if (isButtonPressed) {
			return;
		}
		switch (index) {
		case 1:
			break;
		case 2:
			break;
		case 3:
			break;
		case 4:
			break;
		case 5:
			break;
		}
	}

	public void MainMenuAEvents () {
		if (isButtonPressed) {
			return;
		}
		StartCoroutine (MakeClikable ());
	}

	public void LevelAEvents (int level) {
		if (isButtonPressed) {
			return;
		}
		string levelString = "Level - " + level;
	}

	public void LevelFailAEvents (int level) {
		if (isButtonPressed) {
			return;
		}
		string levelString = "Level - " + level;

		StartCoroutine (MakeClikable ());
	}

	public void LevelSuccessAEvents (int level) {
		if (isButtonPressed) {
			return;
		}
		string levelString = "Level - " + level;

		StartCoroutine (MakeClikable ());
	}

}
