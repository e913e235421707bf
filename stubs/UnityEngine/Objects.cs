// Stand-in for the Unity engine's objects and components: scene objects run by Engine's frame loop, no rendering, sound or real physics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(GameObject obj, float t = 0)
        {
            obj.destroyAt = Math.Min(obj.destroyAt, Time.time + t);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Only the components are copied, shallowly, and child objects are not; Unity's
            // Instantiate clones the whole hierarchy.
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.components.Clear();
            foreach (Component c in original.components)
            {
                copy.components.Add(c.Copy(copy));
            }
            copy.transform = copy.GetComponent<Transform>();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal float destroyAt = float.MaxValue;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool enabling = value && !activeSelf;
            activeSelf = value;
            if (enabling)
            {
                Engine.Enable(this);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Copy(GameObject to)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = to;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent;

        public void Translate(Vector3 translation)
        {
            // Only the yaw turns the translation here, while Unity applies the full rotation.
            double yaw = rotation.eulerAngles.y * Math.PI / 180;
            position += new Vector3((float)(translation.x * Math.Cos(yaw) + translation.z * Math.Sin(yaw)), translation.y,
                (float)(translation.z * Math.Cos(yaw) - translation.x * Math.Sin(yaw)));
        }

        public void Rotate(Vector3 eulers)
        {
            rotation.eulerAngles += eulers;
        }
    }

    public class Light : Behaviour
    {
        public Color color;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Does nothing here; Unity sets the animator parameter.
        /// </summary>
        public void SetBool(string name, bool value)
        {
        }
    }

    public class SpriteRenderer : Behaviour
    {
    }

    public class MeshRenderer : Behaviour
    {
    }

    public class Collider : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            // isPlaying stays true once set here; in Unity it turns false when the clip ends or is
            // stopped.
            isPlaying = true;
        }
    }

    public class AudioClip : Object
    {
        public int frequency;
        public int channels;
        float[] data;

        public float length => (float)data.Length / channels / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool GetData(float[] samples, int offsetSamples)
        {
            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] = data[(offsetSamples * channels + i) % data.Length];
            }
            return true;
        }

        public bool SetData(float[] samples, int offsetSamples)
        {
            for (int i = 0; i < samples.Length; i++)
            {
                data[(offsetSamples * channels + i) % data.Length] = samples[i];
            }
            return true;
        }
    }
}
