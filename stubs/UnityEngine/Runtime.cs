// Stand-in for the Unity engine: the frame loop, scene loading and object lifetime. Runtime is the stand-in's own
// entry that the host calls: it registers scene builders, loads the first scene, feeds input and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Runtime
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static string s_pendingLoad;

        // While true, new objects are assets (prefabs): outside every scene, never started or updated, kept through loads.
        public static bool AssetMode;
        public static bool QuitRequested { get; internal set; }
        public static string LoadedScene { get; private set; }
        public static int FrameCount { get; private set; }
        // The controls drawn by OnGUI in the last frame, and the sounds played since the host last cleared the list.
        public static readonly List<DrawnControl> Drawn = new List<DrawnControl>();
        public static readonly List<string> SoundsPlayed = new List<string>();

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

        // Empties the world, scenes, input and time, for a fresh start.
        public static void Reset()
        {
            s_objects.Clear();
            s_pendingStart.Clear();
            s_pendingDestroy.Clear();
            s_coroutines.Clear();
            s_scenes.Clear();
            s_pendingLoad = null;
            LoadedScene = null;
            QuitRequested = false;
            AssetMode = false;
            FrameCount = 0;
            Time.time = 0;
            Drawn.Clear();
            SoundsPlayed.Clear();
            Input.Clear();
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in SceneObjects())
                if (go.transform.parent is null && !go.m_keep) DestroyNow(go);
            Action build;
            if (!s_scenes.TryGetValue(name, out build)) throw new ArgumentException("No scene named " + name);
            LoadedScene = name;
            build();
        }

        public static void Frame()
        {
            RunStarts();
            foreach (MonoBehaviour mb in Scripts())
                if (mb.m_started && mb.enabled && !mb.m_destroyed) Call(mb, "Update");

            foreach (Coroutine co in s_coroutines.ToArray())
                if (FrameCount >= co.m_resumeFrame && Time.time >= co.m_resumeTime) Step(co);

            Drawn.Clear();
            GUI.BeginFrame();
            // OnGUI is called once per frame here, while Unity calls it once for each GUI event,
            // which can be several times in a frame.
            foreach (MonoBehaviour mb in Scripts())
                if (mb.m_started && mb.enabled && !mb.m_destroyed) Call(mb, "OnGUI");

            RunStarts();
            foreach (Object o in s_pendingDestroy.ToArray()) DestroyNow(o);
            s_pendingDestroy.Clear();
            if (s_pendingLoad != null)
            {
                string scene = s_pendingLoad;
                s_pendingLoad = null;
                LoadScene(scene);
            }
            Input.EndFrame();
            FrameCount++;
            Time.time = FrameCount * Time.deltaTime;
        }

        internal static void RequestLoad(string name) { s_pendingLoad = name; }

        internal static void Register(GameObject go) { if (!go.m_asset) s_objects.Add(go); }

        internal static List<GameObject> SceneObjects() { return new List<GameObject>(s_objects); }

        static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in s_objects)
                foreach (Component c in go.m_components)
                    if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            return list;
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.gameObject.m_asset) return;
            Call(mb, "Awake");
            s_pendingStart.Add(mb);
        }

        static void RunStarts()
        {
            while (s_pendingStart.Count > 0)
            {
                MonoBehaviour mb = s_pendingStart[0];
                s_pendingStart.RemoveAt(0);
                if (mb.m_destroyed || mb.m_started) continue;
                mb.m_started = true;
                Call(mb, "Start");
            }
        }

        static void Call(MonoBehaviour mb, string method)
        {
            Type type = mb.GetType();
            string key = type.FullName + "." + method;
            MethodInfo m;
            if (!s_methods.TryGetValue(key, out m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_methods[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_owner = owner, m_routine = routine };
            Step(co);
            return co;
        }

        // Runs the coroutine to its next yield and notes when it resumes.
        static void Step(Coroutine co)
        {
            s_coroutines.Remove(co);
            if (!co.m_routine.MoveNext()) return;
            WaitForSeconds wait = co.m_routine.Current as WaitForSeconds;
            co.m_resumeFrame = FrameCount + 1;
            co.m_resumeTime = wait != null ? Time.time + wait.m_seconds : 0;
            s_coroutines.Add(co);
        }

        internal static void QueueDestroy(Object o) { if (o is not null && !s_pendingDestroy.Contains(o)) s_pendingDestroy.Add(o); }

        static void DestroyNow(Object o)
        {
            if (o is null || o.m_destroyed) return;
            GameObject go = o as GameObject;
            if (go == null)
            {
                Component c = (Component)o;
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
            }
            else
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                if (go.transform.parent is not null) go.transform.parent.m_children.Remove(go.transform);
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
                s_objects.Remove(go);
            }
            s_coroutines.RemoveAll(co => co.m_owner.m_destroyed);
        }

        // Instantiate: the whole hierarchy cloned; scripts are new instances whose public fields are copied, arrays into
        // new arrays and references into the hierarchy pointed at the clones; engine components are copied whole.
        internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(original, null, map, pairs);
            root.name = original.name + "(Clone)";
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                if (!(p.Key is MonoBehaviour)) continue;
                // This copies only public fields and shares any reference that is neither a Unity
                // object nor an array. Unity's Instantiate also copies private fields marked
                // SerializeField, and it gives serializable classes and lists their own copies.
                for (Type t = p.Key.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        f.SetValue(p.Value, Remap(f.GetValue(p.Key), map));
                ((MonoBehaviour)p.Value).enabled = ((MonoBehaviour)p.Key).enabled;
            }
            foreach (KeyValuePair<Component, Component> p in pairs)
                if (p.Value is MonoBehaviour) Awake((MonoBehaviour)p.Value);
            return root;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(original.name);
            go.tag = original.tag;
            go.layer = original.layer;
            map[original] = go;
            map[original.transform] = go.transform;
            if (parent is not null) go.transform.parent = parent;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            foreach (Component c in original.m_components)
            {
                if (c is Transform) continue;
                Component copy = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType(), true) : c.CloneComponent();
                go.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in original.transform) CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o is not null) { Object clone; return map.TryGetValue(o, out clone) ? clone : o; }
            Array array = value as Array;
            if (array == null) return value;
            Array copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
            return copy;
        }
    }

    // A control drawn by OnGUI: its kind, its rect on the screen, its text, its style's name and the GUI colour.
    public sealed class DrawnControl
    {
        public string Kind;
        public Rect Rect;
        public string Text;
        public string Style;
        public bool Selected;
        public Color Color;
    }

    public static class Time
    {
        /// <summary>
        /// This stub fixes deltaTime at one thirtieth of a second. In Unity it is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 30f; } }
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The stub starts at 1280 by 800 instead of the real screen or window size that Unity
        /// reports.
        /// </summary>
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 800;

        /// <summary>
        /// The fullscreen argument is ignored in this stub, which only stores the new size. Unity
        /// also switches full-screen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class Application
    {
        public static void LoadLevel(string name) { Runtime.RequestLoad(name); }
        /// <summary>
        /// This stub only raises a flag for the host to read. In Unity a built player shuts down.
        /// </summary>
        public static void Quit() { Runtime.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
        /// <summary>
        /// This does nothing in the stub. Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
