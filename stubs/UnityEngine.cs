// Stand-in for the Unity engine and TextMesh Pro, which no registry serves: only the members the
// scripts call, plus the engine's part of running them (messages, frames, coroutines) in Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destruction happens at once in this stub, whereas Unity delays it until the end of the
        /// frame. A Component passed here is ignored, whereas Unity would remove just that
        /// component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is not GameObject go || go.destroyed) return;
            go.SetActive(false);
            foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken)) b.Call("OnDestroy");
            foreach (var c in go.components.Append<Object>(go)) c.destroyed = true;
            Host.objects.Remove(go);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (activeSelf) (c as MonoBehaviour)?.Enable();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (value == activeSelf || destroyed) return;
            activeSelf = value;
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
                if (value) b.Enable(); else b.Disable();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal void Call(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

        internal void Enable()
        {
            if (!awoken) { awoken = true; Call("Awake"); }
            Call("OnEnable");
        }

        internal void Disable()
        {
            Call("OnDisable");
            Host.coroutines.RemoveAll(c => c.owner == this);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) => Host.coroutines.Remove(routine);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float due;
        internal int frame;

        internal void Step()
        {
            if (!routine.MoveNext()) { Host.coroutines.Remove(this); return; }
            due = Host.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
            frame = Host.frame;
        }
    }

    /// <summary>The engine's part: plays frames of game time and unloads the scene.</summary>
    public static class Host
    {
        public static float time;
        internal static int frame;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Lets the given game seconds pass in frames of 0.02 s; at least one frame.</summary>
        public static void Run(float seconds)
        {
            float end = time + seconds;
            do
            {
                time = Math.Min(end, time + 0.02f);
                frame++;
                foreach (var go in objects.ToArray())
                    foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                    {
                        if (!go.activeSelf) break;
                        if (!b.started) { b.started = true; b.Call("Start"); }
                        b.Call("Update");
                    }
                foreach (var c in coroutines.ToArray())
                    if (coroutines.Contains(c) && time >= c.due && frame > c.frame) c.Step();
            } while (time < end);
        }

        public static void Unload()
        {
            foreach (var go in objects.ToArray()) Object.Destroy(go);
        }
    }

    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, string> prefs = File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void SetInt(string key, int value) => prefs[key] = value.ToString();
        public static int GetInt(string key, int defaultValue = 0) =>
            prefs.TryGetValue(key, out var s) && int.TryParse(s, out var v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => prefs[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public static float GetFloat(string key, float defaultValue = 0) =>
            prefs.TryGetValue(key, out var s) && float.TryParse(s, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var s) ? s : defaultValue;
        public static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public static class Application
    {
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    }

    public static class Random
    {
        public static int Range(int minInclusive, int maxExclusive) => System.Random.Shared.Next(minInclusive, maxExclusive);
    }

    public static class Mathf
    {
        public static float Log10(float f) => (float)Math.Log10(f);
    }

    public class Sprite : Object { }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        event Action<T> listeners;
        public void AddListener(Action<T> call) => listeners += call;
        public void RemoveListener(Action<T> call) => listeners -= call;
        public void Invoke(T arg) => listeners?.Invoke(arg);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Slider : Component
    {
        float current;
        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();

        public float value
        {
            get => current;
            // This stub does not clamp the value. Unity's Slider keeps it within minValue and
            // maxValue, which default to 0 and 1.
            set { if (current != value) { current = value; onValueChanged.Invoke(value); } }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        /// <summary>
        /// This stub stores any name and always returns true. Unity returns false and changes
        /// nothing for a parameter that is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Component
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;

        /// <summary>The host's part: the clip reaches its end.</summary>
        public void ReachEnd() => loopPointReached?.Invoke(this);
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text = "";
    }

    public class TMP_InputField : UnityEngine.Component
    {
        public string text = "";
        public UnityEngine.Events.UnityEvent<string> onEndEdit = new UnityEngine.Events.UnityEvent<string>();
        /// <summary>
        /// An empty body in this stub, whereas Unity ends editing and removes focus from the field.
        /// </summary>
        public void DeactivateInputField() { }
    }
}
