/*
 * A shop entry that buys its item when the press is released over it. The purchase needs enough
 * money and an empty ObjectPlate; it closes the shop and puts the item on the plate, and otherwise
 * the button resets through Untouch. buttonState drives a card flip: 0 is idle, 2 shrinks the
 * width to zero and swaps the sprite, and 3 grows it back. State 3 then settles on 1 or 0
 * depending on isFlipped.
 */
using UnityEngine;
public class ShopContent : MonoBehaviour {
	public GameObject item;
	ObjectController objController;
	public tk2dSprite button;
	public HUDController hudCon;
	public int cost;
	private bool pressed = false;
	
	public string spriteName;
	int buttonState = 0;
	bool isFlipped = false;
	private float defScale;
	
	private float scale = 0.0F;
	public string objectName;
	public tk2dTextMesh priceTag;
	
	//researching
	public bool researched = true;
	
	// Use this for initialization
	void Start () {
		// An unresearched entry is greyed out, and OnMouseDown ignores presses on it in state 0
		// until Research runs.
		if(!researched){
			button.color = Color.gray;
		}
		priceTag.text = cost.ToString();
	}
	
	// Update is called once per frame
	void Update () {
		if(pressed && Input.GetMouseButtonUp(0)){
			if (WorldController.instance.GetWallet() >= cost){
				// The raycast only sees colliders on layer 10.
				LayerMask mask = 1<<10;
				Ray ray = HUDController.instance.transform.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, 100.0f, mask)){
					// The ray must land on this very entry, so releasing over another entry or
					// empty space cancels the press.
					if(hit.collider.gameObject==gameObject&&!ObjectPlate.instance.itemOffered){
						hudCon.CloseSubmenu();
						hudCon.CloseShop();
						ObjectPlate.instance.SetPlate(objectName, cost, item);
					}else{
						Untouch();
					}
				}else{
					Untouch();
				}
				
			}else{
				Untouch();
			}
		}else if(buttonState == 2){
			// Width shrinks by 8 times defScale per second, so each half of the flip lasts 1/8 s,
			// for example 0.125 s from 1 down to 0.
			transform.localScale = new Vector3(transform.localScale.x-Time.deltaTime*8.0f*defScale, transform.localScale.y, transform.localScale.z);
			if(transform.localScale.x<=0){
				buttonState = 3;
				if(isFlipped){
					button.SetSprite(spriteName);
					transform.FindChild("Title").gameObject.SetActive(true);
				}else{
					button.SetSprite(spriteName+"Blurb");
					transform.FindChild("Title").gameObject.SetActive(false);
				}
				isFlipped = !isFlipped;
			}
		}else if(buttonState == 3){
			transform.localScale = new Vector3(transform.localScale.x + Time.deltaTime*8.0f*defScale, transform.localScale.y, transform.localScale.z);
			if(transform.localScale.x >=defScale){
				// Clamps any overshoot from the last frame's step so the width ends exactly at
				// defScale.
				transform.localScale = new Vector3(defScale, transform.localScale.y, transform.localScale.z);
				if(isFlipped){
					buttonState = 1;
				}else{
					buttonState = 0;
				}
			}
		}
	}
	
	void OnMouseDown(){
		WorldController.instance.HitUI();
		if(buttonState == 0 && researched){
			pressed = true;
			button.SetSprite(spriteName+"Press");
		}else if(buttonState == 1){
			Flip();
		}
	}
	public void Buy(){
		ObjectPlate.instance.SetPlate(objectName, cost, item);
	}
	
	public void Untouch(){
		buttonState = 0;
		button.SetSprite(spriteName);
		pressed = false;
	}
	
	void Flip(){
		buttonState = 2;
		// The width is captured when the flip starts, so state 3 grows back to the same width.
		defScale = transform.localScale.x;
		
	}
	
	public void Research(){
		button.color = Color.white;
		researched = true;
	}
}
