using UnityEngine;

/// <summary>
/// Holds a customer until a fixed time has passed, then sends it "Notify" once and goes idle.
/// </summary>
public class Timetable : MonoBehaviour {

	private float durCount;

	//for notifying
	private bool used;
	private GameObject customer;

	public int duration;

	// Update is called once per frame
	void Update () {
		//count down to the moment we should inform the customer
		if(used){
			if(durCount < duration){
				durCount += Time.deltaTime;
			}else{
				NotifyCustomer();
			}
		}


	}

	/// <summary>
	/// The count starts at duration, so the first Update past this call notifies at once.
	/// </summary>
	public void Activate(GameObject cus){
		customer = cus;
		durCount = duration;
		used = true;
	}

	public void NotifyCustomer(){
		customer.SendMessage ("Notify");
		used = false;
	}

}
