// The host side of the engine stand-in (not Unity API): paths, the frame loop that sends the scripts' messages,
// coroutines, deferred Destroy, levels, and the input the host sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives the stand-in engine: the start program and the tests call it; the game's scripts never do.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>Seconds of game time each frame lasts (before Time.timeScale).</summary>
        public static float frameTime = 1f / 30f;

        static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_assets = new List<Object>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<Exception> s_exceptions = new List<Exception>();
        static bool s_inFrame;
        static readonly List<KeyValuePair<string, Action>> s_levels = new List<KeyValuePair<string, Action>>();
        static int s_pendingLevel = -1;

        internal static string s_resourcesPath = string.Empty;

        // Input as the host has set it, and as it was on the last frame.
        internal static Vector3 s_mousePosition;
        internal static bool[] s_mouse = new bool[3];
        internal static bool[] s_mousePrev = new bool[3];
        internal static bool[] s_mouseDown = new bool[3];
        internal static bool[] s_mouseUp = new bool[3];
        internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_keysPrev = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        internal static Touch[] s_touches = new Touch[0];
        internal static Vector3 s_acceleration;

        /// <summary>
        /// Sets Application's paths and the folder that Resources reads.
        /// </summary>
        public static void Configure(string dataPath, string streamingAssetsPath, string persistentDataPath, string resourcesPath)
        {
            Application.s_dataPath = dataPath;
            Application.s_streamingAssetsPath = streamingAssetsPath;
            Application.s_persistentDataPath = persistentDataPath;
            s_resourcesPath = resourcesPath;
            if (!string.IsNullOrEmpty(persistentDataPath)) System.IO.Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Reload();
            Resources.ClearCache();
        }

        /// <summary>Whether Debug.isDebugBuild reports a development build.</summary>
        public static bool debugBuild { get { return Debug.s_isDebugBuild; } set { Debug.s_isDebugBuild = value; } }

        /// <summary>Script exceptions caught by the frame loop since the last Reset (the engine logs them and goes on).</summary>
        public static IList<Exception> exceptions { get { return s_exceptions; } }

        /// <summary>True once a script has called Application.Quit.</summary>
        public static bool quitRequested { get { return Application.s_quitRequested; } }


        /// <summary>
        /// Adds a level to the build (index = order added; a name added again keeps its index): build makes the
        /// level's root objects when Application.LoadLevel loads it. The scenes themselves are not in the checkout,
        /// so the host describes them.
        /// </summary>
        public static void AddLevel(string name, Action build)
        {
            int i = LevelIndex(name);
            if (i >= 0) s_levels[i] = new KeyValuePair<string, Action>(name, build);
            else s_levels.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>
        /// Loads a level now (the host's first level): as Application.LoadLevel, without waiting for a frame end.
        /// </summary>
        public static void LoadLevel(string name)
        {
            RequestLevel(LevelIndex(name), name);
            if (s_inFrame) return;
            LoadPendingLevel();
        }

        internal static int LevelIndex(string name)
        {
            return s_levels.FindIndex(kv => kv.Key == name);
        }

        internal static void RequestLevel(int index, string shownName)
        {
            if (index < 0 || index >= s_levels.Count)
            {
                Debug.LogError("Level '" + shownName + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            s_pendingLevel = index;
        }

        static void LoadPendingLevel()
        {
            if (s_pendingLevel < 0) return;
            KeyValuePair<string, Action> level = s_levels[s_pendingLevel];
            s_pendingLevel = -1;
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.m_destroyed && go.transformRaw.m_parent == null && !go.m_dontDestroyOnLoad) DestroyNow(go);
            }
            Application.s_loadedLevelName = level.Key;
            if (level.Value != null) level.Value();
        }

        public static void SetScreenSize(int width, int height)
        {
            Screen.s_width = width;
            Screen.s_height = height;
        }

        /// <summary>Mouse (or first finger) position in screen pixels and whether the left button is held.</summary>
        public static void SetMouse(Vector3 position, bool buttonDown)
        {
            s_mousePosition = position;
            s_mouse[0] = buttonDown;
        }

        /// <summary>Holds (true) or releases (false) a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) s_keys.Add(key);
            else s_keys.Remove(key);
        }

        /// <summary>The touches Input reports from the next frame on.</summary>
        public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }

        public static void SetAcceleration(Vector3 acceleration) { s_acceleration = acceleration; }

        /// <summary>
        /// Destroys every object without running a frame; clears time, input, coroutines, invokes, the levels and the
        /// level name.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in s_gameObjects.ToArray()) MarkDestroyed(go);
            foreach (Object a in s_assets.ToArray()) a.m_destroyed = true;
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_assets.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_exceptions.Clear();
            s_inFrame = false;
            Time.ResetTime();
            s_mousePosition = Vector3.zero;
            for (int i = 0; i < 3; i++) s_mouse[i] = s_mousePrev[i] = s_mouseDown[i] = s_mouseUp[i] = false;
            s_keys.Clear();
            s_keysPrev.Clear();
            s_keysDown.Clear();
            s_touches = new Touch[0];
            s_acceleration = Vector3.zero;
            Application.s_loadedLevelName = string.Empty;
            s_levels.Clear();
            s_pendingLevel = -1;
            Application.s_quitRequested = false;
            Application.s_logCallback = null;
            Resources.ClearCache();
            GUI.ResetState();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>
        /// One frame: time, input, Start, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, then
        /// the objects destroyed during the frame are removed.
        /// </summary>
        public static void Step()
        {
            s_inFrame = true;
            Time.Advance(frameTime);
            UpdateInput();

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_running && !mb.m_started && !mb.m_destroyed)
                {
                    mb.m_started = true;
                    Messages.Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_running && mb.m_started && !mb.m_destroyed) Messages.Call(mb, "Update");
            }
            RunCoroutines(false);
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_running && mb.m_started && !mb.m_destroyed) Messages.Call(mb, "LateUpdate");
            }
            GUI.RunOnGUI(Behaviours);
            RunCoroutines(true);
            ProcessDestroyQueue();
            LoadPendingLevel();
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_inFrame = false;
        }

        /// <summary>
        /// Sends OnApplicationQuit to every script, as the engine does when the program ends.
        /// </summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_destroyed) Messages.Call(mb, "OnApplicationQuit");
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return new List<MonoBehaviour>(s_behaviours);
        }

        static void UpdateInput()
        {
            for (int i = 0; i < 3; i++)
            {
                s_mouseDown[i] = s_mouse[i] && !s_mousePrev[i];
                s_mouseUp[i] = !s_mouse[i] && s_mousePrev[i];
                s_mousePrev[i] = s_mouse[i];
            }
            s_keysDown.Clear();
            foreach (KeyCode k in s_keys) if (!s_keysPrev.Contains(k)) s_keysDown.Add(k);
            s_keysPrev.Clear();
            s_keysPrev.UnionWith(s_keys);
        }

        internal static void ReportException(Exception e)
        {
            s_exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static void Register(GameObject go) { s_gameObjects.Add(go); }

        internal static void Register(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) s_behaviours.Add(mb);
        }

        internal static void RegisterAsset(Object asset)
        {
            if (!s_assets.Contains(asset)) s_assets.Add(asset);
        }

        internal static List<GameObject> LiveGameObjects()
        {
            return s_gameObjects.FindAll(g => !g.m_destroyed);
        }

        /// <summary>
        /// Live objects of a type: game objects, components of them, or assets; inactive ones only when asked.
        /// </summary>
        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            List<Object> list = new List<Object>();
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                foreach (GameObject go in s_gameObjects)
                {
                    if (!go.m_destroyed && (includeInactive || go.activeInHierarchy)) list.Add(go);
                }
            }
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(Object) || type.IsInterface)
            {
                foreach (GameObject go in s_gameObjects)
                {
                    if (go.m_destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                    foreach (Component c in go.m_components)
                    {
                        if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
                    }
                }
            }
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                foreach (Object a in s_assets)
                {
                    if (!a.m_destroyed && type.IsInstanceOfType(a)) list.Add(a);
                }
            }
            return list;
        }

        // ---- Destroy ----

        /// <summary>
        /// Destroy: a game object or component goes at the end of the frame; an asset outside a frame goes now.
        /// </summary>
        internal static void QueueDestroy(Object obj)
        {
            if (!s_inFrame && !(obj is GameObject) && !(obj is Component))
            {
                DestroyNow(obj);
                return;
            }
            if (!s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            List<Object> due = new List<Object>(s_destroyQueue);
            s_destroyQueue.Clear();
            foreach (Object o in due) DestroyNow(o);
        }

        /// <summary>
        /// Destroys an object now: OnDisable and OnDestroy go to its behaviours, then it reads as null.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<MonoBehaviour> tree = new List<MonoBehaviour>();
                foreach (Component c in go.CollectComponents(typeof(MonoBehaviour), true, true)) tree.Add((MonoBehaviour)c);
                foreach (MonoBehaviour mb in tree)
                {
                    if (mb.m_running && !mb.m_destroyed)
                    {
                        mb.m_running = false;
                        Messages.Call(mb, "OnDisable");
                    }
                }
                foreach (MonoBehaviour mb in tree)
                {
                    if (mb.m_awoken && !mb.m_destroyed) Messages.Call(mb, "OnDestroy");
                }
                if (go.m_destroyed) return;
                Transform t = go.transformRaw;
                if (t.m_parent != null) t.m_parent.m_children.Remove(t);
                t.m_parent = null;
                MarkDestroyed(go);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + comp.m_gameObject.rawName + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                }
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.m_running)
                    {
                        mb.m_running = false;
                        Messages.Call(mb, "OnDisable");
                    }
                    if (mb.m_awoken) Messages.Call(mb, "OnDestroy");
                    StopCoroutines(mb);
                }
                comp.m_gameObject.m_components.Remove(comp);
                comp.m_destroyed = true;
                return;
            }
            obj.m_destroyed = true;
            s_assets.Remove(obj);
        }

        static void MarkDestroyed(GameObject go)
        {
            if (go.m_destroyed) return;
            foreach (Transform child in go.transformRaw.m_children.ToArray()) MarkDestroyed(child.m_gameObject);
            foreach (Component c in go.m_components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.m_running = false;
                    StopCoroutines(mb);
                }
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
            s_gameObjects.Remove(go);
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.m_owner = owner;
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Finish(co);
                    ReportException(e);
                    return;
                }
                if (!moved)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) Finish(co);
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is YieldInstruction))
                {
                    co.m_stack.Push((IEnumerator)y);
                    continue;
                }
                co.m_wait = y;
                co.m_waitFrame = Time.frameCount;
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null) co.m_resumeTime = Time.time + ws.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_done = true;
            s_coroutines.Remove(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done || co.m_owner.m_destroyed) continue;
                object w = co.m_wait;
                bool resume;
                if (w is WaitForEndOfFrame) resume = endOfFrame;
                else if (endOfFrame) resume = false;
                else if (w is WaitForSeconds) resume = Time.time >= co.m_resumeTime;
                else if (w is Coroutine) resume = ((Coroutine)w).m_done;
                else resume = co.m_waitFrame < Time.frameCount;
                if (resume) Advance(co);
            }
        }

        /// <summary>Stops the owner's coroutines.</summary>
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_owner == (object)owner) Finish(co);
            }
        }
    }
}
