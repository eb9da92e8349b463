// Stand-in for Unity's player loop (headless): EngineHost drives frames, lifecycle, coroutines, destroys and scene loads; also Time and SceneManagement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal class SceneData
    {
        public string name;
        public int buildIndex;
        public bool loaded;
    }

    public static class EngineHost
    {
        public static float frameTime = 1f / 30f;
        public static bool quitRequested;
        // Set by the host while it hands UI input (a click) to the scene between frames.
        public static bool dispatchingInput;
        public static Action<GameObject> onSceneObjectsBuilt;
        // Told of each exception a script throws (logged, as Unity logs it); a test runner fails the running test on it.
        public static Action<Exception> onException;

        internal class InvokeTimer
        {
            public MonoBehaviour owner;
            public string methodName;
            public double next;
            public float rate;
        }

        class LoadRequest
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation op;
            public bool byInput;
        }

        internal static double timeD;
        internal static double fixedTimeD;
        internal static int frame;
        internal static bool inFixed;
        internal static int wakeSuspended;
        internal static SceneData building;
        internal static SceneData activeScene;
        internal static readonly SceneData ddolScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
        internal static readonly SceneData assetScene = new SceneData { name = "", buildIndex = -1 };
        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<LoadRequest> loadRequests = new List<LoadRequest>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<Type, Dictionary<KeyValuePair<string, int>, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<KeyValuePair<string, int>, MethodInfo>>();

        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            if (i >= 0)
                scenes[i] = new KeyValuePair<string, Action>(name, build);
            else
                scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void LoadFirstScene(string name)
        {
            LoadNow(name, LoadSceneMode.Single);
        }

        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
            GameObject go = asset as GameObject;
            if (go == null && asset is Component)
                go = ((Component)asset).gameObject;
            if (go != null)
            {
                GameObject root = go.transform.root.gameObject;
                root.SetScene(assetScene);
                Reconcile(root);
            }
        }

        public static IEnumerable<GameObject> AllGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in LiveGameObjects())
                if (go.transform.parentT == null)
                    AddTree(go, list);
            return list;
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
                AddTree(child.gameObject, list);
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
                Frame();
        }

        public static void RunSeconds(float seconds)
        {
            double end = timeD + seconds;
            while (timeD < end - 1e-6)
                Frame();
        }

        public static void Frame()
        {
            if (frameTime <= 0f)
                frameTime = 1f / 30f;
            RunLoads(true);
            frame++;
            timeD += frameTime;
            double step = Time.fixedDeltaTime;
            while (fixedTimeD + step <= timeD + 1e-6)
            {
                fixedTimeD += step;
                inFixed = true;
                RunPhase("FixedUpdate");
                ResumeKind(4);
                inFixed = false;
            }
            RunPendingStarts();
            RunPhase("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished)
                    continue;
                if ((c.kind == 0 && frame >= c.resumeFrame)
                    || (c.kind == 1 && frame >= c.resumeFrame && timeD + 1e-6 >= c.resumeTime)
                    || (c.kind == 5 && c.operation.done))
                    Resume(c);
            }
            foreach (InvokeTimer t in invokes.ToArray())
            {
                if (!invokes.Contains(t) || timeD + 1e-6 < t.next)
                    continue;
                if (t.owner.destroyed)
                {
                    invokes.Remove(t);
                    continue;
                }
                if (t.rate > 0f)
                    t.next += t.rate;
                else
                    invokes.Remove(t);
                MethodInfo m = FindMethod(t.owner.GetType(), t.methodName, 0);
                if (m == null)
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.methodName + " couldn't be called.");
                else
                    Invoke(t.owner, m, null);
            }
            RunPhase("LateUpdate");
            // OnGUI is called once per frame here, where Unity may call it several times a frame,
            // once for each GUI event such as layout and repaint.
            RunPhase("OnGUI");
            Input.EndFrame();
            ResumeKind(3);
            // A destroy due this frame takes effect only after LateUpdate, OnGUI and the
            // end-of-frame coroutines. Unity destroys objects before rendering, so its
            // end-of-frame coroutines no longer see them.
            foreach (KeyValuePair<Object, double> d in destroyQueue.ToArray())
            {
                if (timeD + 1e-6 < d.Value)
                    continue;
                destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            RunLoads(false);
        }

        // Loads requested scenes; a single load asked for by the host's UI input (a click between frames) completes before the
        // next frame's scripts run, as one asked for by a click inside a frame does.
        static void RunLoads(bool betweenFrames)
        {
            foreach (LoadRequest r in loadRequests.ToArray())
            {
                if (betweenFrames && !r.byInput)
                    continue;
                if (r.op != null)
                {
                    if (r.op.progressValue < 0.9f)
                    {
                        // Async load progress is simulated here: it rises by 0.3 each frame and
                        // stops at 0.9. For example, it reaches 0.3, 0.6 and then 0.9 over three
                        // frames, and the scene is built on a later frame once activation is
                        // allowed. Unity's progress follows the real loading work.
                        r.op.progressValue = Math.Min(0.9f, r.op.progressValue + 0.3f);
                        continue;
                    }
                    if (!r.op.allowSceneActivation)
                        continue;
                }
                loadRequests.Remove(r);
                LoadNow(r.name, r.mode);
                if (r.op != null)
                {
                    r.op.progressValue = 1f;
                    r.op.done = true;
                }
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed && go.transform.parentT == null)
                    DestroyNow(go);
            gameObjects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            loadRequests.Clear();
            loadedScenes.Clear();
            scenes.Clear();
            resources.Clear();
            Resources.ClearCache();
            PlayerPrefs.ClearCache();
            SceneManager.ClearHandlers();
            onSceneObjectsBuilt = null;
            onException = null;
            activeScene = null;
            building = null;
            wakeSuspended = 0;
            inFixed = false;
            timeD = 0;
            fixedTimeD = 0;
            frame = 0;
            quitRequested = false;
            dispatchingInput = false;
            Object.nextId = 0;
            Input.Reset();
            Random.InitState(0);   // a reset draws the same numbers whatever ran before it
        }

        // ---- lifecycle ----

        internal static SceneData SceneForNewObject()
        {
            if (building != null)
                return building;
            return EnsureActiveScene();
        }

        internal static SceneData EnsureActiveScene()
        {
            if (activeScene == null)
            {
                activeScene = new SceneData { name = "", buildIndex = -1, loaded = true };
                loadedScenes.Add(activeScene);
            }
            return activeScene;
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed && go.scene != assetScene)
                    yield return go;
        }

        internal static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parentT; t != null; t = t.parentT)
                path = t.gameObject.name + "/" + path;
            return path;
        }

        static bool Suspended(GameObject go)
        {
            return wakeSuspended > 0 || (building != null && go.scene == building);
        }

        internal static void Reconcile(GameObject go)
        {
            if (go.destroyed || Suspended(go))
                return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour)
                    ReconcileBehaviour((MonoBehaviour)c);
            foreach (Transform child in go.transform.children.ToArray())
                Reconcile(child.gameObject);
        }

        internal static void ReconcileBehaviour(MonoBehaviour b)
        {
            if (b.destroyed || b.go == null || Suspended(b.go))
                return;
            if (b.go.IsLive && !b.awoken)
            {
                b.awoken = true;
                CallMessage(b, "Awake");
                if (b.destroyed)
                    return;
            }
            bool live = b.go.IsLive;
            if (live && b.enabledFlag && !b.enabledCalled)
            {
                b.enabledCalled = true;
                CallMessage(b, "OnEnable");
                if (!b.started && !b.startQueued)
                {
                    b.startQueued = true;
                    pendingStart.Add(b);
                }
            }
            else if ((!live || !b.enabledFlag) && b.enabledCalled)
            {
                b.enabledCalled = false;
                CallMessage(b, "OnDisable");
            }
            if (!live)
                StopCoroutines(b);
        }

        static void RunPendingStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour b in batch)
                {
                    b.startQueued = false;
                    if (b.destroyed || b.started || !b.enabledCalled)
                        continue;
                    b.started = true;
                    MethodInfo pause = FindMethod(b.GetType(), "OnApplicationPause", 1);
                    if (pause != null)
                        Invoke(b, pause, new object[] { false });
                    IEnumerator routine = CallMessage(b, "Start") as IEnumerator;
                    if (routine != null)
                        StartCoroutine(b, routine, "Start", null);
                }
            }
        }

        static void RunPhase(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || !b.started || !b.enabledCalled || !b.go.IsLive)
                    continue;
                MethodInfo m = FindMethod(b.GetType(), message, 0);
                if (m != null)
                    Invoke(b, m, null);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            Dictionary<KeyValuePair<string, int>, MethodInfo> byName;
            if (!methodCache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<KeyValuePair<string, int>, MethodInfo>();
                methodCache[type] = byName;
            }
            KeyValuePair<string, int> key = new KeyValuePair<string, int>(name, parameterCount);
            MethodInfo found;
            if (byName.TryGetValue(key, out found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            byName[key] = found;
            return found;
        }

        internal static object CallMessage(object target, string message)
        {
            MethodInfo m = FindMethod(target.GetType(), message, 0);
            return m == null ? null : Invoke(target, m, null);
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName, Coroutine parent)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (owner.go != null && (owner.destroyed || !owner.go.activeInHierarchy))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            if (parent != null)
                parent.nested = c;
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.finished)
                return;
            if (!more)
            {
                c.finished = true;
                coroutines.Remove(c);
                foreach (Coroutine w in c.waiters)
                    if (!w.finished && w.kind == 6)
                        Resume(w);
                return;
            }
            object y = c.routine.Current;
            c.kind = 0;
            c.resumeFrame = frame + 1;
            c.nested = null;
            if (y is WaitForSeconds)
            {
                c.kind = 1;
                c.resumeTime = timeD + ((WaitForSeconds)y).seconds;
            }
            else if (y is WaitForSecondsRealtime)
            {
                c.kind = 1;
                // WaitForSecondsRealtime counts on the simulated clock here, so it ends after the
                // same number of frames as WaitForSeconds. Unity waits on the wall clock.
                c.resumeTime = timeD + ((WaitForSecondsRealtime)y).seconds;
            }
            else if (y is WaitForEndOfFrame)
                c.kind = 3;
            else if (y is WaitForFixedUpdate)
                c.kind = 4;
            else if (y is AsyncOperation)
            {
                c.kind = 5;
                c.operation = (AsyncOperation)y;
            }
            else if (y is Coroutine || y is IEnumerator)
            {
                Coroutine child = y as Coroutine ?? StartCoroutine(c.owner, (IEnumerator)y, null, c);
                if (child != null && !child.finished)
                {
                    c.kind = 6;
                    child.waiters.Add(c);
                }
            }
        }

        static void ResumeKind(int kind)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.finished && c.kind == kind)
                    Resume(c);
        }

        internal static void StopCoroutine(Coroutine c)
        {
            c.finished = true;
            coroutines.Remove(c);
            if (c.nested != null)
                StopCoroutine(c.nested);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == owner)
                    StopCoroutine(c);
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, timeD + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            if (obj is GameObject)
                DestroyTree((GameObject)obj);
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (obj is Component)
                DestroyComponent((Component)obj);
            else
            {
                if (obj is ScriptableObject)
                {
                    CallMessage(obj, "OnDisable");
                    CallMessage(obj, "OnDestroy");
                }
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            AddTree(root, all);
            foreach (GameObject go in all)
                go.dying = true;
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.enabledCalled)
                    {
                        b.enabledCalled = false;
                        CallMessage(b, "OnDisable");
                    }
                }
            }
            foreach (GameObject go in all)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed)
                        CallMessage(c, "OnDestroy");
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour)
                        Forget((MonoBehaviour)c);
                }
                go.destroyed = true;
                gameObjects.Remove(go);
            }
            if (root.transform.parentT != null)
                root.transform.parentT.children.Remove(root.transform);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                if (b.enabledCalled)
                {
                    b.enabledCalled = false;
                    CallMessage(b, "OnDisable");
                }
                if (b.awoken)
                    CallMessage(b, "OnDestroy");
                Forget(b);
            }
            if (c.go != null)
                c.go.components.Remove(c);
            c.destroyed = true;
        }

        static void Forget(MonoBehaviour b)
        {
            StopCoroutines(b);
            invokes.RemoveAll(i => i.owner == b);
            behaviours.Remove(b);
        }

        // ---- scenes ----

        internal static Scene ToScene(SceneData data)
        {
            Scene s = new Scene();
            s.data = data;
            return s;
        }

        internal static AsyncOperation RequestLoad(string name, LoadSceneMode mode, bool async)
        {
            LoadRequest r = new LoadRequest { name = name, mode = mode, op = async ? new AsyncOperation() : null, byInput = dispatchingInput && !async };
            loadRequests.Add(r);
            return r.op;
        }

        static void LoadNow(string name, LoadSceneMode mode)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            // A scene name that was never registered is only logged here. A Single load still
            // destroys the current objects and makes an empty scene of that name with build index
            // -1, where Unity loads nothing and keeps the current scene.
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in gameObjects.ToArray())
                    if (!go.destroyed && go.transform.parentT == null && go.scene != ddolScene && go.scene != assetScene)
                        DestroyNow(go);
                foreach (SceneData old in loadedScenes)
                    old.loaded = false;
                loadedScenes.Clear();
            }
            SceneData data = new SceneData { name = name, buildIndex = index, loaded = true };
            loadedScenes.Add(data);
            if (mode == LoadSceneMode.Single || activeScene == null || !activeScene.loaded)
                activeScene = data;
            SceneData previous = building;
            building = data;
            int first = gameObjects.Count;
            try
            {
                if (index >= 0)
                    scenes[index].Value();
                if (onSceneObjectsBuilt != null)
                    foreach (GameObject root in RootsOf(data, first))
                        onSceneObjectsBuilt(root);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                building = previous;
            }
            foreach (GameObject root in RootsOf(data, first))
                Reconcile(root);
            SceneManager.RaiseLoaded(ToScene(data), mode);
        }

        // The scene's roots, and roots made by its build() that moved elsewhere (DontDestroyOnLoad).
        static List<GameObject> RootsOf(SceneData data, int first)
        {
            List<GameObject> roots = new List<GameObject>();
            for (int i = 0; i < gameObjects.Count; i++)
            {
                GameObject go = gameObjects[i];
                if (!go.destroyed && go.transform.parentT == null && go.scene != assetScene && (go.scene == data || i >= first))
                    roots.Add(go);
            }
            return roots;
        }
    }

    public static class Time
    {
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float time
        {
            get { return (float)(EngineHost.inFixed ? EngineHost.fixedTimeD : EngineHost.timeD); }
        }

        public static float deltaTime
        {
            // Outside fixed steps this is always EngineHost.frameTime (1/30 by default), however
            // much real time passed. Unity measures each frame.
            get { return EngineHost.inFixed ? fixedDeltaTime : EngineHost.frameTime; }
        }

        public static float realtimeSinceStartup
        {
            // Follows the simulated clock here, not the wall clock, so it moves only when frames
            // are run.
            get { return (float)EngineHost.timeD; }
        }

        public static int frameCount
        {
            get { return EngineHost.frame; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>
    /// Only name is exposed here; Unity's Scene also gives buildIndex, isLoaded, path and the root
    /// objects.
    /// </summary>
    public struct Scene
    {
        internal SceneData data;

        public string name
        {
            get { return data != null ? data.name : null; }
        }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode)
        {
            Action<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler == null)
                return;
            foreach (Action<Scene, LoadSceneMode> h in handler.GetInvocationList())
            {
                try
                {
                    h(scene, mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ClearHandlers()
        {
            sceneLoaded = null;
        }

        public static int sceneCount
        {
            get { return EngineHost.loadedScenes.Count; }
        }

        public static Scene GetActiveScene()
        {
            return EngineHost.ToScene(EngineHost.EnsureActiveScene());
        }

        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestLoad(sceneName, LoadSceneMode.Single, false);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return EngineHost.RequestLoad(sceneName, LoadSceneMode.Single, true);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return EngineHost.RequestLoad(sceneName, mode, true);
        }
    }
}
