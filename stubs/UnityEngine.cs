// Stand-in for the Unity engine, not Unity itself: only what src/ and example/ use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new();
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 forward => new(0, 0, 1);
    public float magnitude => ((N.Vector3)this).Length();
    public Vector3 normalized => this == zero ? zero : N.Vector3.Normalize(this);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => (N.Vector3)a * d;
    public static bool operator ==(Vector3 a, Vector3 b) => Distance(a, b) < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";

    public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
    public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static float Distance(Vector2 a, Vector2 b) => N.Vector2.Distance(new(a.x, a.y), new(b.x, b.y));
}

public struct Quaternion
{
    N.Quaternion q;

    Quaternion(N.Quaternion q) => this.q = q;

    public static Quaternion identity => new(N.Quaternion.Identity);

    // Unity's order: around z, then x, then y.
    public static Quaternion Euler(float x, float y, float z) =>
        new(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
    public static Quaternion LookRotation(Vector3 forward) =>
        Euler(-MathF.Asin(forward.normalized.y) * Mathf.Rad2Deg, MathF.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, 0);
    public static float Angle(Quaternion a, Quaternion b) => MathF.Acos(Math.Min(Math.Abs(N.Quaternion.Dot(a.q, b.q)), 1)) * 2 * Mathf.Rad2Deg;
    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta) =>
        new(N.Quaternion.Slerp(from.q, to.q, Math.Min(1, maxDegreesDelta / Math.Max(Angle(from, to), 1e-6f))));
    public static Quaternion Inverse(Quaternion rotation) => new(N.Quaternion.Inverse(rotation.q));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);

    public static Vector3 operator *(Quaternion rotation, Vector3 point) => N.Vector3.Transform(point, rotation.q);
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;

    public static float Round(float f) => MathF.Round(f);
}

public struct Color
{
    /// <summary>
    /// All components are zero here, where Unity's red is (1, 0, 0, 1).
    /// </summary>
    public static Color red => new();
}

public class Object
{
    public string name;

    // Copies the object and its components, not its children.
    public static GameObject Instantiate(GameObject original)
    {
        var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
        copy.SetActive(original.activeSelf);
        // Only the position is copied onto the new transform; Unity's Instantiate also keeps the
        // original's rotation and scale.
        copy.transform.position = original.transform.position;
        foreach (Component component in original.components.Skip(1))
            copy.Add((Component)component.MemberwiseClone());
        return copy;
    }

    /// <summary>
    /// The object drops out of FindObjectsOfType at once here; Unity destroys it only after the
    /// current frame's update loop.
    /// </summary>
    public static void Destroy(GameObject obj) => obj.destroyed = true;
    public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() =>
        GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    internal static List<GameObject> all = new();
    internal List<Component> components = new();
    internal bool destroyed;
    /// <summary>
    /// Any string is accepted, and a new object's tag is null. Unity starts at "Untagged" and
    /// throws when a tag that is not defined in its tag list is set or compared.
    /// </summary>
    public string tag;
    public int layer;

