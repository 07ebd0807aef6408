// The game's two scenes, built the way the editor's scene files would hold them: scene 0 the
// splash, scene 1 the main scene with every manager and screen the scripts expect, their public
// fields wired as a designer would, and each button wired to its handler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the game's two scenes as object trees when Engine loads index 0 or 1, and shares its
/// state with the host: GameHost.StartServer and Stop write ServerBaseUrl,
/// GameHost.RunUntilMainScene reads MainSceneBuilt and FramesSinceMain, and Commands.OpenPopups
/// reads Popups. Every field is static, so it outlives a scene and carries into the next
/// GameHost.Start in the same process. Each builder therefore resets the flags and collections it
/// fills before it builds again.
/// </summary>
public static class Scenes
{
    /// <summary>Set by the host before the main scene is built: FBLeaderBoardManager.serverBaseUrl.</summary>
    public static string ServerBaseUrl;

    /// <summary>True once scene 1 was built; FramesSinceMain counts the frames run after it.</summary>
    public static bool MainSceneBuilt;
    /// <summary>
    /// GameHost.RunUntilMainScene raises it after each frame once MainSceneBuilt is true, and
    /// reports the main scene up only when it reaches 3. Both builders set it back to 0.
    /// </summary>
    public static int FramesSinceMain;

    /// <summary>Popup roots of the main scene (for the host's listing of open popups).</summary>
    public static readonly List<GameObject> Popups = new List<GameObject>();

    /// <summary>Page name to its CPanel object.</summary>
    public static readonly Dictionary<string, GameObject> Pages = new Dictionary<string, GameObject>();

    /// <summary>Item index of the store's PurchasePowerups (1-9) to its price in coins.</summary>
    public static readonly int[] PowerupPrices = { 15, 25, 25, 30, 20, 25, 30, 5, 20 };

    /// <summary>
    /// GameHost.Start calls this on each launch before Engine.LoadScene(0); it only hands over the
    /// builders, which run when Engine loads their index.
    /// </summary>
    public static void Register()
    {
        // GameHost.Start loads index 0 itself; the host never loads index 1, it only runs frames
        // and waits for that scene's builder to set MainSceneBuilt.
        Engine.RegisterScene(0, BuildSplash);
        // BuildMain is the only place that sets MainSceneBuilt to true, and RunUntilMainScene
        // waits for exactly that.
        Engine.RegisterScene(1, BuildMain);
    }

    // =====================================================================================
    // Scene 0: the splash
    // =====================================================================================

    static void BuildSplash()
    {
        // These statics may still hold true and a frame count from an earlier main scene in this
        // process. Without clearing them here, RunUntilMainScene could see the old values and
        // return before the new main scene exists.
        MainSceneBuilt = false;
        FramesSinceMain = 0;
        Debug.Log("[host] scene 0: splash");

        // Root canvas of the splash; the image, the loading bar and its fill all sit under it.
        GameObject canvas = Obj("SplashCanvas");
        GameObject splash = Obj("Splash", canvas);
        // A placeholder sprite named after the object; nothing is drawn.
        splash.AddComponent<Image>().sprite = Sprite("Splash");
        // The splash script's fields are set by hand first, so the Fill call below only touches
        // what is still empty.
        splashScreen s = splash.AddComponent<splashScreen>();
        // Alpha grows by speed a second: 0.5 makes the fade about 2 s.
        s.speed = 0.5f;
        s.duration = 2f;
        // Created inactive, so the bar and its LoadingFill child stay off screen
        // (activeInHierarchy false) until something activates LoadingBar.
        s.LoadingBar = Obj("LoadingBar", canvas, false);
        s.slider = NewImage(s.LoadingBar, "LoadingFill");
        // A one-element array: only the splash image object is listed.
        s.splashscreenObjects = new GameObject[] { splash };
        // Fill keeps every reference and value set above, because it skips non-null fields. It
        // only gives placeholders or defaults to serialized fields left empty.
        Fill(s);

        // A root object beside the canvas, with no fields set and no Fill call.
        Obj("StartUp").AddComponent<StartUp>();
    }

    // =====================================================================================
    // Scene 1: the main scene
    // =====================================================================================

    // objects that several builders wire to each other
    static UIServer ui;
    /// <summary>
    /// Parent of every page, every popup and the LevelNavigation hub. It is set at the start of
    /// BuildUI, so Page, Popup and LevelButtonHub work only after that point.
    /// </summary>
    static GameObject canvasRoot;
    /// <summary>
    /// These manager references are set by BuildManagers and read by the UI builders when they wire
    /// buttons and fields, so BuildManagers has to run before BuildUI. Until the next BuildMain
    /// overwrites them, they still point at the previous scene's objects.
    /// </summary>
    static DataManager dataManager;
    static JsonManager jsonManager;
    static StoreManager storeManager;
    static IAP iap;
    static LifeManager lifeManager;
    static BoosterManager boosterManager;
    static AchievmentManager achievementManager;
    static TutorialManager tutorialManager;
    static SocialManager socialManager;
    static SocialButtonsEvents socialButtons;
    static FBLeaderBoardManager fbLeaderBoard;
    static LeaderboardManger leaderboardManager;
    static FpsOptimiser fpsOptimiser;
    /// <summary>
    /// Page adds names here in creation order, and BuildUI turns each one into a UIServer.Page, so
    /// this order becomes the order of ui.pages.
    /// </summary>
    static readonly List<string> pageNames = new List<string>();
    /// <summary>
    /// Only popups built with closesWithPage false land here. BuildUI adds each of them to every
    /// page's panel list with a "?" prefix.
    /// </summary>
    static readonly List<string> popupNames = new List<string>();
    /// <summary>
    /// Store count labels by item key. BuildStore fills this and then matches each key against
    /// itemCounts so that the booster labels and the store labels are shared.
    /// </summary>
    static readonly Dictionary<string, Text> storeCounts = new Dictionary<string, Text>();

    /// <summary>
    /// Builds scene 1. It first clears every static list, the cached hub and the mail marker, which
    /// would otherwise carry objects from an earlier launch into this one. The managers come first,
    /// then the field, then the UI, because the UI builders wire buttons to manager fields. The
    /// final sweep walks a ToList copy of Engine.AllObjects, since Fill creates placeholder objects
    /// while it runs. It fills only scripts from UIServer's assembly and leaves engine components
    /// alone.
    /// </summary>
    static void BuildMain()
    {
        Debug.Log("[host] scene 1: main");
        // Commands.OpenPopups lists its entries from here, so popups from an earlier build would
        // otherwise show up beside the new ones.
        Popups.Clear();
        Pages.Clear();
        pageNames.Clear();
        popupNames.Clear();
        storeCounts.Clear();
        itemCounts.Clear();
        // LevelButtonHub makes a new hub only while this is null; without the reset, the previous
        // scene's hub would be reused.
        levelHub = null;
        // BuildTitle sets it and BuildMailBox reads it, so the title has to be built before the
        // mailbox.
        mailNotification = null;

        BuildManagers();
        BuildField();
        BuildUI();

        // Unity's defaults (and placeholders) for whatever serialized field is still empty.
        foreach (GameObject go in Engine.AllObjects.ToList())
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                if (mb.GetType().Assembly == typeof(UIServer).Assembly)
                    Fill(mb);

        // Set only after the Fill sweep. By the time RunUntilMainScene starts counting frames,
        // every serialized field already holds a value or a placeholder.
        MainSceneBuilt = true;
        FramesSinceMain = 0;
    }

    // -------------------------------------------------------------------------------------
    // Managers (created first: their Starts run first, in this order)
    // -------------------------------------------------------------------------------------

    static void BuildManagers()
    {
        // DataManager's Start loads (or first writes) the saves that every other Start reads.
        dataManager = Obj("DataManager").AddComponent<DataManager>();
        // Set by hand before Fill. Fill's own rule for plain classes (an instance only for a
        // [Serializable] type with a parameterless constructor) therefore doesn't decide whether
        // these objects exist.
        dataManager.levelData_Main = new LevelData();
        dataManager.gameData_Main = new GameData();
        // Filled right away; the sweep at the end of BuildMain later finds these fields set and
        // leaves them.
        Fill(dataManager);

        jsonManager = Obj("JsonManager").AddComponent<JsonManager>();
        // Plain names handed to JsonManager. As non-null strings, Fill leaves them as they are.
        jsonManager.levelDetailsFileName = "LevelDetails";
        jsonManager.powerupDetailsFileName = "PowerupDetails";
        jsonManager.powerupCountFileName = "PowerupCount";
        jsonManager.achievementPlistFileName = "AchievementDetails";
        Fill(jsonManager);

        // StoreManager and IAP share this object; SocialManager.iapScript is later pointed at this
        // same IAP.
        GameObject store = Obj("StoreManager");
        storeManager = store.AddComponent<StoreManager>();
        iap = store.AddComponent<IAP>();
        // A new list copied from PowerupPrices, so changes the manager makes to its list leave the
        // static array alone. Index 0 holds the price of item 1 (15 coins) and index 8 the price
        // of item 9 (20).
        storeManager.PowerupPricelist = new List<int>(PowerupPrices);

        lifeManager = Obj("LifeManager").AddComponent<LifeManager>();
        // Thirty minutes: hours 0, mins 30, seconds 0.
        lifeManager.lifeTimeSpan = new TimeSpanClass { hours = 0, mins = 30, seconds = 0 };

        boosterManager = Obj("BoosterManager").AddComponent<BoosterManager>();
        // Two reward slots, with null strings and zero counts until something writes them.
        boosterManager.rewards = new string[2];
        boosterManager.rewardCount = new int[2];
        // Four sprites on each map: PowerupMap1_0 to PowerupMap1_3 and PowerupMap2_0 to
        // PowerupMap2_3.
        boosterManager.powerUpUnLockedMap1 = Sprites("PowerupMap1_", 4);
        boosterManager.powerUpUnLockedMap2 = Sprites("PowerupMap2_", 4);

        achievementManager = Obj("AchievmentManager").AddComponent<AchievmentManager>();
        // Twenty icons, as many as the achievement panels BuildAchievements makes.
        achievementManager.achievemntIcon = Sprites("AchievementIcon", 20);

        tutorialManager = Obj("TutorialManager").AddComponent<TutorialManager>();
        // Both tutorial flags start true in each fresh build of the scene.
        tutorialManager.isItTutorialMode = true;
        tutorialManager.canCallTutorialMode = true;

        socialManager = Obj("SocialManager").AddComponent<SocialManager>();
        socialManager.iapScript = iap;
        // The debug text sits under an inactive object, so Commands.VisibleTexts skips it while
        // that object stays off.
        socialManager.testDebug = NewText(Obj("SocialDebug", socialManager.gameObject, false), "SocialDebugText");
        // Shares the SocialManager object. The title, win and level description buttons call
        // FBShare, FBInvite and LeaderBoard on it.
        socialButtons = socialManager.gameObject.AddComponent<SocialButtonsEvents>();

        // These objects get no wiring here; the Fill sweep at the end of BuildMain covers their
        // serialized fields. FacebookManager is filled at once instead.
        Obj("AppsFlyierEvents").AddComponent<AppsFlyierEvents>();
        Obj("AnalyticsEvents").AddComponent<AnalyticsEvents>();
        Fill(Obj("FacebookManager").AddComponent<FacebookManager>());
        Obj("UnityAds").AddComponent<UnityAds>();

        fbLeaderBoard = Obj("FBLeaderBoardManager").AddComponent<FBLeaderBoardManager>();
        // When the host runs its server, the URL that GameHost.StartServer stored goes in here.
        // With no server, the field keeps whatever value FBLeaderBoardManager gives it.
        if (!string.IsNullOrEmpty(ServerBaseUrl))
            fbLeaderBoard.serverBaseUrl = ServerBaseUrl;

        leaderboardManager = Obj("LeaderboardManger").AddComponent<LeaderboardManger>();

        MotivationalQuoteManager quotes = Obj("MotivationalQuoteManager").AddComponent<MotivationalQuoteManager>();
        // A plain name given as a string; Fill leaves non-null strings alone.
        quotes.motivationalQuotes = "MotivationalQuotes";

        Obj("BuildingManager").AddComponent<BuildingManager>();
        Obj("PopupsManager").AddComponent<PopupsManager>();
        // Kept in a field for the field page's pause button and the pause popup's resume buttons.
        fpsOptimiser = Obj("FpsOptimiser").AddComponent<FpsOptimiser>();
    }

