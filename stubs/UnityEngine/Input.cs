// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode (Unity can't run here): only the members the game
// calls. The host holds fingers and presses keys through Engine; finger 0 is also the mouse (button 0).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl
	}

	public static class Input {
		internal static Vector2[] held = new Vector2[0];
		static Vector2[] last = new Vector2[0];
		static Touch[] _touches = new Touch[0];
		static Vector3 _mouse;
		static bool _down, _up;
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();

		// Works out this frame's touches and edges from what the host holds now and held the frame before.
		internal static void BeginFrame() {
			Vector2[] now = held;
			List<Touch> touches = new List<Touch>();
			for (int i = 0; i < Math.Max(now.Length, last.Length); i++) {
				Touch t = new Touch { fingerId = i, deltaTime = Engine.FrameTime };
				if (i >= now.Length) {
					t.position = last[i];
					t.phase = TouchPhase.Ended;
				}
				else {
					t.position = now[i];
					bool began = i >= last.Length;
					t.deltaPosition = began ? new Vector2(0f, 0f) : now[i] - last[i];
					t.phase = began ? TouchPhase.Began : t.deltaPosition.x != 0f || t.deltaPosition.y != 0f ? TouchPhase.Moved : TouchPhase.Stationary;
				}
				touches.Add(t);
			}
			_touches = touches.ToArray();
			_down = now.Length > 0 && last.Length == 0;
			_up = now.Length == 0 && last.Length > 0;
			if (now.Length > 0) _mouse = now[0];
			last = now;
			HashSet<KeyCode> swap = lastKeys;
			lastKeys = keys;
			keys = swap;
			keys.Clear();
			keys.UnionWith(pressed);
			pressed.Clear();
		}

		public static Vector3 mousePosition { get { return _mouse; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _up; }

		// A finger lifted this frame is still counted, with phase Ended.
		public static int touchCount { get { return _touches.Length; } }
		public static Touch GetTouch(int index) { return index >= 0 && index < _touches.Length ? _touches[index] : new Touch(); }
		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		// Any key or mouse button held.
		public static bool anyKey { get { return keys.Count > 0 || last.Length > 0; } }
	}
}
