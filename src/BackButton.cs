using UnityEngine;

public class BackButton : MonoBehaviour {

	private bool pressed = false;
	public tk2dSprite button;
	public HUDController controller;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		if(pressed && Input.GetMouseButtonUp(0)) {
			pressed = false;
		}
	}

	public void OnMouseDown(){
		audio.Play();
		// Blocks repeat closes until the mouse button is released. The sound plays on every press.
		if(!pressed){
			pressed = true;
			controller.CloseSubmenu();
			controller.CloseDailyReport();
		}
	}


}
