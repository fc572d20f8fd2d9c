/*
 * Opens the E-ticket tutorial step when clicked, unless it is already done.
 */
using UnityEngine;

public class EticketTutorialTrigger : MonoBehaviour {
	public void OnMouseDown() {
		// open E-ticket
		if(!TutorialController.instance.eticketDone) {
			TutorialController.instance.OpenETicket();
		}
	}
}
