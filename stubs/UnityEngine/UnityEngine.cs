// A plain stand-in for the Unity engine, with only what the game, the example and the tests call.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;

namespace UnityEngine;

// The host's side: Frame runs one frame of scripts, coroutines and clips.
public static class Engine
{
    internal record Routine(MonoBehaviour Owner, IEnumerator Body) { public int Wake; }
    internal static List<GameObject> Objects = new();
    static List<Routine> routines = new();

    internal static void Drop(Predicate<GameObject> match) { Objects.RemoveAll(match); routines.RemoveAll(r => !Objects.Contains(r.Owner.gameObject)); }

    // A coroutine runs to its next yield, then waits one frame, or WaitForSeconds' seconds.
    static void Step(Routine r)
    {
        if (!r.Body.MoveNext()) routines.Remove(r);
        else r.Wake = Time.frameCount + Math.Max(1, (int)MathF.Round((r.Body.Current as WaitForSeconds)?.seconds / Time.deltaTime ?? 1));
    }

    internal static void Start(Routine r) { routines.Add(r); Step(r); }
    public static void Reset() { Drop(g => true); SceneManager.sceneLoaded = null; Application.QuitCalled = false; }

    public static void Frame()
    {
        Time.frameCount++;
        var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (var b in behaviours.Where(b => !b.started)) { b.started = true; b.Call("Start"); }
        foreach (var b in behaviours.Where(b => b.gameObject.activeSelf)) b.Call("Update");
        foreach (var r in routines.ToList()) if (routines.Contains(r) && r.Wake <= Time.frameCount) Step(r);
        foreach (var a in Object.FindObjectsOfType<AudioSource>()) a.Step();
        Input.Key = KeyCode.None;
        Input.Button = -1;
    }
}

public class Object
{
    public string name;
    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object => Engine.Objects.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().ToArray();
    /// <summary>
    /// Only a GameObject is accepted here, whereas Unity also takes a component and keeps its whole
    /// GameObject.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    public static void DestroyImmediate(Object obj) => Engine.Drop(g => g == obj);
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // The copy keeps the original's name and is active even when the original is not, while
        // Unity appends (Clone) and keeps the active state; child objects are not copied here.
        var copy = new GameObject(original.name) { tag = original.tag };
        (copy.transform.position, copy.transform.rotation) = (position, rotation);
        foreach (var c in original.components.Skip(1)) copy.Add((Component)c.MemberwiseClone());
        return copy;
    }
}

public class GameObject : Object
{
    internal List<Component> components = new();
    internal bool kept;
    public string tag;
    public bool activeSelf { get; private set; } = true;
    public Transform transform => (Transform)components[0];
    public GameObject(string name, params Type[] types)
    {
        this.name = name;
        Engine.Objects.Add(this);
        foreach (var t in types.Prepend(typeof(Transform))) Add((Component)Activator.CreateInstance(t));
    }
    internal void Add(Component c) { c.gameObject = this; components.Add(c); }
    public void SetActive(bool value) => activeSelf = value;
    public bool CompareTag(string tag) => this.tag == tag;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => g.activeSelf && g.name == name);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool started;
    internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, null);
    public void StartCoroutine(IEnumerator routine) => Engine.Start(new(this, routine));
}

public class WaitForSeconds(float seconds) { public float seconds = seconds; }
public class HideInInspector : Attribute { }

public class Transform : Component
{
    public Transform parent;
    /// <summary>
    /// This is a plain world position: unlike in Unity, moving a parent does not move its children.
    /// </summary>
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 right => rotation * new Vector3(1, 0, 0);
    public Transform GetChild(int index) => Engine.Objects.Select(g => g.transform).Where(t => t.parent == this).ElementAt(index);
}

public record struct Vector2(float x, float y)
{
    public static Vector2 zero => default;
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public override string ToString() => $"({x:F2}, {y:F2})";
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 forward => new(0, 0, 1);
    public Vector3 normalized => MathF.Sqrt(x * x + y * y + z * z) is var m && m > 1e-5f ? this * (1 / m) : default;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

// Turns about the z axis only, as a 2D game does.
public record struct Quaternion(float x, float y, float z, float w)
{
    public static Quaternion identity => new(0, 0, 0, 1);
    public static Quaternion AngleAxis(float angle, Vector3 axis) => new(0, 0, MathF.Sin(angle * MathF.PI / 360), MathF.Cos(angle * MathF.PI / 360));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(0, 0, a.w * b.z + a.z * b.w, a.w * b.w - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        float cos = q.w * q.w - q.z * q.z, sin = 2 * q.w * q.z;
        return new(cos * v.x - sin * v.y, sin * v.x + cos * v.y, v.z);
    }
}

public record struct Color(float r, float g, float b, float a) { public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})"; }

