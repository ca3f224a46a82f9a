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
        text.Append("scene: ").Append(SceneName()).Append(" time=").Append(Number(Time.time))
            .Append(" timeScale=").Append(Number(Time.timeScale)).AppendLine();
        var screens = new HashSet<GameObject>(GameUI.Screens.Where(s => s != null));
        foreach (GameObject screen in GameUI.Screens)
        {
            if (screen == null || !screen.activeInHierarchy)
            {
                continue;
            }
            var line = new StringBuilder();
            Describe(screen.transform, screens, line, true);
            // A root canvas only shows what sits outside its screens, when there is any.
            if (line.Length > 0 || screen.transform.parent != null)
            {
                text.Append(screen.name).Append(':').Append(line).AppendLine();
            }
        }
        var surfer = Object.FindObjectOfType<SurferController>();
        if (surfer != null)
        {
            Vector3 p = surfer.transform.position;
            bool started = (bool)typeof(SurferController).GetField("_preGame", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(surfer);
            text.Append("surfer: x=").Append(Number(p.x)).Append(" y=").Append(Number(p.y))
                .Append(" distance=").Append(surfer.TravelledDistance).Append("M ")
                .Append(!surfer.Alive ? "dead" : surfer.PreGameEnded ? "surfing" : started ? "paddling" : "waiting");
            Flag(text, surfer.InsideWaveZone, "inWave");
            Flag(text, surfer.InsideSkyZone, "inSky");
            Flag(text, surfer.IsInPipeMode, "pipe");
            Flag(text, surfer.IsInvincible, "invincible");
            Flag(text, surfer.IsMagnetic, "magnet");
            Flag(text, surfer.IsInSharkMode, "shark");
            if (surfer.CurrentBonus != BonusController.BonusType.None)
            {
                text.Append(" bonus=").Append(surfer.CurrentBonus).Append('x').Append(surfer.CurrentBonusCount);
            }
            text.AppendLine();
        }
        if (!string.IsNullOrEmpty(GUI.LastLabel))
        {
            text.Append("label: ").AppendLine(GUI.LastLabel);
        }
    }

    // The engine keeps no scene name, so it is read from what is loaded.
    private static string SceneName()
    {
        if (Object.FindObjectOfType<UIController>() != null)
        {
            return "game";
        }
        return Object.FindObjectOfType<AssetBundleGameDownloaderManager>() != null ? BootScene : "empty";
    }

    // The texts, buttons and toggles under node that belong to it and not to a screen inside it.
    private static void Describe(Transform node, HashSet<GameObject> screens, StringBuilder line, bool top)
    {
        GameObject go = node.gameObject;
        if (!go.activeInHierarchy || (!top && screens.Contains(go)))
        {
            return;
        }
        var label = go.GetComponent<Text>();
        if (label != null && label.text != "")
        {
            line.Append(" \"").Append(label.text.Replace("\n", " ")).Append('"');
        }
        var button = go.GetComponent<Button>();
        if (button != null && button.interactable)
        {
            line.Append(" [").Append(go.name).Append(']');
        }
        var toggle = go.GetComponent<Toggle>();
        if (toggle != null && toggle.interactable)
        {
            line.Append(" [").Append(go.name).Append(toggle.isOn ? ":on]" : ":off]");
        }
        for (int i = 0; i < node.childCount; i++)
        {
            Describe(node.GetChild(i), screens, line, false);
        }
    }

    private static void Flag(StringBuilder text, bool on, string name)
    {
        if (on)
        {
            text.Append(' ').Append(name);
        }
    }

    private static string Number(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);
}
