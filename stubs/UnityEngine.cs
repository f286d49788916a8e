// Stand-in for the Unity engine, which can't run here: only the members that the scripts and the
// example host call, behaving as the engine documents them. Nothing is drawn, heard or simulated;
// the host builds the scene in code, sends the lifecycle messages and steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Object => GameObject.roots.SelectMany(root => root.GetComponentsInChildren<T>()).ToArray();

		/// <summary>
		/// Unity destroys at the end of the frame, also takes components and calls OnDestroy. This
		/// stub sends OnDisable, then deactivates and unroots the GameObject at once, and a
		/// component throws on the cast.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject gameObject = (GameObject)obj;
			foreach (Transform child in gameObject.GetComponentsInChildren<Transform>())
			{
				child.gameObject.SendMessage("OnDisable");
			}
			gameObject.SetActive(false);
			GameObject.roots.Remove(gameObject);
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		private readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			roots.Add(this);
		}

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public static GameObject Find(string name) => FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;

		/// <summary>
		/// Only sets the flag; Unity also calls OnEnable, OnDisable and a first Awake on the
		/// object's scripts.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			// Unity calls Awake and OnEnable on a script added to an active object; this stub
			// calls neither.
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>()
		{
			if (!activeInHierarchy)
			{
				return new T[0];
			}
			return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>())
			{
				MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				// A method found nowhere is skipped silently, whereas Unity's default logs an
				// error.
				method?.Invoke(behaviour, value == null ? null : new[] { value });
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;

		public new string name => gameObject.name;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T GetComponentInChildren<T>() => gameObject.GetComponentsInChildren<T>().FirstOrDefault();
	}

	public class Transform : Component
	{
		/// <summary>
		/// A plain world position: unlike in Unity, moving a parent leaves its children in place.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent;
		internal readonly List<Transform> children = new List<Transform>();

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		public Transform FindChild(string name) => children.FirstOrDefault(child => child.name == name);

		public void SetParent(Transform parent)
		{
			// Unlike Unity, the old parent keeps this child in its list, and a null parent throws
			// instead of making a root.
			this.parent = parent;
			parent.children.Add(this);
			GameObject.roots.Remove(gameObject);
		}

		public void Translate(float x, float y, float z, Transform relativeTo) => position += relativeTo.rotation * new Vector3(x, y, z);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		private static readonly List<(MonoBehaviour owner, IEnumerator frames)> running = new List<(MonoBehaviour, IEnumerator)>();

		public void StartCoroutine(IEnumerator routine)
		{
			IEnumerator frames = Frames(routine);
			if (frames.MoveNext())
			{
				running.Add((this, frames));
			}
		}

		/// <summary>
		/// The host's frame: deltaTime of real time passes, scaled by Time.timeScale, and the coroutines
		/// of active objects go on; those of deactivated or destroyed objects end, as in the engine.
		/// </summary>
		public static void Step(float deltaTime)
		{
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			running.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
			foreach ((MonoBehaviour owner, IEnumerator frames) r in running.ToArray())
			{
				if (!r.frames.MoveNext())
				{
					running.Remove(r);
				}
			}
		}

		private static IEnumerator Frames(IEnumerator routine)
		{
			while (routine.MoveNext())
			{
				float left = (routine.Current as WaitForSeconds)?.seconds ?? 0f;
				do
				{
					yield return null;
					left -= Time.deltaTime;
				}
				while (left > 0f);
			}
		}
	}

	public class Collider : Component
	{
	}

	public class MeshRenderer : Component
	{
		public bool enabled = true;
	}

	public class ParticleSystem : Component
	{
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying;

		/// <summary>
		/// isPlaying stays true here, whereas in Unity it turns false when the clip ends.
		/// </summary>
		public void Play() => isPlaying = true;
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up => new Vector3(0f, 1f, 0f);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion identity => new Quaternion { w = 1f };

		/// <summary>
		/// Turns the vector by the rotation: v + 2w(q x v) + 2q x (q x v).
		/// </summary>
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			float tx = 2f * (q.y * v.z - q.z * v.y), ty = 2f * (q.z * v.x - q.x * v.z), tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty, v.y + q.w * ty + q.z * tx - q.x * tz, v.z + q.w * tz + q.x * ty - q.y * tx);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public static Color white => new Color { r = 1f, g = 1f, b = 1f, a = 1f };
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime;
		public static float unscaledDeltaTime;
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
	}

	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public class ContextMenu : Attribute
	{
		public ContextMenu(string itemName)
		{
		}
	}

	/// <summary>
	/// Kept in PlayerPrefs.txt in the working folder: read at first use, written by Save.
	/// </summary>
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.txt";
		private static Dictionary<string, int> values;

		private static Dictionary<string, int> Values => values ??= File.Exists(FileName)
			? File.ReadAllLines(FileName).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;

		public static void SetInt(string key, int value) => Values[key] = value;

		public static void DeleteAll() => Values.Clear();

		public static void Save() => File.WriteAllLines(FileName, Values.Select(pair => pair.Key + "=" + pair.Value));
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private UnityAction listeners;

		public void AddListener(UnityAction call) => listeners += call;

		public void RemoveAllListeners() => listeners = null;

		public void Invoke() => listeners?.Invoke();
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
		public Color color;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class Slider : Behaviour
	{
		public float value;
	}

	public class Image : Behaviour
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// The scene last asked for; the host loads it.
		/// </summary>
		public static string requestedScene;

		/// <summary>
		/// Only records the name, whereas Unity loads the scene.
		/// </summary>
		public static void LoadScene(string sceneName) => requestedScene = sceneName;
	}
}
