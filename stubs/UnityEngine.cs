// Stand-in for the Unity engine (UnityEngine), which no registry serves: a plain replacement of the
// members that the scripts in src/ call and that the host in example/ needs to do Unity's part, under
// Unity's names. It draws, plays and simulates nothing; PlayerLoop is its one piece with no Unity name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using StbImageSharp;

namespace UnityEngine
{
    /// <summary>
    /// The running scene and its frames: Start before a component's first Update, Update, the
    /// coroutines, then the Destroys and a scene load that was asked for.
    /// </summary>
    public static class PlayerLoop
    {
        public static readonly List<GameObject> Scene = new List<GameObject>();
        public static Action<string> Build;

        internal static readonly List<Object> destroyed = new List<Object>();
        internal static readonly List<IEnumerator> routines = new List<IEnumerator>();
        internal static string level;

        /// <summary>
        /// Ends the running scene, has the host build the named one, then runs OnEnable for its
        /// active components once all of its objects exist.
        /// </summary>
        public static void Load(string name)
        {
            Scene.Clear();
            routines.Clear();
            Build(name);
            foreach (GameObject gameObject in Scene.Where(o => o.activeInHierarchy).ToList())
            {
                gameObject.SendMessage("OnEnable");
            }
        }

        /// <summary>
        /// Runs one frame of 1/60 s scaled time with the given touch, which begins in it, or button
        /// or key down.
        /// </summary>
        public static void Frame(Vector2? touch = null, string button = null)
        {
            Input.touch = touch;
            Input.button = button;
            foreach (Rigidbody2D body in Components<Rigidbody2D>())
            {
                body.totalForce = new Vector2();
            }
            foreach (MonoBehaviour behaviour in Components<MonoBehaviour>().ToList())
            {
                if (!behaviour.enabled || !behaviour.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    IEnumerator routine = behaviour.Call("Start", null) as IEnumerator;
                    if (routine != null)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
                behaviour.Call("Update", null);
            }
            foreach (IEnumerator routine in routines.ToList())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                if (wait != null && (wait.seconds -= Time.deltaTime) > 0)
                {
                    continue;
                }
                routines.Remove(routine);
                Step(routine);
            }
            Scene.RemoveAll(destroyed.Contains);
            destroyed.Clear();
            Input.touch = null;
            Input.button = null;
            if (level != null)
            {
                string name = level;
                level = null;
                Load(name);
            }
        }

        // Runs a coroutine to its next yield and keeps it while it has one. A WWW is done when
        // made, so one that yields it goes on in the next frame, as after null.
        internal static void Step(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                routines.Add(routine);
            }
        }

        internal static IEnumerable<T> Components<T>()
        {
            return Scene.SelectMany(o => o.components).OfType<T>();
        }

