// Stand-in for the Unity engine's loop, not Unity itself: the host's part. The host (the example) gives the
// level table, steps frames, sets the touches and keeps PlayerPrefs in a file; the engine sends the messages
// Awake, OnEnable, Start, Update and OnDisable in Unity's order and runs coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

	public static class Engine {
		// The host's level table: builds the objects of the level of that name.
		public static Action<string> BuildLevel;

		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		internal static string pendingLevel;
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static float time;
		static bool building;

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float resumeAt;
		}

		internal static Component[] Components() => scene.SelectMany(g => g.components).ToArray();

		// Keeps an object out of the scene, as a prefab: it never wakes and Find never sees it.
		public static void Prefab(GameObject prefab) {
			scene.Remove(prefab);
		}

		// One frame: Start where due, Update, coroutines, then destroys and a pending level load.
		// Returns whether a level was loaded.
		public static bool Frame() {
			time += Time.deltaTime;
			foreach (Component c in Components()) {
				if (c.Live && c.enabledNow && !c.started) {
					c.started = true;
					Send(c, "Start");
				}
			}
			foreach (Component c in Components()) {
				if (c.Live && c.enabledNow && c.started) {
					Send(c, "Update");
				}
			}
			foreach (Routine r in routines.ToArray()) {
				if (!r.owner || (time > r.resumeAt && !Step(r))) {
					routines.Remove(r);
				}
			}
			DestroyDoomed();
			if (pendingLevel == null) {
				return false;
			}
			string level = pendingLevel;
			pendingLevel = null;
			foreach (GameObject g in scene.ToArray()) {
				if (g.transform.parent == null && !g.kept) {
					Kill(g);
				}
			}
			building = true;
			BuildLevel(level);
			building = false;
			Sync();
			DestroyDoomed();
			return true;
		}

		// Wakes what has become active (Awake once, then OnEnable) and disables what has not.
		internal static void Sync() {
			if (building) {
				return;
			}
			foreach (Component c in Components()) {
				bool on = c.Live && c.gameObject.activeInHierarchy;
				if (on && !c.awoken) {
					c.awoken = true;
					Send(c, "Awake");
				}
				if (on != c.enabledNow && c.awoken) {
					c.enabledNow = on;
					Send(c, on ? "OnEnable" : "OnDisable");
				}
			}
		}

		static void DestroyDoomed() {
			foreach (GameObject g in doomed.ToArray()) {
				Kill(g);
			}
			doomed.Clear();
		}

		static void Kill(GameObject g) {
			if (g.destroyed) {
				return;
			}
			foreach (Transform child in g.transform.children.ToArray()) {
				Kill(child.gameObject);
			}
			foreach (Component c in g.components) {
				if (c.enabledNow) {
					c.enabledNow = false;
					Send(c, "OnDisable");
				}
			}
			g.destroyed = true;
			g.transform.parent = null;
			scene.Remove(g);
		}

		// Runs the coroutine to its first yield at once.
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			Routine r = new Routine { owner = owner, body = body };
			if (Step(r)) {
				routines.Add(r);
			}
		}

		static bool Step(Routine r) {
			if (!r.body.MoveNext()) {
				return false;
			}
			r.resumeAt = time + (r.body.Current is WaitForSeconds wait ? wait.seconds : 0);
			return true;
		}

		// Calls the component's method of that name, whatever its access; false when it has none.
		internal static bool Send(Component c, string name) {
			Type type = c.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m)) {
				for (Type t = type; m == null && t != null; t = t.BaseType) {
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods[(type, name)] = m;
			}
			if (m == null) {
				return false;
			}
			try {
				m.Invoke(c, null);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}

		// PlayerPrefs, one a line: type (i or s), key and value, split by tabs.
		public static void LoadPrefs(string path) {
			if (!File.Exists(path)) {
				return;
			}
			foreach (string line in File.ReadAllLines(path)) {
				string[] f = line.Split('\t');
				PlayerPrefs.values[f[1]] = f[0] == "i" ? int.Parse(f[2]) : f[2];
			}
		}

		public static void SavePrefs(string path) {
			File.WriteAllLines(path, PlayerPrefs.values.Select(p => (p.Value is int ? "i" : "s") + "\t" + p.Key + "\t" + p.Value));
		}

		// The tests start each from nothing.
		internal static void Reset() {
			scene.Clear();
			doomed.Clear();
			routines.Clear();
			pendingLevel = null;
			time = 0;
			PlayerPrefs.values.Clear();
			Input.touches = new Touch[0];
			Random.InitState(0);
			Advertisements.Advertisement.Reset();
			Prime31.GoogleIAB.Reset();
			EasyStoreKit.Reset();
		}
	}
}
