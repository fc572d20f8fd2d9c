// Stand-in for UnityEngine's Camera, Screen, Renderer, MeshRenderer, Material, AudioSource and AudioClip (Unity can't
// run here): only the members the game calls. Cameras project orthographically; sound is only timed, never heard.
using System;

namespace UnityEngine {
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen {
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}

	public class Camera : Behaviour {
		public bool orthographic = true; // only the orthographic projection is modelled
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main {
			get {
				foreach (Camera c in Engine.cameras) {
					if (!c._dead && c.enabled && c.CompareTag("MainCamera") && c._go.activeInHierarchy) return c;
				}
				return null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position) {
			return ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		// From the near plane, along the camera's forward.
		public Ray ViewportPointToRay(Vector3 position) {
			Transform t = transform;
			Quaternion r = t.rotation;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, nearClipPlane);
			return new Ray(t.position + r * local, r * Vector3.forward);
		}

		// Pixels from the bottom left; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			return new Vector3((local.x / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
				(local.y / (2f * orthographicSize) + 0.5f) * Screen.height, local.z);
		}
	}

	public class Material : Object {
		public Color color = Color.white;
		public int renderQueue = 2000;
		public Material() { name = "Material"; }
		public Material(Material source) {
			name = source.name;
			color = source.color;
			renderQueue = source.renderQueue;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		Material _material;
		[NonSerialized] bool _own;
		// The renderer's own copy of its material, made on first use, as in Unity.
		public Material material {
			get {
				if (!_own) {
					_material = _material == null ? new Material() : new Material(_material);
					_own = true;
				}
				return _material;
			}
			set { _material = value; _own = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class AudioClip : Object {
		readonly float _length;
		// Made by the host: a name and a length in seconds.
		public AudioClip(string name, float length) { this.name = name; _length = length; }
		public float length { get { return _length; } }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		[NonSerialized] bool _playing;
		[NonSerialized] float _started;

		public void Play() {
			if (!enabled || !gameObject.activeInHierarchy) {
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			_playing = clip != null;
			_started = Time.realtimeSinceStartup;
		}
		public void Stop() { _playing = false; }
		// Until its clip has run out (in unscaled time), unless it loops.
		public bool isPlaying {
			get {
				return _playing && clip != null && enabled && gameObject.activeInHierarchy
					&& (loop || Time.realtimeSinceStartup - _started < clip.length);
			}
		}
	}
}
