// Stand-in for the Unity engine: its frame loop and the engine services the scripts call. No rendering, sound or real physics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        static HashSet<Behaviour> started = new HashSet<Behaviour>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int frames;

        public static void Clear()
        {
            objects.Clear();
            started.Clear();
            touching.Clear();
            frames = 0;
            Time.time = 0;
            Input.keys.Clear();
            Input.touches.Clear();
        }

        public static void Press(KeyCode key)
        {
            Input.keys.Add(key);
        }

        public static void Touch(float x)
        {
            Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2 { x = x } });
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            Time.time = ++frames * Time.deltaTime;
            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours)
            {
                if (Live(b) && started.Add(b))
                {
                    // Awake, OnEnable and Start all arrive at the first frame the behaviour is
                    // enabled and active. Unity calls Awake and OnEnable when the object is
                    // created or activated, and Start before the first Update.
                    Send(b, "Awake");
                    Send(b, "OnEnable");
                    Send(b, "Start");
                }
            }
            // FixedUpdate runs exactly once a frame here, while Unity runs it on its own fixed
            // step, zero or more times a frame.
            SendAll(behaviours, "FixedUpdate");
            Triggers();
            SendAll(behaviours, "Update");
            Input.keys.Clear();
            Input.touches.Clear();
            objects.RemoveAll(o => o.destroyAt <= Time.time);
        }

        internal static void Enable(GameObject o)
        {
            SendAll(o.components.OfType<MonoBehaviour>().ToList(), "OnEnable");
        }

        static bool Live(Behaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        static void SendAll(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour b in behaviours)
            {
                if (Live(b) && started.Contains(b))
                {
                    Send(b, message);
                }
            }
        }

        static void Send(Component c, string message, params object[] args)
        {
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);
        }

        static void Triggers()
        {
            List<Collider> colliders = objects.Select(o => o.GetComponent<Collider>()).Where(c => c != null && Live(c)).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in colliders)
            {
                foreach (Collider b in colliders.Skip(colliders.IndexOf(a) + 1))
                {
                    Vector3 p = a.transform.position, q = b.transform.position;
                    // Two colliders touch when their positions are under one unit apart on every
                    // axis; Unity tests the collider shapes instead.
                    if (Math.Abs(p.x - q.x) < 1 && Math.Abs(p.y - q.y) < 1 && Math.Abs(p.z - q.z) < 1 && now.Add((a, b)) && !touching.Contains((a, b)))
                    {
                        Enter(a, b);
                        Enter(b, a);
                    }
                }
            }
            touching = now;
        }

        static void Enter(Collider self, Collider other)
        {
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Send(b, "OnTriggerEnter", other);
            }
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = 0.02f;
    }

    public enum KeyCode
    {
        LeftArrow, RightArrow, Escape
    }

    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        internal static List<KeyCode> keys = new List<KeyCode>();
        internal static List<Touch> touches = new List<Touch>();

        public static int touchCount => touches.Count;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed width; Unity reports the real screen width.
        /// </summary>
        public static int width = 800;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static int Range(int min, int max) => generator.Next(min, max);

        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";

        public static int GetInt(string key, int defaultValue)
        {
            foreach (string line in Lines())
            {
                if (line.StartsWith(key + "="))
                {
                    return int.Parse(line.Substring(key.Length + 1));
                }
            }
            return defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            List<string> lines = Lines();
            lines.RemoveAll(line => line.StartsWith(key + "="));
            lines.Add(key + "=" + value);
            File.WriteAllLines(path, lines);
        }

        static List<string> Lines() => File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
    }
}
