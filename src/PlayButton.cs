/*
 * A start button that shows a pressed sprite on mouse down. Releasing it while pressed deletes all
 * PlayerPrefs, marks no save data, opens the tutorial intro, closes the main menu and unpauses.
 * Any left mouse release also sets cancel in Update, which restores the idle sprite and clears
 * pressed on the following frame.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour {

	bool pressed = false;
	bool cancel = false;
	public tk2dSprite sprite;

	private void OnMouseDown () {
		sprite.SetSprite("StartButton_Press");
		pressed = true;
	}

	private  void Update () {
		if(cancel) {
			pressed = false;
			cancel = false;
			sprite.SetSprite("StartButton");
		}
		// This catches releases made away from the button, which OnMouseUp would not receive.
		if(pressed && Input.GetMouseButtonUp(0)) {
			cancel = true;
		}
	}

	public void OnMouseUp () {
		print (pressed);
		if (pressed){
			PlayerPrefs.DeleteAll();
			PlayerPrefsX.SetBool("isSaveData", false);
			sprite.SetSprite("StartButton");
			TutorialController.instance.CheckSkip();
			TutorialController.instance.OpenIntro1();
			HUDController.instance.CloseMainMenu ();
			PauseButton.instance.UnPause ();
		}
	}
}
