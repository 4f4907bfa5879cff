using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: registers the scene builders, loads 0_Menu, runs frames and carries out a player's
/// commands. The tests drive the game through the same calls.
/// </summary>
public static class Host
{
    public static void Start(string prefsPath = null, int? seed = null)
    {
        Engine.Reset();
        if (prefsPath != null) Engine.PrefsPath = prefsPath;
        if (seed != null) Engine.Seed(seed.Value);
        Engine.RegisterScene("0_Menu", MenuScene.Build);
        Engine.RegisterScene("1_ClassicMode_PC", ClassicScene.Build);
        Engine.RegisterScene("2_ChallengeMode_PC", ChallengeScene.Build);
        Engine.RegisterScene("3_ClassroomMode", ClassroomScene.Build);
        Engine.LoadScene("0_Menu");
        Engine.Frame();
    }

    /// <summary>An object by its scene path ("Root/Child/..."), inactive ones too; null when there is none.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split(new[] { '/' }, 2);
        foreach (GameObject root in Engine.Roots.Where(g => g.name == parts[0]))
        {
            Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
            if (t != null) return t.gameObject;
        }
        return null;
    }

    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>Carries out one command line; returns what it prints.</summary>
    public static string Do(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return "";
        string[] words = line.Split(new[] { ' ' }, 2);
        string cmd = words[0], rest = words.Length > 1 ? words[1].Trim() : "";
        switch (cmd)
        {
            case "show": return Show();
            case "wait":
                Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return "";
            case "key":
                KeyCode key;
                if (!Enum.TryParse(rest, true, out key)) return "! no key " + rest + "\n";
                Engine.PressKey(key);
                Engine.Frame();
                return "";
        }
        string path = rest, arg = null;
        if (cmd == "slide" || cmd == "type")
        {
            int space = rest.IndexOf(' ');
            path = space < 0 ? rest : rest.Substring(0, space);
            arg = space < 0 ? "" : rest.Substring(space + 1);
        }
        GameObject g = Find(path);
        if (g == null) return "! no object " + path + "\n";
        if (!g.activeInHierarchy) return "! " + path + " is not active\n";
        switch (cmd)
        {
            case "click":
                Button b = g.GetComponent<Button>();
                if (b == null) return "! " + path + " is not a button\n";
                if (!b.interactable || !b.enabled) return "! " + path + " is not interactable\n";
                Engine.PointerOver = g;
                b.onClick.Invoke();
                break;
            case "toggle":
                Toggle t = g.GetComponent<Toggle>();
                if (t == null) return "! " + path + " is not a toggle\n";
                if (!t.interactable) return "! " + path + " is not interactable\n";
                Engine.PointerOver = g;
                t.isOn = !t.isOn;
                break;
            case "slide":
                Slider s = g.GetComponent<Slider>();
                if (s == null) return "! " + path + " is not a slider\n";
                s.value = float.Parse(arg, CultureInfo.InvariantCulture);
                break;
            case "type":
                InputField f = g.GetComponent<InputField>();
                if (f == null) return "! " + path + " is not an input field\n";
                f.text = arg;
                break;
            case "tap":
                Engine.PointerOver = null;
                Engine.PressMouse(g);
                break;
            default:
                return "! unknown command " + cmd + "\n";
        }
        Engine.Frame();
        return "";
    }

    /// <summary>Every active Text, then every active TextMesh and playing ParticleSystem, with its path.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        List<GameObject> roots = Engine.Roots.Where(r => r.activeInHierarchy).ToList();
        var texts = roots.SelectMany(r => r.GetComponentsInChildren<Text>()).Where(t => t.enabled).Select(t => (t.transform, t.text))
            .Concat(roots.SelectMany(r => r.GetComponentsInChildren<TextMesh>()).Where(t => t.enabled).Select(t => (t.transform, t.text)));
        foreach ((Transform transform, string text) in texts)
            sb.Append(PathOf(transform)).Append(": ").Append(text.Replace("\n", " ")).Append('\n');
        // A square marked by two paths holds two "Particles" objects; its line shows once.
        foreach (string path in roots.SelectMany(r => r.GetComponentsInChildren<ParticleSystem>())
            .Where(p => p.isPlaying).Select(p => PathOf(p.transform)).Distinct())
            sb.Append(path).Append(": (particles)\n");
        return sb.ToString();
    }
}
