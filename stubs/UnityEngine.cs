// Stand-in for the Unity engine (namespace UnityEngine), not Unity itself: the types and members that the
// game's scripts call, with Unity's meaning, in plain C#. Positions have no rotation or scale, a camera
// maps screen units to world units one to one, and sounds are printed. Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		internal virtual bool Live => !destroyed;

		static bool Alive(Object o) => !(o is null) && o.Live;

		// A destroyed object is false and equal to null, as in Unity.
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);

		internal static GameObject Owner(Object o) => o as GameObject ?? ((Component)o).gameObject;

		public static Object Instantiate(Object original) {
			Transform t = Owner(original).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = Owner(original);
			GameObject copy = Copy(source, null);
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			Engine.Sync();
			return original is Component c ? copy.components[source.components.IndexOf(c)] : copy;
		}

		// Clones the object with its children and components; engine state starts anew.
		static GameObject Copy(GameObject source, Transform parent) {
			GameObject copy = new GameObject(source.name + (parent == null ? "(Clone)" : "")) { tag = source.tag, active = source.active };
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			foreach (Component c in source.components) {
				// MemberwiseClone copies each field as it stands, so a field that points into the
				// source's hierarchy still points there, unlike Unity, which redirects such
				// references to the matching parts of the copy.
				Component k = (Component)c.MemberwiseClone();
				k.go = copy;
				k.awoken = k.started = k.enabledNow = false;
				copy.components.Add(k);
			}
			foreach (Transform child in source.transform.children.ToArray()) {
				Copy(child.gameObject, copy.transform);
			}
			return copy;
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) {
			// Only a GameObject is queued; destroying a component does nothing in this stub,
			// unlike Unity, which removes that component.
			if (obj is GameObject go) {
				Engine.doomed.Add(go);
			}
		}

		public static void DontDestroyOnLoad(Object target) {
			Owner(target).kept = true;
		}

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).Cast<Object>().FirstOrDefault();

		// Sees only active objects in the scene, subclasses included; the array is made as the asked type.
		public static Object[] FindObjectsOfType(Type type) {
			Component[] found = Engine.Components().Where(c => c.Live && c.gameObject.activeInHierarchy && type.IsInstanceOfType(c)).ToArray();
			Array result = Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return (Object[])result;
		}
	}

	public class Component : Object {
		internal GameObject go;
		internal bool awoken, started, enabledNow;

		internal override bool Live => go != null && !go.destroyed;
		public override string name { get => go.name; set => go.name = value; }
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public AudioSource audio => GetComponent<AudioSource>();

		public T GetComponent<T>() => go.GetComponent<T>();
	}

	public class MonoBehaviour : Component {
		/// <summary>
		/// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine that can be
		/// passed to StopCoroutine.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) {
			Engine.StartCoroutine(this, routine);
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, kept;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { go = this };
			Engine.scene.Add(this);
		}

		public GameObject gameObject => this;

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.go = this;
			components.Add(c);
			Engine.Sync();
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public void SetActive(bool value) {
			active = value;
			Engine.Sync();
		}

		// Calls the method of that name, public or not, on each component.
		public void SendMessage(string methodName) {
			// Calls the method even when the object is inactive or the component is disabled;
			// Unity sends no message to an inactive object.
			bool received = false;
			foreach (Component c in components.ToArray()) {
				received |= Engine.Send(c, methodName);
			}
			if (!received) {
				Debug.Log("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>
		/// Any string is taken as a tag; Unity throws when the tag is not defined in its tag list.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.Live && g.tag == tag && g.activeInHierarchy);
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation;

		public Quaternion rotation => localRotation;

		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}

		// Setting the parent keeps the world position.
		public Transform parent {
			get => parentTransform;
			set {
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public Vector3 InverseTransformPoint(Vector3 position) => position - this.position;
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 up => new Vector2(0, 1);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static float Distance(Vector2 a, Vector2 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

		// The unsigned angle in degrees, 0 to 180.
		public static float Angle(Vector2 from, Vector2 to) {
			// Gives NaN when either vector has length zero, where Unity returns 0.
			double lengths = Math.Sqrt((from.x * from.x + from.y * from.y) * (to.x * to.x + to.y * to.y));
			double cos = Math.Clamp((from.x * to.x + from.y * to.y) / lengths, -1, 1);
			return (float)(Math.Acos(cos) * 180 / Math.PI);
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	// Kept as Euler angles: nothing here turns.
	public struct Quaternion {
		public float x, y, z;
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { x = x, y = y, z = z };
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black => new Color(0, 0, 0, 1);
	}

	public struct Color32 {
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	// Art is a blank placeholder named after what it stands for.
	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class TextMesh : Component {
		public string text = string.Empty;
	}

	// Plays nothing: prints each sound.
	public class AudioSource : Component {
		public void PlayOneShot(AudioClip clip) {
			PlayOneShot(clip, 1.0f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale) {
			Console.WriteLine("sound: " + clip?.name + " (" + volumeScale.ToString(CultureInfo.InvariantCulture) + ")");
		}
	}

	// A box around the object's position; the host sets its size.
	public class Collider2D : Component {
		public Vector2 size;

		public bool OverlapPoint(Vector2 point) {
			Vector3 p = transform.position;
			return Math.Abs(point.x - p.x) <= size.x / 2 && Math.Abs(point.y - p.y) <= size.y / 2;
		}
	}

	public class Camera {
		public static Camera main { get; } = new Camera();

		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
	}

	public enum TouchPhase {
		Began,
		Moved,
		Ended
	}

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;
	}

	// The host sets the touches of each frame; it has no mouse.
	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition => new Vector3();
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
	}

	public static class Time {
		// The host's fixed step.
		public static float deltaTime = 0.02f;
	}

	public static class Random {
		static System.Random generator = new System.Random();

		public static void InitState(int seed) {
			// A seed gives System.Random's sequence, not the numbers Unity gives for the same
			// seed.
			generator = new System.Random(seed);
		}

		// The upper bound is left out.
		public static int Range(int min, int max) => generator.Next(min, max);
	}

	public static class Debug {
		public static void Log(object message) {
			Console.Error.WriteLine(message);
		}
	}

	public static class PlayerPrefs {
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		public static void SetInt(string key, int value) {
			values[key] = value;
		}

		public static void SetString(string key, string value) {
			values[key] = value;
		}
	}

	public enum NetworkReachability {
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public enum RuntimePlatform {
		LinuxPlayer,
		Android
	}

	public static class Application {
		/// <summary>
		/// Fixed answers, a local network and the Linux player on any machine, where Unity reports
		/// the real ones.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

		// Takes effect at the end of the frame.
		public static void LoadLevel(string name) {
			Engine.pendingLevel = name;
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}
}
