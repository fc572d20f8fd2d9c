using UnityEngine;

/// <summary>
/// Fades a full-screen HUD sprite from its current colour to the rainy tint, to clear or to black
/// over the given seconds. The sprite is hidden while clear.
/// </summary>
public class ScreenEffectController : MonoBehaviour {
	
	public tk2dSprite screen;
	public Color rainingColour = new Color(0.1f, 0.1f, 0.2f, 0.4f);
	
	private Color clearColour = new Color(0f, 0f, 0f, 0f);
	private Color fromColour;
	private Color toColour;
	private float fadeTime;
	private float fadeTrack;
	private bool fading = false;
	private bool realTime = false;
	private float lastFrame;
	
	void Start () {
		screen.color = clearColour;
		screen.renderer.enabled = false;
	}
	
	void Update () {
		if(fading) {
			// Real time keeps a fade running while the game is paused.
			float deltaTime = Time.deltaTime;
			if(realTime) {
				deltaTime = Time.realtimeSinceStartup - lastFrame;
				lastFrame = Time.realtimeSinceStartup;
			}
			fadeTrack += deltaTime;
			if(fadeTrack >= fadeTime) {
				fading = false;
				screen.color = toColour;
				screen.renderer.enabled = toColour.a > 0f;
			} else {
				screen.color = Color.Lerp(fromColour, toColour, fadeTrack / fadeTime);
			}
		}
	}
	
	public void fadeRaining(float seconds) {
		startFade(rainingColour, seconds, false);
	}
	
	public void fadeClear(float seconds) {
		startFade(clearColour, seconds, false);
	}
	
	/// <summary>
	/// Used at the day's end; with realTime the fade finishes even once the report pauses the game.
	/// </summary>
	public void fadeToBlack(float seconds, bool realTime) {
		startFade(Color.black, seconds, realTime);
	}
	
	private void startFade(Color colour, float seconds, bool useRealTime) {
		fromColour = screen.color;
		toColour = colour;
		fadeTime = seconds;
		fadeTrack = 0f;
		realTime = useRealTime;
		lastFrame = Time.realtimeSinceStartup;
		fading = true;
		screen.renderer.enabled = fromColour.a > 0f || colour.a > 0f;
	}
}
