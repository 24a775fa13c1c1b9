using System;
using System.Linq;
using QuaviTro;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the host's part for the game scene: builds it, then runs frames at 60 per second of game time, one
/// typed command a line (a key name presses it for a frame, "click NAME" clicks the active button of that name,
/// a number runs that many frames), and prints what a player would see after each.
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
        if (Enum.TryParse(words[0], true, out KeyCode key))
        {
            Host.PressKey(key);
            Host.Frame();
            return null;
        }
        return "Unknown command: " + command;
    }

    public static string Status(GameScene scene)
    {
        var up = scene.Screens.Where(s => s.gameObject.activeSelf).Select(s => s.name).ToArray();
        return string.Format("screen: {0} | wave: {1} | hostiles: {2} | score: {3}",
            up.Length == 0 ? "none" : string.Join(",", up),
            scene.Game.IsPlaying ? scene.Game.FlightGroup.CurWaveNumber.ToString() : "-",
            Hostile.HostileCount, scene.Game.Score);
    }
}
