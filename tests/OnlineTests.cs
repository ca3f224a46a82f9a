/*
 * Runs the online features end to end against a GameServer started in the constructor, and plays
 * two players as two TestGame instances that launch one after the other. As points the environment
 * variables at one player's data folder and Facebook profile before each launch, so
 * GameManager.Instance always belongs to whichever app launched last. GAME_HOSTS sends both the
 * lookup proxy and the bundle host to the local server. Setting _server.Refused makes the server
 * reject one API path, which lets tests check error popups and retries. Dispose stops both games
 * and the server, clears the variables and deletes the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The online jobs against the server stand-in, started here on a free loopback port. Two players are two
// data folders and two Facebook profiles, whose apps run one after the other.
public sealed class OnlineTests : IDisposable
{
    /// <summary>
    /// Only a player's first launch in a test starts with this; later launches in these tests send
    /// menu commands directly.
    /// </summary>
    private const string Skip = "wait 1\n" + TestGame.SkipToMenu;
    private const string Panel = "click MultiplayerButton\nwait 1";
    /// <summary>
    /// MyTurn and Waiting open the multiplayer panel, pick a tab and end with show, so Do returns
    /// that tab's screen text.
    /// </summary>
    private const string MyTurn = Panel + "\nclick MyTurnTab\nwait 1\nshow";
    private const string Waiting = Panel + "\nclick WaitingTab\nwait 1\nshow";
    // Paddles in, rides up a moment and falls into the water.
    private const string ShortRun = "wait 3\nhold\nwait 3\nrelease\nwait 5";
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own folder for the profile
    /// files and the Android bundle folder.
    /// </summary>
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "surf-online-" + Guid.NewGuid().ToString("N"));
    private readonly GameServer _server;
    private readonly TestGame _alice = new TestGame(), _bob = new TestGame();

    public OnlineTests()
    {
        Directory.CreateDirectory(Path.Combine(_dir, "Android"));
        // _dir is passed in because the bundle test later writes files under _dir/Android and
        // expects the running server to hand them out.
        _server = new GameServer(0, 0, _dir);
        _server.Start();
        string host = _server.BaseUrl.Substring("http://".Length);
        Environment.SetEnvironmentVariable("GAME_HOSTS", "proxy.game-lookup.example=" + host + ",bundles.example=" + host);
        // Each profile lists the other player as its only friend, so each panel can show a
        // FriendCard for the other.
        Profile("alice", "1001", "Alice Reef", "female", "en_US", "1002", "Bob Swell");
        Profile("bob", "1002", "Bob Swell", "male", "pt_BR", "1001", "Alice Reef");
    }

    private void Profile(string file, string id, string name, string gender, string locale, string friendId, string friend)
    {
        // Doubled braces are literal JSON braces for string.Format, and values are inserted
        // unescaped, so they must not contain quotes or backslashes.
        File.WriteAllText(Path.Combine(_dir, file + ".json"), string.Format(
            "{{\"id\":\"{0}\",\"name\":\"{1}\",\"email\":\"{2}@example.com\",\"gender\":\"{3}\",\"locale\":\"{4}\",\"friends\":[{{\"id\":\"{5}\",\"name\":\"{6}\"}}]}}",
            id, name, file, gender, locale, friendId, friend));
    }

    // That player's app started (its data folder, its Facebook profile or none) and played; the rate prompt
    // counts as answered, so the third launch's deaths go to the death screens.
    private string As(TestGame game, string who, string commands)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", game.DataDir);
        // Passing null for who clears the variable, so that launch runs with no Facebook profile.
        Environment.SetEnvironmentVariable("GAME_FACEBOOK_PROFILE", who == null ? null : Path.Combine(_dir, who + ".json"));
        // A fixed seed before every launch makes runs repeat exactly, which the draw test depends
        // on to get equal distances.
        UnityEngine.Random.InitState(8);
        game.Launch();
        // Set after Launch and before the commands run, so the rate prompt never covers the death
        // screens.
        game.Save.IsRateShown = true;
        return game.Do(commands);
    }

    // Bob has signed up; Alice challenges him from his card and plays her round.
    private string AliceChallengesBob(string run = ShortRun)
    {
        // Bob launches and opens the panel first so he is registered before Alice looks for his
        // card.
        As(_bob, "bob", Skip + "\n" + Panel);
        return As(_alice, "alice", Skip + "\n" + Panel + "\nclick FriendCard Bob Swell\n" + run + "\nshow");
    }

    // Plays the commands, noting the wave parts spawned after the opening ones in their order along the wave,
    // and the surfer's place when the run started (where its distance markers are measured from).
    private static (List<string> parts, float start) Ride(TestGame game, string commands)
    {
        // Keyed by x position, so Values come out in wave order; a part seen on many frames keeps
        // writing the same key instead of adding duplicates.
        var parts = new SortedDictionary<float, string>();
        float start = float.NaN;
        foreach (string line in commands.Split('\n'))
        {
            if (!line.StartsWith("wait "))
            {
                game.Do(line);
                continue;
            }
            // Steps 60 frames per waited second; for example "wait 3" gives 180 steps, and the
            // bound is parsed again on every iteration.
            for (int frame = 0; frame < float.Parse(line.Substring(5), CultureInfo.InvariantCulture) * 60; frame++)
            {
                EngineHost.Step();
                WaveGenerator wave = GameManager.Instance.CurrentSurfer.SurferWaveGenerator;
                // Null slots in the part list are skipped; every frame records the parts present
                // at that moment.
                wave._currentWaveParts.Where(p => p != null).ToList().ForEach(p => parts[p.transform.position.x] = p.name);
                // The NaN check captures start only on the first frame where GameStarted is true.
                if (wave.GameStarted && float.IsNaN(start))
                {
                    start = GameManager.Instance.CurrentSurfer.transform.position.x;
                }
            }
        }
        // Removes the opening parts, so only spawned tiles remain to compare against a challenge
        // sequence.
        return (parts.Values.Where(name => !name.StartsWith("InitialWavePart")).ToList(), start);
    }

    // The distance of the run on screen, as the cards and screens write it.
    private static string Score => GameManager.Instance.CurrentSurfer.TravelledDistance + "M";

    /// <summary>
    /// Returns every loaded object of type T, cast from the untyped array FindObjectsOfType
    /// returns.
    /// </summary>
    private static T[] Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    }

    [Fact]
    public void FirstLaunchAsksTheProxyForTheServerAndLaterLaunchesReuseIt()
    {
        // The first launch has no saved server, so the URL comes from the proxy and is stored
        // together with the build version.
        As(_alice, null, "");
        Assert.Equal((_server.BaseUrl, "1.4.5"), (_alice.Save.ServerURL, _alice.Save.BuildVersion));

        // Once the lookup is refused, the second launch can only get the session URL from the
        // saved ServerURL.
        _server.Refused = "/api/URL/GetUrl";
        As(_alice, null, "");
        Assert.Equal(_server.BaseUrl + "/api/Session/Generate", GameManager.Instance._serverSessionUrl);
    }

    [Fact]
    public void OpeningThePanelSignsInCopiesTheProfileAndAKnownDeviceGoesStraightToItsSession()
    {
        As(_alice, "alice", Skip + "\n" + Panel);
        SaveGame save = _alice.Save;
        Assert.Equal(("1001", "Alice Reef", "alice@example.com", "female", "en-us"), (save.UserFacebookID, save.UserName, save.UserEmail, save.UserGender, save.UserLocale));
        Assert.True(GameManager.Instance.HasSessionToken);
        string uuid = save.UUID;
        // A non-empty UUID shows that registration succeeded and was saved.
        Assert.NotEqual("", uuid);

        // With registration refused, a session token on the next launch proves the saved device
        // went straight to its session without signing up again.
        _server.Refused = "/api/Player/Add";
        As(_alice, "alice", Panel);
        Assert.True(GameManager.Instance.HasSessionToken);
        Assert.Equal(uuid, _alice.Save.UUID);
    }

    [Fact]
    public void ARefusedRegistrationShowsTheErrorAndClearsTheTokenRequest()
    {
        _server.Refused = "/api/Player/Add";
        string shown = As(_alice, "alice", Skip + "\n" + Panel + "\nshow");
        Assert.Contains("ErrorPopup: \"Network error\" [ErrorOkButton]", shown);
        Assert.DoesNotContain("Loading...", shown);
        // After the failure the token request flag is cleared, so nothing keeps retrying in the
        // background.
        Assert.False(GameManager.Instance.ShouldRequestToken);
    }

    [Fact]
    public void AfterARefusedRegistrationReopeningThePanelSignsUp()
    {
        _server.Refused = "/api/Player/Add";
        As(_alice, "alice", Skip + "\n" + Panel);
        _server.Refused = null;
        // Dismisses the error, closes the panel and reopens it; with the server accepting again,
        // this reopening performs the sign-up.
        string shown = _alice.Do("click ErrorOkButton\nclick MultiplayerCloseButton\nwait 1\n" + Panel + "\nshow");
        Assert.NotEqual("", _alice.Save.UUID);
        Assert.Contains("[RandomRivalCard]", shown);
    }

    [Fact]
    public void AFriendsCardCreatesTheChallengeWhoseRoundSendsScoreAndTilesAndTheWaitingCardPokesOnce()
    {
        // Score is read straight away, while Alice's surfer is still current; it becomes Bob's
        // once he launches.
        string sent = AliceChallengesBob(), score = Score;
        Assert.Contains("ChallengeSentScreen: \"" + score + "\" \"Bob Swell\" \"waiting\" [ChallengeDoneButton]", sent);
        Assert.True(GameManager.Instance.IsChallengeCreator);
        // The tile indices are captured from Alice's generator before Bob's launch replaces the
        // game instance.
        List<int> tiles = GameManager.Instance.CurrentSurfer.SurferWaveGenerator.ChallengeSpawnedSequence;
        Assert.NotEmpty(tiles);

        string waiting = _alice.Do("click ChallengeDoneButton\nwait 2\n" + Waiting);
        Assert.Contains("[WaitingTab:on] [WaitingCard Bob Swell] \"2 Days\" \"Bob Swell\" \"" + score + "\"", waiting);
        // Clicks the waiting card twice and reloads, then reads the poke triggers from the single
        // card on the reopened tab.
        _alice.Do("click WaitingCard Bob Swell\nclick WaitingCard Bob Swell\nclick ReloadButton\nwait 3\nclick WaitingTab\nwait 1");
        Assert.Contains("AnimatePoke", Find<ChallengeCardController>().Single()._pokeAnimator.Triggers);

        // Bob's phone writes dates day first.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // pt-BR writes dates day first, so the "2 Days" age still has to come out right with that
        // format.
        CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
        try
        {
            Assert.Contains("[MyTurnTab:on] \"new\" [WaitingTab:off] [MyTurnCard Alice Reef] \"2 Days\" \"Alice Reef\" \"" + score + "\"", As(_bob, "bob", MyTurn));
        }
        finally
        {
            // Restored in finally so a failed assertion cannot leave a changed culture for later
            // tests.
            CultureInfo.CurrentCulture = culture;
        }
        // Bob's card carries the same spawned sequence that Alice's round sent.
        Assert.Equal(tiles, Find<ChallengeCardController>().Single().CardChallenge.SpawnedSequence);
    }

    [Fact]
    public void TheRivalReplaysTheCreatorsTilesPassesTheirMarkerAndBothSeeTheResult()
    {
        // A 20-second hold keeps the creator riding long enough to spawn several challenge tiles.
        const string run = "wait 3\nhold\nwait 20\nrelease\nwait 5";
        As(_bob, "bob", Skip + "\n" + Panel);
        As(_alice, "alice", Skip + "\n" + Panel + "\nclick FriendCard Bob Swell");
        List<string> created = Ride(_alice, run).parts;
        WaveGenerator wave = GameManager.Instance.CurrentSurfer.SurferWaveGenerator;
        // Turns sequence indices into prefab names with Unity's "(Clone)" suffix, which is how the
        // recorded spawned parts are named.
        List<string> tiles = wave.ChallengeSpawnedSequence.Select(i => wave._challengeWaveParts[i].name + "(Clone)").ToList();
        Assert.Equal(tiles, created.Take(tiles.Count));
        int score = GameManager.Instance.CurrentSurfer.TravelledDistance;

        As(_bob, "bob", MyTurn + "\nclick MyTurnCard Alice Reef");
        (List<string> replayed, float start) = Ride(_bob, run);
        // The rival's run may end sooner, but it must replay at least two tiles and never more
        // than the sequence holds.
        Assert.InRange(replayed.Count, 2, tiles.Count);
        Assert.Equal(tiles.Take(replayed.Count), replayed);
        // The marker sits at the rival's starting x plus the creator's distance, within half a
        // unit; for example a start of 10 and a score of 120 puts it near 130.
        Assert.Equal(start + score, Find<WavePostController>().Single().transform.position.x, 0.5f);
        int mine = GameManager.Instance.CurrentSurfer.TravelledDistance;
        Assert.Contains(mine > score ? "ChallengeVictoryScreen:" : mine < score ? "ChallengeDefeatScreen:" : "ChallengeDrawScreen:", _bob.Do("show"));

        // won and lost are counted from Alice's side, so her winning gives "1" "0" and a draw
        // gives "0" "0".
        string history = As(_alice, "alice", Waiting), won = score > mine ? "1" : "0", lost = score < mine ? "1" : "0";
        Assert.Contains("MultiplayerPanel: \"" + won + "\" \"" + lost + "\"", history);
        Assert.Contains("\"new\" [" + (score > mine ? "Victory" : score < mine ? "Defeat" : "Draw") + "Card Bob Swell] \"Bob Swell\"", history);
        Assert.Contains("[FriendCard Bob Swell] \"Bob Swell\" \"" + won + "\" \"" + lost + "\"", As(_alice, "alice", Panel + "\nshow"));
    }

    [Fact]
    public void ATiedHighScoreIsADrawAndAResultCardClosesOnceTheServerAgrees()
    {
        // First launches register both players, so the following launches are second launches with
        // matching frame counts.
        As(_bob, "bob", Skip + "\n" + Panel);
        As(_alice, "alice", Skip + "\n" + Panel);
        // Both second launches run as many frames before the run (a "release" frame stands for Bob's tab
        // click), so the same inputs on the same tiles end at the same distance: a first, high, score.
        As(_alice, "alice", "wait 1\nrelease\n" + Panel + "\nclick FriendCard Bob Swell\n" + ShortRun);
        string score = Score;
        string answered = As(_bob, "bob", Panel + "\nclick MyTurnTab\nwait 1\nclick MyTurnCard Alice Reef\n" + ShortRun + "\nshow");
        Assert.Contains("ChallengeDrawScreen: \"" + score + "\" \"Alice Reef\" \"" + score + "\" \"0M\"", answered);
        // The draw also sets Bob's record, because it is his first score.
        Assert.Equal(score, _bob.Save.LongestRun + "M");

        Assert.Contains("[DrawCard Alice Reef] \"Alice Reef\" \"" + score + "\" \"" + score + "\"", As(_bob, "bob", Waiting));
        // With the cancel refused, clicking the result card shows an error instead of closing it.
        _server.Refused = "/api/Challenge/Cancel";
        Assert.Contains("ErrorPopup:", _bob.Do("click DrawCard Alice Reef\nwait 1\nshow"));
        _server.Refused = null;
        // After the error is dismissed and the server accepts again, the same click removes the
        // card.
        Assert.DoesNotContain("DrawCard", _bob.Do("click ErrorOkButton\nclick DrawCard Alice Reef\nwait 2\nshow"));
        // The card stays gone after a relaunch, and Alice's own result card remains until she
        // closes it.
        Assert.DoesNotContain("DrawCard", As(_bob, "bob", Waiting));
        Assert.Contains("[DrawCard Bob Swell]", As(_alice, "alice", Waiting));
    }

    [Fact]
    public void TheRivalSeesNoChallengeBeforeTheCreatorsRoundArrives()
    {
        // Alice only waits three seconds and never finishes her run, so no round has been sent
        // yet.
        AliceChallengesBob("wait 3");
        Assert.Contains("[MyTurnTab:on] [WaitingTab:off] [ReloadButton]", As(_bob, "bob", MyTurn));
    }

    [Fact]
    public void QuittingMidChallengeSendsTheRoundAndTheServerKeepsTheFirst()
    {
        As(_bob, "bob", Skip + "\n" + Panel);
        // Bob is the only other registered player, so the random rival is Bob, as the sent screen
        // confirms.
        As(_alice, "alice", Skip + "\n" + Panel + "\nclick RandomRivalCard\nwait 3\nhold\nwait 2");
        string quit = Score;
        // The test's app goes on after OnApplicationQuit: the run ends and the death screen sends its round too.
        string died = _alice.Do("quit\nrelease\nwait 5\nshow");
        Assert.Contains("ChallengeSentScreen: \"" + Score + "\" \"Bob Swell\"", died);
        Assert.NotEqual(quit, Score);
        // Bob's card shows the distance at quit time, not the later death score, so the server
        // kept the first round.
        Assert.Contains("[MyTurnCard Alice Reef] \"2 Days\" \"Alice Reef\" \"" + quit + "\"", As(_bob, "bob", MyTurn));
    }

    [Fact]
    public void ARefusedRoundShowsTheErrorPopupAndHidesTheLoading()
    {
        _server.Refused = "/api/Round/Add";
        string shown = AliceChallengesBob();
        // The sent screen still appears when the round is refused, with the error popup over it.
        Assert.Contains("ChallengeSentScreen: \"" + Score + "\" \"Bob Swell\" \"waiting\" [ChallengeDoneButton]", shown);
        Assert.Contains("ErrorPopup: \"Network error\" [ErrorOkButton]", shown);
    }

    [Fact]
    public void ASurferDownloadIsOfferedAgainAfterAFailureAndItsCacheLoadsAtTheNextLaunch()
    {
        As(_alice, null, Skip);
        // The level is saved before the next launch so the characters screen reads it from the
        // save.
        _alice.Save.PlayerLevel = 5;
        GameManager.Instance.SaveGame();
        // No bundle file exists yet, so this download fails.
        string failed = As(_alice, null, "click CharactersButton\nwait 1\nclick DownloadButtonsButton\nwait 1\nshow");
        Assert.Contains("\"Buttons\" \"Download failed\"", failed);

        // Written under the served Android folder, where the bundle host resolves surfer_buttons.
        string bundle = Path.Combine(_dir, "Android", "surfer_buttons");
        File.WriteAllText(bundle, "Buttons\n");
        Assert.Contains("\"Buttons\" [DownloadButtonsButton]", _alice.Do("wait 2\nshow"));
        // Each download container holds exactly one progress slider after the retry is offered.
        Assert.All(Find<DownloadContainerController>(), container => Assert.Single(container.GetComponentsInChildren<UnityEngine.UI.Slider>()));
        Assert.Contains("[ButtonsCard:on] \"Buttons\"", _alice.Do("click DownloadButtonsButton\nwait 1\nshow"));
        _alice.Do("click CharactersCloseButton\nwait 3");
        // Closing the characters screen leaves index 2, the downloaded surfer, selected.
        Assert.Equal(2, _alice.Save.CurrentSurferIndex);

        // Without the served file, the next launch can only load the surfer from the data folder's
        // cache.
        File.Delete(bundle);
        As(_alice, null, "");
        Assert.Equal("Buttons", GameManager.Instance.CurrentSurferPrefab.name);
        Directory.Delete(Path.Combine(_alice.DataDir, "cache"), true);
        As(_alice, null, "");
        // With the cache gone as well, the selection falls back to index 0.
        Assert.Equal(0, _alice.Save.CurrentSurferIndex);
    }

    // Needs the hosts entry "127.0.0.1 pool.ntp.org" and the right to open UDP port 123 (see README).
    [Fact]
    public void WithNetworkTimeTheGiftIsScheduledShownWhenDueCreditedAndScheduledAgain()
    {
        As(_alice, null, Skip);
        // Without network time no gift is ever scheduled, so GiftDate keeps its default.
        Assert.Equal(DateTime.MinValue, _alice.Save.GiftDate);

        // The second argument opens the time service on UDP port 123, and using var stops it when
        // the test ends.
        using var clock = new GameServer(0, 123);
        clock.Start();
        As(_alice, null, "");
        // The next gift is due roughly 6 to 23 hours ahead; the bounds leave a small margin on
        // each side.
        Assert.InRange((_alice.Save.GiftDate - DateTime.UtcNow).TotalHours, 5.9, 23.1);

        _alice.Save.GiftDate = DateTime.UtcNow.AddMinutes(-1);
        GameManager.Instance.SaveGame();
        As(_alice, null, "");
        // Currency minus lifetime coins cancels out coins picked up during the run, so after the
        // run the change in this value is the gift alone.
        int coins = _alice.Save.CurrencyAmount - _alice.Save.LifetimeCoins;
        string shown = _alice.Do("click PlayButton\n" + ShortRun + "\nshow");
        Assert.Contains("GiftScreen: \"A gift for you!\" [GiftCloseButton]", shown);
        Assert.Contains(_alice.Save.CurrencyAmount - _alice.Save.LifetimeCoins - coins, GameManager.Instance._giftPrizesList);
        Assert.InRange((_alice.Save.GiftDate - DateTime.UtcNow).TotalHours, 5.9, 23.1);
    }

    /// <summary>
    /// Games and server are stopped before the folder they use is deleted; the last deletion is
    /// recursive.
    /// </summary>
    public void Dispose()
    {
        _alice.Dispose();
        _bob.Dispose();
        _server.Dispose();
        Environment.SetEnvironmentVariable("GAME_HOSTS", null);
        Environment.SetEnvironmentVariable("GAME_FACEBOOK_PROFILE", null);
        Directory.Delete(_dir, true);
    }
}
