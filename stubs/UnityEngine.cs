// Plain stand-in for the Unity engine: only the members that src/, example/ and tests/ call. No
// rendering, no sound and no real physics; each part holds what it is given. Host.cs runs it.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static void Destroy(Object obj)
        {
            if (obj && !Host.destroyQueue.Contains(obj))
            {
                Host.destroyQueue.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component
        {
            T component = System.Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            Host.Added(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal void Collect<T>(List<T> found)
        {
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found);
            }
        }
    }

    public class Component : Object
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            gameObject.Collect(found);
            return found.ToArray();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            if (Host.Advance(coroutine))
            {
                Host.coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.stopped = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float resumeAt;
        internal bool stopped;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Position is the parent's position plus localPosition; there is no rotation or scale.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion rotation;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);

        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override bool Equals(object other) => other is Vector2 v && v == this;
        public override int GetHashCode() => (x, y).GetHashCode();
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }
    }

    public struct Quaternion
    {
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color32 Lerp(Color32 a, Color32 b, float t)
        {
            return new Color32((byte)Mathf.Lerp(a.r, b.r, t), (byte)Mathf.Lerp(a.g, b.g, t),
                (byte)Mathf.Lerp(a.b, b.b, t), (byte)Mathf.Lerp(a.a, b.a, t));
        }

        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

        private static byte ToByte(float f) => (byte)System.Math.Round(System.Math.Clamp(f, 0f, 1f) * 255f);
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * System.Math.Clamp(t, 0f, 1f);

        public static float PingPong(float t, float length)
        {
            float repeated = t - (float)System.Math.Floor(t / (length * 2f)) * length * 2f;
            return length - System.Math.Abs(repeated - length);
        }
    }

    public static class Time
    {
        public static float deltaTime => 1f / 60f;
        public static float time => Host.frame * deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Finds a file of the asked name, any extension, in the Resources folder beside the program.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(System.AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists(folder) || Directory.GetFiles(folder, path + ".*").Length == 0)
            {
                return null;
            }
            T loaded = System.Activator.CreateInstance<T>();
            loaded.name = path;
            return loaded;
        }
    }

    public class AnimationCurve
    {
        private readonly Vector2[] keys;

        private AnimationCurve(params Vector2[] keys)
        {
            this.keys = keys;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Vector2(timeStart, valueStart), new Vector2(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            for (int i = 1; i < keys.Length; i++)
            {
                if (time < keys[i].x)
                {
                    return Mathf.Lerp(keys[i - 1].y, keys[i].y, (time - keys[i - 1].x) / (keys[i].x - keys[i - 1].x));
                }
            }
            return keys[keys.Length - 1].y;
        }
    }

    public enum KeyCode
    {
        A,
        K,
        L,
        S
    }

    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class HideInInspector : System.Attribute
    {
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
    }

    public class RenderTexture : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name) => floats.GetValueOrDefault(name);
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Component
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public void SetPositions(Vector3[] positions)
        {
            positions.CopyTo(this.positions, 0);
        }
    }

    public class Animator : Behaviour
    {
        public string currentState { get; private set; }

        public void Play(string stateName)
        {
            currentState = stateName;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool playOnAwake;

        public bool isPlaying { get; private set; }

        private void Awake()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
    }

    /// <summary>
    /// A collider is a box in the plane; two touch while their boxes overlap.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal abstract (Vector2 min, Vector2 max) Box();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override (Vector2 min, Vector2 max) Box()
        {
            Vector3 p = transform.position;
            return (new Vector2(p.x - size.x / 2f, p.y - size.y / 2f), new Vector2(p.x + size.x / 2f, p.y + size.y / 2f));
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        private Vector2[] edge = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public float edgeRadius;

        public Vector2[] points
        {
            get => (Vector2[])edge.Clone();
            set => edge = (Vector2[])value.Clone();
        }

        public bool SetPoints(List<Vector2> points)
        {
            edge = points.ToArray();
            return true;
        }

        internal override (Vector2 min, Vector2 max) Box()
        {
            Vector3 p = transform.position;
            return (new Vector2(p.x + edge.Min(v => v.x) - edgeRadius, p.y + edge.Min(v => v.y) - edgeRadius),
                new Vector2(p.x + edge.Max(v => v.x) + edgeRadius, p.y + edge.Max(v => v.y) + edgeRadius));
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToList())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene is loaded at the start of the next frame.
        /// </summary>
        public static void LoadSceneAsync(string sceneName)
        {
            Host.pendingScene = sceneName;
        }
    }
}

namespace UnityEngine.Playables
{
    public class PlayableAsset : ScriptableObject
    {
        public double duration;
    }

    /// <summary>
    /// Plays one asset at a time; it stops by itself once the asset's duration has passed.
    /// </summary>
    public class PlayableDirector : Behaviour
    {
        private double time;
        private bool playing;

        public PlayableAsset playableAsset;

        public event System.Action<PlayableDirector> played;
        public event System.Action<PlayableDirector> stopped;

        public void Play()
        {
            time = 0;
            playing = true;
            played?.Invoke(this);
        }

        public void Play(PlayableAsset asset)
        {
            playableAsset = asset;
            Play();
        }

        private void Update()
        {
            if (playing && (time += Time.deltaTime) >= playableAsset.duration)
            {
                playing = false;
                stopped?.Invoke(this);
            }
        }
    }
}

// GameManager imports these two and uses nothing from them. A namespace reaches another assembly
// only through a type in it, so each holds one that nothing uses.
namespace UnityEngine.Rendering
{
    internal class RenderPipeline
    {
    }
}

namespace UnityEngine.Rendering.Universal
{
    internal class UniversalRenderPipeline
    {
    }
}
