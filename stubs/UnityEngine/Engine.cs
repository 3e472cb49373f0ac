// Stand-in for the engine's player loop: MonoBehaviour messages, coroutines, Invoke, Destroy,
// Time and the frame loop that the start drives (Engine.LoadScene, Engine.Frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine {
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class Coroutine : YieldInstruction {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string methodName;
		internal bool done;
		internal object waitingFor;
		internal float resumeAt;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		internal override void OnCloned() { awoken = false; started = false; }

		internal void Awake_() {
			if (awoken || destroyed) return;
			awoken = true;
			Engine.Message(this, "Awake");
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo method = Engine.FindMethod(GetType(), methodName, 1);
			return Engine.Start(this, (IEnumerator)method.Invoke(this, new object[] { value }), methodName);
		}

		public void StopCoroutine(Coroutine routine) {
			if (routine != null) routine.done = true;
		}

		public void StopCoroutine(string methodName) {
			foreach (Coroutine c in Engine.coroutines) {
				if (c.owner == this && c.methodName == methodName) c.done = true;
			}
		}

		public void StopAllCoroutines() { Engine.StopAll(this); }

		public void Invoke(string methodName, float time) {
			Engine.invokes.Add(new KeyValuePair<float, Action>(Time.time + time, () => {
				if (!destroyed) Engine.FindMethod(GetType(), methodName, 0).Invoke(this, null);
			}));
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Engine {
		internal static bool loading;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();
		private static readonly List<KeyValuePair<float, Object>> destroys = new List<KeyValuePair<float, Object>>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		private static double lastFrame;

		/// <summary>Frames a second that the loop is paced at.</summary>
		public static int FrameRate = 60;
		public static int FrameCount { get; private set; }

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<GameObject> SceneObjects() {
			foreach (GameObject go in objects.ToArray()) {
				if (!go.destroyed && !go.isAsset) yield return go;
			}
		}

		/// <summary>Builds a scene as the engine loads one: every object exists and is wired before any Awake.</summary>
		public static void LoadScene(Action build) {
			Application.loadedLevelName = null;
			loading = true;
			try {
				build();
			} finally {
				loading = false;
			}
			foreach (GameObject go in SceneObjects()) {
				if (go.transform.parent == null) go.Wake();
			}
		}

		/// <summary>Marks an object and its children as an asset: it is only a source for Instantiate.</summary>
		public static T Prefab<T>(T prefab) where T : Object {
			GameObject go = prefab as GameObject ?? ((Component)(object)prefab).gameObject;
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.isAsset = true;
			return prefab;
		}

		/// <summary>Destroys every scene object that was not kept with DontDestroyOnLoad.</summary>
		public static void UnloadScene() {
			foreach (GameObject go in SceneObjects()) {
				if (!Persistent(go)) DestroyNow(go);
			}
			destroys.Clear();
		}

		/// <summary>Ends the application: every object goes, and nothing stays scheduled.</summary>
		public static void Quit() {
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null) DestroyNow(go);
			}
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			Application.loadedLevelName = null;
		}

		private static bool Persistent(GameObject go) {
			for (Transform t = go.transform; t != null; t = t.parent) {
				if (t.gameObject.persistent) return true;
			}
			return false;
		}

		/// <summary>One frame, paced to real time: Start, Update, physics, coroutines, Invoke, Destroy, input edges.</summary>
		public static void Frame() {
			double wait = lastFrame + 1.0 / FrameRate - clock.Elapsed.TotalSeconds;
			if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
			double now = clock.Elapsed.TotalSeconds;
			// A long gap is capped at 0.1 s here, while Unity's default Time.maximumDeltaTime is a
			// third of a second.
			Time.deltaTime = FrameCount == 0 ? 1f / FrameRate : (float)Math.Min(now - lastFrame, 0.1);
			Time.time += Time.deltaTime;
			lastFrame = now;
			FrameCount++;

			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects()) {
				if (go.activeInHierarchy) behaviours.AddRange(go.GetComponents<MonoBehaviour>());
			}
			foreach (MonoBehaviour b in behaviours) {
				if (!b.started && b.awoken && b.enabled && !b.destroyed) {
					b.started = true;
					Message(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours) {
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Message(b, "Update");
			}
			// Physics steps once per frame, after Update, whereas Unity runs its fixed-step
			// physics before Update.
			Physics.Step(Time.deltaTime);
			RunCoroutines(false);
			foreach (KeyValuePair<float, Action> invoke in invokes.ToArray()) {
				if (invoke.Key <= Time.time) {
					invokes.Remove(invoke);
					invoke.Value();
				}
			}
			RunCoroutines(true);
			foreach (KeyValuePair<float, Object> d in destroys.ToArray()) {
				if (d.Key <= Time.time) {
					destroys.Remove(d);
					DestroyNow(d.Value);
				}
			}
			Input.EndFrame();
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters) {
			string key = type.FullName + "." + name + "/" + parameters;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method)) {
				for (Type t = type; t != null && method == null; t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && m.GetParameters().Length == parameters) method = m;
					}
				}
				methods[key] = method;
			}
			return method;
		}

		internal static void Message(Component target, string name, params object[] args) {
			MethodInfo method = FindMethod(target.GetType(), name, args.Length);
			if (method == null && args.Length > 0) {
				method = FindMethod(target.GetType(), name, 0);
				args = new object[0];
			}
			if (method == null) return;
			try {
				method.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name) {
			Coroutine c = new Coroutine { routine = routine, owner = owner, methodName = name };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopAll(MonoBehaviour owner) {
			foreach (Coroutine c in coroutines) {
				if (c.owner == owner) c.done = true;
			}
		}

		private static void Step(Coroutine c) {
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (!more) {
				c.done = true;
				return;
			}
			c.waitingFor = c.routine.Current;
			WaitForSeconds seconds = c.waitingFor as WaitForSeconds;
			if (seconds != null) c.resumeAt = Time.time + seconds.seconds;
		}

		private static void RunCoroutines(bool endOfFrame) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) {
					c.done = true;
					coroutines.Remove(c);
					continue;
				}
				object wait = c.waitingFor;
				bool ready = wait is WaitForEndOfFrame ? endOfFrame
					: wait is WaitForSeconds ? !endOfFrame && Time.time >= c.resumeAt
					: wait is Coroutine ? ((Coroutine)wait).done
					: !endOfFrame;
				if (ready) Step(c);
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay) {
			// While a scene is being built, a zero-delay Destroy takes effect at once. Unity
			// always defers destruction until after the current Update loop. Outside loading, the
			// object goes at the end of the frame once its time is reached.
			if (delay <= 0 && loading) DestroyNow(obj);
			else destroys.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
		}

		private static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null) {
				Component component = (Component)obj;
				component.destroyed = true;
				// Only OnDestroy is sent, whereas Unity first sends OnDisable to an enabled
				// behaviour that is being destroyed.
				if (component is MonoBehaviour && ((MonoBehaviour)component).awoken) Message(component, "OnDestroy");
				return;
			}
			for (int i = go.transform.childCount - 1; i >= 0; i--) DestroyNow(go.transform.GetChild(i).gameObject);
			foreach (Component c in go.components.ToArray()) DestroyNow(c);
			go.destroyed = true;
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			objects.Remove(go);
		}
	}
}