    public GameObject(string name = null)
    {
        this.name = name;
        transform = Add(new Transform());
        all.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    /// <summary>
    /// The parents' state is ignored; in Unity an object under an inactive parent is not active in
    /// the hierarchy.
    /// </summary>
    public bool activeInHierarchy => activeSelf && !destroyed;

    public void SetActive(bool value) => activeSelf = value;
    public bool CompareTag(string tag) => this.tag == tag;
    public T AddComponent<T>() where T : Component, new() => Add(new T());
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    internal T Add<T>(T component) where T : Component
    {
        component.gameObject = this;
        component.awake = component.started = false;
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    internal bool awake, started;

    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Transform parent { get; private set; }

    public Vector3 position
    {
        get => Origin + Turn * localPosition;
        set => localPosition = Quaternion.Inverse(Turn) * (value - Origin);
    }

    public Quaternion rotation
    {
        get => Turn * localRotation;
        set => localRotation = Quaternion.Inverse(Turn) * value;
    }

    Vector3 Origin => parent?.position ?? Vector3.zero;
    Quaternion Turn => parent?.rotation ?? Quaternion.identity;

    public Vector3 forward => rotation * Vector3.forward;

    public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);

    // Keeps the world position and rotation, as Unity does.
    public void SetParent(Transform newParent)
    {
        (Vector3 p, Quaternion r) = (position, rotation);
        parent = newParent;
        (position, rotation) = (p, r);
    }
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class SerializeField : Attribute
{
}

public static class Time
{
    /// <summary>
    /// Every frame is exactly 0.02 s here, while Unity's deltaTime is the measured length of the
    /// last frame.
    /// </summary>
    public static float deltaTime => 0.02f;
}

public enum KeyCode { Space, UpArrow, DownArrow, RightArrow, LeftArrow }

public static class Input
{
    internal static HashSet<KeyCode> pressed = new(), down = new();

    public static bool GetKeyDown(KeyCode key) => down.Contains(key);

    // Stand-in only: Game presses a key; it is down during the next frame.
    public static void Press(KeyCode key) => pressed.Add(key);
}

public static class Debug
{
    // No renderer: draws nothing.
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0)
    {
    }

    public static void LogError(object message) => Console.Error.WriteLine(message);
}

public static class Application
{
    public static event Action quitting;

    /// <summary>
    /// Quit only raises quitting and returns; the Unity player shuts down after the event.
    /// </summary>
    public static void Quit() => quitting?.Invoke();
}

// Stand-in only: runs one frame of Time.deltaTime the way the Unity player does.
public static class Engine
{
    static float now;
    static List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new();

    public static void Frame()
    {
        now += Time.deltaTime;
        (Input.down, Input.pressed) = (Input.pressed, new());
        GameObject.all.RemoveAll(g => g.destroyed);
        // Awake waits for the next Frame here; Unity calls it as soon as the component is added or
        // its object becomes active.
        foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            b.awake = b.awake || Send(b, "Awake");
        foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            b.started = b.started || Send(b, "Start");
        Physics.Simulate();
        Each("Update");
        var due = routines.Where(r => r.due <= now).ToList();
        routines.RemoveAll(due.Contains);
        foreach (var r in due.Where(r => r.owner.gameObject.activeInHierarchy))
            Resume(r.owner, r.routine);
        Each("LateUpdate");
    }

    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
            routines.Add((owner, routine, now - Time.deltaTime / 2 + ((routine.Current as WaitForSeconds)?.seconds ?? Time.deltaTime)));
    }

    // Calls a message by name, private ones too, on a component of a live object.
    internal static bool Send(Component target, string message, object argument = null)
    {
        MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (target.gameObject.activeInHierarchy)
            method?.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
        return target.gameObject.activeInHierarchy;
    }

    static void Each(string message)
    {
        foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started))
            Send(b, message);
    }
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new() { value = value };
}

// Axis-aligned: the object's rotation does not turn the box.
public class Collider : Component
{
    public Vector3 center, size = new(1, 1, 1);
    public bool isTrigger;

    internal N.Vector3 Min => transform.position + center - size * 0.5f;
    internal N.Vector3 Max => transform.position + center + size * 0.5f;
}

public class BoxCollider : Collider
{
}

public class Collision
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
}

public struct Ray
{
    internal N.Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction.normalized);
}

public struct RaycastHit
{
    public Collider collider;
}

public enum ForceMode { Impulse }

public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool useGravity = true;

    // The mass is 1.
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
}

public static class Physics
{
    static HashSet<(Collider, Collider)> contacts = new(), triggers = new();

    public static bool CheckSphere(Vector3 position, float radius, int layerMask) => OverlapSphere(position, radius, layerMask).Length > 0;

    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
        Colliders(layerMask).Where(c => N.Vector3.Distance(position, N.Vector3.Clamp(position, c.Min, c.Max)) <= radius).ToArray();

