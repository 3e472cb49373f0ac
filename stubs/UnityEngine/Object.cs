// Stand-in for the engine's object model: Object, GameObject, Component, Transform.
// Instantiate copies a whole hierarchy and points references inside the copy at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public static Object Instantiate(Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = source.CloneInto(map, null);
			copy.name = source.name + "(Clone)";
			foreach (object cloned in map.Values) {
				if (cloned is Component) RemapFields((Component)cloned, map);
			}
			if (!Engine.loading) copy.Wake();
			return (Object)map[original];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Object copy = Instantiate(original);
			GameObject go = copy as GameObject ?? ((Component)copy).gameObject;
			// Only position is applied here; rotation is ignored, while Unity's Instantiate also
			// sets the copy's rotation.
			go.transform.position = position;
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		/// <summary>References to objects of the copied hierarchy move to their copies; lists are copied.</summary>
		private static void RemapFields(Component component, Dictionary<object, object> map) {
			for (Type t = component.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = field.GetValue(component);
					object mapped;
					if (value is Delegate) {
						field.SetValue(component, null);
					} else if (value is Object && map.TryGetValue(value, out mapped)) {
						field.SetValue(component, mapped);
					} else if (value is IList && field.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(field.FieldType.GetGenericArguments()[0])) {
						IList list = (IList)Activator.CreateInstance(field.FieldType);
						foreach (object item in (IList)value) list.Add(item != null && map.TryGetValue(item, out mapped) ? mapped : item);
						field.SetValue(component, list);
					}
				}
			}
		}

		public static void Destroy(Object obj, float delay = 0) {
			if (obj == null) return;
			Engine.ScheduleDestroy(obj, delay);
		}

		/// <summary>
		/// Any object is marked persistent here, child or root, while Unity keeps only root
		/// GameObjects, or components on them, across loads and warns otherwise.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) {
			(obj as GameObject ?? ((Component)obj).gameObject).persistent = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.SceneObjects()) {
				if (go.activeInHierarchy) found.AddRange(go.GetComponents<T>());
			}
			return found.ToArray();
		}

		/// <summary>
		/// Returns just the name, while Unity's ToString adds the type in parentheses, as in "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name; }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		internal bool persistent;
		internal bool isAsset;
		private bool active = true;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] componentTypes) {
			this.name = name;
			bool rect = Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0;
			transform = (Transform)AttachComponent(rect ? new RectTransform() : new Transform());
			Engine.Register(this);
			foreach (Type type in componentTypes) {
				if (type != typeof(RectTransform)) AddComponent(type);
			}
		}

		private GameObject(bool clone) { }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (active == value) return;
			active = value;
			if (!value) {
				foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>(true)) Engine.StopAll(behaviour);
			} else if (!Engine.loading) {
				Wake();
			}
		}

		/// <summary>Awake for every component of the active hierarchy that has not had it yet.</summary>
		internal void Wake() {
			if (!activeInHierarchy || isAsset) return;
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) behaviour.Awake_();
			for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).gameObject.Wake();
		}

		private Component AttachComponent(Component component) {
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public Component AddComponent(Type type) {
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(require.type) == null) AddComponent(require.type);
			}
			Component component = AttachComponent((Component)Activator.CreateInstance(type));
			if (component is MonoBehaviour && !Engine.loading && activeInHierarchy && !isAsset) ((MonoBehaviour)component).Awake_();
			return component;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in components.ToArray()) {
				if (c is T && !c.destroyed) found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() {
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy) {
				found.AddRange(GetComponents<T>());
				for (int i = 0; i < transform.childCount; i++) found.AddRange(transform.GetChild(i).gameObject.GetComponentsInChildren<T>(includeInactive));
			}
			return found.ToArray();
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		/// <summary>
		/// A tag that no object uses gives an empty array here, unlike Unity, which throws a
		/// UnityException for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects()) {
				if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			}
			return found.ToArray();
		}

		internal GameObject CloneInto(Dictionary<object, object> map, Transform parent) {
			GameObject copy = new GameObject(true) { name = name, tag = tag, layer = layer, active = active };
			map[this] = copy;
			foreach (Component c in components) {
				if (c.destroyed) continue;
				Component cloned = c.CloneComponent();
				cloned.gameObject = copy;
				copy.components.Add(cloned);
				map[c] = cloned;
			}
			copy.transform = (Transform)map[transform];
			copy.transform.children.Clear();
			copy.transform.parent = null;
			if (parent != null) copy.transform.SetParent(parent, false);
			Engine.Register(copy);
			for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).gameObject.CloneInto(map, copy.transform);
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

		internal Component CloneComponent() {
			Component copy = (Component)MemberwiseClone();
			copy.OnCloned();
			return copy;
		}

		/// <summary>Lets a component give its copy fresh inner collections.</summary>
		internal virtual void OnCloned() { }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Transform : Component {
		internal List<Transform> children = new List<Transform>();
		public Transform parent { get; internal set; }
		public Vector3 localPosition;
		public Vector3 eulerAngles;

		internal override void OnCloned() { children = new List<Transform>(children); }

		/// <summary>
		/// World position is the parent's position plus the local position; parent rotation and
		/// scale play no part, unlike Unity's Transform.
		/// </summary>
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays) {
			Vector3 world = position;
			if (parent != null) parent.children.Remove(this);
			parent = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) position = world;
			if (newParent != null && !Engine.loading) gameObject.Wake();
		}

		/// <summary>Yaw about y, then pitch about x, as the engine orders its angles.</summary>
		public Vector3 forward {
			// Built from the local eulerAngles field alone, so a parent's rotation does not turn
			// it, unlike Unity's forward, which is in world space.
			get {
				float pitch = eulerAngles.x * Mathf.Deg2Rad, yaw = eulerAngles.y * Mathf.Deg2Rad;
				return new Vector3(Mathf.Sin(yaw) * Mathf.Cos(pitch), -Mathf.Sin(pitch), Mathf.Cos(yaw) * Mathf.Cos(pitch));
			}
		}

		/// <summary>
		/// Euler angles are simply added, while Unity's Rotate turns about the object's local axes
		/// by default, which differs once more than one angle is nonzero.
		/// </summary>
		public void Rotate(Vector3 angles) { eulerAngles = eulerAngles + angles; }

		public void LookAt(Vector3 target) {
			Vector3 d = (target - position).normalized;
			eulerAngles = new Vector3((float)(-Math.Asin(d.y) / Mathf.Deg2Rad), (float)(Math.Atan2(d.x, d.z) / Mathf.Deg2Rad), 0);
		}
	}

	public class RectTransform : Transform { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class UnityException : Exception {
		public UnityException(string message) : base(message) { }
	}

	public class MissingReferenceException : Exception {
		public MissingReferenceException(string message) : base(message) { }
	}
}
