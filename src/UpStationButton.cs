/*
 * Shows a pressed sprite on click and restores the normal sprite once the left mouse button is
 * released anywhere.
 */
using UnityEngine;


public class UpStationButton : MonoBehaviour
{
	private bool pressed = false;

	public tk2dSprite button;


	void Start()
	{

	}


	void Update()
	{
		if (pressed && Input.GetMouseButtonUp (0)) 
		{
			pressed = false;

			button.SetSprite("StationButton");

		}
	}


	public void OnMouseDown()
	{

		if (!pressed)
		{
			pressed = true;
			
			
			button.SetSprite("StationButtonPress");

		}



	}

}
