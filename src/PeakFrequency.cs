/*
 * Forwards slider values to the scheduler frequency and the finance frequency bar.
 */
using UnityEngine;

public class PeakFrequency : MonoBehaviour {

	public Scheduler sched;	
	public void SliderValue(float i){
		sched.SetFreq(i);	
		FinanceController.instance.setFreqBar(i);
	}

}
