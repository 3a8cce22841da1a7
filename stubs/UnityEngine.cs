// A plain stand-in for the Unity engine: only the members that the game's scripts call and that the example
// needs to play the engine's part. It draws nothing, plays no sound and keeps no clock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    // Copies a prefab with its components and children. A field that points into the prefab is
    // pointed at the same part of the copy, so each copy's button and text are its own.
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        var map = new Dictionary<Object, Object>();
        GameObject copy = Copy(original as GameObject, map);
        foreach (Component c in map.Values.OfType<Component>())
            for (Type t = c.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object n))
                        f.SetValue(c, n);
        copy.transform.position = position;
        return copy as T;
    }

    static GameObject Copy(GameObject g, Dictionary<Object, Object> map)
    {
        var n = new GameObject(g.name);
        map[g] = n;
        n.parts.Clear();
        foreach (Component c in g.parts)
        {
            Component k = c.Copy();
            k.gameObject = n;
            n.parts.Add(k);
            map[c] = k;
        }
        foreach (Transform child in g.transform.children)
            Copy(child.gameObject, map).transform.parent = n.transform;
        return n;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    internal virtual Component Copy() => (Component)MemberwiseClone();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    static readonly List<Action> waiting = new List<Action>();

    // There is no clock: the call waits until the host runs the waiting calls, between a player's inputs.
    public void Invoke(string methodName, float time) => waiting.Add(() => Call(methodName));

    public static void RunInvoked()
    {
        List<Action> calls = waiting.ToList();
        waiting.Clear();
        calls.ForEach(call => call());
    }

    internal void Call(string methodName) => GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
}

public sealed class GameObject : Object
{
    internal List<Component> parts = new List<Component>();
    public bool activeSelf { get; private set; } = true;
    public Transform transform => (Transform)parts[0];

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        parts.Add(c);
        return c;
    }

    public T GetComponent<T>() => parts.OfType<T>().FirstOrDefault();
    public void SetActive(bool value) => activeSelf = value;

    public void SendMessage(string methodName)
    {
        foreach (MonoBehaviour m in parts.OfType<MonoBehaviour>().ToList())
            m.Call(methodName);
    }
}

// Positions are world positions; a parent only keeps its list of children.
public class Transform : Component
{
    public Vector3 position;
    public Vector3 localScale = new Vector3(1, 1, 1);
    Transform p;
    internal List<Transform> children = new List<Transform>();

    public Transform parent
    {
        get => p;
        set
        {
            p?.children.Remove(this);
            p = value;
            p?.children.Add(this);
        }
    }

    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    internal override Component Copy()
    {
        var t = (Transform)base.Copy();
        t.p = null;
        t.children = new List<Transform>();
        return t;
    }
}

public class RectTransform : Transform { }
public class Sprite : Object { }
public class AudioClip : Object { }
public class Material { public Color color; }

public class SpriteRenderer : Behaviour
{
    public Sprite sprite;
}

public class LineRenderer : Behaviour
{
    public Material material = new Material();
    readonly Vector3[] positions = new Vector3[2];
    public void SetPosition(int index, Vector3 position) => positions[index] = position;
    public Vector3 GetPosition(int index) => positions[index];
}

// Plays nothing: an unmuted source says what it would play.
public class AudioSource : Behaviour
{
    public bool mute;

    public void PlayOneShot(AudioClip clip)
    {
        if (!mute)
            Debug.Log("sound: " + clip.name);
    }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color red => new Color(1, 0, 0, 1);
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static float Distance(Vector2 a, Vector2 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
}

public struct Quaternion
{
    public static Quaternion identity => new Quaternion();
}

// An orthographic camera over a 1080 by 1920 pixel screen, 100 pixels a world unit: pixels count from the
// bottom left corner, the screen's centre is the camera's position and z is the distance in front of it.
public class Camera : Behaviour
{
    public static Camera main;

    public Vector3 ScreenToWorldPoint(Vector3 p)
    {
        Vector3 c = transform.position;
        return new Vector3(c.x + (p.x - 540) / 100, c.y + (p.y - 960) / 100, c.z + p.z);
    }
}

public struct Touch
{
    public Vector2 position;
}

// The host sets the state of the frame that it runs.
public static class Input
{
    public static bool buttonUp, buttonHeld;
    public static Vector3 mousePosition;
    public static Touch[] touches = new Touch[0];
    public static int touchCount => touches.Length;
    public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
    public static bool GetMouseButton(int button) => button == 0 && buttonHeld;
    public static Touch GetTouch(int index) => touches[index];
}

// Kept in memory for the life of the program.
public static class PlayerPrefs
{
    static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
    public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
    public static void SetInt(string key, int value) => ints[key] = value;
    public static void DeleteAll() => ints.Clear();
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}
