/*
 * Draws attention to a sprite: StartPulse briefly grows its scale and then shrinks it back to a
 * saved default. Meanwhile its brightness swings between 0.2 and 1 until StopPulse restores white.
 */
using UnityEngine;

public class FocusPulse : MonoBehaviour {
	public tk2dSprite sprite;
	
	int sizePulse;
	bool pulse;
	float scaleTrack;
	bool pulseUp;
	Vector3 defaultScale;
	float deltaTime;
	float lastFrame;
	
	void Awake () {
	
	}
	
	void Update () {
		if(pulse) {
			// Real time is used, so the pulse keeps running when the game's time scale is zero.
			deltaTime = Time.realtimeSinceStartup - lastFrame;
			lastFrame = Time.realtimeSinceStartup;
		}
	
		if(sizePulse == 1) {
			float sizeVal = deltaTime * 0.5f;
			sprite.scale = new Vector3(sprite.scale.x + sizeVal, sprite.scale.y + sizeVal, sprite.scale.z + sizeVal);
			scaleTrack += sizeVal;
			// At 0.5 per second, the growth passes 0.1 after about 0.2 seconds and then shrinks at
			// the same rate.
			if(scaleTrack > 0.1) {
				sizePulse = 2;
			}
		} else if(sizePulse == 2) {
			float sizeVal = deltaTime * -0.5f;
			sprite.scale = new Vector3(sprite.scale.x + sizeVal, sprite.scale.y + sizeVal, sprite.scale.z + sizeVal);
			scaleTrack += sizeVal;
			if(scaleTrack < 0) {
				sizePulse = 0;
				scaleTrack = 0;
				sprite.scale = defaultScale;
				print("End scale: " + defaultScale);
			}
		}
		
		if(pulse) {
			float val = deltaTime;
			if(!pulseUp) val *= -1.0f;
			// Brightness is read from the red channel; going from 1 down to 0.2 and back takes
			// about 1.6 seconds.
			val += sprite.color.r;
			if(val > 1.0f) {
				val = 1.0f;
				pulseUp = false;
			} else if (val < 0.2f) {
				val = 0.2f;
				pulseUp = true;
			}
			sprite.color = new Vector4(val, val, val, 1.0f);
		}
	}
	
	public void StartPulse() {
		if(sizePulse == 0) {
			defaultScale = sprite.scale;
		}
		lastFrame = Time.realtimeSinceStartup;
		sizePulse = 1;
		pulseUp = false;
		pulse = true;
	}
	
	public void StartPulse(Vector3 sc) {
		if(!pulse) {
			defaultScale = sc;
		}
		lastFrame = Time.realtimeSinceStartup;
		sizePulse = 1;
		pulseUp = false;
		pulse = true;		
	}
	
	public void StopPulse() {
		sprite.color = Color.white;
		pulse = false;
	}	
}
