/*
 * A research purchase button whose card can also flip to show a blurb. A mouse press on the idle,
 * active face shows the "Press" sprite, and Update finishes the purchase when the mouse is
 * released: if the wallet covers the price, the tech is researched, the button is greyed out, the
 * money is taken and the shop closes; otherwise only the sprite is restored. A flip shrinks the x
 * scale to zero, swaps the sprite and title, then grows it back to defScale.
 */
using UnityEngine;

/// <summary>
/// Script for managing tech creation
/// </summary>
public class TechButton : MonoBehaviour {

	public tk2dSprite button;

	public string spriteName;

	/// <summary>
	/// The price to research this tech.
	/// </summary>
	public float price;

	public ResearchController.Tech tech;

	bool pressed;

	/// <summary>
	/// 0 is the idle face, 1 is the blurb side, 2 is shrinking and 3 is growing; presses only
	/// register in state 0.
	/// </summary>
	int buttonState;

	bool isFlipped;

	/// <summary>
	/// Captured by Flip; at 8*defScale per second, each half of the flip takes about 1/8 second.
	/// </summary>
	float defScale;

	float scale;

	public tk2dTextMesh priceTag;

	bool active = true;

	/**
	 * Sets appearance and behavior to match current state.
	 */
	void Start() {
		if (ResearchController.instance.isResearched(tech)) {
			active = false;
			button.color = Color.gray;
		}
		priceTag.text = price.ToString();
	}

	/**
	 * Renders this button ineffective.
	 */
	public void Deactivate() {
		print ("deactivate");
		active = false;
		button.color = Color.gray;
	}

	void Update() {
		if (pressed == true) {
			if (Input.GetMouseButtonUp(0)) {
				// With a wallet of 100 and a price of 80 the purchase goes through; with a wallet
				// of 50 only the sprite is reset below.
				if (WorldController.instance.GetWallet() >= price) {
					button.SetSprite(spriteName);
					pressed = false;
					ResearchController.instance.Research(tech);
					Deactivate();
					WorldController.instance.takeMoney(price);
					// The price is passed as a negative amount.
					FinanceController.instance.UpdateStuffBought(-1*price);
					HUDController.instance.CloseSubmenu();
					HUDController.instance.CloseShop();
					WorldController.instance.PlayPositiveFeedback(Vector3.zero);
					
					// Make the tutorial photo
					if( tech == ResearchController.Tech.ETICKET && !TutorialController.instance.eticketDone ) {
						TutorialController.instance.OpenETicket();
					}
				}
				else {
					button.SetSprite(spriteName);
					pressed = false;
				}
			}
		}
		else {
			if (buttonState == 2) {
				transform.localScale = new Vector3(transform.localScale.x - Time.deltaTime * 8f * defScale, transform.localScale.y, transform.localScale.z);

				if (transform.localScale.x <= 0f) {
					buttonState = 3;

					// The sprite swaps at zero width so the change is hidden mid-flip.
					if (isFlipped) {
						button.SetSprite(spriteName);
						transform.FindChild("Title").gameObject.SetActive(true);
					}
					else {
						button.SetSprite(spriteName + "Blurb");
						transform.FindChild("Title").gameObject.SetActive(false);
					}

					isFlipped = !isFlipped;
				}
			}
			else if (buttonState == 3) {
				transform.localScale = new Vector3(transform.localScale.x + Time.deltaTime * 8f * defScale, transform.localScale.y, transform.localScale.z);

				if (transform.localScale.x >= defScale) {
					// Snaps back to defScale so the last frame's overshoot is removed.
					transform.localScale = new Vector3(defScale, transform.localScale.y, transform.localScale.z);
					
					if (isFlipped == true) {
						buttonState = 1;
					}
					else {
						buttonState = 0;
					}
				}
			}
		}
	}

	void Flip() {
		buttonState = 2;
		defScale = transform.localScale.x;
	}

	void OnMouseDown() {
		if (buttonState == 0 && active) {
			pressed = true;
			button.SetSprite(spriteName + "Press");
		}
		else if (buttonState == 1) {
			Flip();
		}
	}
}
