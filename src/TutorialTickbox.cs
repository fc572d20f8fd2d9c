/*
 * Each click flips the skip-tutorials flag, pushes it to the tutorial controller and swaps the
 * sprite.
 */
using UnityEngine;

public class TutorialTickbox : MonoBehaviour 
{
	public bool skipTutes = false;
	public tk2dSprite box;
	
	void OnMouseDown() 
	{
		skipTutes = !skipTutes;
		TutorialController.instance.skipTutes = skipTutes;
		if (skipTutes)
			box.SetSprite("NotTicked");
		else
			box.SetSprite("Ticked");
	}
}
