// Stand-in for the Unity engine's objects, scripts, scenes and frames (UnityEngine,
// UnityEngine.SceneManagement, UnityEngine.Events): game objects and transforms, MonoBehaviour
// callbacks found by name, Invoke, scene builders and loads, the frame loop with its main-loop task
// scheduler, time, input, screen, application and PlayerPrefs. Nothing is drawn and no physics is
// simulated; the host example reports taps and contacts. No registry serves the Unity engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model and frame loop with nothing drawn and no physics: each frame
    /// loads a pending scene, then runs Start, the fixed steps, Update, due Invoke calls and queued
    /// task continuations in that order. Changes to activation reach Awake, OnEnable and OnDisable
    /// through Refresh.
    /// </summary>
    public class Object
    {
        public string name;

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as GameObject) ?? ((Component)target).gameObject).kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, destroyed;
        public bool activeSelf { get; private set; } = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Refresh(this, true);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour b) Engine.behaviours.Add(b);
            Engine.Refresh(this, false);
            return c;
        }

        /// <summary>Calls the method on every script of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method name that no script has is skipped silently here, while Unity's default
            // SendMessage logs an error when a message has no receiver.
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
                b.Call(methodName, value);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                Engine.Refresh(gameObject, true);
            }
        }

        public Vector3 position
        {
            // Only the parents' position and rotation count here and localScale never does, unlike
            // Unity, whose world position also applies the parents' scale.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.inverse * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.inverse * value;
        }

        public Vector3 right => rotation * Vector3.right;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { isEnabled = value; Engine.Refresh(gameObject, false); }
        }
    }

    /// <summary>Scripts' callbacks are found by name, private ones too, as Unity does.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, on, started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((Time.time + time, this, methodName));

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal void Call(string method, params object[] args)
        {
            if (!methods.TryGetValue((GetType(), method), out MethodInfo m))
                methods[(GetType(), method)] = m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try { m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Console.WriteLine("Exception in " + GetType().Name + "." + method + ": " + e.InnerException); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so AddComponent never adds the required component, unlike Unity.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    /// <summary>
    /// The stand-in's own loop, for the host: scene builders, frames and the scheduler on which
    /// scripts' callbacks and their task continuations run.
    /// </summary>
    public static class Engine
    {
        sealed class MainLoop : TaskScheduler
        {
            internal readonly List<Task> queue = new List<Task>();
            protected override void QueueTask(Task task) => queue.Add(task);
            protected override bool TryExecuteTaskInline(Task task, bool queued) => !queued && TryExecuteTask(task);
            protected override IEnumerable<Task> GetScheduledTasks() => queue;
            internal void Execute(Task task) => TryExecuteTask(task);
        }

        static readonly MainLoop scheduler = new MainLoop();
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(float due, MonoBehaviour target, string method)> invokes = new List<(float, MonoBehaviour, string)>();
        static bool building;
        static int pendingScene = -1;
        internal static int frameCount, activeScene = -1;

        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Forgets every object, scene, timer and queued task, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in objects) go.destroyed = true;
            objects.Clear(); behaviours.Clear(); invokes.Clear(); builders.Clear(); scheduler.queue.Clear();
            pendingScene = activeScene = -1;
            frameCount = 0;
            Time.Reset();
            Input.Release();
            Screen.SetResolution(1080, 1920, true);
        }

        public static void RegisterScene(int buildIndex, Action builder) => builders[buildIndex] = builder;

        internal static void RequestScene(int buildIndex) => pendingScene = buildIndex;

        /// <summary>Runs host or script code on the main loop, so that continuations it starts queue there.</summary>
        public static void Run(Action action)
        {
            var task = new Task(action);
            task.RunSynchronously(scheduler);
            if (task.IsFaulted) Console.WriteLine("Exception: " + task.Exception.InnerException);
        }

        internal static void Later(Action action) =>
            Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, scheduler);

        /// <summary>Loads a scene now and runs its first frame.</summary>
        public static void LoadScene(int buildIndex)
        {
            pendingScene = buildIndex;
            Frame();
        }

        public static void RunFor(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds * 30); i < n; i++) Frame();
        }

        public static void Frame() => Run(FrameBody);

        static void FrameBody()
        {
            frameCount++;
            if (pendingScene >= 0) Load();
            foreach (var b in behaviours.ToArray())
                if (b.on && !b.started && !b.gameObject.destroyed) { b.started = true; b.Call("Start"); }
            // Every frame lasts exactly 1/30 second times timeScale, unlike Unity's measured frame
            // time, and Application.targetFrameRate has no effect on it.
            float dt = 1f / 30 * Time.timeScale;
            Time.frameTime += dt;
            Time.inFixedStep = true;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.frameTime + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (var b in behaviours.ToArray()) if (b.on && !b.gameObject.destroyed) b.Call("FixedUpdate");
            }
            Time.inFixedStep = false;
            Time.frameDelta = dt;
            foreach (var b in behaviours.ToArray()) if (b.on && !b.gameObject.destroyed) b.Call("Update");
            foreach (var inv in invokes.Where(i => i.due <= Time.time + 1e-5f).OrderBy(i => i.due).ToArray())
            {
                invokes.Remove(inv);
                if (!inv.target.gameObject.destroyed) inv.target.Call(inv.method);
            }
            var queued = scheduler.queue.ToArray();
            scheduler.queue.Clear();
            foreach (var task in queued)
            {
                scheduler.Execute(task);
                if (task.IsFaulted) Console.WriteLine("Exception: " + task.Exception.InnerException);
            }
        }

        static void Load()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (var go in objects.ToArray())
                if (!Root(go).kept) Destroy(go);
            activeScene = index;
            int first = objects.Count;
            building = true;
            try { builders[index](); }
            finally { building = false; }
            foreach (var go in objects.Skip(first).ToArray()) Refresh(go, false);
        }

        static GameObject Root(GameObject go) => go.transform.parent == null ? go : Root(go.transform.parent.gameObject);

        static void Destroy(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>())
                if (b.on) { b.on = false; b.Call("OnDisable"); }
            go.destroyed = true;
            objects.Remove(go);
            behaviours.RemoveAll(b => b.gameObject == go);
        }

        /// <summary>Awake once, then OnEnable, for scripts that have become active; OnDisable for those that stopped.</summary>
        internal static void Refresh(GameObject go, bool withChildren)
        {
            if (building || go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (active && !b.awoken) { b.awoken = true; b.Call("Awake"); }
                bool on = active && b.enabled && b.awoken;
                if (on && !b.on) { b.on = true; b.Call("OnEnable"); }
                else if (!on && b.on) { b.on = false; b.Call("OnDisable"); }
            }
            if (withChildren)
                foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject, true);
        }
    }

    public static class Time
    {
        internal static bool inFixedStep;
        internal static float frameDelta = 1f / 30;
        public static float timeScale = 1;
        internal static float frameTime;
        public static float time => inFixedStep ? fixedTime : frameTime;
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;

        internal static void Reset()
        {
            frameTime = fixedTime = 0;
            timeScale = 1;
            frameDelta = 1f / 30;
        }
    }

    /// <summary>The pointer, set by the host.</summary>
    public static class Input
    {
        static bool pressed;
        static int pressFrame;
        public static Vector3 mousePosition { get; private set; }

        public static void Press(float x, float y)
        {
            if (!pressed) pressFrame = Engine.frameCount + 1;
            pressed = true;
            mousePosition = new Vector3(x, y, 0);
        }

        public static void Release() => pressed = false;

        /// <summary>
        /// Only button 0 exists here, while Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed && Engine.frameCount == pressFrame;
        public static bool GetMouseButton(int button) => button == 0 && pressed;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>
        /// The fullscreen argument is ignored.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public class AsyncOperation
    {
        /// <summary>
        /// This has no effect: the scene still loads on the next frame, while Unity holds a load
        /// with this set to false until it is set back to true.
        /// </summary>
        public bool allowSceneActivation = true;
    }

    public static class Application
    {
        public static bool isEditor => false;
        public static int targetFrameRate = 30;

        /// <summary>A browser stand-in: prints the address.</summary>
        public static void OpenURL(string url) => Console.WriteLine("[browser] open " + url);

        public static AsyncOperation LoadLevelAsync(int index)
        {
            Engine.RequestScene(index);
            return new AsyncOperation();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Kept in a plain text file in the working folder, read at the first use, written by Save.</summary>
    public static class PlayerPrefs
    {
        const string File = "playerprefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (System.IO.File.Exists(File))
                    foreach (var line in System.IO.File.ReadAllLines(File))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return values;
            }
        }

        static string Get(string key, char type) =>
            Values.TryGetValue(key, out var v) && v[0] == type ? v.Substring(1) : null;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            Get(key, 'f') is string v ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = "i" + value;
        public static void SetFloat(string key, float value) =>
            Values[key] = "f" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        public static void DeleteAll() => values = new Dictionary<string, string>();
        public static void Save() => System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "\t" + p.Value));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    // Only the namespace is used by the scripts.
    internal static class Namespace { }
}
