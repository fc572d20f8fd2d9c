/*
 * A floating fine label: startPop writes the current fine and unparents the text. Update then
 * drifts it upward, facing the camera, while it fades. Once faded, it hides and restores its
 * parent.
 */
using UnityEngine;

public class FineText : MonoBehaviour {
	bool popping;
	
	tk2dTextMesh text;
	
	public Transform _transform;
	public Transform _parent;
	
	void Awake() {
		_transform = transform;
		_parent = _transform.parent;
	}
	
	void Update () {
		if(popping) {
			_transform.Translate(new Vector3(0.0f, Time.deltaTime * 0.5f, 0.0f));
			_transform.LookAt(Camera.main.transform.position);
			_transform.Rotate(new Vector3(0.0f, 180.0f, 0.0f));
			
			// Alpha drops by one per second, so a fully opaque label vanishes after about one
			// second.
			text.color = new Color(text.color.r, text.color.g, text.color.b, text.color.a - Time.deltaTime);
			if(text.color.a <= 0.0f) {
				// Colour and position are reset so the next pop starts from a visible, known
				// state.
				text.color = Color.green;
				gameObject.SetActive(false);
				_transform.parent = _parent;
				text.transform.localPosition = new Vector3(0f, .6f);
				popping = false;
			}
		}
	}
	
	public void startPop() {
		if(!popping) {			
			text = gameObject.GetComponent("tk2dTextMesh") as tk2dTextMesh;
			text.text = WorldController.instance.GetFine().ToString() + " (Fine)";
			popping = true;
			
			//Detach the text from its parent
			_parent = _transform.parent;
			_transform.parent = null;
		}
	}
}
