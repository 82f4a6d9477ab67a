// Stand-in for the Unity player itself: the object registry, activation and the Unity messages, the frame
// loop (Start, FixedUpdate, Update, coroutines, Invoke, deferred Destroy), simulated time, input state set by
// the host, scene loading through builders that the host registers, and the output lines.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Stubs
{
    public static class Engine
    {
        /// <summary>
        /// Time advances by this fixed step on each Step, whatever real time passes, so Run(1)
        /// makes 60 frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<UnityEngine.Object> toDestroy = new List<UnityEngine.Object>();
        static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static List<Action> later = new List<Action>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Stopwatch frameClock = Stopwatch.StartNew();
        static string pendingScene;
        static bool building, inFrame;
        static double fixedAccumulator;

        internal static double UnscaledNow, ScaledNow, FixedNow;
        internal static float DeltaTime, UnscaledDeltaTime;
        internal static bool InFixedUpdate;
        internal static int FrameCount;

        public static readonly List<string> Lines = new List<string>();
        public static bool Quit;

        // ---- output ----

        public static void Print(string line)
        {
            Lines.Add(line);
            Console.WriteLine(line);
        }

        internal static void Report(Exception e, string where)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            string frame = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? where;
            Print($"exception: {e.GetType().Name}: {e.Message} ({frame})");
        }

        // ---- scenes ----

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        internal static void LoadScene(string name)
        {
            // During a frame, the load waits until the end of that frame. Outside a frame, such as
            // while the host sets up, it runs at once, while Unity's LoadScene always finishes in
            // a later frame.
            if (inFrame) { pendingScene = name; return; }
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject root in Roots.Where(r => !r.dontDestroy).ToList()) DestroyNow(root);
            foreach (GameObject p in objects.Where(o => o.prefab).ToList()) DestroyNow(p);
            Print("scene: " + name);
            // While building is set, UpdateState and Refresh do nothing, so Awake and OnEnable of
            // the new objects come only once the whole scene exists.
            building = true;
            int first = objects.Count;
            try { build(); }
            finally { building = false; }
            foreach (GameObject go in objects.Skip(first).Where(o => o.transform.parent == null).ToList()) Refresh(go);
            SceneManager.RaiseLoaded();
        }

        public static void Prefab(GameObject go) => go.prefab = true;

        // ---- registry and activation ----

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Added(Component c)
        {
            Track(c);
            if (c is Behaviour b) UpdateState(b);
        }

        internal static void Track(Component c)
        {
            if (c is Behaviour b) behaviours.Add(b);
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(o => !o.destroyed && !o.IsPrefab).ToList();

        public static IEnumerable<GameObject> Roots => LiveObjects().Where(o => o.transform.parent == null).ToList();

        internal static void Refresh(GameObject go)
        {
            if (building || go.destroyed) return;
            foreach (Component c in go.components.ToList())
                if (c is Behaviour b) UpdateState(b);
            foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        // Awake at the first activation, then OnEnable/OnDisable as the behaviour goes live or not.
        internal static void UpdateState(Behaviour b)
        {
            if (building || b.destroyed) return;
            GameObject go = b.gameObject;
            if (go.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool active = go.activeInHierarchy;
            bool should = active && b.enabled && !b.destroyed;
            if (should && !b.live)
            {
                b.live = true;
                Send(b, "OnEnable");
            }
            else if (!should && b.live)
            {
                b.live = false;
                Send(b, "OnDisable");
            }
            if (!active && b is MonoBehaviour m) m.StopAllCoroutines();
        }

        internal static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = m;
        }

        internal static void Send(Behaviour b, string name)
        {
            MethodInfo m = Message(b.GetType(), name);
            if (m == null) return;
            try { m.Invoke(b, null); }
            catch (Exception e) { Report(e, b.GetType().Name + "." + name); }
        }

        internal static void Destroy(UnityEngine.Object obj)
        {
            if (obj == null) return;
            // Outside a frame the object goes at once, while Unity always delays Destroy until
            // after the current Update loop.
            if (inFrame) toDestroy.Add(obj);
            else DestroyNow(obj);
        }

        static void DestroyNow(UnityEngine.Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                go.transform.parentTransform?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    // Only OnDisable is sent here, and OnDestroy, which Unity calls on a destroyed
                    // MonoBehaviour, is never sent.
                    if (b.live) { b.live = false; Send(b, "OnDisable"); }
                    (b as MonoBehaviour)?.StopAllCoroutines();
                    behaviours.Remove(b);
                }
                c.destroyed = true;
                if (!(c is Transform)) c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) =>
            invokes.Add((owner, method, ScaledNow + time));

        public static void Later(Action action) => later.Add(action);

        // ---- input ----

        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), wasHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly bool[] mouseHeld = new bool[3], mouseWasHeld = new bool[3];
        internal static readonly bool[] mouseDown = new bool[3], mouseUp = new bool[3];
        static Vector3 lastMouse;
        internal static Vector2 MouseDelta;

        public static Vector3 MousePosition { get; set; } = new Vector3(960, 540, 0);

        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld) held.Add(key); else held.Remove(key);
        }

        public static void SetMouseButton(int button, bool isHeld) => mouseHeld[button] = isHeld;

        internal static bool MouseHeld(int button) => mouseHeld[button];

        static void ReadInput()
        {
            down.Clear();
            // Keys are sampled once a frame, so a key that the host presses and releases between
            // two Steps never shows as down.
            foreach (KeyCode k in held) if (!wasHeld.Contains(k)) down.Add(k);
            wasHeld.Clear();
            wasHeld.UnionWith(held);
            for (int i = 0; i < 3; i++)
            {
                mouseDown[i] = mouseHeld[i] && !mouseWasHeld[i];
                mouseUp[i] = !mouseHeld[i] && mouseWasHeld[i];
                mouseWasHeld[i] = mouseHeld[i];
            }
            MouseDelta = MousePosition - lastMouse;
            lastMouse = MousePosition;
        }

        // ---- the frame loop ----

        internal static double RealtimeInFrame => UnscaledNow + frameClock.Elapsed.TotalSeconds;

        public static void Step()
        {
            inFrame = true;
            frameClock.Restart();
            FrameCount++;
            UnscaledDeltaTime = FrameTime;
            UnscaledNow += FrameTime;
            DeltaTime = FrameTime * Time.timeScale;
            ScaledNow += DeltaTime;
            ReadInput();

            List<Action> now = later;
            later = new List<Action>();
            foreach (Action a in now)
            {
                try { a(); } catch (Exception e) { Report(e, "callback"); }
            }

            RunStarts();
            fixedAccumulator += DeltaTime;
            // The small tolerance keeps float rounding from losing a whole FixedUpdate. With a
            // fixed step of 0.02 s, for example, the first 1/60 s frame runs none and the second,
            // at 0.0333 s, runs one.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                FixedNow += Time.fixedDeltaTime;
                InFixedUpdate = true;
                foreach (Behaviour b in behaviours.ToList())
                    if (b.live && b.started) Send(b, "FixedUpdate");
                InFixedUpdate = false;
            }
            foreach (Behaviour b in behaviours.ToList())
                if (b.live && b.started) Send(b, "Update");

            foreach (MonoBehaviour m in behaviours.OfType<MonoBehaviour>().ToList())
                foreach (Coroutine c in m.coroutines.ToList())
                    if (!c.done && c.Ready) c.Step();

            foreach (var call in invokes.Where(i => i.at <= ScaledNow).ToList())
            {
                invokes.Remove(call);
                if (call.owner == null) continue;
                MethodInfo m = call.owner.GetType().GetMethod(call.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                try { m?.Invoke(call.owner, null); }
                catch (Exception e) { Report(e, call.method); }
            }

            foreach (UnityEngine.Object o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
            inFrame = false;
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadScene(s);
            }
        }

        static void RunStarts()
        {
            // Start runs in up to ten rounds, so behaviours enabled by another's Start also start
            // in this frame, before any Update.
            for (int round = 0; round < 10; round++)
            {
                List<Behaviour> pending = behaviours.Where(b => b.live && !b.started).ToList();
                if (pending.Count == 0) return;
                foreach (Behaviour b in pending)
                {
                    if (!b.live || b.started) continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !Quit; i++) Step();
        }

        internal static void ApplicationQuit()
        {
            foreach (Behaviour b in behaviours.ToList()) if (b.live) Send(b, "OnApplicationQuit");
            Quit = true;
        }

        // Drops every object and resets time, input and the scenes (tests).
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            toDestroy.Clear();
            invokes.Clear();
            later.Clear();
            scenes.Clear();
            Lines.Clear();
            pendingScene = null;
            inFrame = building = Quit = false;
            UnscaledNow = ScaledNow = FixedNow = fixedAccumulator = 0;
            FrameCount = 0;
            Time.timeScale = 1;
            held.Clear();
            Array.Clear(mouseHeld);
            ReadInput();
        }
    }
}
