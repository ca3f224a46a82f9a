/*
 * Runs the game from typed commands instead of a live player. Boot registers the scenes once per
 * process, resets the engine host, empties the analytics provider list, loads the first scene and
 * advances one frame. Execute splits a command line and turns it into pointer, key or button
 * input, then advances the engine by a frame, or by a span of time for wait. It returns text only
 * for show and for failures. Show prints the current save's public fields, then adds the scene
 * through ShowScene on the same builder.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The engine host's part: registers the scenes, loads the first one and turns typed commands
// into player input and frames.
public static partial class GameHost
{
    public const string BootScene = "boot";
    /// <summary>
    /// Set after the first registration, so later Boot calls in the same process skip registering
    /// the six scenes but still reset the host and load a scene.
    /// </summary>
    private static bool _registered;

    public static void Boot(string firstScene = BootScene)
    {
        if (!_registered)
        {
            SceneManager.Register(BootScene, 0, Scenes.BuildBoot);
            SceneManager.Register("trailer", 0, () => Scenes.BuildBoot(loader => loader.AddComponent<TrailerDiversoController>()));
            SceneManager.Register("loading", 0, () => Scenes.BuildBoot(loader => loader.AddComponent<LoadingScreenController>()));
            SceneManager.Register("game", 1, Scenes.BuildGame);
            SceneManager.Register("empty", 2, () => { });
            SceneManager.Register("emptyMultiplayer", 3, () => { });
            _registered = true;
        }
        EngineHost.Reset();
        // A launch starts the scripts afresh, as a new process would: the analytics providers an earlier launch added go.
        ((System.Collections.IList)typeof(AnalyticManager).GetField("Analytics", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        SceneManager.LoadScene(firstScene);
        // One Step after loading lets the new scene's objects run a frame before any command
        // arrives.
        EngineHost.Step();
    }

    public static string Execute(string line)
    {
        // Runs of spaces collapse, so "  wait   2 " gives the words wait and 2. Wait, swipe and
        // key read their argument from words[1], so each of them needs one.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }
        switch (words[0])
        {
            case "wait":
                // Parsed with the invariant culture, so "wait 0.5" means half a second whatever
                // the machine's locale.
                EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return string.Empty;
            case "hold":
                // Hold and release each press or lift the pointer at the screen centre and advance
                // one frame, so "hold", "wait 1", "release" keeps the pointer down for the second
                // in between.
                EngineHost.SetPointer(true, ScreenCentre);
                EngineHost.Step();
                return string.Empty;
            case "release":
                EngineHost.SetPointer(false, ScreenCentre);
                EngineHost.Step();
                return string.Empty;
            case "tap":
                return Stroke(Vector2.zero);
            case "swipe":
                // A swipe covers a quarter of the screen height: on a screen 1080 pixels high,
                // "swipe left" drags 270 pixels left of the centre.
                return Stroke(SwipeOffset(words[1], Screen.height / 4f));
            case "key":
                EngineHost.KeyUp(words[1]);
                EngineHost.Step();
                return string.Empty;
            case "click":
                // The name is everything after the first six characters of the trimmed line, so
                // "click Play Button" looks for "Play Button" with its space kept.
                return Click(line.Trim().Substring(6));
            case "show":
                return Show();
            case "quit":
                EngineHost.Quit();
                return string.Empty;
            default:
                return "unknown command: " + line + "\n";
        }
    }

    private static Vector2 ScreenCentre => new Vector2(Screen.width / 2f, Screen.height / 2f);

    // A press, a move by offset and a release, a frame each, as a finger's tap or swipe.
    private static string Stroke(Vector2 offset)
    {
        EngineHost.SetPointer(true, ScreenCentre);
        EngineHost.Step();
        // The offset is added to the centre. Tap passes zero, so its press, move and release all
        // fall on one point.
        var end = new Vector2(ScreenCentre.x + offset.x, ScreenCentre.y + offset.y);
        EngineHost.SetPointer(true, end);
        EngineHost.Step();
        EngineHost.SetPointer(false, end);
        EngineHost.Step();
        return string.Empty;
    }

    private static Vector2 SwipeOffset(string direction, float length)
    {
        switch (direction)
        {
            case "left": return new Vector2(-length, 0);
            case "right": return new Vector2(length, 0);
            case "up": return new Vector2(0, length);
            // Any direction other than left, right or up, a misspelling included, swipes down.
            default: return new Vector2(0, -length);
        }
    }

    // A player's tap on a named button or toggle that is on screen.
    private static string Click(string name)
    {
        var target = GameObject.Find(name);
        var button = target == null ? null : target.GetComponent<Button>();
        var toggle = target == null ? null : target.GetComponent<Toggle>();
        // A button is tried before a toggle. A disabled control counts as nothing to click, and no
        // frame is advanced for it.
        if (button != null && button.interactable)
        {
            button.onClick.Invoke();
        }
        else if (toggle != null && toggle.interactable)
        {
            // Setting isOn through the property fires the toggle's onValueChanged listeners, as a
            // real click would.
            toggle.isOn = !toggle.isOn;
        }
        else
        {
            return "nothing to click: " + name + "\n";
        }
        EngineHost.Step();
        return string.Empty;
    }

    public static string Show()
    {
        var text = new StringBuilder();
        var game = UnityEngine.Object.FindObjectOfType<GameManager>();
        // With no GameManager, or no save on it, the save line is left out and only the scene part
        // is printed.
        if (game != null && game.GoSurfSave != null)
        {
            text.Append("save:");
            foreach (var field in typeof(SaveGame).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var value = field.GetValue(game.GoSurfSave);
                // Strings are enumerable too, so they are excluded and print as text; a field
                // holding a list of 3 and 7 prints as "[3,7]".
                if (value is System.Collections.IEnumerable list && !(value is string))
                {
                    value = "[" + string.Join(",", list.Cast<object>()) + "]";
                }
                text.Append(' ').Append(field.Name).Append('=').Append(value);
            }
            text.AppendLine();
        }
        ShowScene(text);
        return text.ToString();
    }
}
