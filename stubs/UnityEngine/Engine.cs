// Stand-in for the Unity player itself (not Unity API): the host API that tests and the start program drive. Step runs one frame:
// pending scene loads, destroys queued so far, Start of new behaviours, Update, Invoke and delayed-Destroy timers,
// coroutines, LateUpdate, end-of-frame destroys. Lifecycle exceptions are logged (Debug.LogException,
// kept in Exceptions) and the frame goes on, as in Unity. While a scene builder runs, Awake/OnEnable wait until it returns,
// as in a Unity scene load (serialized fields are set before Awake).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static string s_PrefsFolder = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn", "PlayerPrefs");

        public static string PlayerPrefsFolder
        {
            get => s_PrefsFolder;
            set { s_PrefsFolder = value; PlayerPrefs.s_Data = null; }
        }
        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static List<string> Logs { get; } = new List<string>();
        public static List<Exception> Exceptions { get; } = new List<Exception>();
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> s_Loads = new List<AsyncOperation>();
        internal static SceneData s_ActiveScene = new SceneData("Untitled"), s_DontDestroyScene = new SceneData("DontDestroyOnLoad");
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        internal static bool s_MouseButton0;
        internal static Vector3 s_MousePosition;

        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>(), s_StartQueue = new List<Behaviour>(), s_Deferred = new List<Behaviour>();
        static readonly List<Timer> s_Timers = new List<Timer>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly HashSet<KeyCode> s_KeysNext = new HashSet<KeyCode>();
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static int s_Building;

        sealed class Timer
        {
            public MonoBehaviour Owner;
            public string Method;
            public Object Doomed;
            public double Time;
            public int Frame;
        }

        // ---- host API ----

        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            s_KeysDown.Clear();
            s_KeysDown.UnionWith(s_KeysNext);
            s_KeysNext.Clear();
            RunLoads();
            FlushDestroys();
            RunStarts();
            // Update and LateUpdate go to the live, started behaviours in the order they were
            // first awoken, a fixed order; Unity keeps no defined order between scripts unless a
            // script execution order is set.
            Pass(l => l.Update);
            RunTimers();
            RunCoroutines();
            Pass(l => l.LateUpdate);
            FlushDestroys();
            s_KeysDown.Clear();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        public static void Steps(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        public static void RunSeconds(float seconds, float deltaTime = 1f / 60f) => Steps((int)Math.Ceiling(seconds / deltaTime - 1e-4), deltaTime);

        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step(deltaTime);
            }
            return condition();
        }

        // A restart: every scene object (DontDestroyOnLoad ones too) is gone without callbacks; time, input, loads, the
        // Resources cache, sceneLoaded listeners, Social state and the logs are cleared; PlayerPrefs are read from the file again.
        // Registered scenes and resources (the build's content) and prefab assets stay.
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.FindAll(g => g.InScene))
            {
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            s_Objects.RemoveAll(g => g.m_Destroyed);
            foreach (Coroutine c in s_Coroutines) c.m_Done = true;
            s_Coroutines.Clear();
            s_Behaviours.Clear();
            s_StartQueue.Clear();
            s_Deferred.Clear();
            s_Timers.Clear();
            s_DestroyQueue.Clear();
            s_Loads.Clear();
            s_KeysNext.Clear();
            s_KeysDown.Clear();
            s_Building = 0;
            s_MouseButton0 = false;
            s_MousePosition = Vector3.zero;
            s_ActiveScene = new SceneData("Untitled");
            s_DontDestroyScene = new SceneData("DontDestroyOnLoad");
            Time.Reset();
            Screen.Reset();
            Application.targetFrameRate = -1;
            PlayerPrefs.s_Data = null;
            Resources.s_Cache.Clear();
            Social.Reset();
            SceneManager.ClearEvents();
            Logs.Clear();
            Exceptions.Clear();
            OpenedUrls.Clear();
        }

        public static void RegisterScene(string name, Action build) => s_Builders[name] = build;

        // Loads the scene now (the objects of the old scene that are not DontDestroyOnLoad are destroyed).
        public static void StartScene(string name) => LoadNow(name);

        public static void AddResource(string path, Object asset) => Resources.s_Assets[path] = asset;

        public static GameObject CreatePrefab(string name) => new GameObject(name, (SceneData)null);

        // GetKeyDown(key) is true during the next frame.
        public static void PressKey(KeyCode key) => s_KeysNext.Add(key);

        public static void SetMouse(bool button0, Vector3 position)
        {
            s_MouseButton0 = button0;
            s_MousePosition = position;
        }

        // ---- scenes ----

        static void RunLoads()
        {
            foreach (AsyncOperation op in s_Loads.ToArray())
            {
                if (!op.m_Now && ++op.m_Frames <= 3)
                {
                    op.progress = 0.3f * op.m_Frames;
                    continue;
                }
                s_Loads.Remove(op);
                LoadNow(op.m_Scene);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        static void LoadNow(string name)
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent is null && go.m_Scene != null && go.m_Scene != s_DontDestroyScene) DestroyNow(go);
            }
            s_ActiveScene = new SceneData(name);
            s_Building++;
            try
            {
                if (s_Builders.TryGetValue(name, out Action build)) build();
            }
            finally { s_Building--; }
            while (s_Deferred.Count > 0)
            {
                Behaviour[] list = s_Deferred.ToArray();
                s_Deferred.Clear();
                foreach (Behaviour b in list)
                {
                    b.m_Deferred = false;
                    Refresh(b);
                }
            }
            SceneManager.RaiseLoaded();
        }

        // ---- lifecycle ----

        // Brings a behaviour's state in line with its object: Awake once the object is active in a scene, OnEnable/OnDisable
        // as "active and enabled" changes, Start queued; coroutines stop when the object goes inactive.
        internal static void Refresh(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if (b.m_Destroyed || b.m_Dying || go is null) return;
            bool active = go.InScene && go.activeInHierarchy;
            if (s_Building > 0 && active)
            {
                if (!b.m_Deferred)
                {
                    b.m_Deferred = true;
                    s_Deferred.Add(b);
                }
                return;
            }
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                if (!b.m_Listed)
                {
                    b.m_Listed = true;
                    s_Behaviours.Add(b);
                }
                Call(b, b.Life.Awake);
                if (b.m_Destroyed || b.m_Dying) return;
                active = go.InScene && go.activeInHierarchy;
            }
            bool want = active && b.m_Enabled;
            if (want && !b.m_Live)
            {
                b.m_Live = true;
                if (!b.m_Started && !b.m_StartQueued)
                {
                    b.m_StartQueued = true;
                    s_StartQueue.Add(b);
                }
                Call(b, b.Life.OnEnable);
            }
            else if (!want && b.m_Live)
            {
                b.m_Live = false;
                Call(b, b.Life.OnDisable);
            }
            if (!active && b is MonoBehaviour mb) StopCoroutines(mb);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour b) Refresh(b);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) RefreshTree(child.gameObject);
        }

        static object Call(Behaviour b, Func<Behaviour, object> method)
        {
            if (method == null) return null;
            try { return method(b); }
            catch (Exception e)
            {
                Debug.LogException(e, b);
                return null;
            }
        }

        static void RunStarts()
        {
            Behaviour[] queue = s_StartQueue.ToArray();
            s_StartQueue.Clear();
            foreach (Behaviour b in queue)
            {
                b.m_StartQueued = false;
                if (!b.m_Live || b.m_Started || b.m_Destroyed) continue;
                b.m_Started = true;
                if (Call(b, b.Life.Start) is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
        }

        static void Pass(Func<Life, Func<Behaviour, object>> pick)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Live && b.m_Started && !b.m_Destroyed) Call(b, pick(b.Life));
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (t > 0f) s_Timers.Add(new Timer { Doomed = obj, Time = Time.s_Time + t, Frame = Time.frameCount });
            else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
        }

        static void FlushDestroys()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] list = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        // OnDisable (if enabled) and OnDestroy (if awoken) of every behaviour, then the object compares equal to null.
        internal static void DestroyNow(Object o)
        {
            if (o is null || o.m_Destroyed || o.m_Dying) return;
            if (o is GameObject go)
            {
                EndTree(go);
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'. Destroy the game object instead.");
            else if (o is Component c)
            {
                c.m_Dying = true;
                if (c is Behaviour b) EndLife(b);
                c.m_GameObject?.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else o.m_Destroyed = true;
        }

        static void EndTree(GameObject go)
        {
            go.m_Dying = true;
            foreach (Component c in go.m_Components.ToArray())
            {
                c.m_Dying = true;
                if (c is Behaviour b) EndLife(b);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) EndTree(child.gameObject);
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
        }

        static void EndLife(Behaviour b)
        {
            if (b.m_Live)
            {
                b.m_Live = false;
                Call(b, b.Life.OnDisable);
            }
            if (b.m_Awoken) Call(b, b.Life.OnDestroy);
            if (b is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                CancelTimers(mb);
            }
        }

        // ---- Invoke and delayed Destroy ----

        internal static void AddTimer(MonoBehaviour owner, string method, float time) =>
            s_Timers.Add(new Timer { Owner = owner, Method = method, Time = Time.s_Time + time, Frame = Time.frameCount });

        internal static void CancelTimers(MonoBehaviour owner) => s_Timers.RemoveAll(t => ReferenceEquals(t.Owner, owner));

        static void RunTimers()
        {
            foreach (Timer t in s_Timers.ToArray())
            {
                if (t.Frame >= Time.frameCount || Time.s_Time < t.Time - 1e-6 || !s_Timers.Remove(t)) continue;
                if (!(t.Doomed is null))
                {
                    QueueDestroy(t.Doomed, 0f);
                    continue;
                }
                if (t.Owner.m_Destroyed) continue;
                MethodInfo m = null;
                for (Type c = t.Owner.GetType(); m == null && c != null; c = c.BaseType)
                    m = c.GetMethod(t.Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + t.Owner.GetType().Name + "." + t.Method + " couldn't be called.");
                    continue;
                }
                try { m.Invoke(t.Owner, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException, t.Owner); }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            GameObject go = owner.m_GameObject;
            if (go is null || !go.InScene || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (ReferenceEquals(c.m_Owner, owner)) c.m_Done = true;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                GameObject go = c.m_Owner.m_GameObject;
                if (c.m_Owner.m_Destroyed || !go.InScene || !go.activeInHierarchy) c.m_Done = true;
                else if (Ready(c)) Advance(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount <= c.m_LastFrame) return false;
            switch (c.m_Wait)
            {
                case WaitForSeconds _: return Time.s_Time >= c.m_WakeTime - 1e-6;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                // Any yield not named above, null or any other instruction, resumes in the next
                // frame's coroutine pass after Update; Unity resumes WaitForEndOfFrame at the end
                // of the same frame instead.
                default: return true;
            }
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested at once, its parent going on when it ends.
        static void Advance(Coroutine c)
        {
            c.m_LastFrame = Time.frameCount;
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack[c.m_Stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    c.m_Done = true;
                    Debug.LogException(e, c.m_Owner);
                    return;
                }
                if (c.m_Done) return;
                if (!more)
                {
                    c.m_Stack.RemoveAt(c.m_Stack.Count - 1);
                    if (c.m_Stack.Count == 0) c.m_Done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.m_Stack.Add(nested);
                    continue;
                }
                c.m_Wait = y;
                if (y is WaitForSeconds w) c.m_WakeTime = Time.s_Time + w.m_Seconds;
                return;
            }
        }

        // The lifecycle methods of a behaviour type, found over its whole class hierarchy (any access), most derived first.
        internal sealed class Life
        {
            /// <summary>
            /// Only these seven message names are bound, and Step has no fixed-timestep pass, so
            /// FixedUpdate is never called here, unlike in Unity.
            /// </summary>
            public Func<Behaviour, object> Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
            static readonly Dictionary<Type, Life> s_Cache = new Dictionary<Type, Life>();

            public static Life For(Type t)
            {
                if (s_Cache.TryGetValue(t, out Life life)) return life;
                return s_Cache[t] = new Life
                {
                    Awake = Bind(t, "Awake"), OnEnable = Bind(t, "OnEnable"), Start = Bind(t, "Start"),
                    Update = Bind(t, "Update"), LateUpdate = Bind(t, "LateUpdate"),
                    OnDisable = Bind(t, "OnDisable"), OnDestroy = Bind(t, "OnDestroy"),
                };
            }

            static Func<Behaviour, object> Bind(Type t, string name)
            {
                for (Type c = t; c != null && c != typeof(Behaviour); c = c.BaseType)
                {
                    MethodInfo m = c.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (m != null)
                        return (Func<Behaviour, object>)typeof(Life).GetMethod(nameof(Wrap), BindingFlags.NonPublic | BindingFlags.Static)
                            .MakeGenericMethod(c).Invoke(null, new object[] { m });
                }
                return null;
            }

            static Func<Behaviour, object> Wrap<T>(MethodInfo m) where T : Behaviour
            {
                if (m.ReturnType == typeof(void))
                {
                    var call = (Action<T>)m.CreateDelegate(typeof(Action<T>));
                    return b => { call((T)b); return null; };
                }
                if (m.ReturnType.IsValueType) return b => m.Invoke(b, null);
                var f = (Func<T, object>)m.CreateDelegate(typeof(Func<T, object>));
                return b => f((T)b);
            }
        }
    }
}
