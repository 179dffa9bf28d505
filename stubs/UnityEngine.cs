// Stand-in for the Unity engine, a host that can't be had here: only the members that the game's
// scripts call. The engine's own part (Awake, Start, FixedUpdate and Update, Invoke, coroutines,
// Destroy, Instantiate, PlayerPrefs) is done plainly; physics, rendering and sound are not
// simulated: velocities, colours and texts only keep their values, and a sound prints its name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3();

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => MathF.Sqrt(sqrMagnitude);
		public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	}

	public struct Color
	{
		public float r, g, b, a;
		public static Color red => new Color(1, 0, 0, 1);
		public static Color white => new Color(1, 1, 1, 1);

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color Lerp(Color x, Color y, float t)
		{
			t = Math.Clamp(t, 0, 1);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
		static byte Byte(float f) => (byte)MathF.Round(Math.Clamp(f, 0, 1) * 255);
		public static implicit operator Color32(Color c) => new Color32(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a));
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public static class Time
	{
		public static float time, deltaTime, unscaledDeltaTime, timeScale = 1;
		/// <summary>
		/// A constant 0.02 here; in Unity fixedDeltaTime is a settable property that is 0.02 by
		/// default.
		/// </summary>
		public const float fixedDeltaTime = 0.02f;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);
	}

	/// <summary>
	/// Stand-in only: plays frames and clears the scene, the Unity player's part.
	/// </summary>
	public static class Engine
	{
		internal static List<(MonoBehaviour b, string name, float time)> invokes = new();
		internal static List<(MonoBehaviour b, IEnumerator routine)> routines = new();
		internal static List<(Object o, float time)> destroys = new();

		/// <summary>
		/// One frame of the given real time: Start for new objects, then FixedUpdate, coroutines,
		/// Update, then what Invoke and Destroy set for this game time.
		/// </summary>
		public static void Frame(float seconds)
		{
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			MonoBehaviour next;
			while((next = Active().FirstOrDefault(b => !b.started)) != null)
			{
				next.started = true;
				next.Call("Start");
			}
			// FixedUpdate runs exactly once each Frame, whatever the seconds given, unlike Unity,
			// which runs it as many times as the fixed step fits into the elapsed time, zero times
			// included.
			foreach(MonoBehaviour b in Active())
				b.Call("FixedUpdate");
			// Every coroutine resumes here, after FixedUpdate, whatever it yielded, unlike Unity,
			// where a null yield resumes after Update and a wait object waits for its own
			// condition.
			foreach(var r in routines.ToArray())
			{
				routines.Remove(r);
				if(r.routine.MoveNext())
					routines.Add(r);
			}
			foreach(MonoBehaviour b in Active())
				b.Call("Update");
			foreach(var i in invokes.Where(i => i.time <= Time.time).ToArray())
			{
				invokes.Remove(i);
				i.b.Call(i.name);
			}
			foreach(var d in destroys.Where(d => d.time <= Time.time).ToArray())
			{
				destroys.Remove(d);
				Object.Destroy(d.o);
			}
		}

		public static void Clear()
		{
			foreach(GameObject g in GameObject.scene.ToArray())
				g.Remove();
			invokes.Clear();
			routines.Clear();
			destroys.Clear();
			Time.time = 0;
			Time.timeScale = 1;
		}

		static MonoBehaviour[] Active() => Object.FindObjectsOfType<MonoBehaviour>();
	}

	public class Object
	{
		public string name;

		/// <summary>
		/// Copies the object with its children and components; references inside the copied tree
		/// point at the copies, as in Unity. The copy wakes before this returns.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			var copies = new Dictionary<Object, Object>();
			GameObject copy = Copy(original as GameObject ?? (original as Component).gameObject, null, copies);
			foreach(Component c in copies.Values.OfType<Component>())
				for(Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
					foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(c, Remap(f.GetValue(c), copies));
			copy.Wake();
			return (T)copies[original];
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach(Component c in original.components.Skip(1))
			{
				// Every field, private ones included, is copied as it stands, and only single
				// references and arrays are then pointed at the copies; Unity copies only
				// serialized fields and also remaps references held in lists.
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				if(clone is MonoBehaviour b)
					b.awoken = b.started = false;
				if(clone is Renderer r)
					r.material = new Material { color = r.material.color };
				copy.components.Add(clone);
				copies[c] = clone;
			}
			foreach(Transform child in original.transform.children)
				Copy(child.gameObject, copy.transform, copies);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> copies)
		{
			if(value is Object o && copies.TryGetValue(o, out Object copy))
				return copy;
			if(value is Object[] array)
			{
				array = (Object[])array.Clone();
				for(int i = 0; i < array.Length; i++)
					array[i] = (Object)Remap(array[i], copies);
				return array;
			}
			return value;
		}

		/// <summary>
		/// A component leaves its object; an object leaves the scene with its children.
		/// </summary>
		public static void Destroy(Object o, float t = 0)
		{
			// A zero delay removes the object at once, so it drops out of FindObjectsOfType in the
			// same frame; Unity defers the destruction to the end of the current frame.
			if(t > 0)
				Engine.destroys.Add((o, Time.time + t));
			else if(o is Component c)
				c.gameObject.components.Remove(c);
			else
				((GameObject)o).Remove();
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Object =>
			GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new();
		internal List<Component> components = new();
		bool destroyed;
		/// <summary>
		/// Any string is accepted, unlike Unity, which throws when a tag is set that the project
		/// does not define.
		/// </summary>
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform => (Transform)components[0];
		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			Wake();
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public void SetActive(bool value)
		{
			activeSelf = value;
			Wake();
		}

		public void SendMessage(string methodName, object value)
		{
			// A message that no behaviour here handles is dropped silently, unlike Unity, whose
			// default options log an error for a missing receiver.
			foreach(MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
				b.Call(methodName, value);
		}

		/// <summary>
		/// Awake, once, for each behaviour that is now active here and below.
		/// </summary>
		internal void Wake()
		{
			if(!activeInHierarchy)
				return;
			foreach(MonoBehaviour b in components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
			{
				b.awoken = true;
				b.Call("Awake");
			}
			foreach(Transform child in transform.children.ToArray())
				child.gameObject.Wake();
		}

		internal void Remove()
		{
			destroyed = true;
			scene.Remove(this);
			foreach(Transform child in transform.children)
				child.gameObject.Remove();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	/// <summary>
	/// No rotation or scale: position is the parent's position plus localPosition.
	/// </summary>
	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new();
		public Vector3 localPosition;
		public int childCount => children.Count;

		/// <summary>
		/// Keeps the world position, as in Unity.
		/// </summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
			}
		}

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Transform GetChild(int index) => children[index];
		public Transform FindChild(string name) => children.Find(c => c.gameObject.name == name);
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.b == this && i.name == methodName);

		/// <summary>
		/// Runs to the first yield now; the rest after the next fixed frame.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if(routine.MoveNext())
				Engine.routines.Add((this, routine));
		}

		public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.b == this);

		internal void Call(string method, params object[] args) =>
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
	}

	public class WaitForFixedUpdate
	{
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;

		public void AddForce(Vector3 force) => velocity += force * (Time.fixedDeltaTime / mass);
		/// <summary>
		/// The position is ignored, so the push never turns the body, unlike Unity, which also adds
		/// torque when the point is off the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForce(force);
	}

	public class Collider : Component
	{
	}

	public class Joint : Component
	{
	}

	public class HingeJoint : Joint
	{
		public JointSpring spring;
	}

	public struct JointSpring
	{
		public float spring, damper, targetPosition;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public static class Physics
	{
		static readonly HashSet<(Collider, Collider)> ignored = new();

		public static void IgnoreCollision(Collider a, Collider b)
		{
			ignored.Add((a, b));
			ignored.Add((b, a));
		}

		public static bool GetIgnoreCollision(Collider a, Collider b) => ignored.Contains((a, b));
	}

	public class Material
	{
		public Color color;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class SpriteRenderer : Renderer
	{
		public Color color;
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip) => Console.WriteLine(clip.name);
	}

	/// <summary>
	/// Strings kept in one plain file, read on first use and written by Save.
	/// </summary>
	public static class PlayerPrefs
	{
		const string path = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;
		static Dictionary<string, string> Prefs => prefs ??= File.Exists(path)
			? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();

		public static void SetString(string key, string value) => Prefs[key] = value;
		public static string GetString(string key) => Prefs.TryGetValue(key, out string value) ? value : "";
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteAll() => Prefs.Clear();
		public static void Save() => File.WriteAllLines(path, Prefs.Select(p => p.Key + "\t" + p.Value));
	}
}
