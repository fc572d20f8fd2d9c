/*
 * Pressing the mouse on this object starts a drag: each frame it slides in x and z to where the
 * cursor ray hits a layermask collider, until the left button is released.
 */
using UnityEngine;

public class Agent : MonoBehaviour {

	private bool isDragging;
	private int layermask = 512;

	void Start () {
	
	}
	
	void Update () {
		if (isDragging) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); 
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 500.0f, layermask)) {
				transform.Translate(hit.point.x - transform.position.x, 0, hit.point.z - transform.position.z);
			}
			
			if (Input.GetMouseButtonUp(0))
			{
				isDragging = false;
			}
		}
	}
	
	private void OnMouseDown()
	{	
		print("piuc");
		isDragging = true;
	}
}
