/*
 * Plays the shop, characters, rescue, rate prompt and sharing flows from a player already at the
 * main menu, and checks the save, the show dump and the printed output. Player builds that start,
 * Line cuts one screen's line out of a dump, and Log reads the analytics file. Printed captures
 * console output, which is where store, share, leaderboard and ad messages appear. RunToRescue is
 * shared by the rescue tests, and the looping tests switch their start command to RetryButton
 * after the first pass.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The shop, upgrades, characters, What's New, rate prompt, second chance, ads, sharing and leaderboard,
// each through the start's scene and typed commands.
public class ShopTests
{
    // A player past the tutorials (the obstacle hint too), in the main menu with that many coins.
    private static TestGame Player(int coins = 0)
    {
        // Coins and the obstacle hint flag are set after Menu returns, so they apply to the
        // commands that follow.
        var game = TestGame.Menu();
        game.Save.CurrencyAmount = coins;
        game.Save.IsDeathTutorialByObstacleFinished = true;
        return game;
    }

    /// <summary>
    /// Adds the colon that ends a screen name in the dump before handing off to TestGame.Line.
    /// </summary>
    private static string Line(string show, string screen) => TestGame.Line(show, screen + ":");

    private static string Log(TestGame game) => File.ReadAllText(Path.Combine(game.DataDir, "analytics.log"));

    // What the stand-ins print (store page, share sheet, leaderboard, ads) while the commands run.
    private static string Printed(TestGame game, string commands)
    {
        // The previous writer is restored in finally, so a failing command does not leave Console
        // redirected for later tests.
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            game.Do(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    // A run from the menu past 450 m, then a fall: the rescue popup.
    private static string RunToRescue(TestGame game, string start = "click PlayButton")
    {
        // Forty-six ride steps carry the surfer past 450 m while alive; release and the
        // four-second wait then lead to the fall and the popup.
        game.Do(start + "\nwait 3\nride 46\nrelease");
        Assert.True(GameManager.Instance.CurrentSurfer.Alive);
        return game.Do("wait 4\nshow");
    }

    [Fact]
    public void ShopOpensOnTheUpgradesTabWithTheCoins()
    {
        using var game = Player(300);
        game.Do("click ShopButton\nwait 1\nclick SurfshopTab\nwait 1");
        // Switching tabs flips the two tab states, and closing and reopening must return to the
        // upgrades tab.
        Assert.Contains("[UpgradesTab:off] [SurfshopTab:on]", game.Do("show"));
        string shop = Line(game.Do("click ShopCloseButton\nwait 1\nclick ShopButton\nwait 1\nshow"), "ShopScreen");
        Assert.StartsWith("ShopScreen: \"300\" [UpgradesTab:on] [SurfshopTab:off]", shop);
        Assert.Contains("[UpgradePipeButton]", shop);
        Assert.DoesNotContain("[QuadsButton]", shop);
    }

    [Fact]
    public void UpgradeButtonBuysTheNextLevel()
    {
        using var game = Player(300);
        string shop = Line(game.Do("click ShopButton\nwait 1\nclick UpgradePipeButton\nwait 1\nshow"), "ShopScreen");
        // 300 coins minus the 250-coin first level leaves 50, and the button then shows 500 for
        // the next level.
        Assert.Equal(50, game.Save.CurrencyAmount);
        Assert.Equal(1, game.Save.PipeUpgradeLevel);
        Assert.Contains("\"500\" [UpgradePipeButton]", shop);
        Assert.StartsWith("ShopScreen: \"50\"", shop);
        Assert.Contains("eventName=BUY_PIPE_LVL_1", Log(game));
    }

    [Fact]
    public void UpgradeIsRefusedWithFewerCoinsThanThePriceOrAtLevelFive()
    {
        using var game = Player(249);
        // Magnet is already at level five and superman is one short of it.
        game.Save.MagneticUpgradeLevel = 5;
        game.Save.SupermanUpgradeLevel = 4;
        string shop = Line(game.Do("click ShopButton\nwait 1\nclick UpgradeManeuver360Button\nwait 1\nshow"), "ShopScreen");
        // 249 is one coin short of the 250 price, so nothing is spent.
        Assert.Equal(249, game.Save.CurrencyAmount);
        Assert.Equal(0, game.Save.InvincibleUpgradeLevel);
        Assert.Contains("\"250\" [UpgradeManeuver360Button]", shop);

        game.Save.CurrencyAmount = 10000;
        shop = Line(game.Do("click UpgradeSupermanButton\nwait 1\nclick UpgradeSupermanButton\nclick UpgradeMagnetButton\nwait 1\nshow"), "ShopScreen");
        Assert.Equal(5, game.Save.SupermanUpgradeLevel);
        Assert.Equal(5, game.Save.MagneticUpgradeLevel);
        // 10000 - 6000 = 4000 goes to the single superman step from 4 to 5; the second superman
        // click and the magnet click are refused at level five.
        Assert.Equal(6000, game.Save.CurrencyAmount);
        // At level five the superman button has no price in front of it, so it follows the
        // backflip price directly.
        Assert.Contains("\"250\" [UpgradeBackflipButton] [UpgradeSupermanButton]", shop);
        Assert.DoesNotContain("BUY_SUPERMAN_LVL_6", Log(game));
    }

    [Fact]
    public void DoubleCoinIsGrantedOnlyWhenTheStorePays()
    {
        using var game = Player(10);
        game.Do("click ShopButton\nwait 1\nclick SurfshopTab\nwait 1\nclick DoubleCoinButton\nwait 1");
        // Without Paid set the store does not pay, and the item stays unbought.
        Assert.False(game.Save.HasDoubleCoin);
        Assert.Contains("\"$0.99\" [DoubleCoinButton]", game.Do("show"));
        try
        {
            Prime31.IAP.Paid = true;
            game.Do("click DoubleCoinButton\nwait 1");
        }
        finally
        {
            // Reset in finally so that no later command sees a paying store.
            Prime31.IAP.Paid = false;
        }
        Assert.True(game.Save.HasDoubleCoin);
        Assert.Contains("\"$0.99\" \"Bought\" [DoubleCoinButton]", game.Do("show"));
        GameManager.Instance.AddCoin(1);
        // With double coin, adding 1 gives 2, so 10 + 2 = 12.
        Assert.Equal(12, game.Save.CurrencyAmount);
        game.Launch();
        Assert.True(game.Save.HasDoubleCoin);
    }

    [Fact]
    public void QuadsAreBoughtWithCoins()
    {
        using var game = Player(1200);
        string shop = Line(game.Do("click ShopButton\nwait 1\nclick SurfshopTab\nwait 1\nclick QuadsButton\nwait 1\nshow"), "ShopScreen");
        Assert.True(game.Save.HasQuads);
        // 1200 coins minus the 1000 price leaves 200.
        Assert.Equal(200, game.Save.CurrencyAmount);
        Assert.Contains("\"1000\" \"Bought\" [QuadsButton]", shop);
    }

    [Fact]
    public void CharacterSelectSavesAnUnlockedSurferAndReloadsWithIt()
    {
        using var game = new TestGame();
        // Set before Launch so that the main menu shows the "new" badge.
        PlayerPrefs.SetInt("SHOULD_SHOW_NEW_CHARACTER_NOTIFICATION", 1);
        game.Launch();
        Assert.Contains("[CharactersButton] \"new\"", game.Do("wait 1\n" + TestGame.SkipToMenu + "\nshow"));
        // At level 3, Rob and JJ are selectable cards, while the others show only their unlock
        // levels.
        game.Save.PlayerLevel = 3;
        string cards = Line(game.Do("click CharactersButton\nwait 1\nshow"), "CharactersScreen");
        // Opening the characters screen clears the badge flag.
        Assert.False(game.Save.ShouldShowNewCharacterNotification);
        Assert.DoesNotContain("\"new\"", game.Do("show"));
        Assert.Equal("CharactersScreen: [RobCard:on] \"Rob\" [JJCard:off] \"JJ\" \"Buttons\" \"LVL5\" \"Samoa\" \"LVL7\" \"Kate\" \"LVL9\" [CharactersCloseButton]", cards);
        // A locked card has nothing clickable, so the command reports that instead.
        Assert.Equal("nothing to click: ButtonsCard\n", game.Do("click ButtonsCard"));

        game.Do("click JJCard\nwait 1\nclick CharactersCloseButton\nwait 3");
        // JJ is saved as index 1, and the menu reloads with that surfer.
        Assert.Equal(1, game.Save.CurrentSurferIndex);
        Assert.Equal("JJ", GameManager.Instance.CurrentSurferPrefab.name);
        Assert.StartsWith("MainMenuPanel: \"JJ\" [PlayButton]", Line(game.Do("show"), "MainMenuPanel"));
    }

    [Fact]
    public void WhatsNewPagesThreeCardsAtATimeBySwipes()
    {
        using var game = Player();
        string first = Line(game.Do("click WhatsNewButton\nwait 1\nshow"), "WhatsNewScreen");
        Assert.Contains("\"Surfers\"", first);
        Assert.Contains("\"Shop\"", first);
        Assert.DoesNotContain("\"Shark\"", first);
        // One left swipe moves to the page where "Shark" appears and "Surfers" is gone.
        string second = Line(game.Do("swipe left\nwait 2\nshow"), "WhatsNewScreen");
        Assert.Contains("\"Shark\"", second);
        Assert.DoesNotContain("\"Surfers\"", second);
        // A swipe past the last or the first page is ignored, and the next swipe the other way still pages.
        Assert.Equal(second, Line(game.Do("swipe left\nwait 2\nshow"), "WhatsNewScreen"));
        Assert.Equal(first, Line(game.Do("swipe right\nwait 2\nshow"), "WhatsNewScreen"));
        Assert.Equal(second, Line(game.Do("swipe right\nwait 2\nswipe left\nwait 2\nshow"), "WhatsNewScreen"));
    }

    [Fact]
    public void RatePromptAfterThreeLaunchesAnswersWithEachButton()
    {
        using var game = Player();
        // Player has launched once already, so these two calls make three launches.
        game.Launch();
        game.Launch();
        Assert.True(game.Save.RateLaunchesPassed);
        string start = "click PlayButton";
        foreach (var (panel, answer, evt) in new[] { ("StokedButton", "RateYesButton", "RateScreenStokedYes"), ("StokedButton", "RateNoButton", "RateScreenStokedNo"), ("BoredButton", "FeedbackYesButton", "RateScreenBoredYes"), ("BoredButton", "FeedbackNoButton", "RateScreenBoredNo") })
        {
            // Cleared on every pass so that the prompt appears again.
            game.Save.IsRateShown = false;
            string show = game.Do(start + "\nwait 10\nclick " + panel + "\nwait 1\nshow");
            Assert.Contains("RateScreen: \"Enjoying the waves?\"", show);
            // The rate screen comes before the end-of-run screen, which appears only after an
            // answer.
            Assert.DoesNotMatch("(?m)^(HighScore|Death)Screen: ", show);
            string printed = Printed(game, "click " + answer + "\nwait 1");
            Assert.True(game.Save.IsRateShown);
            Assert.Matches("(?m)^(HighScore|Death)Screen: ", game.Do("show"));
            Assert.DoesNotContain("RateScreen:", game.Do("show"));
            Assert.Contains("name=" + evt, Log(game));
            // Only the yes answer on the Stoked panel opens the store page; every other answer
            // prints nothing.
            Assert.Equal(answer == "RateYesButton" ? "[OpenURL] market://details?id=com.example.surf\n" : "", printed);
            // Later passes restart from the end screen with Retry.
            start = "click RetryButton";
        }
    }

    [Fact]
    public void RescuePaidWithCoinsRestartsTheRunAtTheWave()
    {
        using var game = Player(600);
        string popup = Line(RunToRescue(game), "RescuePopup");
        Assert.StartsWith("RescuePopup: \"Keep surfing from here?\"", popup);
        // With 600 coins, the 500-coin button is offered beside the video and decline buttons.
        Assert.Contains("\"500\" [RescueCoinButton] [WatchVideoButton] [NoThanksButton]", popup);
        int coins = game.Save.CurrencyAmount;
        game.Do("click RescueCoinButton");
        Assert.Equal(coins - 500, game.Save.CurrencyAmount);
        game.Do("wait 4");
        // After the rescue, LastDeathPosition is back at 0 and time runs at full speed again.
        Assert.Equal(0, GameManager.Instance.LastDeathPosition);
        Assert.Equal(1f, Time.timeScale);
        SurferController surfer = GameManager.Instance.CurrentSurfer;
        Assert.True(surfer.Alive && surfer.PreGameEnded && surfer.TravelledDistance > 450);
        // A rescued run has no second rescue left.
        Assert.False(surfer.HaveContinue);
        game.Do("ride 2\nrelease");
        // The second chance is used up: the next fall ends the run.
        string show = game.Do("wait 5\nshow");
        Assert.Matches("(?m)^(HighScore|Death)Screen: ", show);
        Assert.DoesNotContain("RescuePopup:", show);
    }

    [Fact]
    public void RescueByAWatchedAdRestartsTheRunWithoutCoins()
    {
        using var game = Player();
        string popup = Line(RunToRescue(game), "RescuePopup");
        Assert.DoesNotContain("[RescueCoinButton]", popup);
        Assert.Contains("[WatchVideoButton] [NoThanksButton]", popup);
        // With no answer variable set, the ad reports Finished and the run resumes.
        Assert.Equal("[Ads] rewardedVideo: Finished\n", Printed(game, "click WatchVideoButton\nwait 4"));
        SurferController surfer = GameManager.Instance.CurrentSurfer;
        Assert.True(surfer.Alive && surfer.PreGameEnded);
        Assert.Equal(0, GameManager.Instance.LastDeathPosition);
        Assert.DoesNotContain("RescuePopup:", game.Do("show"));
    }

    [Fact]
    public void RescueDeclinedLeavesTheSurferDeadBehindTheRecordItSet()
    {
        using var game = Player();
        RunToRescue(game);
        game.Do("click NoThanksButton");
        // Taken after the decline, so the death screen must not add the distance again.
        int travelled = game.Save.LifetimeTravelledDistance;
        string screen = Line(game.Do("wait 5\nshow"), "HighScoreScreen");
        // The record screen starts with the longest run followed by M.
        Assert.StartsWith("HighScoreScreen: \"" + game.Save.LongestRun + "M\"", screen);
        Assert.False(GameManager.Instance.CurrentSurfer.Alive);
        Assert.Equal(travelled, game.Save.LifetimeTravelledDistance);
    }

    [Fact]
    public void RescueDeclinedTimedOutOrSkippedEndsWithTheDeathScreen()
    {
        using var game = Player();
        string start = "click PlayButton";
        // Three ways past the popup: decline, let it time out within 6.2 seconds, or skip the
        // video.
        foreach (string answer in new[] { "click NoThanksButton\nwait 3", "wait 6.2", "click WatchVideoButton\nwait 3" })
        {
            Assert.Contains("RescuePopup:", RunToRescue(game, start));
            // Only the video case needs an answer, and it is cleared right after so the next pass
            // gets none.
            Environment.SetEnvironmentVariable("GAME_ADS_ANSWER", answer.Contains("WatchVideo") ? "skipped" : null);
            string show = game.Do(answer + "\nshow");
            Environment.SetEnvironmentVariable("GAME_ADS_ANSWER", null);
            Assert.Matches("(?m)^(HighScore|Death)Screen: ", show);
            Assert.DoesNotContain("RescuePopup:", show);
            Assert.False(GameManager.Instance.CurrentSurfer.HaveContinue);
            // Without a rescue the death keeps its position past 450 m, unlike a rescued run that
            // resets it to 0.
            Assert.True(GameManager.Instance.LastDeathPosition > 450);
            start = "click RetryButton";
        }
    }

    [Fact]
    public void RetryShowsTheInterstitialOnlyTwoDaysAfterInstallThenReloads()
    {
        using var game = Player();
        // Before two days since install have passed, forty asks all return false.
        for (int i = 0; i < 40; i++)
        {
            Assert.False(GameManager.Instance.ShowAdd);
        }
        game.Save.DateInitialized = DateTime.Now.AddDays(-3);
        int shown = 0, asked = 0;
        for (; asked < 40; asked++)
        {
            shown += GameManager.Instance.ShowAdd ? 1 : 0;
        }
        // Three days after install ShowAdd varies between calls: out of 40 asks, at least one must
        // be true and at least one false.
        Assert.InRange(shown, 1, asked - 1);

        string start = "click PlayButton";
        int ads = 0;
        // Stops at the first retry that showed the interstitial, or after 30 runs; since ads stays
        // 0 until then, it ends at 0 or 1.
        for (int run = 0; run < 30 && ads == 0; run++)
        {
            game.Do(start + "\nwait 8");
            SurferController before = GameManager.Instance.CurrentSurfer;
            string printed = Printed(game, "click RetryButton\nwait 1");
            ads += printed.Contains("[Ads] video: Finished") ? 1 : 0;
            game.Do("wait 3");
            // Retry always reloads with a new surfer that is alive, whether or not an ad ran.
            Assert.NotSame(before, GameManager.Instance.CurrentSurfer);
            Assert.True(GameManager.Instance.CurrentSurfer.Alive);
            // Later runs start straight from the retry, so no play click is needed.
            start = "";
        }
        Assert.Equal(1, ads);
    }

    [Fact]
    public void DeathTakesTheScreenshotReportsTheRecordAndSharesTheRun()
    {
        using var game = Player();
        string printed = Printed(game, "click PlayButton\nwait 3\nride 4\nrelease\nwait 6\nclick ShareButton\nclick LeaderboardButton");
        int meters = game.Save.LongestRun;
        // Four ride steps give at least 40 m, and the same record must appear in the score report
        // and in both share texts.
        Assert.True(meters >= 40);
        Assert.Contains("[Social] ReportScore board=high_scores score=" + meters + "\n", printed);
        Assert.Contains("[Share] I've surfed " + meters + "M on ", printed);
        Assert.Contains("My Hi Score is " + meters + "M.", printed);
        Assert.Contains("[Share] image 1920x1080\n", printed);
        // The leaderboard click comes last, so its line ends the output.
        Assert.EndsWith("[Social] ShowLeaderboardUI\n", printed);
    }
}
