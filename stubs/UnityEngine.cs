// Stand-in for the Unity engine (UnityEngine): the members that the game calls; Engine.cs plays the
// host. Rotations are kept as Euler angles, and a parent's rotation is not applied to its children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Vector2 and Vector3 compare exactly here, as record structs, while Unity's == treats vectors
/// less than about 1e-5 apart as equal.
/// </summary>
public record struct Vector2(float x, float y)
{
    public static Vector2 zero => default;
    public float magnitude => ((Vector3)this).magnitude;
    public Vector2 normalized => ((Vector3)this).normalized;
    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float f) => (Vector3)a * f;
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => default;
    public static Vector3 one => new(1, 1, 1);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 down => new(0, -1, 0);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 left => new(-1, 0, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 back => new(0, 0, -1);
    public float magnitude => MathF.Sqrt(Dot(this, this));
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
    {
        var d = MathF.Sqrt(Dot(from, from) * Dot(to, to));
        var angle = d < 1e-15f ? 0 : MathF.Acos(Math.Clamp(Dot(from, to) / d, -1, 1)) * 180 / MathF.PI;
        var cross = new Vector3(from.y * to.z - from.z * to.y, from.z * to.x - from.x * to.z, from.x * to.y - from.y * to.x);
        return Dot(axis, cross) < 0 ? -angle : angle;
    }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
    public static Vector3 operator /(Vector3 a, float f) => a * (1 / f);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public record struct Vector2Int(int x, int y)
{
    public static Vector2Int zero => default;
}

public record struct Vector3Int(int x, int y, int z)
{
    public override string ToString() => $"({x}, {y}, {z})";
}

public record struct Quaternion(Vector3 eulerAngles)
{
    public static Quaternion identity => default;
    public static Quaternion Euler(Vector3 euler) => new(euler);
    // Exact for the principal axes.
    public static Quaternion AngleAxis(float angle, Vector3 axis) => Euler(axis * angle);
}

public record struct Color(float r, float g, float b, float a)
{
    public static Color white => new(1, 1, 1, 1);
    public static Color cyan => new(0, 1, 1, 1);
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Cos(float f) => MathF.Cos(f);
    public static int RoundToInt(float f) => (int)Math.Round(f);
}

public static class Random
{
    static System.Random rng = new();
    public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    public static float Range(float min, float max) => min + rng.Next((1 << 24) + 1) / (float)(1 << 24) * (max - min);
    public static Vector2 insideUnitCircle => Polar(Range(0, 2 * MathF.PI), MathF.Sqrt(Range(0f, 1f)));
    static Vector2 Polar(float angle, float radius) => new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * radius;
}

public static class Time
{
    public static float deltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
}

public enum KeyCode { Space, Escape, R, F1, G, V, W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow }

public static class Input
{
    public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => Engine.up.Contains(key);
    /// <summary>
    /// Any axis name other than Horizontal reads as Vertical in this stub; Unity throws for an axis
    /// that is not set up.
    /// </summary>
    public static float GetAxisRaw(string axis) => axis == "Horizontal"
        ? Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A)
        : Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
    static float Axis(KeyCode arrow, KeyCode letter) => Engine.held.Overlaps(new[] { arrow, letter }) ? 1 : 0;
}

public static class Debug
{
    public static void Log(object message) => Engine.Print(message.ToString());
}

public static class Application
{
    public static void Quit() => Engine.quit = true;
}

public static class Gizmos
{
    public static Color color;
    public static void DrawSphere(Vector3 center, float radius) => Engine.Print($"gizmo sphere {center} radius {radius} {color}");
}

public class Object
{
    public string name;

    public static T FindObjectOfType<T>() => Engine.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

