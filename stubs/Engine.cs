// A plain stand-in for the Unity engine: the frame loop that the host calls once a frame, scenes, coroutines,
// destruction, time, input, the screen, logging, resources and quitting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the host calls: it registers the scenes by build index, marks prefabs and runs the frames.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static double clock;
        internal static int? pendingScene;
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, double at)> coroutines = new List<(MonoBehaviour, IEnumerator, double)>();
        private static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        // Times are sums of float steps; this keeps a wait of exactly so many steps from missing by a rounding.
        private const double Tolerance = 1e-6;

        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>
        /// Takes an object and its children out of the scene: it doesn't run, and Instantiate clones it.
        /// </summary>
        public static void Prefab(GameObject prefab) => objects.RemoveAll(prefab.Hierarchy().Contains);

        public static void Frame(float deltaTime)
        {
            if (pendingScene is int index)
            {
                pendingScene = null;
                foreach (GameObject g in objects.ToList())
                {
                    Kill(g);
                }
                coroutines.Clear();
                doomed.Clear();
                scenes[index]();
                Awake(objects.ToList());
            }
            clock += deltaTime;
            Time.deltaTime = deltaTime;
            Input.BeginFrame();
            // By index, so that objects instantiated in a Start get theirs in this pass too.
            for (int i = 0; i < objects.Count; i++)
            {
                foreach (MonoBehaviour b in Behaviours(objects[i]).Where(b => !b.started).ToList())
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in objects.ToList().SelectMany(Behaviours).ToList())
            {
                if (b.started && b && b.gameObject.activeInHierarchy)
                {
                    Call(b, "Update");
                }
            }
            var resumed = coroutines.Where(c => !c.owner || clock >= c.at - Tolerance).ToList();
            coroutines.RemoveAll(resumed.Contains);
            foreach (var c in resumed.Where(c => c.owner))
            {
                Run(c.owner, c.routine);
            }
            var due = doomed.Where(d => clock >= d.at - Tolerance).ToList();
            doomed.RemoveAll(due.Contains);
            due.ForEach(d => Kill(d.obj));
            Input.EndFrame();
        }

        private static IEnumerable<MonoBehaviour> Behaviours(GameObject g) =>
            g && g.activeInHierarchy ? g.components.OfType<MonoBehaviour>() : Enumerable.Empty<MonoBehaviour>();

        private static void Call(MonoBehaviour b, string message) =>
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.CreateDelegate<Action>(b)();

        private static void Awake(IEnumerable<GameObject> created)
        {
            foreach (MonoBehaviour b in created.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                Call(b, "Awake");
            }
        }

        /// <summary>
        /// Runs a coroutine up to its next yield; a WaitForSeconds resumes it once that much game time has passed.
        /// </summary>
        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add((owner, routine, clock + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }

        internal static void Destroy(Object obj, float t) => doomed.Add((obj, clock + t));

        private static void Kill(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (GameObject g in go.Hierarchy().ToList())
                {
                    g.destroyed = g.transform.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    objects.Remove(g);
                }
                go.transform.SetParent(null, false);
            }
        }

        /// <summary>
        /// Clones the whole hierarchy with its components and their field values; a field that points inside the
        /// original points at the clone's own part. The clones get their Awake at once.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(original, parent, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(pair.Key);
                        f.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out Object part) ? part : value);
                    }
                }
            }
            Awake(copy.Hierarchy());
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.rotation = original.transform.rotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components)
            {
                var component = (Component)Activator.CreateInstance(c.GetType());
                component.gameObject = copy;
                copy.components.Add(component);
                map[c] = component;
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// One pointer that the host moves; a finger also counts as the mouse, as on a phone.
    /// </summary>
    public static class Input
    {
        private static Vector2 at, last;
        private static bool held, wasHeld, finger, down, up;

        public static Vector3 mousePosition => at;
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        /// <summary>
        /// The host's pointer for the next frames: where it is, whether it is pressed, and whether it is a finger.
        /// </summary>
        public static void Point(Vector2 position, bool pressed, bool isFinger)
        {
            at = position;
            held = pressed;
            finger = isFinger;
        }

        internal static void BeginFrame()
        {
            down = held && !wasHeld;
            up = !held && wasHeld;
            TouchPhase phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : at.Equals(last) ? TouchPhase.Stationary : TouchPhase.Moved;
            touches = finger && (held || up) ? new[] { new Touch { position = at, phase = phase } } : new Touch[0];
        }

        internal static void EndFrame()
        {
            wasHeld = held;
            last = at;
        }
    }

    public struct Resolution
    {
        public int width, height;
        public override string ToString() => width + " x " + height;
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static Resolution currentResolution => new Resolution { width = width, height = height };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// Set by Quit; the host ends its run when it sees it.
        /// </summary>
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    /// <summary>
    /// Reads the Resources folder beside the running program.
    /// </summary>
    public static class Resources
    {
        private static string Folder(string path) => Path.Combine(AppContext.BaseDirectory, "Resources", path);

        public static T Load<T>(string path) where T : Object
        {
            string file = Directory.GetFiles(Path.GetDirectoryName(Folder(path)), Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object =>
            Directory.GetFiles(Folder(path)).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new Sprite { name = Path.GetFileNameWithoutExtension(f) } as T).ToArray();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The running scene ends and this one is built at the start of the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}