    // The nearest box that the ray enters within maxDistance; a box around the origin is not hit.
    public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
    {
        hit = default;
        foreach (Collider c in Colliders(layerMask))
        {
            N.Vector3 t1 = (c.Min - ray.origin) / ray.direction, t2 = (c.Max - ray.origin) / ray.direction;
            float near = Largest(N.Vector3.Min(t1, t2)), far = -Largest(-N.Vector3.Max(t1, t2));
            if (near >= 0 && near <= far && near <= maxDistance)
                (hit, maxDistance) = (new RaycastHit { collider = c }, near);
        }
        return hit.collider != null;
    }

    static float Largest(N.Vector3 v) => Math.Max(v.X, Math.Max(v.Y, v.Z));

    static IEnumerable<Collider> Colliders(int layerMask) =>
        Object.FindObjectsOfType<Collider>().Where(c => (layerMask >> c.gameObject.layer & 1) != 0);

    // Moves each body and pushes it out of the solid boxes it overlaps, then sends the messages of
    // the contacts that began or ended and of the triggers entered.
    internal static void Simulate()
    {
        HashSet<(Collider, Collider)> touching = new(), inside = new();
        foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
        {
            if (body.useGravity)
                body.velocity += Vector3.up * (-9.81f * Time.deltaTime);
            body.transform.position += body.velocity * Time.deltaTime;
            Collider box = body.GetComponent<Collider>();
            if (box == null)
                continue;
            foreach (Collider other in Colliders(-1).Where(c => c.gameObject != box.gameObject))
            {
                N.Vector3 depth = N.Vector3.Min(box.Max, other.Max) - N.Vector3.Max(box.Min, other.Min);
                float least = -Largest(-depth);
                if (least < -0.001f)
                    continue;
                bool trigger = box.isTrigger || other.isTrigger;
                (trigger ? inside : touching).Add(box.GetHashCode() < other.GetHashCode() ? (box, other) : (other, box));
                if (trigger || least <= 0)
                    continue;
                // Out along the axis of least depth, away from the other box; no more speed into it.
                N.Vector3 axis = depth.X == least ? N.Vector3.UnitX : depth.Y == least ? N.Vector3.UnitY : N.Vector3.UnitZ;
                axis *= N.Vector3.Dot(box.Min + box.Max - other.Min - other.Max, axis) > 0 ? 1 : -1;
                body.transform.position += (Vector3)(axis * least);
                body.velocity -= (Vector3)(axis * Math.Min(0, N.Vector3.Dot(body.velocity, axis)));
            }
        }
        foreach (var (a, b) in touching.Except(contacts))
            Both(a, b, "OnCollisionEnter");
        foreach (var (a, b) in contacts.Except(touching))
            Both(a, b, "OnCollisionExit");
        // No OnTriggerExit, OnTriggerStay or OnCollisionStay is sent here; Unity sends all three.
        foreach (var (a, b) in inside.Except(triggers))
            Both(a, b, "OnTriggerEnter");
        (contacts, triggers) = (touching, inside);
    }

    static void Both(Collider a, Collider b, string message)
    {
        foreach (var (self, other) in new[] { (a, b), (b, a) })
            foreach (Component c in self.gameObject.components.ToList())
                Engine.Send(c, message, message == "OnTriggerEnter" ? other : new Collision { gameObject = other.gameObject });
    }
}

public class AudioClip : Object
{
}

public class AudioSource : Component
{
    public AudioClip clip;

    public bool isPlaying { get; private set; }

    /// <summary>
    /// isPlaying stays true until Stop, whatever the clip. In Unity it turns false when the sound
    /// ends, and Play without a clip plays nothing.
    /// </summary>
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
    public void PlayOneShot(AudioClip clip) => isPlaying = true;
}

public class Animator : Component
{
    readonly Dictionary<string, float> values = new();

    /// <summary>
    /// Any parameter name is kept here; Unity's Animator ignores, with a warning, names its
    /// controller does not define.
    /// </summary>
    public void SetBool(string name, bool value) => values[name] = value ? 1 : 0;
    public void SetFloat(string name, float value) => values[name] = value;
    public bool GetBool(string name) => GetFloat(name) != 0;
    public float GetFloat(string name) => values.GetValueOrDefault(name);
}
