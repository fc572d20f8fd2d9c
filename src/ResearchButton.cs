/*
 * A research button that charges its price when a press is released with enough money in the
 * wallet, researches every subject, records the spend and greys itself out. Update also animates a
 * flip: state 2 squashes the width to zero and swaps the sprite and title, then state 3 stretches
 * it back.
 */
using UnityEngine;

public class ResearchButton : MonoBehaviour
{
	public ShopContent[] subject; 
	public tk2dSprite button;
	private bool pressed;
	public string spriteName;
	private int buttonState;

	//0 = normal
	//1 = back is shown
	//2 = button is collapsing
	//3 = button is returning
	private bool isFlipped;
	private float defScale;
	private float scale;
	public float price;
	private bool active = true;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(pressed)
		{
			if(Input.GetMouseButtonUp(0))
			{
				// If funds are short, releasing only restores the normal sprite, so the press can
				// be retried.
				if(WorldController.instance.GetWallet() >= price)
				{
					button.SetSprite(spriteName);
					pressed = false;
					for (int i = 0; i < subject.Length; i++)
					{
						subject[i].Research();
					}
					WorldController.instance.takeMoney(price);
					FinanceController.instance.UpdateStuffBought(-1*price);
					// Clearing active blocks further presses, and nothing here sets it back.
					active = false;
					button.color = Color.grey;
				}
				else
				{
					button.SetSprite(spriteName);
					pressed = false;
				}
			}
		}
		else if(buttonState == 2)
		{
			// Shrinks by eight default widths per second, so a full collapse takes about 0.125 s.
			transform.localScale = new Vector3(transform.localScale.x - Time.deltaTime*8*defScale, transform.localScale.y, transform.localScale.z);
			if(transform.localScale.x <= 0)
			{
				buttonState = 3;
				if(isFlipped)
				{
					button.SetSprite(spriteName);
					transform.FindChild("Title").gameObject.SetActive(true);
				}
				else
				{
					button.SetSprite(spriteName+"Blurb");
					transform.FindChild("Title").gameObject.SetActive(false);
				}

				isFlipped= !isFlipped;
			}
		}
		else if(buttonState == 3)
		{
			transform.localScale = new Vector3(transform.localScale.x + Time.deltaTime*8*defScale, transform.localScale.y, transform.localScale.z);
			if(transform.localScale.x >= defScale)
			{
				transform.localScale = new Vector3(defScale, transform.localScale.y, transform.localScale.z);
				// isFlipped was toggled at the collapse, so true settles in state 1 and false in
				// state 0.
				if(isFlipped)
				{
					buttonState = 1;
				}
				else
				{
					buttonState = 0;
				}
			}
		}
	}

	//Collapses the button to change between display and back
	private void Flip()
	{
	 	buttonState = 2;
		// Stored before collapsing so that state 3 can snap back to exactly this width.
		defScale = transform.localScale.x;
	}

	//Calls upon mouse down on the button.
	private void OnMouseDown()
	{
		if(buttonState == 0 && active)
		{
			pressed = true;
			button.SetSprite(spriteName+"Press");
		}
		else if(buttonState == 1)
		{
			Flip();
		}
	}
}
