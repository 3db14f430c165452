// Stand-in for the Unity engine (UnityEngine): objects, components, their messages, coroutines and a
// simulated clock, with only the members that the game's scripts, the other stand-ins, the host and the
// tests call. Unity does not run here; the host moves the clock frame by frame (Engine.Update).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree((GameObject)original, map);
			copy.name = original.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			if (copy.activeInHierarchy)
				copy.Activate(true);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.activeSelf = source.activeSelf;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localRotation = source.transform.localRotation;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component component in source.components)
				if (!(component is Transform))
					map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		// Copies the public fields, as Unity serializes them: references into the copied hierarchy point
		// at the copies, lists and arrays are new, a material is the copy's own.
		static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo field in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (field.DeclaringType != typeof(Object) && field.DeclaringType != typeof(Component))
					field.SetValue(copy, CopyValue(field.GetValue(source), map));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Material material)
				return new Material(material);
			if (value is Object obj)
				return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
			if (value is Array array)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			return value;
		}

		/// <summary>
		/// Acts at once and only on a GameObject here; Unity delays destruction to the end of the
		/// frame and removes a component passed to it.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject gameObject = obj as GameObject;
			if (!gameObject)
				return;
			bool active = gameObject.activeInHierarchy;
			foreach (Transform child in gameObject.transform.children.ToArray())
				Destroy(child.gameObject);
			foreach (Component component in gameObject.components)
			{
				if (component is MonoBehaviour behaviour && behaviour.awoken)
				{
					if (active)
						Engine.Send(behaviour, "OnDisable");
					Engine.Send(behaviour, "OnDestroy");
				}
				component.destroyed = true;
			}
			gameObject.destroyed = true;
			gameObject.transform.SetParent(null, false);
			Engine.objects.Remove(gameObject);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.doomed.Add((Engine.time + t, obj));
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			var found = new List<T>();
			foreach (GameObject gameObject in Engine.objects)
				if (gameObject.activeInHierarchy)
					found.AddRange(gameObject.GetComponents<T>());
			return found.ToArray();
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; internal set; } = true;

		// Of the component types, RectTransform alone is taken: it stands in for the plain Transform.
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = (Transform)Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal Component Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = (T)Attach(new T());
			if (activeInHierarchy && component is MonoBehaviour behaviour)
				Engine.Enable(behaviour);
			return component;
		}

		public T GetComponent<T>()
		{
			T[] found = GetComponents<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (Component component in components)
				if (component is T typed)
					found.Add(typed);
			return found.ToArray();
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy)
				Activate(value);
		}

		// Sends OnEnable (with Awake first, once) or OnDisable down the part of the tree that changed.
		internal void Activate(bool active)
		{
			foreach (Component component in components.ToArray())
				if (component is MonoBehaviour behaviour)
				{
					if (active)
						Engine.Enable(behaviour);
					else if (behaviour.awoken)
						Engine.Send(behaviour, "OnDisable");
				}
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.activeSelf)
					child.gameObject.Activate(active);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject gameObject in Engine.objects)
				if (gameObject.tag == tag && gameObject.activeInHierarchy)
					return gameObject;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = this, routine = routine };
			coroutine.Step();
			return coroutine;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal int frame;

		internal void Step()
		{
			// Only a destroyed owner stops the routine here; Unity also stops the coroutines of a
			// behaviour whose object is deactivated.
			if (!owner.gameObject)
				return;
			try
			{
				if (!routine.MoveNext())
					return;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				return;
			}
			// Any yielded value other than WaitForSeconds waits one frame here; Unity waits for a
			// yielded coroutine to finish.
			var wait = routine.Current as WaitForSeconds;
			resumeAt = Engine.time + (wait != null ? wait.seconds : 0);
			frame = Engine.frameCount;
			Engine.waiting.Add(this);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// The engine's player loop: the host calls Update once a frame; objects, coroutines and Start
	// calls wait here.
	public static class Engine
	{
		public static double time;
		public static int frameCount;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> waiting = new List<Coroutine>();
		internal static List<MonoBehaviour> starting = new List<MonoBehaviour>();
		internal static List<(double, Object)> doomed = new List<(double, Object)>();

		/// <summary>
		/// No Update or LateUpdate message reaches the behaviours here, unlike Unity, which calls
		/// them every frame.
		/// </summary>
		public static void Update(float deltaTime)
		{
			frameCount++;
			time += deltaTime;
			MonoBehaviour[] start = starting.ToArray();
			starting.Clear();
			foreach (MonoBehaviour behaviour in start)
				if (behaviour)
					Send(behaviour, "Start");
			List<Coroutine> due = waiting.FindAll(c => c.frame < frameCount && c.resumeAt <= time + 1e-6);
			waiting.RemoveAll(due.Contains);
			foreach (Coroutine coroutine in due)
				coroutine.Step();
			foreach ((double at, Object obj) in doomed.FindAll(d => d.Item1 <= time + 1e-6))
			{
				doomed.Remove((at, obj));
				Object.Destroy(obj);
			}
		}

		public static void UnloadScene()
		{
			foreach (GameObject gameObject in objects.ToArray())
				if (gameObject.transform.parent == null)
					Object.Destroy(gameObject);
			waiting.Clear();
			starting.Clear();
			doomed.Clear();
		}

		internal static void Enable(MonoBehaviour behaviour)
		{
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Send(behaviour, "Awake");
				starting.Add(behaviour);
			}
			Send(behaviour, "OnEnable");
		}

		// Calls a message method by name, whatever its access, as Unity does.
		internal static void Send(MonoBehaviour behaviour, string message)
		{
			for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method != null)
				{
					method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
			}
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation;
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent
		{
			get { return parentTransform; }
		}

		public Vector3 position
		{
			// Parent positions are simply added, ignoring their rotation and scale, unlike Unity's
			// Transform.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 world = position;
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = parent;
			if (parent != null)
				parent.children.Add(this);
			if (worldPositionStays)
				position = world;
		}

		public void SetAsFirstSibling()
		{
			if (parentTransform == null)
				return;
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(0, this);
		}
	}

	public class RectTransform : Transform
	{
	}

	public class Renderer : Component
	{
		public int sortingOrder;
		public Material material = new Material();
	}

	public class Material : Object
	{
		public Color color = new Color(1f, 1f, 1f, 1f);

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
		}
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Every clip lasts one second here, while Unity gives the clip's real length.
		/// </summary>
		public float length = 1f;
	}

	public class AudioSource : Component
	{
		public int priority = 128;
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			// isPlaying stays true until Stop or Pause here; in Unity it turns false when a clip
			// that does not loop ends.
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			var gameObject = new GameObject("One shot audio");
			gameObject.transform.position = position;
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Destroy(gameObject, clip.length);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y) : this(x, y, 0f)
		{
		}

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler(float x, float y, float z)
		{
			// The angles are kept as given, while Unity's eulerAngles come back within 0 to 360
			// degrees.
			return new Quaternion { eulerAngles = new Vector3(x, y, z) };
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return new Quaternion { eulerAngles = euler };
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct LayerMask
	{
	}

	public class HideInInspector : Attribute
	{
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}
	}

	public static class Mathf
	{
		public static float Pow(float f, float p)
		{
			return (float)Math.Pow(f, p);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; private set; } = "";

		/// <summary>
		/// Only unloads and records the name here; Unity also loads the named scene's objects.
		/// </summary>
		public static void LoadLevel(string name)
		{
			Engine.UnloadScene();
			loadedLevelName = name;
		}
	}
}
