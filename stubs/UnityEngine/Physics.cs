// Stand-in for the engine's input, camera and physics: Input set by the start each frame, one plain
// screen mapping (screen x, y are world x, y; rays run along +z), box and sphere colliders, raycasts,
// and rigidbodies that move by velocity and gravity and stop on contact (OnCollisionEnter).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { None, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input {
		public static Vector3 mousePosition;
		public static bool touchSupported;
		/// <summary>Set by the start: held mouse buttons, touches and keys pressed in this frame.</summary>
		public static readonly bool[] mouseHeld = new bool[3];
		public static readonly List<Touch> touches = new List<Touch>();
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static readonly bool[] lastHeld = new bool[3];

		public static bool GetMouseButton(int button) { return mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseHeld[button] && !lastHeld[button]; }
		public static bool GetMouseButtonUp(int button) { return !mouseHeld[button] && lastHeld[button]; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		internal static void EndFrame() {
			Array.Copy(mouseHeld, lastHeld, 3);
			touches.Clear();
			keysDown.Clear();
		}
	}

	public class Camera : Behaviour {
		private static Camera main_;
		public static Camera main {
			get {
				// The first active camera found is taken whatever its tag, while Unity's
				// Camera.main is the first enabled camera tagged MainCamera.
				if (main_ == null) main_ = Array.Find(Object.FindObjectsOfType<Camera>(), camera => true);
				return main_;
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x, p.y, transform.position.z + p.z); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(new Vector3(p.x, p.y, transform.position.z), Vector3.forward); }
	}

	public class Collider : Component {
		public bool enabled = true;
		internal virtual Vector3 HalfSize { get { return Vector3.one * 0.5f; } }
		internal Vector3 Center { get { return transform.position + (this is BoxCollider ? ((BoxCollider)this).center : Vector3.zero); } }

		internal bool Overlaps(Collider other, Vector3 offset) {
			Vector3 d = other.Center - (Center + offset), h = HalfSize + other.HalfSize;
			return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y && Math.Abs(d.z) < h.z;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 HalfSize { get { return size * 0.5f; } }
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
		/// <summary>
		/// Spheres act as cubes with sides of twice the radius in Overlaps and RaycastAll, unlike
		/// Unity's round sphere colliders.
		/// </summary>
		internal override Vector3 HalfSize { get { return Vector3.one * radius; } }
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public class Collision {
		public GameObject gameObject;
	}

	public enum ForceMode { Force }

	public class Rigidbody : Component {
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1;
		public Vector3 velocity;
		internal HashSet<Collider> contacts = new HashSet<Collider>();

		internal override void OnCloned() { contacts = new HashSet<Collider>(); }

		public void AddForce(Vector3 force) { velocity = velocity + force / mass * Time.fixedDeltaTime; }
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		private static IEnumerable<Collider> Colliders() {
			foreach (GameObject go in Engine.SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				foreach (Collider c in go.GetComponents<Collider>()) {
					if (c.enabled) yield return c;
				}
			}
		}

		public static RaycastHit[] RaycastAll(Ray ray) {
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders()) {
				if (c.gameObject.layer == 2) continue;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				Vector3 lo = c.Center - c.HalfSize, hi = c.Center + c.HalfSize;
				float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
				float[] l = { lo.x, lo.y, lo.z }, h = { hi.x, hi.y, hi.z };
				for (int i = 0; i < 3; i++) {
					if (Math.Abs(d[i]) < 1e-6f) {
						if (o[i] < l[i] || o[i] > h[i]) near = float.PositiveInfinity;
						continue;
					}
					float t1 = (l[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				// A ray starting inside a box gets a hit at distance 0 here, while Unity raycasts
				// do not detect a collider that contains their origin.
				if (near <= far && far >= 0) hits.Add(new RaycastHit { collider = c, distance = Math.Max(near, 0) });
			}
			// Sorted nearest first, unlike Unity's RaycastAll, whose order is not defined.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) {
			RaycastHit[] hits = RaycastAll(ray);
			hit = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		/// <summary>Moves each free body; a move into another collider is undone, the body stops and both sides hear OnCollisionEnter.</summary>
		internal static void Step(float dt) {
			List<Collider> all = new List<Collider>(Colliders());
			foreach (GameObject go in Engine.SceneObjects()) {
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body == null || body.isKinematic || !go.activeInHierarchy) continue;
				if (body.useGravity) body.velocity = body.velocity + gravity * dt;
				Vector3 move = body.velocity * dt;
				Collider mine = go.GetComponent<Collider>();
				List<Collider> touched = mine == null || !mine.enabled ? new List<Collider>()
					: all.FindAll(other => other.gameObject != go && !other.destroyed && mine.Overlaps(other, move));
				if (touched.Count == 0) {
					go.transform.position = go.transform.position + move;
					body.contacts.Clear();
					continue;
				}
				body.velocity = Vector3.zero;
				foreach (Collider other in touched) {
					if (!body.contacts.Add(other)) continue;
					foreach (MonoBehaviour b in mine.gameObject.GetComponents<MonoBehaviour>()) Engine.Message(b, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
					foreach (MonoBehaviour b in other.gameObject.GetComponents<MonoBehaviour>()) Engine.Message(b, "OnCollisionEnter", new Collision { gameObject = mine.gameObject });
				}
			}
		}
	}
}
