using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays in a data folder of its own, through the start's scenes and player loop.
public sealed class TestGame : IDisposable
{
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "surf-test-" + Guid.NewGuid().ToString("N"));

    public TestGame()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        EngineHost.LogWriter = TextWriter.Null;
    }

    public TestGame Launch(float seconds = 1f)
    {
        GameHost.Boot();
        EngineHost.Run(seconds);
        return this;
    }

    // The tutorial's Skip and its confirmation, which lead a new save to the main menu.
    public const string SkipToMenu = "click SkipButton\nclick SkipYesButton\nwait 2";

    // A new save through the tutorial's Skip to the main menu, then the commands; the same random numbers each time.
    public static TestGame Menu(string then = "")
    {
        UnityEngine.Random.InitState(6);
        var game = new TestGame().Launch();
        game.Do("wait 1\n" + SkipToMenu + "\n" + then);
        return game;
    }

    public SaveGame Save => GameManager.Instance.GoSurfSave;

    // The first line of show's output that starts with start, or "".
    public static string Line(string show, string start) => show.Split('\n').FirstOrDefault(l => l.StartsWith(start)) ?? "";

    public string Do(string commands)
    {
        var output = string.Empty;
        foreach (var line in commands.Split('\n'))
        {
            var words = line.Split(' ');
            if (words[0] == "ride")
            {
                Ride(float.Parse(words[1], CultureInfo.InvariantCulture), words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : -1.5f);
            }
            else
            {
                output += GameHost.Execute(line);
            }
        }
        return output;
    }

    // "ride SECONDS [HEIGHT]": a player steering for that long, pressing while the surfer is headed
    // below the height (where he will be a fifth of a second on), letting go while headed above it;
    // the other way round with inverted controls.
    private static void Ride(float seconds, float height)
    {
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        float end = Time.realtimeSinceStartup + seconds - EngineHost.FrameTime / 2f;
        while (Time.realtimeSinceStartup < end)
        {
            var surfer = UnityEngine.Object.FindObjectOfType<SurferController>();
            var body = surfer == null ? null : surfer.SurferRigidBody;
            EngineHost.SetPointer(body != null && surfer.transform.position.y + 0.2f * body.velocity.y < height != GameManager.Instance.GoSurfSave.IsControlInverted, centre);
            EngineHost.Step();
        }
    }

    // Plays the step until the screen shows the text, failing after that many seconds; returns what it showed.
    public string Until(string text, float seconds = 30f, string step = "wait 0.05")
    {
        float end = Time.realtimeSinceStartup + seconds;
        string show;
        while (!(show = Do("show")).Contains(text))
        {
            Assert.True(Time.realtimeSinceStartup < end, "never shown: " + text);
            Do(step);
        }
        return show;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(DataDir))
        {
            Directory.Delete(DataDir, true);
        }
    }
}
