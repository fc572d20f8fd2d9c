// Stand-in for 2D Toolkit's tk2dSpriteAnimator (the plug-in can't be had here): plays looping clips of its
// Library, moving through their frames at ClipFps and setting the frame's sprite name on the object's tk2dSprite.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour, IDrawable {
	public tk2dSpriteAnimation Library;
	public int defaultClipId;
	public bool playAutomatically;

	public tk2dSpriteAnimationClip CurrentClip { get; private set; }
	public bool Playing { get; private set; }
	public float ClipFps;
	int currentFrame;
	float clipTime;
	tk2dSprite sprite;

	public tk2dSpriteAnimationClip DefaultClip {
		get {
			if (Library == null || Library.clips == null || defaultClipId < 0 || defaultClipId >= Library.clips.Length) return null;
			return Library.clips[defaultClipId];
		}
	}

	// A playing animator shows its clip; a stopped one leaves the picture to the sprite.
	public string Shows { get { return Playing && CurrentClip != null ? CurrentClip.name : null; } }

	void Start() {
		if (playAutomatically) Play(DefaultClip);
	}

	public void Play() {
		Play(CurrentClip ?? DefaultClip);
	}

	public void Play(string name) {
		tk2dSpriteAnimationClip clip = Library != null ? Library.GetClipByName(name) : null;
		if (clip == null) {
			Debug.LogWarning("tk2dSpriteAnimator: no clip named " + name);
			return;
		}
		Play(clip);
	}

	public void Play(tk2dSpriteAnimationClip clip) {
		if (clip == null) return;
		CurrentClip = clip;
		ClipFps = clip.fps;
		Playing = true;
		clipTime = 0;
		SetFrame(0);
	}

	public void Stop() {
		Playing = false;
	}

	public void SetFrame(int frame) {
		currentFrame = frame;
		clipTime = frame;
		if (CurrentClip == null || CurrentClip.frames == null || CurrentClip.frames.Length == 0) return;
		if (sprite == null) sprite = GetComponent<tk2dSprite>();
		if (sprite != null) sprite.SetSprite(CurrentClip.frames[frame % CurrentClip.frames.Length]);
	}

	void Update() {
		if (!Playing || CurrentClip == null) return;
		clipTime += Time.deltaTime * ClipFps;
		int frame = (int)clipTime;
		int count = CurrentClip.frames != null ? CurrentClip.frames.Length : 0;
		if (count > 0 && frame >= count) {
			clipTime -= count * (frame / count);
			frame %= count;
		}
		if (frame != currentFrame) {
			float t = clipTime;
			SetFrame(frame);
			clipTime = t;
		}
	}
}
