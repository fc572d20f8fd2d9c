// Stand-in for UnityEngine's physics (Collider, BoxCollider, SphereCollider, CapsuleCollider, Rigidbody, Collision,
// RaycastHit, Physics) (Unity can't run here): only the members the game calls. Rigidbodies move by their velocity;
// overlaps bring the collision and trigger messages; there is no collision response and no gravity.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	// A collider in world space: an oriented box, or a segment with a radius (sphere and capsule).
	internal struct Shape {
		public bool box;
		public Vector3 c, ax, ay, az, e;
		public Vector3 p0, p1;
		public float r;
		public Vector3 min, max;
	}

	public class Collider : Component {
		static int nextId;
		[NonSerialized] internal readonly int _id = ++nextId;
		[NonSerialized] internal Shape _s;
		[NonSerialized] internal Rigidbody _rb;
		[NonSerialized] int _seen = -1;
		[NonSerialized] Vector3 _k0, _k1;
		public bool enabled = true;
		public bool isTrigger;

		public Bounds bounds { get { Compute(); return new Bounds((_s.min + _s.max) * 0.5f, _s.max - _s.min); } }

		// The rigidbody on this object or the nearest parent.
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t._parent) {
					foreach (Component c in t._go.comps) if (c is Rigidbody rb && !rb._dead) return rb;
				}
				return null;
			}
		}

		internal virtual void Compute() { }

		// Whether the shape must be worked out again: the transform (or a parent) moved or the size changed.
		internal bool Stale(Vector3 k0, Vector3 k1) {
			int stamp = transform._stamp;
			if (stamp == _seen && k0.x == _k0.x && k0.y == _k0.y && k0.z == _k0.z && k1.x == _k1.x && k1.y == _k1.y && k1.z == _k1.z) return false;
			_seen = stamp;
			_k0 = k0;
			_k1 = k1;
			return true;
		}

		internal void Segment(Vector3 center, float radius, Vector3 axis, float half) {
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Vector3 c = t.TransformPoint(center);
			Vector3 a = t.TransformVector(axis);
			float rs = axis.x != 0f ? Mathf.Max(Math.Abs(s.y), Math.Abs(s.z))
				: axis.y != 0f ? Mathf.Max(Math.Abs(s.x), Math.Abs(s.z))
				: axis.z != 0f ? Mathf.Max(Math.Abs(s.x), Math.Abs(s.y))
				: Mathf.Max(Math.Abs(s.x), Mathf.Max(Math.Abs(s.y), Math.Abs(s.z)));
			_s.box = false;
			_s.r = radius * rs;
			float h = Mathf.Max(half * a.magnitude - _s.r, 0f);
			Vector3 d = a.normalized * h;
			_s.c = c;
			_s.p0 = c - d;
			_s.p1 = c + d;
			Vector3 rr = new Vector3(_s.r, _s.r, _s.r);
			_s.min = new Vector3(Math.Min(_s.p0.x, _s.p1.x), Math.Min(_s.p0.y, _s.p1.y), Math.Min(_s.p0.z, _s.p1.z)) - rr;
			_s.max = new Vector3(Math.Max(_s.p0.x, _s.p1.x), Math.Max(_s.p0.y, _s.p1.y), Math.Max(_s.p0.z, _s.p1.z)) + rr;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void Compute() {
			if (!Stale(center, size)) return;
			Transform t = transform;
			Vector3 vx = t.TransformVector(new Vector3(size.x * 0.5f, 0f, 0f));
			Vector3 vy = t.TransformVector(new Vector3(0f, size.y * 0.5f, 0f));
			Vector3 vz = t.TransformVector(new Vector3(0f, 0f, size.z * 0.5f));
			Quaternion r = t.rotation;
			_s.box = true;
			_s.c = t.TransformPoint(center);
			_s.e = new Vector3(vx.magnitude, vy.magnitude, vz.magnitude);
			_s.ax = _s.e.x > 0f ? vx / _s.e.x : r * Vector3.right;
			_s.ay = _s.e.y > 0f ? vy / _s.e.y : r * Vector3.up;
			_s.az = _s.e.z > 0f ? vz / _s.e.z : r * Vector3.forward;
			Vector3 ext = new Vector3(Math.Abs(vx.x) + Math.Abs(vy.x) + Math.Abs(vz.x),
				Math.Abs(vx.y) + Math.Abs(vy.y) + Math.Abs(vz.y), Math.Abs(vx.z) + Math.Abs(vy.z) + Math.Abs(vz.z));
			_s.min = _s.c - ext;
			_s.max = _s.c + ext;
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		internal override void Compute() {
			if (Stale(center, new Vector3(radius, 0f, 0f))) Segment(center, radius, Vector3.zero, 0f);
		}
	}

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1; // 0 x, 1 y, 2 z
		internal override void Compute() {
			if (!Stale(center, new Vector3(radius, height, direction))) return;
			Segment(center, radius, direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward, height * 0.5f);
		}
	}

	public class Rigidbody : Component {
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic; // moved by its scripts only
		public float drag; // linear damping, per second
		[NonSerialized] public Vector3 velocity;
		[NonSerialized] internal Vector3 _force;
		// A continuous force, applied over the next physics step.
		public void AddForce(Vector3 force) { _force += force; }
	}

	public class Collision {
		readonly Collider _collider;
		internal Collision(Collider other) { _collider = other; }
		public Collider collider { get { return _collider; } }
		public Rigidbody rigidbody { get { return _collider._rb; } }
		// The object of the collider hit (a rigidbody's child collider such as "Prox" is itself, not its rigidbody's owner).
		public Transform transform { get { return _collider.transform; } }
		/// <summary>
		/// This is also the collider's own object, whereas Unity gives the rigidbody's object when
		/// the collider has an attached rigidbody.
		/// </summary>
		public GameObject gameObject { get { return _collider.gameObject; } }
	}

	public struct RaycastHit {
		internal Collider _collider;
		public Vector3 point;
		public float distance;
		public Collider collider { get { return _collider; } }
		public Rigidbody rigidbody { get { return _collider != null ? _collider.attachedRigidbody : null; } }
		// As in Unity: the rigidbody's transform when there is one, else the collider's.
		public Transform transform {
			get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : _collider != null ? _collider.transform : null; }
		}
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;
		static readonly bool[,] ignored = new bool[32, 32];

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			ignored[layer1, layer2] = ignore;
			ignored[layer2, layer1] = ignore;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit();
			List<RaycastHit> hits = Cast(origin, direction, distance, layerMask, true);
			if (hits.Count == 0) return false;
			hitInfo = hits[0];
			return true;
		}
		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			RaycastHit hit;
			return Raycast(ray.origin, ray.direction, out hit, distance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}
		// Nearest first.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Cast(origin, direction, distance, layerMask, false).ToArray();
		}
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) {
			Vector3 d = end - start;
			return Cast(start, d, d.magnitude, layerMask, true).Count > 0;
		}
		// Nearest first.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) {
			Shape s = new Shape { c = position, p0 = position, p1 = position, r = radius };
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Engine.colliders) {
				if (!Live(c, layerMask)) continue;
				c.Compute();
				if (Overlap(ref c._s, ref s)) found.Add(c);
			}
			found.Sort((a, b) => (a._s.c - position).sqrMagnitude.CompareTo((b._s.c - position).sqrMagnitude));
			return found.ToArray();
		}

		static bool Live(Collider c, int layerMask) {
			return !c._dead && c.enabled && (layerMask & (1 << c._go.layer)) != 0 && c._go.activeInHierarchy;
		}

		// Triggers are hit too, as in Unity 4; a ray that starts inside a collider doesn't hit it.
		static readonly List<RaycastHit> castHits = new List<RaycastHit>();
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask, bool nearestOnly) {
			List<RaycastHit> hits = nearestOnly ? castHits : new List<RaycastHit>();
			hits.Clear();
			Vector3 d = direction.normalized;
			if (d.sqrMagnitude == 0f) return hits;
			foreach (Collider c in Engine.colliders) {
				if (!Live(c, layerMask)) continue;
				c.Compute();
				float t;
				if (!(c._s.box ? RayBox(ref c._s, origin, d, out t) : RaySegment(ref c._s, origin, d, out t)) || t > distance) continue;
				RaycastHit h = new RaycastHit { _collider = c, point = origin + d * t, distance = t };
				if (nearestOnly && hits.Count > 0) {
					if (t < hits[0].distance) hits[0] = h;
				}
				else hits.Add(h);
			}
			if (!nearestOnly) hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		static bool RayBox(ref Shape s, Vector3 o, Vector3 d, out float t) {
			t = 0f;
			Vector3 rel = o - s.c;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				Vector3 axis = i == 0 ? s.ax : i == 1 ? s.ay : s.az;
				float e = i == 0 ? s.e.x : i == 1 ? s.e.y : s.e.z;
				float p = Vector3.Dot(rel, axis), q = Vector3.Dot(d, axis);
				if (Math.Abs(q) < 1e-9f) {
					if (p < -e || p > e) return false;
					continue;
				}
				float t1 = (-e - p) / q, t2 = (e - p) / q;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > tmin) tmin = t1;
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (tmin < 0f) return false;
			t = tmin;
			return true;
		}

		static bool RaySegment(ref Shape s, Vector3 o, Vector3 d, out float t) {
			t = float.PositiveInfinity;
			if (SegmentPoint(s.p0, s.p1, o) < s.r * s.r) return false;
			RaySphere(s.p0, s.r, o, d, ref t);
			RaySphere(s.p1, s.r, o, d, ref t);
			Vector3 axis = s.p1 - s.p0;
			float len = axis.magnitude;
			if (len > 1e-6f) {
				axis /= len;
				Vector3 oc = o - s.p0;
				Vector3 dp = d - axis * Vector3.Dot(d, axis), op = oc - axis * Vector3.Dot(oc, axis);
				float a = Vector3.Dot(dp, dp), b = 2f * Vector3.Dot(op, dp), c = Vector3.Dot(op, op) - s.r * s.r;
				float disc = b * b - 4f * a * c;
				if (a > 1e-12f && disc >= 0f) {
					float tc = (-b - (float)Math.Sqrt(disc)) / (2f * a);
					float along = Vector3.Dot(oc + d * tc, axis);
					if (tc >= 0f && tc < t && along >= 0f && along <= len) t = tc;
				}
			}
			return !float.IsPositiveInfinity(t);
		}

		static void RaySphere(Vector3 c, float r, Vector3 o, Vector3 d, ref float t) {
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), q = Vector3.Dot(oc, oc) - r * r, disc = b * b - q;
			if (disc < 0f) return;
			float tc = -b - (float)Math.Sqrt(disc);
			if (tc >= 0f && tc < t) t = tc;
		}

		static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p) {
			Vector3 ab = b - a;
			float l = ab.sqrMagnitude;
			return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
		}
		static float SegmentPoint(Vector3 a, Vector3 b, Vector3 p) { return (p - ClosestOnSegment(a, b, p)).sqrMagnitude; }

		// Squared distance between two segments.
		static float SegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2) {
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s, t;
			if (a <= 1e-9f && e <= 1e-9f) return r.sqrMagnitude;
			if (a <= 1e-9f) { s = 0f; t = Mathf.Clamp01(f / e); }
			else {
				float c = Vector3.Dot(d1, r);
				if (e <= 1e-9f) { t = 0f; s = Mathf.Clamp01(-c / a); }
				else {
					float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
					s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
					t = (b * s + f) / e;
					if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
					else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
				}
			}
			return (p1 + d1 * s - (p2 + d2 * t)).sqrMagnitude;
		}

		// The distance from a point moving along a segment to a box is convex: a ternary search, in the box's own
		// axes, finds its least.
		static float SegmentBox(ref Shape b, Vector3 p0, Vector3 p1) {
			Vector3 d0 = p0 - b.c, d1 = p1 - b.c;
			float ax = Vector3.Dot(d0, b.ax), ay = Vector3.Dot(d0, b.ay), az = Vector3.Dot(d0, b.az);
			float bx = Vector3.Dot(d1, b.ax) - ax, by = Vector3.Dot(d1, b.ay) - ay, bz = Vector3.Dot(d1, b.az) - az;
			float ex = b.e.x, ey = b.e.y, ez = b.e.z;
			float lo = 0f, hi = 1f, t = 0f;
			for (int i = 0; i < 24; i++) {
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				float f1 = Out(ax + bx * m1, ex) + Out(ay + by * m1, ey) + Out(az + bz * m1, ez);
				float f2 = Out(ax + bx * m2, ex) + Out(ay + by * m2, ey) + Out(az + bz * m2, ez);
				if (f1 == 0f || f2 == 0f) return 0f;
				if (f1 <= f2) hi = m2;
				else lo = m1;
				t = (lo + hi) * 0.5f;
			}
			return Out(ax + bx * t, ex) + Out(ay + by * t, ey) + Out(az + bz * t, ez);
		}
		static float Out(float v, float e) {
			float o = (v < 0f ? -v : v) - e;
			return o > 0f ? o * o : 0f;
		}

		// Separating axis test of two oriented boxes.
		static bool BoxBox(ref Shape a, ref Shape b) {
			Vector3 t = b.c - a.c;
			for (int i = 0; i < 15; i++) {
				Vector3 l = i < 6 ? Axis(ref a, ref b, i) : Vector3.Cross(Axis(ref a, ref b, (i - 6) / 3), Axis(ref a, ref b, 3 + (i - 6) % 3));
				if (l.sqrMagnitude < 1e-10f) continue;
				float ra = a.e.x * Math.Abs(Vector3.Dot(a.ax, l)) + a.e.y * Math.Abs(Vector3.Dot(a.ay, l)) + a.e.z * Math.Abs(Vector3.Dot(a.az, l));
				float rb = b.e.x * Math.Abs(Vector3.Dot(b.ax, l)) + b.e.y * Math.Abs(Vector3.Dot(b.ay, l)) + b.e.z * Math.Abs(Vector3.Dot(b.az, l));
				if (Math.Abs(Vector3.Dot(t, l)) > ra + rb) return false;
			}
			return true;
		}

		static Vector3 Axis(ref Shape a, ref Shape b, int i) {
			switch (i) {
				case 0: return a.ax;
				case 1: return a.ay;
				case 2: return a.az;
				case 3: return b.ax;
				case 4: return b.ay;
				default: return b.az;
			}
		}

		internal static bool Overlap(ref Shape a, ref Shape b) {
			if (a.box && b.box) return BoxBox(ref a, ref b);
			if (a.box) return SegmentBox(ref a, b.p0, b.p1) < b.r * b.r;
			if (b.box) return SegmentBox(ref b, a.p0, a.p1) < a.r * a.r;
			float rs = a.r + b.r;
			return SegmentSegment(a.p0, a.p1, b.p0, b.p1) < rs * rs;
		}

		// The physics part of a frame: rigidbodies move, then overlapping pairs where one side has a rigidbody
		// get OnCollisionEnter/Stay/Exit, or OnTriggerEnter/Stay/Exit when either collider is a trigger. A pair
		// that ends because a collider was disabled, deactivated or destroyed gets no Exit, as in Unity 4.
		static Collider[] live = new Collider[64];
		static float[] keys = new float[64];
		static Dictionary<long, (Collider, Collider)> pairs = new Dictionary<long, (Collider, Collider)>();
		static Dictionary<long, (Collider, Collider)> nextPairs = new Dictionary<long, (Collider, Collider)>();
		static readonly List<(Collider, Collider, string)> events = new List<(Collider, Collider, string)>();

		internal static void Step(float dt) {
			foreach (Rigidbody rb in Engine.bodies) {
				if (rb._dead || !rb._go.activeInHierarchy) continue;
				Vector3 f = rb._force;
				rb._force = Vector3.zero;
				if (rb.isKinematic) continue;
				rb.velocity += f * (dt / rb.mass);
				if (rb.useGravity) rb.velocity += new Vector3(0f, -9.81f * dt, 0f);
				rb.velocity *= 1f / (1f + rb.drag * dt);
				if (rb.velocity.sqrMagnitude > 0f) rb.transform.position += rb.velocity * dt;
			}
			int n = 0;
			if (live.Length < Engine.colliders.Count) {
				live = new Collider[Engine.colliders.Count * 2];
				keys = new float[live.Length];
			}
			foreach (Collider c in Engine.colliders) {
				if (!Live(c, AllLayers)) continue;
				c.Compute();
				c._rb = c.attachedRigidbody;
				live[n] = c;
				keys[n++] = c._s.min.x;
			}
			Array.Sort(keys, live, 0, n);
			nextPairs.Clear();
			events.Clear();
			for (int i = 0; i < n; i++) {
				Collider a = live[i];
				for (int j = i + 1; j < n; j++) {
					Collider b = live[j];
					if (b._s.min.x > a._s.max.x) break;
					// A pair is skipped only when both sides share a rigidbody, or neither has
					// one. Any other pair gets collision messages, even when its rigidbodies are
					// kinematic. Unity, by contrast, sends kinematic-kinematic and
					// kinematic-static pairs only trigger messages.
					if (a._rb == b._rb || b._s.min.y > a._s.max.y || b._s.max.y < a._s.min.y
						|| b._s.min.z > a._s.max.z || b._s.max.z < a._s.min.z || ignored[a._go.layer, b._go.layer]) continue;
					if (!Overlap(ref a._s, ref b._s)) continue;
					Collider x = a._id < b._id ? a : b, y = a._id < b._id ? b : a;
					long key = ((long)x._id << 32) | (uint)y._id;
					nextPairs[key] = (x, y);
					events.Add((x, y, pairs.Remove(key) ? "Stay" : "Enter"));
				}
			}
			foreach ((Collider a, Collider b) in pairs.Values) {
				if (Live(a, AllLayers) && Live(b, AllLayers)) events.Add((a, b, "Exit"));
			}
			Dictionary<long, (Collider, Collider)> swap = pairs;
			pairs = nextPairs;
			nextPairs = swap;
			foreach ((Collider a, Collider b, string kind) in events) {
				bool trigger = a.isTrigger || b.isTrigger;
				Contact(a, b, kind, trigger);
				Contact(b, a, kind, trigger);
			}
		}

		// The message goes to the collider's object and to its rigidbody's object when that is another.
		static void Contact(Collider self, Collider other, string kind, bool trigger) {
			string method = trigger ? (kind == "Enter" ? "OnTriggerEnter" : kind == "Stay" ? "OnTriggerStay" : "OnTriggerExit")
				: kind == "Enter" ? "OnCollisionEnter" : kind == "Stay" ? "OnCollisionStay" : "OnCollisionExit";
			object arg = trigger ? (object)other : new Collision(other);
			Deliver(self._go, method, arg);
			if (self._rb != null && self._rb._go != self._go) Deliver(self._rb._go, method, arg);
		}

		static void Deliver(GameObject go, string method, object arg) {
			if (go._dead) return;
			for (int i = 0; i < go.comps.Count; i++) {
				if (go.comps[i] is MonoBehaviour mb && !mb._dead) {
					Msg m = Msg.Find(mb.GetType(), method);
					if (m != null) m.Call(mb, arg);
				}
			}
		}

		// What the pointer is over: each camera's ray, highest depth first, against the layers it draws
		// (not Ignore Raycast); the first camera that hits something decides.
		internal static GameObject MousePick(Vector3 screen) {
			foreach (Camera cam in Engine.LiveCameras()) {
				Ray ray = cam.ScreenPointToRay(screen);
				RaycastHit hit;
				if (Raycast(ray, out hit, cam.farClipPlane - cam.nearClipPlane, cam.cullingMask & DefaultRaycastLayers)) {
					return hit.rigidbody != null ? hit.rigidbody.gameObject : hit.collider.gameObject;
				}
			}
			return null;
		}
	}
}
