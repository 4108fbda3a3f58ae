// A stand-in for the Unity engine, which cannot run here: only the members that the game's scripts
// and example/ call. Loop takes the place of the engine's own loop, one fixed step per call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 right => new(1, 0);
        public static Vector3 left => new(-1, 0);
        public static Vector3 up => new(0, 1);
        public static Vector3 down => new(0, -1);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // The copy keeps the original's name, whereas Unity names it with a (Clone) suffix, so
            // here a copy cannot be told from its prefab by name.
            var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            foreach (var component in original.components)
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (var child in original.transform.children) Instantiate(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>
        /// Only a GameObject is accepted, whereas Unity's Destroy also removes a lone component;
        /// and Unity always waits until after the current update loop, while here a call between
        /// steps removes the object at once.
        /// </summary>
        public static void Destroy(Object obj) => Loop.Destroy((GameObject)obj);
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new();
        internal List<Component> components = new();
        internal bool active = true;
        /// <summary>
        /// Any string is taken as a tag, and FindGameObjectsWithTag gives an empty array for an
        /// unknown one; Unity throws for a tag that is not defined in both cases.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            all.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent?.gameObject.activeInHierarchy ?? true);

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    // Position only: the world position is the parent's plus the local one.
    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new();
        public Vector3 localPosition;

        public Vector3 position => parentTransform == null ? localPosition : parentTransform.position + localPosition;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                var world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
                localPosition = value == null ? world : world - value.position;
            }
        }

        public Transform GetChild(int index) => children[index];

        public void Translate(Vector3 translation) => localPosition += translation;
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Loop.Resume(this, routine);
    }

    // A box of the given size, centred on its object's position.
    public class Collider2D : Component
    {
        public Vector3 size;

        /// <summary>
        /// Any two overlapping boxes meet, unlike Unity, where OnTriggerEnter2D needs a trigger
        /// collider and a Rigidbody2D on one of the pair; boxes that only share an edge do not
        /// meet.
        /// </summary>
        internal bool Touches(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2;
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Random
    {
        static readonly System.Random random = new();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Only raises quitting; Unity also ends the player.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    // Kept in a plain text file of key=value lines.
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";

        static Dictionary<string, int> Read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new();

        public static int GetInt(string key) => Read().TryGetValue(key, out var value) ? value : 0;

        /// <summary>
        /// Writes the file on every call, where Unity holds the value in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    // The engine's loop. Each Step runs Start on new scripts, FixedUpdate, OnTriggerEnter2D for
    // colliders that start to overlap, the coroutines that are due, and then that step's destroys.
    public static class Loop
    {
        static double now;
        static bool stepping;
        static HashSet<MonoBehaviour> started = new();
        static HashSet<(Collider2D, Collider2D)> touching = new();
        static List<(MonoBehaviour owner, IEnumerator routine, double due)> waiting = new();
        static List<GameObject> doomed = new();

        // Empties the scene, so that a fresh one can be loaded.
        public static void Clear()
        {
            GameObject.all.Clear();
            waiting.Clear();
        }

        static List<GameObject> Live() => GameObject.all.Where(g => g.activeInHierarchy).ToList();

        // Messages are found by name, private ones too; Start runs first on a script that has not started.
        static void Send(GameObject target, string message, params object[] args)
        {
            foreach (var script in target.components.OfType<MonoBehaviour>().ToList())
            {
                if (started.Add(script)) Call(script, "Start");
                if (message != null) Call(script, message, args);
            }
        }

        static void Call(MonoBehaviour script, string method, params object[] args) =>
            script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);

        // Runs Start on each new script of the objects active in the hierarchy, as at a frame's end.
        public static void StartNew()
        {
            foreach (var g in Live()) Send(g, null);
        }

        public static void Step()
        {
            stepping = true;
            now += Time.fixedDeltaTime;
            StartNew();
            foreach (var g in Live()) Send(g, "FixedUpdate");

            var colliders = Live().Select(g => g.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            var before = touching;
            touching = new();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!a.Touches(b)) continue;
                    touching.Add((a, b));
                    if (before.Contains((a, b))) continue;
                    Send(a.gameObject, "OnTriggerEnter2D", b);
                    Send(b.gameObject, "OnTriggerEnter2D", a);
                }
            }

            foreach (var wait in waiting.Where(w => w.due <= now + 1e-4).ToList())
            {
                waiting.Remove(wait);
                Resume(wait.owner, wait.routine);
            }
            stepping = false;
            doomed.ForEach(Destroy);
            doomed.Clear();
        }

        // Called during a step, the object goes at its end; between steps, at once.
        internal static void Destroy(GameObject target)
        {
            if (stepping)
            {
                doomed.Add(target);
                return;
            }
            target.transform.parent?.children.Remove(target.transform);
            Drop(target);
        }

        static void Drop(GameObject target)
        {
            GameObject.all.Remove(target);
            waiting.RemoveAll(w => w.owner.gameObject == target);
            foreach (var child in target.transform.children) Drop(child.gameObject);
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                waiting.Add((owner, routine, now + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
