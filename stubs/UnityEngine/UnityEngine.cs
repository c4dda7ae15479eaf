// A plain stand-in for the Unity engine: the members the player scripts and the example call, a frame
// loop and plain physics (no gravity, no collisions). It is not a physics engine or a renderer.
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public struct Vector2(float x, float y)
{
    public float x = x, y = y;
    public static Vector2 zero => new(0, 0);
    public static Vector2 right => new(1, 0);
    public static Vector2 operator *(Vector2 v, float f) => new(v.x * f, v.y * f);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
}

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;
}

public static class Mathf
{
    public static float Abs(float f) => MathF.Abs(f);
    public static float Sign(float f) => f >= 0 ? 1 : -1;
}

public class HideInInspector : Attribute { }

public class WaitForSeconds(float seconds)
{
    public float seconds = seconds;
}

public enum ForceMode2D { Force, Impulse }

public class GameObject
{
    public string name;
    public int layer;
    public Transform transform;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        (component as MonoBehaviour)?.Call("Awake");
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition, localScale = new(1, 1, 1);

    // A child follows its parent's position and localScale; only roots are moved.
    public Vector3 position
    {
        get
        {
            if (parent == null) return localPosition;
            Vector3 p = parent.position, s = parent.localScale;
            return new(p.x + localPosition.x * s.x, p.y + localPosition.y * s.y, p.z + localPosition.z * s.z);
        }
        // Setting position writes localPosition directly even for a child, so a child's world
        // position afterwards also depends on its parent. Unity instead converts the world
        // position into the parent's space.
        set => localPosition = value;
    }

    public Transform Find(string name) =>
        Engine.objects.FirstOrDefault(o => o.transform.parent == this && o.name == name)?.transform;
}

public class MonoBehaviour : Component
{
    internal bool started;

    internal void Call(string method) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

    public void StartCoroutine(IEnumerator routine) => Engine.Run(routine);
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float mass = 1;

    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
    {
        var k = (mode == ForceMode2D.Impulse ? 1 : Engine.fixedDeltaTime) / mass;
        // The velocity changes at once, even in Force mode. In Unity, added forces take effect at
        // the next physics step. Here a Force of 50 on mass 1 adds 50 × 0.02 = 1 to the velocity
        // straight away.
        velocity = new(velocity.x + force.x * k, velocity.y + force.y * k);
    }
}

public class Collider2D : Component
{
    public bool enabled = true;
    public Vector2 size;
}

public class Renderer : Component
{
    // No camera: the view is a fixed rectangle around the origin.
    public bool isVisible => MathF.Abs(transform.position.x) <= 10 && MathF.Abs(transform.position.y) <= 6;
}

public class Animator : Component
{
    public Dictionary<string, bool> parameters = new();
    public void SetBool(string name, bool value) => parameters[name] = value;
    public void SetTrigger(string name) => parameters[name] = true;
}

public struct RaycastHit2D
{
    public Collider2D collider;
    public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
}

public static class LayerMask
{
    public static int NameToLayer(string layerName) => Engine.layers.IndexOf(layerName);
}

public static class Physics2D
{
    public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
    {
        // Returns the first matching collider in the order of Engine.objects. Unity's Linecast
        // returns the nearest hit along the line.
        foreach (var o in Engine.objects)
        {
            var c = o.GetComponent<Collider2D>();
            if (c == null || !c.enabled || (layerMask >> o.layer & 1) == 0) continue;
            Vector2 p = o.transform.position;
            var (x0, x1) = Slab(start.x, end.x, p.x, c.size.x / 2);
            var (y0, y1) = Slab(start.y, end.y, p.y, c.size.y / 2);
            if (MathF.Max(0, MathF.Max(x0, y0)) <= MathF.Min(1, MathF.Min(x1, y1))) return new RaycastHit2D { collider = c };
        }
        return default;
    }

    // The part [t0, t1] of a + t (b - a) within center ± half.
    static (float, float) Slab(float a, float b, float center, float half)
    {
        if (a == b) return MathF.Abs(a - center) <= half ? (0, 1) : (1, 0);
        float t0 = (center - half - a) / (b - a), t1 = (center + half - a) / (b - a);
        return (MathF.Min(t0, t1), MathF.Max(t0, t1));
    }
}

// The keyboard: down holds the buttons pressed since the last frame.
public static class Input
{
    public static Dictionary<string, float> axes = new();
    public static HashSet<string> buttons = new(), down = new();
    public static float GetAxis(string name) => axes.GetValueOrDefault(name);
    public static bool GetButton(string name) => buttons.Contains(name);
    public static bool GetButtonDown(string name) => down.Contains(name);
}

// A frame is FixedUpdate, one physics step, Update, then the coroutines, and lasts one fixed step.
public static class Engine
{
    public const float fixedDeltaTime = 0.02f;
    static int frame;
    public static List<GameObject> objects = new();
    public static List<string> layers = new() { "Default" };
    static List<(IEnumerator routine, int at)> routines = new();

    public static void Reset()
    {
        objects.Clear();
        layers.RemoveRange(1, layers.Count - 1);
        routines.Clear();
        Input.axes.Clear();
        Input.buttons.Clear();
        Input.down.Clear();
    }

    public static void Frame()
    {
        frame++;
        var behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        foreach (var b in behaviours.Where(b => !b.started))
        {
            b.started = true;
            b.Call("Start");
        }
        foreach (var b in behaviours) b.Call("FixedUpdate");
        foreach (var body in objects.Select(o => o.GetComponent<Rigidbody2D>()).Where(r => r != null))
        {
            var p = body.transform.position;
            body.transform.position = new(p.x + body.velocity.x * fixedDeltaTime, p.y + body.velocity.y * fixedDeltaTime, p.z);
        }
        foreach (var b in behaviours) b.Call("Update");
        foreach (var r in routines.Where(r => r.at <= frame).ToList())
        {
            routines.Remove(r);
            Run(r.routine);
        }
        Input.down.Clear();
    }

    internal static void Run(IEnumerator routine)
    {
        if (routine.MoveNext())
            routines.Add((routine, frame + (routine.Current is WaitForSeconds w ? (int)MathF.Round(w.seconds / fixedDeltaTime) : 1)));
    }
}
