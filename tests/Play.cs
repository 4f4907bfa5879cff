using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does and plays a player's commands, failing on a refused one.</summary>
public static class Play
{
    public static string Prefs;

    /// <summary>A fresh start: new empty prefs file (unless kept), a fixed seed, 0_Menu loaded.</summary>
    public static void Start(int seed = 1, bool keepPrefs = false)
    {
        if (!keepPrefs || Prefs == null)
        {
            Prefs = Path.GetTempFileName();
        }
        Engine.Log = TextWriter.Null;
        Host.Start(Prefs, seed);
    }

    /// <summary>Runs command lines; each must be accepted.</summary>
    public static string Do(params string[] lines)
    {
        string output = "";
        foreach (string line in lines)
        {
            string o = Host.Do(line);
            Assert.False(o.StartsWith("!"), line + " -> " + o);
            output += o;
        }
        return output;
    }

    public static GameObject Find(string path)
    {
        GameObject g = Host.Find(path);
        Assert.True(g != null, "no object " + path);
        return g;
    }

    public static T Get<T>(string path) { return Find(path).GetComponent<T>(); }

    /// <summary>Exceptions logged so far (errors included).</summary>
    public static string[] Exceptions() { return Engine.Errors.Where(e => e.StartsWith("Exception")).ToArray(); }
}
