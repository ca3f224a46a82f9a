/*
 * Builds a plain-text snapshot of what the game currently shows, appending lines to one
 * StringBuilder. ShowScene writes the scene and clock line and one line per open screen, using
 * Describe to walk each screen's hierarchy. It then writes the surfer's line and hands the same
 * builder to ShowTiles, ShowRunner, ShowDay and ShowSettings, in that order. Each section is left
 * out when the objects it reads are not found. Private fields are read by reflection, and numbers
 * go through Number so the output does not depend on the machine's culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    // What the screen shows, a line each: the scene and clock, every open screen with its texts and
    // the buttons and toggles a player can tap, the surfer, and the last immediate-mode label.
    private static void ShowScene(StringBuilder text)
    {
        text.Append("scene: ").Append(UnityEngine.SceneManagement.SceneManager.ActiveSceneName).Append(" time=").Append(Number(Time.time))
            .Append(" timeScale=").Append(Number(Time.timeScale)).AppendLine();
        // The set lets Describe stop at any screen nested inside another, so each control is
        // listed only on its nearest screen's line. Null entries are filtered out before the set
        // is built.
        var screens = new HashSet<GameObject>(GameUI.Screens.Where(s => s != null));
        foreach (GameObject screen in GameUI.Screens)
        {
            if (screen == null || !screen.activeInHierarchy)
            {
                continue;
            }
            var line = new StringBuilder();
            // Passing top as true keeps the screen itself from being pruned, even though it is in
            // the set.
            Describe(screen.transform, screens, line, true);
            // A root canvas only shows what sits outside its screens, when there is any.
            if (line.Length > 0 || screen.transform.parent != null)
            {
                // A nested screen is printed even with nothing of its own, as a bare "name:", so
                // the line still marks that it is open.
                text.Append(screen.name).Append(':').Append(line).AppendLine();
            }
        }
        var surfer = Object.FindObjectOfType<SurferController>();
        if (surfer != null)
        {
            Vector3 p = surfer.transform.position;
            // GetField returns null if the private field is renamed, and the GetValue call then
            // throws. The cast needs the field to be a bool.
            bool started = (bool)typeof(SurferController).GetField("_preGame", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(surfer);
            // Dead outranks every other state. Next comes surfing once PreGameEnded is set.
            // Otherwise the reflected flag separates paddling from waiting.
            text.Append("surfer: x=").Append(Number(p.x)).Append(" y=").Append(Number(p.y))
                .Append(" distance=").Append(surfer.TravelledDistance).Append("M ")
                .Append(!surfer.Alive ? "dead" : surfer.PreGameEnded ? "surfing" : started ? "paddling" : "waiting");
            Flag(text, surfer.InsideWaveZone, "inWave");
            Flag(text, surfer.InsideSkyZone, "inSky");
            Flag(text, surfer.InsidePressZone, "onPress");
            Flag(text, surfer.InsideReleaseZone, "onRelease");
            Flag(text, surfer.IsInPipeMode, "pipe");
            Flag(text, surfer.IsInvincible, "invincible");
            Flag(text, surfer.IsMagnetic, "magnet");
            Flag(text, surfer.IsInSharkMode, "shark");
            Flag(text, surfer.IsInCutbackMode, "cutback");
            Flag(text, surfer.IsInBackflipMode, "backflip");
            Flag(text, surfer.IsInSupermanMode, "superman");
            if (surfer.CurrentBonus != BonusController.BonusType.None)
            {
                text.Append(" bonus=").Append(surfer.CurrentBonus).Append('x').Append(surfer.CurrentBonusCount);
            }
            if (surfer.IsInSharkMode)
            {
                // Damage is reported as the alpha of the damage screen's canvas group, not as a
                // separate health value.
                text.Append(" nutrition=").Append(Number(surfer.Nutrition)).Append(" damage=").Append(Number(surfer._uiController._damageScreenCanvasGroup.alpha));
            }
            text.Append(" wave=").Append(Number(surfer.GetDistanceToBreakingWave())).AppendLine();
        }
        ShowTiles(text);
        ShowRunner(text);
        ShowDay(text);
        ShowSettings(text);
        if (!string.IsNullOrEmpty(GUI.LastLabel))
        {
            text.Append("label: ").AppendLine(GUI.LastLabel);
        }
    }

    // The wave tiles from behind to ahead: where each starts and ends and what is on it, each gem's
    // kind with its place (x,y).
    private static void ShowTiles(StringBuilder text)
    {
        // Sorting by world x lists the tiles from behind to ahead. FindObjectsOfType does not
        // return inactive tiles.
        var tiles = Object.FindObjectsOfType(typeof(WavePartController)).Cast<WavePartController>().OrderBy(t => t.transform.position.x).ToList();
        if (tiles.Count == 0)
        {
            return;
        }
        text.Append("tiles:");
        foreach (var tile in tiles)
        {
            var items = tile.GetComponentsInChildren<BonusController>();
            int coins = items.Count(b => b.Type == BonusController.BonusType.Coin);
            // The span comes from the WaveModel child's x scale. For example, a tile at x 100 with
            // scale 40 gives half 20 and prints "100..140"? No: it prints x - 20 to x + 20, which
            // is "80..120".
            float x = tile.transform.position.x, half = tile.transform.FindChild("WaveModel").localScale.x / 2f;
            text.Append(' ').Append(Number(x - half)).Append("..").Append(Number(x + half)).Append('(')
                .Append(tile.GetComponentsInChildren<ObstacleController>().Length).Append(" obstacles ")
                .Append(coins).Append(" coins ").Append(items.Length - coins).Append(" gems")
                .Append(string.Concat(items.Where(b => b.Type != BonusController.BonusType.Coin).Select(b => " " + b.Type + "@" + Number(b.transform.position.x) + "," + Number(b.transform.position.y)))).Append(')');
        }
        text.AppendLine();
    }

    // The chasing shark: its warning sign at the screen's edge, then the shark itself.
    private static void ShowRunner(StringBuilder text)
    {
        var runner = Object.FindObjectOfType<RunnerSpawnController>();
        if (runner == null)
        {
            return;
        }
        var line = new StringBuilder();
        Flag(line, runner._leftWarningSign.activeSelf, "warning=behind");
        Flag(line, runner._rightWarningSign.activeSelf, "warning=ahead");
        foreach (string name in new[] { "RunnerSharkLeft", "RunnerSharkRight" })
        {
            // Unity names instantiated copies with a "(Clone)" suffix, and GameObject.Find only
            // finds active objects.
            var shark = GameObject.Find(name + "(Clone)");
            if (shark != null)
            {
                line.Append(' ').Append(name).Append(" x=").Append(Number(shark.transform.position.x)).Append(" y=").Append(Number(shark.transform.position.y));
            }
        }
        // The runner line is written only when a sign is up or a shark exists.
        if (line.Length > 0)
        {
            text.Append("runner:").Append(line).AppendLine();
        }
    }

    // The day/night cycle: its state and time of day, the light's colour, the stars' last cue and the
    // sky's top colour.
    private static void ShowDay(StringBuilder text)
    {
        var day = Object.FindObjectOfType<DayNightManager>();
        var light = Object.FindObjectOfType<Light>();
        var sky = GameObject.Find("SkyGradient");
        var stars = Object.FindObjectOfType<StarsController>();
        if (day == null || light == null || sky == null || stars == null)
        {
            return;
        }
        Color top = sky.GetComponent<Renderer>().material.GetColor("_Color");
        // The state is printed through its own ToString. The time keeps up to three decimals, one
        // more than Number allows.
        text.Append("day: ").Append(typeof(DayNightManager).GetField("_currentState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(day))
            .Append(" time=").Append(day.TimePosition.ToString("0.###", CultureInfo.InvariantCulture))
            .Append(" light=").Append(Rgb(light.color)).Append(" sky=").Append(Rgb(top))
            .Append(" stars=").Append(stars._starAnimatorList[0].LastTrigger == "AnimateShow" ? "shown" : "hidden").AppendLine();
    }

    // The settings' effects: the music source, the listener's volume, gravity, the language, where the
    // pause pages' strip and the settings tabs' scroll stand, and the open settings' game services toggle.
    private static void ShowSettings(StringBuilder text)
    {
        var sound = Object.FindObjectOfType<SoundManager>();
        if (sound == null)
        {
            return;
        }
        text.Append("settings: music=").Append(sound._bgMusic.mute ? "muted" : "on").Append(" volume=").Append(Number(AudioListener.volume))
            .Append(" gravity=").Append(Number(Physics.gravity.y)).Append(" language=").Append(I2.Loc.LocalizationManager.CurrentLanguage);
        var pages = Object.FindObjectOfType<PauseScrollController>();
        if (pages != null)
        {
            text.Append(" pausePages.x=").Append(Number(pages.transform.localPosition.x));
        }
        var menu = Object.FindObjectOfType<MenuSettingAndPauseController>();
        if (menu != null)
        {
            text.Append(" settingsTabs.x=").Append(Number(menu._scrollRect.transform.localPosition.x));
        }
        var settings = Object.FindObjectOfType<SettingsController>();
        if (settings != null)
        {
            Toggle services = settings._gamecenterButton;
            // A toggle the player cannot change gets ",locked" appended, for example
            // "gameServices=on,locked".
            text.Append(" gameServices=").Append(services.isOn ? "on" : "off").Append(services.interactable ? "" : ",locked");
        }
        text.AppendLine();
    }

    /// <summary>
    /// For example, a colour of (1, 0.6, 0.35) prints as "1,0.6,0.35".
    /// </summary>
    private static string Rgb(Color c) => Number(c.r) + "," + Number(c.g) + "," + Number(c.b);

    // The texts, buttons and toggles under node that belong to it and not to a screen inside it.
    private static void Describe(Transform node, HashSet<GameObject> screens, StringBuilder line, bool top)
    {
        // Describe works depth-first and appends in hierarchy order. An inactive node or a nested
        // screen prunes its whole subtree, not just itself. As an example of the mask test, with a
        // screen width of 800 a What's New page at local x 400 is skipped while one at 399 is
        // listed.
        GameObject go = node.gameObject;
        // The What's New screen's mask clips a page slid half a screen or more to the side.
        if (!go.activeInHierarchy || (!top && screens.Contains(go))
            || (node.parent != null && node.parent.GetComponent<WhatsNewController>() != null && Mathf.Abs(node.localPosition.x) >= Screen.width / 2f))
        {
            return;
        }
        var label = go.GetComponent<Text>();
        // Empty texts are skipped. Newlines become spaces so that each screen stays on a single
        // output line.
        if (label != null && label.text != "")
        {
            line.Append(" \"").Append(label.text.Replace("\n", " ")).Append('"');
        }
        var button = go.GetComponent<Button>();
        // Only interactable buttons are listed, shown by object name in square brackets.
        if (button != null && button.interactable)
        {
            line.Append(" [").Append(go.name).Append(']');
        }
        var toggle = go.GetComponent<Toggle>();
        if (toggle != null && toggle.interactable)
        {
            // Toggles also carry their state, for example "[Music:on]".
            line.Append(" [").Append(go.name).Append(toggle.isOn ? ":on]" : ":off]");
        }
        for (int i = 0; i < node.childCount; i++)
        {
            Describe(node.GetChild(i), screens, line, false);
        }
    }

    /// <summary>
    /// Appends the name, preceded by a space, only when the condition holds. This keeps flags that
    /// are off out of the line entirely.
    /// </summary>
    private static void Flag(StringBuilder text, bool on, string name)
    {
        if (on)
        {
            text.Append(' ').Append(name);
        }
    }

    /// <summary>
    /// Prints up to two decimals with trailing zeros dropped and a dot as the separator. For
    /// example, 12.3456 prints as "12.35" and 3 prints as "3".
    /// </summary>
    private static string Number(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);
}
