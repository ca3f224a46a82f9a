/*
 * Covers the single-player loop by driving a TestGame with command scripts through Do and Until
 * and reading the text that show returns. Field pulls a name=number value out of that text and Has
 * asserts that a fragment is present or absent, printing the whole screen when it fails. Surfer
 * looks the controller up again on every use because retry and return to menu destroy it and spawn
 * a new one. Several tests also read the save back from disk to check what was persisted.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The core loop from the main menu: a run's start, surfing, coins, deaths, retry, menu and pause.
public class RunTests
{
    // Play, then the pointer held from the paddle-in on.
    private static TestGame HeldRun() => TestGame.Menu("click PlayButton\nwait 3\nhold");

    /// <summary>
    /// A regular expression for Assert.Matches: the main menu panel with a Play button later on the
    /// same line.
    /// </summary>
    private const string OnMenu = @"MainMenuPanel:.* \[PlayButton\]";

    private static SurferController Surfer => UnityEngine.Object.FindObjectOfType<SurferController>();

    /// <summary>
    /// Invariant culture keeps "." as the decimal mark whatever the machine's locale is.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// Takes the first name=number match; for "x=12.5 y=-3" and name "y" it returns -3. With no
    /// match the empty group makes float.Parse throw.
    /// </summary>
    private static float Field(string show, string name) => Number(Regex.Match(show, @"\b" + name + @"=(-?[\d.]+)").Groups[1].Value);

    private static void Has(string show, string text, bool present = true)
    {
        // The message spells out which fragment failed and includes the whole screen text.
        Assert.True(show.Contains(text) == present, (present ? "missing " : "unwanted ") + text + " in\n" + show);
    }

    [Fact]
    public void PlayCountsDownWhileThePaddleInRunsThenHandsOverControl()
    {
        using var game = TestGame.Menu();
        Assert.Matches(OnMenu, game.Do("show"));

        // The pointer is already held during the countdown, yet the surfer stays paddling until
        // control is handed over.
        string show = game.Do("click PlayButton\nhold\nwait 0.5\nshow");
        Has(show, "MainMenuPanel", false);
        Has(show, "HUD: \"3\"");
        Has(show, "paddling");
        Has(game.Do("wait 1\nshow"), "HUD: \"2\"");
        show = game.Do("wait 1\nshow");
        Has(show, "HUD: \"1\"");
        // While paddling the surfer stays at y=1 even though the pointer is held.
        Assert.Equal(1f, Field(show, "y"));

        show = game.Do("wait 1.5\nshow");
        Has(show, "HUD: \"GO!\"");
        Has(show, "surfing");
        // After GO! the held pointer takes effect, lifting y above 3.
        Assert.True(Field(show, "y") > 3f, show);
    }

    [Fact]
    public void HoldingRisesLettingGoFallsWhileTheWaveFollowsAndTilesRollOn()
    {
        using var game = TestGame.Menu();
        float y = Field(game.Do("click PlayButton\nwait 3.5\nshow"), "y");
        float risen = Field(game.Do("hold\nwait 0.6\nshow"), "y");
        Assert.True(risen > y + 2f, $"{y} -> {risen}");
        string show = game.Do("release\nwait 1.4\nshow");
        Assert.True(Field(show, "y") < risen - 2f, show);
        float x = Field(show, "x");
        float wave = GameObject.Find("BreakingWave").transform.position.x;

        show = game.Do("hold\nwait 6\nshow");
        Has(show, "surfing");
        Assert.True(Field(show, "x") > x + 55f, show);
        // The breaking wave advances as far as the surfer over the same six seconds, within one
        // unit.
        Assert.Equal(Field(show, "x") - x, GameObject.Find("BreakingWave").transform.position.x - wave, 1f);
        Assert.Equal(25f, Field(show, "wave"), 1f);
        int metres = (int)Field(show, "distance");
        Assert.True(metres > 60, show);
        Has(show, "HUD: \"" + metres + "M\"");
        // Reads each tile line, "start..end(n obstacles m coins", into its start x and counts.
        var tiles = Regex.Matches(show, @" (-?[\d.]+)\.\.-?[\d.]+\((\d+) obstacles (\d+) coins")
            .Select(m => (start: Number(m.Groups[1].Value), obstacles: int.Parse(m.Groups[2].Value), coins: int.Parse(m.Groups[3].Value))).ToList();
        Assert.Null(GameObject.Find("InitialWavePart01"));
        // Old tiles are removed: the first one left starts no more than 90 units behind the
        // surfer.
        Assert.True(tiles[0].start > Field(show, "x") - 90f, show);
        Assert.Contains(tiles, t => t.start > Field(show, "x") && t.obstacles > 0 && t.coins > 0);
    }

    [Fact]
    public void ACoinAddsToCurrencyAndLifetimeCoinsAndIsSaved()
    {
        using var game = HeldRun();
        // The trailing space stops this from matching CurrencyAmount=10 or higher.
        game.Until("CurrencyAmount=1 ");

        Assert.Equal(1, game.Save.LifetimeCoins);
        string show = game.Do("wait 0.1\nshow");
        Has(show, "CurrencyAmount=1 ");
        Assert.Matches("HUD: \"\\d+M\" \"1\"", show);
        // Reads the save file from disk to prove the coin was written, not just held in memory.
        var saved = (SaveGame)SaveGameSystem.LoadGame("data", true);
        Assert.Equal((1, 1), (saved.CurrencyAmount, saved.LifetimeCoins));
    }

    [Fact]
    public void AnObstacleEndsTheRunAndARecordShowsTheHighScoreScreen()
    {
        using var game = HeldRun();
        // A record screen with a single message shows it (a new save's last pick is 0 too).
        Surfer._uiController._highScoreDeathScreen.GetComponent<IngamePopupController>()._highScoreMsgList = new List<string> { "HighScoreMsg2" };
        game.Until("M dead");
        Assert.Equal("AnimateDeath", Surfer._boardAnimator.LastTrigger);
        int metres = Surfer.TravelledDistance;
        Assert.Equal(1, game.Save.LifeTimeHits);

        // The first obstacle death also brings the tutorial's obstacle help, which stops the game.
        string show = game.Do("wait 2.2\nshow");
        Has(show, "ObstacleDeathHint: \"Watch out for the obstacles!\" [NextButton]");
        Has(show, "timeScale=0");
        Has(show, $"HighScoreScreen: \"{metres}M\" \"HIGH SCORE {metres}M\" \"+{metres}M\" \"Legendary ride!\"");
        Has(show, "[RetryButton] [MenuButton]");
        var saved = (SaveGame)SaveGameSystem.LoadGame("data", true);
        Assert.Equal((1, 1, metres), (saved.LifeTimeDeaths, saved.LifeTimeHits, saved.LongestRun));
        Assert.Equal(metres, GameManager.Instance.LastDeathPosition);

        // Dismissing the hint resumes the game.
        Has(game.Do("click NextButton\nshow"), "timeScale=1");
    }

    [Fact]
    public void TheWaterEndsTheRunWithTheDeathScreenWhenNoRecord()
    {
        using var game = new TestGame().Launch();
        game.Do("click SkipButton\nclick SkipYesButton");
        // A saved record of 1000 makes sure this short run cannot beat it.
        game.Save.LongestRun = 1000;
        GameManager.Instance.SaveGame();
        game.Launch();
        game.Do("wait 1\nclick PlayButton");
        // Nothing is held, so the surfer falls into the water instead of hitting an obstacle.
        game.Until("M dead");
        int metres = Surfer.TravelledDistance;
        Assert.True(metres > 0);

        string show = game.Do("wait 2.2\nshow");
        Has(show, $"DeathScreen: \"{metres}M\" \"HIGH SCORE 1000M\"");
        Has(show, "HighScoreScreen", false);
        Has(show, "ObstacleDeathHint", false);
        var saved = (SaveGame)SaveGameSystem.LoadGame("data", true);
        Assert.Equal((1, 1000), (saved.LifeTimeDeaths, saved.LongestRun));
        // A water death still counts as a hit in the save.
        Has(show, "LifeTimeDeaths=1 LifeTimeHits=1 ");
        Assert.Equal(metres, GameManager.Instance.LastDeathPosition);
    }

    [Fact]
    public void RetryReloadsTheGameAndTheNextRunStartsByItself()
    {
        using var game = TestGame.Menu();
        game.Do("click PlayButton");
        var first = Surfer;
        game.Until("M dead");
        string show = game.Do("wait 2.5\nclick RetryButton\nwait 0.5\nshow");
        Has(show, "surfer:", false);

        // Unity's == reports a destroyed object as null, so this proves retry destroyed the old
        // surfer.
        Assert.True(first == null);
        show = game.Do("wait 0.5\nshow");
        Has(show, "HUD: \"3\"");
        Has(show, "paddling");
        Has(show, "MainMenuPanel", false);
        Has(game.Do("wait 3.5\nshow"), "surfing");
    }

    [Fact]
    public void TheDeathScreensMenuButtonReturnsToTheMainMenu()
    {
        using var game = TestGame.Menu();
        game.Do("click PlayButton");
        var first = Surfer;
        game.Until("M dead");
        string show = game.Do("wait 2.5\nclick MenuButton\nwait 1.5\nshow");

        // The old surfer is destroyed on the way back to the menu as well.
        Assert.True(first == null);
        Assert.Matches(OnMenu, show);
        Has(show, "HUD:", false);
        Has(show, "waiting");
    }

    [Fact]
    public void PauseStopsGameTimeAndResumeCountsDownInRealTime()
    {
        using var game = HeldRun();
        string show = game.Do("wait 1\nclick PauseButton\nshow");
        Has(show, "timeScale=0");
        Has(show, "PauseScreen: [ResumeButton]");
        float x = Field(show, "x");
        // Two seconds paused leave x unchanged, because time scale is 0.
        Assert.Equal(x, Field(game.Do("wait 2\nshow"), "x"));

        show = game.Do("click ResumeButton\nshow");
        Has(show, "PauseScreen", false);
        Has(show, "HUD: \"3\"");
        show = game.Do("wait 1\nshow");
        Has(show, "HUD: \"2\"");
        // The resume countdown runs in real time while game time stays stopped.
        Has(show, "timeScale=0");
        Has(game.Do("wait 1\nshow"), "HUD: \"1\"");
        show = game.Do("wait 1.2\nshow");
        Has(show, "timeScale=1");
        Assert.True(Field(show, "x") > x, show);
        Has(show, "surfing");
        Has(game.Do("wait 1\nshow"), "[PauseButton]");
    }
}
