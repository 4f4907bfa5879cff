// Stand-in for the Unity engine's static services: Time, Application, Debug, PlayerPrefs (kept in a file),
// Input and Physics (fed by the host's presses), Screen, RenderSettings, the inspector attributes and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Fakes the engine's static services: time moves only when Engine.Frame runs, and always by a
    /// fixed FrameStep, unlike Unity's deltaTime, which follows real frame time; input and raycasts
    /// come only from the host's presses.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get { return Engine.FrameStep; } }
        public static float time { get { return (float)Engine.now; } }
        public static float timeSinceLevelLoad { get { return (float)(Engine.now - Engine.levelLoadTime); } }
        public static int frameCount { get { return Engine.FrameCount; } }
    }

    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, LinuxPlayer, OSXPlayer, Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer here, whatever the machine, while Unity reports the platform it
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string version = "1.0";
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string loadedLevelName { get { return Engine.LoadedLevel; } }
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Debug
    {
        static void Write(string kind, object message)
        {
            string line = (kind == null ? "" : kind + ": ") + message;
            if (kind != null && kind != "Warning") Engine.Errors.Add(line);
            Engine.Log?.WriteLine(line);
        }
        public static void Log(object message) { Write(null, message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception e) { Write("Exception", e); }
    }

    public static class PlayerPrefs
    {
        internal static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, JsonElement> values;

        static Dictionary<string, JsonElement> Values
        {
            get { if (values == null) Reload(); return values; }
        }
        internal static void Reload()
        {
            values = File.Exists(path) && new FileInfo(path).Length > 0
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                : new Dictionary<string, JsonElement>();
        }
        /// <summary>
        /// Each Set writes the whole file at once, whereas Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }
        public static void Save() { File.WriteAllText(path, JsonSerializer.Serialize(Values)); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        public static float GetFloat(string key, float defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }


    public enum KeyCode { None, Escape }

    public static class Input
    {
        /// <summary>
        /// Always the centre of the screen here, unlike Unity, which gives the real pointer
        /// position.
        /// </summary>
        public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0); } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown != null; }
        public static bool GetKeyDown(KeyCode key) { return Engine.keyDown == key; }
    }

    public static class Physics
    {
        /// <summary>Hits the object that the host pressed this frame, when it is active and has an enabled collider.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            // The ray's direction and maxDistance play no part here, unlike Unity's real cast:
            // only the object the host pressed can be hit.
            hit = new RaycastHit();
            GameObject g = Engine.mouseDown;
            Collider c = g != null && g.activeInHierarchy ? g.GetComponents<Collider>().FirstOrDefault(x => x.enabled) : null;
            if (c == null) return false;
            hit.collider = c;
            hit.point = g.transform.position;
            hit.distance = Vector3.Distance(ray.origin, hit.point);
            return true;
        }
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.67f, 0.67f, 0.67f);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    /// <summary>Reads a file:// or plain path at once; no network.</summary>
    public class WWW
    {
        public string url, text, error;
        public bool isDone = true;
        public WWW(string url)
        {
            this.url = url;
            string p = url.StartsWith("file://") ? url.Substring(7) : url;
            try { text = File.ReadAllText(p); }
            catch (Exception e) { error = e.Message; text = ""; }
        }
    }
}
