// Stand-in for the game engine's maths, physics, animation, sound, input and saved settings: only
// the members the scripts call, plus the state a host sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        (this.x, this.y, this.z) = (x, y, z);
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w)
    {
        (this.x, this.y, this.z, this.w) = (x, y, z, w);
    }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    static Quaternion Axis(float degrees, float x, float y, float z)
    {
        double r = degrees * Mathf.Deg2Rad / 2, s = Math.Sin(r);
        return new Quaternion((float)(x * s), (float)(y * s), (float)(z * s), (float)Math.Cos(r));
    }

    /// <summary>Turns z degrees about z, then x about x, then y about y, as the engine does.</summary>
    public static Quaternion Euler(float x, float y, float z) => Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
        return new Vector3(r.x, r.y, r.z);
    }
}

public static class Mathf
{
    public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = 1 / Deg2Rad;

    public static int Min(int a, int b) => Math.Min(a, b);
    public static float Min(float a, float b) => Math.Min(a, b);
    public static int Max(int a, int b) => Math.Max(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
}

public static class Random
{
    static readonly System.Random random = new System.Random();

    public static int Range(int min, int max) => random.Next(min, max);
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Time
{
    public static float deltaTime, timeScale = 1;
}

public class Rigidbody : Component
{
    public float mass = 1;
    public Vector3 velocity;

    public void AddForce(Vector3 force) => velocity += force * (Engine.Step / mass);
    public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
}

/// <summary>An axis-aligned box of the given size round its object's position.</summary>
public class Collider : Component
{
    public Vector3 size = new Vector3(1, 1, 1);
    public bool isTrigger;
}

public class Collision
{
    public GameObject gameObject;
}

public struct Ray
{
    public Vector3 origin, direction;
}

public struct RaycastHit
{
    public Vector3 point;
}

public static class Physics
{
    public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
    {
        hit = new RaycastHit();
        float nearest = maxDistance;
        // Trigger colliders are skipped here, whereas Unity's raycasts hit triggers unless
        // queriesHitTriggers is turned off.
        foreach (var c in Object.FindObjectsOfType<Collider>().Where(c => !c.isTrigger))
        {
            float enter = 0, leave = float.MaxValue;
            Vector3 o = ray.origin - c.transform.position, d = ray.direction;
            foreach (var (oi, di, si) in new[] { (o.x, d.x, c.size.x), (o.y, d.y, c.size.y), (o.z, d.z, c.size.z) })
            {
                float a = (-si / 2 - oi) / di, b = (si / 2 - oi) / di;
                enter = Math.Max(enter, Math.Min(a, b));
                leave = Math.Min(leave, Math.Max(a, b));
            }
            if (enter > 0 && enter <= leave && enter <= nearest)
            {
                nearest = enter;
                hit.point = ray.origin + d * enter;
            }
        }
        return nearest < maxDistance;
    }
}

/// <summary>The first-person cursor is locked at the screen's centre, so a ray leaves along the view.</summary>
public class Camera : Component
{
    public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault();

    public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = transform.position, direction = transform.forward };
}

public class AnimationState
{
    public float time;
}

public class Animation : Component
{
    /// <summary>Clip lengths in seconds, given by the host.</summary>
    public Dictionary<string, float> clips = new();
    public string clip;
    float time;

    public void Play(string name)
    {
        if (name != clip)
        {
            clip = name;
            time = 0;
        }
    }

    /// <summary>
    /// Each lookup returns a fresh state, so setting its time changes nothing, unlike Unity's live
    /// AnimationState.
    /// </summary>
    public AnimationState this[string name] => new AnimationState { time = name == clip ? time : 0 };

    internal void Advance(float dt) => time = clip == null ? 0 : (time + dt) % clips[clip];
}

public class AudioClip : Object
{
}

/// <summary>There is no sound device: a one-shot plays nothing; the music only keeps whether it plays.</summary>
public class AudioSource : Component
{
    public bool isPlaying;

    public void PlayOneShot(AudioClip clip)
    {
    }

    public void Stop() => isPlaying = false;
}

public static class Input
{
    /// <summary>Set by the host: buttons held, and buttons pressed this frame.</summary>
    public static bool[] held = new bool[3], down = new bool[3];
    public static Vector3 mousePosition;

    public static bool GetMouseButton(int button) => held[button];
    public static bool GetMouseButtonDown(int button) => down[button];
}

public enum CursorLockMode
{
    None,
    Locked
}

public static class Cursor
{
    public static CursorLockMode lockState;
    public static bool visible = true;
}

public static class Application
{
    public static bool quitRequested;

    public static void Quit() => quitRequested = true;
}

public static class PlayerPrefs
{
    /// <summary>
    /// Values are kept as key=value lines in a text file, read once and written only by Save.
    /// Application.Quit here does not save them, while Unity saves PlayerPrefs on quit. path has no
    /// Unity counterpart.
    /// </summary>
    static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "001_part", "PlayerPrefs.txt");
    static Dictionary<string, int> values;

    public static string path
    {
        get => file;
        set
        {
            file = value;
            values = null;
        }
    }

    static Dictionary<string, int> Values => values ??= File.Exists(file)
        ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
        : new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
    public static void SetInt(string key, int value) => Values[key] = value;

    public static void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
        File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
    }
}

public class Canvas : Component
{
}
