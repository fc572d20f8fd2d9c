/*
 * Fades the text and logo in over 2 s, holds them for 5 s, fades them out over 2.4 s, and then
 * destroys its GameObject. Time is measured from realtimeSinceStartup. Each click takes one second
 * off the current timer.
 */
using UnityEngine;
public class SplashScreen : MonoBehaviour {

	public tk2dTextMesh text;
	public tk2dSprite logo;
	private int state=0;
	
	private float timer = 2.0f;
	
	
	private float deltaTime = 0.0F;
	private float lastFrame = 0.0F;
	bool firstFrame = true;
	
	// Use this for initialization
	void Start () {
		text.color = new Color(text.color.r, text.color.g, text.color.b, 0.0f);
		logo.color = new Color(logo.color.r, logo.color.g, logo.color.b, 0.0f);
	}
	
	// Update is called once per frame
	void Update () {
		// The first frame only records a baseline, so the first delta does not include the startup
		// time.
		if (firstFrame) {
		    firstFrame = false;
		    lastFrame = Time.realtimeSinceStartup;
		    return;
		}
		deltaTime = Time.realtimeSinceStartup - lastFrame;
		lastFrame = Time.realtimeSinceStartup;
		
		timer-=deltaTime;
		
		if(state == 0){
			text.color = new Color(text.color.r, text.color.g, text.color.b, text.color.a+deltaTime*0.5f);
			logo.color = new Color(logo.color.r, logo.color.g, logo.color.b, logo.color.a+deltaTime*0.5f);
			if(timer<=0){
				state = 1;
				timer = 5.0f;
			}
		}else if(state == 1){
			// In this state the timer drops by both the real-time delta and Time.deltaTime.
			timer -= Time.deltaTime;
			if(timer <=0){
				state = 2;
				timer = 2.4f;
				
			}
		}else if(state == 2){
			text.color = new Color(text.color.r, text.color.g, text.color.b, text.color.a-deltaTime*0.5f);
			logo.color = new Color(logo.color.r, logo.color.g, logo.color.b, logo.color.a-deltaTime*0.5f);
			if(timer <= 0){
				Destroy(this.gameObject);
			}
		}
			
	}
	
	void OnMouseDown(){
		timer--;
	}
}
