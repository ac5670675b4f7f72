// A stand-in for the Unity engine, which is not on these machines and is not rebuilt: only what the
// game calls, the phone's tilt and touch as fields the host sets, and Engine, a frame loop over one
// static world (Unity has no such class).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		// Gone at the end of the frame, with all below it.
		public static void Destroy (Object obj) { Engine.doomed.Add(obj); }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value) { activeSelf = value; }

		public T AddComponent<T> () where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T> () { return components.OfType<T>().FirstOrDefault(); }

		public static GameObject FindGameObjectWithTag (string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}

		public void SendMessage (string methodName, object value) {
			foreach(Component component in components.ToList()) { Engine.Call(component, methodName, value); }
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool awoken, started;

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T> () { return gameObject.GetComponent<T>(); }

		// This object's first, then those of every object below it.
		public T[] GetComponentsInChildren<T> (bool includeInactive) {
			if(!includeInactive && !gameObject.activeSelf) { return new T[0]; }
			return gameObject.components.OfType<T>().Concat(Engine.objects.Where(o => o.transform.parent == transform)
				.SelectMany(o => o.transform.GetComponentsInChildren<T>(includeInactive))).ToArray();
		}
	}

	public class MonoBehaviour : Component { }

	public class HideInInspector : Attribute { }

	// Positions are kept relative to the parent, as in Unity; there is no rotation, only the facing.
	public class Transform : Component {
		public Transform parent;
		public Vector3 right = new Vector3(1, 0, 0);
		Vector3 localPosition;

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { return sqrMagnitude > 0 ? this * (1 / MathF.Sqrt(sqrMagnitude)) : zero; } }

		public void Normalize () { this = normalized; }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public static Vector2 operator * (Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	}

	public struct Bounds { public Vector3 size; }

	public static class Mathf {
		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	}

	public static class Time {
		public static float deltaTime { get { return Engine.frameTime; } }
	}

	// The phone: the host sets its tilt and touches.
	public static class Input {
		public static Vector3 acceleration;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
	}

	public struct Touch { public TouchPhase phase; }

	public enum TouchPhase { Began, Ended }

	public class Rigidbody2D : Component { public Vector2 velocity; }

	public class SpriteRenderer : Component { public Bounds bounds; }

	public class Sprite : Object { }

	public class AudioClip : Object { }

	// There is no sound device: a clip played is only kept, so the host can show it.
	public class AudioSource : Component {
		public static List<AudioClip> played = new List<AudioClip>();

		public static void PlayClipAtPoint (AudioClip clip, Vector3 position) { played.Add(clip); }
	}

	public class Collider2D : Component { }

	public class Collision2D {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
	}

	// Not in Unity: the engine's own part. Run is one frame of frameTime, 1/60 s unless a slower or faster
	// device is played; Clear starts an empty world at 1/60 s.
	public static class Engine {
		public static float frameTime = 1f / 60;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();

		public static void Clear () {
			objects.Clear();
			doomed.Clear();
			frameTime = 1f / 60;
			AudioSource.played.Clear();
			Input.acceleration = Vector3.zero;
			Input.touches = new Touch[0];
		}

		public static void Run () {
			// Awake for every new component before any Start, as a loaded scene does.
			foreach(Component component in Live(c => !c.awoken)) { component.awoken = true; Call(component, "Awake"); }
			foreach(Component component in Live(c => !c.started)) { component.started = true; Call(component, "Start"); }
			foreach(Component component in Live(c => c.started)) { Call(component, "FixedUpdate"); }
			foreach(Rigidbody2D body in Live(c => c is Rigidbody2D)) { body.transform.position += (Vector3)(body.velocity * Time.deltaTime); }
			foreach(Component component in Live(c => c.started)) { Call(component, "Update"); }
			foreach(GameObject gone in doomed.OfType<GameObject>())
			{
				foreach(Transform below in gone.transform.GetComponentsInChildren<Transform>(true)) { objects.Remove(below.gameObject); }
			}
			doomed.Clear();
		}

		// The components of active objects, as they stand when each one's turn comes.
		static IEnumerable<Component> Live (Func<Component, bool> match) {
			foreach(Component component in objects.SelectMany(o => o.components).ToList())
			{
				if(component.gameObject.activeInHierarchy && match(component)) { yield return component; }
			}
		}

		// Messages are found by name, private or not, as the engine finds them.
		internal static void Call (Component component, string message, params object[] args) {
			MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method != null) { method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null); }
		}
	}
}

namespace UnityEngine.UI {
	public class Image : MonoBehaviour { public Sprite sprite; }
}
