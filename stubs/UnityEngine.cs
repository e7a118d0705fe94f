// A stand-in for the Unity engine: the members that src/ calls, and Engine, the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {

public record struct Vector3(float x, float y, float z) {
	public static Vector3 forward = new(0, 0, 1);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
	public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
	public float magnitude => MathF.Sqrt(Dot(this, this));
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static float Angle(Vector3 a, Vector3 b) => MathF.Acos(Math.Clamp(Dot(a, b) / a.magnitude / b.magnitude, -1, 1)) / Mathf.Rad;
	// The direction turns along the arc; the length moves linearly.
	public static Vector3 Slerp(Vector3 a, Vector3 b, float t) {
		t = Math.Clamp(t, 0, 1);
		float la = a.magnitude, lb = b.magnitude, w = Angle(a, b) * Mathf.Rad;
		Vector3 d = w < 1e-4f ? a * (1 / la) : (a * (MathF.Sin(w - t * w) / la) + b * (MathF.Sin(t * w) / lb)) * (1 / MathF.Sin(w));
		return d * (la + (lb - la) * t);
	}
}

public record struct Quaternion(N.Quaternion q) {
	public static Quaternion identity = new(N.Quaternion.Identity);
	public static Quaternion Euler(float x, float y, float z) => new(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Rad, x * Mathf.Rad, z * Mathf.Rad));
	public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0, 1)));
	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)));
	public static Quaternion LookRotation(Vector3 f) => Euler(MathF.Asin(-f.y / f.magnitude) / Mathf.Rad, MathF.Atan2(f.x, f.z) / Mathf.Rad, 0);
	public static Vector3 operator *(Quaternion r, Vector3 v) {
		N.Vector3 p = N.Vector3.Transform(new(v.x, v.y, v.z), r.q);
		return new(p.X, p.Y, p.Z);
	}
}

public static class Mathf {
	internal const float Rad = MathF.PI / 180;
	public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
}

public static class Random {
	static System.Random r = new();
	public static int Range(int min, int max) => r.Next(min, max);
	public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
}

public static class Time { public static float deltaTime, time; }

// There is no renderer.
public struct Color { public static Color red, green; }
public static class Debug { public static void DrawLine(Vector3 a, Vector3 b, Color c) { } }

public static class Input {
	public static bool anyKeyDown;
	public static bool[] mouse = new bool[3];
	public static bool GetMouseButton(int b) => mouse[b];
}

public class Object {
	public string name;
	/// <summary>
	/// This is only a null check, whereas in Unity the test is also false for a destroyed object.
	/// </summary>
	public static implicit operator bool(Object o) => o is not null;
}

public class GameObject : Object {
	public string tag;
	public bool activeSelf = true;
	public Transform transform;
	internal List<Component> parts = new();
	public GameObject(string name) {
		this.name = name;
		Engine.objects.Add(this);
		transform = AddComponent<Transform>();
	}
	public void SetActive(bool a) => activeSelf = a;
	public T AddComponent<T>() where T : Component, new() {
		T c = new() { gameObject = this };
		parts.Add(c);
		(c as MonoBehaviour)?.Call("Awake");
		return c;
	}
	public T GetComponent<T>() => parts.OfType<T>().FirstOrDefault();
	public void SendMessage(string m) { foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>()) b.Call(m); }
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public Collider collider => GetComponent<Collider>();
	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public T GetComponent<T>() => gameObject.GetComponent<T>();
	public bool CompareTag(string t) => gameObject.tag == t;
}

public class Behaviour : Component { public bool enabled = true; }

public class Transform : Component {
	public Vector3 position, localScale = new(1, 1, 1);
	public Quaternion rotation = Quaternion.identity;
	/// <summary>
	/// There are no parents here, so localPosition is the same field as position. In Unity it is
	/// relative to the parent.
	/// </summary>
	public Vector3 localPosition { get => position; set => position = value; }
	public Vector3 forward => rotation * Vector3.forward;
	public Vector3 TransformDirection(Vector3 d) => rotation * d;
}

public class MonoBehaviour : Behaviour {
	bool started;
	// Each coroutine, with the time after which it goes on.
	Dictionary<IEnumerator, float> routines = new();
	internal object Call(string m) => GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
	public void StartCoroutine(string m) => Step((IEnumerator)Call(m));
	public void StopAllCoroutines() => routines.Clear();
	internal void Step(IEnumerator e) {
		if (e.MoveNext()) routines[e] = Time.time + (e.Current is WaitForSeconds w ? w.seconds : 0);
		else routines.Remove(e);
	}
	// Runs Start, as a coroutine if it is one, before the first Update.
	internal void Run() {
		if (!started && Call("Start") is IEnumerator e) Step(e);
		started = true;
		Call("Update");
	}
	internal void Resume() {
		foreach (IEnumerator e in routines.Keys.ToArray()) if (routines.TryGetValue(e, out float t) && Time.time > t) Step(e);
	}
}

