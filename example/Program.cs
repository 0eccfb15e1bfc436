// The start: a console host in place of the engine's player. It registers the scenes, starts in
// MainMenu and steps frames while it reads typed commands, one a line, then prints what the
// screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Runs one command per line until Quit is set, by the quit command or by Application.Quit, or
    /// until ReadLine returns null at the end of input.
    /// </summary>
    public static void Main()
    {
        var host = new Host();
        Console.WriteLine(Host.Help);
        Console.WriteLine(host.Status());
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
            Console.WriteLine(host.Run(line));
    }
}

/// <summary>
/// Commands press keys, click buttons or call the music player, then step frames; quit, unknown
/// input and a button not on screen step no frame.
/// </summary>
public class Host
{
    public const string Help = "Commands: a|d|left|right [frames], esc, wait [frames], play, exit, resume, spin, back, skip, volume V, quit";

    /// <summary>
    /// Movement keys are held for the given count; esc is handled apart because it is always held
    /// for one frame, whatever count follows it.
    /// </summary>
    private static readonly Dictionary<string, KeyCode> Keys = new Dictionary<string, KeyCode>
    {
        ["a"] = KeyCode.A, ["d"] = KeyCode.D, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow,
    };

    public bool Quit { get; private set; }

    public Host(string scene = "MainMenu")
    {
        // Scenes must be registered before Engine.Start, whose Load throws for an unknown name;
        // the quitting handler lets Application.Quit from game code end the input loop.
        Scenes.Register();
        Application.quitting += () => Quit = true;
        Engine.Start(scene);
    }

    /// <summary>Carries out one command and answers with what it said, if anything, and the status line.</summary>
    public string Run(string line)
    {
        string[] words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault() ?? "";
        // The count is the second word when it is a positive int: "d 10" holds D for 10 frames,
        // while "d", "d 0" or "d x" give 1.
        int frames = words.Length > 1 && int.TryParse(words[1], out int n) && n > 0 ? n : 1;
        string said = "";

        // Commands are tried in order; volume needs an invariant-culture number, so "volume 0.5"
        // works on any locale while "volume" alone falls through to the unknown-command answer,
        // and button words are capitalised to match object names, so "play" becomes "Play".
        if (Keys.TryGetValue(command, out KeyCode key)) Hold(key, frames);
        else if (command == "esc") Hold(KeyCode.Escape, 1);
        else if (command == "wait") Engine.Step(frames);
        else if (command == "quit") Quit = true;
        else if (command == "skip") Music(player => player.SkipSong());
        else if (command == "volume" && words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float volume))
            Music(player => player.SetVolume(volume));
        else if (new[] { "play", "exit", "resume", "spin", "back" }.Contains(command)) said = Click(char.ToUpper(command[0]) + command.Substring(1));
        else said = $"Unknown command '{line.Trim()}'. {Help}\n";
        return said + Status();
    }

    /// <summary>
    /// The key is released only after all the frames, so the game sees it held in each of them, and
    /// GetKeyDown holds only in the first.
    /// </summary>
    private static void Hold(KeyCode key, int frames)
    {
        Input.SetKey(key, true);
        Engine.Step(frames);
        Input.SetKey(key, false);
    }

    private static void Music(Action<AudioPlayer> action)
    {
        action(AudioPlayer.Instance);
        Engine.Step();
    }

    // A button is clicked where it is on screen: the roulette's only while the camera faces it.
    private static string Click(string name)
    {
        // GameObject.Find skips inactive objects, so the pause menu's Resume and Exit are only
        // found while PauseCanvas is active.
        var button = GameObject.Find(name)?.GetComponent<Button>();
        bool onRoulette = button != null && button.transform.parent.gameObject.name == Scenes.RouletteCanvas;
        // Euler angles read back wrapped into [0, 360), so a yaw set as -180 reads 180 and counts
        // as facing the roulette; any other yaw refuses its buttons.
        if (button == null || (onRoulette && Camera.main.transform.eulerAngles.y != 180))
            return $"No {name} button on screen.\n";
        button.onClick.Invoke();
        Engine.Step();
        return "";
    }

    public string Status()
    {
        var parts = new List<string> { Engine.sceneName };
        var game = GameObject.Find("GameController")?.GetComponent<GameController>();
        if (game != null)
        {
            parts.Add($"{game.scoreTxt.text} | {game.healthTxt.text} | {game.moneyTxt.text}");
            parts.Add(game.isGamePaused ? "paused" : game.rouletteViewIsRunning ? "roulette view" : "game view");
            parts.Add($"player x={Number(GameObject.Find("Player").transform.position.x)}");
            // Prefab presents were taken out of the object list, so only spawned copies are
            // listed.
            var presents = new[] { "Present1", "Present2", "Present3", "SpawnedPresent" }.SelectMany(GameObject.FindGameObjectsWithTag)
                .Select(p => $"{p.tag} ({Number(p.transform.position.x)}, {Number(p.transform.position.y)})");
            parts.Add("presents: " + (presents.Any() ? string.Join(", ", presents) : "none"));
            var powers = GameObject.Find("PowerupPowerdownmanager").GetComponent<PowerupPowerdownmanager>();
            parts.Add($"powers: \"{powers.powersTxt.text}\" elf: {powers.elfa.GetComponent<Image>().sprite?.name ?? "-"}");
        }
        var song = AudioPlayer.Instance?.GetComponent<AudioSource>();
        if (song != null && song.isPlaying) parts.Add($"song: {song.clip.name} ({Number(song.time)} s, volume {Number(song.volume)})");
        return string.Join(" | ", parts);
    }

    private static string Number(float value) => value.ToString("0.0", CultureInfo.InvariantCulture);
}
