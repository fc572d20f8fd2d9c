/*
 * Restart button: pressing shows the pressed sprite; releasing unpauses, deletes all PlayerPrefs,
 * marks no save data and reloads scene 0.
 */
using UnityEngine;

public class TryAgain : MonoBehaviour {
	
	private bool pressed;
	private tk2dSprite sprite;
	
	void OnMouseUp() {
		
		PauseButton.instance.UnPause ();
		
		PlayerPrefs.DeleteAll();
		PlayerPrefsX.SetBool("isSaveData", false);
		Application.LoadLevel(0);
	}

	void OnMouseDown()
	{
		pressed = true;
		sprite = GetComponent<tk2dSprite>();
		sprite.SetSprite("TryAgainPress");
	}
}
