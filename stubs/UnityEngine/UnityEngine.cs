// Stand-in for the Unity engine: objects and components, Awake and Start, coroutines over game time,
// PlayerPrefs kept in a file and scene loading, with only the members that src/ and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies the object with its components and their field values; the copy joins the scene and gets its Awake.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name);
            copy.transform.position = position;
            copy.components.AddRange(original.components.Select(c => c.CopyTo(copy)));
            Engine.Scene.Add(copy);
            Engine.Awake(copy.components);
            return copy;
        }

        public static void Destroy(GameObject gameObject)
        {
            Engine.Scene.Remove(gameObject);
            Engine.Waiting.RemoveAll(w => w.Owner.gameObject == gameObject);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform = new Transform();
        public bool activeSelf = true;

        /// <summary>
        /// Objects made while a scene loads belong to it; those made otherwise are prefabs until instantiated.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            if (Engine.Loading)
            {
                Engine.Scene.Add(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component CopyTo(GameObject copy)
        {
            var component = (Component)MemberwiseClone();
            component.gameObject = copy;
            return component;
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)Engine.Find(GetType(), methodName).Invoke(this, null));
        }

        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Transform
    {
        public Vector3 position;
    }

    public struct Vector3
    {
        public float x, y, z;
        public static Vector3 zero => new Vector3();

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color black => new Color { a = 1 };
        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    /// <summary>
    /// The art is a blank placeholder: a sprite is its name.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Animator : Component
    {
        public string lastTrigger;

        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Random
    {
        private static readonly System.Random _Random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return _Random.Next(minInclusive, maxExclusive);
        }
    }

    /// <summary>
    /// Kept as key=value lines in the file that PLAYERPREFS_FILE names, by default PlayerPrefs.txt in the working folder.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string FileName => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

        private static Dictionary<string, int> Read()
        {
            return File.Exists(FileName)
                ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                : new Dictionary<string, int>();
        }

        public static int GetInt(string key)
        {
            return Read().GetValueOrDefault(key);
        }

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(FileName, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application
    {
        /// <summary>
        /// The host's loop runs while this holds.
        /// </summary>
        public static bool isPlaying = true;

        public static void Quit()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// The frame loop: the scene's objects, and the coroutines waiting for game time.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal static readonly List<(MonoBehaviour Owner, IEnumerator Routine, double Wake)> Waiting = new();
        private static readonly List<Component> Starting = new List<Component>();
        internal static bool Loading;
        public static double time;

        internal static MethodInfo Find(Type type, string name)
        {
            return type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
        }

        internal static void Awake(List<Component> components)
        {
            components.ForEach(c => Find(c.GetType(), "Awake")?.Invoke(c, null));
            Starting.AddRange(components);
        }

        internal static void StartPending()
        {
            var starting = Starting.ToList();
            Starting.Clear();
            starting.ForEach(c => Find(c.GetType(), "Start")?.Invoke(c, null));
        }

        /// <summary>
        /// Runs the routine up to its next yield, and has it wait there for its seconds of game time.
        /// </summary>
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Waiting.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }

        /// <summary>
        /// One frame: pending Starts run, game time moves on to the next wake, and the routines due resume.
        /// Returns false when no coroutine waits.
        /// </summary>
        public static bool Step()
        {
            StartPending();
            if (Waiting.Count == 0)
            {
                return false;
            }
            time = Waiting.Min(w => w.Wake);
            foreach (var w in Waiting.Where(w => w.Wake <= time).ToList())
            {
                if (Waiting.Remove(w))
                {
                    Resume(w.Owner, w.Routine);
                }
            }
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scenes the host registered, each a builder of its objects.
        /// </summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// <summary>
        /// Ends the current scene with its coroutines; every object of the new one is in place before any Awake,
        /// and every Awake runs before any Start.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.Scene.Clear();
            Engine.Waiting.Clear();
            Engine.Loading = true;
            Scenes[sceneName]();
            Engine.Loading = false;
            Engine.Awake(Engine.Scene.SelectMany(o => o.components).ToList());
            Engine.StartPending();
        }
    }
}
