// Stand-in for the engine's plain components and services: they keep what is set (no drawing, no
// sound). Debug prints to the console; PlayerPrefs keep their values in a file; Application records
// the scene asked for; Resources returns blank placeholder assets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public class Animator : Behaviour {
		private Dictionary<int, object> parameters = new Dictionary<int, object>();
		internal override void OnCloned() { parameters = new Dictionary<int, object>(parameters); }
		/// <summary>
		/// string.GetHashCode need not give the same number from one run to the next, whereas
		/// Unity's hash for a name is fixed.
		/// </summary>
		public static int StringToHash(string name) { return name.GetHashCode(); }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { object v; return parameters.TryGetValue(id, out v) && (bool)v; }
		public void SetInteger(int id, int value) { parameters[id] = value; }
		/// <summary>
		/// A trigger stays true here until it is set again, because no state machine consumes it as
		/// Unity's does.
		/// </summary>
		public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
	}

	public struct AnimatorStateInfo {
		public float length;
	}

	public class StateMachineBehaviour {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		protected static void Destroy(Object obj, float delay = 0) { Object.Destroy(obj, delay); }
	}

	public class TextMesh : Component {
		public string text;
		public Color color;
		public int fontSize;
	}

	public class Material : Object { }

	public class Sprite : Object { }

	public class Renderer : Component {
		public Material material;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Both one-shot calls do nothing and leave isPlaying unchanged, where Unity plays the
		/// clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class Debug {
		/// <summary>
		/// Fixed at false, while Unity reports true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		/// <summary>The engine's log, on standard error so that what a player sees stays on standard output.</summary>
		public static TextWriter Output = Console.Error;
		public static void Log(object message) { Output.WriteLine(message); }
		public static void LogWarning(object message) { Output.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Output.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Output.WriteLine("Exception: " + e); }
	}

	public static class Application {
		/// <summary>The scene last asked for; the start ends the running scene on it.</summary>
		public static string loadedLevelName;
		/// <summary>
		/// Only the name is recorded and no scene is loaded, unlike Unity, which replaces the
		/// running scene.
		/// </summary>
		public static void LoadLevel(string name) {
			Debug.Log("Scene asked for: " + name);
			loadedLevelName = name;
		}
	}

	public static class Resources {
		/// <summary>
		/// Any path gives a new blank object, where Unity returns null when nothing is found at the
		/// path.
		/// </summary>
		public static T Load<T>(string path) where T : Object, new() { return new T { name = path }; }
	}

	/// <summary>Each line of the file is key, a tab, a type letter (i, f or s), a tab and the value.</summary>
	public static class PlayerPrefs {
		private static Dictionary<string, object> values;
		private static string path;

		public static string Path {
			get { return path ?? Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.prefs"; }
			set { path = value; values = null; }
		}

		private static Dictionary<string, object> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(Path)) return values;
				foreach (string line in File.ReadAllLines(Path)) {
					string[] parts = line.Split(new[] { '\t' }, 3);
					if (parts.Length < 3) continue;
					values[parts[0]] = parts[1] == "i" ? int.Parse(parts[2], CultureInfo.InvariantCulture)
						: parts[1] == "f" ? (object)float.Parse(parts[2], CultureInfo.InvariantCulture) : parts[2];
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

		public static void Save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values) {
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				lines.Add(pair.Key + "\t" + type + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(Path, lines);
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text;
	}

	public class Image : Behaviour {
		public float fillAmount;
		public Sprite sprite;
	}

	public class LayoutElement : Behaviour {
		public float minWidth;
	}

	public class HorizontalLayoutGroup : Behaviour {
		public float spacing;
	}
}

namespace UnityEngine.EventSystems {
	public class PointerEventData {
		public Vector2 delta;
	}

	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

	/// <summary>No UI element is ever under the pointer.</summary>
	public class EventSystem : MonoBehaviour {
		public static EventSystem current { get; private set; }
		void Awake() { current = this; }
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}
}

namespace UnityEngine.Analytics {
	public static class Analytics {
		public static void CustomEvent(string name, IDictionary<string, object> data) {
			Debug.Log("Analytics event " + name + ": " + string.Join(", ", data));
		}
	}
}
