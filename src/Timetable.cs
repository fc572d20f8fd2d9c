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
	/// The count starts at zero, so the customer is notified once duration seconds have passed.
	/// </summary>
	public void Activate(GameObject cus){
		customer = cus;
		durCount = 0;
		used = true;
	}

	public void NotifyCustomer(){
		customer.SendMessage ("Notify");
		used = false;
	}

}