    // -------------------------------------------------------------------------------------
    // The field: the match-three managers and the particle effects
    // -------------------------------------------------------------------------------------

    static void BuildField()
    {
        // The camera object carries FieldCamera. Its SpriteRenderer background is an inactive
        // child, and the two background sprites are FieldBackground0 and FieldBackground1.
        GameObject camera = Obj("Main Camera");
        FieldCamera fieldCamera = camera.AddComponent<FieldCamera>();
        fieldCamera.backgrounds = Sprites("FieldBackground", 2);
        SpriteRenderer background = Obj("FieldBackground", camera, false).AddComponent<SpriteRenderer>();
        fieldCamera.background = background;

        // One object holds SessionAssistant, FieldAssistant, ControlAssistant and
        // AnimationAssistant. BoardPrinter reads the board and the score through
        // FieldAssistant.main and SessionAssistant.main.
        GameObject field = Obj("FieldManagers");
        Fill(field.AddComponent<SessionAssistant>());
        FieldAssistant board = field.AddComponent<FieldAssistant>();
        // Eight chip sprites, Chip0 to Chip7; the bomb, jelly and block sprites follow, each by
        // its own name.
        board.chipSprites = Sprites("Chip", 8);
        board.vertBombSprite = Sprite("VertBomb");
        board.simpleBombSprite = Sprite("SimpleBomb");
        board.jellySprite = Sprite("Jelly");
        board.blockSprite = Sprite("Block");
        Fill(field.AddComponent<ControlAssistant>());
        Fill(field.AddComponent<AnimationAssistant>());
        Fill(Obj("AudioAssistant").AddComponent<AudioAssistant>());

        // The four effect lists are added to with no Fill before, so ParticleEffects has to create
        // them itself; a null list would throw on the first Add.
        ParticleEffects fx = Obj("ParticleEffects").AddComponent<ParticleEffects>();
        // Eight prefabs per list, suffixed 0 to 7; at i = 3, for example, ChipFx3, BombFx3,
        // LineFx3 and ColorBombFx3.
        for (int i = 0; i < 8; i++)
        {
            fx.simpleChipParticleFX.Add(FxPrefab("ChipFx" + i));
            fx.simpleBombParticleFX.Add(FxPrefab("BombFx" + i));
            fx.horVertParticleFX.Add(FxPrefab("LineFx" + i));
            fx.colorBombParticleFX.Add(FxPrefab("ColorBombFx" + i));
        }
    }

    /// <summary>A particle effect prefab: an object with a child burst that removes itself after playing.</summary>
    static GameObject FxPrefab(string name)
    {
        // The root stays active; only its Particles child starts off.
        GameObject root = Obj(name);
        // FxLifetime makes each spawned copy destroy itself 0.5 s after its Start.
        root.AddComponent<FxLifetime>();
        Obj("Particles", root, false);
        // Returned as a prefab for ParticleEffects to spawn copies from.
        return Engine.MakePrefab(root);
    }

    // -------------------------------------------------------------------------------------
    // The UI: UIServer, its pages (CPanels) and popups
    // -------------------------------------------------------------------------------------

    /// <summary>A page: a CPanel under the UI root, hidden until UIServer shows it.</summary>
    static GameObject Page(string name, bool activeAtLoad = false)
    {
        // Active at load only where a script's Awake must run before the page is first shown
        // (UIServer.Start hides every page before it shows the first one).
        GameObject go = Obj(name, canvasRoot, activeAtLoad);
        // Commands.Click walks CanvasGroups upward from a button. If a page's group stops blocking
        // raycasts, the page's buttons refuse presses from the host.
        go.AddComponent<CanvasGroup>();
        // Animation holds the clips CPanel names. The empty show and hide names below mean no
        // clip; only the store sets real ones.
        go.AddComponent<Animation>();
        CPanel p = go.AddComponent<CPanel>();
        p.hide = string.Empty;
        p.show = string.Empty;
        // Recorded for BuildUI's page table. Pages is keyed by name, so a second page with the
        // same name would replace the first there.
        pageNames.Add(name);
        Pages[name] = go;
        return go;
    }

    /// <summary>A popup: a CPanel under the UI root that page changes leave as it is (listed "?Name"
    /// on every page) unless closesWithPage.</summary>
    static GameObject Popup(string name, bool closesWithPage = false, bool active = false)
    {
        // Inactive by default: a popup is off until a script or a button turns it on.
        GameObject go = Obj(name, canvasRoot, active);
        go.AddComponent<CanvasGroup>();
        go.AddComponent<Animation>();
        CPanel p = go.AddComponent<CPanel>();
        p.hide = string.Empty;
        p.show = string.Empty;
        // Popups built with closesWithPage true stay out of popupNames, so no page entry names
        // them with a "?" prefix, unlike the others.
        if (!closesWithPage)
            popupNames.Add(name);
        // Every popup goes into Popups, whether it closes with the page or not, so the host's
        // state line shows it whenever it is open.
        Popups.Add(go);
        return go;
    }

    /// <summary>A popup inside a screen (shown and hidden by the scripts, not a CPanel).</summary>
    static GameObject InnerPopup(string name, GameObject parent, bool active = false)
    {
        // Not a CPanel and not in popupNames. It enters Popups only so that the host lists it
        // while it is active.
        GameObject go = Obj(name, parent, active);
        go.AddComponent<Image>().sprite = Sprite(name);
        Popups.Add(go);
        return go;
    }

    /// <summary>A close button: hides the popup it sits on.</summary>
    static Button CloseButton(GameObject popup, string name)
    {
        // The button's persistent call runs SetActive(false) on the popup object itself, without
        // going through UIServer.
        return NewButton(popup, name, "X").On(popup, "SetActive", false);
    }

    static void BuildUI()
    {
        // The UI root, and the parent that Page, Popup and LevelButtonHub use.
        canvasRoot = Obj("Canvas");
        ui = canvasRoot.AddComponent<UIServer>();
        // The page UIServer starts on; BuildTitle builds it.
        ui.defaultPage = "TitleScreen";

        // Popups that scripts open while the main scene starts come first.
        BuildCommonPopups();
        // BuildTitle looks up QuotePopup in Popups with First, which throws if BuildCommonPopups
        // has not run. BuildTitle also sets mailNotification for BuildMailBox, and BuildStore
        // reads itemCounts that BuildField_HUD fills. The order of these calls therefore carries
        // dependencies.
        BuildTitle();
        BuildLevelMaps();
        BuildLevelDescription();
        BuildField_HUD();
        BuildBoosterPages();
        BuildFieldPopups();
        BuildStore();
        BuildMailBox();
        BuildLeaderBoard();
        BuildAchievements();

        // Pages list their own panel and leave the popups as they are.
        List<UIServer.Page> pages = new List<UIServer.Page>();
        foreach (string name in pageNames)
        {
            UIServer.Page p = new UIServer.Page();
            p.name = name;
            // For "Store", for example, the result is {"Store", "?SmallPopup", "?LoadingBG",
            // "?ExitPopup", ...}. The popups made with closesWithPage true (CompleteAllLevelPopup,
            // NotProperFruitPopup, LevelDescription) are absent from it.
            p.panels = new[] { name }.Concat(popupNames.Select(n => "?" + n)).ToArray();
            pages.Add(p);
        }
        ui.pages = pages.ToArray();

        // An active object placed 180 units up the canvas, handed to AchievmentManager as
        // achievementNotifictn.
        GameObject notifications = Obj("AchievementNotification", canvasRoot);
        notifications.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 180f);
        achievementManager.achievementNotifictn = notifications;
        // The popup template is a prefab, so the template itself never appears on screen.
        achievementManager.achievementPopup = AchievementNotificationPrefab();
        Fill(achievementManager);

