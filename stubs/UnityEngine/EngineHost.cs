// Stand-in for the game engine (not the engine itself): the frame loop, life cycle, scenes, prefabs,
// Instantiate, Destroy, SendMessage, and the small host API the example and tests drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        // ---- host API ----

        public static string PrefsFile { get => PlayerPrefs.path; set => PlayerPrefs.Load(value); }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.m_transform.m_parent is null) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); holds.Clear(); prefabDepth = 0;
            scenes.Clear(); prefabs.Clear(); prefabCache.Clear();
            invokes.Clear(); coroutines.Clear(); destroys.Clear(); pendingLevel = null; fixedAccum = 0;
            Input.Clear();
            Logs.Clear();
            Time.Reset();
            FrameTime = 0.02f;
            SceneName = null;
            ImageEffectsSupported = true;
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabs[path] = build;
            prefabCache.Remove(path);
        }

        public static GameObject MakePrefab(Func<GameObject> build)
        {
            GameObject root = null;
            prefabDepth++;
            try { Hold(() => root = build()); }
            finally { prefabDepth--; }
            if (!(root is null)) MarkAsset(root);
            return root;
        }

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return;
            }
            pendingLevel = null;
            foreach (GameObject g in objects.ToArray())
                if (!g.asset && !g.destroyed && g.m_transform.m_parent is null) DestroyNow(g);
            invokes.RemoveAll(i => i.mb.destroyed);
            coroutines.RemoveAll(c => c.owner.destroyed);
            destroys.RemoveAll(d => d.obj.destroyed);
            SceneName = name;
            Hold(build);
        }

        public static string SceneName { get; private set; }
        public static float FrameTime { get; set; } = 0.02f;

        public static void Frame()
        {
            Input.NextFrame();
            Time.unscaledDeltaTime = FrameTime;
            // Each frame here advances by exactly FrameTime scaled by timeScale, where Unity uses
            // the measured frame time capped by its maximum delta time.
            Time.m_deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.m_deltaTime;
            Time.frameCount++;

            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.running && !b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }

            fixedAccum += Time.m_deltaTime;
            // Nothing limits the number of fixed steps in one frame here, while Unity stops once
            // its maximum delta time is used up; with FrameTime 0.1 and fixedDeltaTime 0.02 this
            // runs five FixedUpdate passes every frame.
            while (Time.timeScale > 0 && fixedAccum >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccum -= Time.fixedDeltaTime;
                // Time.time keeps the frame's value through these steps, whereas Unity returns the
                // fixed-step time inside FixedUpdate.
                Time.inFixed = true;
                try
                {
                    Pass("FixedUpdate");
                    PhysicsWorld.Step(Time.fixedDeltaTime);
                }
                finally { Time.inFixed = false; }
            }

            RunInvokes();
            Pass("Update");
            RunCoroutines();
            Pass("LateUpdate");
            RenderCameras();

            float now = Time.time + 1e-5f;
            var due = destroys.Where(d => d.time <= now).ToList();
            destroys.RemoveAll(d => d.time <= now);
            foreach (var d in due) DestroyNow(d.obj);
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / FrameTime);
            if (n < 1 && seconds > 0) n = 1;
            for (int i = 0; i < n; i++) Frame();
        }

        public static void SetKey(KeyCode key, bool held) => Input.SetKey(key, held);
        public static void SetPress(bool held, Vector2 screenPos) => Input.SetPress(held, screenPos);

        public static bool ImageEffectsSupported { get; set; } = true;

        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.asset && !g.destroyed).ToList();

        public static List<string> Logs { get; } = new List<string>();
        public static TextWriter LogWriter { get; set; } = Console.Out;

        // ---- internals ----

        internal static readonly List<GameObject> objects = new List<GameObject>();        // creation order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // creation order
        internal static string pendingLevel;

        static readonly List<List<GameObject>> holds = new List<List<GameObject>>();
        static int prefabDepth;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static float fixedAccum;

        class PendingInvoke { public MonoBehaviour mb; public string name; public float time; }
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

        internal static void Write(string line)
        {
            Logs.Add(line);
            LogWriter?.WriteLine(line);
        }

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            if (prefabDepth > 0) g.asset = true;
            if (holds.Count > 0) { g.held = true; holds[holds.Count - 1].Add(g); }
        }

        // Runs build with every object it creates held back from the life cycle; then releases them
        // (Awake/OnEnable in creation order) unless an outer build is still running.
        static void Hold(Action build)
        {
            var list = new List<GameObject>();
            holds.Add(list);
            try { build(); }
            finally
            {
                holds.RemoveAt(holds.Count - 1);
                if (holds.Count > 0) holds[holds.Count - 1].AddRange(list);
                else
                {
                    foreach (GameObject g in list) if (!g.asset) g.held = false;
                    foreach (GameObject g in list)
                        if (!g.asset && !g.destroyed)
                            foreach (Component c in g.components.ToArray()) c.Refresh();
                }
            }
        }

        static void MarkAsset(GameObject g)
        {
            g.asset = g.held = true;
            foreach (Transform c in g.m_transform.m_children) MarkAsset(c.m_go);
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (prefabCache.TryGetValue(path, out GameObject g) && !g.destroyed) return g;
            if (!prefabs.TryGetValue(path, out Func<GameObject> build)) return null;
            g = MakePrefab(build);
            prefabCache[path] = g;
            return g;
        }

        // ---- life cycle ----

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        // The most derived declaration with that name and parameter count, any visibility.
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methodCache.TryGetValue((type, name, argc), out MethodInfo m)) return m;
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(flags))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == argc) { m = mi; break; }
            methodCache[(type, name, argc)] = m;
            return m;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m != null) Invoke(mb, m, null);
        }

        // Script exceptions are logged and the frame goes on.
        static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                if (m.Invoke(mb, args) is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Pass(string name)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.running && b.started && !b.destroyed) Call(b, name);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string name, float delay) =>
            invokes.Add(new PendingInvoke { mb = mb, name = name, time = Time.time + delay });

        static void RunInvokes()
        {
            float now = Time.time + 1e-5f;
            var due = invokes.Where(i => i.time <= now).OrderBy(i => i.time).ToList();
            invokes.RemoveAll(i => i.time <= now);
            foreach (PendingInvoke i in due)
            {
                if (i.mb.destroyed) continue;
                MethodInfo m = FindMethod(i.mb.GetType(), i.name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
                else Invoke(i.mb, m, null);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!mb.m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine, frame = Time.frameCount };
            if (Step(c)) coroutines.Add(c);
            return c;
        }

        static bool Step(Coroutine c)
        {
            try { if (c.routine.MoveNext()) return true; }
            catch (Exception e) { Debug.LogException(e); }
            c.done = true;
            return false;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, mb)) c.done = true;
            coroutines.RemoveAll(c => c.done);
        }

        // Each `yield return` (whatever it yields) resumes on the next frame, after Update.
        static void RunCoroutines()
        {
            // Unity instead waits out WaitForSeconds, WaitForFixedUpdate and end-of-frame yields,
            // and waits for a yielded coroutine to finish.
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && (c.owner.destroyed || !c.owner.m_go.activeInHierarchy)) c.done = true;
                if (c.done || c.frame >= Time.frameCount) continue;
                c.frame = Time.frameCount;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- SendMessage ----

        internal static void SendMessage(GameObject go, string name, object value)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m0 = FindMethod(mb.GetType(), name, 0), m1 = FindMethod(mb.GetType(), name, 1);
                MethodInfo m = value != null ? (m1 ?? m0) : (m0 ?? m1);
                if (m == null) continue;
                received = true;
                object[] args = null;
                if (m == m1)
                {
                    try { args = new[] { ConvertArg(value, m.GetParameters()[0].ParameterType) }; }
                    catch (Exception e) { Debug.LogException(e); continue; }
                }
                Invoke(mb, m, args);
            }
            if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static object ConvertArg(object v, Type t)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v)) return v;
            if (t.IsEnum) return v is string s ? Enum.Parse(t, s, true) : Enum.ToObject(t, v);
            return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        // ---- rendering: each enabled camera's OnRenderImage chain ----

        static void RenderCameras()
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.held || g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component cam in g.components.ToArray())
                {
                    if (!(cam is Camera camera) || !camera.enabled) continue;
                    var src = new RenderTexture(Screen.width, Screen.height, 24);
                    foreach (Component c in g.components.ToArray())
                    {
                        if (!(c is MonoBehaviour mb) || !mb.running || !mb.started || mb.destroyed) continue;
                        MethodInfo m = FindMethod(mb.GetType(), "OnRenderImage", 2);
                        if (m == null || m.GetParameters().Any(p => p.ParameterType != typeof(RenderTexture))) continue;
                        var dst = new RenderTexture(Screen.width, Screen.height, 24);
                        Invoke(mb, m, new object[] { src, dst });
                        src = dst;
                    }
                }
            }
        }

        // ---- Destroy ----

        internal static void AddDestroy(Object obj, float delay)
        {
            if (!(obj is null)) destroys.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Subtree(go, all);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.running) { mb.running = false; Call(mb, "OnDisable"); }
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                go.m_transform.AttachRaw(null);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour mb) behaviours.Remove(mb);
                    }
                }
            }
            else if (obj is Component comp)
            {
                // Destroying a Transform does nothing here and logs nothing; Unity refuses it too
                // but logs an error.
                if (comp is Transform) return;
                if (comp is MonoBehaviour mb)
                {
                    if (mb.running) { mb.running = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                comp.destroyed = true;
                comp.m_go.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void Subtree(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (Transform c in g.m_transform.m_children) Subtree(c.m_go, all);
        }

        // ---- Instantiate: a deep copy of the hierarchy ----

        internal static Object Instantiate(Object original)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneTree(go, null);
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                CloneTree(c.m_go, map);
                return map[c];
            }
            Object copy = original.ShallowCopy();
            copy.destroyed = false;
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            map = map ?? new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var from = new List<Component>();
            GameObject root = null;
            Hold(() =>
            {
                root = Shell(src, null, map, from);
                root.name = src.name + "(Clone)";
                root.m_transform.m_pos = src.m_transform.position;
                root.m_transform.m_rot = src.m_transform.rotation;
                foreach (Component c in from) CopyFields(c, (Component)map[c], map);
            });
            return root;
        }

        static GameObject Shell(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> from)
        {
            var g = new GameObject(src.name, src.m_transform is RectTransform);
            g.layer = src.layer; g.m_active = src.m_active; g.hideFlags = src.hideFlags;
            map[src] = g;
            map[src.m_transform] = g.m_transform;
            Transform t = g.m_transform, st = src.m_transform;
            t.m_pos = st.m_pos; t.m_rot = st.m_rot; t.m_scale = st.m_scale;
            if (!(parent is null)) t.AttachRaw(parent);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType(), true) : (Component)c.ShallowCopy();
                n.m_go = g;
                n.destroyed = false;
                g.components.Add(n);
                if (n is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = n;
                from.Add(c);
            }
            foreach (Transform ch in st.m_children) Shell(ch.m_go, t, map, from);
            return g;
        }

        // Scripts: serialized fields (public without [NonSerialized], others with [SerializeField]) up to
        // MonoBehaviour. Engine components: every field up to Component.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool script = src is MonoBehaviour;
            Type stop = script ? typeof(MonoBehaviour) : typeof(Component);
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = src.GetType(); t != stop; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (script && (f.IsInitOnly || (f.IsPublic ? f.IsDefined(typeof(NonSerializedAttribute), false) : !f.IsDefined(typeof(SerializeField), true)))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            if (script) ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
            else dst.ResetCopy();
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            // The entries are copied into a new dictionary of the same type; Unity does not
            // serialize dictionaries, so a clone there keeps the field's initial value.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return Activator.CreateInstance(t, v);
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            // Any other reference is shared by original and copy here, whereas Unity gives a field
            // of a type it cannot serialize its initial value in the clone.
            return v;
        }
    }

    public static class Time
    {
        internal static float m_deltaTime;
        internal static bool inFixed;
        static float m_timeScale = 1f;

        public static float time { get; internal set; }
        public static float deltaTime => inFixed ? fixedDeltaTime : m_deltaTime;   // fixedDeltaTime during FixedUpdate
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => m_timeScale; set => m_timeScale = Math.Max(0f, value); }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            time = m_deltaTime = unscaledDeltaTime = 0;
            fixedDeltaTime = 0.02f;
            m_timeScale = 1f;
            frameCount = 0;
            inFixed = false;
        }
    }

    public static class Application
    {
        // Takes effect at the end of the frame.
        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name) { EngineHost.pendingLevel = name; }
    }

    public static class Resources
    {
        // The prefab registered under path (built on first load), or null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only prefabs registered with RegisterPrefab are found here, each built once and then
            // reused; Unity loads any asset type kept under a Resources folder.
            GameObject g = EngineHost.LoadPrefab(path);
            if (g is null || systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(g)) return g;
            return typeof(Component).IsAssignableFrom(systemTypeInstance) ? g.GetComponent(systemTypeInstance) : null;
        }
    }
}
