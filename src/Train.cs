/*
 * Drives one train along the track toward a station waypoint and then a despawn waypoint. Populate
 * must run first: it wires the waypoints, platform and road, lowers the boom and announces the
 * train to the platform. Collisions with the waypoints switch the state: the stop waypoint starts
 * slowing, the station waypoint halts the train, charges the train cost and hands it to the
 * platform, and the despawn waypoint raises the boom and destroys the train. Jumpers override
 * every other movement rule.
 */
using UnityEngine;

public class Train : MonoBehaviour {

	public const float WAIT_TIME = 180;
	public const float EMERGENCY_BRAKE_DECELERATION = 10;
	
	private Vector3 direction;

	public tk2dSprite[] spriteList;
	private GameObject waypointStation;
	private GameObject waypointDespawn;
	private GameObject waypointStop;
	private bool inbound = true;
	private bool stop;
	private bool slow;
	private float time;
	private float velocity = 10;
	private bool raised;
	private float dropTimer;
	private float trafficTimer;
	public int speed =4;
	float delay = 10;
	RoadController road;
	private Platform platform;
	private Scheduler scheduler;

	private bool emergencyStop;

	public AudioClip arrive;
	public AudioClip depart;

	public AudioSource audio;

	private int jumpers =0;

	public Pop pop;

	// Update is called once per frame
	void Update () { 

		//look at waypoint
		if(inbound){
			transform.LookAt (waypointStation.transform);
		}else{
			transform.LookAt (waypointDespawn.transform);
		}

		//Normal movement
		if(jumpers > 0){

			//no matter what, stop for jumper
			velocity = Mathf.Clamp(velocity-EMERGENCY_BRAKE_DECELERATION*Time.deltaTime, 0,10);
		}else if(slow){
			//slow
			velocity = Mathf.Clamp(velocity-speed*Time.deltaTime, 1.5f,10);
		}else if (stop){

			//stop
			velocity = 0;
			// The jumper branch is checked first, so this countdown pauses while any jumper is
			// present.
			time-=Time.deltaTime;
			if(time < 0){

				audio.clip = depart;
				audio.Play ();

				inbound = false;
				platform.depart();
				stop = false;
				slow = false;

			}
		}else{
			//speed up
			velocity = Mathf.Clamp(velocity+speed*Time.deltaTime, .5f, 10);
		}
		// Slowing lowers velocity by speed per second down to 1.5, e.g. from 10 at speed 4 that
		// takes 2.125 s; emergency braking brings 10 to 0 in one second.
		transform.Translate(Vector3.forward * velocity * Time.deltaTime);


	}

	public void AddJumper(){
		print ("Jumper incoming");
		// Only the first jumper notifies the platform and starts the frustrated pop.
		if(jumpers == 0)
		{
			platform.notifyJumper();
			pop.StartFrustratedPop();
		}
		jumpers++;
	}

	public void RemoveJumper(){
		if(jumpers > 0)
		{
			jumpers--;
		}
		// The count never drops below zero; a call at zero still sends the no-jumper
		// notifications.
		if(jumpers == 0)
		{
			platform.notifyNoJumper();
			pop.StopFrustratedPop();
		}
	}


	public void OnCollisionEnter(Collision c)
	{
		// Requiring !slow makes the stop waypoint trigger only once.
		if(c.gameObject == waypointStop && !slow && inbound) {


			audio.clip = arrive;
			audio.Play();

			slow = true;
			foreach(Car car in FindObjectsOfType(typeof(Car))) car.skipBoomGates(this);
			foreach(Ped ped in FindObjectsOfType(typeof(Ped))) ped.skipBoomGates(this);
			foreach(PassengerAI passenger in FindObjectsOfType(typeof(PassengerAI))) passenger.startJumping(this);
		}
		else if (c.gameObject == waypointStation && slow && inbound) {

			velocity = 0;
			time = delay;
			stop = true;
			slow = false;
			inbound = false;

			//set direction to avoid collision
			direction = (transform.position - waypointDespawn.transform.position).normalized;	

			// Charge the train cost, show it as a pop and record it as a negative figure in the
			// finances.
			float trainCost = WorldController.instance.GetTrainCost();
			WorldController.instance.takeMoney(trainCost);
			WorldController.instance.costPop.SpawnPop(trainCost);
			FinanceController.instance.UpdateTrainCost(-1f*trainCost);
			
			platform.arrive(this);
		}
		else if (c.gameObject == waypointDespawn) {

			road.RaiseBoom();			
			Destroy(gameObject);
		}
	}

	private void RaiseWaypoints(){

		waypointStation.transform.Translate(0,10,0);
		waypointStop.transform.Translate(0,10,0);
		dropTimer=5;
		raised = true;
	}

	public void Populate(GameObject station, GameObject desp, GameObject s, RoadController r, Platform t)
	{

		waypointStation = station;
		waypointDespawn = desp;
		waypointStop = s;
		platform = t;
		platform.TrainIncoming(this);
		road = r;
		road.LowerBoom();

		//renderQueue each of the sprites in the list
		for(int i =0; i< spriteList.Length; i++){
			// Higher platform ids render later, e.g. id 2 gives queue 3002.
			spriteList[i].renderer.material.renderQueue = 3000 + t.id;
		}

	}

	
}
