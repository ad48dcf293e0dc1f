// Stand-in for the Unity engine: only the types and members the six scripts call, and Engine, the
// frame loop that the example drives in Unity's place. Nothing is drawn or heard; physics is
// velocity and gravity alone, contacts come from the example.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3
    {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 back => new Vector3(0, 0, -1);
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    }

public struct Quaternion
    {
    public static Quaternion identity => new Quaternion();
    }

public struct Color
    {
    public float r, g, b;
    public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
    public static Color white => new Color(1, 1, 1);
    }

public static class Mathf
    {
    public static float Abs(float f) => Math.Abs(f);
    public static float Sin(float f) => (float)Math.Sin(f);
    }

public static class Random
    {
    static System.Random random = new System.Random();
    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

public static class Time
    {
    public static float deltaTime, time;
    }

public static class Application
    {
    /// <summary>
    /// Unity's default is -1, meaning the platform's rate; here it is fixed at 30 and Engine
    /// derives each frame's deltaTime from it.
    /// </summary>
    public static int targetFrameRate = 30;
    // A browser is the desktop's part: the address is written to the console.
    public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

public static class Input
    {
    // Set by the example for a tap; true during the next frame only.
    public static bool buttonDown;
    public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
    }

public static class PlayerPrefs
    {
    /// <summary>
    /// Values live only in memory for this process, unlike Unity, which saves PlayerPrefs between
    /// runs.
    /// </summary>
    static Dictionary<string, int> values = new Dictionary<string, int>();
    public static int GetInt(string key) => values.TryGetValue(key, out var value) ? value : 0;
    public static void SetInt(string key, int value) => values[key] = value;
    public static void DeleteAll() => values.Clear();
    }

public class Object
    {
    // Copies a prefab with its components and their field values; the copy joins the scene.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
        var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
        copy.components = original.components.Select(c => c.CopyTo(copy)).ToList();
        copy.transform.position = position;
        Engine.objects.Add(copy);
        return copy;
        }
    }

public class GameObject : Object
    {
    public string name, tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    internal List<Component> components = new List<Component>();
    public GameObject(string name) { this.name = name; AddComponent<Transform>(); }
    public Transform transform => GetComponent<Transform>();
    public T AddComponent<T>() where T : Component, new()
        {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
        }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public void SetActive(bool value)
        {
        activeSelf = value;
        if (!value)
            {
            Engine.coroutines.RemoveAll(c => c.owner.gameObject == this);
            }
        }
    // Calls the method of that name, private too, on each script of an active object.
    public void SendMessage(string methodName, object value = null)
        {
        if (activeSelf)
            {
            foreach (var script in GetComponents<MonoBehaviour>())
                {
                script.Call(methodName, value);
                }
            }
        }
    }

public class Component : Object
    {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    internal Component CopyTo(GameObject owner)
        {
        var copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return copy;
        }
    }

public class Transform : Component
    {
    public Vector3 position, eulerAngles;
    public void Rotate(Vector3 eulers) => eulerAngles += eulers;
    }

public class Rigidbody : Component
    {
    public Vector3 velocity;
    public bool useGravity = true, isKinematic;
    // Mass 1: the force acts for one frame.
    public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

public class AudioSource : Component
    {
    // The speaker is the device's part: Play only marks the source playing.
    public bool mute, isPlaying;
    public void Play() => isPlaying = true;
    }

public class Material
    {
    public Color color;
    }

public class Renderer : Component
    {
    public Material material = new Material();
    public Material[] materials => new[] { material };
    }

public class TrailRenderer : Renderer
    {
    }

public class TextMesh : Component
    {
    public string text;
    public Color color;
    }

public class Collision
    {
    public GameObject gameObject;
    public Collision(GameObject other) { gameObject = other; }
    }

public class WaitForSecondsRealtime
    {
    internal float until;
    /// <summary>
    /// Measured against Time.time, which advances only by simulated frames, unlike Unity, which
    /// uses unscaled real time.
    /// </summary>
    public WaitForSecondsRealtime(float time) { until = Time.time + time; }
    }

public class MonoBehaviour : Component
    {
    internal bool started;
    public static void print(object message) => Console.WriteLine(message);
    public void StartCoroutine(string methodName)
        {
        var routine = (IEnumerator)Call(methodName, null);
        if (routine.MoveNext())
            {
            Engine.coroutines.Add((this, routine));
            }
        }
    // As in Unity, an exception in a script is written to the console and the frame goes on.
    internal object Call(string methodName, object value)
        {
        var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try
            {
            return method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        catch (TargetInvocationException e)
            {
            Console.WriteLine(e.InnerException);
            return null;
            }
        }
    }

// Unity's player loop: the scene's objects, their coroutines and the frames.
public static class Engine
    {
    public static List<GameObject> objects = new List<GameObject>();
    internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();

    public static void Frame()
        {
        Time.deltaTime = 1f / Application.targetFrameRate;
        Time.time += Time.deltaTime;
        MonoBehaviour next;
        while ((next = Live().SelectMany(o => o.GetComponents<MonoBehaviour>()).FirstOrDefault(s => !s.started)) != null)
            {
            next.started = true;
            next.Call("Start", null);
            }
        foreach (var o in Live())
            {
            o.SendMessage("Update");
            }
        foreach (var c in coroutines.ToArray())
            {
            if (!(c.routine.Current is WaitForSecondsRealtime wait && Time.time < wait.until) && !c.routine.MoveNext())
                {
                coroutines.Remove(c);
                }
            }
        // Physics runs once per frame here, after Update and the coroutines, using deltaTime;
        // Unity steps physics on its fixed timestep before Update and also detects contacts, which
        // here come only from the example.
        foreach (var rb in Live().SelectMany(o => o.GetComponents<Rigidbody>()).Where(rb => !rb.isKinematic))
            {
            if (rb.useGravity)
                {
                rb.velocity.y -= 9.81f * Time.deltaTime;
                }
            rb.transform.position += rb.velocity * Time.deltaTime;
            }
        foreach (var o in Live())
            {
            o.SendMessage("LateUpdate");
            }
        Input.buttonDown = false;
        }

    public static void Run(float seconds)
        {
        for (int i = 0; i < Math.Round(seconds * Application.targetFrameRate); i++)
            {
            Frame();
            }
        }

    static List<GameObject> Live() => objects.Where(o => o.activeSelf).ToList();
    }
