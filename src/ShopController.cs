/*
 * Moves the shop 5 units along x from the position recorded in Start when it opens, and back when
 * it closes, and keeps isOpen in step.
 */
using UnityEngine;

public class ShopController : MonoBehaviour {
	const int hide = 0;
	const int opening = 1;
	const int swinging = 2;
	const int open = 3;
	const int close = 4;
	public GameObject frame;
	public int frameState = hide;
	public float defaultSpeed;
	public ShopContent[] shopButtons;
	private Vector3 defaultPos;
	public bool isOpen = false;
	// Use this for initialization
	void Start () {
		// openShop and closeShop both work from this position; before Start runs it is the zero
		// vector.
		defaultPos = transform.position;
		frameState = hide;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void openShop(){
		isOpen = true;
		transform.position = new Vector3(defaultPos.x+5f, defaultPos.y, defaultPos.z);
	}
	
	public void closeShop(){
		isOpen = false;
		transform.position = defaultPos;
	}
}
