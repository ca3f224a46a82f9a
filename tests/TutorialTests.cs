/*
 * Plays each tutorial stage end to end through the TestGame harness, either on a new save or on a
 * relaunch whose save flags a test sets first. Every test types commands, then polls the "show"
 * output with Until until the expected screen text appears, so timing follows what the screen
 * shows rather than fixed delays. Assertions check both the text a player sees and the SaveGame
 * flags, so each stage's saved progress is tested alongside its screens. Tests share one engine
 * and run one after another, since the harness disables test parallelization.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// The tutorial stages, played through the start with typed input, as a player reads the screen.
public class TutorialTests
{
    // A relaunch with the save at a tutorial stage.
    private static TestGame At(Action<SaveGame> stage)
    {
        // The first Launch creates a new save in the test's own data folder, so Save exists before
        // the stage sets its flags on it.
        var game = new TestGame().Launch();
        stage(game.Save);
        // Writing the save before the second Launch is what lets the relaunch start at the chosen
        // stage.
        GameManager.Instance.SaveGame();
        return game.Launch();
    }

    // Every stage but the death help done.
    private static readonly Action<SaveGame> Taught = save => save.IsBasicTutorialFinished = save.IsFinalTutorialFinished
        = save.IsItemSequenceGuidedTutorialFinished = save.IsItemSequenceTutorialFinished = true;

    // A typed screen: the first tap finishes the typing, the next closes it.
    private static void Next(TestGame game, string screen)
    {
        // Waiting for the "Name:" label first keeps the taps from landing before the screen is up.
        game.Until(screen + ":");
        game.Do("wait 0.05\nclick NextButton\nwait 0.6\nclick NextButton");
        // After both taps the label must be gone, so a screen that needs a third tap fails here.
        Assert.DoesNotContain(screen + ":", game.Do("show"));
    }

    // Over the buttons: hold over a press zone, let go over a release zone (or the other way round).
    private static void Buttons(TestGame game, int pairs, bool right = true)
    {
        // Each pair waits for the zone named in the output, then acts; with right false the hold
        // comes over a release zone and the let-go over a press zone, so two pairs make two
        // misses.
        for (int i = 0; i < pairs; i++)
        {
            game.Until(right ? " onPress" : " onRelease");
            game.Do("hold");
            game.Until(right ? " onRelease" : " onPress");
            game.Do("release");
        }
    }

    /// <summary>
    /// Takes a new save to the button zones: one tap on BasicScreen1 ends its typing, a second
    /// after 0.6 s closes it, and BasicScreen3 is closed through Next.
    /// </summary>
    private static void ToButtons(TestGame game)
    {
        game.Until("BasicScreen1:");
        game.Do("click NextButton");
        // The full welcome text after a single tap shows that the tap finished the typing instead
        // of closing the screen.
        Assert.Contains("\"Welcome to the waves! Tap to start.\" [NextButton]", game.Do("show"));
        game.Do("wait 0.6\nclick NextButton");
        game.Until("BasicScreen2:");
        Next(game, "BasicScreen3");
    }

    [Fact]
    public void BasicTutorialRidesTheButtonsAndSavesOnScreen7()
    {
        using var game = new TestGame().Launch();
        ToButtons(game);
        Buttons(game, 3);
        game.Until("BasicScreen5: \"Well done!\"");
        Next(game, "BasicScreen6");
        // The countdown runs from "3" to "GO!", and the surfer starts in AutoSurfMode.
        game.Until("\"3\"");
        game.Until("\"GO!\"");
        Assert.True(GameManager.Instance.CurrentSurfer.AutoSurfMode);
        // Riding around height 3.2 ends auto mode, but the stage is saved only after a further 3 s
        // ride, when BasicScreen7 shows.
        game.Do("ride 3.5 3.2");
        Assert.False(GameManager.Instance.CurrentSurfer.AutoSurfMode);
        Assert.False(game.Save.IsBasicTutorialFinished);
        game.Do("ride 3 3.2");
        Assert.Contains("BasicScreen7:", game.Do("show"));
        Assert.True(game.Save.IsBasicTutorialFinished);
        // The music lowered on screen 2 is back up.
        Assert.Equal(1f, SoundManager.Instance._bgMusic.volume);
        // Another 5 s ride closes BasicScreen7 and leaves a plain run with its pause button.
        game.Do("ride 5 3.2");
        string screen = game.Do("show");
        Assert.DoesNotContain("BasicScreen7:", screen);
        Assert.Contains("[PauseButton]", screen);
    }

    [Fact]
    public void MissedButtonsShowHint4bAndHitsThenShowScreen5()
    {
        using var game = new TestGame().Launch();
        ToButtons(game);
        // Two wrong pairs bring hint 4b and hold back screen 5.
        Buttons(game, 2, right: false);
        Assert.Contains("BasicScreen4b:", game.Do("show"));
        Assert.DoesNotContain("BasicScreen5:", game.Do("show"));
        // Waiting for a release zone first makes the correct pairs below start from a fresh press
        // zone.
        game.Until(" onRelease");
        Buttons(game, 3);
        game.Until("BasicScreen5:");
    }

    [Theory]
    [InlineData("RetryButton")]
    [InlineData("MenuButton")]
    public void FirstRetryOrMenuAfterADeathShowsTheFinalScreenThatLeadsIntoTheItemSequence(string button)
    {
        // Basic and death stages are done but the final one is not, so the first Retry or Menu
        // after dying shows the final screen.
        using var game = At(save => save.IsBasicTutorialFinished = save.IsDeathTutorialFinished = true);
        game.Do("wait 1\nclick PlayButton");
        game.Until(" surfing");
        // Holding 1.5 s after the surfing state appears puts the surfer in the sky; the test then
        // waits for the death screen's button.
        Assert.Contains(" inSky", game.Do("hold\nwait 1.5\nshow"));
        game.Do("release");
        game.Until("[" + button + "]");
        game.Do("click " + button);
        string screen = game.Do("show");
        Assert.Contains("BasicScreenFinal: \"You are ready to surf!\" [NextButton]", screen);
        // The final screen pauses time, and its flag is already saved while it shows.
        Assert.Contains("timeScale=0", screen);
        Assert.True(game.Save.IsFinalTutorialFinished);
        game.Do("wait 0.3\nclick NextButton");
        Assert.True(game.Save.IsItemSequenceTutorialStarted);
        game.Until("ItemScreen1: \"Time for power-ups!\"");
    }

    [Fact]
    public void GuidedItemSequenceCollectsThe360GemsSpinsBreaksTheObstacleAndSavesOnScreen9()
    {
        // IsItemSequenceTutorialStarted makes PlayButton lead straight into the guided item
        // screens.
        using var game = At(save => save.IsBasicTutorialFinished = save.IsFinalTutorialFinished = save.IsDeathTutorialFinished = save.IsItemSequenceTutorialStarted = true);
        game.Do("wait 1\nclick PlayButton");
        game.Until("ItemScreen1:");
        Next(game, "ItemScreen2");
        Next(game, "ItemScreen3");
        Next(game, "ItemScreen4");
        // Screen 5 shows with the bonus for three 360s.
        Assert.Contains("bonus=Maneuver360x3", game.Until("ItemScreen5:"));
        Next(game, "ItemScreen5");
        Next(game, "ItemScreen6");
        game.Until(" inSky");
        // One tap in the sky makes a single 360, counted in LifeTime360.
        game.Do("tap");
        Assert.Equal(1, game.Save.LifeTime360);
        Next(game, "ItemScreen7");
        // The hit count taken here must grow by exactly one by screen 8, when the obstacle breaks.
        int hits = game.Save.LifeTimeHits;
        game.Until("ItemScreen8:");
        Assert.Equal(hits + 1, game.Save.LifeTimeHits);
        Assert.False(game.Save.IsItemSequenceGuidedTutorialFinished);
        Next(game, "ItemScreen8");
        game.Until("ItemScreen9:");
        Assert.True(game.Save.IsItemSequenceGuidedTutorialFinished);
    }

    [Fact]
    public void OwnTryCollectsTheGemsTapsInTheSkyAndSavesOnScreen10ThenPlainRunsFollow()
    {
        using var game = At(save => save.IsBasicTutorialFinished = save.IsFinalTutorialFinished = save.IsDeathTutorialFinished
            = save.IsItemSequenceTutorialStarted = save.IsItemSequenceGuidedTutorialFinished = true);
        game.Do("wait 1\nclick PlayButton");
        game.Until("\"GO!\"");
        SurferController surfer = GameManager.Instance.CurrentSurfer;
        // Rides in 1 s steps, for up to 30 s, until the bonus shows; the screen 10 text must not
        // be there yet.
        game.Until("bonus=Maneuver360x3", 30f, "ride 1 3.2");
        Assert.DoesNotContain("ItemScreen10:", game.Do("show"));
        // Short hold-and-release pulses, 0.1 s each for at most 3 s, lift the surfer into the sky
        // zone.
        for (float t = 0f; !surfer.InsideSkyZone && t < 3f; t += 0.1f)
        {
            game.Do("hold\nwait 0.1\nrelease");
        }
        game.Do("tap");
        Assert.Contains("ItemScreen10: \"Great!\"", game.Do("show"));
        Assert.Equal(1, game.Save.LifeTime360);
        // A 3.5 s ride sets IsItemSequenceTutorialFinished and clears
        // IsItemSequenceTutorialStarted.
        game.Do("ride 3.5 3.2");
        Assert.True(game.Save.IsItemSequenceTutorialFinished);
        Assert.False(game.Save.IsItemSequenceTutorialStarted);
        Assert.Contains("ItemScreen11:", game.Do("show"));
        // A longer ride closes screen 11; the run that follows has a pause button and no Skip.
        game.Do("ride 5.5 3.2");
        string screen = game.Do("show");
        Assert.DoesNotContain("ItemScreen11:", screen);
        Assert.Contains("[PauseButton]", screen);
        Assert.DoesNotContain("SkipButton", screen);
        Assert.True(surfer.TravelledDistance > 0);
    }

    [Fact]
    public void DeathHelpScreensShowOnTheFirstObstacleAndWaterDeathsAndTheirButtonsCloseThem()
    {
        using var game = At(Taught);
        // Seed 1 gives a repeatable course, and up to 60 s of 1 s rides are allowed to reach the
        // first obstacle death.
        UnityEngine.Random.InitState(1);
        game.Do("wait 1\nclick PlayButton");
        Assert.Contains("timeScale=0", game.Until("ObstacleDeathHint: \"Watch out for the obstacles!\" [NextButton]", 60f, "ride 1 3.2"));
        Assert.True(game.Save.IsDeathTutorialByObstacleFinished);
        // Next closes the obstacle hint and sets timeScale back to 1.
        game.Do("wait 0.3\nclick NextButton");
        string screen = game.Do("show");
        Assert.DoesNotContain("ObstacleDeathHint:", screen);
        Assert.Contains("timeScale=1", screen);

        // After Retry, the next water death pauses on WaterDeathHint; IsDeathTutorialFinished is
        // set only when its NextButton is clicked.
        game.Do("click RetryButton");
        Assert.Contains("timeScale=0", game.Until("WaterDeathHint:"));
        Assert.False(game.Save.IsDeathTutorialFinished);
        game.Do("wait 0.3\nclick NextButton");
        Assert.True(game.Save.IsDeathTutorialFinished);
        Assert.DoesNotContain("WaterDeathHint:", game.Do("show"));
    }

    [Fact]
    public void ThreeWaterDeathsWithin30SecondsBringTheWaterHelpBack()
    {
        using var game = At(save => { Taught(save); save.IsDeathTutorialFinished = true; });
        game.Do("wait 31\nclick PlayButton");
        // Three water deaths in a row show no hint; the fourth death screen brings WaterDeathHint
        // back.
        for (int death = 0; death < 3; death++)
        {
            Assert.DoesNotContain("WaterDeathHint:", game.Until("[RetryButton]"));
            game.Do("click RetryButton");
        }
        Assert.Contains("WaterDeathHint:", game.Until("[RetryButton]"));
    }

    [Fact]
    public void SkipPausesAndAsksNoCountsDownInRealTimeYesFinishesEveryStage()
    {
        using var game = new TestGame().Launch();
        // Skip pauses the game and asks for confirmation.
        game.Do("click SkipButton");
        string screen = game.Do("show");
        Assert.Contains("SkipConfirmScreen: \"Skip the tutorial?\" [SkipYesButton] [SkipNoButton]", screen);
        Assert.Contains("timeScale=0", screen);
        // No starts a countdown in real time: after 2.1 s it shows "1" with timeScale still 0, and
        // 2 s more resume play at BasicScreen1 with nothing saved.
        game.Do("click SkipNoButton\nwait 2.1");
        screen = game.Do("show");
        Assert.Contains("\"1\"", screen);
        Assert.Contains("timeScale=0", screen);
        game.Do("wait 2");
        screen = game.Do("show");
        Assert.Contains("timeScale=1", screen);
        Assert.Contains("BasicScreen1:", screen);
        Assert.False(game.Save.IsBasicTutorialFinished);

        // Yes sets every finished flag, clears Started, and leads to the main menu.
        game.Do("click SkipButton\nclick SkipYesButton");
        SaveGame save = game.Save;
        Assert.True(save.IsBasicTutorialFinished && save.IsFinalTutorialFinished && save.IsItemSequenceGuidedTutorialFinished
            && save.IsItemSequenceTutorialFinished && save.IsDeathTutorialFinished && !save.IsItemSequenceTutorialStarted);
        Assert.DoesNotContain("BasicScreen1:", game.Until("MainMenuPanel:"));
    }

    // Each reload of "game" brings a second tutorial manager, destroyed at the end of its first frame.
    [Fact]
    public void FinalScreenRetryAfterAReloadActsOnce()
    {
        using var game = At(save => save.IsBasicTutorialFinished = save.IsDeathTutorialFinished = true);
        // Switching to Spanish from the pause menu and confirming reloads the game before the run
        // that dies and retries.
        game.Do("wait 1\nclick PlayButton\nwait 1\nclick PauseButton\nclick LanguageTab\nclick SpanishToggle\nclick LanguageYesButton");
        game.Until("[PlayButton]");
        game.Do("click PlayButton");
        game.Until("[RetryButton]");
        game.Do("click RetryButton\nwait 0.3\nclick NextButton");
        // FINAL_TUTORIAL_FINISHED and ITEM_SEQUENCE_TUTORIAL_STARTED must each be logged exactly
        // once after the reload.
        string log = File.ReadAllText(Path.Combine(game.DataDir, "analytics.log"));
        Assert.Equal((1, 1), (Count(log, "FINAL_TUTORIAL_FINISHED"), Count(log, "ITEM_SEQUENCE_TUTORIAL_STARTED")));
    }

    /// <summary>
    /// Lines must end in "name=" plus the event name, so another event ending in the same words but
    /// with a longer name never counts.
    /// </summary>
    private static int Count(string log, string name) => log.Split('\n').Count(line => line.EndsWith("name=" + name));
}
