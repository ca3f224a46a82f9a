/*
 * Builds the "game" scene's interface as object trees in code. Build makes the tutorial manager,
 * the tutorial screens and the GameUI canvas with its UIController, and fills the controllers'
 * fields with labels, images, animators, toggles and buttons whose listeners call controller
 * methods. Small helpers (Node, Label, Img, Anim, Btn, Switch, Tab, Page, Panel) create named
 * children under a parent. Panel and the tutorial, gem and magnet builders also record their
 * objects in Screens. Objects used as prefabs (mission marker, progress bar, news pieces and
 * cards) are built once, cached in static fields and reused by later builds while they still
 * exist.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The "game" scene's interface as Unity's editor would have saved it: the tutorial manager and its
// screens, and GameUI with the HUD, menus, pause, death screens and popups, their buttons wired.
public static class GameUI
{
    // The screens `show` lists, in build order.
    internal static readonly List<GameObject> Screens = new List<GameObject>();

    /// <summary>
    /// Cached prefab objects. Unity's == reports a destroyed object as null, so a cache whose
    /// object was destroyed is built again on the next use.
    /// </summary>
    private static GameObject _missionMarker, _friendCard, _randomCard, _pageIcon, _newsPage, _newsItem, _progressBar;
    /// <summary>
    /// Holds one challenge card prefab per card type, cached the same way as the fields above.
    /// </summary>
    private static readonly Dictionary<ChallengeCardController.ChallengeCardType, GameObject> ChallengeCards = new Dictionary<ChallengeCardController.ChallengeCardType, GameObject>();

    // The inactive roots in activation order: the tutorial manager, its screens, then GameUI.
    public static GameObject[] Build()
    {
        // Screens is static, so it is emptied first; otherwise a second Build would also list the
        // objects of the previous scene.
        Screens.Clear();
        GameObject manager = BuildTutorialManager();
        GameObject tutorial = BuildTutorialData();
        GameObject gameUI = Scenes.Make("GameUI");
        var canvas = gameUI.AddComponent<Canvas>();
        var ui = gameUI.AddComponent<UIController>();
        Transform t = gameUI.transform;
        ui._uiClickSound = new AudioClip();
        ui._highScoreSound = new AudioClip();
        ui._collectCompletedSound = new AudioClip();
        // The loading panel is the only Panel built active here, so it shows from the scene's
        // first frame.
        ui._loadingPanel = Panel("LoadingPanel", t, true);
        BuildManeuvers(ui, Node("Maneuvers", t).transform);
        ui._damageScreenCanvasGroup = Node("DamageScreen", t).AddComponent<CanvasGroup>();
        // Fully transparent until the controller raises the alpha.
        ui._damageScreenCanvasGroup.alpha = 0f;

        // The pause screen is built before the HUD because the HUD's pause button captures it. The
        // resume button hides the screen before calling PauseToggle, the same method the pause
        // button calls after showing it.
        GameObject pause = Panel("PauseScreen", t);
        ui._hudController = BuildHud(ui, t, pause);
        Btn("ResumeButton", pause.transform, () => pause.SetActive(false), ui.PauseToggle);
        BuildPausePages(ui, pause, canvas);

        // Two death popups, the plain one and the high-score one. Their replay buttons and the
        // replay thumbnails made under them are also handed to the UI controller.
        IngamePopupController death = Popup("DeathScreen", t, ui, false);
        IngamePopupController best = Popup("HighScoreScreen", t, ui, true);
        ui._deathScreen = death.gameObject;
        ui._highScoreDeathScreen = best.gameObject;
        ui._everyplayDeathButton = death._replayButton;
        ui._everyplayHighscoreButton = best._replayButton;
        ui._deathEveryplayThumb = Img("ReplayThumb", death.transform);
        ui._highscoreEveryplayThumb = Img("ReplayThumb", best.transform);
        // Obstacle deaths and water deaths get plain death popups with the same buttons.
        ui._deathObstacleScreen = Popup("ObstacleDeathScreen", t, ui, false).gameObject;
        ui._deathTooLowScreen = Popup("WaterDeathScreen", t, ui, false).gameObject;
        // One list shared by reference. Each challenge popup adds its "Sending..." overlay to it,
        // and the multiplayer panel keeps the same list object as its external overlays.
        var loadings = new List<GameObject>();
        ui._challengeSendDeathScreen = ChallengePopup("ChallengeSentScreen", t, ui, loadings);
        ui._challengeVictoryDeathScreen = ChallengePopup("ChallengeVictoryScreen", t, ui, loadings);
        ui._challengeDefeatDeathScreen = ChallengePopup("ChallengeDefeatScreen", t, ui, loadings);
        ui._challengeDrawDeathScreen = ChallengePopup("ChallengeDrawScreen", t, ui, loadings);
        ui._rescuePopup = BuildRescue(t);
        ui._rateScreen = BuildRate(ui, t);
        ui._screenUnlockManager = BuildUnlockScreens(ui, t);
        BuildCharacterUnlock(ui, t);

        ui._giftScreen = Panel("GiftScreen", t);
        ui._giftScreen.AddComponent<GiftScreenController>()._scratchAnimator = Anim("Scratch", ui._giftScreen.transform);
        Label("Title", ui._giftScreen.transform, "A gift for you!");
        Btn("GiftCloseButton", ui._giftScreen.transform, Close(ui._giftScreen));
        ui._sharkModePopup = Panel("SharkModePopup", t);
        Label("Question", ui._sharkModePopup.transform, "Surf as the shark?");
        Btn("SharkYesButton", ui._sharkModePopup.transform, ui.SharkModeYes);
        Btn("SharkNoButton", ui._sharkModePopup.transform, ui.SharkModeNo);
        ui._errorPopup = Panel("ErrorPopup", t);
        Label("Message", ui._errorPopup.transform, "Network error");
        Btn("ErrorOkButton", ui._errorPopup.transform, Close(ui._errorPopup));
        // Must come before BuildMainMenu, whose multiplayer button reads ui._multiplayerPanel at
        // the moment it is wired.
        ui._multiplayerPanel = BuildMultiplayer(t, loadings);

        // Built last: the menu's buttons open screens it builds itself and the multiplayer panel
        // set just above.
        BuildMainMenu(ui, t);
        // Returned in the order the scene builder activates them.
        return new[] { manager, tutorial, gameUI };
    }

    // An object under parent, active in itself unless told otherwise.
    private static GameObject Node(string name, Transform parent, bool active = true)
    {
        // A child is active in itself by default, but it stays hidden in the scene while an
        // ancestor, such as a root not yet activated, is off.
        GameObject go = Scenes.Make(name, parent);
        go.SetActive(active);
        return go;
    }

    private static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        var label = Node(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Image Img(string name, Transform parent, bool active = true)
    {
        return Node(name, parent, active).AddComponent<Image>();
    }

    private static Animator Anim(string name, Transform parent, bool active = true)
    {
        return Node(name, parent, active).AddComponent<Animator>();
    }

    /// <summary>
    /// Listeners are added in the order given, so a button that both shows a screen and calls a
    /// controller does the two in that order. With no calls the button does nothing until other
    /// code adds a listener, as with the tutorial's NextButton and skip buttons.
    /// </summary>
    private static Button Btn(string name, Transform parent, params UnityAction[] calls)
    {
        var button = Node(name, parent).AddComponent<Button>();
        foreach (UnityAction call in calls)
        {
            button.onClick.AddListener(call);
        }
        return button;
    }

    private static Toggle Switch(string name, Transform parent, UnityAction<bool> call, ToggleGroup group = null)
    {
        GameObject go = Node(name, parent);
        // The Image gives the toggle a graphic. A null call leaves the toggle with no listener,
        // for components on it that react on their own.
        go.AddComponent<Image>();
        var toggle = go.AddComponent<Toggle>();
        toggle.group = group;
        if (call != null)
        {
            toggle.onValueChanged.AddListener(call);
        }
        return toggle;
    }

    // A tab: a grouped toggle that shows its page and lights itself.
    private static Toggle Tab(string name, ToggleGroup group, GameObject page, MenuSettingAndPauseController menu = null)
    {
        // The listener captures look before it exists. It is set below, before the toggle can
        // change, so the listener always finds it.
        SimpleToggleController look = null;
        Toggle tab = Switch(name, group.transform, on =>
        {
            page.SetActive(on);
            look.ToggleButton(on);
        }, group);
        look = tab.gameObject.AddComponent<SimpleToggleController>();
        look._onGraphic = Node("On", tab.transform, false);
        look._menuController = menu;
        return tab;
    }

    // A page scrolled into view, hidden until its tab is chosen.
    private static GameObject Page(string name, Transform parent)
    {
        GameObject page = Node(name, parent, false);
        // PauseScrollController reads each page's RectTransform, so every page is given one.
        page.AddComponent<RectTransform>();
        return page;
    }

    // A screen: an Animator for its in and out animations and a ScreenTransitionAnimator that plays them.
    private static GameObject Panel(string name, Transform parent, bool active = false)
    {
        GameObject go = Node(name, parent, active);
        var screen = go.AddComponent<ScreenTransitionAnimator>();
        screen._animator = go.AddComponent<Animator>();
        screen._inAnim = "AnimateIn";
        screen._outAnim = "AnimateOut";
        // The out animation is given half a second before the screen is treated as closed.
        screen._outAnimTime = 0.5f;
        // Every Panel is listed in Screens.
        Screens.Add(go);
        return go;
    }

    /// <summary>
    /// Open shows a screen at once. Close goes through the screen's ScreenTransitionAnimator, so it
    /// only works on Panels, which every Close here targets.
    /// </summary>
    private static UnityAction Open(GameObject screen) => () => screen.SetActive(true);

    private static UnityAction Close(GameObject screen) => () => screen.GetComponent<ScreenTransitionAnimator>().DisableScreen();

    // A prefab asset: kept out of the world and across loads; its clones start active.
    private static GameObject Prefab(GameObject go)
    {
        EngineHost.MakePrefab(go);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Three numbered keys: "DeathMsgFast" gives DeathMsgFast1, DeathMsgFast2 and DeathMsgFast3.
    /// </summary>
    private static List<string> Terms(string prefix) => new List<string> { prefix + "1", prefix + "2", prefix + "3" };

    // ---- Tutorial ----

    // The track prefabs are the world's (the scene builder sets them).
    private static GameObject BuildTutorialManager()
    {
        GameObject root = Scenes.Make("TutorialManager");
        var manager = root.AddComponent<TutorialManager>();
        manager._countSound = new AudioClip();
        manager._goSound = new AudioClip();
        manager._perfectSound = new AudioClip();
        manager._unlockSound = new AudioClip();
        return root;
    }

    // A tutorial screen typed letter by letter ('#' is a new line); its NextButton closes it.
    private static GameObject Typed(string name, Transform parent, string text)
    {
        GameObject screen = Hint(name, parent, text, true);
        var writer = screen.AddComponent<TypeWriterText>();
        // The Message label is the first Text found, because the NextButton made by Hint carries
        // no Text. The arrow is a separate node for the writer to show.
        writer.ObjectOnType = screen.GetComponentInChildren<Text>();
        writer.ButtonNext = Node("NextArrow", screen.transform);
        return screen;
    }

    private static GameObject Hint(string name, Transform parent, string text, bool button)
    {
        // Hint screens start hidden and are listed in Screens. The NextButton is given no
        // listeners here.
        GameObject screen = Node(name, parent, false);
        Screens.Add(screen);
        Label("Message", screen.transform, text);
        if (button)
        {
            Btn("NextButton", screen.transform);
        }
        return screen;
    }

    private static GameObject BuildTutorialData()
    {
        GameObject root = Scenes.Make("TutorialData");
        // The TutorialData root is listed in Screens as well as each screen under it.
        Screens.Add(root);
        var data = root.AddComponent<TutorialData>();
        Transform t = root.transform;
        data._basicScreen1 = Typed("BasicScreen1", t, "Welcome to the waves!#Tap to start.");
        data._basicScreen2 = Hint("BasicScreen2", t, "Paddle into the wave...", false);
        data._basicScreen3 = Typed("BasicScreen3", t, "Hold to ride up the wave,#let go to come down.");
        data._basicScreen4b = Hint("BasicScreen4b", t, "Hold and let go as the signs pass.", false);
        data._basicScreen5 = Hint("BasicScreen5", t, "Well done!", false);
        data._goText = Label("TutorialGoText", t, "", false);
        data._basicScreen6 = Typed("BasicScreen6", t, "Now stay on the wave#as long as you can.");
        data._basicScreen7 = Hint("BasicScreen7", t, "Keep surfing!", false);
        data._basicScreenFinal = Hint("BasicScreenFinal", t, "You are ready to surf!", true);
        // Hints are not typed, so they break lines with a real newline instead of '#'.
        data._deathScreen = Hint("WaterDeathHint", t, "Don't fall into the water:\nhold to stay on the wave.", true);
        data._obstacleScreen = Hint("ObstacleDeathHint", t, "Watch out for the obstacles!", true);
        data._itemSequenceScreen1 = Hint("ItemScreen1", t, "Time for power-ups!", false);
        data._itemSequenceScreen2 = Typed("ItemScreen2", t, "Collect gems#to power up.");
        data._itemSequenceScreen3 = Typed("ItemScreen3", t, "Three gems of a colour#fill a maneuver.");
        data._itemSequenceScreen4 = Typed("ItemScreen4", t, "Grab the gems ahead.");
        data._itemSequenceScreen5 = Typed("ItemScreen5", t, "All three collected!");
        data._itemSequenceScreen6 = Typed("ItemScreen6", t, "Tap in the sky#to do the trick.");
        data._itemSequenceScreen7 = Typed("ItemScreen7", t, "While it lasts,#obstacles can't stop you.");
        data._itemSequenceScreen8 = Typed("ItemScreen8", t, "Now try it yourself.");
        data._itemSequenceScreen9 = Typed("ItemScreen9", t, "Get ready!");
        data._itemSequenceScreen10 = Hint("ItemScreen10", t, "Great!", false);
        data._itemSequenceScreen11 = Hint("ItemScreen11", t, "Enjoy the waves!", false);
        data._skipButton = Btn("SkipButton", t);
        // The skip button exists from the start but stays hidden.
        data._skipButton.gameObject.SetActive(false);
        data._skipConfirmScreen = Hint("SkipConfirmScreen", t, "Skip the tutorial?", false);
        // The yes and no buttons sit inside the confirm screen and get no listeners here; they are
        // only stored on TutorialData.
        data._skipConfirmYes = Btn("SkipYesButton", data._skipConfirmScreen.transform);
        data._skipConfirmNo = Btn("SkipNoButton", data._skipConfirmScreen.transform);
        return root;
    }

    // ---- In-game ----

    private static HUDController BuildHud(UIController ui, Transform parent, GameObject pause)
    {
        // The HUD is a hidden Panel; the main menu's Play button turns it on.
        GameObject go = Panel("HUD", parent);
        var hud = go.AddComponent<HUDController>();
        Transform t = go.transform;
        hud._goText = Label("GoText", t, "", false);
        hud._goTextPause = Label("ResumeCountdownText", t, "", false);
        // These three labels sit under the HUD but are fields of the UI controller, not of the HUD
        // controller.
        ui._currentScoreTextField = Label("Distance", t, "0M");
        ui._currencyTextField = Label("Coins", t, "0");
        ui._highScoreTextField = Label("HighScore", t);
        hud._division = Img("Division", t);
        hud._countSound = new AudioClip();
        hud._goSound = new AudioClip();
        // The same cached marker prefab is also given to the settings' missions page.
        hud._missionMarkerPrefab = MissionMarker();

        // The panel is stored on the HUD controller inside the expression, and its transform is
        // used as the parent of the children that follow.
        Transform missions = (hud._levelMissions = Panel("LevelMissionsPanel", t)).transform;
        hud._levelLabel = Label("Level", missions);
        hud._missionLabel = Label("Mission", missions);
        hud._startMissionMarkerList = Node("Markers", missions);
        Transform completed = (hud._missionCompletedPanel = Panel("MissionCompletedPanel", t)).transform;
        hud._missionCompletedLabel = Label("Mission", completed);
        hud._missionCompletedList = Node("Markers", completed);
        Transform levelUp = (hud._levelUpPanel = Panel("LevelUpPanel", t)).transform;
        hud._levelUpMissionMarkerList = Node("Markers", levelUp);
        hud._oldLevelLabel = Label("OldLevel", levelUp);
        hud._levelUpLevelLabel = Label("NewLevel", levelUp);
        hud._deathMarkerMsg = Panel("LastWipeoutMsg", t);
        hud._deathMarkerMsgText = Label("Message", hud._deathMarkerMsg.transform);
        hud._highScoreMarkerMsg = Panel("HighScoreMarkerMsg", t);
        hud._highScoreMarkerMsgText = Label("Message", hud._highScoreMarkerMsg.transform);

        // A plain node, not a Panel, so it has no transition animator and is not listed in
        // Screens.
        hud._nutritionPanel = Node("NutritionPanel", t, false);
        hud._nutritionPanel.AddComponent<NutritionBarController>()._barFill = Img("Fill", hud._nutritionPanel.transform);
        Transform enemy = (hud._enemyPopup = Panel("RivalPopup", t)).transform;
        hud._enemyPhoto = Img("Photo", enemy);
        hud._enemyNameText = Label("Name", enemy);
        hud._enemyScore = Node("Score", enemy);
        hud._enemyScoreText = Label("Value", hud._enemyScore.transform);

        // Shows the pause screen first, then calls PauseToggle.
        Btn("PauseButton", t, () => pause.SetActive(true), ui.PauseToggle);
        return hud;
    }

    private static GameObject MissionMarker()
    {
        // Built on the first call only; later calls return the same object.
        if (_missionMarker == null)
        {
            _missionMarker = Scenes.Make("MissionMarker");
            _missionMarker.AddComponent<Image>();
            _missionMarker.AddComponent<Animator>();
            Prefab(_missionMarker);
        }
        return _missionMarker;
    }

    // A maneuver's gems: slots whose parents animate, the timer root and fill, and its two messages.
    private static (GameObject panel, List<GameObject> gems, GameObject root, Image fill, Animator text, Animator on) Gems(string name, Transform parent, int count)
    {
        // Gems("Pipe", t, 4) makes PipeGems with Slot1 to Slot4, each an Animator holding a Gem
        // image, plus PipeReadyMsg and PipeOnMsg. The returned gem list holds the Gem objects, not
        // their animated slots.
        GameObject panel = Node(name + "Gems", parent, false);
        Screens.Add(panel);
        var gems = new List<GameObject>();
        for (int i = 1; i <= count; i++)
        {
            Transform slot = Anim("Slot" + i, panel.transform).transform;
            gems.Add(Img("Gem", slot).gameObject);
        }
        // The timer root and fill start hidden; the fill also gets its own Animator.
        Animator root = Anim("TimerRoot", panel.transform, false);
        Image fill = Img("TimerFill", panel.transform, false);
        fill.gameObject.AddComponent<Animator>();
        // Both messages go under parent, beside the panel rather than inside it, and are listed in
        // Screens with it.
        Animator text = Anim(name + "ReadyMsg", parent, false);
        Animator on = Anim(name + "OnMsg", parent, false);
        Screens.Add(text.gameObject);
        Screens.Add(on.gameObject);
        return (panel, gems, root.gameObject, fill, text, on);
    }

    private static void BuildManeuvers(UIController ui, Transform t)
    {
        (ui._purpleSquaresPanel, ui._purpleSquaresList, ui._invincibleTimerRoot, ui._invincibleTimerFill, ui._jumpTextAnimator, ui._jumpActivatedTextAnimator) = Gems("Jump", t, 3);
        (ui._greenBallsPanel, ui._greenBallsList, ui._pipeTimerRoot, ui._pipeTimerFill, ui._greenballsTextAnimator, ui._greenballsActivatedTextAnimator) = Gems("Pipe", t, 4);
        (ui._cutbackPanel, ui._cutbackList, ui._cutbackTimerRoot, ui._cutbackTimerFill, ui._cutbackTextAnimator, ui._cutbackActivatedTextAnimator) = Gems("Cutback", t, 5);
        (ui._backflipPanel, ui._backflipList, ui._backflipTimerRoot, ui._backflipTimerFill, ui._backflipTextAnimator, ui._backflipActivatedTextAnimator) = Gems("Backflip", t, 3);
        (ui._supermanPanel, ui._supermanList, ui._supermanTimerRoot, ui._supermanTimerFill, ui._supermanTextAnimator, ui._supermanActivatedTextAnimator) = Gems("Superman", t, 3);
        // The magnet has no gems, only a timer; its panel is listed in Screens like the gem
        // panels.
        ui._magneticPanel = Node("MagnetPanel", t, false);
        Screens.Add(ui._magneticPanel);
        ui._magneticTimerRoot = Anim("TimerRoot", ui._magneticPanel.transform, false).gameObject;
        ui._magneticTimerFill = Img("TimerFill", ui._magneticPanel.transform, false);
        ui._magneticTimerFill.gameObject.AddComponent<Animator>();
    }

    // The pause screen's pages, scrolled by the tabs.
    private static void BuildPausePages(UIController ui, GameObject pause, Canvas canvas)
    {
        GameObject pages = Node("Pages", pause.transform);
        pages.AddComponent<RectTransform>();
        var scroll = pages.AddComponent<PauseScrollController>();
        scroll._canvaScreen = canvas;
        // SettingsController is added to the pause screen itself with pause true, so the settings
        // page also gets the quit and restart buttons.
        SettingsPages(pause, pages.transform, ui, true, out List<GameObject> list);
        scroll._screensMenu = list.Select(p => p.GetComponent<RectTransform>()).ToList();
        // The moves line up by index with the pages SettingsPages returns: settings, missions,
        // language, tutorial, statistics, credits.
        UnityAction[] moves = { scroll.GoToSettings, scroll.GoToMissions, scroll.GoToLanguage, scroll.GoToTutorial, scroll.GoToStatistics, scroll.GoToCredits };
        for (int i = 0; i < list.Count; i++)
        {
            GameObject page = list[i];
            // "SettingsPage" gives a button named "SettingsTab". A tab first shows its own page
            // and hides the other five, then scrolls to it. page is a new variable on each pass,
            // so each tab keeps its own page.
            Btn(page.name.Replace("Page", "Tab"), pause.transform, () => list.ForEach(p => p.SetActive(p == page)), moves[i]);
        }
        // The settings page is the one shown when the pause screen first opens.
        list[0].SetActive(true);
    }

    // The settings pages shared by the pause screen and the main menu's settings screen.
    private static SettingsController SettingsPages(GameObject screen, Transform parent, UIController ui, bool pause, out List<GameObject> pages)
    {
        var settings = screen.AddComponent<SettingsController>();
        settings._isPauseSettings = pause;
        GameObject page = Page("SettingsPage", parent);
        Transform t = page.transform;
        settings._bgmButton = SettingSwitch("MusicToggle", t, settings.ToggleBGM);
        settings._sfxButton = SettingSwitch("SoundToggle", t, settings.ToggleSFX);
        settings._notificationButton = SettingSwitch("NotificationsToggle", t, settings.ToggleNotifications);
        settings._gamecenterButton = SettingSwitch("GameServicesToggle", t, settings.ToggleGameServices);
        settings._replayButton = SettingSwitch("ReplayToggle", t, settings.ToggleReplay);
        settings._invertedControlButton = SettingSwitch("InvertControlsToggle", t, settings.ToggleInvertedControl);
        settings._restorePurchasesButton = Btn("RestorePurchasesButton", t, settings.RestorePurchases);
        settings._clickSound = new AudioClip();
        settings._divisionLine = Node("DivisionLine", t);
        if (pause)
        {
            // Quit and restart exist only on the pause version of the pages.
            settings.BackButtom = Btn("QuitRunButton", t, ui.RestartGameToMainMenu);
            settings.RestartButton = Btn("RestartButton", t, ui.RestartGame);
        }

        GameObject missions = Page("MissionsPage", parent);
        settings._levelLabel = Label("Level", missions.transform);
        // Three mission labels, each with a hidden "done" label under it. The loop counts from 1
        // for the names, so the list index is i - 1.
        settings._missionLabel = new List<Text>();
        settings._missionLabelMarker = new List<GameObject>();
        for (int i = 1; i <= 3; i++)
        {
            settings._missionLabel.Add(Label("Mission" + i, missions.transform));
            settings._missionLabelMarker.Add(Label("Done", settings._missionLabel[i - 1].transform, "done", false).gameObject);
        }
        settings._missionMarkerList = Node("Markers", missions.transform);
        settings._missionMarkerPrefab = MissionMarker();

        GameObject language = Page("LanguagePage", parent);
        var languages = language.AddComponent<LanguageController>();
        // The confirm popup is created active inside the hidden language page; its yes and no
        // buttons call the LanguageController.
        GameObject confirm = Node("LanguageConfirmPopup", language.transform);
        Label("Question", confirm.transform, "Change the language?");
        Btn("LanguageYesButton", confirm.transform, languages.ConfirmChange);
        Btn("LanguageNoButton", confirm.transform, languages.CancelChange);
        languages._popConfirmation = confirm;
        foreach (string name in new[] { "English", "Portuguese", "Spanish" })
        {
            // The language toggles have no listener of their own. Each carries its language name
            // and the shared controller.
            var choice = Switch(name + "Toggle", language.transform, null).gameObject.AddComponent<ButtonLanguageContoller>();
            choice._languageName = name;
            choice._languageController = languages;
        }

        GameObject tutorial = Page("TutorialPage", parent);
        Btn("ReplayTutorialButton", tutorial.transform, settings.ResetTutorial);
        Btn("ReplayBasicTutorialButton", tutorial.transform, settings.ResetBasicTutorial);
        Btn("ReplayItemTutorialButton", tutorial.transform, settings.ResetItemSequenceTutorial);

        GameObject statsPage = Page("StatsPage", parent);
        var stats = statsPage.AddComponent<StatsController>();
        // Stat("Meters") makes a label named and reading Meters with a Value label under it, and
        // returns the Value label for the stats controller to fill.
        Text Stat(string name) => Label("Value", Label(name, statsPage.transform, name).transform);
        stats._totalMeters = Stat("Meters");
        stats._totalWipeouts = Stat("Wipeouts");
        stats._totalAerials = Stat("Aerials");
        stats._totalCoins = Stat("Coins");
        stats._totalHits = Stat("Hits");
        stats._totalGems = Stat("Gems");
        stats._totalBarrel = Stat("Barrels");
        stats._totalBackflip = Stat("Backflips");
        stats._totalSuperman = Stat("Supermans");
        stats._total360 = Stat("Spins");
        stats._totalMagnet = Stat("Magnets");

        GameObject credits = Page("CreditsPage", parent);
        Label("Credits", credits.transform, "Thanks for playing!");
        // Callers depend on this order. The pause tabs pair it by index with the scroll moves, and
        // the settings screen puts the developer buttons on pages[5], the credits page.
        pages = new List<GameObject> { page, missions, language, tutorial, statsPage, credits };
        return settings;
    }

    // The hidden developer buttons on the settings' credits page.
    private static void BuildHacks(Transform parent)
    {
        // Each button calls the hack component's method, and its object is also stored on that
        // component.
        var hack = Node("Hacks", parent).AddComponent<SettingsControllerHack>();
        Transform t = hack.transform;
        hack.buttomResetSave = Btn("HackResetSaveButton", t, hack.ResetSave).gameObject;
        hack.buttomAddCoins = Btn("HackAddCoinsButton", t, hack.AddCoinsHack).gameObject;
        hack.buttomUpLevel = Btn("HackLevelUpButton", t, hack.UpLevel).gameObject;
        hack.buttomResetLevel = Btn("HackResetLevelButton", t, hack.ResetLevel).gameObject;
    }

    private static Toggle SettingSwitch(string name, Transform parent, UnityAction<bool> call)
    {
        Toggle toggle = Switch(name, parent, call);
        var look = toggle.gameObject.AddComponent<SettingsToggleButtonController>();
        look._toggle = toggle;
        // A setting toggle starts with its Off graphic shown and On hidden, until its controller
        // sets them.
        look._onGraphic = Node("On", toggle.transform, false);
        look._offGraphic = Node("Off", toggle.transform);
        return toggle;
    }

    // A death or high-score screen with its messages and buttons.
    private static IngamePopupController Popup(string name, Transform parent, UIController ui, bool highScore)
    {
        GameObject screen = Panel(name, parent);
        var popup = screen.AddComponent<IngamePopupController>();
        Transform t = screen.transform;
        popup._isHighscore = highScore;
        popup._currentScoreText = Label("Distance", t);
        popup._highScoreText = Label("Best", t);
        if (highScore)
        {
            // Only the high-score screen has a Difference label.
            popup._differenceText = Label("Difference", t);
        }
        popup._deathMsgLabel = Label("Message", t);
        // Each message list holds three keys, from the prefix followed by 1, 2 and 3.
        popup._fastDeathMsgsList = Terms("DeathMsgFast");
        popup._regularDeathMsgList = Terms("DeathMsgRegular");
        popup._closeToHSDeathMsgList = Terms("DeathMsgClose");
        popup._highScoreMsgList = Terms("HighScoreMsg");
        Btn("RetryButton", t, ui.RestartGame);
        Btn("MenuButton", t, ui.RestartGameToMainMenu);
        Btn("ShareButton", t, popup.ShareScreenShotUsingShareSheet);
        Btn("LeaderboardButton", t, popup.LeaderboardScreen);
        // The replay button's object is kept on the popup so Build can hand it to the UI
        // controller.
        popup._replayButton = Btn("ReplayButton", t, ui.ShowEveryplayModal).gameObject;
        return popup;
    }

    private static GameObject ChallengePopup(string name, Transform parent, UIController ui, List<GameObject> loadings)
    {
        GameObject screen = Panel(name, parent);
        var popup = screen.AddComponent<IngamePopupController>();
        Transform t = screen.transform;
        popup._isChallengeScreen = true;
        popup._currentScoreText = Label("Distance", t);
        popup._enemyName = Label("RivalName", t);
        popup._enemyScore = Label("RivalScore", t);
        popup._differenceText = Label("Difference", t);
        // The "Sending..." label starts hidden and goes into the shared list, so the multiplayer
        // controller reaches the overlays of all four challenge popups.
        popup._networkLoading = Label("Loading", t, "Sending...", false).gameObject;
        loadings.Add(popup._networkLoading);
        Btn("ChallengeDoneButton", t, ui.RestartGameToMainMenu);
        // Returns the screen object, because the UI controller's fields for these screens hold
        // GameObjects.
        return screen;
    }

    // The second-chance popup; its AdvertisingController closes it by deactivating the same object.
    private static RescuePOPController BuildRescue(Transform parent)
    {
        GameObject screen = Panel("RescuePopup", parent);
        var rescue = screen.AddComponent<RescuePOPController>();
        var ads = screen.AddComponent<AdvertisingController>();
        Transform t = screen.transform;
        rescue._infoMsgTotalTravelledDistance = Label("Message", t);
        rescue._valueTotalTravelledDistance = Label("Distance", t);
        rescue._valueRescue = Label("Price", t);
        // A rescue is priced at 500.
        rescue._valueOfRescue = 500;
        rescue._rescueFill = Img("TimerFill", t);
        rescue._coinButton = Btn("RescueCoinButton", t, rescue.Acept).gameObject;
        // The watch-video button is stored on the advertising component, and its object also on
        // the rescue controller.
        ads.watchIT = Btn("WatchVideoButton", t, ads.ShowRewardAds);
        rescue._watchItButton = ads.watchIT.gameObject;
        rescue._soundRescue = new AudioClip();
        Btn("NoThanksButton", t, rescue.Cancel);
        return rescue;
    }

    private static GameObject BuildRate(UIController ui, Transform parent)
    {
        GameObject screen = Panel("RateScreen", parent);
        var rate = screen.AddComponent<RateScreenController>();
        Transform t = screen.transform;
        Label("Question", t, "Enjoying the waves?");
        // Each sub-panel starts hidden. Each button only shows its own sub-panel and neither hides
        // the other.
        rate._stoked = Node("StokedPanel", t, false);
        rate._bored = Node("BoredPanel", t, false);
        Btn("StokedButton", t, () => rate._stoked.SetActive(true));
        Btn("BoredButton", t, () => rate._bored.SetActive(true));
        Label("Question", rate._stoked.transform, "Rate the game?");
        Btn("RateYesButton", rate._stoked.transform, ui.RateScreenYesRate);
        Btn("RateNoButton", rate._stoked.transform, ui.RateScreenNoRate);
        Label("Question", rate._bored.transform, "Tell us what to improve?");
        Btn("FeedbackYesButton", rate._bored.transform, ui.RateScreenYesHelpshift);
        Btn("FeedbackNoButton", rate._bored.transform, ui.RateScreenNoHelpshift);
        return screen;
    }

    private static ScreenUnlockManager BuildUnlockScreens(UIController ui, Transform parent)
    {
        // The holder is a hidden plain node and is not listed. Its unlock screens for levels 2, 3
        // and 4 are Panels, so they are listed in Screens.
        GameObject holder = Node("UnlockScreens", parent, false);
        var manager = holder.AddComponent<ScreenUnlockManager>();
        manager.unlockScreens = new List<ScreenUnlockController>();
        foreach (int level in new[] { 2, 3, 4 })
        {
            GameObject screen = Panel("UnlockScreenLevel" + level, holder.transform);
            var unlock = screen.AddComponent<ScreenUnlockController>();
            unlock.enableLevel = level;
            Label("Message", screen.transform, "Level " + level + " unlocked!");
            Btn("UnlockContinueButton", screen.transform, ui.SkipScreenUnlock);
            manager.unlockScreens.Add(unlock);
        }
        return manager;
    }

    private static void BuildCharacterUnlock(UIController ui, Transform parent)
    {
        ui._characterUnlockedMsg = Panel("CharacterUnlockedMsg", parent);
        Label("Message", ui._characterUnlockedMsg.transform, "New surfer unlocked!");
        ui._characterUnlockDeathScreen = Panel("CharacterUnlockScreen", parent);
        Transform t = ui._characterUnlockDeathScreen.transform;
        // Two hidden objects per surfer name, an image then a name label, so parts[2k] is the
        // image and parts[2k+1] the name for the k-th name. The assignments below read ten
        // entries, so SurferNames needs at least five, in the order of these fields.
        GameObject[] parts = Prefabs.SurferNames.SelectMany(n => new[] { Img(n + "Image", t, false).gameObject, Label(n + "Name", t, n, false).gameObject }).ToArray();
        (ui._robImage, ui._robName, ui._jjImage, ui._jjName, ui._buttonsImage, ui._buttonsName) = (parts[0], parts[1], parts[2], parts[3], parts[4], parts[5]);
        (ui._samoaImage, ui._samoaName, ui._kateImage, ui._kateName) = (parts[6], parts[7], parts[8], parts[9]);
        // The continue button is created last, after the surfers' images and names.
        Btn("CharacterContinueButton", t, ui.SkipCharacterUnlock);
    }

    // ---- Menus ----

    // The main menu; its Play button also turns the HUD on, as SharkModeYes does.
    private static void BuildMainMenu(UIController ui, Transform parent)
    {
        // These four screens are built before the menu because its buttons capture them. They are
        // hidden Panels beside the menu under the same root.
        GameObject shop = BuildShop(parent);
        GameObject settings = BuildSettingsScreen(ui, parent);
        GameObject characters = BuildCharacters(ui, parent);
        GameObject news = BuildWhatsNew(parent);

        GameObject menu = Panel("MainMenuPanel", parent);
        // On the always-active root: its OnApplicationQuit must reach it mid-run, when the menu is hidden.
        parent.gameObject.AddComponent<MainMenuController>();
        Transform m = menu.transform;
        ui._mainMenuPanel = menu;
        // One hidden head label per surfer name, in SurferNames order.
        ui._headsList = Prefabs.SurferNames.Select(n => Label(n + "Head", m, n, false).gameObject).ToList();
        // _hudController was set while the HUD was built earlier in Build. The HUD is shown before
        // OnPressStart runs.
        Btn("PlayButton", m, () => ui._hudController.gameObject.SetActive(true), ui.OnPressStart);
        Btn("ShopButton", m, Open(shop));
        Btn("SettingsButton", m, Open(settings));
        Button select = Btn("CharactersButton", m);
        var sign = select.gameObject.AddComponent<CharacterSelectButtonController>();
        sign._notificationSign = Label("NewSign", select.transform, "new", false).gameObject;
        // The notification sign's handler runs before the characters screen opens.
        select.onClick.AddListener(sign.OnClick);
        select.onClick.AddListener(Open(characters));
        Btn("MultiplayerButton", m, Open(ui._multiplayerPanel));
        Btn("WhatsNewButton", m, Open(news));
        Btn("SharkModeButton", m, ui.ShowSharkModePopup);
        // The two reset buttons get no listeners here; the UI controller only holds their objects.
        ui._resetSave1 = Btn("ResetSaveButton1", m).gameObject;
        ui._resetSave2 = Btn("ResetSaveButton2", m).gameObject;
    }

    private static GameObject BuildShop(Transform parent)
    {
        GameObject screen = Panel("ShopScreen", parent);
        var shop = screen.AddComponent<ShopController>();
        Transform t = screen.transform;
        shop._currencyText = Label("Coins", t);
        var tabs = Node("Tabs", t).AddComponent<ToggleGroup>();
        GameObject upgrades = Node("UpgradesPage", t, false);
        GameObject store = Node("SurfshopPage", t, false);
        // Upgrades is the default tab; the surfshop tab is the only other.
        shop._defaultTab = Tab("UpgradesTab", tabs, upgrades);
        shop._nonDefaultTabs = new List<Toggle> { Tab("SurfshopTab", tabs, store) };
        // One upgrade bar for each value of the UpgradeType enum.
        foreach (UpgradeBarController.UpgradeType type in System.Enum.GetValues(typeof(UpgradeBarController.UpgradeType)))
        {
            UpgradeBar(type, upgrades.transform);
        }

        var surfshop = store.AddComponent<SurfshopController>();
        Transform s = store.transform;
        // The same id is the only product in both platforms' product lists.
        surfshop._doubleCoinID = "double_coin";
        surfshop._androidProductIDs = new List<string> { surfshop._doubleCoinID };
        surfshop._iosPruductIDs = new List<string> { surfshop._doubleCoinID };
        surfshop._doubleCoinValueLabel = Label("DoubleCoinPrice", s);
        surfshop._doubleCoinLoadingAnim = Node("DoubleCoinLoading", s);
        surfshop._doubleCoinPurchasedOverlay = Label("DoubleCoinBought", s, "Bought", false).gameObject;
        Btn("DoubleCoinButton", s, surfshop.BuyDoubleCoin);
        surfshop._quadsValue = 1000;
        surfshop._quadsValueLabel = Label("QuadsPrice", s);
        surfshop._quadsPurchasedOverlay = Label("QuadsBought", s, "Bought", false).gameObject;
        Btn("QuadsButton", s, surfshop.BuyQuads);
        Btn("ShopCloseButton", t, Close(screen));
        return screen;
    }

    private static void UpgradeBar(UpgradeBarController.UpgradeType type, Transform parent)
    {
        // For UpgradeType.Pipe the object is PipeUpgrade and its button UpgradePipeButton.
        GameObject go = Node(type + "Upgrade", parent);
        var bar = go.AddComponent<UpgradeBarController>();
        Transform t = go.transform;
        bar._type = type;
        // Five blobs, Blob1 to Blob5, shown clear when empty and white when filled.
        bar._blobsList = Enumerable.Range(1, 5).Select(i => Img("Blob" + i, t)).ToList();
        bar._emptyColor = Color.clear;
        bar._filledColor = Color.white;
        bar._valueText = Label("Price", t);
        bar.stroke = Node("Stroke", t);
        bar.coin = Node("Coin", t);
        // Five prices, doubling from 250 to 4000.
        bar._upgradeValuesList = new List<int> { 250, 500, 1000, 2000, 4000 };
        bar._yeahAnimator = Anim("Yeah", t);
        // Each bar's button calls the method of its own type (the methods do not check the type).
        UnityAction upgrade = type == UpgradeBarController.UpgradeType.Pipe ? bar.UpgradePipe
            : type == UpgradeBarController.UpgradeType.Maneuver360 ? bar.Upgrade360
            : type == UpgradeBarController.UpgradeType.Magnet ? bar.UpgradeMagnet
            : type == UpgradeBarController.UpgradeType.Backflip ? bar.UpgradeBackflip
            : (UnityAction)bar.UpgradeSuperman;
        // Any type that matches none of the first four tests gets UpgradeSuperman.
        Btn("Upgrade" + type + "Button", t, upgrade);
    }

    private static GameObject BuildSettingsScreen(UIController ui, Transform parent)
    {
        GameObject screen = Panel("SettingsScreen", parent);
        var menu = screen.AddComponent<MenuSettingAndPauseController>();
        Transform pageStrip = Node("Pages", screen.transform).transform;
        GameObject scroll = Node("Scroll", screen.transform);
        menu._scrollRect = scroll.AddComponent<ScrollRect>();
        menu._scrollRect.content = Node("Content", scroll.transform).AddComponent<RectTransform>();
        // SettingsController goes on this screen with pause false, so no quit or restart buttons;
        // its six pages go in the Pages strip.
        SettingsController settings = SettingsPages(screen, pageStrip, ui, false, out List<GameObject> pages);
        // The tabs: a strip wider than the screen, in the scroll that brings the chosen one to the middle.
        var tabs = Node("Tabs", menu._scrollRect.content).AddComponent<ToggleGroup>();
        // These tabs pass the menu controller to their toggle look, unlike the shop and
        // multiplayer tabs.
        List<Toggle> list = pages.Select(p => Tab(p.name.Replace("Page", "Tab"), tabs, p, menu)).ToList();
        // Tabs sit 400 units apart: the first at 0, the sixth (credits) at 2000.
        list.ForEach(tab => tab.transform.localPosition = new Vector3(400f * list.IndexOf(tab), 0f, 0f));
        // pages[5] is the credits page, so the developer buttons exist only on the menu's settings
        // screen, not on the pause screen.
        BuildHacks(pages[5].transform);
        // The settings tab is the default and the other five are non-default. No page is shown
        // here at build time, unlike in the pause screen.
        settings._defaultTab = list[0];
        settings._nonDefaultTabs = list.Skip(1).ToList();
        Btn("SettingsCloseButton", screen.transform, Close(screen));
        return screen;
    }

    private static GameObject BuildCharacters(UIController ui, Transform parent)
    {
        GameObject screen = Panel("CharactersScreen", parent);
        GameObject grid = Node("Cards", screen.transform);
        var group = grid.AddComponent<ToggleGroup>();
        var buttons = grid.AddComponent<CharactersButtonGroupController>();
        buttons._charactersPanel = screen;
        // The close button is also handed to each card's download container as its exit.
        Button close = Btn("CharactersCloseButton", screen.transform, buttons.CloseScreen);
        ui._surferCardList = new List<SurferCardController>();
        List<AssetBundleVersion> bundles = Prefabs.SurferBundles();
        // The progress bar prefab is registered under this resource path so that it can be loaded
        // by that path.
        Resources.Register("Prefabs/Downloader/Progressbar", ProgressBar());
        for (int i = 0; i < Prefabs.SurferNames.Length; i++)
        {
            SurferCardController card = null;
            // card is captured before it exists and is set right after the toggle is made. Turning
            // a card on calls ToggleCharacter and then selects that surfer; turning it off only
            // calls ToggleCharacter.
            Toggle toggle = Switch(Prefabs.SurferNames[i] + "Card", grid.transform, on =>
            {
                card.ToggleCharacter(on);
                if (on)
                {
                    card.SelectCharacter();
                }
            }, group);
            toggle.gameObject.AddComponent<Animator>();
            card = toggle.gameObject.AddComponent<SurferCardController>();
            Transform t = toggle.transform;
            // The card type is cast from the index, so the CardType values must follow the order
            // of SurferNames. The unlock level comes from SurferLevels at the same index.
            card._type = (SurferCardController.CardType)i;
            card._surferIndex = i;
            card._enableLevel = Prefabs.SurferLevels[i];
            card._name = Label("Name", t, Prefabs.SurferNames[i]);
            card._disabledIcon = Node("Lock", t);
            card._lockedText = Label("Locked", t);
            // The download container starts hidden.
            var download = Node("Download", t, false).AddComponent<DownloadContainerController>();
            download.surferName = card._name;
            download.error = Label("Error", download.transform, "Download failed", false);
            // The Image is added to the download button's own object and stored as the container's
            // download field.
            download.download = Btn("Download" + Prefabs.SurferNames[i] + "Button", download.transform, card.ShowProgressbar).gameObject.AddComponent<Image>();
            // Find runs at once, so it reads i while it still holds this card's index. With no
            // bundle of that index, the field gets the list's default value.
            download.assetBundleVersion = bundles.Find(b => b.index == i);
            download.toggle = toggle;
            download.exit = close;
            card._downloadContainer = download;
            ui._surferCardList.Add(card);
        }
        return screen;
    }

    // The download's progress bar: the downloader on it starts when the bar is shown.
    private static GameObject ProgressBar()
    {
        if (_progressBar == null)
        {
            _progressBar = Scenes.Make("Progressbar");
            _progressBar.AddComponent<Slider>();
            _progressBar.AddComponent<SurferCardDownloader>();
            Prefab(_progressBar);
        }
        return _progressBar;
    }

    private static GameObject BuildWhatsNew(Transform parent)
    {
        GameObject screen = Panel("WhatsNewScreen", parent);
        var news = screen.AddComponent<WhatsNewController>();
        news._title = Label("Title", screen.transform, "What's New");
        news._msg = Label("Message", screen.transform);
        news._gridPage = Node("PageIcons", screen.transform);
        // The three news prefabs are rebuilt together when any of them is missing.
        if (_pageIcon == null || _newsPage == null || _newsItem == null)
        {
            _pageIcon = Scenes.Make("PageIcon");
            _pageIcon.AddComponent<RectTransform>();
            _pageIcon.AddComponent<CanvasGroup>();
            Prefab(_pageIcon);
            _newsPage = Scenes.Make("NewsPage");
            _newsPage.AddComponent<RectTransform>();
            Prefab(_newsPage);
            _newsItem = Scenes.Make("NewsItem");
            _newsItem.AddComponent<Image>();
            Label("Name", _newsItem.transform);
            Label("Text", _newsItem.transform);
            Prefab(_newsItem);
        }
        news._gridPageIcon = _pageIcon;
        news._grid = _newsPage;
        news._newsItem = _newsItem;
        news._listWhatsNew = new List<WhatsNewCard>();
        // Four cards, each a ScriptableObject created at run time with a name and a message.
        foreach (string[] entry in new[] { new[] { "Surfers", "New surfers to unlock" }, new[] { "Challenges", "Challenge your friends" }, new[] { "Shop", "Upgrade your maneuvers" }, new[] { "Shark", "Surf as the shark" } })
        {
            var item = ScriptableObject.CreateInstance<WhatsNewCard>();
            item._name = entry[0];
            item._msg = entry[1];
            news._listWhatsNew.Add(item);
        }
        Btn("WhatsNewCloseButton", screen.transform, Close(screen));
        return screen;
    }

    private static GameObject BuildMultiplayer(Transform parent, List<GameObject> loadings)
    {
        GameObject screen = Panel("MultiplayerPanel", parent);
        var multi = screen.AddComponent<MultiplayerUiController>();
        Transform t = screen.transform;
        multi._playerVictoriesText = Label("Victories", t, "0");
        multi._playerDefeatsText = Label("Defeats", t, "0");
        var tabs = Node("Tabs", t).AddComponent<ToggleGroup>();
        GameObject newPage = Node("NewChallengePage", t, false);
        GameObject myTurnPage = Node("MyTurnPage", t, false);
        GameObject waitingPage = Node("WaitingPage", t, false);
        // Three grouped tabs with no default set here. Only the new-challenge tab is kept, and the
        // other two each carry a hidden "new" sign.
        multi._newButton = Tab("NewChallengeTab", tabs, newPage);
        multi._myTurnNotification = Label("Sign", Tab("MyTurnTab", tabs, myTurnPage).transform, "new", false).gameObject;
        multi._waitingNotification = Label("Sign", Tab("WaitingTab", tabs, waitingPage).transform, "new", false).gameObject;
        multi._friendsGrid = Node("Friends", newPage.transform);
        multi._myTurnGrid = Node("Challenges", myTurnPage.transform);
        multi._waitingGrid = Node("Challenges", waitingPage.transform);
        // Only the waiting grid gets layout components.
        multi._waitingGrid.AddComponent<ContentSizeFitter>();
        multi._waitingGrid.AddComponent<GridLayoutGroup>();
        multi._cardsHolder = Node("CardsHolder", waitingPage.transform).transform;
        multi._loadingOverlay = Label("LoadingOverlay", t, "Loading...", false).gameObject;
        // The list the challenge popups filled with their loading overlays.
        multi._externalLoadingOverlays = loadings;
        // Passed by ref, so each cache field is filled on the first build and reused after that.
        multi._friendCardPrefab = FriendCard(ref _friendCard, false);
        multi._randomFriendCardPrefab = FriendCard(ref _randomCard, true);
        // Five card prefabs, one per challenge card type, cached in ChallengeCards.
        multi._playChallengeCard = ChallengeCard(ChallengeCardController.ChallengeCardType.MyTurn);
        multi._waitingChallengeCard = ChallengeCard(ChallengeCardController.ChallengeCardType.Waiting);
        multi._victoryChallengeCard = ChallengeCard(ChallengeCardController.ChallengeCardType.Victory);
        multi._defeatChallengeCard = ChallengeCard(ChallengeCardController.ChallengeCardType.Defeat);
        multi._drawChallengeCard = ChallengeCard(ChallengeCardController.ChallengeCardType.Draw);
        Btn("ReloadButton", t, multi.Reload);
        Btn("MultiplayerCloseButton", t, Close(screen));
        return screen;
    }

    // Card prefabs: the button calls the card's own method, so a clone's button calls the clone.
    private static GameObject FriendCard(ref GameObject cache, bool random)
    {
        if (cache == null)
        {
            cache = Scenes.Make(random ? "RandomRivalCard" : "FriendCard");
            var card = cache.AddComponent<FriendCardController>();
            card._isRandomCard = random;
            card._friendPhoto = Img("Photo", cache.transform);
            // Random cards read "Random rival". They give CardLook no player label, so their
            // object name stays the kind alone.
            card._friendName = Label("Name", cache.transform, random ? "Random rival" : "");
            card._victoriesText = Label("Victories", cache.transform);
            card._defeatsText = Label("Defeats", cache.transform);
            cache.AddComponent<Button>().onClick.AddListener(card.OnClickFriend);
            var look = cache.AddComponent<CardLook>();
            look._kind = random ? "RandomRivalCard" : "FriendCard";
            look._player = random ? null : card._friendName;
            Prefab(cache);
        }
        return cache;
    }

    private static GameObject ChallengeCard(ChallengeCardController.ChallengeCardType type)
    {
        // Built when the type has no entry or its cached object was destroyed.
        if (!ChallengeCards.TryGetValue(type, out GameObject go) || go == null)
        {
            // Stored in the dictionary as it is created. The object is named, for example,
            // MyTurnChallengeCard, while CardLook renames it to MyTurnCard followed by the rival's
            // name.
            go = ChallengeCards[type] = Scenes.Make(type + "ChallengeCard");
            var card = go.AddComponent<ChallengeCardController>();
            Transform t = go.transform;
            card._type = type;
            card._timer = Node("Timer", t);
            card._remainingTimeText = Label("RemainingTime", card._timer.transform);
            card._enemyPhoto = Img("Photo", t);
            card._enemyNameText = Label("RivalName", t);
            card._scoreText = Label("Score", t);
            card._playerScoreText = Label("PlayerScore", t);
            card._pokeAnimator = Anim("Poke", t);
            go.AddComponent<Button>().onClick.AddListener(card.OnClickChallenge);
            // This root Animator is the one CardLook watches for the close trigger.
            go.AddComponent<Animator>();
            var look = go.AddComponent<CardLook>();
            look._kind = type + "Card";
            look._player = card._enemyNameText;
            Prefab(go);
        }
        return go;
    }
}

// What a card prefab does without code in the editor's scene: once the code has filled the card in, its
// name carries the player it shows, so a player can click it by name; a challenge card's close clip
// (the root Animator's "AnimateClose") ends with the OnCloseAnimEnded event.
public sealed class CardLook : MonoBehaviour
{
    /// <summary>
    /// The first part of the card's object name, used alone when there is no player label.
    /// </summary>
    public string _kind;
    public Text _player;
    /// <summary>
    /// Keeps OnCloseAnimEnded to one call per card.
    /// </summary>
    private bool _closed;

    private void Start()
    {
        // Read once, in Start: a waiting card whose rival label reads "Rival" becomes "WaitingCard
        // Rival". Later changes to the label do not rename the card.
        name = _player == null ? _kind : _kind + " " + _player.text;
    }

    private void Update()
    {
        // Checked every frame. Friend cards have no root Animator, so for them this never fires.
        var clip = GetComponent<Animator>();
        if (!_closed && clip != null && clip.Triggers.Contains("AnimateClose"))
        {
            _closed = true;
            // Relies on a ChallengeCardController on the same object, as every challenge card
            // built here has.
            GetComponent<ChallengeCardController>().OnCloseAnimEnded();
        }
    }
}
