// Stand-in for the Unity 4 engine (UnityEngine.dll), which can't run here: no renderer, no sound, no physics
// engine. It holds only the members that the scripts in src/ call, and one host side, Scene, that does the part
// of Unity's player loop: it puts objects in the scene, runs a frame and clears the scene for a new run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static void Destroy(Object obj, float t = 0) => Scene.Destroy((GameObject)obj, Time.time + t);
        /// <summary>
        /// Given a component, this throws on the cast to GameObject, unlike Unity, which keeps the
        /// component's whole object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        /// <summary>
        /// Only this object's own components are copied, not the objects below it, unlike Unity,
        /// which copies the whole hierarchy; each copy is a MemberwiseClone, so reference fields
        /// are shared with the original.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject from = (GameObject)original, copy = new GameObject(from.name + "(Clone)") { tag = from.tag };
            copy.components.Clear();
            foreach (Component c in from.components)
                copy.Add((Component)c.MemberwiseClone());
            copy.transform = (Transform)copy.components[0];
            copy.transform.position = position;
            copy.transform.localRotation = rotation;
            Scene.Add(copy);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) { this.name = name; transform = Add(new Transform()); }
        /// <summary>
        /// Only this object's own flag changes: the objects below it keep updating and stay
        /// findable, unlike Unity, where deactivating a parent makes its children inactive too.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new() => Add(new T());
        internal T Add<T>(T component) where T : Component { component.gameObject = this; components.Add(component); return component; }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public static GameObject Find(string name) => Scene.objects.FirstOrDefault(g => g.activeSelf && g.name == name);

        // Calls the method by name on every behaviour of this object and of the objects below it.
        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            foreach (GameObject g in Scene.objects.ToArray())
                for (Transform t = g.transform; t != null; t = t.parent)
                    if (t == transform) { Scene.Call(g, methodName); break; }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public AudioSource audio => gameObject.GetComponent<AudioSource>();
        public GUIText guiText => gameObject.GetComponent<GUIText>();
        public GUITexture guiTexture => gameObject.GetComponent<GUITexture>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Scene.Resume(this, routine);
        public void StartCoroutine_Auto(IEnumerator routine) => Scene.Resume(this, routine);
    }

    public class Transform : Component
    {
        public Vector3 position, localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation;
        public Transform parent;
        /// <summary>
        /// The parent's rotation is ignored, unlike Unity, where rotation combines the rotations of
        /// every parent.
        /// </summary>
        public Quaternion rotation => localRotation;
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation.eulerAngles += new Vector3(xAngle, yAngle, zAngle);
    }

    // Every collider is a sphere round its transform.
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    // Looks along +z from its position, whatever its rotation.
    public class Camera : Component
    {
        public float fieldOfView = 60;
        public static Camera main => Scene.objects.Where(g => g.activeSelf && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault();

        public Ray ScreenPointToRay(Vector3 position)
        {
            float perPixel = (float)Math.Tan(fieldOfView * Math.PI / 360) / (Screen.height / 2f);
            Vector3 through = new Vector3((position.x - Screen.width / 2f) * perPixel, (position.y - Screen.height / 2f) * perPixel, 1);
            return new Ray { origin = transform.position, direction = through.normalized };
        }
    }

    // Plays nothing: it keeps the clips it was given, in order.
    public class AudioSource : Component
    {
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class Texture : Object
    {
    }

    // Its pixel rectangle on the screen is its pixelInset.
    public class GUITexture : Component
    {
        public Texture texture;
        public Rect pixelInset;
        public bool HitTest(Vector3 screenPosition) => gameObject.activeSelf && pixelInset.Contains(screenPosition);
    }

    public class GUIText : Component
    {
        public string text;
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HideInInspector : Attribute
    {
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3();
        public Vector3 normalized => this * (1 / (float)Math.Sqrt(Dot(this, this)));
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    // Keeps its Euler angles only: nothing in the scripts turns a vector by it.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector3 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        // The nearest active collider on the ray within the distance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit { distance = distance };
            foreach (Collider c in Scene.objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<Collider>()))
            {
                Vector3 to = c.transform.position - ray.origin;
                float along = Vector3.Dot(to, ray.direction), miss = Vector3.Dot(to, to) - along * along;
                float at = along - (float)Math.Sqrt(c.radius * c.radius - miss);
                if (miss <= c.radius * c.radius && at >= 0 && at <= hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = at };
            }
            return hitInfo.collider != null;
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
    }

    public static class Screen
    {
        public static int width = 800, height = 480;
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum SendMessageOptions { DontRequireReceiver }

    public struct Touch
    {
        public Vector3 position;
        public TouchPhase phase;
    }

    // The host sets this frame's touches and held keys.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static KeyCode[] keys = new KeyCode[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => Array.IndexOf(keys, key) >= 0;
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static void Save() { }
        public static void DeleteAll() => ints.Clear();
    }

    // There are no level files here: loading a level clears the scene but for what DontDestroyOnLoad kept, and
    // the host builds the new level. A level loaded by name has no number (-1).
    public static class Application
    {
        public static int loadedLevel;
        public static string loadedLevelName;
        public static void LoadLevel(int index) { loadedLevel = index; loadedLevelName = index.ToString(); Scene.Load(); }
        public static void LoadLevel(string name) { loadedLevel = -1; loadedLevelName = name; Scene.Load(); }
    }

    // The host side, as Unity's player loop: not a Unity member.
    public static class Scene
    {
        public static float frameLength = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float wake)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly Dictionary<GameObject, float> destroys = new Dictionary<GameObject, float>();

        // Puts the object in the scene and wakes it.
        public static void Add(GameObject go)
        {
            objects.Add(go);
            Call(go, "Awake");
        }

        // One frame: time, then Start and Update, then the coroutines and destroys that are due.
        public static void Step()
        {
            Time.deltaTime = frameLength * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (GameObject go in objects.ToArray())
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                    if (go.activeSelf && !go.destroyed)
                    {
                        if (!b.started)
                        {
                            b.started = true;
                            Call(b, "Start");
                        }
                        Call(b, "Update");
                    }
            foreach (var r in routines.ToArray())
                if (r.wake <= Time.time && routines.Remove(r) && !r.owner.destroyed)
                    Resume(r.owner, r.routine);
            foreach (GameObject go in destroys.Where(d => d.Value <= Time.time).Select(d => d.Key).ToArray())
                Kill(go);
        }

        // A new run: no objects, no PlayerPrefs, time from 0.
        public static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
                Kill(go);
            routines.Clear();
            destroys.Clear();
            PlayerPrefs.DeleteAll();
            Time.time = 0;
            Time.timeScale = 1;
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            // Only a WaitForSeconds may be yielded here: yielding null throws
            // NullReferenceException and any other value throws InvalidCastException, unlike
            // Unity, where null waits one frame.
            if (routine.MoveNext())
                routines.Add((owner, routine, Time.time + ((WaitForSeconds)routine.Current).seconds));
        }

        // The delay counts from the first call.
        internal static void Destroy(GameObject go, float due) => destroys[go] = destroys.TryGetValue(go, out float first) ? Math.Min(first, due) : due;

        internal static void Load()
        {
            foreach (GameObject go in objects.Where(g => !g.kept).ToArray())
                Kill(go);
            foreach (GameObject go in objects.ToArray())
                Call(go, "OnLevelWasLoaded", Application.loadedLevel);
        }

        /// <summary>
        /// No OnDisable or OnDestroy is called and the objects below stay in the scene, unlike
        /// Unity, which calls OnDestroy and destroys children with their parent.
        /// </summary>
        static void Kill(GameObject go)
        {
            objects.Remove(go);
            destroys.Remove(go);
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
        }

        // Found by name, as Unity does.
        internal static void Call(GameObject go, string method, params object[] args)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                Call(b, method, args);
        }

        static void Call(MonoBehaviour b, string method, params object[] args) => b.GetType().GetMethod(method)?.Invoke(b, args);
    }
}
