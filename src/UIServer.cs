/*
 * Keeps one scene-wide instance that switches named panels on and off as pages and opens or closes
 * the game's popups. On Start every child CPanel is indexed by name, each configured Page becomes
 * a set of panel names, all panels are hidden and the default page is shown. ShowPage turns on the
 * panels its page lists and turns off the rest, but leaves alone any panel the page lists with a
 * leading '?'. Many popup methods also switch the touch controller, touchState or
 * BoosterManager.canEnable, so their show and hide calls work in pairs. Escape opens the exit
 * popup and pauses time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIServer : MonoBehaviour
{
    #region Singleton Comment
    /// <summary>
    /// Set in Awake, so other scripts can reach it from their Start on; a second instance would
    /// overwrite it.
    /// </summary>
    public static UIServer main;

    #endregion

    #region Variables Declaration

    public string defaultPage;

    private Dictionary<string, CPanel> dPanels = new Dictionary<string, CPanel>();

    [System.Serializable]
    public struct Page{
        public string name;
        public string[] panels;
    }

    /// <summary>
    /// Maps a page name to a set of panel names; only the keys matter, and the bool is always true.
    /// A '?' before a name marks a panel that the page leaves untouched.
    /// </summary>
    private Dictionary<string, Dictionary<string, bool>> dPages = new Dictionary<string, Dictionary<string, bool>>();

    /// <summary>
    /// currentPage and previousPage form a one-step history: each page switch overwrites
    /// previousPage, so ShowPreviousPage can only go back one page.
    /// </summary>
    private string currentPage;

    private string previousPage;

    /// <summary>
    /// DisplayLosePopup copies this into the lose popup's text.
    /// </summary>
    public string failMessage;

    #endregion

    #region UI Elements 

    public Page[] pages;

    public Text powerupTutorialText;

    public GameObject rewardPopup;

    public GameObject powerUpTutorial;

    public GameObject okButton;

    public GameObject nextBasicButton;

    public GameObject nextNotEnoughStars;

    public GameObject LargePopup;

    public GameObject levelDescription;

    public GameObject powerupUnlocked;

    public GameObject buildingUnlocked;

    public GameObject notEnoughStars;

    public GameObject LosePopup;

    public GameObject RevivePopup;

    public GameObject moreGoldPopup;

    public GameObject pausePopup;

    public GameObject noLifePopup;

    public GameObject LevelList1Ok;

    public GameObject failLevelOkButtonTheme1;

    public GameObject failLevelOkButtonTheme2;

    public GameObject pausePanelOkButtonTheme1;

    public GameObject pausePanelOkButtonTheme2;

    public GameObject mailBoxPanel;

    public GameObject LogginFirstForMailBoxPanel;

    public GameObject smallPopup;

    public GameObject rateTheAppPopup;

    public GameObject infoPopup;

    public GameObject CompletetAllLevelPopUp;

    public GameObject giveMeStars;

    public GameObject retryBasic;

    public GameObject retryNoBuilding;

    public GameObject quitMessage;

    public GameObject notEnoughStarsLevelMenu;

    public GameObject losePopupQuitText;

    public GameObject losePopupSpecial;

    public GameObject loadingBG;

    public GameObject exitApp;

    public Text winBestScoreText;

    public Text smallPopupText;

    public Text losePopupFailText;

    public Text AdnroidExitText;

    public GameObject arrow1;

    public GameObject arrow2;

    public GameObject arrow3;

    public GameObject arrow4;

    public bool isExitPopUp = false;

    private int androidBackBtnclickCount;
    #endregion

    /// <summary>
    /// Guards ShowPreviousPage. It is set once the delayed return is scheduled and cleared by
    /// ShowPage, so a second back press during the half-second delay does not schedule another
    /// return.
    /// </summary>
    bool isClicked;
    #region Unit Methods

    /// <summary>
    /// Hiding every panel first matters for panels that a page marks with '?', because ShowPage
    /// leaves those in whatever state they already have.
    /// </summary>
    void Start ()
    {
        ArraysConvertation ();
        foreach (string s in dPanels.Keys)
        {
            dPanels[s].gameObject.SetActive (false);
        }

        ShowPage (defaultPage);
    }

    void Awake ()
    {
        main = this;
    }

    /// <summary>
    /// Both dictionaries are filled with Add, so a duplicate panel name, a duplicate page name or a
    /// panel listed twice in one page throws and stops the rest of Start. The true argument makes
    /// inactive children count too.
    /// </summary>
    void ArraysConvertation ()
    {
        CPanel[] panels = GetComponentsInChildren<CPanel> (true);
        foreach (CPanel p in panels)
        {
            dPanels.Add (p.name, p);
        }

        foreach (Page p in pages)
        {
            Dictionary<string, bool> d = new Dictionary<string, bool> ();
            for (int i = 0; i < p.panels.Length; i++)
            {
                d.Add (p.panels [i], true);
            }

            dPages.Add (p.name, d);
        }
    }

    
    #endregion

    #region UI specific methods 

    public void Reset ()
    {
        okButton.SetActive (false);
        nextBasicButton.SetActive (false);
    }

    public void SetTutorialText (string s)
    {
        powerupTutorialText.text = s;
    }

    /// <summary>
    /// Switches panels for the Store page the same way ShowPage does, but with no same-page check
    /// and no isClicked reset. Calling it while already on Store sets previousPage to Store as
    /// well.
    /// </summary>
    public void ShowLifeStore ()
    {
        string p = "Store";
        previousPage = currentPage;
        currentPage = p;
        
        foreach (string s in dPanels.Keys)
        {
            if(dPages[p].ContainsKey("?"+s))
                continue;

            dPanels [s].SetActive (dPages [p].ContainsKey (s));
        }
    }

    void Update ()
    {
        // Unity reports the Android back button as Escape, so the back button also opens the exit
        // popup.
        if (Input.GetKeyUp (KeyCode.Escape))
        {
            ExitGamePopUp ();
        }
    }

    /// <summary>
    /// Time is frozen before the exit popup shows; HideExitPopup restores it or quits.
    /// </summary>
    public void ExitGamePopUp ()
    {
        androidBackBtnclickCount++;
        SetPause (true);
        DisplayExitPopup ();
    }

    public void ShowPage (string p)
    {
        // Selecting the current page again does nothing, and isClicked and previousPage stay
        // unchanged.
        if(currentPage==p)
            return;
        
        previousPage = currentPage;
        currentPage = p;
        isClicked = false;
        
        foreach (string s in dPanels.Keys)
        {
            // A page that lists '?name' neither shows nor hides that panel. Example: page panels
            // {A, ?B} turn A on, turn off every other panel except B, and leave B as it was.
            if(dPages[p].ContainsKey("?"+s))
                continue;

            // dPages[p] throws KeyNotFoundException when p is not a configured page name, and by
            // then currentPage has already changed.
            dPanels [s].SetActive (dPages [p].ContainsKey (s));
        }
    }

    /// <summary>
    /// DectivatePage and ActivatePage look p up as a panel name and act only when the current page
    /// has that same name, so the page must share its name with a panel for either to have any
    /// effect.
    /// </summary>
    public void DectivatePage (string p)
    {
        if (currentPage == p)
        {
            dPanels [p].SetActive (false);
        }
    }

    public void ActivatePage (string p)
    {
        if (currentPage == p)
        {
            dPanels [p].SetActive (true);
        }
    }

    public void EnableRewardPopup ()
    {
        rewardPopup.SetActive (true);
    }

    public void DisableRewardPopup ()
    {
        rewardPopup.SetActive (false);
    }

    /// <summary>
    /// Unknown names are ignored. Opening a known popup also turns the controller off and blocks
    /// boosters through canEnable, and DisablePopUp's Delay restores both half a second after the
    /// popup closes.
    /// </summary>
    public void EnablePopUp (string p)
    {
        if (dPanels.ContainsKey(p)) {
            dPanels [p].SetActive (true);
            StartCoroutine (ControlAssistant.main.TurnController (false, 0));
            BoosterManager.canEnable = false;
        }
    }

    public void DisablePopUp (string p)
    {
        if (dPanels.ContainsKey(p)) {
            dPanels [p].SetActive (false);
            StartCoroutine (Delay ());
        }
    }

    public void DisplayExitPopup ()
    {
        exitApp.SetActive (true);
    }

    /// <summary>
    /// Quit is requested first, and time goes back to normal speed either way.
    /// </summary>
    public void HideExitPopup (bool quit = false)
    {
        if (quit) {
            Application.Quit ();
        }
        SetPause (false);
    }

    #endregion

    #region Booster Tutorials

    /// <summary>
    /// touchState stays Disabled while the tutorial shows; HidePowerUpTutorial sets it back to
    /// Enabled.
    /// </summary>
    public void enablePowerUpTutorial ()
    {
        ControlAssistant.main.touchState = ControlAssistant.TouchState.Disabled;
        powerUpTutorial.SetActive (true);
    }

    public void HidePowerUpTutorial ()
    {
        ControlAssistant.main.touchState = ControlAssistant.TouchState.Enabled;
        powerUpTutorial.SetActive (false);
    }

    /// <summary>
    /// type picks one arrow to show and hides the others: 1 and 2 show arrow1, 3 shows arrow2, 4
    /// shows arrow3 and 5 shows arrow4. Any other value changes nothing.
    /// </summary>
    public void SetTutorialArrow (int type)
    {
        switch (type) {
        case 1:
            //Magic Finger
            arrow1.SetActive (true);
            arrow2.SetActive (false);
            arrow3.SetActive (false);
            arrow4.SetActive (false);
            break;
        case 2:
            //Cut
            arrow1.SetActive (true);
            arrow2.SetActive (false);
            arrow3.SetActive (false);
            arrow4.SetActive (false);
            break;
        case 3:
            //Shake
            arrow1.SetActive (false);
            arrow2.SetActive (true);
            arrow3.SetActive (false);
            arrow4.SetActive (false);
            break;
        case 4:
            //Shuffle
            arrow1.SetActive (false);
            arrow2.SetActive (false);
            arrow3.SetActive (true);
            arrow4.SetActive (false);
            break;
        case 5:
            //Blast
            arrow1.SetActive (false);
            arrow2.SetActive (false);
            arrow3.SetActive (false);
            arrow4.SetActive (true);
            break;
        }
    }

    #endregion

    #region Rate The App 

    public void DisplayRateTheApp ()
    {
        rateTheAppPopup.SetActive (true);
    }

    public void HideRateTheAppPopup ()
    {
        // SendMessage passes the hide to a Hide method on the popup object, and Unity logs an
        // error if no component there has one.
        rateTheAppPopup.SendMessage ("Hide");
    }

    public void NeverAskToRateApp ()
    {
        rateTheAppPopup.SetActive (false);
        // The RateTheApp preference set to 1 records the player's choice not to be asked again.
        PlayerPrefs.SetInt ("RateTheApp", 1);
    }


    #endregion

    #region Small Popups 

    /// <summary>
    /// targetLevel, item and qty are read only by the powerupLocked, purchase and DiamondsAdded
    /// messages. Example: purchase with item "cut" and qty 3 shows "cutX 3 added". An unknown
    /// eventName leaves the text empty but still disables the controller and shows the popup.
    /// </summary>
    public void DisplaySmallPopup (string eventName, int targetLevel = 0, string item = "", int qty = 0)
    {
        StartCoroutine (ControlAssistant.main.TurnController (false, 0));

        smallPopupText.text = string.Empty;
        switch (eventName) {
        case "wrongCandy":
            smallPopupText.text = "Cannot be used on bombs!";
            break;

        case "noInternet":
            smallPopupText.text = "No Internet Connection!";
            break;

        case "notEnoughDiamonds":
            smallPopupText.text = "Not enough coins! It can be purchased in store.";
            break;

        case "removed":
            smallPopupText.text = "Already Removed!";
            break;

        case "Info":
            smallPopupText.text = "Goodber Drop makes match three concept more interesting than ever!";
            break;


        case "NoMorePowerups":
            smallPopupText.text = "No more powerups!";
            break;
        case "UNALeaderboard":
            smallPopupText.text = "User Not Authenticated ..!";
            break;
        case "powerupLocked":
            smallPopupText.text = "Complete level " + targetLevel + " to unlock!";
            break;
        case "purchase":
            smallPopupText.text = item + "X " + qty + " added";
            break;
        case "LifeNotEmpty":
            smallPopupText.text = "Cannot buy while there are still lives left.";
            break;
        case "LifeFull":
            smallPopupText.text = "Life already full!";
            break;
        case "NoAds":
            smallPopupText.text = "No ads available right now.";
            break;
        case "AlreadyLoggedIN":
            smallPopupText.text = "You have already loggedin.";
            break;
        case "LevelEnd":
            smallPopupText.text = "Congratulations! New levels coming soon!!!";
            break;
        case "DiamondsAdded":
            smallPopupText.text = "You got " + qty + " Diamonds";
            break;
        }
		smallPopup.SetActive (true);
    }

    public void HideSmallPopup ()
    {
        // Mirrors DisplaySmallPopup by turning the controller back on.
        StartCoroutine (ControlAssistant.main.TurnController (true, 0f));
        smallPopup.SetActive (false);
	}

    public void HideInfoPopup ()
    {
        infoPopup.SendMessage ("HideYourself");
    }

    #endregion

    #region Intructions 

    //MailBox Panel 
    public void EnableMailBoxPanel ()
    {
        // Without a Facebook login the mailbox page is not opened. The login prompt is shown
        // instead, and FacebookManager's current action type is set to mailBox.
        if (Facebook.Unity.FB.IsLoggedIn) {
            loadingBG.SetActive (false);
            ShowPage ("MailBoxPanel");
        } else {
            DisplayLoginToFB ();
            FacebookManager.instance.currentType = SocialManager.ActionType.mailBox;
        }
    }

    public void DisplayLoginToFB ()
    {
        LogginFirstForMailBoxPanel.SetActive (true);
    }

    public void DisableMailBoxPanel ()
    {
        ShowPreviousPage ();
    }

    public void ShowInfoPopup ()
    {
        infoPopup.SetActive (true);
    }

    #endregion

    #region Large Popup , Level Descriptin , Powerup/Building Unlocked

    /// <summary>
    /// win shows the next button unless the level is 100, so level 100 gets only OK and retry.
    /// LevelList1 shows next, retry and its own OK button in place of the regular one. Unknown
    /// names do nothing.
    /// </summary>
    public void DisplayLargePopup (string eventName)
    {
        switch (eventName) {
        case "WinPowerupUnlocked":
            LargePopup.SetActive (true);
            break;
        case "win":
            LargePopup.SetActive (true);
            okButton.SetActive (true);
            LevelList1Ok.SetActive (false);
            if (LevelProfile.main.level != 100) {
                nextBasicButton.SetActive (true);
            }
            retryBasic.SetActive (true);
            break;
        case "LevelList1":
            LargePopup.SetActive (true);
            okButton.SetActive (false);
            nextBasicButton.SetActive (true);
            retryBasic.SetActive (true);
            LevelList1Ok.SetActive (true);
            break;
        }
    }

    public void DisplayGiveStarsPopup ()
    {
        giveMeStars.SetActive (true);
    }

    public void HideGiveStarsPopup ()
    {
        giveMeStars.SetActive (false);
    }

    public void DisplayPowerupUnlocked ()
    {
        powerupUnlocked.SetActive (true);
        ControlAssistant.main.touchState = ControlAssistant.TouchState.Enabled;
        LargePopup.SetActive (false);
    }

    public void DisplayLevelDescription ()
    {
        levelDescription.SetActive (true);
    }

    public void DisplayBuildingUnlocked ()
    {
        buildingUnlocked.SetActive (true);
    }

    public void JustHideLargePopup ()
    {
        ControlAssistant.main.touchState = ControlAssistant.TouchState.Enabled;
        LargePopup.SetActive (false);
    }

    /// <summary>
    /// Unlike JustHideLargePopup, this also returns to the LevelList page.
    /// </summary>
    public void HideLargePopup ()
    {
        ControlAssistant.main.touchState = ControlAssistant.TouchState.Enabled;
        LargePopup.SetActive (false);
        ShowPage ("LevelList");
    }

    public void HideBuildingUnlocked ()
    {
        buildingUnlocked.SendMessage ("Hide");
    }

    public void HidePowerupUnlocked ()
    {
        powerupUnlocked.SetActive (false);
    }

    #endregion

    #region Not Enough Stars At Pay Click (Assest Levelmenu)

    public void DisplayNotEnoughStarsPopup ()
    {
        ControlAssistant.main.touchState = ControlAssistant.TouchState.Enabled;
        notEnoughStars.SetActive (true);
        LargePopup.SetActive (false);
    }

    public void DisplayNotEnoughStarsLevelMenu ()
    {
        notEnoughStarsLevelMenu.SetActive (true);
    }

    #endregion

    #region Field Popups

    public void DisplayLosePopup ()
    {
        ControlAssistant.main.touchState = ControlAssistant.TouchState.Enabled;

        // Both ranges set the fail text and show the popup. Up to 50 the OK buttons are theme 1,
        // 51 and above theme 2.
        if (LevelProfile.main.level < 51) {
            losePopupFailText.text = failMessage;
            LosePopup.SetActive (true);
            failLevelOkButtonTheme1.SetActive (true);
            failLevelOkButtonTheme2.SetActive (false);
        }
        if (LevelProfile.main.level > 50) {
            losePopupFailText.text = failMessage;
            LosePopup.SetActive (true);
            failLevelOkButtonTheme1.SetActive (false);
            failLevelOkButtonTheme2.SetActive (true);
        }
    }

    public void DisplayMoreGoldPopup ()
    {
        // isPlayerFromRevive is set each time the gold popup opens, and HideMoreGoldPopup does not
        // clear it.
        SessionAssistant.main.isPlayerFromRevive = true;

        moreGoldPopup.SetActive (true);
    }

    public void HideMoreGoldPopup ()
    {
        moreGoldPopup.SetActive (false);
    }
    //Revive
    public void DisplayRevivePopup ()
    {
        RevivePopup.SetActive (true);
    }

    public void HideRevivePopup ()
    {
        RevivePopup.SetActive (false);
    }

    public void DisplayLosePopupSpecial ()
    {
        losePopupSpecial.SetActive (true);
    }

    public void HideLosePopupSpecial ()
    {
        losePopupSpecial.SetActive (false);
    }

    /// <summary>
    /// The steps run in order: the camera routine starts, the field is removed, every panel is
    /// hidden, and then LevelList is shown, which turns its own panels back on after HideAll.
    /// </summary>
    public void HideLosePopup ()
    {
        // Reset Camera 
        StartCoroutine (FieldCamera.main.HideFieldRoutine ());
        // Remove field 
        FieldAssistant.main.RemoveField ();

        if (quitMessage.activeInHierarchy) {
            quitMessage.SetActive (false);
        }

        main.HideAll ();
        ShowPage ("LevelList");
        LosePopup.SetActive (false);
    }

    /// <summary>
    /// The OK button is chosen by level as in the lose popup: theme 1 up to level 50 and theme 2
    /// above it. isPaused is cleared by HidePausePopup, not by HidePausePopup_1.
    /// </summary>
    public void DisplayPausePopup ()
    {
        if (LevelProfile.main.level <= 50) {
            SessionAssistant.main.isPaused = true;
            pausePanelOkButtonTheme1.SetActive (true);
            pausePanelOkButtonTheme2.SetActive (false);
            pausePopup.SetActive (true);
        } else if (LevelProfile.main.level > 50) {
            SessionAssistant.main.isPaused = true;
            pausePanelOkButtonTheme1.SetActive (false);
            pausePanelOkButtonTheme2.SetActive (true);
            pausePopup.SetActive (true);
        }
    }

    public void HidePausePopup_1 ()
    {
        pausePopup.SetActive (false);
    }

    public void JustHideLosePopup ()
    {
        LosePopup.SetActive (false);
    }

    /// <summary>
    /// This only unpauses and restores the controller; the popup object itself is closed
    /// separately, for example by HidePausePopup_1.
    /// </summary>
    public void HidePausePopup ()
    {
        SessionAssistant.main.isPaused = false;
        StartCoroutine (ControlAssistant.main.TurnController (true, 0));
    }

    #endregion

    #region NoLifePopup

    public void DisplayNoLifePopup ()
    {
        noLifePopup.SetActive (true);
    }

    public void HideNoLifePopup ()
    {
        noLifePopup.SetActive (false);
    }

    #endregion

    #region Delay Of 0.5 Seconds

    /// <summary>
    /// canEnable and the controller come back half a second after a popup closes. Until then
    /// BoosterCut and BoosterFinger ignore taps, because they check canEnable.
    /// </summary>
    IEnumerator Delay ()
    {
        yield return new WaitForSeconds (0.5f);
        BoosterManager.canEnable = true;
        StartCoroutine (ControlAssistant.main.TurnController (true, 0));
    }

    #endregion

    #region Other Private Methods

    public void HideAll ()
    {
        foreach (string s in dPanels.Keys)
            dPanels [s].SetActive (false);
    }

    /// <summary>
    /// The first call schedules a return to previousPage after half a second. Further calls made
    /// before ShowPage clears isClicked only turn the controller back on after 0.2 s.
    /// </summary>
    public void ShowPreviousPage ()
    {
        if (isClicked == false) {
            StartCoroutine (DelayToPreviousPage ());
            isClicked = true;
        } else {
            StartCoroutine (ControlAssistant.main.TurnController (true, 0.2f));

        }

    }


    IEnumerator DelayToPreviousPage ()
    {
        yield return new WaitForSeconds (0.5f);

        ShowPage (previousPage);

    }


    #endregion

    #region SetPause

    /// <summary>
    /// A timeScale of 0 also freezes WaitForSeconds coroutines, such as the booster and popup
    /// delays, and a timeScale of 1 lets them run again.
    /// </summary>
    public void SetPause (bool p)
    {
        Time.timeScale = p ? 0 : 1;
    }

    #endregion

    #region ShowNextMap 

    public void ShowNextMap ()
    {
        // The LevelData flag at 50 chooses between the all-levels-complete panel, which slides in
        // with its PanelRightToCenter animation, and the LevelList1 page.
        if (DataManager.instance.ReturnBool (DataManager.TypeOfCategory.LevelData, 50)) {
            Animation LevelComtinuePanelAnimation = CompletetAllLevelPopUp.GetComponent<Animation> ();
            CompletetAllLevelPopUp.SetActive (true);
            LevelComtinuePanelAnimation.Play ("PanelRightToCenter");
        } else {
            ShowPage ("LevelList1");
        }
    }

    #endregion
}
