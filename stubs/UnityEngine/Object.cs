// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour): only what the game's scripts and the example host call, written from those callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;
        internal bool destroyPending;

        public virtual string name { get { return objName; } set { objName = value; } }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            if (!la || !lb) return la == lb;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : (o == null && !Alive(this)); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object o) { if (Alive(o)) Engine.QueueDestroy(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject g = o as GameObject ?? (o as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Engine.Clone(original, null);
            Transform t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keep;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] types) : this(name, types.Any(t => t == typeof(RectTransform)))
        {
            foreach (Type t in types) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObjectRef = this;
            components.Add(transform);
            Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transform; t != null; t = t.parentRef)
                    if (!t.gameObjectRef.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            List<Behaviour> before = value ? null : Engine.ActiveBehaviours(this);
            activeSelfFlag = value;
            if (value) Engine.Activated(this);
            else Engine.Deactivated(before);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() { return transform.GetComponent<T>(); }
        public Component GetComponent(Type t) { return transform.GetComponent(t); }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.GetComponentsInChildren<T>(includeInactive); }
        public T[] GetComponents<T>() { return transform.GetComponents<T>(); }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true); }

        /// <summary>Active objects only; "A/B" finds B below an object named A.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject g in Engine.Objects)
            {
                if (g.name != parts[0] || !g.activeInHierarchy) continue;
                if (name.StartsWith("/") && g.transform.parent != null) continue;
                Transform t = parts.Length == 1 ? g.transform : g.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// An undefined tag gives an empty array here, and null from FindWithTag, unlike Unity,
        /// which throws a UnityException for a tag that is not defined in the tag manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;
        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef.transform; } }
        public override string name { get { return gameObjectRef.name; } set { gameObjectRef.name = value; } }
        public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }
        public bool CompareTag(string t) { return gameObjectRef.tag == t; }

        static IEnumerable<object> Alive(IEnumerable<Component> cs) { return cs.Where(c => !c.destroyed); }
        public T GetComponent<T>() { return Alive(gameObjectRef.components).OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type t) { return (Component)Alive(gameObjectRef.components).FirstOrDefault(c => t.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return Alive(gameObjectRef.components).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Alive(transform.SelfAndDescendants(includeInactive).SelectMany(t => t.gameObjectRef.components)).OfType<T>().ToArray();
        }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren<Component>(false).Where(type.IsInstanceOfType).ToArray(); }
        /// <summary>
        /// This walk also checks inactive GameObjects, unlike Unity, whose overload without
        /// includeInactive looks only at components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObjectRef.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return enabledFlag && gameObject.activeInHierarchy; } }
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Engine.Routine> routines = new List<Engine.Routine>();
        internal readonly List<Engine.Pending> invokes = new List<Engine.Pending>();

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.StartRoutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null));
        }
        public void StopAllCoroutines() { routines.ForEach(r => r.handle.done = true); }

        public void Invoke(string methodName, float time) { invokes.Add(new Engine.Pending(methodName, Time.time + time)); }
        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(p => p.method == methodName); }
        public bool IsInvoking(string methodName) { return invokes.Any(p => p.method == methodName); }
    }

    public sealed class Coroutine
    {
        internal bool done;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Quaternion rotation
        {
            get { return parentRef == null ? localRot : parentRef.rotation * localRot; }
            set { localRot = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return parentRef == null ? localPos : parentRef.TransformPoint(localPos); }
            set { localPos = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
        }
        public Vector3 lossyScale { get { return parentRef == null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        /// <summary>
        /// Each axis is scaled by lossyScale and then rotated, rather than using the full
        /// local-to-world matrix as Unity does. So a rotated child under a non-uniformly scaled
        /// parent gives a different point than in Unity.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
        }
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 point) { LookAt(point, Vector3.up); }
        public void LookAt(Vector3 point, Vector3 worldUp)
        {
            Vector3 d = point - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scl = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            List<Behaviour> before = wasActive ? Engine.ActiveBehaviours(gameObject) : null;
            if (parentRef != null) parentRef.children.Remove(this);
            parentRef = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? scl.x : scl.x / ps.x, ps.y == 0 ? scl.y : scl.y / ps.y, ps.z == 0 ? scl.z : scl.z / ps.z);
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (nowActive && !wasActive) Engine.Activated(gameObject);
            else if (!nowActive && wasActive) Engine.Deactivated(before);
        }
        public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException, where Unity throws
        /// a UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int i) { return children[i]; }

        /// <summary>A child path such as "A/B"; inactive children count.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObjectRef.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        internal IEnumerable<Transform> SelfAndDescendants(bool includeInactive)
        {
            if (destroyed || (!includeInactive && !gameObjectRef.activeInHierarchy)) yield break;
            yield return this;
            foreach (Transform c in children.ToArray())
                foreach (Transform d in c.SelfAndDescendants(includeInactive)) yield return d;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }
}