        // Filled last, once every builder has set its fields. An earlier Fill would create
        // placeholder children for fields that are only assigned afterwards.
        Fill(ui);
        Fill(storeManager);
        Fill(lifeManager);
        Fill(boosterManager);
        Fill(tutorialManager);
        Fill(socialManager);
        Fill(fbLeaderBoard);
        Fill(leaderboardManager);
    }

    /// <summary>
    /// A prefab of an image that carries its own icon, title and content fields, wired before it is
    /// turned into a prefab.
    /// </summary>
    static GameObject AchievementNotificationPrefab()
    {
        GameObject root = Obj("AchievementNotificationPopup");
        root.AddComponent<Image>().sprite = Sprite("AchievementNotificationPopup");
        AchievementNotificationField field = root.AddComponent<AchievementNotificationField>();
        field.achievementIcon = NewImage(root, "AchievementNotificationIcon");
        field.achievementTitle = NewText(root, "AchievementNotificationTitle");
        field.achievementContent = NewText(root, "AchievementNotificationContent");
        return Engine.MakePrefab(root);
    }

    // ---- popups used everywhere ----------------------------------------------------------

    static void BuildCommonPopups()
    {
        // The small popup: the event's text, hides itself after 4 s.
        GameObject small = Popup("SmallPopup");
        ui.smallPopup = small;
        ui.smallPopupText = NewText(small, "SmallPopupText");
        // Both hider scripts sit on the one small popup.
        small.AddComponent<SmallPopupHider>();
        small.AddComponent<PopupHider>();
        // Wired as a persistent call to UIServer.HideSmallPopup.
        NewButton(small, "SmallPopupOkButton", "OK").On(ui, "HideSmallPopup");

        GameObject loading = Popup("LoadingBG");
        ui.loadingBG = loading;
        // A Spinner child running at speed 1.
        Add<Spinner>(loading, "LoadingSpinner").speed = 1f;

        // Android's back button opens it.
        GameObject exit = Popup("ExitPopup");
        ui.exitApp = exit;
        ui.AdnroidExitText = NewText(exit, "ExitText", "Do you really want to quit?");
        // Yes passes true to HideExitPopup. As Commands.Finished notes, the exit popup's Yes leads
        // to Application.Quit, which ends the host's loop.
        NewButton(exit, "ExitYesButton", "Yes").On(ui, "HideExitPopup", true);
        // No passes false and also hides the popup itself, through a second persistent call on the
        // same press.
        NewButton(exit, "ExitNoButton", "No").On(ui, "HideExitPopup", false).On(exit, "SetActive", false);

        GameObject rate = Popup("RateTheAppPopup");
        ui.rateTheAppPopup = rate;
        rate.AddComponent<PopupHider>();
        NewText(rate, "RateTheAppText", "Enjoying the game? Rate it!");
        // Rate now calls SocialManager first and then hides the popup. DisableButton sits on the
        // same button.
        Button rateNow = NewButton(rate, "RateNowButton", "Rate now").On(socialManager, "RateTheAppButton").On(ui, "HideRateTheAppPopup");
        rateNow.gameObject.AddComponent<DisableButton>();
        NewButton(rate, "RateLaterButton", "Later").On(ui, "HideRateTheAppPopup");
        // Never goes to its own UIServer handler rather than the plain hide.
        NewButton(rate, "RateNeverButton", "Never").On(ui, "NeverAskToRateApp");

        GameObject info = Popup("InfoPopup");
        ui.infoPopup = info;
        info.AddComponent<PopupHider>();
        NewText(info, "InfoText", "Match three or more candies of a colour to clear them. Reach the level's goal before the moves or the time run out.");
        NewButton(info, "InfoCloseButton", "X").On(ui, "HideInfoPopup");

        GameObject quote = Popup("QuotePopup");
        // The Quote child's script writes into QuoteText; the popup closes through its own
        // SetActive(false) button.
        Add<MotivationQuoteDisplay>(quote, "Quote").quoteDisplay = NewText(quote, "QuoteText");
        CloseButton(quote, "QuoteCloseButton");

        GameObject login = Popup("LoginFirstPopup");
        ui.LogginFirstForMailBoxPanel = login;
        NewText(login, "LoginFirstText", "Log in with Facebook to see your mailbox.");
        // Hides the popup first, then asks SocialManager to run "Flogin".
        NewButton(login, "LoginFirstButton", "Log in").On(login, "SetActive", false).On(socialManager, "CallCheckNCall", "Flogin");
        CloseButton(login, "LoginFirstCloseButton");

        GameObject noLife = Popup("NoLifePopup");
        ui.noLifePopup = noLife;
        // PopupPanel's message and OK button live in this popup, and so does LifeManager's
        // out-of-lives timer text.
        PopupPanel noLifePanel = noLife.AddComponent<PopupPanel>();
        NewText(noLife, "NoLifeTitle", "No more lives!");
        noLifePanel.popupMessage = NewText(noLife, "NoLifeMessage");
        lifeManager.remainingTimeWhenOutofLifeText = NewText(noLife, "NoLifeTimerText");
        noLifePanel.okButton = NewButton(noLife, "NoLifeOkButton", "OK").On(noLifePanel, "CloseNomoreLifePopup");
        // Closes the popup, then opens the life store.
        NewButton(noLife, "NoLifeStoreButton", "Get lives").On(ui, "HideNoLifePopup").On(ui, "ShowLifeStore");

        // The rewarded ad's wait.
        GameObject reward = Popup("RewardPopup");
        ui.rewardPopup = reward;
        NewText(reward, "RewardPopupInfo", "Next free life from an ad in:");
        PopupPanel rewardPanel = reward.AddComponent<PopupPanel>();
        rewardPanel.popupMessage = NewText(reward, "RewardPopupMessage");
        // UpdateTimer on the popup writes its wait into RewardAdTimer.
        reward.AddComponent<UpdateTimer>().adText = NewText(reward, "RewardAdTimer");
        rewardPanel.okButton = NewButton(reward, "RewardPopupOkButton", "OK").On(rewardPanel, "okORnoButtonCLK");

        GameObject tutorial = Popup("PowerUpTutorial");
        ui.powerUpTutorial = tutorial;
        ui.powerupTutorialText = NewText(tutorial, "PowerUpTutorialText");
        // The four arrows all start inactive under the tutorial popup.
        ui.arrow1 = Obj("Arrow1", tutorial, false);
        ui.arrow2 = Obj("Arrow2", tutorial, false);
        ui.arrow3 = Obj("Arrow3", tutorial, false);
        ui.arrow4 = Obj("Arrow4", tutorial, false);
        NewButton(tutorial, "PowerUpTutorialOkButton", "OK").On(ui, "HidePowerUpTutorial");

        // Over the map; the popup is its own button (CompleteAllLevel): a press goes back a page
        // and closes it.
        GameObject complete = Popup("CompleteAllLevelPopup", true);
        ui.CompletetAllLevelPopUp = complete;
        // The Button sits on the popup root itself, so "click CompleteAllLevelPopup" presses the
        // popup. No listener is wired to it here.
        complete.AddComponent<Button>();
        complete.AddComponent<CompleteAllLevel>();
        NewText(complete, "CompleteAllLevelText", "Complete all the levels of this map to open the next one!");
        CloseButton(complete, "CompleteAllLevelCloseButton");

        GameObject stars = Popup("GiveMeStarsPopup");
        ui.giveMeStars = stars;
        NewText(stars, "GiveMeStarsText", "Earn more stars to go on!");
        NewButton(stars, "GiveMeStarsCloseButton", "X").On(ui, "HideGiveStarsPopup");

        GameObject notEnough = Popup("NotEnoughStarsPopup");
        ui.notEnoughStars = notEnough;
        NewText(notEnough, "NotEnoughStarsText", "Not enough stars!");
        CloseButton(notEnough, "NotEnoughStarsCloseButton");

        GameObject notEnoughMenu = Popup("NotEnoughStarsLevelMenuPopup");
        ui.notEnoughStarsLevelMenu = notEnoughMenu;
        NewText(notEnoughMenu, "NotEnoughStarsLevelMenuText", "Not enough stars!");
        CloseButton(notEnoughMenu, "NotEnoughStarsLevelMenuCloseButton");

        // Shown when a booster is used on the wrong chip (UIServer.EnablePopUp by this name); the
        // booster's page closing (Cancel, OK) closes it too.
        GameObject wrongChip = Popup("NotProperFruitPopup", true);
        // Nothing built here points at it, and it has no buttons.
        NewText(wrongChip, "NotProperFruitText", "Choose another candy!");
    }

    // ---- the title screen ----------------------------------------------------------------

    static void BuildTitle()
    {
        // The default page. Like every page built with activeAtLoad false, it starts inactive.
        GameObject title = Page("TitleScreen");

        GameObject background = Obj("TitleBackground", title);
        background.AddComponent<SpriteRenderer>();
        // Three backgrounds for RandomSprite to choose from.
        background.AddComponent<RandomSprite>().sprites = Sprites("TitleBackground", 3);
        Add<Image>(title, "Sheen").gameObject.AddComponent<SheenRotator>();

        TitleScreen screen = title.AddComponent<TitleScreen>();
        screen.castles = Sprites("Castle", 6);
        screen.logo = NewImage(title, "Logo");
        // Play calls DataManager.SelectMap. TitleScreen is given the button's Image, not the
        // Button.
        Button play = NewButton(title, "PlayButton", "Play").On(dataManager, "SelectMap");
        screen.playButton = play.GetComponent<Image>();
        screen.starsLevelMenuScreen = Obj("StarsLevelMenu", title, false);

        UpadteCoins(title, "TitleCoins");
        LifeCounterOn(title, "TitleLives");

        // Social and other buttons of the title screen.
        Button fb = NewButton(title, "FBLoginButton").On(socialManager, "CallCheckNCall", "FBToggle");
        socialManager.LoginToggleButtonText = NewText(fb.gameObject, "FBLoginButtonText", "Log in");
        NewButton(title, "FBShareButton", "Share").On(socialButtons, "FBShare");
        NewButton(title, "FBInviteButton", "Invite").On(socialButtons, "FBInvite");
        Button rate = NewButton(title, "RateButton", "Rate").On(ui, "DisplayRateTheApp");
        socialManager.rateTheAppButton = rate.gameObject;
        NewButton(title, "InfoButton", "Info").On(ui, "ShowInfoPopup");
        // First throws if QuotePopup has not been built yet. The button turns that popup on
        // directly.
        NewButton(title, "QuoteButton", "Quote").On(Popups.First(p => p.name == "QuotePopup"), "SetActive", true);
        NewButton(title, "StoreButton", "Store").On(ui, "ShowPage", "Store");
        // The marker starts inactive under the title page and is the item
        // CkeckForAchievementUnlocked holds.
        NewButton(title, "AchievementsButton", "Achievements").On(ui, "ShowPage", "Achievements")
            .gameObject.AddComponent<CkeckForAchievementUnlocked>().item = Obj("AchievementMarker", title, false);
        // Google Play's leaderboard: the total score goes first.
        NewButton(title, "LeaderboardButton", "Leaderboard").On(leaderboardManager, "UpdateScoreToLeaderboard").On(socialManager, "CallCheckNCall", "LeaderBoard");

        Button mail = NewButton(title, "MailBoxButton", "Mail").On(ui, "EnableMailBoxPanel");
        // An inactive child of the mail button, kept in the static field for BuildMailBox.
        mailNotification = Obj("MailNotification", mail.gameObject, false);

        // The rewarded ad for a life, with the wait until the next one.
        Button ad = NewButton(title, "WatchAdButton").On(socialManager, "CallCheckNCall", "UnityAds");
        // The ad button gets no label from NewButton; UpdateTimer writes into its WatchAdText
        // child.
        ad.gameObject.AddComponent<UpdateTimer>().adText = NewText(ad.gameObject, "WatchAdText", "Watch AD");

        // A life for an invite, every five minutes.
        GameObject invite = Obj("InviteLife", title);
        // Two sprites plus the ready image for InviteLifeImage.
        InviteLifeImage inviteImage = invite.AddComponent<InviteLifeImage>();
        inviteImage.images = Sprites("InviteLife", 2);
        inviteImage.imageRenderer = NewImage(invite, "InviteLifeReady");

        BuildDailyBonus(title);
    }

    static GameObject mailNotification;

    static UpadteCoins UpadteCoins(GameObject parent, string name)
    {
        return Add<UpadteCoins>(parent, name);
    }

    /// <summary>The lives label (LifeCounter).</summary>
    static void LifeCounterOn(GameObject parent, string name)
    {
        // The Text and LifeCounter share one object, and the label is wired to that same Text.
        GameObject go = Obj(name, parent);
        Text label = go.AddComponent<Text>();
        go.AddComponent<LifeCounter>().label = label;
    }

    static void BuildDailyBonus(GameObject title)
    {
        // Placed on the title page object itself, so it is active only while that page is. The
        // same page is also its titleScreen.
        DailyBonusManager bonus = title.AddComponent<DailyBonusManager>();
        bonus.titleScreen = title;

        // Opens the daily bonus popup through DailyBonusManager.
        Button bonusButton = NewButton(title, "DailyBonusButton").On(bonus, "EnableDailyBonusPopUp");
        bonus.dailyBonusIndicatorButton = bonusButton.gameObject;
        bonus.dailyBonus = NewText(bonusButton.gameObject, "DailyBonusTimer");
        // These three objects start inactive on the bonus button; the price text sits under
        // goldCoinText.
        bonus.BonusOpenGoldCount = Obj("BonusOpenGoldCount", bonusButton.gameObject, false);
        bonus.goldCOinImage = NewImage(bonusButton.gameObject, "BonusGoldImage", false).gameObject;
        bonus.goldCoinText = Obj("BonusGoldText", bonusButton.gameObject, false);
        bonus.buyDailyBonusDiamond = NewText(bonus.goldCoinText, "BonusOpenPrice");
        // An active object placed directly on the title page.
        bonus.dailyBonusTimerButton = Obj("DailyBonusTimerButton", title);

        // Paying for an early bonus.
        GameObject buy = InnerPopup("BuyDailyBonusPopup", title);
        bonus.buyDailyBonusPanel = buy;
        bonus.buyDailyBomusText = NewText(buy, "BuyDailyBonusText");
        // Hides the buy popup first, then spends coins for the bonus.
        Button buyButton = NewButton(buy, "BuyDailyBonusButton").On(buy, "SetActive", false).On(bonus, "SpendDiamondsForDailyBonus");
        bonus.diamondSpendValue = NewText(buyButton.gameObject, "BuyDailyBonusButtonText", "Open");
        CloseButton(buy, "BuyDailyBonusCloseButton");

        GameObject notEnough = InnerPopup("BonusNotEnoughCoinsPopup", title);
        bonus.notEnoughDiamondsPopUp = notEnough;
        NewText(notEnough, "BonusNotEnoughCoinsText", "Not enough coins! It can be purchased in store.");
        // Closes this popup, then opens the store by page name.
        NewButton(notEnough, "BonusNotEnoughStoreButton", "Store").On(notEnough, "SetActive", false).On(ui, "ShowPage", "Store");
        CloseButton(notEnough, "BonusNotEnoughCoinsCloseButton");

        GameObject given = Obj("DailyBonusGivenMessage", title);
        // The message object carries its own Animation.
        given.AddComponent<Animation>();
        bonus.dailyBonusGivenMessagePanel = given;

        // The chests.
        GameObject chests = InnerPopup("DailyBonusPopup", title);
        // DailyBonusPop lives on the chests popup, which DailyBonusManager holds under three
        // different fields.
        DailyBonusPop pop = chests.AddComponent<DailyBonusPop>();
        bonus.dailyBonusPop = pop;
        bonus.dailyBonusPopUp = chests;
        bonus.DailyBonusRewardPanel = chests;
        // The first text under the popup is the one a pick hides.
        NewText(chests, "DailyBonusChooseText", "Pick a chest!");
        // Created after the choose text, so that text stays the first one under the popup.
        bonus.dailyBonusHeading = NewText(chests, "DailyBonusHeading", "DAILY BONUS").gameObject;
        pop.panelGroupObj = Obj("ChestGroup", chests);
        pop.treasure = Sprite("Treasure");
        // Three chests, with both arrays sized to match.
        pop.treasureImages = new RectTransform[3];
        pop.anim = new Animator[3];
        for (int i = 0; i < 3; i++)
        {
            // Each chest passes its own index as the call's argument: Chest0 calls RewardBonus(0)
            // and Chest2 calls RewardBonus(2).
            Button chest = NewButton(pop.panelGroupObj, "Chest" + i).On(pop, "RewardBonus", i);
            chest.gameObject.AddComponent<CanvasGroup>();
            Animator animator = chest.gameObject.AddComponent<Animator>();
            // The chests' Animators start disabled.
            animator.enabled = false;
            pop.treasureImages[i] = chest.GetComponent<RectTransform>();
            pop.anim[i] = animator;
        }
        pop.sheen = NewImage(chests, "ChestSheen").gameObject;
        // The rewards a chest can hold: the object's name is the powerup key credited.
        GameObject bonusPowerups = Obj("BonusPowerups", chests, false);
        pop.allbonusPowerUps = new GameObject[4];
        string[] keys = { "cut", "colorFlip", "shake", "freeBomb" };
        for (int i = 0; i < 4; i++)
        {
            // The objects are named cut, colorFlip, shake and freeBomb, in that order, with
            // sprites Bonus_cut and so on.
            GameObject p = Obj(keys[i], bonusPowerups);
            p.AddComponent<SpriteRenderer>().sprite = Sprite("Bonus_" + keys[i]);
            pop.allbonusPowerUps[i] = p;
        }
        Image bonusImage = NewImage(chests, "BonusPowerupImage", false);
        // An inactive object with zero alpha, so the image stays hidden on both counts until
        // something changes them.
        bonusImage.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
        pop.bonusImage = bonusImage.gameObject;
        pop.displayBonusPowerUpImage = bonusImage;
        pop.plusOneNumber = NewText(chests, "BonusPlusOne", "+1", false).gameObject;
        pop.gold = Obj("BonusGold", chests, false);
        pop.goldCount = NewText(pop.gold, "BonusGoldCount");
        pop.life = Obj("BonusLife", chests, false);
        pop.lifeCount = NewText(pop.life, "BonusLifeCount");
        pop.titleScreen = title;
        pop.dailyBonusRewardPopUp = chests;
        pop.displayBonusPowerUpPanel = Obj("DisplayBonusPowerUpPanel", chests, false);
        // After the reward: tap to go on, then the offer to visit the store.
        pop.taptoContinue = NewButton(chests, "TapToContinue", "Tap to continue", false)
            .On(pop, "Reset").On(bonus, "VisitStoreAfterPowerUpCollected").gameObject;

        GameObject visit = InnerPopup("VisitStorePopup", title);
        visit.AddComponent<Animation>();
        bonus.visitStoreAfterTap = visit;
        NewText(visit, "VisitStoreText", "Get more powerups in the store!");
        NewButton(visit, "VisitStoreButton", "Store").On(bonus, "CloseLastBonusPopUp").On(ui, "ShowPage", "Store");
        // The X cancels the visit first, then closes the last bonus popup.
        NewButton(visit, "VisitStoreCloseButton", "X").On(bonus, "CancelVisitingStore").On(bonus, "CloseLastBonusPopUp");

        // Filled after all the wiring, so only the fields still empty get placeholders.
        Fill(pop);
        Fill(bonus);
    }

    // ---- the level maps ------------------------------------------------------------------

    static void BuildLevelMaps()
    {
        // Two map pages: LevelList for levels 1 to 50 and LevelList1 for levels 51 to 100.
        BuildLevelMap("LevelList", 1, 50);
        BuildLevelMap("LevelList1", 51, 100);
    }

    static void BuildLevelMap(string name, int first, int last)
    {
        GameObject map = Page(name);
        NewText(map, name + "Title", first == 1 ? "MAP 1" : "MAP 2");

        // The top bar: coins and lives with their store buttons.
        UpadteCoins(map, name + "Coins");
        // Sets the coin pulse, then opens the store.
        Button coins = NewButton(map, name + "CoinPlusButton").On(storeManager, "SetCoinPulse").On(ui, "ShowPage", "Store");
        coins.gameObject.AddComponent<Animation>();
        coins.gameObject.AddComponent<CheckSufficentAssest>().assetType = CheckSufficentAssest.assestSection.Coins;
        Button lives = NewButton(map, name + "LifePlusButton").On(lifeManager, "SetLifePulse").On(ui, "ShowLifeStore");
        lives.gameObject.AddComponent<Animation>();
        lives.gameObject.AddComponent<CheckSufficentAssest>().assetType = CheckSufficentAssest.assestSection.Lives;
        // Only map 1's plus buttons and gold text go into the managers' single fields. Map 2
        // supplies only its gold text, to levelListGoldButton_1.
        if (first == 1)
        {
            storeManager.pulsingCoinButton = coins.gameObject;
            lifeManager.pulsingLiveButton = lives.gameObject;
            storeManager.levelListGoldButton = NewText(map, "LevelListGold");
        }
        else
            storeManager.levelListGoldButton_1 = NewText(map, "LevelList1Gold");

        NewButton(map, name + "BackButton", "Back").On(ui, "ShowPage", "TitleScreen");
        if (first == 1)
            NewButton(map, "NextMapButton", "Next map").On(ui, "ShowNextMap");
        else
            NewButton(map, "PrevMapButton", "Previous map").On(ui, "ShowPage", "LevelList");

        // The levels: buttons named by their number, kept inside VisibleAssistant's box.
        GameObject levels = Obj(name + "Levels", map);
        // The levels' RectTransform, later handed to ArrowDirection as its content.
        RectTransform content = levels.GetComponent<RectTransform>();
        // One frame prefab per map; its Image is shared by all fifty friend markers on that map.
        GameObject frameTemplate = Engine.MakePrefab(FrameTemplate());
        for (int level = first; level <= last; level++)
        {
            int i = level - first;
            // Named by its number, such as "13" or "63", which is the name the click command
            // takes.
            GameObject go = Obj(level.ToString(), levels);
            // Five buttons per row, 1.5 apart, with rows 1 apart going up from y = -5. Level 13 on
            // map 1 gives i = 12, so x = -3 + 2 × 1.5 = 0 and y = -5 + 12 / 5 = -3 (integer
            // division). Level 63 on map 2 lands on the same spot.
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(-3f + (i % 5) * 1.5f, -5f + (i / 5) * 1f);
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(0.8f, 0.8f);
            go.AddComponent<Image>().sprite = Sprite("Level" + level);
            Button button = go.AddComponent<Button>();
            LevelButton lb = go.AddComponent<LevelButton>();
            // The Button's persistent call runs LevelButton.OnClick.
            button.On(lb, "OnClick");
            Fill(lb);

            // Friends who reached this level, and the player's own marker on the next level.
            GameObject friends = Obj("FBFriends", go);
            FBFrndsLevelBased marker = friends.AddComponent<FBFrndsLevelBased>();
            marker.defaultDP = Sprite("DefaultPicture");
            marker.frameImage = frameTemplate.GetComponent<Image>();
            // The player's own marker starts inactive, with its picture as a child.
            Image userFrame = NewImage(friends, "CurrentUser", false);
            NewImage(userFrame.gameObject, "CurrentUserPicture");
            marker.currentUserDp = userFrame;
        }

        VisibleAssistant visible = map.AddComponent<VisibleAssistant>();
        // Adds to a list the script has to create itself; the levels' parent is the only stage.
        visible.stagesList.Add(levels);

        Image arrow = NewImage(map, name + "ScrollArrow");
        ArrowDirection direction = arrow.gameObject.AddComponent<ArrowDirection>();
        direction.content = content;
        direction.arrow = Sprites("Arrow", 2);

        // The bar at the map's right edge folds away with its button and comes back with the tab.
        ExtremRightHide right = map.AddComponent<ExtremRightHide>();
        right.ERB = Obj(name + "RightBar", map);
        NewButton(right.ERB, name + "RightBarHideButton", ">").On(right, "HideBar");
        // The show button sits on the map, not in the bar, so it stays reachable while the bar is
        // hidden.
        NewButton(map, name + "RightBarShowButton", "<").On(right, "ShowBar");
        map.AddComponent<VideoAdsCounter>();
        // Only map 2 (first = 51) gets ThemeTwoStarBar.
        if (first > 1)
        {
            ThemeTwoStarBar bar = map.AddComponent<ThemeTwoStarBar>();
            Fill(bar);
        }
    }

    /// <summary>
    /// A plain image object; the caller turns it into a prefab.
    /// </summary>
    static GameObject FrameTemplate()
    {
        GameObject frame = Obj("FriendFrame");
        frame.AddComponent<Image>().sprite = Sprite("FriendFrame");
        return frame;
    }

    // ---- the level description popup ----------------------------------------------------

    static void BuildLevelDescription()
    {
        // Closed by any page change (Play shows the Field).
        GameObject popup = Popup("LevelDescription", true);
        ui.levelDescription = popup;
        LevelDescriptionLogic d = popup.AddComponent<LevelDescriptionLogic>();
        d.currentLevelText = NewText(popup, "LevelNumberText");
        d.targetScoreValue = NewText(popup, "TargetScoreValue");
        NewText(popup, "TargetScoreLabel", "Target score");
        // All four best score texts start inactive.
        d.bestScoreLabel = NewText(popup, "BestScoreLabel", "Best score", false);
        d.bestScoreValue = NewText(popup, "BestScoreValue", "", false);
        d.bestScoreLabel1 = NewText(popup, "BestScoreLabel1", "Best", false);
        d.bestScoreValue1 = NewText(popup, "BestScoreValue1", "", false);
        d.images = Sprites("ObjectiveIcon", 4);

        // Two objectives (jelly or candy goal, then moves or time), or one (score).
        d.Objectives = Obj("Objectives", popup, false);
        GameObject o1 = Obj("Objective1", d.Objectives);
        d.DescriptionText = NewText(o1, "Objective1Text");
        NewImage(o1, "Objective1Icon");
        GameObject o2 = Obj("Objective2", d.Objectives);
        d.Description2Text = NewText(o2, "Objective2Text");
        NewImage(o2, "Objective2Icon");
        d.objectivesAlt = Obj("ObjectivesAlt", popup, false);
        GameObject alt = Obj("ObjectiveAlt", d.objectivesAlt);
        d.DescriptionAltText = NewText(alt, "ObjectiveAltText");
        NewImage(alt, "ObjectiveAltIcon");

        GameObject stars = Obj("Stars", popup);
        StarType[] types = { StarType.First, StarType.Second, StarType.Third };
        for (int i = 0; i < 3; i++)
        {
            // No Image is added here, yet GetComponent<Image> is used at once, so
            // ScoreStarFromMemoryOutside has to bring its own Image.
            ScoreStarFromMemoryOutside star = Obj("Star" + (i + 1), stars).AddComponent<ScoreStarFromMemoryOutside>();
            star.GetComponent<Image>().sprite = Sprite("EmptyStar");
            // Star1, Star2 and Star3 get First, Second and Third.
            star.starType = types[i];
            star.fullStar = Sprite("FullStar");
            star.emptyStar = Sprite("EmptyStar");
            d.scoreStars.Add(star);
        }

        NewButton(popup, "LevelPlayButton", "Play").On(d, "PlayButton");
        // The X turns the popup off directly, without going through UIServer.
        NewButton(popup, "LevelDescriptionCloseButton", "X").On(popup, "SetActive", false);
        NewButton(popup, "LevelLeaderBoardButton", "Friends").On(socialButtons, "LeaderBoard");

        // Skipping a level not yet complete, for coins by level band.
        GameObject skip = Obj("SkipLevel", popup);
        skip.AddComponent<SkipLevel>();
        // The skip button starts inactive. Its CheckForEnoughCoins is set for the level
        // description and shows the price in SkipCost.
        Button skipButton = NewButton(skip, "SkipButton", "Skip", false);
        CheckForEnoughCoins check = skipButton.gameObject.AddComponent<CheckForEnoughCoins>();
        check.type = CheckForEnoughCoins.fromPage.LevelDis;
        check.goldCountText = NewText(skipButton.gameObject, "SkipCost");
        skip.GetComponent<SkipLevel>().skipButton = skipButton.gameObject;
        // Filled after the stars, objectives and skip button are wired.
        Fill(d);
    }

    // ---- the field's HUD -----------------------------------------------------------------

    static void BuildField_HUD()
    {
        // BoosterManager takes the Field page's CanvasGroup, which Commands.Click checks above
        // every HUD button.
        GameObject field = Page("Field");
        boosterManager.fieldCanvasGroup = field.GetComponent<CanvasGroup>();

        Add<LevelCounter>(field, "LevelCounter");
        NewText(field, "MovesLabel", "Moves / Seconds");
        Add<MoveCounter>(field, "MoveCounter");
        NewText(field, "ScoreLabel", "Score");
        Add<ScoreCounter>(field, "ScoreCounter");
        NewImage(field, "ScoreBar").gameObject.AddComponent<ScoreBar>();
        NewImage(field, "ScoreFill").gameObject.AddComponent<ScoreFill>();
        Add<JellyCounter>(field, "JellyCounter");
        UpadteCoins(field, "FieldCoins");

        GameObject goals = Obj("CandyGoals", field);
        // Three candy goals, each with an icon and a count, plus eight candy sprites and white
        // text.
        ColorSessionsHandler candies = goals.AddComponent<ColorSessionsHandler>();
        candies.c1 = NewImage(goals, "Candy1Icon");
        candies.c2 = NewImage(goals, "Candy2Icon");
        candies.c3 = NewImage(goals, "Candy3Icon");
        candies.t1 = NewText(goals, "Candy1Count");
        candies.t2 = NewText(goals, "Candy2Count");
        candies.t3 = NewText(goals, "Candy3Count");
        candies.candies = Sprites("Candy", 8);
        candies.textColor = Color.white;

        // Sets the powerup pulse, then opens the store. BoosterManager keeps the Button itself.
        Button store = NewButton(field, "FieldStoreButton", "Store").On(boosterManager, "SetPowerPulse").On(ui, "ShowPage", "Store");
        store.gameObject.AddComponent<Animation>();
        store.gameObject.AddComponent<CheckSufficentAssest>().assetType = CheckSufficentAssest.assestSection.Powerups;
        boosterManager.pulsingPowerButton = store;
        field.AddComponent<ControlerManager>().storeButton = store.gameObject;

        // Tells FpsOptimiser about the pause before UIServer opens the popup.
        NewButton(field, "PauseButton", "Pause").On(fpsOptimiser, "PauseButton").On(ui, "DisplayPausePopup");
        field.AddComponent<VideoAdsCounter>();

        // The boosters: each opens its panel (Shake acts at once), with its count.
        GameObject boosters = Obj("Boosters", field);
        // This CanvasGroup is the one ClickBlocker turns off while the tutorial covers the bar.
        boosters.AddComponent<GridLayoutGroup>();
        boosters.AddComponent<CanvasGroup>();
        boosters.AddComponent<BoosterList>();
        Button cut = BoosterButtonOn(boosters, "CutButton", "cut", new[] { "BoosterCut" });
        Button colour = BoosterButtonOn(boosters, "ColorChangerButton", "colorchanger", new[] { "ColorChanger" });
        // Shake has no page. Null skips the ShowPage call, so its only action is
        // BoosterShake.BoosterActivate.
        Button shake = BoosterButtonOn(boosters, "ShakeButton", "shake", null);
        shake.On(shake.gameObject.AddComponent<BoosterShake>(), "BoosterActivate");
        Button finger = BoosterButtonOn(boosters, "FingerButton", "finger", new[] { "BoosterFinger" });
        Button sw = BoosterButtonOn(boosters, "SwitchButton", "switch", new[] { "BoosterSwitch" });
        // The five buttons in bar order.
        boosterManager.powerupButtons = new List<Button> { cut, colour, shake, finger, sw };
        // Slots 0 cut, 1 colour, 2 shake, 3 bomb (the finger makes bombs).
        boosterManager.powerupButton = new List<Image> { cut.GetComponent<Image>(), colour.GetComponent<Image>(), shake.GetComponent<Image>(), finger.GetComponent<Image>() };

        // The tutorial's instruction and the bar it covers.
        tutorialManager.tutorialInstrObj = Obj("TutorialInstruction", field, false);
        tutorialManager.tutorialInstrTxt = NewText(tutorialManager.tutorialInstrObj, "TutorialText");
        // It covers the booster bar while a move is taught.
        tutorialManager.disableFieldTopBar = Obj("DisableFieldTopBar", field, false);
        // While DisableFieldTopBar is active, ClickBlocker sets the boosters' blocksRaycasts to
        // false, so Commands.Click answers "covered" for each booster. Turning it off sets the
        // value back to true.
        tutorialManager.disableFieldTopBar.AddComponent<ClickBlocker>().covered = boosters.GetComponent<CanvasGroup>();
        GameObject hand = Obj("TutorialHand");
        hand.AddComponent<SpriteRenderer>().sprite = Sprite("Hand");
        // The hand is a prefab for TutorialManager to copy.
        tutorialManager.handObj = Engine.MakePrefab(hand);
    }

    /// <summary>
    /// Each booster's ItemCount by item id (cut, colorchanger, shake, finger, switch).
    /// BoosterButtonOn fills it and BuildStore reads it; a repeated id replaces the earlier entry.
    /// </summary>
    static readonly Dictionary<string, ItemCount> itemCounts = new Dictionary<string, ItemCount>();

    /// <summary>
    /// Only page[0] is used, and a null page means the button opens no page.
    /// </summary>
    static Button BoosterButtonOn(GameObject parent, string name, string itemId, string[] page)
    {
        Button b = NewButton(parent, name);
        BoosterButton booster = b.gameObject.AddComponent<BoosterButton>();
        // Every FieldTarget value goes into the mask.
        booster.modeMask = (FieldTarget[])Enum.GetValues(typeof(FieldTarget));
        ItemCount count = b.gameObject.AddComponent<ItemCount>();
        count.itemID = itemId;
        // The count label is named after the button, e.g. CutButtonCount.
        count.labelField = NewText(b.gameObject, name + "Count");
        itemCounts[itemId] = count;
        if (page != null)
            b.On(ui, "ShowPage", page[0]);
        return b;
    }

    static void BuildBoosterPages()
    {
        GameObject cutPage = Page("BoosterCut");
        NewText(cutPage, "BoosterCutHint", "Tap a candy to smash it!");
        BoosterCut cut = cutPage.AddComponent<BoosterCut>();
        // Cancel starts inactive and ActivateCancelButton is given its object; a press returns to
        // the Field page.
        cut.cancel = NewButton(cutPage, "CutCancelButton", "Cancel", false).On(ui, "ShowPage", "Field");
        cutPage.AddComponent<ActivateCancelButton>().cancelButton = cut.cancel.gameObject;

        GameObject fingerPage = Page("BoosterFinger");
        NewText(fingerPage, "BoosterFingerHint", "Tap a candy to make it a bomb!");
        BoosterFinger finger = fingerPage.AddComponent<BoosterFinger>();
        finger.cancel = NewButton(fingerPage, "FingerCancelButton", "Cancel", false).On(ui, "ShowPage", "Field");
        fingerPage.AddComponent<ActivateCancelButton>().cancelButton = finger.cancel.gameObject;

        GameObject switchPage = Page("BoosterSwitch");
        NewText(switchPage, "BoosterSwitchHint", "Swap any two candies!");
        BoosterSwitch sw = switchPage.AddComponent<BoosterSwitch>();
        sw.cancel = NewButton(switchPage, "SwitchCancelButton", "Cancel", false).On(ui, "ShowPage", "Field");
        switchPage.AddComponent<ActivateCancelButton>().cancelButton = sw.cancel.gameObject;

        // The colour page gets active OK and Cancel buttons that call ColorChanger instead of
        // changing the page.
        GameObject colourPage = Page("ColorChanger");
        NewText(colourPage, "ColorChangerHint", "Tap a candy to change its colour!");
        ColorChanger colour = colourPage.AddComponent<ColorChanger>();
        NewButton(colourPage, "ColorOkButton", "OK").On(colour, "OKButton");
        NewButton(colourPage, "ColorCancelButton", "Cancel").On(colour, "CancelButton");
    }

    // ---- popups of the field: win, lose, revive, gold, pause, unlocks -------------------

    static void BuildFieldPopups()
    {
        // Win.
        GameObject win = Popup("WinPopup");
        // The win popup is UIServer's LargePopup.
        ui.LargePopup = win;
        win.AddComponent<LevelComplete>().failMessage = NewText(win, "WinTitle");
        NewText(win, "WinBestScoreLabel", "Best score");
        ui.winBestScoreText = NewText(win, "WinBestScore");
        // The OK, Next and Retry buttons start inactive, so none of them shows until a script
        // turns it on.
        ui.okButton = NewButton(win, "WinOkButton", "OK", false).On(ui, "HideLargePopup").gameObject;
        // Hides the popup without its other steps, then opens map 2.
        ui.LevelList1Ok = NewButton(win, "WinOkButton2", "OK", false).On(ui, "JustHideLargePopup").On(ui, "ShowPage", "LevelList1").gameObject;
        // LevelButtonHub creates the navigation object on its first call here; both Retry buttons
        // get the same object.
        ui.nextBasicButton = NewButton(win, "NextLevelButton", "Next", false).On(ui, "JustHideLargePopup").On(LevelButtonHub(), "NextLevel").gameObject;
        ui.retryBasic = NewButton(win, "WinRetryButton", "Retry", false).On(ui, "JustHideLargePopup").On(LevelButtonHub(), "RetryLevel").gameObject;
        ui.nextNotEnoughStars = Obj("NextNotEnoughStars", win, false);
        ui.retryNoBuilding = Obj("RetryNoBuilding", win, false);
        NewButton(win, "WinShareButton", "Share").On(socialButtons, "FBShare");
        NewButton(win, "WinLeaderBoardButton", "Friends").On(socialButtons, "LeaderBoard");

        // Lose, with the revive offer.
        GameObject lose = Popup("LosePopup");
        ui.LosePopup = lose;
        lose.AddComponent<LosePopup>().failMessage = NewText(lose, "LoseTitle");
        ui.losePopupFailText = NewText(lose, "LoseFailText");
        // ReviveGoldRequired sits on the lose popup and writes its price into ReviveCost inside
        // RevivePanel.
        ReviveGoldRequired revive = lose.AddComponent<ReviveGoldRequired>();
        GameObject revivePanel = Obj("RevivePanel", lose, false);
        // RevivePanel starts inactive; ShowReviveButton holds it.
        lose.AddComponent<ShowReviveButton>().revivePanel = revivePanel;
        NewText(revivePanel, "ReviveLabel", "Continue for");
        revive.goldCounterDisplay = NewText(revivePanel, "ReviveCost");
        NewButton(revivePanel, "ReviveButton", "Revive").On(revive, "GameRevived");
        // Two quit buttons: the theme 1 button starts active, and the theme 2 button starts
        // inactive and also goes to map 2.
        ui.failLevelOkButtonTheme1 = NewButton(lose, "LoseQuitButton", "Quit").On(ui, "HideLosePopup").gameObject;
        ui.failLevelOkButtonTheme2 = NewButton(lose, "LoseQuitButton2", "Quit", false).On(ui, "HideLosePopup").On(ui, "ShowPage", "LevelList1").gameObject;
        NewButton(lose, "LoseRetryButton", "Retry").On(ui, "HideLosePopup").On(LevelButtonHub(), "RetryLevel");
        ui.losePopupQuitText = Obj("LosePopupQuitText", lose, false);

        GameObject special = Popup("LosePopupSpecial");
        ui.losePopupSpecial = special;
        NewButton(special, "LosePopupSpecialCloseButton", "X").On(ui, "HideLosePopupSpecial");

        GameObject revived = Popup("RevivePopup");
        ui.RevivePopup = revived;
        // The revive text lives in RevivePopup, a different popup from the script that holds it.
        revive.reviveText = NewText(revived, "ReviveText");
        NewButton(revived, "ReviveOkButton", "OK").On(revive, "GameReviveSettings").On(ui, "HideRevivePopup");

        // Short of coins: to the store and back to the popup it came from.
        GameObject gold = Popup("MoreGoldPopup");
        ui.moreGoldPopup = gold;
        NewText(gold, "MoreGoldText", "Not enough coins! Get more in the store.");
        // SelectiveHidePage goes on the Store button and ExitPage on the X.
        NewButton(gold, "GoldStoreButton", "Store").On(ui, "HideMoreGoldPopup").On(ui, "ShowPage", "Store")
            .gameObject.AddComponent<SelectiveHidePage>();
        NewButton(gold, "GoldCloseButton", "X").On(ui, "HideMoreGoldPopup").gameObject.AddComponent<ExitPage>();

        // Pause.
        GameObject pause = Popup("PausePopup");
        ui.pausePopup = pause;
        NewText(pause, "PauseTitle", "PAUSED");
        // Both resume buttons hide the popup through two UIServer calls, then tell FpsOptimiser;
        // only the theme 1 button starts active.
        ui.pausePanelOkButtonTheme1 = NewButton(pause, "ResumeButton", "Resume")
            .On(ui, "HidePausePopup").On(ui, "HidePausePopup_1").On(fpsOptimiser, "ResumeButton").gameObject;
        ui.pausePanelOkButtonTheme2 = NewButton(pause, "ResumeButton2", "Resume", false)
            .On(ui, "HidePausePopup").On(ui, "HidePausePopup_1").On(fpsOptimiser, "ResumeButton").gameObject;
        Button pauseSkip = NewButton(pause, "PauseSkipButton", "Skip");
        // CheckForEnoughCoins is set to Pause and shows its price in PauseSkipCost.
        CheckForEnoughCoins skip = pauseSkip.gameObject.AddComponent<CheckForEnoughCoins>();
        skip.type = CheckForEnoughCoins.fromPage.Pause;
        skip.goldCountText = NewText(pauseSkip.gameObject, "PauseSkipCost");
        // QuitMessage is created here because the pause popup's Quit button below needs the
        // object.
        GameObject quit = Popup("QuitMessage");
        ui.quitMessage = quit;
        NewButton(pause, "PauseQuitButton", "Quit").On(quit, "SetActive", true);
        NewText(quit, "QuitMessageText", "Quit the level? You will lose a life.");
        // Yes runs four calls in order: both pause hides, the loss of a life, then the lose popup
        // hide.
        NewButton(quit, "QuitYesButton", "Yes")
            .On(ui, "HidePausePopup").On(ui, "HidePausePopup_1").On(lifeManager, "LoseLife")
            .On(ui, "HideLosePopup");
        NewButton(quit, "QuitNoButton", "No").On(quit, "SetActive", false);

        // A new powerup at a milestone level, then the win popup.
        GameObject unlocked = Popup("PowerupUnlockedPopup");
        ui.powerupUnlocked = unlocked;
        // PowerupUnlocked sits on a child object; the popup's OK calls HideMe on it.
        PowerupUnlocked pu = Obj("PowerupUnlocked", unlocked).AddComponent<PowerupUnlocked>();
        pu.powerUps = Sprites("Powerup", 4);
        pu.powerupImage = NewImage(pu.gameObject, "PowerupUnlockedImage");
        pu.powerupName = NewText(pu.gameObject, "PowerupUnlockedName");
        NewButton(unlocked, "PowerupUnlockedOkButton", "OK").On(pu, "HideMe");

        // A building part earned (reward levels), then the win popup.
        GameObject building = Popup("BuildingUnlockedPopup");
        ui.buildingUnlocked = building;
        building.AddComponent<PopupHider>();
        GameObject content = Obj("BuildingUnlocked", building);
        BuildingUnlocked bu = content.AddComponent<BuildingUnlocked>();
        // The Animator is added beside BuildingUnlocked on the content object.
        bu.animator = content.AddComponent<Animator>();
        BLDg_Popup bl = content.AddComponent<BLDg_Popup>();
        bl.wellDoneMessage = NewText(content, "WellDoneMessage", "Well done! A new part of your castle!");
        bl.castle = NewImage(content, "CastleImage");
        bl.castles = Sprites("Castle", 6);
        bl.powerUps = Sprites("RewardPowerup", 4);
        bl.rewarPanel = Obj("RewardPanel", content, false);
        // Two reward slots, each an inactive image with its count text; a third reward sits apart
        // under RewardAlt.
        bl.rewards = new GameObject[2];
        bl.rewardcount = new Text[2];
        for (int i = 0; i < 2; i++)
        {
            bl.rewards[i] = NewImage(bl.rewarPanel, "Reward" + (i + 1), false).gameObject;
            bl.rewardcount[i] = NewText(bl.rewards[i], "Reward" + (i + 1) + "Count");
        }
        bl.rewardAlt = Obj("RewardAlt", content, false);
        bl.reward3Image = NewImage(bl.rewardAlt, "Reward3Image");
        bl.rewardCount3 = NewText(bl.rewardAlt, "Reward3Count");
        NewButton(building, "BuildingOkButton", "OK").On(ui, "HideBuildingUnlocked");
    }

    /// <summary>The game's LevelNavigation, which the win and lose popups' Next and Retry buttons call.</summary>
    static GameObject LevelButtonHub()
    {
        // Created under canvasRoot on the first call and reused after that. BuildMain sets it back
        // to null, so each build gets its own hub.
        if (levelHub == null)
        {
            levelHub = Obj("LevelNavigation", canvasRoot);
            levelHub.AddComponent<LevelNavigation>();
        }
        return levelHub;
    }

    static GameObject levelHub;

    // ---- the store -----------------------------------------------------------------------

    static void BuildStore()
    {
        GameObject store = Page("Store");
        // The store slides in and out (0.3 s), so the popup that sent the player here is back
        // (SelectivePage, 0.6 s) before the store has gone.
        CPanel storePanel = store.GetComponent<CPanel>();
        // Clip names CPanel plays on show and hide; each clip added below is 0.3 s long.
        storePanel.show = "StoreIn";
        storePanel.hide = "StoreOut";
        Animation storeAnimation = store.GetComponent<Animation>();
        storeAnimation.AddClip(new AnimationClip { length = 0.3f }, "StoreIn");
        storeAnimation.AddClip(new AnimationClip { length = 0.3f }, "StoreOut");
        // StoreManager holds the store page's CanvasGroup.
        storeManager.storeCanvasGroup = store.GetComponent<CanvasGroup>();
        NewText(store, "StoreTitle", "STORE");
        // StoreManager.Gold takes the Text found on the StoreGold object.
        storeManager.Gold = UpadteCoins(store, "StoreGold").GetComponent<Text>();
        // The progress bar and the debug text both start hidden.
        storeManager.iapProgressBar = Obj("IAPProgressBar", store, false);
        storeManager.testDebug = NewText(Obj("StoreDebug", store, false), "StoreDebugText");
        store.AddComponent<RecordAssetCount>();

        GameObject scroll = Obj("StoreScroll", store);
        ScrollRect rect = scroll.AddComponent<ScrollRect>();
        GameObject items = Obj("StoreItems", scroll);
        // The ScrollRect's content is the StoreItems object.
        rect.content = items.GetComponent<RectTransform>();

        // Powerups and lives for coins: StoreManager.PurchasePowerups(1..9).
        string[] names = { "Candy Smasher x6", "Color Fate x4", "Shake Shaker x4", "Exploding Surprise x6", "Switch x3", "-", "Magic Finger x8", "Life x1", "Lives refill" };
        // Keys are read at index i - 1. Item 6 is "-" with a null key and is skipped; items 8 and
        // 9 are lives and have no key.
        string[] keys = { "cut", "colorFlip", "shake", "freeBomb", "switch", null, "finger", null, null };
        for (int i = 1; i <= 9; i++)
        {
            if (i == 6)
                continue;
            // At i = 7, for example, StoreItem7 calls PurchasePowerups(7), takes the label "Magic
            // Finger x8 - 30 coins" from PowerupPrices[6] and gets the count key finger. At i = 8
            // the label is "Life x1 - 5 coins" and there is no count.
            Button item = NewButton(items, "StoreItem" + i).On(storeManager, "PurchasePowerups", i);
            NewText(item.gameObject, "StoreItem" + i + "Label", names[i - 1] + " - " + PowerupPrices[i - 1] + " coins");
            string key = keys[i - 1];
            if (key != null)
                storeCounts[key] = NewText(item.gameObject, "StoreCount_" + key);
        }
        // Store item 2 counts under colorFlip, while the colour booster's id is colorchanger. This
        // extra label under StoreItems gives that booster a store label too.
        storeCounts["colorchanger"] = NewText(items, "StoreCount_colorchanger");

        // Item counts: one ItemCount on each store item and one on each booster button, both
        // writing the store's and the field's label, so whichever screen is open refreshes both.
        foreach (KeyValuePair<string, Text> kv in storeCounts)
        {
            ItemCount fieldCount;
            itemCounts.TryGetValue(kv.Key, out fieldCount);
            // For a key with a booster (cut, shake, finger, switch, colorchanger), the booster's
            // ItemCount gets this store label and the new ItemCount shares the booster's field
            // label. colorFlip and freeBomb have no booster, so an inactive FieldCount_ text under
            // the store label serves as their field label.
            Text fieldLabel = fieldCount != null ? fieldCount.labelField : NewText(kv.Value.gameObject, "FieldCount_" + kv.Key, "", false);
            if (fieldCount != null)
                fieldCount.labelstore = kv.Value;
            ItemCount count = kv.Value.gameObject.AddComponent<ItemCount>();
            count.itemID = kv.Key;
            count.labelstore = kv.Value;
            count.labelField = fieldLabel;
        }

        // A badge on the smasher while the player holds many of them; buying smashers refreshes it.
        ItemMask mask = Obj("SmasherBadge", items).AddComponent<ItemMask>();
        mask.itemID = "cut";
        // An ItemMask for cut with value 10; its badge icon starts inactive.
        mask.value = 10;
        Obj("SmasherBadgeIcon", mask.gameObject, false);
        // Transform.Find searches only StoreItems' direct children. Refresh is added after
        // PurchasePowerups(1), so it follows the purchase on the same press.
        items.transform.Find("StoreItem1").GetComponent<Button>().On(mask, "Refresh");

        // Coin packs through billing (answered unpaid here): IAP products 0-7.
        string[] packs = { "300 coins", "700 coins", "1000 coins", "1500 coins", "4000 coins", "18000 coins", "50000 coins", "Lives refill" };
        for (int i = 1; i <= 8; i++)
        {
            // i = 8 is named LifeRefillPack; i = 1 to 7 give CoinPack1 to CoinPack7.
            string name = i == 8 ? "LifeRefillPack" : "CoinPack" + i;
            // Sets the pack index first, then asks SocialManager for "IAP".
            Button pack = NewButton(items, name).On(storeManager, "SetIndex", i).On(socialManager, "CallCheckNCall", "IAP");
            NewText(pack.gameObject, name + "Label", packs[i - 1]);
            // The mask's itemID runs from Pack_1 to Pack_8.
            pack.gameObject.AddComponent<BuyButtonMask>().itemID = "Pack_" + i;
        }
        NewButton(items, "RemoveAdsButton", "Remove ads").On(storeManager, "RemoveAdsBuyButton");
        NewButton(items, "RestorePurchasesButton", "Restore purchases").On(storeManager, "RestoringPurchases");

        Button arrow = NewButton(store, "StoreScrollArrow");
        ResetScrollPosition reset = store.AddComponent<ResetScrollPosition>();
        reset.scrollType = ResetScrollPosition.Scroll_Panel.coin;
        reset.downArrow = arrow.gameObject;
        reset.contentObject = scroll;
        // The arrow calls SlideDownUP on a ResetScrollPosition set to coin.
        arrow.On(reset, "SlideDownUP");

        // Back to the page before; a popup that sent the player here opens again.
        NewButton(store, "StoreBackButton", "Back").On(ui, "ShowPreviousPage").gameObject.AddComponent<SelectivePage>();
    }

    // ---- the mailbox ---------------------------------------------------------------------

    static void BuildMailBox()
    {
        // Active at load: FacebookManager's login polls through MailBoxManagerNew.instance (Awake).
        GameObject page = Page("MailBoxPanel", true);
        ui.mailBoxPanel = page;
        // MailBoxManagerNew's notification image is the marker made on the title's mail button.
        MailBoxManagerNew mail = page.AddComponent<MailBoxManagerNew>();
        mail.mailNotificationImg = mailNotification;
        NewText(page, "MailBoxTitle", "MAILBOX");
        // StoreManager.mailBoxLife is a text on the mailbox page.
        storeManager.mailBoxLife = NewText(page, "MailBoxGold");
        mail.MainBtnImg = NewImage(page, "MailBoxHeader");
        // Three headers in tab order: gifts, requests, ask.
        mail.mainBtnImgList = new List<Sprite> { Sprite("GiftsHeader"), Sprite("RequestsHeader"), Sprite("AskHeader") };
        mail.LifediamondsImagesList = new List<Sprite> { Sprite("GoldIcon"), Sprite("LifeIcon") };

        // The tabs: 0 gifts, 1 requests, 2 ask (same order as their contents).
        string[] tabs = { "GiftTab", "RequestTab", "AskTab" };
        string[] labels = { "Gifts", "Requests", "Ask" };
        for (int i = 0; i < 3; i++)
        {
            // Each tab passes its index: GiftTab 0, RequestTab 1, AskTab 2. The tabText list has
            // to exist already.
            Button tab = NewButton(page, tabs[i]).On(mail, "MainButtons", i);
            Text text = NewText(tab.gameObject, tabs[i] + "Text", labels[i]);
            text.gameObject.AddComponent<Outline>();
            mail.tabText.Add(text);
        }

        GameObject view = Obj("MailScrollView", page);
        mail.currentScrollRect = view.AddComponent<ScrollRect>();
        // The contents hold only the rows; their names tell the tab (MailBoxManagerNew reads them).
        GameObject gifts = Obj("Gifts", view);
        GameObject requests = Obj("Requests", view);
        // Ask sits on the page itself, not inside the scroll view like Gifts and Requests.
        GameObject ask = Obj("Ask", page);
        mail.scrollContentsList = new List<GameObject> { gifts, requests, ask };
        NewButton(ask, "AskLifeButton", "Ask for a life").On(mail, "AskLife");
        NewButton(ask, "AskGoldButton", "Ask for gold").On(mail, "AskDiamonds");

        // The three empty-state texts start inactive.
        mail.giftsText = NewText(page, "NoGiftsText", "No gifts yet.", false).gameObject;
        mail.requestText = NewText(page, "NoRequestsText", "No requests yet.", false).gameObject;
        mail.noInternet = NewText(page, "MailNoInternetText", "No Internet Connection!", false).gameObject;

        Button accept = NewButton(page, "AcceptButton").On(mail, "AcceptButton");
        mail.acceptButton = accept.gameObject;
        mail.acceptBtnText = NewText(accept.gameObject, "AcceptButtonText", "Accept");
        Button selectAll = NewButton(page, "SelectAllButton").On(mail, "SelectAllToggleBtn");
        mail.selectallBtntoggle = Add<Toggle>(selectAll.gameObject, "SelectAllToggle");
        // The select-all button object serves as both checkButton and CheckAllButton; its Toggle
        // is on a child.
        mail.checkButton = selectAll.gameObject;
        mail.CheckAllButton = selectAll.gameObject;
        mail.commonBtnsList = new List<GameObject> { accept.gameObject, selectAll.gameObject };

        // Index 0 makes gift rows and index 1 makes request rows.
        mail.prefabsList = new List<GameObject> { MailRowPrefab("GiftRow"), MailRowPrefab("RequestRow") };

        // Back closes the mailbox through UIServer.DisableMailBoxPanel.
        NewButton(page, "MailBoxBackButton", "Back").On(ui, "DisableMailBoxPanel");
        Fill(mail);
    }

    /// <summary>A mailbox row: its message, item picture, the friend's picture and a select toggle
    /// wired to the row's own MailBoxFieldNew.</summary>
    static GameObject MailRowPrefab(string name)
    {
        GameObject row = Obj(name);
        row.AddComponent<Image>().sprite = Sprite(name);
        MailBoxFieldNew field = row.AddComponent<MailBoxFieldNew>();
        field.msg = NewText(row, name + "Message");
        field.itemImg = NewImage(row, name + "Item");
        field.fbImg = NewImage(row, name + "Picture");
        Toggle toggle = Add<Toggle>(row, name + "Toggle");
        // The Toggle's change calls SelectItem on the row's own MailBoxFieldNew. It is wired
        // before MakePrefab, so the prefab carries the call.
        toggle.onValueChanged.AddPersistentListener(field, "SelectItem");
        return Engine.MakePrefab(row);
    }

    // ---- the friends' leaderboard --------------------------------------------------------

    static void BuildLeaderBoard()
    {
        GameObject page = Page("LeaderBoard");
        NewText(page, "LeaderBoardTitle", "FRIENDS");
        LeaderBoardPlayersPanel panel = page.AddComponent<LeaderBoardPlayersPanel>();
        // Five player slots, each an inactive image with its name and score texts.
        panel.playersInfo = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            panel.playersInfo[i] = NewImage(page, "LeaderBoardPlayer" + (i + 1), false).gameObject;
            NewText(panel.playersInfo[i], "LeaderBoardPlayer" + (i + 1) + "Name");
            NewText(panel.playersInfo[i], "LeaderBoardPlayer" + (i + 1) + "Score");
        }
        // The sign-in, loading, no-internet, no-friends and high-score states all start inactive.
        panel.signIn = Obj("LeaderBoardSignIn", page, false);
        NewButton(panel.signIn, "LeaderBoardLoginButton", "Log in").On(socialManager, "CallCheckNCall", "Flogin");
        panel.loading = NewText(page, "LeaderBoardLoading", "Loading...", false).gameObject;
        panel.noInternet = NewText(page, "LeaderBoardNoInternet", "No Internet Connection!", false).gameObject;
        panel.noFriendsFound = NewText(page, "LeaderBoardNoFriends", "No friends have played this level yet.", false).gameObject;
        panel.highScore = NewText(page, "LeaderBoardHighScore", "High scores", false).gameObject;
        // FBLeaderBoardManager is given this panel to write into.
        fbLeaderBoard._leaderboardPlayersPanelScript = panel;

        // The progress object starts inactive and holds two texts.
        leaderboardManager.leaderBoardProgress = Obj("LeaderBoardProgress", page, false);
        leaderboardManager.testCurrentScore = NewText(leaderboardManager.leaderBoardProgress, "LeaderBoardCurrentScore");
        leaderboardManager.leaderBoardProgressText = NewText(leaderboardManager.leaderBoardProgress, "LeaderBoardProgressText");

        // Back goes to the previous page, not to a page named here.
        NewButton(page, "LeaderBoardBackButton", "Back").On(ui, "ShowPreviousPage");
    }

    // ---- achievements --------------------------------------------------------------------

    static void BuildAchievements()
    {
        GameObject page = Page("Achievements");
        NewText(page, "AchievementsTitle", "ACHIEVEMENTS");
        // The AchievementsGold text, passed to every ClaimCoins as goldCount.
        Text coins = Add<UpadteCoins>(page, "AchievementsGold").GetComponent<Text>();

        DisplayAchievemenetDetails all = page.AddComponent<DisplayAchievemenetDetails>();
        all.images = Sprites("AchievementPanel", 2);
        // Twenty slots for the panels made below.
        all.achievementPanels = new GameObject[20];

        GameObject scroll = Obj("AchievementsScroll", page);
        scroll.AddComponent<ScrollRect>();
        GameObject list = Obj("AchievementsList", scroll);
        scroll.GetComponent<ScrollRect>().content = list.GetComponent<RectTransform>();
        for (int i = 1; i <= 20; i++)
        {
            string n = "Achievement_" + i;
            GameObject panel = Obj(n, list);
            panel.AddComponent<Image>().sprite = Sprite(n);
            // Made first so it is child 0, ahead of every text and image added after it.
            NewImage(panel, n + "_Icon");   // child 0: the icon
            DisplayParticularDetails details = panel.AddComponent<DisplayParticularDetails>();
            // Achievement_1 gets enum value 0 and Achievement_20 gets value 19.
            details.achievementType = (DisplayParticularDetails.achievement)(i - 1);
            details.achievementImages = Sprite(n + "_Done");
            details.lockedImage = Sprite("Locked");
            // The same done and locked panel backgrounds as the list's.
            details.images = all.images;
            details.title = NewText(panel, n + "_Title");
            details.content = NewText(panel, n + "_Content");
            details.reward = NewText(panel, n + "_Reward", "Reward");
            details.goldCount = NewText(panel, n + "_Coins");
            details.coin = NewImage(panel, n + "_CoinIcon").gameObject;
            details.recurringStar = NewImage(panel, n + "_Recurring", false).gameObject;
            // Claim starts inactive; a press calls ChangeClaimStatus.
            Button claim = NewButton(panel, "Claim_" + i, "Claim", false).On(details, "ChangeClaimStatus");
            ClaimCoins claimCoins = claim.gameObject.AddComponent<ClaimCoins>();
            // ClaimCoins reads the panel's coin text and the page's gold text.
            claimCoins.goldAmount = details.goldCount;
            claimCoins.goldCount = coins;
            details.claim = claim.gameObject;
            all.achievementPanels[i - 1] = panel;
        }

        Button arrow = NewButton(page, "AchievementsScrollArrow");
        ResetScrollPosition reset = page.AddComponent<ResetScrollPosition>();
        reset.scrollType = ResetScrollPosition.Scroll_Panel.achievement;
        reset.downArrow = arrow.gameObject;
        reset.contentObject = scroll;
        // The arrow calls SlideDownUP on a ResetScrollPosition set to achievement.
        arrow.On(reset, "SlideDownUP");

        // Back goes to the title page by name, unlike the leaderboard's ShowPreviousPage.
        NewButton(page, "AchievementsBackButton", "Back").On(ui, "ShowPage", "TitleScreen");
    }
}
