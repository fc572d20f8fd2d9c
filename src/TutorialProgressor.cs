using UnityEngine;

public class TutorialProgressor : MonoBehaviour {
	public int requiredTuteState;
	public bool onUp = false;//if this is true, OnMouseDown will actually be handling onMouseUp events. This way, the click area doesn't have to be limited to the trigger area. hack and hack again.
	/// <summary>
	/// Advances only when onUp is set and the tutorial is at this object's step, so one press never
	/// advances two steps.
	/// </summary>
	void OnMouseUp() {
		if (onUp &&
		    TutorialController.instance.introActive &&
		    TutorialController.instance.tuteState == requiredTuteState) {
			TutorialController.instance.ProgressTutorial();
		}
	}
	/// <summary>
	/// The default path; objects with onUp set ignore presses and wait for the release.
	/// </summary>
	void OnMouseDown() {
		if (!onUp &&
		    TutorialController.instance.introActive && 
		    TutorialController.instance.tuteState == requiredTuteState) {
			TutorialController.instance.ProgressTutorial();
		}
	}
}