public static class Mathf
{
    public const float Rad2Deg = 180 / MathF.PI;
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
}

/// <summary>
/// The step is a fixed 0.02 seconds, whereas Unity's deltaTime varies from frame to frame.
/// </summary>
public static class Time { public const float deltaTime = 0.02f; public static int frameCount; }

public enum KeyCode { None, Escape, F12 }

// The host sets these for one frame.
public static class Input
{
    public static KeyCode Key;
    public static int Button = -1;
    public static Vector3 mousePosition;
    public static bool GetKeyDown(KeyCode key) => key == Key;
    public static bool GetMouseButtonDown(int button) => button == Button;
}

public class Camera : Component
{
    public Color backgroundColor;
    /// <summary>
    /// Any active camera counts here, unlike Unity, which requires the MainCamera tag.
    /// </summary>
    public static Camera main => Object.FindObjectOfType<Camera>();
    // Orthographic, size 5, on an 800 x 600 screen: 60 pixels a unit, origin at the bottom left.
    public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x - 400) / 60, (p.y - 300) / 60, p.z);
}

public class Renderer : Component { public Material material; public bool enabled = true; }
public class SpriteRenderer : Renderer { public bool flipY; }

public class LineRenderer : Renderer
{
    public Vector3[] positions = new Vector3[2];
    public Color startColor, endColor;
    public void SetPosition(int index, Vector3 position) => positions[index] = position;
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    // Mass 1; nothing moves the body.
    public void AddForce(Vector2 force) => velocity = (Vector3)velocity + (Vector3)force * Time.deltaTime;
}

public class Animator : Component { public string trigger; public void SetTrigger(string name) => trigger = name; }

public class AudioClip : Object
{
    public float length;
    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new() { name = name, length = (float)lengthSamples / frequency };
}

// Plays silently through the clip, which stops at its end unless it loops.
public class AudioSource : Component
{
    float level = 1, at;
    public AudioClip clip;
    public bool loop;
    public bool isPlaying { get; private set; }
    public float volume { get => level; set => level = Math.Clamp(value, 0, 1); }
    public void Play() { at = 0; isPlaying = clip != null; }
    internal void Step() { if (isPlaying && (at += Time.deltaTime) >= clip.length) { at -= clip.length; isPlaying = loop; } }
}

public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

public static class ScreenCapture
{
    // Nothing is drawn: a blank 1 x 1 PNG.
    public static void CaptureScreenshot(string path) => File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR42mNgAAAAAgAB5Sfe/AAAAABJRU5ErkJggg=="));
}

public static class Application
{
    /// <summary>
    /// This is a settable field, so tests can point saves at a temporary folder; in Unity it is
    /// read-only.
    /// </summary>
    public static string persistentDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Game";
    public static bool QuitCalled;
    /// <summary>
    /// Only raises a flag for the host loop, where Unity closes the player.
    /// </summary>
    public static void Quit() => QuitCalled = true;
}

// Each key is saved as a small text file under persistentDataPath/PlayerPrefs, read on each call.
public static class PlayerPrefs
{
    static string Saved(string key) => Application.persistentDataPath + "/PlayerPrefs/" + key;
    public static bool HasKey(string key) => File.Exists(Saved(key));
    public static string GetString(string key) => HasKey(key) ? File.ReadAllText(Saved(key)) : "";
    public static int GetInt(string key) => int.TryParse(GetString(key), out var value) ? value : 0;
    public static void SetInt(string key, int value) => SetString(key, value + "");
    public static void SetString(string key, string value)
    {
        Directory.CreateDirectory(Saved(""));
        File.WriteAllText(Saved(key), value);
    }
}

public class Material : Object
{
    internal Dictionary<string, Color> colors;
    public Color GetColor(string name) => colors[name];
}

public static class Resources
{
    // Reads the colours of Resources/<path>.mat, a Unity YAML material, beside the program.
    public static T Load<T>(string path) where T : Object => new Material
    {
        name = Path.GetFileName(path),
        colors = Regex.Matches(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".mat")).Split("m_Colors:")[1], @"(\w+): {r: (.+), g: (.+), b: (.+), a: (.+)}")
            .ToDictionary(m => m.Groups[1].Value, m => new Color(Number(m, 2), Number(m, 3), Number(m, 4), Number(m, 5)))
    } as T;
    static float Number(Match m, int group) => float.Parse(m.Groups[group].Value, CultureInfo.InvariantCulture);
}
