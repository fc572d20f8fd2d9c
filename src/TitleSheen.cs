/*
 * Slides the title sheen to the right at speed units per real second until its local x reaches 8,
 * then snaps it back to x = -10 and holds it there for waitDuration seconds before repeating.
 */
using UnityEngine;

public class TitleSheen : MonoBehaviour {

	private bool waiting;
	public float speed;
	private float deltaDistance;
	private float deltaTime;
	private float lastFrame;
	private float deltaWait;
	private float waitDuration =2;

	//preventing a huge delta time on the first frame
	private bool firstFrame = true;

	void Awake(){

	}
	
	// Update is called once per frame
	public void Update () {


		if(firstFrame){
			firstFrame = false;
			lastFrame = Time.realtimeSinceStartup;
			return;
		}

		// realtimeSinceStartup ignores Time.timeScale, so the sheen keeps moving while the game is
		// paused.
		deltaTime = Time.realtimeSinceStartup - lastFrame;
		
		lastFrame = Time.realtimeSinceStartup;
		
		if(!waiting){
			
			transform.Translate(speed*deltaTime,0,0);
			deltaDistance += speed * deltaTime;
			
			if(transform.localPosition.x >= 8){
				
				transform.localPosition = new Vector3(-10f, transform.localPosition.y, transform.localPosition.z);
				waiting = true;
				deltaDistance = 0;
				
			}
		}else{
			deltaWait += deltaTime;
			if(deltaWait >= waitDuration){
				waiting = false;
				deltaWait = 0;
			}
		}
		
		
	}
}
