// Plain stand-in of Unity's API for running the game without the engine: the frame loop and lifecycle that the host and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Does the engine's part: scenes, frames (1/30 s), lifecycle calls, Invoke, destroys, logging.</summary>
    public static class Engine
    {
        /// <summary>
        /// A constant step of 1/30 s; in Unity the length of a frame follows the real elapsed time
        /// and is not fixed.
        /// </summary>
        public const float FrameStep = 1f / 30f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Behaviour> deferred = new List<Behaviour>();
        static readonly List<Behaviour> startQueue = new List<Behaviour>();
        static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> lifecycle = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> messages = new Dictionary<(Type, string, Type), MethodInfo>();
        static long nextSerial;
        static int building;
        static int? pendingScene;
        static AsyncOperation pendingOperation;
        internal static bool inFrame, pastEndOfFrame;

        /// <summary>Every Debug.Log/LogError line (also printed to stdout unless Quiet).</summary>
        public static event Action<string> Logged;
        public static bool Quiet;
        /// <summary>Exceptions thrown by scripts that the loop logged (lifecycle calls, coroutines, Invoke, SendMessage, UnityEvent listeners).</summary>
        public static List<string> Errors { get; } = new List<string>();
        public static bool QuitRequested { get; internal set; }
        /// <summary>Live GameObjects of the scene (prefabs excluded), in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects => LiveObjects().Where(go => !go.transform.root.gameObject.isPrefab);

        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>Destroys the roots not marked DontDestroyOnLoad, runs the builder with Awake deferred,
        /// then Awake/OnEnable in creation order. Starts run on the next Frame.</summary>
        public static void LoadScene(int buildIndex)
        {
            if (!scenes.TryGetValue(buildIndex, out Action build))
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT == null && !go.dontDestroyOnLoad && !go.isPrefab) DestroyNow(go);
            building++;
            try { build(); }
            catch (Exception e) { LogException(e, "building scene " + buildIndex); }
            finally { building--; }
            if (building > 0) return;
            FlushDeferred();
            RunDestroys();   // objects destroyed in Awake (e.g. duplicate singletons) go before any Start
        }

        /// <summary>Marks a root GameObject (built by the host) as a prefab asset: it and its children are
        /// never active in the scene (no Awake/Update, not found by Find/FindObjectsOfType), it survives
        /// scene loads, and Instantiate makes scene copies of it.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            root.isPrefab = true;
            Refresh(root);
            return root;
        }

        /// <summary>One frame: queued input, time, Starts, Update, Invoke, coroutines, LateUpdate,
        /// end-of-frame coroutines, a pending scene load, destroys.</summary>
        public static void Frame()
        {
            if (inFrame) throw new InvalidOperationException("Engine.Frame is not re-entrant");
            inFrame = true; pastEndOfFrame = false;
            try
            {
                WWW.WaitForPending();
                Input.BeginFrame();
                Time.Advance();
                RunStarts();
                RunUpdates("Update");
                RunInvokes();
                Coroutines.Resume(false);
                RunUpdates("LateUpdate");
                pastEndOfFrame = true;
                Coroutines.Resume(true);
                if (pendingScene.HasValue)
                {
                    int index = pendingScene.Value; AsyncOperation op = pendingOperation;
                    pendingScene = null; pendingOperation = null;
                    LoadScene(index);
                    op.isDone = true;
                }
                RunDestroys();
                Input.EndFrame();
                PlayerPrefs.Flush();
                objects.RemoveAll(o => o.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                Coroutines.Prune();
            }
            finally { inFrame = false; pastEndOfFrame = false; }
        }

        /// <summary>For tests: destroys every object (OnDisable/OnDestroy), clears all queues, time, input,
        /// in-memory PlayerPrefs, QuitRequested and Errors. Scene registrations are kept.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); deferred.Clear(); startQueue.Clear();
            destroyQueue.Clear(); invokes.Clear(); Coroutines.Clear(); WWW.ClearPending();
            building = 0; pendingScene = null; pendingOperation = null;
            Time.Reset(); Input.Reset(); PlayerPrefs.Drop();
            QuitRequested = false;
            Errors.Clear();
        }

        /// <summary>Calls OnApplicationPause(paused) on every MonoBehaviour of an active object.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.go.activeInHierarchy) CallLifecycle(mb, "OnApplicationPause", paused);
        }

        // ---------------- internals ----------------

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(o => !o.destroyed).ToArray();

        internal static void Register(GameObject go) { go.serial = ++nextSerial; objects.Add(go); }
        internal static void Register(Component c)
        {
            c.serial = ++nextSerial;
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Behaviour b) b.deferred = true;
        }

        /// <summary>A component was added: its Awake/OnEnable run now, or after the scene builder finishes.</summary>
        internal static void Created(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (building > 0) { deferred.Add(b); return; }
            b.deferred = false;
            RefreshComponent(b);
        }

        /// <summary>An Instantiate copy is complete.</summary>
        internal static void Created(GameObject root, List<Component> added)
        {
            foreach (Component c in added)
                if (c is Behaviour b) { if (building > 0) deferred.Add(b); else b.deferred = false; }
            if (building == 0) Refresh(root);
        }

        static void FlushDeferred()
        {
            while (deferred.Count > 0)
            {
                Behaviour[] list = deferred.ToArray();
                deferred.Clear();
                foreach (Behaviour b in list) { b.deferred = false; RefreshComponent(b); }
            }
        }

        /// <summary>Brings the lifecycle of an object's hierarchy in line with activeInHierarchy.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go == null) return;
            foreach (Component c in go.components.ToArray()) RefreshComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.go);
        }

        internal static void RefreshComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || mb.deferred) return;
            if (mb.go.activeInHierarchy && !mb.awoken)
            {
                mb.awoken = true;
                CallLifecycle(mb, "Awake");
                if (mb.destroyed) return;
            }
            bool active = mb.go.activeInHierarchy;
            bool shouldRun = active && mb.enabled && mb.awoken;
            if (shouldRun && !mb.onEnabled)
            {
                mb.onEnabled = true;
                if (!mb.started && !startQueue.Contains(mb)) startQueue.Add(mb);
                CallLifecycle(mb, "OnEnable");
            }
            else if (!shouldRun && mb.onEnabled)
            {
                mb.onEnabled = false;
                CallLifecycle(mb, "OnDisable");
            }
            if (!mb.go.activeInHierarchy) Coroutines.Stop(mb, co => true);
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                Behaviour[] list = startQueue.OrderBy(b => b.serial).ToArray();
                startQueue.Clear();
                foreach (Behaviour b in list)
                {
                    if (b.destroyed || b.started || !b.onEnabled) continue;
                    b.started = true;
                    CallLifecycle((MonoBehaviour)b, "Start");
                }
            }
        }

        static void RunUpdates(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.onEnabled && FindLifecycle(mb.GetType(), method, 0) != null)
                    CallLifecycle(mb, method);
        }

        internal static void QueueDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.timeD + delay));

        static void RunDestroys()
        {
            var due = destroyQueue.Where(d => d.due <= Time.timeD + 1e-6).ToList();
            destroyQueue.RemoveAll(d => d.due <= Time.timeD + 1e-6);
            foreach (var d in due) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                DisableTree(go);
                DestroyTree(go);
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                c.go.components.Remove(c);
                DestroyComponent(c, true);
            }
            else obj.destroyed = true;
        }

        static void DisableTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.onEnabled && !mb.destroyed) { mb.onEnabled = false; CallLifecycle(mb, "OnDisable"); }
            foreach (Transform child in go.transform.children.ToArray()) DisableTree(child.go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) DestroyComponent(c, false);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.go);
            go.destroyed = true;
        }

        static void DestroyComponent(Component c, bool disable)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (disable && mb.onEnabled) { mb.onEnabled = false; CallLifecycle(mb, "OnDisable"); }
                Coroutines.Stop(mb, co => true);
                CancelInvoke(mb, null);
                if (mb.awoken) CallLifecycle(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static void LoadSceneAsync(int index, AsyncOperation op)
        {
            pendingScene = index;
            pendingOperation = op;
        }

        // ---- Invoke ----
        sealed class InvokeEntry { public MonoBehaviour mb; public string name; public double due; public float rate; public int frame; public bool cancelled; }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
            => invokes.Add(new InvokeEntry { mb = mb, name = name, due = Time.timeD + time, rate = rate, frame = Time.frameCount });

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (InvokeEntry e in invokes) if (e.mb == (object)mb && (name == null || e.name == name)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled || e.mb.destroyed) { e.cancelled = true; continue; }
                if (Time.frameCount <= e.frame || Time.timeD + 1e-6 < e.due) continue;
                if (e.rate > 0) e.due += e.rate; else e.cancelled = true;
                MethodInfo m = FindLifecycle(e.mb.GetType(), e.name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.name + " couldn't be called.");
                else Call(e.mb, m, Array.Empty<object>(), e.name);
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // ---- reflection calls ----
        static MethodInfo FindLifecycle(Type type, string name, int parameters)
        {
            if (lifecycle.TryGetValue((type, name, parameters), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return lifecycle[(type, name, parameters)] = found;
        }

        static void CallLifecycle(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindLifecycle(mb.GetType(), name, args.Length);
            if (m == null) return;
            if (Call(mb, m, args, name) is IEnumerator routine && !mb.destroyed) Coroutines.Start(mb, routine, null);
        }

        /// <summary>A method for SendMessage/StartCoroutine(string)/persistent listeners: with one parameter when a value is given (or only that exists), else none.</summary>
        internal static MethodInfo FindMessageMethod(Type type, string name, object value)
        {
            var key = (type, name, value?.GetType());
            if (messages.TryGetValue(key, out MethodInfo cached)) return cached;
            var candidates = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                candidates.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                                     .Where(m => m.Name == name && m.GetParameters().Length <= 1));
            MethodInfo one = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null || Accepts(m.GetParameters()[0].ParameterType, value)));
            MethodInfo none = candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
            return messages[key] = value != null ? one ?? none : none ?? one;
        }

        static bool Accepts(Type p, object value)
            => p.IsInstanceOfType(value) || (value is string && (p.IsPrimitive || p.IsEnum)) || (value is IConvertible && p.IsPrimitive);

        internal static object[] Arguments(MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0) return Array.Empty<object>();
            Type p = ps[0].ParameterType;
            if (value == null) return new[] { p.IsValueType ? Activator.CreateInstance(p) : null };
            if (p.IsInstanceOfType(value)) return new[] { value };
            if (p.IsEnum) return new[] { Enum.Parse(p, value.ToString(), true) };
            return new[] { Convert.ChangeType(value, p, System.Globalization.CultureInfo.InvariantCulture) };
        }

        /// <summary>Invokes a script method; an exception is logged (and kept in Errors) and ends only this call.</summary>
        internal static object Call(object target, MethodInfo m, object[] args, string what)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e, target.GetType().Name + "." + what); }
            catch (Exception e) { LogException(e, target.GetType().Name + "." + what); }
            return null;
        }

        internal static void LogException(Exception e, string where)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Errors.Add(where + ": " + e);
            Log("[Exception] " + where + ": " + e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void Log(string line)
        {
            Logged?.Invoke(line);
            if (!Quiet) Console.WriteLine(line);
        }
    }
}
