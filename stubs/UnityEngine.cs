// Stand-in for the Unity engine: only the members that src/ calls, plus what a host needs to load
// a scene by build index, step a frame, press a key and make two objects touch. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Casts to GameObject, so a component passed here throws, unlike Unity, which keeps the
        /// component's whole object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { ((GameObject)target).kept = true; }

        // A component is removed from its object, and an object from the scene, at the end of the frame.
        public static void Destroy(Object obj) { SceneManager.destroyed.Add(obj); }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf = true;
        public bool kept;
        public List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            SceneManager.objects.Add(this);
        }

        /// <summary>
        /// Only sets the flag, unlike Unity, where activating or deactivating runs Awake, OnEnable
        /// or OnDisable.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) { return SceneManager.objects.Find(o => o.name == name && o.activeSelf); }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Calls methodName after time seconds of scaled time.
        public void Invoke(string methodName, float time) { SceneManager.invokes.Add((this, methodName, SceneManager.clock + time)); }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent;

        public void SetParent(Transform parent) { this.parent = parent; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color red { get { return new Color { r = 1, a = 1 }; } }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) { return ints.TryGetValue(key, out int value) ? value : 0; }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
    }

    public static class Application
    {
        public static int loadedLevel;
        public static void LoadLevel(int index) { SceneManager.Load(index); }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine("log: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Only logs the clip's name, unlike Unity, which plays the sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { Debug.Log("sound " + clip.name); }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true for good here, while in Unity it turns false once the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }

    public class MeshCollider : Behaviour { }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color;
    }
}

namespace UnityEngine.SceneManagement
{
    // The player's part: scenes by build index, frames, invokes and contacts.
    public static class SceneManager
    {
        public const float frame = 1f / 64;
        public static Action[] scenes = new Action[0];
        public static List<GameObject> objects = new List<GameObject>();
        public static List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        public static List<Object> destroyed = new List<Object>();
        public static float clock;
        public static int sceneStart;
        static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static int pending = -1;

        // A fresh start: nothing left from before, then build index 0.
        public static void Start(params Action[] buildScenes)
        {
            scenes = buildScenes;
            objects.Clear(); invokes.Clear(); destroyed.Clear(); started.Clear(); Input.down.Clear();
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1;
            clock = 0;
            Load(0);
            EndFrame();
        }

        public static void Load(int index)
        {
            if (index < 0 || index >= scenes.Length) Debug.LogError("Scene with build index " + index + " is not in the build");
            else pending = index;
        }

        // The behaviours of active objects, from the object at index `from` on.
        static IEnumerable<MonoBehaviour> Live(int from = 0) { return objects.Skip(from).Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList(); }

        static void Send(MonoBehaviour target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null) info.Invoke(target, args);
        }

        // One frame: Start where it has not run, Update, then the invokes that are due.
        public static void Step()
        {
            foreach (MonoBehaviour b in Live().Where(b => b.enabled && started.Add(b))) Send(b, "Start");
            Time.deltaTime = frame * Time.timeScale;
            clock += Time.deltaTime;
            foreach (MonoBehaviour b in Live().Where(b => b.enabled)) Send(b, "Update");
            foreach (var i in invokes.Where(i => i.due <= clock).ToList())
            {
                invokes.Remove(i);
                Send(i.target, i.method);
            }
            Input.down.Clear();
            EndFrame();
        }

        // End of a frame or click: destroyed components and objects go, and a requested scene loads.
        public static void EndFrame()
        {
            foreach (Object o in destroyed)
            {
                if (o is Component c) { c.gameObject.components.Remove(c); continue; }
                int at = objects.IndexOf((GameObject)o);
                if (at < 0) continue;
                objects.RemoveAt(at);
                invokes.RemoveAll(i => i.target.gameObject == o);
                if (at < sceneStart) sceneStart--;   // a kept object from before the scene
            }
            destroyed.Clear();
            if (pending < 0) return;
            int index = pending;
            pending = -1;
            objects.RemoveAll(o => !o.kept);
            invokes.RemoveAll(i => !objects.Contains(i.target.gameObject));
            Application.loadedLevel = index;
            sceneStart = objects.Count;
            scenes[index]();
            foreach (MonoBehaviour b in Live(sceneStart)) Send(b, "Awake");
        }

        // Two objects touch: when both are active, each one's behaviours hear of the other.
        public static void Touch(GameObject a, GameObject b)
        {
            // Here any two active objects touch, whereas Unity sends OnCollisionEnter only between
            // colliders where a non-kinematic Rigidbody is involved.
            if (!a.activeSelf || !b.activeSelf) return;
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                foreach (MonoBehaviour m in self.components.OfType<MonoBehaviour>().ToList()) Send(m, "OnCollisionEnter", new Collision { gameObject = other });
        }
    }
}
