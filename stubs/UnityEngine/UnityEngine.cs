// Stand-in for the Unity engine, which is not rebuilt here: only the members that this project's
// scripts call, plus Application.RunFrame, the host's call that runs one frame. Nothing is drawn,
// simulated or played: physics, rendering and sound parts keep the values they are given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
		/// <summary>
		/// Prints up to two decimals with trailing zeros dropped, so a whole 1 prints as 1; Unity
		/// prints a fixed number of decimals.
		/// </summary>
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public static Color black => new Color { a = 1 };
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum RigidbodyConstraints { None, FreezeAll }

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		internal static float time;

		internal static void Advance(float seconds)
		{
			unscaledDeltaTime = seconds;
			deltaTime = seconds * timeScale;
			time += deltaTime;
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for the run; Unity's PlayerPrefs keep them on disk across
		/// runs.
		/// </summary>
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;
		public static void SetInt(string key, int value) => ints[key] = value;
	}

	public static class Application
	{
		internal static List<GameObject> scene = new List<GameObject>();
		// Pending coroutines (Invoke calls among them) with the scaled time at which each goes on.
		static List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

		public static int loadedLevel { get; private set; }

		/// <summary>Clears the scene's objects, with their pending Invoke calls and coroutines.</summary>
		public static void LoadLevel(int index)
		{
			Debug.Log("LoadLevel " + index);
			var old = scene;
			scene = new List<GameObject>();
			routines.Clear();
			foreach (var behaviour in old.SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(b => b.enabled))
				behaviour.Call("OnDisable");
			loadedLevel = index;
		}

		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

		/// <summary>The host's part: runs one frame of the given length in seconds.</summary>
		public static void RunFrame(float seconds)
		{
			Time.Advance(seconds);
			var objects = scene;
			foreach (var behaviour in objects.ToArray().SelectMany(o => o.GetComponents<MonoBehaviour>()))
			{
				if (scene != objects || !behaviour.gameObject.activeInHierarchy || !behaviour.enabled)
					continue;
				if (!behaviour.started)
				{
					behaviour.started = true;
					behaviour.Call("Start");
				}
				behaviour.Call("Update");
			}
			foreach (var pending in routines.ToArray())
				if (pending.due <= Time.time && routines.Remove(pending))
					Step(pending.owner, pending.routine);
		}

		internal static void Step(MonoBehaviour owner, IEnumerator routine)
		{
			try
			{
				if (routine.MoveNext())
					routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
			}
			catch (Exception e)
			{
				Debug.Log(e.GetType().Name + ": " + e.Message);
			}
		}
	}

	public class GameObject
	{
		public string name;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Application.scene.Add(this);
		}

		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Animation animation => GetComponent<Animation>();

		public static GameObject Find(string name) => Application.scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

		/// <summary>
		/// Only the flag changes; Unity also calls OnEnable or OnDisable on the object's scripts
		/// when it is shown or hidden.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		/// <summary>
		/// Only OnEnable is called, even on an inactive object; Unity calls Awake and then
		/// OnEnable, and neither while the object is inactive.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			(component as MonoBehaviour)?.Call("OnEnable");
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		/// <summary>Calls the method of that name, private ones too, on each of the object's scripts.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (var behaviour in GetComponents<MonoBehaviour>())
				received |= behaviour.Call(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string name => gameObject.name;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		Vector3 angles;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		// A parent adds no offset: local and world values are the same.
		public Vector3 position { get; set; }
		public Vector3 localPosition { get => position; set => position = value; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		/// <summary>Each angle reads back in 0 to 360: a tilt of -60 reads 300.</summary>
		public Vector3 eulerAngles
		{
			get => angles;
			set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
		}
		public Vector3 localEulerAngles { get => eulerAngles; set => eulerAngles = value; }

		public Vector3 forward
		{
			get
			{
				double x = angles.x * Math.PI / 180, y = angles.y * Math.PI / 180;
				return new Vector3((float)(Math.Cos(x) * Math.Sin(y)), (float)-Math.Sin(x), (float)(Math.Cos(x) * Math.Cos(y)));
			}
		}

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Transform GetChild(int index) => children[index];

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			eulerAngles = new Vector3((float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI), (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0);
		}

		static float Wrap(float angle) => (angle % 360 + 360) % 360;
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				(this as MonoBehaviour)?.Call(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message) => Debug.Log(message);

		public void Invoke(string methodName, float time) => StartCoroutine(Delay(methodName, time));

		IEnumerator Delay(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Call(methodName);
		}

		public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Method(methodName).Invoke(this, null));
		public void StartCoroutine(IEnumerator routine) => Application.Step(this, routine);

		MethodInfo Method(string name) => GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

		/// <summary>Calls the method if the script has it, giving it the value where it takes one; an
		/// exception is logged and the game goes on, as in the engine.</summary>
		internal bool Call(string name, object value = null)
		{
			var method = Method(name);
			if (method == null)
				return false;
			try
			{
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
			return true;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider { }

	public class Rigidbody : Component
	{
		public RigidbodyConstraints constraints;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}
