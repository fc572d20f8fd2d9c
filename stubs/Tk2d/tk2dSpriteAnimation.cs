// Stand-in for 2D Toolkit's tk2dSpriteAnimation and tk2dSpriteAnimationClip (the plug-in can't be had here):
// a library of clips found by name; a clip is a name, a frame rate and the sprite names of its frames.
using System;
using UnityEngine;

public class tk2dSpriteAnimation : UnityEngine.Object {
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name) {
		if (clips != null)
			foreach (tk2dSpriteAnimationClip clip in clips)
				if (clip != null && clip.name == name) return clip;
		return null;
	}
}

[Serializable]
public class tk2dSpriteAnimationClip {
	public string name = "";
	public float fps = 30;
	public string[] frames = new string[0]; // sprite names; may be empty when only the clip's name matters
}
