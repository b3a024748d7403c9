/*
 * Stand-in for the Unity player loop and its static services (Time, Input, Screen, Application,
 * Debug, Random). Host is the side the start and the tests drive: it keeps the scene's root
 * objects, runs a frame (queued calls, the event system, FixedUpdate, Update, coroutines, tweens,
 * OnGUI), sends OnApplicationPause and sets the pointer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<Action> s_Later = new List<Action>();

        /// <summary>Raised once a frame after Update and the coroutines (the tween engine runs here).</summary>
        public static event Action FrameUpdate;
        /// <summary>Raised by Reset, after the scene is gone.</summary>
        public static event Action SceneCleared;

        /// <summary>The one-shot sounds played since the start last took them: source, clip and volume.</summary>
        public static readonly List<(AudioSource source, AudioClip clip, float volume)> OneShots = new List<(AudioSource, AudioClip, float)>();
        internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => s_Roots.Remove(go);

        /// <summary>Runs an action at the start of the next frame, whatever the time scale.</summary>
        public static void Later(Action action) => s_Later.Add(action);

        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            List<Action> later = s_Later;
            s_Later = new List<Action>();
            foreach (Action a in later) Guard(a);
            Guard(EventSystems.EventSystem.current.Process);
            // FixedUpdate runs exactly once per frame, before Update, unless time is paused. Unity
            // runs it on a fixed timestep, so zero or several times in one frame.
            if (Time.timeScale > 0) Call("FixedUpdate", null);
            Call("Update", null);
            StepCoroutines();
            Raise(FrameUpdate);
            GUILayout.BeginFrame();
            Call("OnGUI", null);
            GUILayout.EndFrame();
        }

        public static void SendApplicationPause(bool paused) => Call("OnApplicationPause", paused);

        /// <summary>Sets where the pointer is and whether it is pressed, from the next frame on.</summary>
        public static void Pointer(Vector2 position, bool pressed)
        {
            Input.mousePosition = position;
            Input.s_Held = pressed;
        }
        public static void Tilt(Vector3 acceleration) => Input.acceleration = acceleration;

        /// <summary>Makes the IMGUI button or toggle with this label answer a tap in the next OnGUI.</summary>
        public static void TapGui(string label) => GUILayout.s_Tapped = label;
        public static IReadOnlyList<string> GuiLabels => GUILayout.s_LastLabels;

        /// <summary>Every object of the scene, parents before children, in drawing order.</summary>
        public static IEnumerable<GameObject> Walk(bool activeOnly)
        {
            foreach (GameObject root in s_Roots.ToArray())
                foreach (GameObject go in Walk(root, activeOnly)) yield return go;
        }
        static IEnumerable<GameObject> Walk(GameObject go, bool activeOnly)
        {
            if (activeOnly && !go.activeSelf) yield break;
            yield return go;
            foreach (Transform child in go.transform.m_Children.ToArray())
                foreach (GameObject c in Walk(child.gameObject, activeOnly)) yield return c;
        }

        /// <summary>Destroys the whole scene and starts time, input and the services anew.</summary>
        public static void Reset()
        {
            foreach (GameObject root in s_Roots.ToArray()) root.DestroyTree(true);
            s_Roots.Clear();
            s_Coroutines.Clear();
            s_Later.Clear();
            OneShots.Clear();
            Time.Reset();
            Input.Reset();
            EventSystems.EventSystem.current = new EventSystems.EventSystem();
            Raise(SceneCleared);
        }

        static void Call(string message, object arg)
        {
            var calls = new List<(MonoBehaviour, MethodInfo)>();
            foreach (GameObject go in Walk(true))
                foreach (Component c in go.m_Components)
                    if (c is MonoBehaviour mb && mb.enabled)
                    {
                        MethodInfo m = Messages.Find(c.GetType(), message, arg == null ? 0 : 1);
                        if (m != null) calls.Add((mb, m));
                    }
            foreach (var (mb, m) in calls)
                if (mb.isActiveAndEnabled)
                    Guard(() => Messages.Invoke(m, mb, arg == null ? null : new[] { arg }));
        }

        static void Raise(Action handlers)
        {
            if (handlers == null) return;
            foreach (Action a in handlers.GetInvocationList()) Guard(a);
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
            Advance(c);
            if (!c.m_Done) s_Coroutines.Add(c);
            return c;
        }

        // Runs the routine to its next yield and notes what it waits for.
        static void Advance(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.m_Routine.MoveNext());
            if (!more) { c.m_Done = true; return; }
            c.m_Current = c.m_Routine.Current;
            c.m_WaitFrame = Time.frameCount;
            if (c.m_Current is WaitForSeconds w) c.m_WaitUntil = Time.time + w.m_Seconds;
            if (c.m_Current is WaitForSecondsRealtime r) c.m_WaitUntilReal = Time.realtimeSinceStartup + r.m_Seconds;
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount <= c.m_WaitFrame) return false;
            switch (c.m_Current)
            {
                case WaitForSeconds _: return Time.time >= c.m_WaitUntil;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= c.m_WaitUntilReal;
                case AsyncOperation op: return op.isDone;
                // Anything else resumes on the next frame, including a yielded Coroutine, which
                // Unity would wait on until it finishes.
                default: return true;
            }
        }

        static void StepCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                // Unity stops a coroutine when its object is destroyed or deactivated.
                if (c.m_Stopped || c.m_Owner == null || !c.m_Owner.gameObject.activeInHierarchy)
                {
                    c.m_Stopped = true;
                    s_Coroutines.Remove(c);
                }
                else if (Ready(c))
                {
                    Advance(c);
                    if (c.m_Done) s_Coroutines.Remove(c);
                }
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            // Real time advances by the simulated frame length, not by wall-clock time as in
            // Unity.
            realtimeSinceStartup += dt;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            timeScale = 1;
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0;
            frameCount = 0;
        }
    }

    public static class Input
    {
        internal static bool s_Held, s_WasHeld, s_Down, s_Up;
        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; }
        /// <summary>
        /// Only button 0 exists here; any other button number gives false.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_WasHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;

        internal static void BeginFrame()
        {
            s_Down = s_Held && !s_WasHeld;
            s_Up = !s_Held && s_WasHeld;
            s_WasHeld = s_Held;
        }

        internal static void Reset()
        {
            s_Held = s_WasHeld = s_Down = s_Up = false;
            mousePosition = acceleration = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, settable fields here; in Unity they are read-only and report the actual
        /// screen size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    /// <summary>
    /// A subset of Unity's languages, and the numbers behind them do not match Unity's.
    /// </summary>
    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Japanese, Korean, Russian, Unknown }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        static string s_PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "save");

        public static string persistentDataPath
        {
            // Creates the folder on each read, and the path can be set, unlike Unity's read-only
            // property.
            get { Directory.CreateDirectory(s_PersistentDataPath); return s_PersistentDataPath; }
            set => s_PersistentDataPath = value;
        }
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static SystemLanguage systemLanguage { get; set; } = FromCulture(CultureInfo.CurrentUICulture);
        /// <summary>
        /// Checked once when the class starts and settable afterwards, while Unity reports the
        /// current state on each read and has a carrier-data value besides these two.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkInterface.GetIsNetworkAvailable()
            ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Only logs the value, as OpenURL below only logs the address; Unity changes player
        /// behaviour and opens the link.
        /// </summary>
        public static bool runInBackground { set => Debug.Log("Application.runInBackground = " + value); }

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);

        internal static void Log(string message, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null) return;
            foreach (LogCallback h in handlers.GetInvocationList())
            {
                try { h(message, stackTrace, type); }
                catch (Exception) { }
            }
        }

        static SystemLanguage FromCulture(CultureInfo culture)
        {
            switch (culture.TwoLetterISOLanguageName)
            {
                case "zh": return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                case "en": return SystemLanguage.English;
                case "ja": return SystemLanguage.Japanese;
                case "ko": return SystemLanguage.Korean;
                case "de": return SystemLanguage.German;
                case "ru": return SystemLanguage.Russian;
                case "fr": return SystemLanguage.French;
                default: return SystemLanguage.Unknown;
            }
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Nothing is printed unless a logMessageReceived handler is registered, and plain logs
        /// carry an empty stack trace, unlike Unity, which always writes to its log.
        /// </summary>
        public static void Log(object message) => Application.Log(message?.ToString(), "", LogType.Log);
        public static void LogError(object message) => Application.Log(message?.ToString(), Environment.StackTrace, LogType.Error);
        public static void LogException(Exception e) => Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
    }

    public static class Random
    {
        static System.Random s_Random = new System.Random();
        public static void InitState(int seed) => s_Random = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : s_Random.Next(min, max);
        public static float Range(float min, float max) => min + (float)s_Random.NextDouble() * (max - min);
    }
}
