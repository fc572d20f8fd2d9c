/*
 * Button that opens a HUD submenu on click, showing a pressed sprite until the left mouse button
 * is released.
 */
using UnityEngine;


public class UserExperience : MonoBehaviour
{
	private bool pressed = false;

	public tk2dSprite button;

	public HUDController controller;

	public GameObject menu;



	// Update is called once per frame
	void Update () 
	{

		if (pressed && Input.GetMouseButtonUp (0)) 
		{
			pressed = false;
			
			button.SetSprite("UserExButton");
			
		}

	}



	public void OnMouseDown()
	{
		
		// Ignores further clicks until release, so the submenu is opened once per press.
		if (!pressed)
		{
			pressed = true;

			
			button.SetSprite("UserExButtonPress");

			controller.OpenSubmenu(menu);
			
			
		}

	}


}
