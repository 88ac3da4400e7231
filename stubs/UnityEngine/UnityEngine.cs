// A plain stand-in for the Unity engine: what the scripts and the start call, run in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;
using N = System.Numerics;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Only GameObjects can be destroyed here: a component passed in fails the cast and throws,
    /// where Unity would remove just that component.
    /// </summary>
    public static void Destroy(Object obj) => PlayerLoop.toDestroy.Add((GameObject)obj);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // The copy is always active, unlike Unity, where the clone of an inactive object stays
        // inactive.
        var copy = new GameObject { tag = original.tag };
        foreach (var c in original.components)
        {
            var clone = (Component)c.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    public static T[] FindObjectsOfType<T>() where T : Object => PlayerLoop.All<T>(PlayerLoop.objects).ToArray();
}

public class GameObject : Object
{
    public string tag;
    public bool activeSelf { get; private set; } = true;
    public readonly Transform transform;
    internal readonly List<Component> components = new();
    internal bool destroyed;

    public GameObject()
    {
        transform = new Transform { gameObject = this };
        PlayerLoop.objects.Add(this);
    }

    public GameObject gameObject => this;
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    internal void Send(string method, object arg = null) => components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call(method, arg));
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
    public bool isActiveAndEnabled => enabled && gameObject.activeSelf;
}

public class MonoBehaviour : Behaviour
{
    internal bool awake, started;

    public Coroutine StartCoroutine(IEnumerator routine) => new Coroutine(this, routine).Step();

    internal void Call(string method, object arg = null)
    {
        var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
    }
}

public record Coroutine(MonoBehaviour owner, IEnumerator routine)
{
    internal double until;

    internal Coroutine Step()
    {
        PlayerLoop.coroutines.Remove(this);
        if (routine.MoveNext()) PlayerLoop.coroutines.Add(this);
        until = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
        return this;
    }
}

public record WaitForSeconds(float seconds);

// The host's side: one call runs one frame, its steps in Unity's order.
public static class PlayerLoop
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly HashSet<GameObject> toDestroy = new();
    internal static readonly List<Coroutine> coroutines = new();
    static HashSet<(Collider, Collider)> contacts = new();

    internal static List<T> All<T>(IEnumerable<GameObject> scene) => scene.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToList();

    public static void Frame()
    {
        Time.time += Time.deltaTime;
        if (SceneManager.pending is string name)
        {
            SceneManager.pending = null;
            objects.ToList().ForEach(Remove);
            SceneManager.scenes[name]();
        }
        var scene = objects.ToArray();
        // Awake and OnEnable run at the start of the next frame, not at once on AddComponent or
        // Instantiate as in Unity, and OnEnable runs here even for a disabled behaviour.
        foreach (var b in All<MonoBehaviour>(scene).Where(b => !b.awake))
        {
            b.awake = true;
            b.Call("Awake");
            b.Call("OnEnable");
        }
        foreach (var b in All<MonoBehaviour>(scene).Where(b => !b.started))
        {
            b.started = true;
            b.Call("Start");
        }
        var colliders = All<Collider>(scene);
        var now = new HashSet<(Collider, Collider)>();
        foreach (var a in colliders)
            foreach (var b in colliders.Where(b => b != a && (a.GetComponent<Rigidbody>() ?? b.GetComponent<Rigidbody>()) != null))
            {
                // Contacts are box overlaps only; unlike Unity's physics, nothing is pushed apart.
                N.Vector3 d = N.Vector3.Abs(a.transform.position - b.transform.position), h = (a.size + b.size) * 0.5f;
                bool trigger = a.isTrigger || b.isTrigger;
                if (d.X < h.X && d.Y < h.Y && d.Z < h.Z && now.Add((a, b)) && !contacts.Contains((a, b)))
                    a.gameObject.Send(trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : (object)new Collision(b.gameObject));
            }
        contacts = now;
        All<MonoBehaviour>(scene).Where(b => b.enabled).ToList().ForEach(b => b.Call("Update"));
        coroutines.Where(c => Time.time > c.until).ToList().ForEach(c => c.Step());
        All<Animator>(scene).Where(a => a.enabled).ToList().ForEach(a => a.Advance());
        toDestroy.ToList().ForEach(Remove);
        toDestroy.Clear();
        Input.keysDown.Clear();
    }

    static void Remove(GameObject g)
    {
        g.destroyed = true;
        g.Send("OnDestroy");
        objects.Remove(g);
        coroutines.RemoveAll(c => c.owner.gameObject == g);
    }
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localPosition { get => position; set => position = value; }

    public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
        position += relativeTo == Space.World ? translation : rotation * translation;

    public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
}

