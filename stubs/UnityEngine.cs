// Stands in for the Unity engine: only the members the game's scripts and the host call, doing their
// plain work. No rendering, no physics beyond moving a Rigidbody2D by its velocity, no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        bool destroyed;

        internal virtual bool Alive => !destroyed;

        public static void Destroy(Object obj) { obj.destroyed = true; }

        // A destroyed object compares equal to null, as the engine's do.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !IsAlive(a) && !IsAlive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        static bool IsAlive(Object obj) => obj is not null && obj.Alive;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        internal override bool Alive => base.Alive && gameObject.Alive;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(routine); }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour) Engine.starting.Add(behaviour);
            return component;
        }

        /// <summary>Calls the named method, private ones too, on each of this object's behaviours.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(behaviour, methodName, value);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class SpriteRenderer : Behaviour
    {
        public bool flipX;
        public Material material = new Material();
    }

    public class Material
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) => floats.TryGetValue(property, out var value) ? value : 0;
        public bool HasFloat(string property) => floats.ContainsKey(property);
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The sources played since the host last cleared the list, in order.</summary>
        public static readonly List<AudioSource> played = new List<AudioSource>();

        public void Play() { played.Add(this); }
    }

    public class AudioClip : Object { }

    public class Collider2D : Behaviour { }

    public enum KeyCode { E = 101 }

    public static class Input
    {
        /// <summary>Axis values held by the host until it changes them.</summary>
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>Presses a key for the next frame only.</summary>
        public static void PressKey(KeyCode key) { down.Add(key); }

        internal static void EndFrame() { down.Clear(); }
    }

    public static class Time
    {
        public static readonly float deltaTime = 0.25f;
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host ends when it sees it.</summary>
        public static bool quitRequested;

        public static void Quit() { quitRequested = true; }
    }

    /// <summary>The open scene's objects and the engine's frame, which the host drives.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        static readonly List<IEnumerator> routines = new List<IEnumerator>(), started = new List<IEnumerator>();
        internal static bool inFrame;

        /// <summary>
        /// Start for each new behaviour, Update for each enabled one on a live, active object, then
        /// each Rigidbody2D moves by its velocity, then the coroutines resume in the order started.
        /// </summary>
        public static void Frame()
        {
            inFrame = true;
            foreach (var behaviour in starting.ToList())
            {
                starting.Remove(behaviour);
                Call(behaviour, "Start");
            }
            foreach (var behaviour in Components<MonoBehaviour>())
                if (behaviour.enabled && behaviour.gameObject.activeSelf) Call(behaviour, "Update");
            foreach (var body in Components<Rigidbody2D>())
            {
                var p = body.transform.position;
                body.transform.position = new Vector3(p.x + body.velocity.x * Time.deltaTime, p.y + body.velocity.y * Time.deltaTime, p.z);
            }
            routines.RemoveAll(routine => !routine.MoveNext());
            routines.AddRange(started);
            started.Clear();
            Input.EndFrame();
            inFrame = false;
            SceneManagement.SceneManager.OpenPending();
        }

        /// <summary>Runs the routine at once up to its first yield; it resumes from the next frame on.</summary>
        internal static void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) started.Add(routine);
        }

        internal static void Call(MonoBehaviour behaviour, string methodName, params object[] args)
        {
            behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
        }

        internal static void CloseScene()
        {
            foreach (var obj in objects) Object.Destroy(obj);
            objects.Clear();
            starting.Clear();
            routines.Clear();
            started.Clear();
        }

        static List<T> Components<T>() => objects.Where(obj => obj != null).SelectMany(obj => obj.components.OfType<T>()).ToList();
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The build's scene list, registered by the host: each builds its scene's objects.</summary>
        public static Action[] scenes;
        static int? pending;

        /// <summary>Closes the open scene and opens scene i; during a frame, when that frame ends.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
            if (!Engine.inFrame) OpenPending();
        }

        internal static void OpenPending()
        {
            if (pending is int index)
            {
                pending = null;
                Engine.CloseScene();
                scenes[index]();
            }
        }
    }
}
