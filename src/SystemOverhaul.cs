/*
 * A press shows the pressed sprite and opens the given submenu through the HUD. Further presses
 * are ignored until a mouse release restores the sprite.
 */
using UnityEngine;

public class SystemOverhaul : MonoBehaviour {
	private bool pressed = false;
	
	public tk2dSprite button;
	public HUDController controller;
	public GameObject menu;

	void Update () {
		if(pressed && Input.GetMouseButtonUp(0)){
			pressed = false;
			button.SetSprite("SystemButton");
		}
	}
	
	public void OnMouseDown(){
		if(!pressed){
			pressed = true;
			button.SetSprite("SystemButtonPress");
			controller.OpenSubmenu(menu);
		}
	}
}
