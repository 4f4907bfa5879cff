// Stand-in for the Unity engine's player loop: the frame clock, the life cycle (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, SendMessage, deferred Destroy, scene loading
// and Instantiate. The host (example/ and the tests) drives it through the public members of Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs a frame-by-frame imitation of the player loop that the host calls directly: Frame
    /// advances a fixed clock and drives Start, Update, Invoke, coroutines and LateUpdate, then
    /// carries out queued destroys and a pending level load. Message methods are found by
    /// reflection and cached per type and name, and an exception from any of them is logged, not
    /// thrown. While BeginLoad calls are open, Awake waits in a queue, so a built scene or an
    /// Instantiate copy is fully wired before any Awake runs.
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Component> awakeQueue = new List<Component>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static int loading;
        static string pendingLevel;
        internal static double now;
        internal static double levelLoadTime;

        /// <summary>Seconds that each frame advances the clock; Time.deltaTime.</summary>
        public static float FrameStep = 0.05f;
        public static int FrameCount { get; private set; }
        public static string LoadedLevel { get; private set; } = "";
        public static bool QuitRequested { get; internal set; }
        /// <summary>Every error and exception logged through Debug, for the host and the tests to read.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Where Debug writes; the console's error stream unless the host sets it.</summary>
        public static TextWriter Log = Console.Error;

        internal static GameObject mouseDown;
        internal static KeyCode? keyDown;
        /// <summary>The UI object under the pointer, for EventSystem.RaycastAll.</summary>
        public static GameObject PointerOver;

        internal static IEnumerable<GameObject> Objects { get { return all.Where(g => !g.destroyed).ToList(); } }
        /// <summary>The scene's root objects, kept ones too.</summary>
        public static IEnumerable<GameObject> Roots { get { return all.Where(g => !g.destroyed && g.transform.parent == null).ToList(); } }

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }
        public static void Seed(int seed) { Random.InitState(seed); }
        public static string PrefsPath { get { return PlayerPrefs.path; } set { PlayerPrefs.path = value; PlayerPrefs.Reload(); } }

        /// <summary>Presses the mouse on an object for the next frame (Physics.Raycast hits it).</summary>
        public static void PressMouse(GameObject target) { mouseDown = target; }
        public static void PressKey(KeyCode key) { keyDown = key; }

        /// <summary>Destroys every object, kept ones too, and clears the clock: a fresh start for a test.</summary>
        public static void Reset()
        {
            foreach (GameObject g in all.ToList()) DestroyNow(g);
            all.Clear(); destroyQueue.Clear(); awakeQueue.Clear(); Errors.Clear();
            pendingLevel = null; loading = 0; now = 0; levelLoadTime = 0; FrameCount = 0; LoadedLevel = "";
            QuitRequested = false; mouseDown = null; keyDown = null; PointerOver = null;
        }

        /// <summary>Loads a scene at once: what is not kept by DontDestroyOnLoad goes, the builder runs.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject g in all.Where(g => !g.destroyed && g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
            LoadedLevel = name;
            levelLoadTime = now;
            Action builder;
            if (!scenes.TryGetValue(name, out builder)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder for it"); return; }
            BeginLoad();
            try { builder(); }
            catch (Exception e) { Debug.LogException(e); }
            EndLoad();
        }
        internal static void RequestLoad(string name) { if (pendingLevel == null) pendingLevel = name; }

        /// <summary>While loading, Awake waits until the whole scene (or copy) is built and wired.</summary>
        public static void BeginLoad() { loading++; }
        public static void EndLoad()
        {
            if (--loading > 0) return;
            List<Component> queue = awakeQueue.ToList();
            awakeQueue.Clear();
            foreach (Component c in queue)
                if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-6);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>
        /// Every frame lasts exactly FrameStep seconds of game time, whatever the wall clock, and
        /// has no physics or rendering step, whereas Unity's frames follow real time and run both.
        /// </summary>
        public static void Frame()
        {
            FrameCount++;
            now += FrameStep;
            List<Behaviour> live = Live();
            foreach (Behaviour b in live)
                if (!b.started && Runs(b)) { b.started = true; Call(b, "Start"); }
            foreach (Behaviour b in live) if (Runs(b)) Call(b, "Update");
            foreach (MonoBehaviour m in live.OfType<MonoBehaviour>().ToList()) RunInvokes(m);
            foreach (MonoBehaviour m in live.OfType<MonoBehaviour>().ToList()) RunRoutines(m);
            foreach (Behaviour b in live) if (Runs(b)) Call(b, "LateUpdate");
            mouseDown = null;
            keyDown = null;
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> q = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in q) DestroyNow(o);
            }
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
        }

        static List<Behaviour> Live()
        {
            return all.Where(g => !g.destroyed).SelectMany(g => g.components).OfType<Behaviour>().ToList();
        }
        static bool Runs(Behaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy; }
        internal static bool Due(double at) { return now + 1e-6 >= at; }

        internal static void Register(GameObject g) { all.Add(g); }

        internal static List<Behaviour> ActiveBehaviours(GameObject g)
        {
            return g.transform.SelfAndDescendants(false).SelectMany(t => t.gameObject.components).OfType<Behaviour>().ToList();
        }

        internal static void Added(Component c)
        {
            if (loading > 0) awakeQueue.Add(c);
            else if (c.gameObject.activeInHierarchy) Wake(c);
        }

        internal static void Activated(GameObject g)
        {
            foreach (Behaviour b in ActiveBehaviours(g))
            {
                if (loading > 0) { if (!b.awoken && !awakeQueue.Contains(b)) awakeQueue.Add(b); }
                else if (!b.awoken) Wake(b);
                else if (b.enabled) Call(b, "OnEnable");
            }
        }

        internal static void Deactivated(List<Behaviour> before)
        {
            foreach (Behaviour b in before)
            {
                if (b.destroyed || b.gameObject.activeInHierarchy) continue;
                if (b is MonoBehaviour m) m.StopAllCoroutines();
                if (b.awoken && b.enabled) Call(b, "OnDisable");
            }
        }

        static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && !b.destroyed) Call(b, "OnEnable");
        }

        internal static void QueueDestroy(Object o)
        {
            if (o.destroyPending) return;
            o.destroyPending = true;
            destroyQueue.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform t in g.transform.SelfAndDescendants(true).Reverse().ToList())
                {
                    foreach (Component c in t.gameObject.components.ToList())
                    {
                        if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
                        c.destroyed = true;
                    }
                    t.gameObject.destroyed = true;
                    all.Remove(t.gameObject);
                }
                if (g.transform.parentRef != null) g.transform.parentRef.children.Remove(g.transform);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        // ---- reflection calls ----

        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (!methods.TryGetValue((type, name), out found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                    list.AddRange(t.GetMethods(All).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod));
                methods[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            MethodInfo[] ms = Methods(type, name);
            return ms.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0)
                ?? ms.FirstOrDefault();
        }

        /// <summary>Calls a life-cycle method when the component has one; an IEnumerator Start runs as a coroutine.</summary>
        internal static void Call(Behaviour b, string name)
        {
            MethodInfo m = Methods(b.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m != null) Invoke(b, m, null, false);
        }

        static void Invoke(Component target, MethodInfo m, object value, bool hasValue)
        {
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { hasValue ? value : null };
                object result = m.Invoke(target, args);
                if (result is IEnumerator e && target is MonoBehaviour mb) StartRoutine(mb, e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void SendMessage(GameObject g, string name, object value, bool hasValue)
        {
            if (!g.activeInHierarchy) return;
            bool received = false;
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().Where(c => !c.destroyed).ToList())
            {
                MethodInfo m = FindMethod(mb.GetType(), name, value);
                if (m == null) continue;
                received = true;
                Invoke(mb, m, value, hasValue);
            }
            if (!received) Debug.LogError("SendMessage " + name + " has no receiver! (" + g.name + ")");
        }

        // ---- Invoke ----

        internal class Pending
        {
            public readonly string method;
            public readonly double at;
            public Pending(string method, double at) { this.method = method; this.at = at; }
        }

        static void RunInvokes(MonoBehaviour m)
        {
            foreach (Pending p in m.invokes.ToList())
            {
                if (m.destroyed || !m.invokes.Contains(p) || !Due(p.at)) continue;
                m.invokes.Remove(p);
                MethodInfo mi = Methods(m.GetType(), p.method).FirstOrDefault(x => x.GetParameters().Length == 0);
                if (mi == null) Debug.LogError("Trying to Invoke method: " + m.GetType().Name + "." + p.method + " couldn't be called.");
                else Invoke(m, mi, null, false);
            }
        }

        // ---- coroutines ----

        internal class Routine
        {
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public readonly Coroutine handle = new Coroutine();
            public double resumeAt;
            public int resumeFrame;
            public Coroutine waitFor;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
        {
            if (e == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine();
            r.stack.Push(e);
            owner.routines.Add(r);
            Step(owner, r);
            return r.handle;
        }

        static void RunRoutines(MonoBehaviour m)
        {
            foreach (Routine r in m.routines.ToList())
            {
                if (m.destroyed || !m.gameObject.activeInHierarchy) return;
                if (r.handle.done) { m.routines.Remove(r); continue; }
                if (r.waitFor != null && !r.waitFor.done) continue;
                if (FrameCount < r.resumeFrame || !Due(r.resumeAt)) continue;
                Step(m, r);
            }
        }

        static void Step(MonoBehaviour owner, Routine r)
        {
            r.waitFor = null;
            while (true)
            {
                if (r.handle.done || r.stack.Count == 0) { Finish(owner, r); return; }
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(owner, r); return; }
                if (!more) { r.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) { r.resumeAt = now + w.seconds; r.resumeFrame = FrameCount + 1; }
                else if (y is Coroutine c) { r.waitFor = c; r.resumeFrame = FrameCount + 1; }
                else r.resumeFrame = FrameCount + 1; // null, WWW (already done) and the rest: next frame
                return;
            }
        }

        static void Finish(MonoBehaviour owner, Routine r)
        {
            r.handle.done = true;
            owner.routines.Remove(r);
        }

        // ---- Instantiate ----

        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            BeginLoad();
            GameObject copy = CloneTree(src, parent, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            EndLoad();
            return original is GameObject ? (Object)copy : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag, layer = src.layer };
            g.activeSelfFlag = src.activeSelfFlag;
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            if (parent != null) g.transform.SetParent(parent, false);
            foreach (Component c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component cc = g.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                map[c] = cc;
            }
            foreach (Transform child in src.transform.children.Where(t => !t.destroyed).ToList())
                CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        /// <summary>
        /// Copies every instance field, private and non-serialized ones too, and copies values that
        /// are not engine objects by reference, so a copy shares lists and non-Object arrays with
        /// its original. Unity's Instantiate copies only serialized fields and gives the copy its
        /// own lists and arrays.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is RectTransform rf) ((RectTransform)to).sizeDelta = rf.sizeDelta;
            for (Type t = from.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                {
                    object v = f.GetValue(from);
                    if (v is Object o && map.ContainsKey(o)) v = map[o];
                    else if (v is Array a && a.GetType().GetElementType().IsSubclassOf(typeof(Object)))
                    {
                        Array na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++)
                            if (na.GetValue(i) is Object e && map.ContainsKey(e)) na.SetValue(map[e], i);
                        v = na;
                    }
                    f.SetValue(to, v);
                }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
