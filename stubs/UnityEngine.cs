// Stand-in for the Unity engine (UnityEngine and UnityEngine.Events): only the members the game
// calls, doing their work on a plain tree of objects. Engine is the part the host drives: it runs
// frames of 1/60 s (Start, Update, coroutines, tweens) and clears the world for a scene loaded afresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            DG.Tweening.Tweener.running.Clear();
            Time.frameCount = 0;
        }

        public static void Run(float seconds)
        {
            for (int frames = (int)Math.Round(seconds * 60); frames > 0; frames--)
            {
                Time.frameCount++;
                foreach (MonoBehaviour behaviour in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray())
                {
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        behaviour.Call("Start");
                    }
                    behaviour.Call("Update");
                }
                foreach (Coroutine coroutine in coroutines.ToArray())
                {
                    coroutine.Step();
                }
                DG.Tweening.Tweener.StepAll();
            }
        }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Every frame lasts exactly 1/60 s here; Unity's deltaTime varies with the real frame
        /// time.
        /// </summary>
        public static float deltaTime => 1 / 60f;
        public static float time => frameCount / 60f;
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        /// <summary>
        /// Destruction is immediate and only for GameObjects; Unity defers it to the end of the
        /// frame and also destroys a component passed in, which this ignores.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.SetParent(null);
                gameObject.Kill();
            }
        }
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Matches the name only; Unity's GameObject.Find treats a name containing '/' as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.Awake();
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Only Awake is raised; Unity also calls OnEnable and OnDisable when activity changes.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (!wasActive && activeInHierarchy)
            {
                Wake();
            }
        }

        // Awake runs once, when the object is first active in the hierarchy.
        private void Wake()
        {
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                behaviour.Awake();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) child.gameObject.Wake();
            }
        }

        internal void Kill()
        {
            destroyed = true;
            Engine.objects.Remove(this);
            components.ForEach(c => c.destroyed = true);
            transform.children.ForEach(c => c.gameObject.Kill());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// localPosition stays as it was; Unity's SetParent keeps the world position by default and
        /// recomputes localPosition.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        // Finds a descendant by a path of names ("a/b"), active or not.
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string name in path.Split('/'))
            {
                found = found.children.FirstOrDefault(c => c.gameObject.name == name);
                if (found == null) return null;
            }
            return found;
        }
    }

    public class MonoBehaviour : Component
    {
        private bool awoken;
        internal bool started;

        internal void Awake()
        {
            if (awoken) return;
            awoken = true;
            Call("Awake");
        }

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>
        /// On an inactive object the coroutine is dropped silently at its first step, where Unity
        /// logs an error and does not start it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) => Engine.coroutines.Remove(coroutine);
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        private int resumeFrame;
        private float resumeTime;

        // Runs to the next yield once it is due: null waits a frame, WaitForSeconds its time.
        internal void Step()
        {
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Engine.coroutines.Remove(this);
            }
            else if (Time.frameCount >= resumeFrame && Time.time >= resumeTime - 0.0001f)
            {
                if (!routine.MoveNext())
                {
                    Engine.coroutines.Remove(this);
                    return;
                }
                resumeFrame = Time.frameCount + 1;
                resumeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Camera : Component
    {
        public Color backgroundColor;
        /// <summary>
        /// Returns the first active Camera of any tag; Unity's Camera.main looks only for a camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public override string ToString() => "Camera background " + backgroundColor;
    }

    // Prints what the player hears; nothing while muted.
    public class AudioSource : Component
    {
        public bool mute;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Hear(gameObject.name + " plays");
        }

        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => Hear(clip.name);

        private void Hear(string sound)
        {
            if (!mute) Console.WriteLine("♪ " + sound);
        }

        public override string ToString() => "AudioSource" + (isPlaying ? " playing" : "") + (mute ? " mute" : "");
    }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    // Loads the files of the game's Resources folder, copied beside the built game.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            T asset = new T { name = Path.GetFileName(path) };
            if (asset is TextAsset textAsset) textAsset.text = File.ReadAllText(file);
            return asset;
        }
    }

    // Kept in a file beside the program, so progress survives a restart.
    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, int> values;
        private static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        private static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public class Animation : Component
    {
        private string clip;
        public bool isPlaying => clip != null;
        public void Play() => Play("default");
        public void Play(string animation) => clip = animation;
        public void Stop() => clip = null;
        public override string ToString() => "Animation " + (clip ?? "stopped");
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public override string ToString() => "ParticleSystem" + (isPlaying ? " playing" : "");
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public override string ToString() => "#" + string.Concat(new[] { r, g, b, a }.Select(v => ((int)Math.Round(v * 255)).ToString("X2")));
    }

    public record struct Color32(byte r, byte g, byte b, byte a)
    {
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public record struct Vector2(float x, float y);

    public record struct Vector3(float x, float y, float z = 0)
    {
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator *(Vector3 v, float k) => new Vector3(v.x * k, v.y * k, v.z * k);
        public override string ToString() => $"({x}, {y})";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => calls.ToList().ForEach(call => call());
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => calls.ToList().ForEach(call => call(arg0));
    }
}
