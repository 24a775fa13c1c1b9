using System;
using System.Globalization;
using System.Linq;
using QuaviTro;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Does the host's part for the game scene: builds it, then runs frames at 60 per second of game time, one
/// typed command a line (a key name presses it for a frame, "click NAME" clicks the active button of that name,
/// "set NAME VALUE" sets the active slider, toggle or dropdown of that name, a number runs that many frames), and
/// prints what a player would see after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var scene = GameScene.Build();
        Host.Frame();
        Console.WriteLine(Status(scene));
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            string error = Run(line);
            Console.WriteLine(error ?? Status(scene));
        }
        Console.WriteLine(Host.QuitRequested ? "The game quit." : "End of input.");
    }

    /// <summary>
    /// Runs one command; returns an error text when it can't.
    /// </summary>
    public static string Run(string command)
    {
        var words = command.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (int.TryParse(words[0], out int frames))
        {
            for (int i = 0; i < frames && !Host.QuitRequested; i++)
            {
                Host.Frame();
            }
            return null;
        }
        if (words[0] == "click" && words.Length == 2)
        {
            var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == words[1]);
            if (button == null)
            {
                return "No active button " + words[1];
            }
            button.OnPointerClick(new PointerEventData(null));
            Host.Frame();
            return null;
        }
        if (words[0] == "set" && words.Length == 2)
        {
            return Set(words[1]);
        }
        if (Enum.TryParse(words[0], true, out KeyCode key))
        {
            Host.PressKey(key);
            Host.Frame();
            return null;
        }
        return "Unknown command: " + command;
    }

    /// <summary>
    /// "NAME VALUE": sets the active control of that name as a player's hand would (Slider.value = float,
    /// Toggle.isOn = bool, TMP_Dropdown.value = int), so its change event fires; then runs a frame.
    /// </summary>
    static string Set(string nameAndValue)
    {
        var words = nameAndValue.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length != 2)
        {
            return "Usage: set NAME VALUE";
        }
        var slider = UnityEngine.Object.FindObjectsOfType<Slider>().FirstOrDefault(c => c.name == words[0]);
        var toggle = UnityEngine.Object.FindObjectsOfType<Toggle>().FirstOrDefault(c => c.name == words[0]);
        var dropdown = UnityEngine.Object.FindObjectsOfType<TMP_Dropdown>().FirstOrDefault(c => c.name == words[0]);
        if (slider != null && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
        {
            slider.value = f;
        }
        else if (toggle != null && bool.TryParse(words[1], out bool b))
        {
            toggle.isOn = b;
        }
        else if (dropdown != null && int.TryParse(words[1], out int i))
        {
            dropdown.value = i;
        }
        else
        {
            return slider == null && toggle == null && dropdown == null
                ? "No active control " + words[0] : "Bad value for " + words[0] + ": " + words[1];
        }
        Host.Frame();
        return null;
    }

    public static string Status(GameScene scene)
    {
        var up = scene.Screens.Where(s => s.gameObject.activeSelf).Select(s => s.name).ToArray();
        var controls = UnityEngine.Object.FindObjectsOfType<Slider>().Select(c => c.name + "=" + c.value.ToString(CultureInfo.InvariantCulture))
            .Concat(UnityEngine.Object.FindObjectsOfType<Toggle>().Select(c => c.name + "=" + c.isOn))
            .Concat(UnityEngine.Object.FindObjectsOfType<TMP_Dropdown>().Select(c => c.name + "=" + c.options[c.value].text))
            .ToArray();
        return string.Format("screen: {0} | wave: {1} | hostiles: {2} | score: {3}{4}",
            up.Length == 0 ? "none" : string.Join(",", up),
            scene.Game.IsPlaying ? scene.Game.FlightGroup.CurWaveNumber.ToString() : "-",
            Hostile.HostileCount, scene.Game.Score,
            controls.Length == 0 ? "" : " | " + string.Join(" ", controls));
    }
}
