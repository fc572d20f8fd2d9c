/*
 * A finance options button: a click plays its sound, shows the pressed sprite and asks the HUD
 * controller to open finance. The normal sprite returns when the first touch ends or when
 * ResetButton is called.
 */
using UnityEngine;

public class FinancialButton : MonoBehaviour {
	public tk2dSprite button;
	public HUDController controller;
	
	bool open;
	bool touch = true;
	bool pressing;
	
	void Start () {
	
	}
	
	void Update () {
		if(pressing) {
			if(Input.GetTouch(0).phase == TouchPhase.Ended) {
				pressing = false;
				button.SetSprite("FinanceOptionsButton");
			}
		}
	}
	
	public void ResetButton() {
		button.SetSprite("FinanceOptionsButton");
	}
	
	public void OnMouseDown() {
		audio.Play();
		pressing = true;
		button.SetSprite("FinanceOptionsButtonPressed");
		controller.OpenFinance();
	}
}
