// Stand-in for the Unity engine (UnityEngine): not the engine, a plain replacement with only the
// members that the scripts call, and the host's side (Host) that runs the frames and loads the
// scenes. No physics, no layout, no rendering.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine {

public class Object {
	public string name;

	// The original is a fresh copy from Resources.Load, so it is placed itself.
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		// Unity's Instantiate returns a new clone; this stub moves and returns the original
		// itself, and the cast throws for anything but a GameObject.
		GameObject go = (GameObject)original;
		go.transform.position = position;
		go.transform.rotation = rotation;
		return go;
	}

	/// <summary>
	/// Removes the object and its children at once, where Unity destroys at the end of the frame; a
	/// component passed in is ignored here, while Unity would remove it.
	/// </summary>
	public static void Destroy(Object obj) {
		if (obj is GameObject go) Host.Remove(go);
	}
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public string tag => gameObject.tag;
	public AudioSource audio => GetComponent<AudioSource>();
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
}

public class Behaviour : Component {
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
	internal bool awoken, started;
}

public class Collider : Component { }

public class GameObject : Object {
	public string tag = "Untagged";
	public Transform transform;
	internal List<Component> components = new List<Component>();
	bool active = true;

	public GameObject(string name) {
		this.name = name;
		transform = AddComponent<Transform>();
		Host.objects.Add(this);
	}

	public GameObject gameObject => this;
	public bool activeSelf => active;
	public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	/// <summary>
	/// Only sets the flag: unlike Unity, no OnEnable or OnDisable is sent.
	/// </summary>
	public void SetActive(bool value) => active = value;

	public T AddComponent<T>() where T : Component, new() {
		// Unity runs Awake inside AddComponent on an active object; here Awake and Start wait for
		// the next Host.Frame.
		T c = new T { gameObject = this };
		components.Add(c);
		return c;
	}

	public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

	public T GetComponentInChildren<T>() where T : Component =>
		GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

	public static GameObject[] FindGameObjectsWithTag(string tag) =>
		Host.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
}

public class Transform : Component {
	Transform parentT;
	public List<Transform> children = new List<Transform>();
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;

	public Transform parent {
		get => parentT;
		// Keeps localPosition and localRotation, so the world position changes with the new
		// parent; Unity's parent setter keeps the world position instead.
		set { parentT?.children.Remove(this); parentT = value; value?.children.Add(this); }
	}

	public Vector3 position {
		get => parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition;
		set => localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
	}

	public Quaternion rotation {
		get => parentT == null ? localRotation : parentT.rotation * localRotation;
		set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
	}

	public Vector3 up => rotation * Vector3.up;
	public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
	public void Rotate(float x, float y, float z) => rotation = rotation * Quaternion.Euler(x, y, z);
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

	static Quaternion Turn(float degrees, Vector3 axis) {
		float h = degrees * MathF.PI / 360, s = MathF.Sin(h);
		return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(h));
	}

	// Unity's order: about z, then x, then y.
	public static Quaternion Euler(float x, float y, float z) =>
		Turn(y, Vector3.up) * Turn(x, new Vector3(1, 0, 0)) * Turn(z, new Vector3(0, 0, 1));

	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
		a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

	public static Vector3 operator *(Quaternion q, Vector3 v) {
		Vector3 u = new Vector3(q.x, q.y, q.z);
		Vector3 t = Vector3.Cross(u, v) * 2;
		return v + t * q.w + Vector3.Cross(u, t);
	}
}

public class Rigidbody : Component {
	public Vector3 velocity;
	public bool isKinematic;
	// The forces of the frame's physics steps, for the host to show; nothing moves the body.
	public List<(Vector3 force, Vector3 position)> forces = new List<(Vector3, Vector3)>();
	public void AddForceAtPosition(Vector3 force, Vector3 position) => forces.Add((force, position));
}

public class AudioSource : Behaviour {
	bool paused;
	public bool isPlaying { get; private set; }
	void Say(string what) => Console.WriteLine("sound of " + gameObject.name + ": " + what);
	public void Play() { isPlaying = true; paused = false; Say("plays"); }
	public void Stop() { if (isPlaying || paused) Say("stops"); isPlaying = paused = false; }
	public void Pause() { if (isPlaying) { isPlaying = false; paused = true; Say("paused"); } }
	public void UnPause() { if (paused) Play(); }
}

public class Texture : Object { }
public class Sprite : Object { }
public struct Rect { public Rect(float x, float y, float width, float height) { } }
public class GUIStyle { public int fontSize; }
public class GUILayoutOption { }

public static class GUI {
	public static bool Button(Rect position, Texture image, GUIStyle style) => GUILayout.Button(image, style);
	public static void Label(Rect position, string text) => Host.drawn.Add("label " + text);
}

