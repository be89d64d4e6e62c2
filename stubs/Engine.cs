// Stand-in for the game engine's object model and frame loop: objects, components, transforms,
// prefabs and Instantiate, messages found by name, contacts between boxes, coroutines and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool dead;

    internal virtual bool Dead => dead;

    static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.Dead;

    public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => Alive(o);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var g = Copy(original, null);
        g.transform.position = position;
        g.transform.rotation = rotation;
        return g;
    }

    public static GameObject Instantiate(GameObject original, Transform parent) => Copy(original, parent);

    static GameObject Copy(GameObject original, Transform parent)
    {
        var map = new Dictionary<Object, Object>();
        var g = Copy(original, parent, map);
        foreach (var c in map.Values.OfType<Component>())
        {
            foreach (var f in c.GetType().GetFields().Where(f => typeof(Object).IsAssignableFrom(f.FieldType)))
            {
                if (f.GetValue(c) is Object o && map.TryGetValue(o, out var copy))
                {
                    f.SetValue(c, copy);
                }
            }
        }
        return g;
    }

    static GameObject Copy(GameObject o, Transform parent, Dictionary<Object, Object> map)
    {
        var g = new GameObject(o.name) { activeSelf = o.activeSelf };
        map[o] = g;
        map[o.transform] = g.transform;
        g.transform.parent = parent;
        g.transform.localPosition = o.transform.localPosition;
        g.transform.localRotation = o.transform.localRotation;
        g.transform.localScale = o.transform.localScale;
        foreach (var c in o.components.Skip(1))
        {
            var k = (Component)c.MemberwiseClone();
            k.gameObject = g;
            g.components.Add(k);
            map[c] = k;
        }
        foreach (var child in o.transform.children.ToList())
        {
            Copy(child.gameObject, g.transform, map);
        }
        return g;
    }

    /// <summary>
    /// Destruction takes effect at once here, so the object compares equal to null right after the
    /// call. Unity instead destroys it after the current frame's update loop.
    /// </summary>
    public static void Destroy(Object o)
    {
        if (o is GameObject g)
        {
            g.Kill();
        }
        else if (o is Component c)
        {
            c.dead = true;
            c.gameObject.components.Remove(c);
        }
    }

    /// <summary>
    /// Returns a List, where Unity returns an array. Like Unity, it leaves out inactive objects.
    /// </summary>
    public static List<T> FindObjectsOfType<T>() => Engine.Live().SelectMany(g => g.components).OfType<T>().ToList();
}

public class GameObject : Object
{
    internal static List<GameObject> all = new();
    internal List<Component> components = new();
    public readonly Transform transform;
    public bool activeSelf = true;
    /// <summary>Set by the host on a prefab's root: it and its children stay outside the scene.</summary>
    public bool isPrefab;

    public GameObject(string name = "GameObject")
    {
        this.name = name;
        transform = AddComponent<Transform>();
        all.Add(this);
    }

    internal bool Live => !dead && activeSelf && !isPrefab && (transform.parent == null || transform.parent.gameObject.Live);

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this, name = name };
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value) => activeSelf = value;

    internal void Kill()
    {
        dead = true;
        all.Remove(this);
        foreach (var child in transform.children.ToList())
        {
            child.gameObject.Kill();
        }
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;

    internal override bool Dead => dead || gameObject.dead;
    internal bool Live => !Dead && gameObject.Live;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool started;
}

