// Stand-in for the Unity player loop: the frame loop the host (Player or a test) steps, lifecycle
// messages found by reflection, coroutines, Invoke, Destroy at the end of the frame, and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float frameDeltaTime = 1f / 30f;
        public static readonly List<string> Log = new List<string>();
        public static bool EchoLog;
        internal static bool makingAsset;
        /// <summary>While a scene's roots are being made, no Awake runs: all of them exist before the first, as in Unity.</summary>
        internal static bool loadingScene;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Task> pending = new List<Task>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static Action endOfFrame;

        /// <summary>Clears the whole engine state; the next run keeps its PlayerPrefs in the given folder.</summary>
        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject g in GameObject.roots.ToArray()) g.destroyed = true;
            GameObject.roots.Clear();
            coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); Log.Clear();
            lock (pending) pending.Clear();
            endOfFrame = null;
            Time.Reset();
            Input.Reset();
            MouseEvents.Reset();
            AndroidDevice.Reset();
            Microphone.Reset();
            Engine.InAppPurchases.InAppProducts.Reset();
            Application.Reset(persistentDataPath);
            PlayerPrefs.Load();
            Resources.ClearCache();
            SceneManager.Reset();
        }

        public static void TrackPending(Task task) { lock (pending) pending.Add(task); }

        /// <summary>Runs frames until Application.Quit or the frame count.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !Application.quitting; i++) Frame();
        }

        /// <summary>Steps frames until the condition holds; false when the bound is reached first.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                if (Application.quitting) return condition();
                Frame();
            }
            return condition();
        }

        static void Frame()
        {
            Task[] waiting;
            lock (pending) { waiting = pending.ToArray(); pending.Clear(); }
            if (waiting.Length > 0) Task.WaitAll(waiting.Select(t => t.ContinueWith(_ => { })).ToArray(), 10000);
            Time.Advance(frameDeltaTime);
            Input.BeginFrame();
            RunStarts();
            // FixedUpdate is sent exactly once per frame here, whatever fixedDeltaTime holds.
            // Unity sends it zero or more times per frame so that it keeps pace with
            // fixedDeltaTime.
            ForEachBehaviour("FixedUpdate");
            MouseEvents.Send();
            ForEachBehaviour("Update");
            RunInvokes();
            RunCoroutines(false);
            ForEachBehaviour("LateUpdate");
            ForEachBehaviour("OnGUI");
            RunCoroutines(true);
            RunDestroys();
            Action end = endOfFrame; endOfFrame = null; end?.Invoke();
            if (Application.quitting) Quit();
        }

        public static void Quit()
        {
            foreach (Behaviour b in LiveBehaviours()) Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Sends OnApplicationPause to every live behaviour, as the phone does when the app goes to the background.</summary>
        public static void Pause(bool paused) { foreach (Behaviour b in LiveBehaviours()) Call(b, "OnApplicationPause", paused); }

        /// <summary>Sends OnLevelWasLoaded with the scene's index to every live behaviour once a scene's roots are awake, before their Start.</summary>
        internal static void LevelLoaded(int index) { foreach (Behaviour b in LiveBehaviours()) Call(b, "OnLevelWasLoaded", index); }

        static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject g in GameObject.AllInScene())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components) if (c is Behaviour b && b.enabled && !b.destroyed) list.Add(b);
            return list;
        }

        static void RunStarts()
        {
            for (int round = 0; round < 10; round++)
            {
                var todo = LiveBehaviours().Where(b => !b.started).ToList();
                if (todo.Count == 0) return;
                foreach (Behaviour b in todo)
                    if (!b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Call(b, "Start"); }
            }
        }

        static void ForEachBehaviour(string message)
        {
            foreach (Behaviour b in LiveBehaviours())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, message);
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            lock (methods)
            {
                if (methods.TryGetValue(key, out MethodInfo found)) return found;
                for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                             .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                    if (found != null) break;
                }
                methods[key] = found;
                return found;
            }
        }

        internal static void Call(object c, string message, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m != null) Invoke(c, m, arg);
        }

        internal static object Invoke(object target, MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, m.Name);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.owner == (object)owner && which(c)) c.Finish();
        }

        internal static void StopCoroutinesOf(GameObject go)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.owner.owner == go) c.Finish();
        }

        static void RunCoroutines(bool endOfFrameOnly)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.Finish(); continue; }
                bool atEnd = co.waitingOn is WaitForEndOfFrame;
                if (atEnd != endOfFrameOnly || co.startFrame == Time.frameCount && !endOfFrameOnly && !atEnd) continue;
                if (Ready(co.waitingOn)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(object wait)
        {
            switch (wait)
            {
                case WaitForSeconds w: return Time.time >= w.until;
                case WaitForSecondsRealtime r: return Time.unscaledTime >= r.until;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation a: return a.isDone;
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        static void Advance(Coroutine co)
        {
            co.startFrame = Time.frameCount;
            while (!co.done && co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.Finish(); return; }
                if (co.done) return;   // it stopped itself (StopCoroutine/StopAllCoroutines inside its own step)
                if (!more) { co.stack.Pop(); if (co.stack.Count == 0) co.Finish(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) w.until = Time.time + w.seconds;
                if (y is WaitForSecondsRealtime r) r.until = Time.unscaledTime + r.seconds;
                co.waitingOn = y;
                return;
            }
        }

        // ---- Invoke ----
        class InvokeTimer { public MonoBehaviour target; public string method; public float at, repeat; }
        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeTimer { target = target, method = method, at = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvokes(MonoBehaviour target, string method) { invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour target, string method) { return invokes.Any(i => i.target == (object)target && (method == null || i.method == method)); }
        static void RunInvokes()
        {
            foreach (InvokeTimer t in invokes.ToArray())
            {
                if (t.target.destroyed) { invokes.Remove(t); continue; }
                if (Time.time < t.at || !t.target.gameObject.activeInHierarchy) continue;
                if (t.repeat > 0) t.at += t.repeat; else invokes.Remove(t);
                Call(t.target, t.method);
            }
        }

        // ---- Destroy ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (Object.IsNull(obj)) return;
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var d in toDestroy.ToArray())
                if (Time.time >= d.Value - 0.0001f) { toDestroy.Remove(d); DestroyNow(d.Key); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                // Disabled while its children are still in place, as in Unity.
                if (go.activeInHierarchy) go.Deactivate();
                foreach (Transform c in go.transform.children.ToArray()) DestroyNow(c.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, false);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                GameObject.roots.Remove(go);
            }
            else if (obj is Component comp) DestroyComponent(comp, true);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool alone)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (alone && b.enabled && b.awoken && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
                if (b.awoken) Call(b, "OnDestroy");
                if (b is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvokes(mb, null); }
            }
            c.destroyed = true;
            if (alone && !(c is Transform)) c.owner.components.Remove(c);
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// In this stub, a coroutine yielding WaitForFixedUpdate hits the default case of Ready and
    /// resumes at the next Update-phase coroutine pass. Unity resumes it right after FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds; internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float seconds; internal float until;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        public override bool keepWaiting { get { return Time.unscaledTime < until; } }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal bool done;
        internal int startFrame;
        internal void Finish() { done = true; stack.Clear(); }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        protected internal void SetDone(bool done, float progress)
        {
            this.progress = progress;
            if (done && !isDone) { isDone = true; completed?.Invoke(this); }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Here realtimeSinceStartup is only the sum of the fixed frame steps, so it grows by 1/30
        /// s per frame however long the frame really took. Unity reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333f;
        /// <summary>
        /// smoothDeltaTime returns deltaTime unchanged in this stub, with none of the smoothing
        /// over past frames that Unity applies.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static int frameCount { get; private set; }
        public static int renderedFrameCount { get { return frameCount; } }
        static float levelLoadTime;
        internal static void LevelLoaded() { levelLoadTime = time; }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = levelLoadTime = 0; timeScale = 1; frameCount = 0; }
        /// <summary>
        /// Time moves by the given dt (frameDeltaTime, 1/30 s, from Frame) with no clamp to
        /// maximumDeltaTime. Unity takes deltaTime from the real frame time and caps it at
        /// maximumDeltaTime.
        /// </summary>
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
    }
}
