// The start: builds the race or peg scene, runs the first frame, then one frame (or xN) for each line
// of standard input, with its tokens as the keyboard and mouse, and prints a summary at the end.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static readonly Dictionary<string, string> Axes = new Dictionary<string, string>
    {
        ["MouseX"] = "Mouse X", ["MouseY"] = "Mouse Y", ["Scroll"] = "Mouse ScrollWheel",
    };

    public static int Main(string[] args)
    {
        // Accepts "race" (any further arguments are ignored) or "pegs" with at least a board file
        // path. Anything else, including no arguments, prints the usage line and exits with 2.
        if (args.Length == 0 || args[0] != "race" && (args[0] != "pegs" || args.Length < 2))
        {
            Console.Error.WriteLine("usage: race | pegs BOARD");
            return 2;
        }
        RaceScene race = args[0] == "race" ? Scenes.Race() : null;
        // Exactly one of race and pegs is non-null after this line, and the summary branch below
        // depends on that.
        PegScene pegs = race == null ? Scenes.Pegs(File.ReadAllText(args[1])) : null;
        // One frame runs before any input is read, so Start has run on every scene object before
        // the first line's input is applied.
        Engine.Frame();
        // Each line of standard input is one input step, and the loop ends at end of input.
        for (string line; (line = Console.ReadLine()) != null;) Play(line, race);

        if (race != null)
        {
            Level level = race.Game.currentLevel;
            Console.WriteLine($"level: {level.levelText}; pieces built: {level.generatedPieces.Count}");
            foreach (Player p in UnityEngine.Object.FindObjectsOfType<Player>())
                Console.WriteLine($"Player{p.NetworkObjectId}: position {p.transform.position}, angular velocity {p.rb.angularVelocity}");
        }
        else
        {
            Console.WriteLine($"pegs left: {pegs.World.pegs.Count(p => p != null)}; balls in play: {UnityEngine.Object.FindObjectsOfType<Ball>().Length}; "
                + $"launcher z: {pegs.Launcher.transform.eulerAngles.z.ToString("F2", CultureInfo.InvariantCulture)}");
        }
        return 0;
    }

    static void Play(string line, RaceScene race)
    {
        int frames = 1;
        // Input is rebuilt from scratch for each line. Keys the line does not name are released
        // and axes it does not name go back to 0, so only the mouse position carries over to the
        // next line.
        var keys = new HashSet<KeyCode>();
        var axes = Axes.Values.ToDictionary(a => a, a => 0f);
        var clicks = new List<Button>();
        foreach (string token in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = token.Split('=', 2);
            string value = kv.Length == 2 ? kv[1] : null;
            string[] xy = value?.Split(',') ?? new string[0];
            // Key names are case-sensitive, so "w" is reported as unknown. The digit check keeps a
            // number such as "32" from parsing as a KeyCode value. For example, "W x5" holds W for
            // five frames.
            if (value == null && Enum.TryParse(token, out KeyCode key) && Enum.IsDefined(key) && !char.IsDigit(token[0])) keys.Add(key);
            else if (value == null && token[0] == 'x' && int.TryParse(token.Substring(1), out int n) && n > 0) frames = n;
            else if (value != null && Axes.TryGetValue(kv[0], out string axis) && Number(value, out float v)) axes[axis] = v;
            else if (kv[0] == "mouse" && xy.Length == 2 && Number(xy[0], out float x) && Number(xy[1], out float y)) Input.mousePosition = new Vector3(x, y, 0);
            else if (kv[0] == "click" && race != null && MenuButton(race.Menu, value) is Button b) clicks.Add(b);
            else Console.Error.WriteLine($"unknown token: {token}");
        }
        // Every KeyCode is either pressed or released. With "W x5", GetKeyDown(W) is true only in
        // the first of the five frames.
        foreach (KeyCode k in Enum.GetValues<KeyCode>())
        {
            if (keys.Contains(k)) Input.Press(k);
            else Input.Release(k);
        }
        foreach (var a in axes) Input.SetAxis(a.Key, a.Value);
        // Clicks fire once before the frames run, not once per frame, even with xN.
        foreach (Button b in clicks) b.onClick.Invoke();
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    /// <summary>
    /// Parsing uses the invariant culture, so decimals need a dot, as in "Scroll=0.5".
    /// </summary>
    static bool Number(string s, out float v) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);

    /// <summary>
    /// An unknown name gives null, and Play then reports the click token as unknown.
    /// </summary>
    static Button MenuButton(NetworkManagerUI menu, string name) =>
        name == "Server" ? menu.btnServer : name == "Host" ? menu.btnHost : name == "Client" ? menu.btnClient : name == "NewLevel" ? menu.btnNewLevel : null;
}