public record WaitForSeconds(float seconds);

public class Light : Behaviour { public float intensity; }

public class AudioClip : Object { }

public class AudioSource : Behaviour {
	// There is no sound: the clip is written out instead.
	public void PlayOneShot(AudioClip c) => Console.WriteLine($"{Time.time:0.00}s {gameObject.name} plays {c.name}");
}

public class GUIText : Behaviour { public string text; }

/// <summary>
/// Nothing simulates bodies here, so isKinematic changes nothing. In Unity a non-kinematic
/// Rigidbody is moved by gravity and forces.
/// </summary>
public class Rigidbody : Component { public bool isKinematic; }

// A sphere around its object's place, moved by center.
public class Collider : Behaviour { public Vector3 center; public float radius; }

// A trigger whose clip has an event sends its message, as the clip would.
public class Animator : Behaviour {
	public Dictionary<string, object> parameters = new();
	public Dictionary<string, string> events = new();
	public void SetFloat(string n, float v) => parameters[n] = v;
	public void SetBool(string n, bool v) => parameters[n] = v;
	public void SetTrigger(string n) {
		parameters[n] = true;
		if (events.TryGetValue(n, out string m)) gameObject.SendMessage(m);
	}
}

// Walks straight to its destination: there is no mesh to find a path on.
public class NavMeshAgent : Behaviour {
	public float speed = 3.5f, stoppingDistance;
	public Vector3 velocity;
	Vector3? destination;
	bool stopped;
	public float remainingDistance => destination is Vector3 d ? Vector3.Distance(transform.position, d) : 0;
	public void SetDestination(Vector3 d) => (destination, stopped) = (d, false);
	public void Stop() => stopped = true;
	internal void Move(float dt) {
		Vector3 d = (destination ?? transform.position) - transform.position;
		float m = d.magnitude, s = stopped ? 0 : Math.Min(speed * dt, m);
		velocity = d * (m > 0 ? s / m / dt : 0);
		if (s > 0) {
			transform.position += velocity * dt;
			// The agent faces its path at once, whereas Unity's turns at its angular speed.
			transform.rotation = Quaternion.LookRotation(d);
		}
	}
}

public record struct RaycastHit(Collider collider, Vector3 point);

public static class Physics {
	// The nearest enabled collider that the ray enters within max, but one that holds the origin.
	public static bool Raycast(Vector3 o, Vector3 dir, out RaycastHit hit, float max) {
		hit = default;
		Vector3 u = dir * (1 / dir.magnitude);
		foreach (Collider c in Engine.On<Collider>()) {
			Vector3 p = c.transform.position + c.center - o;
			float b = Vector3.Dot(p, u), q = Vector3.Dot(p, p) - c.radius * c.radius, t = b - MathF.Sqrt(b * b - q);
			if (c.enabled && q > 0 && b > 0 && t <= max) {
				max = t;
				hit = new(c, o + u * t);
			}
		}
		return hit.collider;
	}
}

// Fetches the whole reply at once.
public class WWW {
	public string text, error;
	/// <summary>
	/// The constructor blocks until the reply or the error is in. Unity's WWW downloads in the
	/// background, and its text is ready only once it is done.
	/// </summary>
	public WWW(string url) {
		try {
			Uri u = new(url);
			text = u.IsFile ? System.IO.File.ReadAllText(u.LocalPath) : new System.Net.Http.HttpClient().GetStringAsync(u).Result;
		} catch (Exception e) {
			error = e.Message;
		}
	}
}

// The engine's part: the level's objects, run a frame at a time.
public static class Engine {
	internal static List<GameObject> objects = new();
	internal static IEnumerable<T> On<T>() => objects.Where(g => g.activeSelf).SelectMany(g => g.parts.OfType<T>());
	public static void NewLevel() => objects.Clear();
	public static void Frame(float dt) {
		Time.deltaTime = dt;
		Time.time += dt;
		foreach (Behaviour b in On<Behaviour>()) if (b.enabled) {
			(b as MonoBehaviour)?.Run();
			(b as NavMeshAgent)?.Move(dt);
		}
		// Coroutines of an inactive object wait here until it is active again, whereas Unity stops
		// them when the object is deactivated.
		foreach (MonoBehaviour m in On<MonoBehaviour>()) m.Resume();
		Input.anyKeyDown = false;
	}
}

}
