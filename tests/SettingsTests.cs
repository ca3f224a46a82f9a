/*
 * Drives the game scene through TestGame command scripts and checks both the screen and the save.
 * Most tests start from TestGame.Menu with a script and send more commands with Do. The "show"
 * command returns a text dump that the asserts search for labels, quoted texts or name=value
 * pairs. Several tests call Launch again to prove that a setting survives a restart, and Run
 * starts a surfing session before the pause pages are opened.
 */
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The settings, language, pause pages, statistics and hidden reset controls, through the game scene.
public class SettingsTests
{
    /// <summary>
    /// Script that brings a freshly launched game to the main menu, for tests that call Launch
    /// themselves.
    /// </summary>
    private const string ToMenu = TestGame.SkipToMenu;
    /// <summary>
    /// Starts a run and lets it play four seconds before the next commands.
    /// </summary>
    private const string Run = "click PlayButton\nwait 4";

    /// <summary>
    /// GameObject.Find only finds active objects, so the toggle must be on screen when this is
    /// called.
    /// </summary>
    private static bool On(string name) => GameObject.Find(name).GetComponent<Toggle>().isOn;

    private static UIController UI => Object.FindObjectOfType<UIController>();

    /// <summary>
    /// Pulls one number from the dump; for example, "pausePages.x=-4795" gives -4795. The pattern
    /// takes an optional minus sign, digits and dots, and invariant parsing keeps the dot as the
    /// decimal separator.
    /// </summary>
    private static float Shown(TestGame game, string name) =>
        float.Parse(Regex.Match(game.Do("show"), name + "=(-?[0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);

    [Fact]
    public void MusicToggleMutesTheMusicAndTheSavedSettingIsAppliedAtTheNextLaunch()
    {
        using var game = TestGame.Menu("click SettingsButton\nclick MusicToggle");
        Assert.False(game.Save.IsBgmOn);
        // The dump shows the mute at once, and after Launch the same state comes back from the
        // saved flag.
        Assert.Contains("music=muted", game.Do("show"));
        game.Launch();
        Assert.Contains("music=muted", game.Do("show"));
        Assert.False(game.Save.IsBgmOn);
    }

    [Fact]
    public void SoundToggleSetsTheListenerVolumeAndSavesIt()
    {
        using var game = TestGame.Menu("click SettingsButton\nclick SoundToggle");
        // Sound drives the global listener volume, 0 when off and 1 when on, so toggling twice
        // restores full volume.
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(game.Save.IsSfxOn);
        game.Do("click SoundToggle");
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(game.Save.IsSfxOn);
    }

    [Fact]
    public void NotificationsSwitchedOffAreNotRegisteredAtTheNextLaunch()
    {
        using var game = new TestGame();
        var log = new StringWriter();
        // Engine log lines are captured so the push-token registration can be seen at each launch.
        EngineHost.LogWriter = log;
        game.Launch().Do(ToMenu + "\nclick SettingsButton\nclick NotificationsToggle");
        Assert.Contains("Device Push Token", log.ToString());
        Assert.False(game.Save.IsNotificationsOn);
        // Emptied so that the next check sees only the second launch's output.
        log.GetStringBuilder().Clear();
        game.Launch(2f);
        Assert.DoesNotContain("Device Push Token", log.ToString());
        game.Do(ToMenu + "\nclick SettingsButton");
        Assert.False(On("NotificationsToggle"));
    }

    [Fact]
    public void InvertedControlsFlipGravityAtOnceAndHoldingThenPushesDown()
    {
        using var game = TestGame.Menu(Run + "\nclick PauseButton\nclick InvertControlsToggle");
        // Gravity points up as soon as the toggle changes, while the game is still paused.
        Assert.True(Physics.gravity.y > 0);
        Assert.True(game.Save.IsControlInverted);
        // After resuming, a hold of 0.3 seconds must give a downward velocity.
        game.Do("click ResumeButton\nwait 3.5\nhold\nwait 0.3");
        Assert.True(Object.FindObjectOfType<SurferController>().SurferRigidBody.velocity.y < 0);
    }

    [Fact]
    public void ReplayToggleShowsOrHidesTheDeathScreensReplayButtons()
    {
        using var game = TestGame.Menu("click SettingsButton");
        game.Do("click ReplayToggle");
        Assert.False(game.Save.IsReplayOn);
        // Both replay buttons follow the setting, read straight from the UIController fields.
        Assert.False(UI._everyplayDeathButton.activeSelf || UI._everyplayHighscoreButton.activeSelf);
        game.Do("click ReplayToggle");
        Assert.True(game.Save.IsReplayOn);
        Assert.True(UI._everyplayDeathButton.activeSelf && UI._everyplayHighscoreButton.activeSelf);
    }

    [Fact]
    public void GameServicesToggleSignsInThenStaysOnAndLocked()
    {
        // The variable is present only while Menu launches the game, and is cleared before any
        // toggle is clicked.
        System.Environment.SetEnvironmentVariable("GAME_SOCIAL_SIGNIN", "1");
        using var game = TestGame.Menu();
        System.Environment.SetEnvironmentVariable("GAME_SOCIAL_SIGNIN", null);
        game.Do("click SettingsButton");
        Assert.False(game.Save.IsGameservicesOn);
        // The short wait lets sign-in finish before the flags are checked.
        game.Do("click GameServicesToggle\nwait 0.1");
        Assert.True(Social.localUser.authenticated);
        Assert.True(game.Save.IsGameservicesOn);
        game.Do("click SettingsCloseButton\nwait 1\nclick SettingsButton");
        // After the screen is reopened, the toggle is reported as both on and locked.
        Assert.Contains("gameServices=on,locked", game.Do("show"));
    }

    [Theory]
    [InlineData("ReplayTutorialButton", false, false, "BasicScreen2:")]
    [InlineData("ReplayBasicTutorialButton", false, true, "BasicScreen2:")]
    [InlineData("ReplayItemTutorialButton", true, false, "ItemScreen1:")]
    public void TutorialButtonsClearTheirStageAndReloadAtIt(string button, bool basicDone, bool itemDone, string screen)
    {
        using var game = TestGame.Menu("click SettingsButton\nclick TutorialTab\nclick " + button + "\nwait 3");
        Assert.Equal(basicDone, game.Save.IsBasicTutorialFinished);
        Assert.Equal(itemDone, game.Save.IsItemSequenceTutorialFinished);
        Assert.Contains(screen, game.Do("show"));
    }

    /// <summary>
    /// Picks Portuguese without answering; the tests then confirm or cancel.
    /// </summary>
    private const string Portuguese = "click SettingsButton\nclick LanguageTab\nclick PortugueseToggle";

    [Fact]
    public void ConfirmedLanguageReloadsTheTextsInItAndIsKeptAcrossLaunches()
    {
        using var game = TestGame.Menu(Portuguese + "\nclick LanguageYesButton\nwait 2\nclick SettingsButton\nclick MissionsTab");
        // The missions text is now Portuguese, so the texts were reloaded after the confirmation.
        Assert.Contains("\"NÍVEL 1\" \"Surfe 200 m em uma onda\"", game.Do("show"));
        game.Launch(3f);
        Assert.Equal("Portuguese", LocalizationManager.CurrentLanguage);
        game.Do("click SettingsButton\nclick LanguageTab");
        // Only the Portuguese toggle is on after relaunch, so the saved choice also sets the
        // toggle group.
        Assert.True(On("PortugueseToggle") && !On("EnglishToggle"));
    }

    [Fact]
    public void CancelledLanguageRestoresThePreviousOneAndItsToggle()
    {
        using var game = TestGame.Menu(Portuguese);
        // Choosing the toggle switches the language at once, before any answer.
        Assert.Equal("Portuguese", LocalizationManager.CurrentLanguage);
        game.Do("click LanguageNoButton");
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Assert.True(On("EnglishToggle") && !On("PortugueseToggle"));
        // The level text is English again, so cancelling reloads the texts as well as restoring
        // the language.
        Assert.Contains("\"LEVEL 1\"", game.Do("click MissionsTab\nshow"));
    }

    [Fact]
    public void PausePagesMoveInRealTimeWhileTheGameIsPaused()
    {
        using var game = TestGame.Menu(Run + "\nclick PauseButton\nclick StatsTab\nwait 1");
        // Time is stopped, yet the pages still moved during the one-second wait, so their motion
        // does not follow scaled time.
        Assert.Equal(0f, Time.timeScale);
        // Each page position is accepted within a ten-unit window rather than as an exact value.
        Assert.InRange(Shown(game, "pausePages.x"), -4800f, -4790f);
        game.Do("click MissionsTab\nwait 1");
        Assert.InRange(Shown(game, "pausePages.x"), 1590f, 1600f);
    }

    [Fact]
    public void SettingsTabsScrollToTheChosenTab()
    {
        using var game = TestGame.Menu("click SettingsButton\nclick CreditsTab\nwait 1");
        Assert.InRange(Shown(game, "settingsTabs.x"), -2000f, -1990f);
        game.Do("click MissionsTab\nwait 1");
        Assert.InRange(Shown(game, "settingsTabs.x"), -410f, -400f);
    }

    [Fact]
    public void MissionsPageShowsTheLevelAndMarksTheDoneMissions()
    {
        using var game = TestGame.Menu(Run + "\nkey l\nclick PauseButton\nclick MissionsTab");
        // The dump lists the level and then each mission in order, with "done" after the first
        // mission only.
        Assert.Contains("\"LEVEL 1\" \"Surf 200 m in one run\" \"done\" \"Collect 20 coins in one run\" \"Use 3 power-ups\"", game.Do("show"));
    }

    [Fact]
    public void StatsPageShowsTheElevenLifetimeCounters()
    {
        using var game = TestGame.Menu();
        // Distinct values 1 to 11 pair each label with its own counter, so a swapped or missing
        // counter fails the match.
        SaveGame s = game.Save;
        (s.LifetimeTravelledDistance, s.LifeTimeDeaths, s.LifeTimeAerial, s.LifetimeCoins, s.LifeTimeHits, s.LifeTimeGems) = (1, 2, 3, 4, 5, 6);
        (s.LifeTimeBarrel, s.LifeTimeBackflip, s.LifeTimeSuperman, s.LifeTime360, s.LifeTimeMagnetic) = (7, 8, 9, 10, 11);
        Assert.Contains("\"Meters\" \"1\" \"Wipeouts\" \"2\" \"Aerials\" \"3\" \"Coins\" \"4\" \"Hits\" \"5\" \"Gems\" \"6\" \"Barrels\" \"7\" \"Backflips\" \"8\" \"Supermans\" \"9\" \"Spins\" \"10\" \"Magnets\" \"11\"",
            game.Do("click SettingsButton\nclick StatsTab\nshow"));
    }

    [Fact]
    public void ThreeTapsOnTheHiddenResetButtonsResetTheSaveAndReload()
    {
        // The taps alternate between the two hidden buttons, 1, 2, 1, and the reset sends the game
        // back to the first basic tutorial screen.
        using var game = TestGame.Menu("click ResetSaveButton1\nclick ResetSaveButton2\nclick ResetSaveButton1\nwait 4");
        Assert.False(game.Save.IsBasicTutorialFinished);
        Assert.Contains("BasicScreen1:", game.Do("show"));
    }

    [Fact]
    public void FewerThanThreeTapsDoNotReset()
    {
        // Two taps and a wait leave the save and the main menu as they were.
        using var game = TestGame.Menu("click ResetSaveButton1\nclick ResetSaveButton2\nwait 2");
        Assert.True(game.Save.IsBasicTutorialFinished);
        Assert.Contains("MainMenuPanel:", game.Do("show"));
    }

    [Fact]
    public void HackButtonsResetTheSaveAddCoinsRaiseTheLevelAndClearItsMissions()
    {
        const string Hacks = "click SettingsButton\nclick CreditsTab\n";
        using var game = TestGame.Menu();
        // Marks a mission done, so the level reset has something to clear.
        game.Save.CurrentMissionsStatuses[0] = true;
        game.Do(Hacks + "click HackAddCoinsButton\nclick HackResetLevelButton\nwait 2");
        // The coin hack leaves exactly 1000 coins, and the level reset clears all three missions.
        Assert.Equal(1000, game.Save.CurrencyAmount);
        Assert.Equal(new[] { false, false, false }, game.Save.CurrentMissionsStatuses);
        game.Do(Hacks + "click HackLevelUpButton\nwait 2");
        Assert.Equal(2, game.Save.PlayerLevel);
        game.Do(Hacks + "click HackResetSaveButton\nwait 2");
        // The full reset brings back level 1 and no coins, and the basic tutorial must run again.
        Assert.Equal((1, 0), (game.Save.PlayerLevel, game.Save.CurrencyAmount));
        Assert.False(game.Save.IsBasicTutorialFinished);
    }
}
