// Stand-in for the engine's player loop, Time and Input. Host holds the few members that the host's
// part (the example, tests) needs of its own: step frames, set keys, buttons and axes, make prefab
// templates, start over.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        internal static List<(Object target, string kind, Action<float> apply, float duration, float elapsed)> tweens =
            new List<(Object, string, Action<float>, float, float)>();
        internal static bool inFrame;
        internal static int frame;
        static float fixedAccumulator;
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Makes a template that is not in the scene: no callbacks, not found, not touched by physics.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) Input.held.Add(key); else Input.held.Remove(key);
        }

        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;

        /// <summary>Runs frames of dt seconds for the given time.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-6f; t += dt) Step(dt);
        }

        /// <summary>One frame: fixed steps with physics, Update, Invokes, coroutines, tweens, LateUpdate, destroys.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            inFrame = true;
            frame++;
            Input.BeginFrame();
            Awaken(behaviours.Where(b => !b.awoken).ToList());
            float scaled = dt * Time.timeScale;
            fixedAccumulator += scaled;
            float frameStart = Time.time;
            int fixedSteps = 0;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.time = frameStart + ++fixedSteps * Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                RunStarts();
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Time.time = frameStart + scaled;
            Time.deltaTime = scaled;
            RunStarts();
            Broadcast("Update");
            foreach (var agent in LiveObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<AI.NavMeshAgent>()).Where(a => a != null).ToList())
                agent.Move(scaled);
            foreach (var inv in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.target != null) inv.target.Send(inv.method);
            }
            foreach (var c in coroutines.ToList())
                if (!c.done && c.yieldedFrame < frame && Time.time >= c.resumeAt) Advance(c);
            coroutines.RemoveAll(c => c.done);
            for (int i = 0; i < tweens.Count; i++)
            {
                var tw = tweens[i];
                tw.elapsed += scaled;
                tweens[i] = tw;
                float t = tw.duration <= 0 ? 1 : Mathf.Clamp01(tw.elapsed / tw.duration);
                if (tw.target != null) tw.apply(1 - (1 - t) * (1 - t));
            }
            tweens.RemoveAll(tw => tw.elapsed >= tw.duration || tw.target == null);
            Broadcast("LateUpdate");
            foreach (var d in destroyQueue.Where(d => d.due <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
            inFrame = false;
        }

        /// <summary>Starts over: an empty scene at time 0 with no input, prefs, scene loads or cursor state.</summary>
        public static void Reset()
        {
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); tweens.Clear();
            Input.held.Clear(); Input.axes.Clear(); Input.EndFrame();
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1; fixedAccumulator = 0; frame = 0;
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Physics.contacts.Clear();
            PlayerPrefs.DeleteAll();
            SceneManagement.SceneManager.lastLoaded = null;
            Application.quitCalled = false;
            RenderSettings.skybox = null;
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
            Screen.fullScreen = true; QualitySettings.vSyncCount = 1; Time.fixedDeltaTime = 0.02f;
            Random.InitState(1);
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => g.Live).ToList();

        static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToList())
                if (b.started && Running(b)) b.Send(message);
        }

        static bool Running(MonoBehaviour b) => !b.destroyed && b.gameObject.Live && b.enabled && b.gameObject.activeInHierarchy;

        static void RunStarts()
        {
            foreach (var b in behaviours.ToList())
                if (b.awoken && !b.started && Running(b)) { b.started = true; b.Send("Start"); }
        }

        internal static void Awaken(IList<MonoBehaviour> list)
        {
            foreach (var b in list)
            {
                if (b.awoken || b.destroyed || !b.gameObject.Live || !b.gameObject.activeInHierarchy) continue;
                b.awoken = true;
                b.Send("Awake");
                if (b.enabled && b.gameObject.activeInHierarchy) b.Send("OnEnable");
            }
        }

        // The behaviours of an object and its children, with whether each is enabled and active.
        internal static Dictionary<MonoBehaviour, bool> Enabled(GameObject g) =>
            Subtree(g).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToDictionary(b => b, b => b.enabled && b.gameObject.activeInHierarchy);

        static IEnumerable<GameObject> Subtree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(c => Subtree(c.gameObject)));

        internal static void ActiveChanged(Dictionary<MonoBehaviour, bool> before, Dictionary<MonoBehaviour, bool> after)
        {
            var fresh = new List<MonoBehaviour>();
            foreach (var (b, now) in after)
            {
                if (b.destroyed || !b.gameObject.Live) continue;
                if (!b.gameObject.activeInHierarchy)
                    coroutines.Where(c => c.owner == b).ToList().ForEach(c => c.done = true);
                if (!b.awoken) { if (inFrame) fresh.Add(b); continue; }
                if (now && !before[b]) b.Send("OnEnable");
                if (!now && before[b]) b.Send("OnDisable");
            }
            Awaken(fresh);
        }

        internal static void Advance(Coroutine c)
        {
            if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { c.done = true; Debug.LogException(e); return; }
            c.yieldedFrame = frame;
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static MethodInfo FindMessage(Type type, string name, int args)
        {
            if (messages.TryGetValue((type, name, args), out var m)) return m;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m is null; t = t.BaseType)
                m = t.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return messages[(type, name, args)] = m;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var o in Subtree(g).ToList())
                    foreach (var b in o.components.OfType<MonoBehaviour>())
                        if (b.awoken && Running(b)) b.Send("OnDisable");
                g.transform.parentT?.children.Remove(g.transform);
                foreach (var o in Subtree(g).ToList())
                {
                    foreach (var c in o.components) Kill(c);
                    o.destroyed = true;
                    objects.Remove(o);
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.awoken && Running(b)) b.Send("OnDisable");
                c.gameObject.components.Remove(c);
                Kill(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b)
            {
                behaviours.Remove(b);
                coroutines.Where(x => x.owner == b).ToList().ForEach(x => x.done = true);
                invokes.RemoveAll(i => i.target == b);
            }
        }

        // A copy of the whole hierarchy; references into the copied hierarchy point at the copy.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var (from, to) in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                CopyFields(from, to, map);
            Awaken(Subtree(copy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList());
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g.SetActive(src.activeSelf);
            if (src.transform is RectTransform) g.Attach(new RectTransform());
            map[src] = g; map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            if (parent != null) { g.transform.parentT = parent; parent.children.Add(g.transform); }
            foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
                map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var ch in src.transform.children) CopyTree(ch.gameObject, g.transform, map);
            return g;
        }

        // Engine components copy all their state; scripts copy their serialized fields.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public fields marked NonSerialized are copied here too, unlike Unity's
                    // Instantiate, which skips them. An instance of a plain serializable class is
                    // shared by reference rather than duplicated as Unity does.
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() is null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out var mapped): return mapped;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l) list.Add(Remap(item, map));
                    return list;
                default: return value;
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>
    /// Only these keys exist, and their numbers differ from Unity's KeyCode values, so any key not
    /// listed can't be read.
    /// </summary>
    public enum KeyCode { None, A, D, E, F, R, S, T, W, Space, Escape, LeftShift, LeftControl, Keypad8, Mouse0, Mouse1 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<KeyCode> previous = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        internal static void BeginFrame()
        {
            down = new HashSet<KeyCode>(held.Except(previous));
            up = new HashSet<KeyCode>(previous.Except(held));
        }

        internal static void EndFrame() => previous = new HashSet<KeyCode>(held);

        /// <summary>
        /// A name that isn't one of these members, such as "left shift", gives None and reads
        /// false, while Unity throws an ArgumentException for an unknown key name.
        /// </summary>
        static KeyCode Key(string name) => Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKey(string name) => GetKey(Key(name));
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Only Mouse0 and Mouse1 exist, so button 2 or higher reads false, unlike Unity, which
        /// reports the middle and extra buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis that was never set reads 0 here, while Unity throws for an axis not defined in
        /// its input settings. The value comes back at once, with none of the smoothing Unity
        /// applies to keyboard axes.
        /// </summary>
        public static float GetAxis(string axis) => axes.TryGetValue(axis, out var v) ? v : 0f;
        /// <summary>
        /// So GetAxisRaw and GetAxis always agree here, unlike in Unity.
        /// </summary>
        public static float GetAxisRaw(string axis) => GetAxis(axis);
    }
}
