// Stand-in for the rest of the Unity engine that the scripts use: values, time, input, log, saved
// preferences, camera, physics components (no simulation: the host reports contacts), animation and
// sound (nothing is drawn or played), and the UI, events and scene management namespaces.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2})", x, y);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity { get { return new Quaternion { w = 1f }; } }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black { get { return new Color(0f, 0f, 0f); } }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color green { get { return new Color(0f, 1f, 0f); } }

        public override string ToString()
        {
            return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp(t, 0f, 1f);
        }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static int Range(int min, int max)
        {
            return _random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // NextDouble is below 1, so max is never returned; Unity's float Random.Range includes
            // max.
            return min + (float)_random.NextDouble() * (max - min);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Plain settable fields here; in Unity time, deltaTime, unscaledDeltaTime and frameCount
        /// are read-only.
        /// </summary>
        public static float time, deltaTime, unscaledDeltaTime, fixedDeltaTime = 0.02f, timeScale = 1f;
        public static int frameCount;
    }

    /// <summary>
    /// Only three keys, numbered 0 to 2; Unity's KeyCode has many more, with Space at 32.
    /// </summary>
    public enum KeyCode { None, Space, D }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        private static bool _mouseDown;

        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDown; }

        /// <summary>For the host: the key goes down and stays held until Release.</summary>
        public static void Press(KeyCode key)
        {
            _held.Add(key);
            _down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            _held.Remove(key);
            _up.Add(key);
        }

        /// <summary>For the host: the left mouse button is clicked in the next frame.</summary>
        public static void Click()
        {
            _mouseDown = true;
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            _mouseDown = false;
        }

        internal static void Clear()
        {
            EndFrame();
            _held.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args)); }

        private static void Write(string level, object message)
        {
            Console.WriteLine(level + ": " + message);
        }
    }

    /// <summary>Kept in PlayerPrefs.json in the working directory, so it outlives the program.</summary>
    public static class PlayerPrefs
    {
        private const string FilePath = "PlayerPrefs.json";

        public static void SetString(string key, string value)
        {
            var prefs = Read();
            prefs[key] = value;
            // The file is rewritten at each set, while Unity writes its store on PlayerPrefs.Save
            // or on quit.
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs));
        }

        public static string GetString(string key)
        {
            return Read().TryGetValue(key, out var value) ? value : "";
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }

        public static void DeleteAll()
        {
            File.Delete(FilePath);
        }

        private static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }
    }

    public static class Application
    {
        /// <summary>The host runs while this is true; Quit ends it.</summary>
        public static bool isPlaying = true;

        public static void Quit()
        {
            // Here Quit only clears a field the host reads; in Unity isPlaying is read-only.
            isPlaying = false;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;

        public static Camera main
        {
            // Matches by tag alone; Unity's Camera.main also requires an enabled camera.
            get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var centre = transform.position;
            // Assumes an orthographic, unrotated camera with a fixed aspect; Unity's handles
            // perspective and rotation.
            return new Vector3(centre.x + (position.x - 0.5f) * 2f * orthographicSize * aspect,
                centre.y + (position.y - 0.5f) * 2f * orthographicSize, centre.z + position.z);
        }
    }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Velocity is only stored: nothing moves the body, unlike Unity's physics.
        /// </summary>
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
        public bool simulated = true;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class Collision2D
    {
        internal Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
    }

    public class Animator : Behaviour
    {
        /// <summary>What the scripts set, kept so it can be read.</summary>
        [NonSerialized] public Dictionary<string, int> Integers = new Dictionary<string, int>();
        [NonSerialized] public List<string> Triggers = new List<string>();

        public void SetInteger(string name, int value)
        {
            Integers[name] = value;
        }

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
        }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    /// <summary>Plays its clip from the moment it is enabled: isPlaying for the clip's length.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        private float _startTime;

        public bool isPlaying { get { return clip != null && Time.time < _startTime + clip.length; } }

        private void OnEnable()
        {
            _startTime = Time.time;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Console.WriteLine("Sound: " + clip.name);
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// A field here, so main.duration can be assigned directly; in Unity main is a property
        /// that must be copied first.
        /// </summary>
        public MainModule main;

        public struct MainModule
        {
            public float duration;
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAs : Attribute
    {
        public FormerlySerializedAs(string oldName) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public Image image;
        public bool interactable = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] private List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray()) listener();
        }

        public override string ToString()
        {
            return "UnityEvent(" + _listeners.Count + " listeners)";
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // Only imported by the scripts: this type just makes the namespace exist.
    internal static class NamespaceMarker { }
}
