// Stand-in for the game engine's scripting API (namespace UnityEngine): objects and components, the frame
// loop with its messages, scenes, coroutines, 2D boxes, input, audio, PlayerPrefs, IMGUI and WWW. Plain and
// deterministic, no rendering. Engine, Input.Hold/Release/Tap/Touch, GUI.Click, Resources.Register and
// Animator.AddEvent are the host's handles; the engine itself has no such calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the engine's player does: scenes in build order, frames, destroys, the log.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int hold;
        internal static int pendingLoad = -1;
        public static bool quit;

        public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => o.activeInHierarchy).ToList(); } }
        public static int Running(MonoBehaviour owner) { return coroutines.Count(c => c.owner == owner && !c.done); }

        /// <summary>Forgets every scene object, scene and kept object: a fresh player (tests).</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) DestroyNow(g);
            scenes.Clear(); destroyQueue.Clear(); coroutines.Clear();
            pendingLoad = -1; quit = false; Physics2D.touching.Clear();
            Debug.lines.Clear(); Debug.errors = 0; AudioSource.played.Clear();
        }

        public static void MakePrefab(GameObject g)
        {
            objects.Remove(g);
            g.prefab = true;
            foreach (var c in g.transform.children) MakePrefab(c.gameObject);
        }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count) Debug.LogError("Level " + index + " couldn't be loaded");
            else pendingLoad = index;
        }

        internal static void RequestLoad(string name) { RequestLoad(scenes.FindIndex(s => s.Key == name)); }

        public static void LoadNow(int index)
        {
            foreach (var g in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) DestroyNow(g);
            Application.loadedLevelName = scenes[index].Key;
            int first = objects.Count;
            hold++;
            try { scenes[index].Value(); } finally { hold--; }
            foreach (var g in objects.Skip(first).Where(o => o.transform.parent == null).ToList()) Wake(g);
            FlushDestroys();
        }

        /// <summary>One frame, in the engine's order.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (var b in Live(false)) if (!b.started && b.enabled && b.live) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once per frame here, just before the physics step. Unity
            // runs it on its own fixed timestep, so it may run zero times or several times in one
            // rendered frame.
            Each("FixedUpdate");
            Physics2D.Step();
            Each("Update");
            RunCoroutines(false);
            foreach (var a in objects.ToList().SelectMany(o => o.comps.OfType<Animator>()).ToList())
                if (a.enabled && a.gameObject.activeInHierarchy) a.Update(Time.deltaTime);
            Each("LateUpdate");
            GUI.drawn.Clear();
            // OnGUI gets one call per frame here. Unity calls it several times a frame, once for
            // each GUI event such as layout, repaint and input.
            Each("OnGUI");
            GUI.clicks.Clear();
            RunCoroutines(true);
            Input.EndFrame();
            FlushDestroys();
            if (pendingLoad >= 0) { int i = pendingLoad; pendingLoad = -1; LoadNow(i); }
        }

        static List<MonoBehaviour> Live(bool started)
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.comps.OfType<MonoBehaviour>())
                .Where(b => !started || b.started).ToList();
        }

        static void Each(string message)
        {
            foreach (var b in Live(true)) if (b.enabled && b.live && b.gameObject.activeInHierarchy) Call(b, message);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if ((co.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (co.wait is WWW && !((WWW)co.wait).isDone || co.wait is Coroutine && !((Coroutine)co.wait).done) continue;
                if (!endOfFrame && co.stepped == Time.frameCount) continue;
                co.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Wake(GameObject g)
        {
            if (hold > 0 || g.prefab || !g.activeInHierarchy) return;
            foreach (var c in g.comps.ToList()) WakeOne(c);
            foreach (var t in g.transform.children.ToList()) Wake(t.gameObject);
        }

        internal static void WakeOne(Component c)
        {
            var b = c as Behaviour;
            if (b == null || hold > 0 || b.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.live && !b.destroyed && c.gameObject.activeInHierarchy) { b.live = true; Call(b, "OnEnable"); }
        }

        internal static void Sleep(GameObject g)
        {
            foreach (var c in g.comps.OfType<Behaviour>().ToList()) if (c.live) { c.live = false; Call(c, "OnDisable"); }
            foreach (var t in g.transform.children.ToList()) if (t.gameObject.activeSelf) Sleep(t.gameObject);
        }

        internal static void Destroy(Object o) { if (o && !destroyQueue.Contains(o)) destroyQueue.Add(o); }

        static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o is GameObject) DestroyNow((GameObject)o);
                else if (o is Component)
                {
                    var c = (Component)o;
                    if (c is Behaviour && ((Behaviour)c).live) { ((Behaviour)c).live = false; Call(c, "OnDisable"); }
                    c.gameObject.comps.Remove(c);
                    c.destroyed = true;
                }
                else o.destroyed = true;
            }
        }

        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            if (g.activeInHierarchy && !g.prefab) Sleep(g);
            Kill(g);
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            foreach (var c in g.comps) c.destroyed = true;
            foreach (var t in g.transform.children) Kill(t.gameObject);
        }

        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            string key = type.FullName + ":" + name + withArg;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod).ToList();
                m = all.FirstOrDefault(x => x.GetParameters().Length == (withArg ? 1 : 0)) ?? all.FirstOrDefault(x => x.GetParameters().Length == 0);
            }
            methods[key] = m;
            return m;
        }

        /// <summary>Calls a message if the behaviour has it; an exception is logged and play goes on.</summary>
        internal static bool Call(Component c, string name, params object[] args)
        {
            var m = Find(c.GetType(), name, args.Length > 0);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
                if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
            }
            catch (TargetInvocationException e)
            {
                var x = e.InnerException;
                Debug.LogError(x.GetType().Name + ": " + x.Message + " " + (x.StackTrace ?? "").Split('\n')[0].Trim());
            }
            catch (ArgumentException e)
            {
                // The engine logs a message whose argument does not fit the method, and goes on.
                Debug.LogError("Failed to call " + name + " of " + c.GetType().Name + ": " + e.Message);
            }
            return true;
        }
    }

    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object o) { Engine.Destroy(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            var g = o is Component ? ((Component)o).gameObject : o as GameObject;
            if (g != null) g.keep = true;
        }

        /// <summary>Clones a GameObject with its children and components; references to parts of the
        /// original are pointed at the clone's parts. Public and [SerializeField] fields are copied.</summary>
        public static Object Instantiate(Object original)
        {
            var src = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            Engine.hold++;
            GameObject copy;
            try
            {
                copy = Clone(src, map);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map.ToList())
                {
                    if (!(pair.Key is Component)) continue;
                    for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) || f.IsNotSerialized || f.IsInitOnly) continue;
                            var v = f.GetValue(pair.Key);
                            Object mapped;
                            if (v is Object && map.TryGetValue((Object)v, out mapped)) v = mapped;
                            // Only references to Objects inside the cloned hierarchy are
                            // redirected. Any other reference value, such as a List, an array, a
                            // [Serializable] class instance or a Dictionary, ends up shared by the
                            // original and the clone. In Unity each clone gets its own copy of
                            // serialized lists, arrays and classes, and its own initial value for
                            // a Dictionary.
                            f.SetValue(pair.Value, v);
                        }
                }
            }
            finally { Engine.hold--; }
            Engine.Wake(copy);
            return original is Component ? (Object)copy.comps[src.comps.IndexOf((Component)original)] : copy;
        }

        static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g.self = src.self;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.comps.Skip(1)) map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var t in src.transform.children) Clone(t.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    public class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, keep, prefab;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy
        {
            get { return self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (prefab || destroyed || was == activeInHierarchy) return;
            if (value) Engine.Wake(this); else Engine.Sleep(this);
        }

        public T AddComponent<T>() where T : Component, new() { return (T)Attach(new T()); }

        internal Component Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (!prefab) Engine.WakeOne(c);
            return c;
        }

        public T GetComponent<T>() { return comps.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            var c = GetComponent<T>();
            if (c != null) return c;
            foreach (var t in transform.children)
            {
                c = t.gameObject.GetComponentInChildren<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { Send(methodName, false, null); }
        public void SendMessage(string methodName, object value) { Send(methodName, true, value); }

        void Send(string methodName, bool withArg, object value)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in comps.OfType<MonoBehaviour>().ToList())
                    received |= withArg ? Engine.Call(c, methodName, value) : Engine.Call(c, methodName);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool _enabled = true;
        internal bool awoken, live, started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                if (!awoken || go.prefab || !go.activeInHierarchy) return;
                if (value && !live) { live = true; Engine.Call(this, "OnEnable"); }
                else if (!value && live) { live = false; Engine.Call(this, "OnDisable"); }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = this };
            co.Step();
            if (!co.done) Engine.coroutines.Add(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.Find(GetType(), methodName, false);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal bool done;
        internal int stepped;

        internal void Step()
        {
            stepped = Time.frameCount;
            try { done = !routine.MoveNext(); }
            catch (Exception e) { done = true; Debug.LogError(e.GetType().Name + ": " + e.Message); }
            wait = done ? null : routine.Current;
        }
    }

    public class WaitForEndOfFrame { }

    public class Transform : Component
    {
        [SerializeField] Vector3 local;
        [SerializeField] Quaternion rot = Quaternion.identity;
        Transform par;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return par; } set { SetParent(value, true); } }

        public void SetParent(Transform value, bool worldPositionStays)
        {
            var p = position;
            if (par != null) par.children.Remove(this);
            par = value;
            if (par != null) par.children.Add(this);
            if (worldPositionStays) position = p;
        }

        public Vector3 position
        {
            // World position is the parent's position plus the local offset, so parent rotation
            // and scale are ignored. In Unity, a child at local (1,0,0) under a parent turned 90°
            // about z sits at the parent's position plus (0,1,0).
            get { return par == null ? local : par.position + local; }
            set { local = par == null ? value : value - par.position; }
        }
        public Vector3 localPosition { get { return local; } set { local = value; } }
        public Quaternion localRotation { get { return rot; } set { rot = value; } }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator *(float d, Vector2 a) { return a * d; }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return string.Format("({0:F2}, {1:F2})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    /// <summary>Kept as Euler angles; x, y, z, w are the rotation's components (order Z, X, Y).</summary>
    public struct Quaternion
    {
        Vector3 e;
        public static Quaternion identity { get { return new Quaternion(); } }
        public Vector3 eulerAngles
        {
            get { return e; }
            set { e = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }
        static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
        static double H(float deg) { return deg * Math.PI / 360.0; }
        public float x { get { return (float)(Math.Cos(H(e.y)) * Math.Sin(H(e.x)) * Math.Cos(H(e.z)) + Math.Sin(H(e.y)) * Math.Cos(H(e.x)) * Math.Sin(H(e.z))); } }
        public float y { get { return (float)(Math.Sin(H(e.y)) * Math.Cos(H(e.x)) * Math.Cos(H(e.z)) - Math.Cos(H(e.y)) * Math.Sin(H(e.x)) * Math.Sin(H(e.z))); } }
        public float z { get { return (float)(Math.Cos(H(e.y)) * Math.Cos(H(e.x)) * Math.Sin(H(e.z)) - Math.Sin(H(e.y)) * Math.Sin(H(e.x)) * Math.Cos(H(e.z))); } }
        public float w { get { return (float)(Math.Cos(H(e.y)) * Math.Cos(H(e.x)) * Math.Cos(H(e.z)) + Math.Sin(H(e.y)) * Math.Sin(H(e.x)) * Math.Sin(H(e.z))); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() { return string.Format("RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a); }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() { return string.Format("(x:{0:F3}, y:{1:F3}, width:{2:F3}, height:{3:F3})", x, y, width, height); }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit { public Vector3 point; public float distance; public Collider collider; }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
    }

    public struct Touch { public TouchPhase phase; public Vector2 position; }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum TextureFormat { RGB24, RGBA32, ARGB32 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Time
    {
        /// <summary>
        /// Always 1/60 s (about 0.0167), whatever real time passes between frames. In Unity it is
        /// the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0f, 1f); }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so every run draws the same sequence until seed is set. Unity seeds its
        /// generator from an arbitrary value on each run.
        /// </summary>
        static System.Random r = new System.Random(0);
        public static int seed { set { r = new System.Random(value); } }
        /// <summary>
        /// Never returns max, because NextDouble stays below 1. Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)r.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return min < max ? r.Next(min, max) : min; }
    }

    /// <summary>Log lines are kept for the host to show; errors are counted.</summary>
    public static class Debug
    {
        public static readonly List<string> lines = new List<string>();
        public static int errors;
        public static void Log(object message) { lines.Add(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { errors++; lines.Add("Error: " + message); }
    }

    public static class Application
    {
        static string persistent;
        public static string loadedLevelName { get; internal set; }
        public static bool isLoadingLevel { get { return Engine.pendingLoad >= 0; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string persistentDataPath
        {
            get
            {
                if (persistent == null)
                {
                    // A fixed folder under the user's local application data, created on first
                    // read. Unity builds this path from the company and product names, and there
                    // the property cannot be set.
                    persistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "stomp-game");
                    Directory.CreateDirectory(persistent);
                }
                return persistent;
            }
            set { persistent = value; }
        }
        /// <summary>
        /// Worked out once, from whether any network interface is up, and after that changed only
        /// through the setter. Unity's property is read-only and reports the current state on each
        /// read.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } =
            System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
                ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        public static void LoadLevel(int index) { Engine.RequestLoad(index); }
        public static void Quit() { Engine.quit = true; Debug.Log("Application.Quit"); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 854;
        public static int height { get; set; } = 480;
        /// <summary>
        /// The new size applies at once and fullscreen is ignored. Unity applies a resolution
        /// change when the current frame ends, and its Screen.width and height cannot be set.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } =
            File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), letGo = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();

        public static bool GetKey(KeyCode k) { return held.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        /// <summary>
        /// Only a Jump button exists, bound to Space, and any other name gives false. Unity throws
        /// an ArgumentException for a button missing from its input settings.
        /// </summary>
        public static bool GetButtonDown(string button) { return button == "Jump" && down.Contains(KeyCode.Space); }
        public static bool GetButtonUp(string button) { return button == "Jump" && up.Contains(KeyCode.Space); }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int i) { return touches[i]; }
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }

        public static void Hold(KeyCode k) { if (held.Add(k)) down.Add(k); }
        public static void Release(KeyCode k) { if (held.Remove(k)) up.Add(k); }
        /// <summary>Down for the next frame, up the frame after.</summary>
        public static void Tap(KeyCode k) { Hold(k); letGo.Add(k); }
        /// <summary>A finger down for the next frame, lifted the frame after.</summary>
        public static void Touch(float x, float y) { touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) }); }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var k in letGo) Release(k);
            letGo.Clear();
            touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touches.Count; i++) touches[i] = new Touch { phase = TouchPhase.Ended, position = touches[i].position };
        }
    }

    /// <summary>IMGUI: what was drawn this frame is kept; a button returns true once for a click the host queued.</summary>
    public static class GUI
    {
        public static readonly List<string> drawn = new List<string>();
        internal static readonly List<string> clicks = new List<string>();
        public static void Click(string label) { clicks.Add(label); }
        /// <summary>
        /// The position rect is ignored. Two buttons with the same text therefore share one queued
        /// click, and the first one drawn takes it.
        /// </summary>
        public static bool Button(Rect position, string text) { return GUILayout.Button(text); }
    }

    public static class GUILayout
    {
        public static void Label(string text) { GUI.drawn.Add(text); }
        public static bool Button(string text) { GUI.drawn.Add("[" + text + "]"); return GUI.clicks.Remove(text); }
        public static bool Toggle(bool value, string text)
        {
            if (GUI.clicks.Remove(text)) value = !value;
            GUI.drawn.Add((value ? "[x] " : "[ ] ") + text);
            return value;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory and reach the file only through Save. Unity also writes them out
        /// when the application quits; here a value set without Save is lost when the process ends.
        /// </summary>
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = FileName;
                // Changing persistentDataPath makes the next access read that folder's file, and
                // values not yet saved are dropped.
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 2)
                        .ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static string FileName { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v;
            return Values.TryGetValue(key, out v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }
        public static void Save() { File.WriteAllLines(FileName, Values.Select(p => p.Key + "\t" + p.Value)); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) { assets[path] = asset; }
        public static Object Load(string path) { Object o; return assets.TryGetValue(path, out o) ? o : null; }
    }

    public class AsyncOperation
    {
        public bool isDone;
        public float progress;
        public bool allowSceneActivation;
    }

    public class Camera : Behaviour
    {
        [SerializeField] Rect _rect = new Rect(0, 0, 1, 1);
        public float orthographicSize = 5f;
        public Rect rect { get { return _rect; } set { _rect = value; } }

        public static Camera main
        {
            get { return Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        /// <summary>Orthographic: a screen pixel inside the camera's viewport to world units.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Every camera is treated as orthographic and its rotation is ignored. Unity projects
            // through a perspective camera's frustum and applies the camera's rotation. For the
            // same reason, ScreenPointToRay always points along +z.
            float pw = _rect.width * Screen.width, ph = _rect.height * Screen.height;
            float cx = _rect.x * Screen.width + pw / 2, cy = _rect.y * Screen.height + ph / 2;
            var c = transform.position;
            return new Vector3(c.x + (p.x - cx) / ph * 2 * orthographicSize, c.y + (p.y - cy) / ph * 2 * orthographicSize, c.z + p.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            var w = ScreenToWorldPoint(p);
            return new Ray(new Vector3(w.x, w.y, transform.position.z), Vector3.forward);
        }
    }

    public class Collider : Component { }

    /// <summary>A 3D box, for rays only.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            // The box is axis-aligned and unscaled: transform rotation and scale are ignored.
            // Unity's BoxCollider turns and scales with its transform.
            var c = transform.position + center;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { c.x - size.x / 2, c.y - size.y / 2, c.z - size.z / 2 }, hi = { c.x + size.x / 2, c.y + size.y / 2, c.z + size.z / 2 };
            float near = 0, far = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || !gameObject.activeInHierarchy) return false;
            hit = new RaycastHit { distance = near, point = ray.origin + ray.direction * near, collider = this };
            return true;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Rect Box { get { var p = transform.position; return new Rect(p.x, p.y, 0, 0); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 center;
        public Vector2 size = Vector2.one;
        internal override Rect Box
        {
            // Axis-aligned and unscaled: the transform's rotation and scale do not change the box.
            // Unity's BoxCollider2D follows both.
            get { var p = transform.position; return new Rect(p.x + center.x - size.x / 2, p.y + center.y - size.y / 2, size.x, size.y); }
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    /// <summary>Boxes only: rays, points, and enter events when two boxes start to overlap.</summary>
    public static class Physics2D
    {
        internal static readonly HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

        static List<Collider2D> Colliders(int mask)
        {
            return Engine.objects.Where(o => o.activeInHierarchy && (mask & (1 << o.layer)) != 0)
                .SelectMany(o => o.comps.OfType<Collider2D>()).Where(c => c.enabled).ToList();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            var best = new RaycastHit2D();
            foreach (var c in Colliders(layerMask))
            {
                var b = c.Box;
                // A box that holds the origin strictly inside is skipped. Unity's default returns
                // such a collider at distance 0. The default mask of -1 also takes every layer,
                // while Unity's default mask leaves out Ignore Raycast.
                if (origin.x > b.x && origin.x < b.x + b.width && origin.y > b.y && origin.y < b.y + b.height) continue;
                // The limit and the hit distance count lengths of direction, which is not
                // normalized. With direction (2, 0), a box 4 units ahead is hit at distance 2,
                // where Unity reports 4.
                float near = 0, far = distance;
                if (!Slab(origin.x, direction.x, b.x, b.x + b.width, ref near, ref far)) continue;
                if (!Slab(origin.y, direction.y, b.y, b.y + b.height, ref near, ref far)) continue;
                if (best.collider == null || near < best.distance)
                    best = new RaycastHit2D { collider = c, distance = near, point = origin + direction * near };
            }
            return best;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float near, ref float far)
        {
            if (d == 0) return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = -1)
        {
            return Colliders(layerMask).FirstOrDefault(c => point.x >= c.Box.x && point.x <= c.Box.x + c.Box.width && point.y >= c.Box.y && point.y <= c.Box.y + c.Box.height);
        }

        static bool Overlap(Rect a, Rect b)
        {
            return a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;
        }

        /// <summary>
        /// Only enter messages are sent, and no body is moved, so boxes pass through each other and
        /// there is no Stay or Exit. No Rigidbody2D is needed here, while Unity sends these
        /// messages only when a Rigidbody2D takes part.
        /// </summary>
        internal static void Step()
        {
            var all = Colliders(-1);
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (Overlap(all[i].Box, all[j].Box)) now.Add(Tuple.Create(all[i], all[j]));
            foreach (var p in now.Where(p => !touching.Contains(p)).ToList())
            {
                if (!Alive(p.Item1) || !Alive(p.Item2)) continue;
                bool trigger = p.Item1.isTrigger || p.Item2.isTrigger;
                Enter(p.Item1, p.Item2, trigger);
                if (Alive(p.Item1) && Alive(p.Item2)) Enter(p.Item2, p.Item1, trigger);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static bool Alive(Collider2D c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        static void Enter(Collider2D self, Collider2D other, bool trigger)
        {
            foreach (var b in self.gameObject.comps.OfType<MonoBehaviour>().ToList())
                if (trigger) Engine.Call(b, "OnTriggerEnter2D", other);
                else Engine.Call(b, "OnCollisionEnter2D", new Collision2D { collider = other });
        }
    }

    /// <summary>Records states and bools; an event attached to a state (as an animation clip has) sends its
    /// message to the object once the state has played that long.</summary>
    public class Animator : Behaviour
    {
        public string state = "";
        public float stateTime;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [SerializeField] List<Tuple<string, float, string>> events = new List<Tuple<string, float, string>>();
        readonly HashSet<int> fired = new HashSet<int>();

        public void AddEvent(string stateName, float time, string message) { events.Add(Tuple.Create(stateName, time, message)); }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        /// <summary>
        /// layer and normalizedTime are ignored. The state always restarts at time 0, and any call,
        /// even for the state already playing, lets its events fire again.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; stateTime = 0; fired.Clear(); }
        public void SetBool(string name, bool value) { bools[name] = value; }

        public void Update(float deltaTime)
        {
            stateTime += deltaTime;
            // Each event fires at most once until the next Play, even when the state runs far past
            // its time. Unity fires a looping clip's events again on every loop.
            for (int i = 0; i < events.Count; i++)
                if (events[i].Item1 == state && stateTime >= events[i].Item2 && fired.Add(i)) gameObject.SendMessage(events[i].Item3);
        }
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public static class AudioListener { public static float volume = 1f; }

    /// <summary>Keeps what would play; a clip plays for its length. One-shots are listed for the host.</summary>
    public class AudioSource : Behaviour
    {
        public static readonly List<string> played = new List<string>();
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;
        float playEnd, shotEnd;

        public bool isPlaying { get { return playing && (loop || Time.time < playEnd) || Time.time < shotEnd; } }
        public void Play() { if (clip == null) return; playing = true; playEnd = Time.time + clip.length; }
        public void Stop() { playing = false; shotEnd = 0; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip c)
        {
            if (c == null) return;
            shotEnd = Math.Max(shotEnd, Time.time + c.length);
            played.Add(c.name);
        }
    }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        public int width, height;
    }

    /// <summary>Blank pixels; EncodeToPNG makes a real PNG of its size.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++) z.Write(new byte[1 + width * 3], 0, 1 + width * 3);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            // Colour type 2 at bit depth 8 gives an RGB image without alpha, whatever
            // TextureFormat was asked for. Unity keeps the alpha channel of an RGBA32 or ARGB32
            // texture.
            Be(ihdr, 0, width); Be(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", raw.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Be(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Be(head, 0, data.Length);
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (var x in body) { crc ^= x; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1)); }
            var tail = new byte[4];
            Be(tail, 0, (int)~crc);
            s.Write(head, 0, 4); s.Write(body, 0, body.Length); s.Write(tail, 0, 4);
        }
    }

    public class Material : Object { public Texture mainTexture = new Texture2D(1, 1); }
    public class Font : Object { public Material material = new Material(); }

    public class TextMesh : Component
    {
        public string text = "";
        public Font font = new Font();
    }

    public class WWWForm
    {
        public readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public readonly List<Tuple<string, byte[], string>> files = new List<Tuple<string, byte[], string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { files.Add(Tuple.Create(fieldName, contents, fileName)); }
    }

    /// <summary>Real HTTP, done by the time the constructor returns: GET, or POST of a form.</summary>
    public class WWW
    {
        /// <summary>
        /// A request still unanswered after 10 seconds ends with error set. Unity's WWW has no such
        /// limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string text = "";
        public string error;
        public byte[] bytes = new byte[0];
        public bool isDone { get { return true; } }
        /// <summary>
        /// Always a new blank 8x8 texture, whatever was downloaded. Unity decodes the downloaded
        /// image into it.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(8, 8); } }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            try
            {
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null && form.files.Count > 0)
                {
                    var multi = new MultipartFormDataContent();
                    foreach (var f in form.fields) multi.Add(new StringContent(f.Value), f.Key);
                    foreach (var f in form.files) multi.Add(new ByteArrayContent(f.Item2), f.Item1, f.Item3);
                    request.Content = multi;
                }
                else if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                var response = client.Send(request);
                bytes = response.Content.ReadAsByteArrayAsync().Result;
                text = System.Text.Encoding.UTF8.GetString(bytes);
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { error = e.GetBaseException().Message; }
        }
    }
}
