/*
 * Converts slider value p to price round(p/20 - 0.5); 50 gives 2.
 */
using UnityEngine;

public class PriceSlider : MonoBehaviour {
	
	public void SliderValue(float p){
		int price = Mathf.RoundToInt((p / 20) - 0.5f);
		WorldController.instance.setPrice(price);
		
		FinanceController.instance.setTicketBar(p);
	}
}
