// Stand-in for the Unity engine, written for this project: Engine, the host-side API. It is not a
// Unity member; the start program plays Unity's role through it:
//
//   Engine.ResourcesRoot = ".../DigitalOpus/Resources";   // text assets for Resources.Load
//   Engine.DataFolder = "...";            // persistentDataPath and PlayerPrefs (default ~/.wargame)
//   Engine.RegisterScene("Portal", () => { ...new GameObject(...), AddComponent, set fields... });
//   Engine.RegisterPrefab("Prefabs/PhotonClient", () => { var go = new GameObject(...); ...; return go; });
//   Engine.ResourceResolver = (path, type) => ...;  // optional: any other resource path
//   GameObject p = Engine.BuildAsset(() => ...);    // a prefab for an inspector field
//   Engine.LoadScene("SplashScreen");                // the first scene (loaded by the next frame)
//   while (...) { Engine.Frame(1f / 30f); Engine.Tap(x, y); Engine.Key(KeyCode.B); ... }
//   (input is queued: one step per frame; a tap is a press frame then a release frame)
//
// A scene builder and a prefab builder run with Awake held back: components get their Awake once
// the builder has returned (after the builder has set their fields, as the inspector would). A
// prefab's objects are assets: outside the scene, never awoken nor updated; Object.Instantiate
// makes live copies. Each frame: queued input step, pending scene loads, Start, FixedUpdate,
// Update, animations and sounds, coroutines, LateUpdate, OnGUI, then the destroys asked during
// the frame. An exception thrown by a script's message is logged and the frame goes on, as in
// Unity. Time (including realtimeSinceStartup) advances by the frames' delta times only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> s_live = new List<GameObject>();
        private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<Object> s_toDestroy = new List<Object>();
        private static readonly List<Component> s_pendingAwake = new List<Component>();
        private static readonly List<CoroutineRun> s_coroutines = new List<CoroutineRun>();
        private static readonly List<SceneLoad> s_sceneLoads = new List<SceneLoad>();
        private static readonly Queue<Action> s_inputSteps = new Queue<Action>();
        private static readonly Dictionary<string, MethodInfo> s_messages = new Dictionary<string, MethodInfo>();
        private static int s_deferDepth;
        private static int s_assetDepth;
        private static float s_fixedTime;
        private static string s_dataFolder;

        /// <summary>Folder whose files Resources.Load reads as text assets (path without extension).</summary>
        public static string ResourcesRoot { get; set; }

        /// <summary>Folder of Application.persistentDataPath and of the PlayerPrefs file.</summary>
        public static string DataFolder
        {
            get
            {
                if (s_dataFolder == null)
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    s_dataFolder = Path.Combine(string.IsNullOrEmpty(home) ? Path.GetTempPath() : home, ".wargame");
                }
                Directory.CreateDirectory(s_dataFolder);
                return s_dataFolder;
            }
            set
            {
                s_dataFolder = value;
                PlayerPrefs.Reload();
            }
        }

        /// <summary>Application.dataPath; by default the folder above ResourcesRoot.</summary>
        public static string DataPath { get; set; }

        /// <summary>Debug.isDebugBuild (false by default, as in a release build).</summary>
        public static bool DebugBuild { get; set; }

        /// <summary>Where Debug.Log and its kin write; the console by default.</summary>
        public static TextWriter LogOutput { get; set; } = Console.Out;

        /// <summary>Called by Application.OpenURL; by default the URL is logged.</summary>
        public static Action<string> OpenUrl { get; set; } = url => Debug.Log("[OpenURL] " + url);

        /// <summary>Set once the game called Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Consulted by Resources.Load for a path that is neither a registered prefab nor a file under
        /// ResourcesRoot (the type is the one asked, Object for an untyped load); what it builds is an asset.</summary>
        public static Func<string, Type, Object> ResourceResolver { get; set; }

        /// <summary>The builder run when the game loads the scene of that name.</summary>
        public static void RegisterScene(string name, Action build)
        {
            s_scenes[name] = build;
        }

        /// <summary>The builder of the prefab that Resources.Load(path) returns (built once, as an asset).</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            s_prefabBuilders[path] = build;
            s_prefabs.Remove(path);
        }

        /// <summary>Runs build with its new GameObjects made as assets (a prefab: outside the scene, not awoken).</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            s_assetDepth++;
            try { return build(); }
            finally { s_assetDepth--; }
        }

        /// <summary>Asks for a scene load, done at the start of the next frame (as Application.LoadLevel).</summary>
        public static void LoadScene(string name)
        {
            Application.LoadLevel(name);
        }

        /// <summary>Queues a click at a screen point (pixels, origin bottom left as in Unity): mouse button 0 and
        /// one touch go down for the next frame and up for the one after.</summary>
        public static void Tap(float x, float y)
        {
            PointerDown(x, y);
            PointerUp();
        }

        /// <summary>Queues, for one frame each: mouse button 0 and one touch going down at a screen point.</summary>
        public static void PointerDown(float x, float y)
        {
            s_inputSteps.Enqueue(() => Input.Press(new Vector3(x, y, 0f)));
        }

        /// <summary>Queues a move of the mouse (and of the touch, if down) to a screen point.</summary>
        public static void PointerMove(float x, float y)
        {
            s_inputSteps.Enqueue(() => Input.Move(new Vector3(x, y, 0f)));
        }

        /// <summary>Queues the release of mouse button 0 and of the touch.</summary>
        public static void PointerUp()
        {
            s_inputSteps.Enqueue(() => Input.Release());
        }

        /// <summary>Queues a key press: down for the next frame.</summary>
        public static void Key(KeyCode key)
        {
            s_inputSteps.Enqueue(() => Input.KeyDown(key));
        }

        /// <summary>The on-screen keyboard the game opened and that is still active (its text is what the
        /// player types; setting its active to false closes it), or null.</summary>
        public static TouchScreenKeyboard Keyboard
        {
            get
            {
                TouchScreenKeyboard k = TouchScreenKeyboard.s_open;
                return k != null && k.active ? k : null;
            }
        }

        /// <summary>True while queued input steps remain (one is applied per frame).</summary>
        public static bool InputPending { get { return s_inputSteps.Count > 0; } }

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            Time.frameCount++;

            Input.BeginFrame();
            if (s_inputSteps.Count > 0) s_inputSteps.Dequeue()();

            ProcessSceneLoads();

            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.m_started || !IsRunning(b)) continue;
                b.m_started = true;
                Send(b, "Start");
            }

            // As in Unity, Time.deltaTime in FixedUpdate is the fixed step.
            Time.deltaTime = Time.FixedStep;
            s_fixedTime += Math.Min(deltaTime, 1f / 3f);
            while (s_fixedTime >= Time.FixedStep)
            {
                s_fixedTime -= Time.FixedStep;
                foreach (MonoBehaviour b in Behaviours())
                    if (b.m_started && IsRunning(b)) Send(b, "FixedUpdate");
            }
            Time.deltaTime = deltaTime;

            foreach (MonoBehaviour b in Behaviours())
                if (b.m_started && IsRunning(b)) Send(b, "Update");

            foreach (Object o in FindLiveObjects(typeof(IEngineTicked)))
                ((IEngineTicked)o).Tick(deltaTime);

            RunCoroutines();

            foreach (MonoBehaviour b in Behaviours())
                if (b.m_started && IsRunning(b)) Send(b, "LateUpdate");

            foreach (MonoBehaviour b in Behaviours())
                if (b.m_started && IsRunning(b)) Send(b, "OnGUI");

            ProcessDestroys();
        }

        // ---- registry ----

        internal static bool BuildingAsset { get { return s_assetDepth > 0; } }

        internal static void Register(GameObject go)
        {
            if (!go.m_isAsset) s_live.Add(go);
        }

        internal static List<GameObject> LiveGameObjects()
        {
            return new List<GameObject>(s_live);
        }

        internal static IEnumerable<Object> FindLiveObjects(Type type)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_components.ToArray())
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (go.m_destroyed) continue;
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour b) yield return b;
            }
        }

        private static bool IsRunning(MonoBehaviour b)
        {
            return !b.m_destroyed && b.m_awoken && b.enabled && b.gameObject != null && b.gameObject.activeInHierarchy;
        }

        // ---- Awake ----

        internal static void BeginDefer()
        {
            s_deferDepth++;
        }

        internal static void EndDefer()
        {
            if (--s_deferDepth > 0) return;
            for (int i = 0; i < s_pendingAwake.Count; i++)
            {
                Component c = s_pendingAwake[i];
                if (!c.m_destroyed && c.gameObject.activeInHierarchy) Awake(c);
            }
            s_pendingAwake.Clear();
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (go.m_isAsset) return;
            if (s_deferDepth > 0) s_pendingAwake.Add(c);
            else if (go.activeInHierarchy) Awake(c);
        }

        private static void Awake(Component c)
        {
            if (c.m_awoken) return;
            c.m_awoken = true;
            if (c is MonoBehaviour) Send(c, "Awake");
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (go == null || go.m_isAsset) return;
            if (go.activeInHierarchy)
            {
                foreach (GameObject g in go.transform.SelfAndDescendants(false))
                    foreach (Component c in g.m_components.ToArray())
                        if (!c.m_awoken && !c.m_destroyed)
                        {
                            if (s_deferDepth > 0) { if (!s_pendingAwake.Contains(c)) s_pendingAwake.Add(c); }
                            else Awake(c);
                        }
            }
            else
            {
                // Unity stops the coroutines of a GameObject that goes inactive.
                s_coroutines.RemoveAll(r => r.Owner.gameObject == null || !r.Owner.gameObject.activeInHierarchy);
            }
        }

        // ---- messages ----

        private static void Send(Component target, string message)
        {
            MethodInfo m = FindMessage(target.GetType(), message);
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, null);
                if (result is IEnumerator routine && target is MonoBehaviour b) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            string key = type.AssemblyQualifiedName + "|" + message;
            if (s_messages.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            s_messages[key] = found;
            return found;
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if (!Object.IsDead(obj) && !s_toDestroy.Contains(obj)) s_toDestroy.Add(obj);
        }

        private static void ProcessDestroys()
        {
            while (s_toDestroy.Count > 0)
            {
                Object[] batch = s_toDestroy.ToArray();
                s_toDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsDead(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.m_components.ToArray())
                    DestroyComponent(c);
                go.m_destroyed = true;
                Transform parent = go.transform.m_parent;
                if (parent != null) parent.m_children.Remove(go.transform);
                s_live.Remove(go);
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject?.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is MonoBehaviour b)
            {
                s_coroutines.RemoveAll(r => r.Owner == b);
                if (b.m_awoken) Send(b, "OnDestroy");
            }
            c.m_destroyed = true;
        }

        // ---- scenes ----

        private sealed class SceneLoad
        {
            public string Name;
            public bool Additive;
            public AsyncOperation Operation;
        }

        internal static AsyncOperation RequestSceneLoad(string name, bool additive)
        {
            SceneLoad load = new SceneLoad { Name = name, Additive = additive, Operation = new AsyncOperation() };
            s_sceneLoads.Add(load);
            return load.Operation;
        }

        internal static bool SceneLoadPending { get { return s_sceneLoads.Count > 0; } }

        private static void ProcessSceneLoads()
        {
            while (s_sceneLoads.Count > 0)
            {
                SceneLoad load = s_sceneLoads[0];
                s_sceneLoads.RemoveAt(0);
                if (!s_scenes.TryGetValue(load.Name, out Action build))
                {
                    Debug.LogError("Level '" + load.Name + "' couldn't be loaded: no builder is registered for it.");
                    load.Operation.isDone = true;
                    continue;
                }
                if (!load.Additive)
                {
                    foreach (GameObject go in LiveGameObjects())
                        if (!go.m_destroyed && go.transform.m_parent == null && !go.m_keepOnLoad) DestroyNow(go);
                    Application.s_loadedLevelName = load.Name;
                }
                BeginDefer();
                try { build(); }
                catch (Exception e) { Debug.LogException(e); }
                finally { EndDefer(); }
                load.Operation.isDone = true;
            }
        }

        // ---- prefabs ----

        internal static GameObject LoadPrefab(string path)
        {
            if (s_prefabs.TryGetValue(path, out GameObject prefab) && prefab) return prefab;
            if (!s_prefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
            prefab = BuildAsset(build);
            s_prefabs[path] = prefab;
            return prefab;
        }

        // ---- coroutines ----

        private sealed class CoroutineRun
        {
            public MonoBehaviour Owner;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Waiting;
            public float ResumeAt;
            public int StartedFrame;
            public Coroutine Handle;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            CoroutineRun run = new CoroutineRun { Owner = owner, StartedFrame = Time.frameCount, Handle = new Coroutine() };
            run.Stack.Push(routine);
            if (Step(run)) s_coroutines.Add(run);
            return run.Handle;
        }

        private static void RunCoroutines()
        {
            foreach (CoroutineRun run in s_coroutines.ToArray())
            {
                if (!s_coroutines.Contains(run)) continue;
                if (run.StartedFrame == Time.frameCount || !Ready(run)) continue;
                if (!Step(run)) s_coroutines.Remove(run);
            }
        }

        private static bool Ready(CoroutineRun run)
        {
            switch (run.Waiting)
            {
                case WaitForSeconds _: return Time.time >= run.ResumeAt;
                case AsyncOperation op: return op.isDone;
                case Coroutine c: return c.m_done;
                default: return true;
            }
        }

        /// <summary>Resumes the routine up to its next yield; false once it has ended.</summary>
        private static bool Step(CoroutineRun run)
        {
            while (run.Stack.Count > 0)
            {
                IEnumerator top = run.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    run.Stack.Clear();
                    break;
                }
                if (!moved)
                {
                    run.Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    run.Stack.Push(nested);
                    continue;
                }
                run.Waiting = current;
                if (current is WaitForSeconds wait) run.ResumeAt = Time.time + wait.m_seconds;
                return true;
            }
            run.Handle.m_done = true;
            return false;
        }
    }
}
