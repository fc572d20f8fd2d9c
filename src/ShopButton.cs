/*
 * Handles presses on the shop button and keeps its sprite matched to whether the HUD has a UI
 * open. A press plays the button's sound and shows the back sprite. It also advances the tutorial
 * at steps 3 or 8 and sells any item offered on the plate. A release calls HitShopButton only when
 * the first touch has ended, then picks the sprite.
 */
using UnityEngine;
public class ShopButton : MonoBehaviour {
	private bool pressing = false;
	
	public tk2dSprite button;
	public HUDController controller;
	private bool open = false;
	bool touch = true;
	public void resetButton(){
		if(HUDController.instance.UIIsOpen()){
			button.SetSprite("Backbutton");
			print("Backbutton");
		}else{
			button.SetSprite("ShopButton");
			print("shopbutton");
		}
	}
	public void OnMouseUp(){
			if(Input.GetTouch(0).phase== TouchPhase.Ended){
				pressing = false;				
				HUDController.instance.HitShopButton();
				
				// The sprite is chosen after HitShopButton, so it shows the UI state that call
				// leaves behind.
				if(HUDController.instance.UIIsOpen()){
					button.SetSprite("Backbutton");
					print("Back Sprite");
				}else{
					button.SetSprite("ShopButton");
					print("Shop Sprite");
				}
			}
	}
	public void OnMouseDown(){
		audio.Play();
		pressing = true;
		button.SetSprite("Backbutton");
		
		//Tutorial:
		if(TutorialController.instance.introActive){
			if(TutorialController.instance.tuteState == 3 || TutorialController.instance.tuteState == 8){
				TutorialController.instance.ProgressTutorial();
			}
		}
		
		if(ObjectPlate.instance.itemOffered){
			ObjectPlate.instance.SellPlate();
		}
	}
}