public enum Space { World, Self }

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => new();
    public static Vector3 forward => new(0, 0, 1);
    public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
    public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => (N.Vector3)a + (N.Vector3)b;
    public static Vector3 operator -(Vector3 a, Vector3 b) => (N.Vector3)a - (N.Vector3)b;
    public static Vector3 operator *(Vector3 a, float d) => (N.Vector3)a * d;
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public record struct Quaternion(N.Quaternion q)
{
    public static Quaternion identity => new(N.Quaternion.Identity);
    // Yaw only: the scripts turn on the ground.
    public static Quaternion LookRotation(Vector3 forward) => new(N.Quaternion.CreateFromAxisAngle(N.Vector3.UnitY, MathF.Atan2(forward.x, forward.z)));
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)));
    public static Vector3 operator *(Quaternion rotation, Vector3 point) => N.Vector3.Transform(point, rotation.q);
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
}

public static class Random
{
    /// <summary>
    /// The float Range never returns the max here, since NextSingle is below 1; Unity's float Range
    /// includes it.
    /// </summary>
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + System.Random.Shared.NextSingle() * (maxInclusive - minInclusive);
    public static int Range(int minInclusive, int maxExclusive) => System.Random.Shared.Next(minInclusive, maxExclusive);
    public static Vector3 insideUnitSphere => N.Vector3.Normalize(new(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f))) * MathF.Cbrt(Range(0f, 1f));
}

public static class Time
{
    public static float timeScale = 1f;
    /// <summary>
    /// Every frame is a fixed 1/60 s scaled by timeScale, where Unity measures the real frame time.
    /// </summary>
    public static float deltaTime => timeScale / 60f;
    internal static double time;
}

public enum KeyCode { X, Joystick1Button0 }

public static class Input
{
    public static readonly Dictionary<string, float> axes = new();
    public static readonly HashSet<KeyCode> keysDown = new();
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}

// Kept in a file, so values last between runs.
public static class PlayerPrefs
{
    static readonly string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity3d.prefs");
    static readonly Dictionary<string, float> prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, float>>(File.ReadAllText(path)) : new();
    /// <summary>
    /// Ints and floats share one store, so GetInt truncates a float saved under the key; Unity
    /// keeps the two types apart.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0) => (int)GetFloat(key, defaultValue);
    public static float GetFloat(string key, float defaultValue = 0) => prefs.GetValueOrDefault(key, defaultValue);
    public static void SetInt(string key, int value) => prefs[key] = value;
    public static void SetFloat(string key, float value) => prefs[key] = value;
    public static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(prefs));
}

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1;

    public void Play()
    {
        // Where the player hears it; a destroyed source stays silent.
        if (!gameObject.destroyed) Console.WriteLine("sound: " + clip.name);
    }
}

// Plays the host's clip while its bool waitFor, if any, is set: events (s, method) call the scripts.
public class Animator : Behaviour
{
    public (float time, string functionName)[] events = { };
    public string waitFor;
    readonly Dictionary<string, bool> bools = new();
    float time;

    public void SetBool(string name, bool value) => bools[name] = value;

    internal void Advance()
    {
        if (waitFor != null && !bools.GetValueOrDefault(waitFor)) return;
        float before = time;
        time += Time.deltaTime;
        foreach (var e in events) if (e.time > before && e.time <= time) gameObject.Send(e.functionName);
    }
}

/// <summary>
/// No gravity or motion: objects move only when scripts change their transforms, unlike Unity's
/// Rigidbody.
/// </summary>
public class Rigidbody : Component { }

public class Collider : Component
{
    public bool isTrigger;
    public Vector3 size = new(1, 1, 1);
}

public record Collision(GameObject gameObject);
