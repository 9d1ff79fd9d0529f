// A plain stand-in for the Unity engine, which can't run here. It holds only the members that the
// game's scripts and its start call, plus the player's part (PlayerLoop): the frames, Invoke,
// coroutines and asynchronous scene loading. Written from those callers, not from Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object tests false, as a missing one does.
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static void Destroy(Object o)
        {
            // Destroy takes effect at once here, unlike Unity, which finishes destroying an object
            // after the current Update loop.
            o.destroyed = true;
            if (o is GameObject g)
            {
                PlayerLoop.objects.Remove(g);
                g.components.ForEach(c => c.destroyed = true);
            }
            else ((Component)o).gameObject.components.Remove((Component)o);
        }

        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;

        public static T FindObjectOfType<T>() where T : Object =>
            PlayerLoop.objects.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string value) => tag == value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string value) =>
            PlayerLoop.objects.FirstOrDefault(g => g.activeSelf && g.tag == value);

        // Calls the method, private ones too, on every script of this object that has it.
        public void SendMessage(string method, object value)
        {
            // A message with no receiver is skipped silently here, unlike Unity, whose default
            // SendMessage logs an error.
            foreach (var component in components.ToList()) PlayerLoop.Call(component, method, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string method, float seconds) => PlayerLoop.invokes.Add((this, method, Time.time + seconds));

        // Runs to the first yield now, then a step each frame.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) PlayerLoop.coroutines.Add((this, routine));
        }

        public static void print(object message) => Console.WriteLine(message);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public class Transform : Component
    {
        public Vector3 position, eulerAngles;

        public void Rotate(float x, float y, float z) =>
            eulerAngles = new Vector3((eulerAngles.x + x) % 360, (eulerAngles.y + y) % 360, (eulerAngles.z + z) % 360);
    }

    public class Collider : Component { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine(gameObject.name + " plays " + clip.name);
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Time
    {
        public static float timeScale = 1;
        // Scaled seconds since the game started; Invoke waits on it.
        public static float time;
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Application
    {
        public static int loadedLevel;
        public static void Quit() => PlayerLoop.quit = true;
    }

    public class AsyncOperation
    {
        public float progress;
        public bool isDone;
        internal int scene;
    }

    // Saved in a file of key=value lines, so progress lasts between runs; a missing key reads 0.
    public static class PlayerPrefs
    {
        public static string file = "playerprefs.txt";
        static string loaded;
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values()
        {
            if (loaded != file)
            {
                loaded = file;
                values = File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
            }
            return values;
        }

        public static int GetInt(string key) => Values().GetValueOrDefault(key);
        public static bool HasKey(string key) => Values().ContainsKey(key);

        /// <summary>
        /// Each SetInt rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>
    /// The player's part: the scenes the host registers by build index, and the frames.
    /// </summary>
    public static class PlayerLoop
    {
        public const float step = 1f / 32;
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static bool quit;
        internal static readonly List<(MonoBehaviour script, string method, float due)> invokes = new();
        internal static readonly List<(MonoBehaviour script, IEnumerator routine)> coroutines = new();
        static AsyncOperation loading;

        // A new run of the game: nothing is kept from the last one.
        public static void Start(int scene)
        {
            quit = false;
            loading = null;
            objects.ForEach(g => g.kept = false);
            Swap(scene);
        }

        public static AsyncOperation Load(int scene)
        {
            if (!scenes.ContainsKey(scene)) throw new ArgumentException("scene " + scene + " is not in the build");
            return loading = new AsyncOperation { scene = scene };
        }

        static void Swap(int scene)
        {
            objects.Where(g => !g.kept).ToList().ForEach(Object.Destroy);
            scenes[scene]();
            Application.loadedLevel = scene;
        }

        public static void Frame()
        {
            // Progress climbs a fixed 0.3 per frame up to 0.9 (0.3, 0.6, 0.9), and the scene swaps
            // in on the fourth frame after Load, unlike Unity, where progress follows the real
            // loading.
            if (loading != null && loading.progress < 0.9f) loading.progress = Math.Min(0.9f, loading.progress + 0.3f);
            else if (loading != null)
            {
                Swap(loading.scene);
                loading.progress = 1;
                loading.isDone = true;
                loading = null;
            }
            // Awake here waits for the script to be enabled, unlike Unity, which also calls Awake
            // on a disabled script of an active object.
            Each("Awake", s => !s.awoken && (s.awoken = true));
            Each("Start", s => !s.started && (s.started = true));
            Each("Update", s => true);
            // Time advances a fixed 1/32 second per frame, scaled by timeScale, unlike Unity's
            // measured frame time; at timeScale 0 it stands still.
            Time.time += step * Time.timeScale;
            var due = invokes.Where(i => i.due <= Time.time).ToList();
            invokes.RemoveAll(due.Contains);
            due.Where(i => Live(i.script)).ToList().ForEach(i => Run(() => Call(i.script, i.method, null)));
            foreach (var c in coroutines.ToList())
            {
                coroutines.Remove(c);
                Run(() => { if (Live(c.script) && c.routine.MoveNext()) coroutines.Add(c); });
            }
            Each("LateUpdate", s => true);
        }

        static bool Live(MonoBehaviour script) => script && script.enabled && script.gameObject.activeSelf;

        static void Each(string method, Func<MonoBehaviour, bool> due)
        {
            foreach (var script in objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                if (Live(script) && due(script)) Run(() => Call(script, method, null));
        }

        // An error in one script is logged and the frame goes on, as in Unity.
        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }

        internal static void Call(object target, string method, object value)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            try { m?.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Throw(e.InnerException); }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount;
    }

    public class Button : Behaviour { public bool interactable = true; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => PlayerLoop.Load(sceneBuildIndex);
    }
}