public class Transform : Component
{
    Transform p;
    internal List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);

    public Vector3 position
    {
        get => p == null ? localPosition : p.position + p.rotation * localPosition;
        set => localPosition = p == null ? value : Quaternion.Inverse(p.rotation) * (value - p.position);
    }

    public Quaternion rotation
    {
        get => p == null ? localRotation : p.rotation * localRotation;
        set => localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value;
    }

    public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value.x, value.y, value.z); }

    public Vector3 forward => rotation * new Vector3(0, 0, 1);

    public Transform parent
    {
        get => p;
        set
        {
            var (w, r) = (position, rotation);
            p?.children.Remove(this);
            p = value;
            p?.children.Add(this);
            (position, rotation) = (w, r);
        }
    }

    public void LookAt(Transform target)
    {
        var d = target.position - position;
        var flat = (float)Math.Sqrt(d.x * d.x + d.z * d.z);
        rotation = Quaternion.Euler(-(float)Math.Atan2(d.y, flat) * Mathf.Rad2Deg, (float)Math.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
    }

    public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

    public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

/// <summary>The engine's part that no script calls: the host runs frames and builds scenes through it.</summary>
public static class Engine
{
    public const float Step = 0.02f;
    public static double time;
    static HashSet<(Collider, Collider)> touching = new();
    static List<(MonoBehaviour owner, IEnumerator routine, double resume)> routines = new();

    internal static IEnumerable<GameObject> Live() => GameObject.all.Where(g => g.Live).ToList();

    internal static void Clear()
    {
        foreach (var g in GameObject.all.ToList())
        {
            g.Kill();
        }
    }

    static object Send(MonoBehaviour b, string message, object arg = null)
    {
        var m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return b.Live ? m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null) : null;
    }

    static void SendAll(GameObject g, string message, object arg)
    {
        foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
        {
            Send(b, message, arg);
        }
    }

    static Rigidbody Body(Transform t) => t == null ? null : t.GetComponent<Rigidbody>() ?? Body(t.parent);

    static bool Overlap(Collider a, Collider b)
    {
        Vector3 d = a.transform.position - b.transform.position, s = a.size + b.size;
        return Math.Abs(d.x) * 2 < s.x && Math.Abs(d.y) * 2 < s.y && Math.Abs(d.z) * 2 < s.z;
    }

    public static void Frame(float dt = Step)
    {
        Time.deltaTime = dt * Time.timeScale;
        time += Time.deltaTime;
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started))
        {
            b.started = true;
            // Unity runs a coroutine Start up to its first yield immediately. Here its first step
            // waits until after this frame's Update calls.
            if (Send(b, "Start") is IEnumerator routine)
            {
                routines.Add((b, routine, time));
            }
        }

        var colliders = Object.FindObjectsOfType<Collider>();
        var bodies = colliders.Select(c => Body(c.transform)).ToList();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider a = colliders[i], b = colliders[j];
                if (ReferenceEquals(bodies[i], bodies[j]) || !a.Live || !b.Live || !Overlap(a, b))
                {
                    continue;
                }
                // Only OnTriggerStay and OnCollisionEnter are sent, and only to the two colliders'
                // own objects. Unity also sends the enter, exit and stay variants, and it reaches
                // the Rigidbody's object too.
                if (a.isTrigger || b.isTrigger)
                {
                    SendAll(a.gameObject, "OnTriggerStay", b);
                    SendAll(b.gameObject, "OnTriggerStay", a);
                }
                else if (now.Add((a, b)) && !touching.Contains((a, b)))
                {
                    SendAll(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                    SendAll(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                }
            }
        }
        touching = now;

        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started))
        {
            Send(b, "Update");
        }

        for (int i = routines.Count - 1; i >= 0; i--)
        {
            var (owner, routine, resume) = routines[i];
            bool due = owner.Live && time >= resume - 1e-4;
            if (owner.Dead || due && !routine.MoveNext())
            {
                routines.RemoveAt(i);
            }
            else if (due)
            {
                routines[i] = (owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0));
            }
        }

        // Velocity is only integrated here, with no gravity, drag or blocking by colliders. A
        // Unity Rigidbody falls under gravity by default.
        foreach (var r in Object.FindObjectsOfType<Rigidbody>())
        {
            r.transform.position += r.velocity * Time.deltaTime;
        }
        foreach (var a in Object.FindObjectsOfType<Animation>())
        {
            a.Advance(Time.deltaTime);
        }
        Input.down = new bool[3];
    }
}
