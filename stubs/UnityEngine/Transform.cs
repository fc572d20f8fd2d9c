// Stand-in for UnityEngine's Transform and Space (Unity can't run here): only the members the game calls.
// Local position, rotation and scale under a parent; world values are worked out through the parents.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space { World, Self }

	public class Transform : Component {
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
		[NonSerialized] Vector3 _lp;
		[NonSerialized] Quaternion _lr = Quaternion.identity;
		[NonSerialized] Vector3 _ls = Vector3.one;
		// Changes whenever this transform or a parent moves, so that colliders know when to work out their shape again.
		[NonSerialized] internal int _stamp;
		static int stamps;

		void Moved() {
			_stamp = ++stamps;
			for (int i = 0; i < _children.Count; i++) _children[i].Moved();
		}

		public Vector3 localPosition { get { return _lp; } set { _lp = value; Moved(); } }
		public Quaternion localRotation { get { return _lr; } set { _lr = value; Moved(); } }
		public Vector3 localScale { get { return _ls; } set { _ls = value; Moved(); } }
		public Vector3 localEulerAngles { get { return _lr.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return _parent == null ? _lp : _parent.TransformPoint(_lp); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return _parent == null ? _lr : _parent.rotation * _lr; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return _parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls); } }

		/// <summary>
		/// Only a getter in this stub; Unity's Transform.forward can also be set, which turns the
		/// transform to face the given direction.
		/// </summary>
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		// Setting the parent keeps the world position, rotation and (as far as it can) scale.
		public Transform parent {
			get { return _parent; }
			set {
				if (ReferenceEquals(value, _parent)) return;
				for (Transform t = value; t != null; t = t._parent) if (t == this) return;
				Vector3 p = position;
				Quaternion r = rotation;
				Vector3 s = lossyScale;
				if (_parent != null) _parent._children.Remove(this);
				_parent = value;
				if (value != null) value._children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				Engine.Activate(_go);
			}
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }
		// A child by name, or a path of names joined by '/'.
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform c in t._children) if (!c._dead && c._go.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = _lp + _lr * Vector3.Scale(_ls, p);
			return _parent == null ? v : _parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = (_parent == null ? p : _parent.InverseTransformPoint(p)) - _lp;
			v = Quaternion.Inverse(_lr) * v;
			return new Vector3(Div(v.x, _ls.x), Div(v.y, _ls.y), Div(v.z, _ls.z));
		}
		// Scale and rotation, no translation.
		internal Vector3 TransformVector(Vector3 v) {
			v = _lr * Vector3.Scale(_ls, v);
			return _parent == null ? v : _parent.TransformVector(v);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo) {
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = _lr * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}