// Draws nothing: the labels, boxes and buttons are recorded for the host, a button as its texture's name.
public static class GUILayout {
	public static void BeginArea(Rect screenRect, GUIStyle style = null) { }
	public static void EndArea() { }
	public static void BeginVertical() { }
	public static void EndVertical() { }
	public static void BeginHorizontal() { }
	public static void EndHorizontal() { }
	public static void FlexibleSpace() { }
	public static void Space(float pixels) { }
	public static GUILayoutOption Width(float width) => new GUILayoutOption();
	public static GUILayoutOption Height(float height) => new GUILayoutOption();
	public static void Label(string text, GUIStyle style) => Host.drawn.Add("label " + text);
	public static void Box(string text, GUIStyle style) => Host.drawn.Add("box " + text);
	public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) => Box(image.name, style);

	/// <summary>
	/// Returns true on the frame that Host.pressed names the texture, not on a click, and the
	/// GUI.Button Rect that leads here is ignored.
	/// </summary>
	public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) {
		Host.drawn.Add("button " + image.name);
		return Host.pressed == image.name;
	}
}

public static class Time {
	public static float timeScale = 1;
	/// <summary>
	/// Unity gives fixedDeltaTime inside FixedUpdate; this stub gives the frame's scaled time there
	/// too.
	/// </summary>
	public static float deltaTime => Host.frameTime * timeScale;
}

public enum KeyCode { None, Escape }

public static class Input {
	public static bool GetKeyDown(KeyCode key) => Host.key == key;
}

public static class Screen {
	public static int width = 1280, height = 720;
}

public static class Mathf {
	public static float Round(float f) => MathF.Round(f);
	public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
}

public static class Random {
	static System.Random random = new System.Random();
	public static int Range(int min, int max) => random.Next(min, max);
}

// Kept in a plain text file, a "key=value" line each: PLAYERPREFS names it, else playerprefs.txt here.
public static class PlayerPrefs {
	static Dictionary<string, string> prefs;
	static string file => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";

	static Dictionary<string, string> Prefs {
		get {
			if (prefs == null) {
				prefs = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
						prefs[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
			}
			return prefs;
		}
	}

	static void Set(string key, string value) {
		Prefs[key] = value;
		File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
	}

	public static int GetInt(string key, int defaultValue = 0) =>
		Prefs.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
	public static float GetFloat(string key, float defaultValue = 0) =>
		Prefs.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
	public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
	public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));

	public static void DeleteAll() {
		Prefs.Clear();
		File.Delete(file);
	}
}

public static class Application {
	public static bool isEditor => false;
	public static void LoadLevel(string name) => Host.sceneToLoad = name;
	/// <summary>
	/// Unity closes the player; here the frames stop only where a loop reads Host.quit, as Program
	/// does.
	/// </summary>
	public static void Quit() { Console.WriteLine("quit"); Host.quit = true; }
	public static void OpenURL(string url) => Console.WriteLine("open " + url);
}

public static class Resources {
	/// <summary>
	/// The type is ignored, and an unregistered path throws KeyNotFoundException, where Unity
	/// returns null.
	/// </summary>
	public static Object Load(string path, Type systemTypeInstance) => Host.prefabs[path]();
}

/// <summary>
/// The host's side: the scene's objects, the prefabs and the scene builder that the host registers,
/// the frame step with the frame's key and pressed button, and scene loading.
/// </summary>
public static class Host {
	public static List<GameObject> objects = new List<GameObject>();
	public static Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
	public static Action<string> builder;
	public static string scene, sceneToLoad, pressed;
	public static KeyCode key;
	public static List<string> drawn = new List<string>();
	public static float frameTime = 1 / 60f;
	// Game time not yet stepped by physics, which steps in 0.02 s of it.
	static float physicsDue;
	public static int frameCount;
	public static bool quit;

	// A fresh start of the game: the ad services begin unloaded.
	public static void Start(string name) {
		quit = false;
		physicsDue = 0;
		Advertisement.readyFrame = -1;
		AppLovin.preloaded = false;
		LoadScene(name);
	}

	public static void LoadScene(string name) {
		objects.Clear();
		drawn.Clear();
		scene = name;
		Console.WriteLine("scene " + name);
		builder(name);
	}

	internal static void Remove(GameObject go) {
		objects.Remove(go);
		foreach (Transform child in go.transform.children) Remove(child.gameObject);
	}

	static List<MonoBehaviour> Live() => objects.Where(o => o.activeInHierarchy)
		.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

	static void Awake(MonoBehaviour b) {
		if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
	}

	public static void Frame() {
		frameCount++;
		drawn.Clear();
		foreach (GameObject o in objects) o.GetComponent<Rigidbody>()?.forces.Clear();
		foreach (MonoBehaviour b in Live()) Awake(b);
		foreach (MonoBehaviour b in Live()) {
			Awake(b);
			if (!b.started) { b.started = true; Send(b, "Start"); }
		}
		for (physicsDue += Time.deltaTime; physicsDue >= 0.02f; physicsDue -= 0.02f)
			foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "FixedUpdate");
		foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "Update");
		foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "OnGUI");
		key = KeyCode.None;
		pressed = null;
		if (sceneToLoad != null) {
			string next = sceneToLoad;
			sceneToLoad = null;
			LoadScene(next);
		}
	}

	// A message such as OnTriggerEnter, sent to each of the object's scripts that has it.
	public static void Send(GameObject go, string message, params object[] args) {
		foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Send(b, message, args);
	}

	static void Send(MonoBehaviour b, string message, params object[] args) =>
		b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
}
}
