/*
 * Passes a slider's value to the Scheduler through SetFreq.
 */
using UnityEngine;

public class TrainFrequency : MonoBehaviour {

	public Scheduler sched;

	public void SliderValue(float i)
	{
		sched.SetFreq(i);
	}
	
}