    // Serialized (public) fields that point inside the copy are pointed at the copy.
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        var map = new Dictionary<object, object>();
        var copy = Copy(original as GameObject ?? (original as Component).gameObject, map);
        foreach (var c in map.Values.OfType<Component>())
        {
            foreach (var f in c.GetType().GetFields())
            {
                if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
            }
        }
        copy.transform.localPosition = position;
        copy.transform.localRotation = rotation;
        Engine.scene.AddRange(map.Values.OfType<GameObject>());
        Engine.Wake(copy);
        return (T)map[original];
    }

    static GameObject Copy(GameObject original, Dictionary<object, object> map)
    {
        // Copies keep the original's name, whereas Unity appends (Clone), and fields are copied
        // shallowly, so a copy shares arrays with its original, whereas Unity gives each instance
        // its own serialized arrays.
        var copy = (GameObject)(map[original] = original.MemberwiseClone());
        copy.components = original.components.Select(c => (Component)(map[c] = c.MemberwiseClone())).ToList();
        copy.components.ForEach(c => c.gameObject = copy);
        copy.transform = (Transform)map[original.transform];
        copy.transform.children = original.transform.children.Select(t => Copy(t.gameObject, map).transform).ToList();
        copy.transform.children.ForEach(t => t.p = copy.transform);
        return copy;
    }
}

public class Sprite : Object { }

public class AudioClip : Object { }

public class GameObject : Object
{
    internal List<Component> components = new();
    public Transform transform;
    public bool activeSelf = true;
    public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);

    // Only RectTransform is taken from the types, as the transform.
    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        transform = Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
        Engine.scene.Add(this);
    }

    public T AddComponent<T>() where T : Component, new() => Add(new T());

    T Add<T>(T component) where T : Component
    {
        component.gameObject = this;
        components.Add(component);
        Engine.Wake(this);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value)
    {
        activeSelf = value;
        Engine.Wake(this);
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;
}

public class Transform : Component, IEnumerable
{
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;
    public Quaternion localRotation;
    internal Transform p;
    internal List<Transform> children = new();

    public Transform parent
    {
        get => p;
        set
        {
            // Changing the parent keeps localPosition here, so the world position shifts with the
            // new parent; Unity's parent setter keeps the world position instead.
            p?.children.Remove(this);
            (p = value)?.children.Add(this);
        }
    }

    public Vector3 lossyScale => p == null ? localScale : Vector3.Scale(p.lossyScale, localScale);

    public Vector3 position
    {
        get => p == null ? localPosition : p.position + Vector3.Scale(p.lossyScale, localPosition);
        set => localPosition = p == null ? value : Vector3.Scale(value - p.position, new Vector3(1 / p.lossyScale.x, 1 / p.lossyScale.y, 1 / p.lossyScale.z));
    }

    /// <summary>
    /// Looks only at direct children by exact name; Unity's Find also accepts a slash-separated
    /// path.
    /// </summary>
    public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

    public IEnumerator GetEnumerator() => children.GetEnumerator();
}

public class RectTransform : Transform { }

/// <summary>
/// Cells here are one unit square with no gap, and the grid's scale and rotation are ignored;
/// Unity's Grid uses cellSize, cellGap and the transform.
/// </summary>
public class Grid : Component
{
    public Vector3Int WorldToCell(Vector3 position) => LocalToCell(position - transform.position);
    public Vector3Int LocalToCell(Vector3 position) => new Vector3Int((int)MathF.Floor(position.x), (int)MathF.Floor(position.y), 0);
    public Vector3 GetCellCenterWorld(Vector3Int cell) => transform.position + new Vector3(cell.x + 0.5f, cell.y + 0.5f, 0);
}

public class Rigidbody2D : Component
{
    public Vector2 position => transform.position;
    /// <summary>
    /// The transform moves at once, with no collisions, whereas Unity moves the body during the
    /// next physics step.
    /// </summary>
    public void MovePosition(Vector2 position) => transform.position = position;
}

public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public Color color = Color.white;
    public bool flipX;
    public SpriteMaskInteraction maskInteraction;
    public string sortingLayerName = "Default";
    public int sortingOrder;
}

public class SpriteMask : Component
{
    public Sprite sprite;
}

public class AudioSource : MonoBehaviour
{
    public AudioClip clip;
    public bool isPlaying { get; private set; }

    // Unity's default playOnAwake.
    void Awake() => Play();

    public void Play()
    {
        isPlaying = true;
        Engine.Print($"play {clip.name}");
    }

    public void Pause()
    {
        isPlaying = false;
        Engine.Print($"pause {clip.name}");
    }

    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) =>
        Engine.Print($"sound {clip.name} at {position} volume {volume}");
}

