/*
 * Rises speed units per second and loses one unit of alpha per second, so from full alpha it is
 * destroyed after about a second.
 */
using UnityEngine;

public class CostPopObject : MonoBehaviour {

	public tk2dTextMesh text;
	
	public float speed = 1;

	// Update is called once per frame
	void Update () {
		transform.Translate(0f, speed*Time.deltaTime, 0);
		text.color = new Color(text.color.r, text.color.g, text.color.b, text.color.a - Time.deltaTime);
		if(text.color.a <= 0){
			Destroy(gameObject);
		}
	}
}
