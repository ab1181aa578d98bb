// Stands in for the Unity engine: only the types and members that the game's scripts and the player call.
// There is no physics engine and no renderer; EngineLoop runs the loaded scene one frame at a time.
using System.Collections;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute { }

public class GameObject
{
    internal static readonly List<GameObject> scene = new();
    readonly List<Component> components = new();
    public string name, tag = "Untagged";
    public Transform transform;
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        scene.Add(this);
    }

    /// <summary>Adding a RectTransform makes it the object's transform, as on UI objects.</summary>
    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        if (component is Transform t)
        {
            transform = t;
            return component;
        }
        components.Add(component);
        if (activeInHierarchy)
        {
            EngineLoop.Send(component, "Awake");
            EngineLoop.Send(component, "OnEnable");
        }
        return component;
    }

    public T GetComponent<T>() => transform is T t ? t : components.OfType<T>().FirstOrDefault();

    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    public void SetActive(bool value)
    {
        if (value == activeSelf) return;
        activeSelf = value;
        foreach (var component in components) EngineLoop.Send(component, value ? "OnEnable" : "OnDisable");
    }

    /// <summary>Finds an object of the loaded scene, active or not.</summary>
    public static GameObject Find(string name) => scene.Find(o => o.name == name);

    public void SendMessage(string methodName, object value = null)
    {
        if (components.Count(c => EngineLoop.Send(c, methodName, value)) == 0) Console.WriteLine($"SendMessage {methodName} has no receiver!");
    }
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext()) EngineLoop.coroutines.Add(routine);
    }
}

/// <summary>A child's position is its parent's plus its localPosition; rotation does not move children.</summary>
public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Quaternion rotation;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    public void LookAt(Vector3 worldPosition)
    {
        var d = worldPosition - position;
        rotation = Quaternion.Euler(-MathF.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * 180 / MathF.PI, MathF.Atan2(d.x, d.z) * 180 / MathF.PI, 0);
    }
}

public class RectTransform : Transform { }

public class Rigidbody : Component
{
    public Vector3 velocity, centerOfMass;
    public float drag;
}

public class Collider : Component { }

public class WheelCollider : Collider
{
    public float steerAngle, motorTorque, brakeTorque;
}

public class AudioSource : Behaviour
{
    public float pitch = 1, volume = 1;
}

public class Camera : Behaviour { }

/// <summary>A blank placeholder for an image: it has only a name.</summary>
public class Sprite
{
    public string name;
}

public class AsyncOperation
{
    public bool allowSceneActivation = true;
    internal string sceneName;
}

public static class Mathf
{
    public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float Abs(float f) => Math.Abs(f);
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public float magnitude => MathF.Sqrt(x * x + y * y);

    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);

    /// <summary>The unsigned angle between the two, in degrees.</summary>
    public static float Angle(Vector2 from, Vector2 to)
    {
        float lengths = from.magnitude * to.magnitude;
        return lengths == 0 ? 0 : MathF.Acos(Math.Clamp((from.x * to.x + from.y * to.y) / lengths, -1f, 1f)) * 180 / MathF.PI;
    }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => default;
    public static Vector3 down => new(0, -1, 0);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);

    public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

    /// <summary>Closes the gap at a rate of gap / smoothTime, so it settles in about smoothTime.</summary>
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
    {
        currentVelocity = (target - current) * (1 / smoothTime);
        return current + currentVelocity * Math.Min(Time.deltaTime, smoothTime);
    }

    public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
}

/// <summary>Holds just the Euler angles it was made from.</summary>
public struct Quaternion
{
    public Vector3 eulerAngles;

    public static Quaternion Euler(float x, float y, float z) => new() { eulerAngles = new(x, y, z) };
}

public static class Time
{
    internal static double clock;
    public static float timeScale = 1;
    public static float deltaTime { get; internal set; }
    /// <summary>Every frame is the same length, so smoothing changes nothing.</summary>
    public static float smoothDeltaTime => deltaTime;
    public static float time => (float)clock;
}

public enum KeyCode { Escape }

public static class Input
{
    static HashSet<KeyCode> next = new(), down = new();

    public static bool GetKeyDown(KeyCode key) => down.Contains(key);

    /// <summary>The key goes down at the start of the next frame.</summary>
    public static void PressKey(KeyCode key) => next.Add(key);

    internal static void NextFrame()
    {
        (down, next) = (next, down);
        next.Clear();
    }
}

public static class Application
{
    public static bool hasQuit;

    public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

    public static void Quit()
    {
        Console.WriteLine("Quit");
        hasQuit = true;
    }
}

/// <summary>Kept in memory for the run.</summary>
public static class PlayerPrefs
{
    static readonly Dictionary<string, string> prefs = new();

    public static string GetString(string key) => prefs.GetValueOrDefault(key, "");
    public static void SetString(string key, string value) => prefs[key] = value;
}

public struct RaycastHit
{
    public float distance;
}

/// <summary>The only thing to hit is the flat ground at y = 0.</summary>
public static class Physics
{
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
    {
        hitInfo = default;
        if (origin.y < 0 || direction.y >= 0) return false;
        hitInfo.distance = origin.y / -direction.normalized.y;
        return true;
    }
}

/// <summary>
/// The engine's loop: a load asked for, then Start, FixedUpdate (not while timeScale is 0), the bodies'
/// movement, Update and the coroutines, on the enabled behaviours of active objects. A frame is 1/60 s.
/// </summary>
public static class EngineLoop
{
    internal static readonly List<IEnumerator> coroutines = new();
    static readonly HashSet<MonoBehaviour> started = new();

    public static void Frame()
    {
        Input.NextFrame();
        SceneManager.LoadPending();
        Time.deltaTime = Time.timeScale / 60f;
        Time.clock += Time.deltaTime;
        var live = GameObject.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToList();
        foreach (var behaviour in live)
        {
            if (started.Add(behaviour)) Send(behaviour, "Start");
        }
        if (Time.timeScale > 0)
        {
            foreach (var behaviour in live) Send(behaviour, "FixedUpdate");
            foreach (var body in GameObject.scene.Select(o => o.GetComponent<Rigidbody>()).Where(r => r != null))
            {
                body.transform.position += body.velocity * Time.deltaTime;
            }
        }
        foreach (var behaviour in live) Send(behaviour, "Update");
        foreach (var routine in coroutines.ToList())
        {
            if (!routine.MoveNext()) coroutines.Remove(routine);
        }
    }

    /// <summary>Calls a script's method by name, private or not, as the engine calls its messages.</summary>
    internal static bool Send(object target, string method, object value = null)
    {
        var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
        return m != null;
    }

    internal static void Unload()
    {
        foreach (var o in GameObject.scene.Where(o => o.activeInHierarchy))
        {
            foreach (var behaviour in o.GetComponents<MonoBehaviour>()) Send(behaviour, "OnDisable");
        }
        GameObject.scene.Clear();
        coroutines.Clear();
        started.Clear();
    }
}
