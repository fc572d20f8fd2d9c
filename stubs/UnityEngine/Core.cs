// Stand-in for UnityEngine's Object, GameObject, Component, Behaviour, MonoBehaviour, their attributes and Debug
// (Unity can't run here): only the members the game calls. Instantiate copies serialized fields as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type type) { m_Type0 = type; }
		public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
		public RequireComponent(Type type, Type type2, Type type3) { m_Type0 = type; m_Type1 = type2; m_Type2 = type3; }
	}

	public class Object {
		[NonSerialized] internal bool _dead;
		[NonSerialized] string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._dead; }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) {
			if (ReferenceEquals(a, b)) return true;
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : false;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) {
			Object o = other as Object;
			if (ReferenceEquals(o, null) && other != null) return false;
			return this == o;
		}
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Cloner.Instantiate(original, position, rotation);
		}
		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DestroyObject(Object obj) { Engine.Destroy(obj); }

		// Components of the given type on active objects.
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.objects) {
				if (go._dead || !go.activeInHierarchy) continue;
				foreach (Component c in go.comps) if (!c._dead && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal readonly Transform _transform;
		internal bool _activeSelf = true;
		string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			_transform = new Transform();
			_transform._go = this;
			comps.Add(_transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return _transform; } }
		/// <summary>
		/// Any tag is accepted and stored here, unlike Unity, which throws when the tag has not
		/// been defined in the tag manager.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value; } }
		public int layer;
		public bool CompareTag(string tag) { return _tag == tag; }

		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy {
			get {
				for (Transform t = _transform; t != null; t = t._parent) if (!t._go._activeSelf) return false;
				return true;
			}
		}
		// Scripts of an object that becomes active for the first time are woken (Awake).
		public void SetActive(bool value) {
			// No OnEnable or OnDisable is sent when the state changes in this stub, unlike Unity,
			// which sends them to the object's enabled scripts.
			if (_activeSelf == value) return;
			_activeSelf = value;
			if (value) Engine.Activate(this);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in comps) if (!c._dead && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		// By the script's class name (or a base class's).
		public Component GetComponent(string type) {
			foreach (Component c in comps) {
				if (c._dead) continue;
				for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type) return c;
			}
			return null;
		}
		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in comps) if (!c._dead && c is T t) found.Add(t);
			return found.ToArray();
		}
		// This object first, then its children depth first; active objects only.
		public T GetComponentInChildren<T>() {
			if (!activeInHierarchy) return default(T);
			foreach (Component c in comps) if (!c._dead && c is T t) return t;
			foreach (Transform child in _transform._children) {
				T found = child._go.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}
		// Active objects only.
		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			CollectInChildren(found);
			return found.ToArray();
		}
		void CollectInChildren<T>(List<T> found) {
			if (!activeInHierarchy) return;
			foreach (Component c in comps) if (!c._dead && c is T t) found.Add(t);
			foreach (Transform child in _transform._children) child._go.CollectInChildren(found);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		// Adds what the type's [RequireComponent] asks for first; a script on an active object wakes at once.
		public Component AddComponent(Type type) {
			if (type == typeof(Transform)) return _transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (Type need in new[] { req.m_Type0, req.m_Type1, req.m_Type2 }) {
					if (need != null && !need.IsAbstract && GetComponent(need) == null) AddComponent(need);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb && Engine.building == 0 && activeInHierarchy) Engine.Awake(mb);
			return c;
		}
		internal void Attach(Component c) {
			c._go = this;
			comps.Add(c);
			Engine.Register(c);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		// Calls the method on every script of the object that has it (with the value, when it takes one).
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			if (activeInHierarchy) {
				foreach (Component c in comps.ToArray()) {
					if (c._dead || !(c is MonoBehaviour mb)) continue;
					Msg m = Msg.Find(c.GetType(), methodName);
					if (m == null) continue;
					received = true;
					m.Call(mb, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		// The first active object with the tag.
		public static GameObject FindGameObjectWithTag(string tag) {
			// A tag that was never defined just finds nothing here and gives null, unlike Unity,
			// which throws for an undefined tag.
			foreach (GameObject go in Engine.objects) if (!go._dead && go._tag == tag && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject _go;

		public GameObject gameObject { get { return _go; } }
		public Transform transform { get { return _go._transform; } }
		public override string name { get { return _go.name; } set { _go.name = value; } }
		public string tag { get { return _go.tag; } set { _go.tag = value; } }
		public bool CompareTag(string tag) { return _go.CompareTag(tag); }

		public Component GetComponent(Type type) { return _go.GetComponent(type); }
		public T GetComponent<T>() { return _go.GetComponent<T>(); }
		public Component GetComponent(string type) { return _go.GetComponent(type); }
		public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return _go.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { _go.SendMessage(methodName); }
		public void SendMessage(string methodName, SendMessageOptions options) { _go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			_go.SendMessage(methodName, value, options);
		}

		public Renderer renderer { get { return _go.renderer; } }
		public AudioSource audio { get { return _go.audio; } }
		public Rigidbody rigidbody { get { return _go.rigidbody; } }
		public Collider collider { get { return _go.collider; } }
	}

	public class Behaviour : Component {
		bool _enabled = true;
		/// <summary>
		/// Setting enabled only stores the flag in this stub, while Unity also sends OnEnable or
		/// OnDisable when the value changes on an active object.
		/// </summary>
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool _awoken, _started;
		[NonSerialized] internal Msg _update, _lateUpdate;

		public static void print(object message) { Debug.Log(message); }
	}

	public static class Debug {
		/// <summary>
		/// Always true in this stub, whereas Unity gives true only in the editor or a development
		/// build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Write("", message); }
		/// <summary>
		/// The context object is ignored and each message goes to the standard error stream, unlike
		/// Unity, which writes to its log and can link the entry to that object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		static void Write(string kind, object message) { Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString())); }
	}

	// A script method found by name (any visibility, the most derived declaration), called through a compiled delegate.
	internal sealed class Msg {
		static readonly Dictionary<(Type, string), Msg> cache = new Dictionary<(Type, string), Msg>();
		readonly string _name;
		readonly Action<MonoBehaviour> _call0;
		readonly Action<MonoBehaviour, object> _call1;

		Msg(MethodInfo m) {
			_name = m.Name;
			ParameterExpression self = Expression.Parameter(typeof(MonoBehaviour));
			Expression inst = Expression.Convert(self, m.DeclaringType);
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) {
				_call0 = Expression.Lambda<Action<MonoBehaviour>>(Expression.Call(inst, m), self).Compile();
			}
			else {
				ParameterExpression arg = Expression.Parameter(typeof(object));
				_call1 = Expression.Lambda<Action<MonoBehaviour, object>>(
					Expression.Call(inst, m, Expression.Convert(arg, ps[0].ParameterType)), self, arg).Compile();
			}
		}

		internal static Msg Find(Type type, string name) {
			Msg msg;
			if (cache.TryGetValue((type, name), out msg)) return msg;
			for (Type t = type; msg == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo pick = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethod || m.IsAbstract) continue;
					int n = m.GetParameters().Length;
					if (n == 1 || (n == 0 && pick == null)) pick = m;
				}
				if (pick != null) msg = new Msg(pick);
			}
			cache[(type, name)] = msg;
			return msg;
		}

		// Script exceptions are written to the error stream and the caller goes on, as in Unity.
		internal void Call(MonoBehaviour target, object arg) {
			try {
				if (_call0 != null) _call0(target);
				else _call1(target, arg);
			}
			catch (Exception e) {
				Console.Error.WriteLine("Exception in " + target.GetType().Name + "." + _name + ": " + e);
			}
		}
	}

	// Instantiate: new objects and components (field initialisers run), then serialized fields copied deep,
	// with references into the copied tree pointing at the copies.
	internal static class Cloner {
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation) {
			GameObject source = original as GameObject;
			if (ReferenceEquals(source, null) && original is Component oc) source = oc._go;
			if (Object.IsNull(source)) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			Engine.building++;
			GameObject copy;
			try {
				copy = CloneTree(source, null, map, sources);
				copy.name = source.name + "(Clone)";
				copy._transform.localPosition = position ?? source._transform.position;
				copy._transform.localRotation = rotation ?? source._transform.rotation;
				foreach (Component c in sources) CopyFields(c, map[c], c.GetType(), map, 0);
			}
			finally {
				Engine.building--;
			}
			Engine.Activate(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<Component> sources) {
			GameObject g = new GameObject(s.name);
			g.tag = s.tag;
			g.layer = s.layer;
			g._activeSelf = s._activeSelf;
			Transform st = s._transform, gt = g._transform;
			gt.localPosition = st.localPosition;
			gt.localRotation = st.localRotation;
			gt.localScale = st.localScale;
			if (parent != null) {
				gt._parent = parent;
				parent._children.Add(gt);
			}
			map[s] = g;
			map[st] = gt;
			foreach (Component c in s.comps) {
				if (c == st || c._dead) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
				sources.Add(c);
			}
			foreach (Transform child in st._children) CloneTree(child._go, gt, map, sources);
			return g;
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth) {
			foreach (FieldInfo f in SerializedFields(type)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth) {
			if (v == null) return null;
			if (v is Object o) {
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Namespace == "UnityEngine")) return v;
			if (depth > 7) return null;
			if (t.IsArray) {
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth + 1));
				return n;
			}
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, t, map, depth + 1);
			return copy;
		}

		// Unity's rule: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.
		// The stand-in's own components (namespace UnityEngine) keep all their non-[NonSerialized] fields.
		static FieldInfo[] SerializedFields(Type type) {
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serializable(f.FieldType)) continue;
					if (t.Namespace == "UnityEngine" || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
				}
			}
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		static bool Serializable(Type t) {
			if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
			return Element(t);
		}

		static bool Element(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			if (t.IsArray || t.IsInterface || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
		}
	}
}
