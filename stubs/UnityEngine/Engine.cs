// Stand-in for Unity's player loop, Time, Application and PlayerPrefs (Unity can't run here), and Engine, the
// host-facing side that Unity itself would be: levels, frames, held input and the picture the cameras draw.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public struct Drawn {
		public GameObject gameObject;
		public string path;
		public string shows;
		public Vector2 screen;
		public Camera camera;
	}

	// Components that show something (sprite name, text, playing clip).
	public interface IDrawable {
		string Shows { get; }
	}

	public static class Time {
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; } = 1f / 30f;
		public static float time { get; internal set; }
		// Unscaled, simulated: FrameTime per frame, not the wall clock.
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Application {
		// Rebuilds the level that the host registered, at the end of the frame.
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
	}

	public static class PlayerPrefs {
		static Dictionary<string, KeyValuePair<char, string>> data;
		static bool dirty;

		internal static void Load(string path) {
			data = new Dictionary<string, KeyValuePair<char, string>>();
			dirty = false;
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] parts = line.Split('\t');
				if (parts.Length == 3 && parts[0].Length == 1) data[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
			}
		}

		static Dictionary<string, KeyValuePair<char, string>> Data {
			get { if (data == null) Load(Engine.PrefsPath); return data; }
		}

		static void Set(string key, char type, string value) { Data[key] = new KeyValuePair<char, string>(type, value); dirty = true; }
		static string Get(string key, char type) {
			KeyValuePair<char, string> v;
			return Data.TryGetValue(key, out v) && v.Key == type ? v.Value : null;
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value); }
		public static int GetInt(string key, int defaultValue = 0) {
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}
		public static float GetFloat(string key, float defaultValue = 0f) {
			string v = Get(key, 'f');
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}
		public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteAll() { Data.Clear(); dirty = true; }
		public static void Save() { dirty = true; Flush(); }

		// One "type<TAB>key<TAB>value" line each.
		internal static void Flush() {
			if (!dirty || data == null) return;
			dirty = false;
			if (Engine.PrefsPath == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> e in data) {
				sb.Append(e.Value.Key).Append('\t').Append(Escape(e.Key)).Append('\t').Append(Escape(e.Value.Value)).Append('\n');
			}
			try {
				File.WriteAllText(Engine.PrefsPath, sb.ToString());
			}
			catch (IOException e) {
				Debug.LogError("PlayerPrefs not saved: " + e.Message);
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}

	public static class Engine {
		public static float FrameTime = 1f / 30f;
		public static string PrefsPath;
		public static int Frame;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static int building;
		static double gameTime, realTime, physicsDue;
		internal static int pendingLevel = -1;
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		static GameObject mouseTarget;

		public static void UsePrefs(string path) {
			PrefsPath = path;
			PlayerPrefs.Load(path);
		}

		public static void Seed(int seed) { Random.rng = new System.Random(seed); }

		public static void RegisterLevel(int index, Action build) { levels[index] = build; }

		// Destroys every object (OnDestroy), then builds the level; its objects wake (Awake) once it is built.
		public static void LoadLevel(int index) {
			foreach (GameObject go in objects.ToArray()) if (go._transform._parent == null) Kill(go);
			pendingDestroy.Clear();
			Sweep();
			mouseTarget = null;
			Action build;
			if (!levels.TryGetValue(index, out build)) {
				Debug.LogError("Level " + index + " is not registered");
				return;
			}
			building++;
			try {
				build();
			}
			finally {
				building--;
			}
			foreach (GameObject go in objects.ToArray()) if (go._transform._parent == null) Activate(go);
		}

		// Held from now on, until changed; none = released.
		public static void SetFingers(params Vector2[] fingers) { Input.held = (Vector2[])fingers.Clone(); }

		// Held during the next frame only.
		public static void PressKey(KeyCode key) { Input.pressed.Add(key); }

		public static IEnumerable<GameObject> AllObjects() { return objects.FindAll(go => !go._dead); }

		public static string PathOf(GameObject go) {
			string path = go.name;
			for (Transform t = go._transform._parent; t != null; t = t._parent) path = t._go.name + "/" + path;
			return path;
		}

		// Active, enabled cameras, highest depth first.
		internal static List<Camera> LiveCameras() {
			List<Camera> list = cameras.FindAll(c => !c._dead && c.enabled && c._go.activeInHierarchy);
			list.Sort((a, b) => b.depth.CompareTo(a.depth));
			return list;
		}

		// One entry per active object with an enabled renderer, drawn by the first camera (highest depth first)
		// whose layers hold it and whose view it is in. shows: the last component's IDrawable.Shows that isn't null,
		// else the object's name.
		public static List<Drawn> Picture() {
			List<Drawn> list = new List<Drawn>();
			List<Camera> cams = LiveCameras();
			foreach (Camera cam in cams) {
				foreach (GameObject go in objects) {
					if (go._dead || !go.activeInHierarchy || (cam.cullingMask & (1 << go.layer)) == 0) continue;
					Renderer r = go.GetComponent<Renderer>();
					if (r == null || !r.enabled || Drawer(go, cams) != cam) continue;
					string shows = null;
					foreach (Component c in go.comps) if (!c._dead && c is IDrawable d && d.Shows != null) shows = d.Shows;
					Vector3 s = cam.WorldToScreenPoint(go._transform.position);
					list.Add(new Drawn { gameObject = go, path = PathOf(go), shows = shows ?? go.name, screen = s, camera = cam });
				}
			}
			return list;
		}

		static Camera Drawer(GameObject go, List<Camera> cams) {
			Vector3 p = go._transform.position;
			foreach (Camera cam in cams) {
				if ((cam.cullingMask & (1 << go.layer)) == 0) continue;
				Vector3 s = cam.WorldToScreenPoint(p);
				if (s.x >= 0f && s.x <= Screen.width && s.y >= 0f && s.y <= Screen.height && s.z >= cam.nearClipPlane && s.z <= cam.farClipPlane) return cam;
			}
			return null;
		}

		// One frame: input edges, Start, physics, mouse events, Update, LateUpdate, then pending Destroy and
		// LoadLevel, then time advances and PlayerPrefs are written if changed. Physics runs in fixed steps of
		// FrameTime as scaled game time comes due, as Unity's fixed step does: each frame at full speed, none
		// while the game is paused (timeScale near zero).
		public static void Step() {
			Time.deltaTime = FrameTime * Time.timeScale;
			Input.BeginFrame();
			RunStarts();
			for (physicsDue += Time.deltaTime; physicsDue >= FrameTime; physicsDue -= FrameTime) Physics.Step(FrameTime);
			if (Input.GetMouseButtonDown(0)) {
				mouseTarget = Physics.MousePick(Input.mousePosition);
				if (mouseTarget != null) mouseTarget.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			}
			if (Input.GetMouseButtonUp(0)) {
				if (mouseTarget != null) mouseTarget.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
				mouseTarget = null;
			}
			for (int i = 0; i < behaviours.Count; i++) {
				MonoBehaviour b = behaviours[i];
				if (b._update != null && Runs(b)) b._update.Call(b, null);
			}
			for (int i = 0; i < behaviours.Count; i++) {
				MonoBehaviour b = behaviours[i];
				if (b._lateUpdate != null && Runs(b)) b._lateUpdate.Call(b, null);
			}
			while (pendingDestroy.Count > 0) {
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch) Kill(o);
			}
			Sweep();
			if (pendingLevel >= 0) {
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevel(level);
			}
			// Kept in double, as Unity does, so the float clock doesn't drift over a long run.
			gameTime += Time.deltaTime;
			realTime += FrameTime;
			Time.time = (float)gameTime;
			Time.realtimeSinceStartup = (float)realTime;
			Frame++;
			PlayerPrefs.Flush();
		}

		static bool Runs(MonoBehaviour b) { return b._started && !b._dead && b.enabled && b._go.activeInHierarchy; }

		static void RunStarts() {
			for (int i = 0; i < behaviours.Count; i++) {
				MonoBehaviour b = behaviours[i];
				if (b._started || !b._awoken || b._dead || !b.enabled || !b._go.activeInHierarchy) continue;
				b._started = true;
				Msg start = Msg.Find(b.GetType(), "Start");
				if (start != null) start.Call(b, null);
			}
		}

		internal static void Register(Component c) {
			if (c is MonoBehaviour mb) {
				mb._update = Msg.Find(mb.GetType(), "Update");
				mb._lateUpdate = Msg.Find(mb.GetType(), "LateUpdate");
				behaviours.Add(mb);
			}
			else if (c is Collider col) colliders.Add(col);
			else if (c is Rigidbody rb) bodies.Add(rb);
			else if (c is Camera cam) cameras.Add(cam);
		}

		internal static void Awake(MonoBehaviour mb) {
			mb._awoken = true;
			Msg awake = Msg.Find(mb.GetType(), "Awake");
			if (awake != null) awake.Call(mb, null);
		}

		// Wakes the scripts of an object that is active now, and of its active children, that haven't woken yet.
		internal static void Activate(GameObject go) {
			if (building > 0 || go._dead || !go.activeInHierarchy) return;
			for (int i = 0; i < go.comps.Count; i++) {
				if (!go.activeInHierarchy) return;
				if (go.comps[i] is MonoBehaviour mb && !mb._awoken && !mb._dead) Awake(mb);
			}
			foreach (Transform child in go._transform._children.ToArray()) Activate(child._go);
		}

		internal static void Destroy(Object obj) {
			if (!Object.IsNull(obj) && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		// OnDestroy for the scripts that woke, then the object and its children are gone (== null).
		static void Kill(Object obj) {
			if (Object.IsNull(obj)) return;
			if (obj is GameObject go) {
				CallOnDestroy(go);
				MarkDead(go);
				if (go._transform._parent != null) go._transform._parent._children.Remove(go._transform);
			}
			else if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead.");
			}
			else if (obj is Component c) {
				if (c is MonoBehaviour mb && mb._awoken) {
					Msg od = Msg.Find(mb.GetType(), "OnDestroy");
					if (od != null) od.Call(mb, null);
				}
				c._dead = true;
				c._go.comps.Remove(c);
			}
			else obj._dead = true;
		}

		static void CallOnDestroy(GameObject go) {
			foreach (Component c in go.comps.ToArray()) {
				if (c is MonoBehaviour mb && mb._awoken && !mb._dead) {
					Msg od = Msg.Find(mb.GetType(), "OnDestroy");
					if (od != null) od.Call(mb, null);
				}
			}
			foreach (Transform child in go._transform._children.ToArray()) CallOnDestroy(child._go);
		}

		static void MarkDead(GameObject go) {
			go._dead = true;
			foreach (Component c in go.comps) c._dead = true;
			foreach (Transform child in go._transform._children) MarkDead(child._go);
		}

		static void Sweep() {
			objects.RemoveAll(o => o._dead);
			behaviours.RemoveAll(o => o._dead);
			colliders.RemoveAll(o => o._dead);
			bodies.RemoveAll(o => o._dead);
			cameras.RemoveAll(o => o._dead);
			if (mouseTarget != null && mouseTarget._dead) mouseTarget = null;
		}
	}
}
