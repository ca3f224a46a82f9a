/*
 * Drives runs through TestGame command scripts (click, wait, ride, hold, release, tap, swipe, key,
 * show) and asserts on the save, the surfer's state and the text that show prints. Run starts from
 * the menu, relaunches with an edited save when a level or setup is given, seeds Random and by
 * default starts riding. Drop and Gem place prefabs from the surfer's wave generator in front of
 * him, and Collect picks gems up one after another. Each test owns its TestGame through using.
 * Surfer reads GameManager.Instance.CurrentSurfer on every use rather than keeping a reference.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Bonus = BonusController.BonusType;

// A run's jobs beyond surfing and dying: gem sequences and maneuvers, power-ups, missions and
// level-up, shark mode, the chasing shark, day and night, markers and the effect scripts.
public class ManeuverTests
{
    private static SurferController Surfer => GameManager.Instance.CurrentSurfer;

    // A run from the menu of a save whose tutorials are done, at a level (relaunched with that save).
    private static TestGame Run(int level = 1, Action<SaveGame> setup = null, int seed = 7, bool play = true)
    {
        var game = TestGame.Menu();
        if (level != 1 || setup != null)
        {
            game.Save.PlayerLevel = level;
            game.Save.CurrentMissionsStatuses = GameManager.Instance.MissionGroups[level]._missions.Select(m => false).ToList();
            setup?.Invoke(game.Save);
            GameManager.Instance.SaveGame();
            game.Launch();
        }
        UnityEngine.Random.InitState(seed);
        if (play)
        {
            game.Do("click PlayButton\nwait 3\nride 1");
        }
        return game;
    }

    // The prefab of that kind from the surfer's wave generator, put in his way dx ahead at his height.
    private static GameObject Drop(GameObject prefab, float dx = 4f, float dy = 0f)
    {
        // Only the position is set, so the item keeps the prefab's rotation. A positive dy places
        // it above the surfer and a negative one below.
        var item = UnityEngine.Object.Instantiate(prefab);
        item.transform.position = Surfer.transform.position + new Vector3(dx, dy, 0f);
        return item;
    }

    /// <summary>
    /// Coins come from their own prefab. Any other type is the first bonus prefab whose
    /// BonusController has that type, and First throws if the generator holds none.
    /// </summary>
    private static GameObject Gem(Bonus type) => type == Bonus.Coin ? Surfer.SurferWaveGenerator._coinPrefab
        : Surfer.SurferWaveGenerator._bonusPrefabsList.First(g => g.GetComponent<BonusController>().Type == type);

    // Picks up gems of that type one after another while riding mid-face.
    private static void Collect(TestGame game, Bonus type, int count)
    {
        // Each gem is dropped 4 units ahead and ridden into for 0.6 s before the next one is
        // dropped. A count of 3 therefore means three separate drop-and-ride steps.
        for (int i = 0; i < count; i++)
        {
            Drop(Gem(type));
            game.Do("ride 0.6");
        }
    }

    // Rides at the lane until the shark from behind is about to stop homing, then jumps over it.
    private static void Dodge(TestGame game)
    {
        // At most 600 steps of 0.05 s, which is 30 s of riding. The loop stops early once a
        // RunnerSharkLeft clone is less than 5.2 units behind the surfer's x. A shark that is
        // ahead gives a negative gap, which also stops the loop.
        for (int i = 0; i < 600; i++)
        {
            var shark = GameObject.Find("RunnerSharkLeft(Clone)");
            if (shark != null && Surfer.transform.position.x - shark.transform.position.x < 5.2f)
            {
                break;
            }
            game.Do("ride 0.05");
        }
        // A 0.6 s hold is the jump. If the loop ran out without finding the shark, the jump still
        // happens after the 30 s.
        game.Do("hold\nwait 0.6\nrelease\nride 2");
    }

    // Up into the sky, letting go there.
    private const string Sky = "hold\nwait 0.8\nrelease\n";


    [Fact]
    public void GemsOfOneTypeFillTheirSlotsAndCount()
    {
        using var game = Run();
        Collect(game, Bonus.Maneuver360, 3);
        string show = game.Do("show");
        Assert.Equal(Bonus.Maneuver360, Surfer.CurrentBonus);
        // Allows more than the three dropped gems, while LifeTimeGems must equal the count
        // exactly.
        Assert.True(Surfer.CurrentBonusCount >= 3);
        Assert.Equal(Surfer.CurrentBonusCount, game.Save.LifeTimeGems);
        Assert.Contains("JumpGems:", show);
        Assert.Contains("JumpReadyMsg:", show);
    }

    [Fact]
    public void GemOfAnotherTypeRestartsTheSequence()
    {
        using var game = Run();
        Collect(game, Bonus.Maneuver360, 2);
        Collect(game, Bonus.Pipe, 1);
        string show = game.Do("show");
        // Pipex1 is the new type with a count of one: the two spin gems no longer count.
        Assert.Contains("bonus=Pipex1", show);
        Assert.Contains("PipeGems:", show);
        Assert.DoesNotContain("JumpGems:", show);
        // LifeTimeGems still counts all three pickups, even though the sequence restarted.
        Assert.Equal(3, game.Save.LifeTimeGems);
    }

    [Fact]
    public void ThreeSpinGemsAndATapInTheSkySpinIntoInvincibilityThatAnObstacleEnds()
    {
        using var game = Run(3);
        Collect(game, Bonus.Maneuver360, 3);
        // Sky followed by a tap in the air is the spin, and the 1.5 s ride lets him come back
        // down.
        game.Do(Sky + "tap\nride 1.5");
        Assert.Contains(" invincible", TestGame.Line(game.Do("show"), "surfer:"));
        // One spin counts once as a 360 and once as an aerial.
        Assert.Equal((1, 1), (game.Save.LifeTime360, game.Save.LifeTimeAerial));
        var swimmer = Drop(Surfer.SurferWaveGenerator._obstaclePrefabsList[0]);
        game.Do("ride 1");
        string show = game.Do("show");
        // The swimmer is expected to be destroyed by the hit, which Unity-style == null detects.
        Assert.True(swimmer == null);
        // After the hit he is back to plain surfing, and "invincible" has gone from the surfer
        // line.
        Assert.Matches("surfer: .* surfing inWave wave", show);
        Assert.Equal(1, game.Save.LifeTimeHits);
        Assert.Contains("\"Knock over a swimmer while invincible\"", show);
    }

    [Fact]
    public void InvincibleHitsOfEveryKindExplodeWithoutKillingAndOnlyThen()
    {
        using var game = Run();
        var gen = Surfer.SurferWaveGenerator;
        var hazards = new[] { gen._obstaclePrefabsList[0], gen._obstaclePrefabsList[1], gen._airObstaclesList[0], gen._airObstaclesList[1], gen._bottonObstaclesList[0] };
        foreach (var prefab in hazards)
        {
            // God mode is switched on again before each drop, because each hit is expected to end
            // the invincibility. The assert message names the prefab that failed.
            Surfer.ActivateGodMode();
            var hazard = Drop(prefab);
            game.Do("ride 1");
            Assert.True(hazard == null && Surfer.Alive && !Surfer.IsInvincible, prefab.name);
        }
        // One LifeTimeHits per hazard, five in all.
        Assert.Equal(hazards.Length, game.Save.LifeTimeHits);
        // Without god mode, the same first obstacle must kill him.
        Drop(hazards[0]);
        game.Do("ride 1");
        Assert.False(Surfer.Alive);
    }

    [Fact]
    public void FourPipeGemsAndASwipeLeftOnTheWaveRideThePipe()
    {
        using var game = Run(5);
        game.Do("ride 3");
        Collect(game, Bonus.Pipe, 4);
        // Obstacle and coin counts are taken before the swipe. After it, every obstacle is
        // expected to be gone and there should be at least one extra coin per obstacle removed, so
        // 3 obstacles and 2 coins need 5 or more coins afterwards.
        int obstacles = All<ObstacleController>().Length;
        int coins = CoinsInWorld();
        game.Do("swipe left\nride 0.5");
        // Gravity is -11 right after entering the pipe and -13 once he is within 5 units of the
        // breaking wave.
        Assert.Equal((1, -11f), (game.Save.LifeTimeBarrel, Physics.gravity.y));
        Assert.True(obstacles > 0 && All<ObstacleController>().Length == 0 && CoinsInWorld() >= coins + obstacles, $"{obstacles} {All<ObstacleController>().Length} {coins} {CoinsInWorld()}");
        game.Do("ride 2.5");
        string show = game.Do("show");
        Assert.Contains(" pipe", TestGame.Line(show, "surfer:"));
        Assert.True(Surfer.GetDistanceToBreakingWave() <= 5f && Physics.gravity.y == -13f, show);
        Assert.Contains("PipeOnMsg:", show);
        Assert.Contains("\"Ride a pipe\"", show);
        game.Do("ride 3");
        // Three seconds later, a PipeWavePart is among the current wave parts.
        Assert.Contains(Surfer.SurferWaveGenerator._currentWaveParts, p => p.name.StartsWith("PipeWavePart"));
        game.Do("ride 14");
        // Pipe mode is over after 14 s more. Five seconds after that, the wave has fallen back
        // beyond 10 units and the pipe gems are gone.
        Assert.False(Surfer.IsInPipeMode);
        game.Do("ride 5");
        Assert.True(Surfer.GetDistanceToBreakingWave() > 10f);
        Assert.DoesNotContain("PipeGems:", game.Do("show"));
    }

    [Fact]
    public void TheTilesLineNamesEachGemsKindWithItsPlace()
    {
        using var game = Run(5);
        // Rides in 0.25 steps, with a limit of 60, until the output contains "@", which only a
        // gem's kind-at-place entry prints.
        string tiles = TestGame.Line(game.Until("@", 60f, "ride 0.25"), "tiles:");
        var gem = All<BonusController>().First(b => b.Type != Bonus.Coin);
        // Invariant formatting with 0.## uses a dot and drops trailing zeros: x = 12.50 prints as
        // 12.5, and y = 3.00 prints as 3.
        Assert.Contains(FormattableString.Invariant($" {gem.Type}@{gem.transform.position.x:0.##},{gem.transform.position.y:0.##}"), tiles);
    }

    [Fact]
    public void UnderInvertedControlsThePipeBrakeAndItsEndKeepTheGravityUpward()
    {
        using var game = Run(5, save => save.IsControlInverted = true);
        Collect(game, Bonus.Pipe, 4);
        game.Do("swipe left\nride 0.5");
        // With inverted controls the signs flip: +11 after the swipe and +13 near the wave,
        // mirroring the -11 and -13 of the plain pipe test.
        Assert.Equal(11f, Physics.gravity.y);
        game.Do("ride 2.5");
        Assert.True(Surfer.GetDistanceToBreakingWave() <= 5f && Physics.gravity.y == 13f, game.Do("show"));
    }

    /// <summary>
    /// Finds every loaded object of type T through the untyped FindObjectsOfType and casts each
    /// result.
    /// </summary>
    private static T[] All<T>() => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

    private static int CoinsInWorld() => All<BonusController>().Count(b => b.Type == Bonus.Coin);

    [Fact]
    public void CutbackKeyAndASwipeRightOnTheWaveSpeedUpThenPullTheWaveBack()
    {
        using var game = Run(8);
        // Key o and then a swipe right start the cutback, which the surfer line shows together
        // with invincible.
        game.Do("key o\nswipe right\nride 1");
        Assert.Matches("surfer: .* invincible cutback", game.Do("show"));
        // He must outrun the breaking wave by more than 3.9.
        Assert.True(Surfer.ForwardVelocity > Surfer.BreakingWave.ForwardSpeed + 3.9f);
        game.Do("ride 8");
        // The gap is read after 8 s of riding. It must grow by more than 5 in the next 2 s as the
        // wave is pulled back.
        float gap = Surfer.GetDistanceToBreakingWave();
        game.Do("ride 2");
        Assert.True(Surfer.GetDistanceToBreakingWave() > gap + 5f);
        // One more second ends the cutback and its invincibility.
        Assert.DoesNotContain("cutback", TestGame.Line(game.Do("ride 1\nshow"), "surfer:"));
        Assert.False(Surfer.IsInvincible);
    }

    [Fact]
    public void BackflipMakesCoinsWorthTwoUntilItsTimerEnds()
    {
        using var game = Run(6);
        Collect(game, Bonus.Backflip, 3);
        // Sky followed by a swipe left is the backflip.
        game.Do(Sky + "swipe left\nride 2.5");
        Assert.Contains(" backflip", TestGame.Line(game.Do("show"), "surfer:"));
        Collect(game, Bonus.Coin, 1);
        // One coin brings the currency to 2, so during the backflip each coin is worth two. It
        // also counts one backflip and one aerial.
        Assert.Equal((2, 1, 1), (game.Save.CurrencyAmount, game.Save.LifeTimeBackflip, game.Save.LifeTimeAerial));
        game.Do("ride 9");
        Collect(game, Bonus.Coin, 1);
        // After 9 s more the effect has ended: the next coin adds only 1, making 3.
        Assert.Equal(3, game.Save.CurrencyAmount);
        Assert.DoesNotContain("BackflipGems:", game.Do("show"));
    }

    [Fact]
    public void SupermanCountsTheDistanceFlownTwiceUntilItsTimerEnds()
    {
        using var game = Run(7);
        Collect(game, Bonus.Superman, 3);
        game.Do(Sky + "swipe right\nride 1.5");
        (float x, int m) = (Surfer.transform.position.x, Surfer.TravelledDistance);
        game.Do("ride 5");
        // Over 5 s, the travelled distance grows by twice the x covered, within 2: 30 units flown
        // should add between 58 and 62.
        Assert.InRange(Surfer.TravelledDistance - m, 2 * (Surfer.transform.position.x - x) - 2, 2 * (Surfer.transform.position.x - x) + 2);
        Assert.Equal(1, game.Save.LifeTimeSuperman);
        game.Do("ride 5");
        (x, m) = (Surfer.transform.position.x, Surfer.TravelledDistance);
        game.Do("ride 2");
        // Five seconds later, distance again grows one per unit of x, within 1.
        Assert.InRange(Surfer.TravelledDistance - m, Surfer.transform.position.x - x - 1, Surfer.transform.position.x - x + 1);
    }

    [Fact]
    public void MagnetPullsCoinsWithinTwelveForTwentySecondsAndFiveMoreAnUpgradeLevel()
    {
        using var game = Run(4, save => save.MagneticUpgradeLevel = 1);
        Collect(game, Bonus.Magnet, 1);
        game.Do("ride 1");
        // The near coin is offset (8, 8), about 11.3 units away and inside 12. The far coin is
        // offset (30, 14), about 33.1 units away.
        var near = Drop(Gem(Bonus.Coin), 8f, 8f);
        var far = Drop(Gem(Bonus.Coin), 30f, 14f);
        game.Do("ride 3");
        Assert.True(near == null && far != null);
        Assert.Contains(" magnet", TestGame.Line(game.Do("show"), "surfer:"));
        Assert.Equal(1, game.Save.LifeTimeMagnetic);
        // The pickup happened during the 0.6 s ride, so after 1 + 3 + 20 = 24 s more the magnet
        // still holds. Two seconds later it has ended, which fits 20 s plus 5 for upgrade level 1.
        game.Do("ride 20");
        Assert.True(Surfer.IsMagnetic);
        game.Do("ride 2");
        Assert.False(Surfer.IsMagnetic);
    }

    [Fact]
    public void CompletingALevelsMissionsLevelsUpAfterTheDeathAndItsUnlockScreenStartsTheNextRun()
    {
        using var game = Run();
        // Twenty coins and three spin gems complete missions two and three of level 1. The first
        // stays open until the death.
        Collect(game, Bonus.Coin, 20);
        Collect(game, Bonus.Maneuver360, 3);
        Assert.Equal(new[] { false, true, true }, game.Save.CurrentMissionsStatuses);
        // Rides in 0.25 steps, with a limit of 30, until the level-up panel is shown. By then all
        // three missions are done.
        string show = game.Until("LevelUpPanel:", 30f, "ride 0.25");
        Assert.Contains("\"LEVEL 1\" \"LEVEL 2\"", TestGame.Line(show, "LevelUpPanel:"));
        Assert.Equal(new[] { true, true, true }, game.Save.CurrentMissionsStatuses);
        show = game.Do("release\nwait 5\nclick RetryButton\nwait 1\nshow");
        Assert.Equal(2, game.Save.PlayerLevel);
        // After the retry, level 2 starts with its three missions all open. The unlock screen must
        // be continued before the run goes on with level 2's group.
        Assert.Equal(new[] { false, false, false }, game.Save.CurrentMissionsStatuses);
        Assert.Contains("UnlockScreenLevel2: \"Level 2 unlocked!\" [UnlockContinueButton]", show);
        Assert.Matches("surfer: .* surfing", game.Do("click UnlockContinueButton\nwait 5\nshow"));
        Assert.Same(GameManager.Instance.MissionGroups[2], Surfer.mgroup);
    }

    [Fact]
    public void TheLevelRisesToTheNextGroupOnlyWhenAllItsMissionsAreDone()
    {
        using var game = Run(2, play: false);
        // At level 2, two presses of l followed by q leave the level unchanged with three
        // statuses. One more l followed by q raises it to 3 with all statuses open.
        game.Do("key l\nkey l\nkey q");
        Assert.Equal((2, 3), (game.Save.PlayerLevel, game.Save.CurrentMissionsStatuses.Count));
        game.Do("key l\nkey q");
        Assert.Equal(3, game.Save.PlayerLevel);
        Assert.Same(GameManager.Instance.MissionGroups[3], GameManager.Instance.CurrentMissionGroup);
        Assert.Equal(new[] { false, false, false }, game.Save.CurrentMissionsStatuses);
    }

    [Fact]
    public void AMissionsTimeWindowCountsOnlyStrictlyInsideIt()
    {
        using var game = Run();
        // Missions 1 and 2 of the current group are replaced by coin and power-up missions limited
        // to day positions 0.25 to 0.5.
        var window = new SurfMission { name = "Night", _type = SurfMission.MissionType.SessionCoins, _amountToComplete = 100, _hasDayTimeLimit = true, _limitStart = 0.25f, _limitEnd = 0.5f };
        Surfer.mgroup._missions[1] = window;
        var gems = new SurfMission { name = "NightGems", _type = SurfMission.MissionType.PowerupCount, _amountToComplete = 100, _hasDayTimeLimit = true, _limitStart = 0.25f, _limitEnd = 0.5f, _maneuverType = SurfMission.ManeuversType.Any };
        Surfer.mgroup._missions[2] = gems;
        DayNightManager.Instance.OnDeath();
        // _timePosition is private, so reflection sets the day position directly before each pair
        // of pickups.
        var time = typeof(DayNightManager).GetField("_timePosition", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        // Pickups happen at 0.25, 0.3 and 0.5. Only 0.3 lies strictly between the limits, so each
        // counter ends at 1.
        foreach (float at in new[] { 0.25f, 0.3f, 0.5f })
        {
            time.SetValue(DayNightManager.Instance, at);
            Collect(game, Bonus.Coin, 1);
            Collect(game, Bonus.Maneuver360, 1);
        }
        Assert.Equal((1, 1), (GameManager.Instance.SessionCoins, Surfer._powerupCount));
    }

    [Fact]
    public void DaytimeCoinsLeaveTheNightCoinMissionOpen()
    {
        using var game = Run(6);
        // Daytime coins at level 6 must leave all three statuses false, even with 21 collected.
        Collect(game, Bonus.Coin, 21);
        Assert.Equal(new[] { false, false, false }, game.Save.CurrentMissionsStatuses);
    }

    [Fact]
    public void SharkModeYesRunsAsAStarvingSharkThatEatsObstaclesAndNoKeepsTheSurfer()
    {
        using var game = Run(play: false);
        // The No answer keeps the surfer. Yes is then clicked to start the shark run.
        game.Do("click SharkModeButton\nclick SharkNoButton");
        Assert.False(Surfer.IsInSharkMode);
        game.Do("click SharkModeButton\nclick SharkYesButton\nwait 3\nride 9");
        string show = game.Do("show");
        Assert.Contains(" shark nutrition=", TestGame.Line(show, "surfer:"));
        // After 9 s the shark's nutrition is between 30 and 50.
        Assert.InRange(Surfer.Nutrition, 30f, 50f);
        // The damage overlay's alpha is the missing nutrition as a fraction: nutrition 40 gives
        // (100 - 40) × 0.01 = 0.6, checked to two decimals.
        Assert.Equal((100f - Surfer.Nutrition) * 0.01f, Surfer._uiController._damageScreenCanvasGroup.alpha, 2);
        float before = Surfer.Nutrition;
        var swimmer = Drop(Surfer.SurferWaveGenerator._obstaclePrefabsList[0], 2f);
        game.Do("ride 0.5");
        Assert.True(swimmer == null && Surfer.Alive);
        // Eating the swimmer adds at most 12, allowing up to 4 to be lost over the half second.
        Assert.InRange(Surfer.Nutrition, before + 12f - 4f, before + 12f);
    }

    [Fact]
    public void AfterAnEmptyTileTheChasingSharkWarnsComesAndLeavesAndPassingItCounts()
    {
        using var game = Run(3, seed: 5);
        // With seed 5 at level 3, the runner line appears within 100 s, first as a warning from
        // behind, after more than 500 m.
        string show = game.Until("runner:", 100f, "ride 0.25");
        Assert.Contains("runner: warning=behind", show);
        Assert.True(Surfer.TravelledDistance > 500);
        Dodge(game);
        // After the dodge, the runner line names the shark and its x, and the pass counts once.
        Assert.Matches("runner: RunnerSharkLeft x=", game.Do("show"));
        Assert.Equal(1, Surfer.SharkAvoidCount);
        Assert.Contains("\"Get away from the shark\"", game.Until("Get away from the shark", 5f, "ride 0.25"));
        // Eight seconds later the shark has left, and the count is still 1.
        show = game.Do("ride 8\nshow");
        Assert.DoesNotContain("runner:", show);
        Assert.Equal(1, Surfer.SharkAvoidCount);
    }

    [Fact]
    public void PassingTheSharkCountsOnceEvenWithoutItsSound()
    {
        using var game = Run(9);
        var runner = UnityEngine.Object.FindObjectOfType<RunnerSpawnController>();
        // Removing the passing sound from the prefab shows that the count does not depend on it.
        runner._leftRunnerPrefab.GetComponent<HomingObstacleController>()._passingSound = null;
        // Starts the left shark directly instead of waiting for it to appear.
        runner.StartLeftSpawn();
        Dodge(game);
        game.Do("ride 8");
        Assert.True(Surfer.Alive);
        Assert.Equal(1, Surfer.SharkAvoidCount);
    }

    [Fact]
    public void TheDayTurnsThroughEventideNightDawnAndDayAndTheMoonIsSpottedAtNight()
    {
        using var game = Run(4, play: false);
        // On the menu the day is fading to eventide, with the light redder than blue and the stars
        // hidden.
        Assert.Matches("day: FadingToEventide .* stars=hidden", game.Do("show"));
        var light = UnityEngine.Object.FindObjectOfType<Light>();
        Assert.True(light.color.r > light.color.b);
        // A hundred seconds later it is fading to night: the stars are shown and the light turns
        // bluer than red.
        Assert.Matches("day: FadingToNight .* stars=shown", game.Do("wait 100\nshow"));
        Assert.True(light.color.b > light.color.r);
        game.Do("click PlayButton\nwait 3\nride 1");
        Assert.Contains("\"Spot the moon\"", game.Until("Spot the moon", 5f, "ride 0.25"));
        game.Do("release\nwait 6\nclick MenuButton\nwait 3");
        // Back on the menu, 40 s later it is fading to dawn, and 60 s after that fading to day.
        Assert.Matches("day: FadingToDawn .* stars=hidden", game.Do("wait 40\nshow"));
        Assert.Matches("day: FadingToDay ", game.Do("wait 60\nshow"));
    }

    [Fact]
    public void PassingTheDolphinsSpotsThem()
    {
        using var game = Run(8, play: false);
        // Mission 2 becomes a dolphin-spotting mission that needs one sighting.
        Surfer.mgroup._missions[2] = new SurfMission { name = "SpotDolphinsToo", _description = "SpotDolphins", _type = SurfMission.MissionType.PropSpottingCount, _amountToComplete = 1, _propName = SurfMission.PropType.Dolphins };
        game.Do("wait 30\nclick PlayButton\nwait 3\nride 1");
        Assert.Contains("MissionCompletedPanel: \"Spot the dolphins\"", game.Until("Spot the dolphins", 30f, "ride 0.25"));
        // Only the replaced mission and the one already done are true. The first stays open.
        Assert.Equal(new[] { false, true, true }, game.Save.CurrentMissionsStatuses);
    }

    [Fact]
    public void PassingTheHighScoreAndLastWipeoutMarkersShowsTheirMessages()
    {
        using var game = Run();
        // Two runs of 10 s and then 5 s each end with release, a wait and a retry. The longer run
        // sets the best, and the shorter one the last wipeout.
        game.Do("ride 10\nrelease\nwait 6\nclick RetryButton\nwait 4\nride 5\nrelease\nwait 6\nclick RetryButton\nwait 4");
        int best = game.Save.LongestRun, last = GameManager.Instance.LastDeathPosition;
        Assert.True(last < best);
        // Because last is less than best, the third run passes the last-wipeout marker before the
        // high-score marker.
        Assert.Contains("LastWipeoutMsg: \"LAST WIPEOUT " + last + "M\"", game.Until("LastWipeoutMsg:", 10f, "ride 0.25"));
        Assert.Contains("HighScoreMarkerMsg: \"HIGH SCORE " + best + "M\"", game.Until("HighScoreMarkerMsg:", 10f, "ride 0.25"));
    }

    [Fact]
    public void TheEffectScriptsComputeWhatTheySet()
    {
        using var game = Run(play: false);
        var wood = GameObject.Find("Driftwood").GetComponent<Rigidbody>();
        Vector3 drift = wood.velocity;
        // Driftwood drifts slowly: its velocity is nonzero, with x and y each at most 0.5.
        Assert.True(drift.magnitude > 0f && Mathf.Abs(drift.x) <= 0.5f && Mathf.Abs(drift.y) <= 0.5f);
        // away points from the world point under the screen centre, at depth 75, to the wood.
        // After a tap, the change in velocity must have a positive x-y dot product with it,
        // meaning a push away from the tap.
        Vector3 away = wood.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 75f));
        game.Do("tap");
        Vector3 push = wood.velocity - drift;
        Assert.True(push.x * away.x + push.y * away.y > 0f);
        // 16.7 ms is 1000 / 60 rounded to one decimal.
        Assert.Contains("label: 16.7 ms (60 fps)", game.Do("show"));

        game.Do("click PlayButton\nwait 3\nride 1");
        var gen = Surfer.SurferWaveGenerator;
        var above = Drop(gen._obstaclePrefabsList[0], 20f, 8f).GetComponentInChildren<SpriteRenderer>();
        var below = Drop(gen._obstaclePrefabsList[0], 20f, -8f).GetComponentInChildren<SpriteRenderer>();
        var jetSky = Drop(gen._leftMovingObstaclesList[0], 30f, -8f).GetComponent<Animator>();
        game.Do("ride 0.5");
        int depth = Surfer._spriteAnimator.GetComponent<MeshRenderer>().sortingOrder;
        // An obstacle 8 above the surfer sorts one below his mesh, and one 8 below sorts two above
        // it.
        Assert.Equal((depth - 1, depth + 2), (above.sortingOrder, below.sortingOrder));
        Assert.InRange(jetSky.GetFloat("AnimationSpeed"), 0.8f, 1.5f);
        Assert.Contains("Animate", jetSky.Triggers);

        var foams = gen._currentWaveParts.Select(p => p.GetComponentInChildren<TextureOffsetAnimator>()).ToList();
        // Every wave part's foam offset is negative, and the last two differ by at most 0.5.
        Assert.All(foams, f => Assert.True(f.Offset < 0f));
        Assert.InRange(foams[foams.Count - 1].Offset - foams[foams.Count - 2].Offset, -0.5f, 0.5f);

        Surfer.ActivateGodMode();
        game.Do("ride 1");
        // After 1 s of god mode, the shield's hue shift is between 40 and 60.
        Assert.InRange(Surfer._shieldObject.GetComponent<Renderer>().material.GetFloat("_HueShift"), 40f, 60f);

        var sun = GameObject.Find("Sun").transform.position.x;
        var camera = Camera.main.transform.position.x;
        // The sun reflection sits halfway between the sun's x and the camera's x, within 1: a sun
        // at 100 and a camera at 60 give 80.
        Assert.InRange(GameObject.Find("SunReflection").transform.position.x, (sun + camera) / 2f - 1f, (sun + camera) / 2f + 1f);
        Assert.InRange(camera - Surfer.BreakingWave.transform.position.x, 20f, 30f);
        var sky = GameObject.Find("SkyLayer").GetComponent<ParallaxLayerController>()._currentParts;
        // Sky layer parts follow each other 60 units apart.
        Assert.True(sky.Count >= 2 && Mathf.Abs(sky[1].transform.position.x - sky[0].transform.position.x - 60f) < 0.01f);
        game.Do("release\nwait 4");
        // Once the run ends after the release, the camera has been shaken.
        Assert.Contains("AnimateShake", Surfer.MCameraController._animator.Triggers);
    }
}
