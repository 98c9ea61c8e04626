// Stand-in for the Unity engine's player loop (Awake, Start, Update, coroutines, Invoke, deferred
// Destroy, scene loading) and its small services: Time, Input, PlayerPrefs kept in a text file,
// SceneManager, Application, Screen, Debug. The host calls Engine.Step to run one frame.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator routine; public string name; public int resumeFrame, order; public float resumeAt; public bool stopped; }
        internal class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; public bool cancelled; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        static int frame, yields;

        /// <summary>Ends every object of the scene and starts time afresh, as a new run of the player.</summary>
        public static void Clear()
        {
            DestroyAll();
            Time.time = 0;
            Time.timeScale = 1;
            Application.quitRequested = false;
            Input.Release();
            SceneManager.pending = -1;
        }

        /// <summary>One frame of <paramref name="seconds"/>: pending Starts, physics, Updates,
        /// coroutines (in the order they yielded) and invokes, then destroys and a pending scene load.</summary>
        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour mb in Running())
                    if (!mb.started) { mb.started = any = true; if (Call(mb, "Start") is IEnumerator e) mb.StartCoroutine(e); }
            }
            Physics2D.Step(Time.deltaTime);
            foreach (MonoBehaviour mb in Running()) if (mb.started && mb.gameObject.activeInHierarchy) Call(mb, "Update");
            routines.Sort((a, b) => a.order.CompareTo(b.order));
            foreach (Routine r in routines.ToArray())
                if (!r.stopped && !r.owner.destroyed && frame >= r.resumeFrame && Time.time >= r.resumeAt) Advance(r);
            routines.RemoveAll(r => r.stopped || r.owner.destroyed);
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.cancelled || i.due > Time.time) continue;
                if (i.owner.destroyed) { i.cancelled = true; continue; }
                if (i.repeat < 0) i.cancelled = true; else i.due += i.repeat;
                Call(i.owner, i.method);
            }
            invokes.RemoveAll(i => i.cancelled);
            foreach (Object o in destroyQueue.ToArray()) Remove(o);
            destroyQueue.Clear();
            objects.RemoveAll(o => o.destroyed);
            Input.EndFrame();
            if (SceneManager.pending >= 0)
            {
                int scene = SceneManager.pending;
                SceneManager.pending = -1;
                DestroyAll();
                SceneManager.builders[scene]();
            }
        }

        static List<MonoBehaviour> Running()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is MonoBehaviour mb && mb.enabled) list.Add(mb);
            return list;
        }

        static void DestroyAll()
        {
            foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear();
            destroyQueue.Clear();
            routines.Clear();
            invokes.Clear();
        }

        static void Remove(Object o)
        {
            if (o.destroyed) return;
            o.destroyed = true;
            if (o is Component c) { c.gameObject.components.Remove(c); return; }
            var go = (GameObject)o;
            go.transform.parent = null;
            foreach (Transform child in go.transform.children.ToArray()) Remove(child.gameObject);
            foreach (Component part in go.components) part.destroyed = true;
        }

        /// <summary>The object has become active in the hierarchy: its components and those of its
        /// active children are told (Awake on first activation).</summary>
        internal static void Activated(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) c.Activated();
            foreach (Transform child in go.transform.children.ToArray()) if (child.gameObject.active) Activated(child.gameObject);
        }

        /// <summary>The object has left the active hierarchy: coroutines on it and below it stop.</summary>
        internal static void Deactivated(GameObject go)
        {
            StopRoutines(r => r.owner.gameObject == go);
            foreach (Transform child in go.transform.children.ToArray()) Deactivated(child.gameObject);
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator routine, string name = null)
        {
            var r = new Routine { owner = owner, routine = routine, name = name };
            routines.Add(r);
            Advance(r);
        }

        internal static void StopRoutines(System.Predicate<Routine> which)
        {
            foreach (Routine r in routines) if (which(r)) r.stopped = true;
        }

        static void Advance(Routine r)
        {
            try
            {
                if (!r.routine.MoveNext()) { r.stopped = true; return; }
            }
            catch (System.Exception e) { r.stopped = true; Debug.Log(e); return; }
            r.order = ++yields;
            r.resumeFrame = frame + 1;
            r.resumeAt = r.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        /// <summary>Calls the named method, public or private, if the script has it; an exception
        /// is logged, as the player does, and the frame goes on.</summary>
        internal static object Call(Component target, string method, params object[] args)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo info))
            {
                for (System.Type t = key.Item1; info == null && t != null; t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                methods[key] = info;
            }
            if (info == null) return null;
            try { return info.Invoke(target, info.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); return null; }
        }

        /// <summary>A message to every script on the object that has the method.</summary>
        internal static void Send(GameObject go, string method, object arg)
        {
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) Call(c, method, arg);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { None, Escape, R }

    /// <summary>The host sets the mouse and keys for each frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseButton;
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysLastFrame = new HashSet<KeyCode>();
        static bool mouseButtonLastFrame;

        public static bool GetMouseButtonDown(int button) { return mouseButton && !mouseButtonLastFrame; }
        public static bool GetMouseButton(int button) { return mouseButton; }
        public static bool GetMouseButtonUp(int button) { return !mouseButton && mouseButtonLastFrame; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysLastFrame.Contains(key); }

        internal static void EndFrame() { mouseButtonLastFrame = mouseButton; keysLastFrame.Clear(); keysLastFrame.UnionWith(keys); }
        internal static void Release() { mouseButton = mouseButtonLastFrame = false; keys.Clear(); keysLastFrame.Clear(); }
    }

    /// <summary>Kept in playerprefs.txt in the working folder, or the file UNITY_PLAYERPREFS names,
    /// one "key=value" a line.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string file;

        static Dictionary<string, int> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, int>();
            file = System.Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.txt";
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    int cut = line.LastIndexOf('=');
                    if (cut > 0 && int.TryParse(line.Substring(cut + 1), out int value)) values[line.Substring(0, cut)] = value;
                }
            return values;
        }

        public static int GetInt(string key) { return Values().TryGetValue(key, out int value) ? value : 0; }
        public static void SetInt(string key, int value) { Values()[key] = value; Save(); }
        public static void DeleteAll() { Values().Clear(); Save(); }

        static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in values) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(file, lines);
        }
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>Set by Quit; the host ends on it.</summary>
        public static bool quitRequested;
        public static void Quit() { quitRequested = true; }
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>Unity's log goes to standard error, apart from the screen.</summary>
    public static class Debug
    {
        public static void Log(object message) { System.Console.Error.WriteLine(message); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<int, System.Action> builders = new Dictionary<int, System.Action>();
        internal static int pending = -1;

        /// <summary>For the host: what builds the scene of that build index.</summary>
        public static void Register(int sceneBuildIndex, System.Action build) { builders[sceneBuildIndex] = build; }

        /// <summary>At the end of the frame every object of the scene goes and the scene is built again.</summary>
        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }
    }
}
