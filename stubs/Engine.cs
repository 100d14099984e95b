// Stand-in for the Unity engine's player loop (plain stand-in): lifecycle messages, coroutines,
// Invoke, Instantiate, Destroy, time, logging and the rest of the engine's statics the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { internal bool done; }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The host's side of the engine: the frame loop and what the start program drives.
    internal static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner; public IEnumerator body; public string method; public Coroutine handle;
            public object waitingOn; public float until; public int frame;
        }
        internal class Invocation { public MonoBehaviour target; public string method; public float due; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly List<Action> beforeFrame = new List<Action>();
        internal static bool buildingAsset, quitRequested;
        internal static int frame;
        internal static Action<LogType, string> log = (t, m) => Console.WriteLine("[" + t + "] " + m);
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed); }

        internal static string PathOf(GameObject g)
        {
            string p = g.name;
            for (Transform t = g.transform.parentTransform; t != null; t = t.parentTransform) p = t.name + "/" + p;
            return p;
        }

        // Builds objects that belong to no scene (prefabs and other assets): none of their scripts run.
        internal static GameObject Asset(Func<GameObject> build)
        {
            bool was = buildingAsset;
            buildingAsset = true;
            try { return build(); } finally { buildingAsset = was; }
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                methods[key] = m;
            }
            return m;
        }

        // Calls the named message on one component if it has it.
        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void SendToObject(GameObject g, string message, params object[] args)
        {
            foreach (var c in g.components.OfType<MonoBehaviour>().ToList()) Send(c, message, args);
        }

        // The engine's broadcast of its own messages to every active script.
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var b in behaviours.ToList())
                if (!b.destroyed && b.gameObject.activeInHierarchy) Send(b, message, args);
        }

        internal static void Added(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null) return;
            behaviours.Add(b);
            if (c.gameObject.activeInHierarchy) Awake(b);
        }

        static void Awake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Send(b, "Awake");
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (now == was) return;
            foreach (var b in Subtree(g).Where(o => !now || o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
            {
                // Becoming active only sends Awake to scripts not yet awoken, and becoming
                // inactive only drops their coroutines; Unity also sends OnEnable and OnDisable on
                // these changes, which this stub does not.
                if (now) Awake(b);
                else b.routines.Clear();
            }
        }

        static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.transform.children.ToList())
                foreach (var o in Subtree(c.gameObject)) yield return o;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string method)
        {
            var r = new Routine { owner = owner, body = body, method = method, handle = new Coroutine() };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                r.handle.done = true;
                return r.handle;
            }
            owner.routines.Add(r);
            Advance(r);
            return r.handle;
        }

        static void Advance(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || r.handle.done) { r.handle.done = true; r.owner.routines.Remove(r); return; }
            object y = r.body.Current;
            r.frame = frame;
            r.waitingOn = y;
            if (y is WaitForSeconds) r.until = Time.time + ((WaitForSeconds)y).seconds;
            else if (y is IEnumerator) r.waitingOn = StartRoutine(r.owner, (IEnumerator)y, null);
        }

        static bool Ready(Routine r, bool endOfFrame)
        {
            object y = r.waitingOn;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || r.frame >= frame) return false;
            if (y is WaitForSeconds) return Time.time >= r.until;
            if (y is Coroutine) return ((Coroutine)y).done;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            return true;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var b in behaviours.ToList())
                foreach (var r in b.routines.ToList())
                    if (b.routines.Contains(r) && !b.destroyed && Ready(r, endOfFrame))
                        Advance(r);
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        // One frame of the player loop.
        internal static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var a in beforeFrame.ToList()) a();
            SceneManager.ProcessPending();
            foreach (var b in behaviours.ToList())
                if (b.awoken && !b.started && Live(b)) { b.started = true; Send(b, "Start"); }
            // The frame sends Start, Update, due Invoke calls, coroutine steps and OnGUI; unlike
            // Unity's player loop there is no FixedUpdate or LateUpdate pass.
            foreach (var b in behaviours.ToList())
                if (b.started && Live(b)) Send(b, "Update");
            foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (!i.target.destroyed) Send(i.target, i.method);
            }
            RunRoutines(false);
            GUI.BeginFrame();
            foreach (var b in behaviours.ToList())
                if (b.started && Live(b)) Send(b, "OnGUI");
            GUI.EndFrame();
            RunRoutines(true);
            FlushDestroyed();
        }

        /// <summary>
        /// Destroyed scripts are marked and dropped without any message; Unity sends OnDisable and
        /// OnDestroy to a script as it is destroyed.
        /// </summary>
        internal static void FlushDestroyed()
        {
            foreach (var o in destroyQueue.ToList())
            {
                var g = o as GameObject;
                if (g != null) DestroyObject(g);
                else if (o is Component)
                {
                    var c = (Component)o;
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    Forget(c);
                }
            }
            destroyQueue.Clear();
        }

        internal static void DestroyObject(GameObject g)
        {
            if (g.transform.parentTransform != null) g.transform.parentTransform.children.Remove(g.transform);
            foreach (var o in Subtree(g).ToList())
            {
                o.destroyed = true;
                objects.Remove(o);
                foreach (var c in o.components) { c.destroyed = true; Forget(c); }
            }
        }

        static void Forget(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null) return;
            b.routines.Clear();
            behaviours.Remove(b);
        }

        // Instantiate: copies the object tree with new components, copies their public and serialized
        // fields, points references inside the copy at the copy, then wakes the copy.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.activeFlag = false;
            copy.sceneData = parent == null ? (buildingAsset ? null : SceneManager.active) : null;
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
            copy.name = source.name + "(Clone)";
            copy.activeFlag = source.activeFlag;
            foreach (var o in Subtree(copy).ToList())
                foreach (var c in o.components.ToList()) Added(c);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            bool was = buildingAsset;
            buildingAsset = true;
            var g = new GameObject(source.name) { tag = source.tag };
            buildingAsset = was;
            g.activeFlag = source.activeFlag;
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            ((RectTransform)g.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                var cg = CopyTree(child.gameObject, map);
                cg.transform.parentTransform = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        f.SetValue(to, Remap(f.GetValue(from), map));
            }
            var behaviour = to as Behaviour;
            if (behaviour != null) behaviour.enabled = ((Behaviour)from).enabled;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (v is Object && map.TryGetValue((Object)v, out mapped)) return mapped;
            var d = v as Delegate;
            if (d != null && d.Target is Object && map.TryGetValue((Object)d.Target, out mapped))
                return Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
            if (v is Events.UnityEventBase) return ((Events.UnityEventBase)v).Copy(x => Remap(x, map));
            var list = v as IList;
            if (list != null && v.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in list) n.Add(Remap(x, map));
                return n;
            }
            if (list != null && v is Array)
            {
                var a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
                return a;
            }
            // Other values, including instances of plain classes and dictionaries, are shared by
            // reference between original and copy; Unity instead serializes a Serializable class
            // field by value, giving the copy its own instance, and leaves out types it cannot
            // serialize.
            return v;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Engine.log(LogType.Log, "" + message); }
        public static void LogWarning(object message) { Engine.log(LogType.Warning, "" + message); }
        public static void LogError(object message) { Engine.log(LogType.Error, "" + message); }
        public static void LogException(Exception e) { Engine.log(LogType.Exception, e.ToString()); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// These equal the scaled values because the stub has no time scale; in Unity the unscaled
        /// values ignore Time.timeScale and fixedUnscaledTime is the time of the last fixed step.
        /// </summary>
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float unscaledTime { get { return time; } }
        public static float fixedUnscaledTime { get { return time; } }
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    public static class Application
    {
        // The game's data folder: the setting EOS_DATA_PATH, else the data folder beside the program.
        public static string dataPath = Environment.GetEnvironmentVariable("EOS_DATA_PATH")
            ?? System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
        /// <summary>
        /// Fixed at false, as in a built player; Unity returns true when running inside the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Stored but not used for pacing: frame time here comes only from the deltaTime passed to
        /// Step, whereas Unity limits the frame rate by this value.
        /// </summary>
        public static int targetFrameRate;
        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
            Engine.quitRequested = true;
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            GameObject g;
            // Paths resolve only against prefabs registered in code, returning the registered
            // object itself; Unity loads assets from Resources folders.
            return Engine.prefabs.TryGetValue(path, out g) ? g : null;
        }
    }

    public static class Screen
    {
        public static bool fullScreen;
    }

    public static class Input
    {
        // Set by the console's mouse commands.
        public static Vector3 mousePosition { get; internal set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                return Engine.LiveObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
        // The stand-in has no projection: screen x and y are world x and y.
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }
}
