// Plain stand-in for the Unity engine, which cannot run here: no rendering, input, physics or asset files,
// only the members that src/, example/ and tests/ call, and Engine, the frame loop that Unity runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class SerializeField : Attribute
	{
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) => Engine.Active().SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray<Object>();

		// Copies the whole hierarchy; a field that points inside it points at the copy.
		public static T Instantiate<T>(T original) where T : Object
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Copy(original as GameObject ?? (original as Component).gameObject, copies);
			foreach (Component component in copies.Values.OfType<Component>())
			{
				for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(Engine.Members))
					{
						if (field.GetValue(component) is Object value && copies.TryGetValue(value, out Object mapped))
						{
							field.SetValue(component, mapped);
						}
					}
				}
			}
			// The copy is always activated, even when the original is inactive as every prefab
			// here is. Unity would give an inactive clone of an inactive original.
			copy.SetActive(true);
			Engine.Awake(copies.Values.OfType<GameObject>().Where(o => o.activeInHierarchy));
			return (T)copies[original];
		}

		private static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
		{
			// The copy keeps the source's name. Unity appends "(Clone)" to the name of the root
			// copy.
			GameObject copy = new GameObject(source.name) { activeSelf = source.activeSelf };
			copies[source] = copy;
			copy.components.Clear();
			foreach (Component component in source.components)
			{
				copies[component] = (Object)component.MemberwiseClone();
				copy.components.Add((Component)copies[component]);
			}
			copy.transform.children = new List<Transform>();
			copy.transform.parent = null;
			foreach (Transform child in source.transform.children)
			{
				Copy(child.gameObject, copies).transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		/// <summary>
		/// With no delay the object goes at once, so later code in the same frame already finds it
		/// equal to null. Unity defers destruction to the end of the frame.
		/// </summary>
		public static void Destroy(Object obj, float t = 0)
		{
			if (t > 0)
			{
				Engine.destroys.Add((obj, Time.time + t));
				return;
			}
			obj.destroyed = true;
			if (obj is Component component)
			{
				component.gameObject.components.Remove(component);
			}
			else if (obj is GameObject gameObject)
			{
				foreach (Transform child in gameObject.transform.children.ToList())
				{
					Destroy(child.gameObject);
				}
				gameObject.transform.parent?.children.Remove(gameObject.transform);
				Engine.objects.Remove(gameObject);
				gameObject.components.ForEach(c => c.destroyed = true);
			}
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			// Every object here gets a RectTransform. Unity gives a new GameObject a plain
			// Transform.
			AddComponent<RectTransform>();
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf { get; internal set; } = true;
		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// No Awake happens here. Engine.Awake runs it at the next frame or inside Instantiate,
		/// whereas Unity awakes a component added to an active object at once.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { name = name, gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		/// <summary>
		/// Only the flag changes. Unity would awake the object's not-yet-awoken scripts at once;
		/// here that waits for the next frame.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public static GameObject Find(string name) => Engine.Active().FirstOrDefault(o => o.name == name);

		/// <summary>
		/// A behaviour without the method is skipped silently. Unity's SendMessage by default logs
		/// an error when no receiver has it.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
			{
				Engine.Call(behaviour, methodName, value);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
	}

	// Position is the parent's plus localPosition; scale and rotation are not carried down.
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;
		internal List<Transform> children = new List<Transform>();

		public Transform parent { get; internal set; }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public void Rotate(float x, float y, float z) => eulerAngles += new Vector3(x, y, z);

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 world = position;
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
			{
				position = world;
			}
		}

		public void SetAsFirstSibling()
		{
			// A root object has no parent here, so this throws, where Unity would reorder it among
			// the roots.
			parent.children.Remove(this);
			parent.children.Insert(0, this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Rect rect => new Rect(sizeDelta);
	}

	public struct Rect
	{
		public Vector2 size;
		public Rect(Vector2 size) => this.size = size;
		public float height => size.y;
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) => (this.x, this.y) = (x, y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Time
	{
		public static float time, deltaTime;
	}

	public static class Resources
	{
		// No asset files: each sprite is a blank placeholder named after its path.
		public static T Load<T>(string path) where T : Object => new Sprite { name = path } as T;
	}

	public class Sprite : Object
	{
	}

	public class Camera : Behaviour
	{
	}

	public class ParticleSystem : Component
	{
		public float startLifetime;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public static class Debug
	{
		/// <summary>
		/// Writes to standard output with the game time in front. Unity logs the message without
		/// that prefix.
		/// </summary>
		public static void Log(object message) => Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0:F2}] {1}", Time.time, message));
	}

	// The frame loop, in frames of 1/30 s: Awake once, Start before the first Update, Update while active
	// in the hierarchy, then the Invokes and Destroys that are due.
	public static class Engine
	{
		internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static List<(Object target, float due)> destroys = new List<(Object, float)>();
		private static int frame;

		internal static IEnumerable<GameObject> Active() => objects.Where(o => o.activeInHierarchy).ToList();

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 30); i > 0; i--)
			{
				frame++;
				Time.time = frame / 30f;
				Time.deltaTime = 1 / 30f;
				Awake(Active());
				foreach (MonoBehaviour behaviour in Active().SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
				{
					if (behaviour == null || !behaviour.enabled)
					{
						continue;
					}
					if (!behaviour.started)
					{
						behaviour.started = true;
						Call(behaviour, "Start");
					}
					Call(behaviour, "Update");
				}
				foreach (var invoke in invokes.Where(v => v.due <= Time.time).ToList())
				{
					// Skips one that an earlier call this frame cancelled.
					if (invokes.Remove(invoke) && invoke.target != null)
					{
						Call(invoke.target, invoke.method);
					}
				}
				foreach (var destroy in destroys.Where(d => d.due <= Time.time).ToList())
				{
					destroys.Remove(destroy);
					Object.Destroy(destroy.target);
				}
			}
		}

		public static void Reset()
		{
			objects.ToList().ForEach(o => Object.Destroy(o));
			objects.Clear();
			invokes.Clear();
			destroys.Clear();
			frame = 0;
			Time.time = 0;
		}

		internal static void Awake(IEnumerable<GameObject> gameObjects)
		{
			foreach (MonoBehaviour behaviour in gameObjects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
			{
				behaviour.awoken = true;
				Call(behaviour, "Awake");
			}
		}

		// Calls the method, private too, that the most derived type declares under that name.
		internal static void Call(object target, string method, params object[] args)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				MethodInfo info = type.GetMethod(method, Members);
				if (info != null)
				{
					info.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
					return;
				}
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Color color = new Color(1, 1, 1, 1);
		public Sprite sprite;
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Text : Behaviour
	{
		public string text;
	}
}
