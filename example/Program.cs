using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game: loads 0_Menu and reads a player's commands from standard input, a line each, until the
/// input ends or the game quits. Options: --prefs FILE (where PlayerPrefs are kept), --seed N (Random's seed).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = null;
        int? seed = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs") prefs = Path.GetFullPath(args[i + 1]);
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            else { Console.Error.WriteLine("usage: Example [--prefs FILE] [--seed N] < commands"); return 2; }
        }
        Host.Start(prefs, seed);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Console.Write(Host.Do(line));
        return 0;
    }
}
