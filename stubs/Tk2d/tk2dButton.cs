// Stand-in for 2D Toolkit's tk2dButton (the plug-in can't be had here): a click on its collider (pressed, then
// released over it) sends messageName to targetObject.
using UnityEngine;

public class tk2dButton : MonoBehaviour {
	public GameObject targetObject;
	public string messageName = "";

	bool pressed;

	void OnMouseDown() {
		pressed = true;
	}

	void OnMouseUp() {
		if (!pressed) return;
		pressed = false;
		// Released elsewhere: no click.
		if (Physics.MousePick(Input.mousePosition) != gameObject) return;
		if (targetObject != null && !string.IsNullOrEmpty(messageName)) targetObject.SendMessage(messageName);
	}
}
