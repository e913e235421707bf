// Stand-in for the Unity engine: its frame loop and the engine services the scripts call. No rendering, sound or real physics.
using System;
using System.Collections.Generic;
using System.IO;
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
            Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(x, 0) });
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
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject o in objects)
            {
                foreach (Component c in o.components)
                {
                    if (c is MonoBehaviour b)
                    {
                        behaviours.Add(b);
                    }
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (Live(b) && started.Add(b))
                {
                    Send(b, "Awake");
                    Send(b, "Start");
                }
            }
            SendAll(behaviours, "FixedUpdate");
            Triggers();
            SendAll(behaviours, "Update");
            Input.keys.Clear();
            Input.touches.Clear();
            objects.RemoveAll(o => o.destroyAt <= Time.time);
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
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject o in objects.ToArray())
            {
                Collider c = o.GetComponent<Collider>();
                if (c != null && c.enabled && o.activeInHierarchy)
                {
                    colliders.Add(c);
                }
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Vector3 p = colliders[i].transform.position, q = colliders[j].transform.position;
                    if (Math.Abs(p.x - q.x) < 1 && Math.Abs(p.y - q.y) < 1 && Math.Abs(p.z - q.z) < 1
                        && now.Add((colliders[i], colliders[j])) && !touching.Contains((colliders[i], colliders[j])))
                    {
                        Enter(colliders[i], colliders[j]);
                        Enter(colliders[j], colliders[i]);
                    }
                }
            }
            touching = now;
        }

        static void Enter(Collider self, Collider other)
        {
            foreach (Component c in self.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Send(c, "OnTriggerEnter", other);
                }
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