        // The enabled collider on an active object whose box holds the point, the one nearest the
        // camera (lowest z) first.
        internal static T Hit<T>(Vector2 point, Func<T, bool> enabled, Func<T, Vector2> size) where T : Component
        {
            return Components<T>()
                .Where(c => c.gameObject.activeInHierarchy && enabled(c)
                    && Math.Abs(point.x - c.transform.position.x) * 2 <= size(c).x
                    && Math.Abs(point.y - c.transform.position.y) * 2 <= size(c).y)
                .OrderBy(c => c.transform.position.z)
                .FirstOrDefault();
        }
    }

    public class Object
    {
        public static void Destroy(Object obj)
        {
            // Only GameObjects are dropped from the scene at the end of the frame. Destroying a
            // component removes nothing in this stub, unlike Unity, which removes that component.
            PlayerLoop.destroyed.Add(obj);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.tag = original.tag;
            clone.transform.localPosition = position;
            clone.transform.localScale = original.transform.localScale;
            clone.transform.rotation = rotation;
            // Only the object's own components are shallow-copied. Child objects are not cloned,
            // unlike Unity, which copies the whole hierarchy.
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            clone.SendMessage("OnEnable");
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.Scene.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Deactivating sends no OnDisable in this stub, unlike Unity.
            bool enabling = value && !activeSelf;
            activeSelf = value;
            if (enabling && activeInHierarchy)
            {
                SendMessage("OnEnable");
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // The new component gets no Awake or OnEnable here, unlike Unity's AddComponent.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name)
        {
            return PlayerLoop.Scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>
        /// Calls the method of that name, private ones included, on each enabled script of the object.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
            {
                behaviour.Call(methodName, value);
            }
        }

        public override string ToString()
        {
            return name + " (UnityEngine.GameObject)";
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;

        public Vector3 position
        {
            // Only parent offsets add up here. Parent rotation and scale are ignored, unlike
            // Unity's world position.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.Step(routine);
        }

        internal object Call(string message, object value)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                return null;
            }
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            return method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime
        {
            // A fixed 1/60 s scaled by timeScale, unlike Unity, where deltaTime follows the real
            // frame time.
            get { return timeScale / 60; }
        }
    }

    public static class Input
    {
        internal static Vector2? touch;
        internal static string button;

        public static int touchCount
        {
            get { return touch == null ? 0 : 1; }
        }

        public static Vector3 mousePosition
        {
            // With no touch this throws, because Nullable.Value is read on null. Unity always
            // returns the last mouse position.
            get { return new Vector3(touch.Value.x, touch.Value.y, 0); }
        }

        public static Touch GetTouch(int index)
        {
            // The index is ignored and the phase is always Began, unlike Unity.
            return new Touch { position = touch.Value, phase = TouchPhase.Began };
        }

        public static bool GetMouseButtonDown(int button)
        {
            // The button number is ignored, so any button reads as down whenever there is a touch,
            // unlike Unity.
            return touch != null;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttonName == "Fire1" ? touch != null : buttonName == button;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key.ToString() == button;
        }
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum TouchPhase { Began }

    public enum KeyCode { Escape }

    public static class Screen
    {
        public static int width;
        public static int height;
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate;
        public static event Action quitting;

        public static void OpenURL(string url)
        {
            // Only prints the URL; Unity opens it.
            Console.WriteLine("OpenURL " + url);
        }

        public static void LoadLevel(string name)
        {
            PlayerLoop.level = name;
        }

        public static void Quit()
        {
            // Only raises quitting; the process keeps running, unlike Unity's Quit.
            if (quitting != null)
            {
                quitting();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Mathf
    {
        /// <summary>
        /// One step of a critically damped spring toward the target: with w = 2 / smoothTime, c the
        /// offset and v the velocity, the offset after t is (c + (v + w c) t) e^(-w t).
        /// </summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float omega = 2 / smoothTime;
            float offset = current - target;
            float push = currentVelocity + omega * offset;
            float t = Time.deltaTime;
            float decay = (float)Math.Exp(-omega * t);
            currentVelocity = (currentVelocity - omega * push * t) * decay;
            return target + (offset + push * t) * decay;
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>
        /// max is left out; for min above max it gives max + 1 to min.
        /// </summary>
        public static int Range(int min, int max)
        {
            return min <= max ? generator.Next(min, max) : generator.Next(max + 1, min + 1);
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

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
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

    /// <summary>
    /// Holds no rotation, so a rotation copied or set through Quaternion has no effect.
    /// </summary>
    public struct Quaternion
    {
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                return PlayerLoop.Components<Camera>()
                    .FirstOrDefault(c => c.enabled && c.tag == "MainCamera" && c.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// 100 pixels a unit, the screen's centre on the camera, pointing along +z.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 offset = new Vector3((position.x - Screen.width / 2f) / 100, (position.y - Screen.height / 2f) / 100, 0);
            return new Ray(transform.position + offset, new Vector3(0, 0, 1));
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored: only boxes that contain the origin are hit, and size is
            // not scaled by the transform, unlike Unity, which casts along the direction.
            return new RaycastHit2D { collider = PlayerLoop.Hit<BoxCollider2D>(origin, c => c.enabled, c => c.size) };
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// The same test as Physics2D's for BoxCollider boxes, a box's size times its transform's
        /// localScale.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // The direction and maxDistance are ignored, unlike Unity.
            hitInfo = new RaycastHit
            {
                collider = PlayerLoop.Hit<BoxCollider>(ray.origin, c => c.enabled,
                    c => new Vector2(c.size.x * c.transform.localScale.x, c.size.y * c.transform.localScale.y))
            };
            return hitInfo.collider != null;
        }
    }

    /// <summary>
    /// No physics is simulated: forces only add up in totalForce for the frame, and collisions come
    /// from the host through SendMessage.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public Vector2 totalForce;

        public void AddForce(Vector2 force)
        {
            totalForce += force;
        }
    }

    public class Animation : Behaviour
    {
        string playing;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                if (!states.ContainsKey(name))
                {
                    states[name] = new AnimationState();
                }
                return states[name];
            }
        }

        public void Play()
        {
            playing = string.Empty;
        }

        public void Play(string animation)
        {
            playing = animation;
        }

        public void Stop()
        {
            playing = null;
        }

        public bool IsPlaying(string name)
        {
            return playing == name;
        }
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Plays nothing: the body is empty.
        /// </summary>
        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission;
    }

    public class GUIText : Behaviour
    {
        public string text;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The texture, rect and pivot are ignored, and an empty sprite is returned.
            return new Sprite();
        }
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A real HTTP GET, made at once with a short timeout: it has ended, well or not, when the
    /// constructor returns. A failed request leaves text empty.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly byte[] bytes = new byte[0];

        public WWW(string url)
        {
            try
            {
                bytes = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
            }
        }

        public bool isDone
        {
            get { return true; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>
        /// The image decoded from the bytes; bytes that are no image give an 8x8 texture, as Unity's
        /// question-mark texture.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                try
                {
                    ImageResult image = ImageResult.FromMemory(bytes);
                    return new Texture2D(image.Width, image.Height);
                }
                catch (Exception)
                {
                    return new Texture2D(8, 8);
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
