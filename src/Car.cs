/*
 * Drives a car along waypoints, each the first child of the one before, and destroys it at the
 * last one. Proximity contacts stop it. At a boom gate it may roll to ignore the gate and show a
 * warning until tapped through TouchIt. If skipBoomGates comes first, it runs through, joins the
 * train as a jumper, logs an incident and pays a fine.
 */
using UnityEngine;

public class Car : MonoBehaviour {
	
	public GameObject waypoint;	
	private float speed = 14;
	private RoadController controller;
	private bool waitForCar = false;
	public FocusPulse pulse;
	
	private float velocity;
	private string boom = "Boomgate";
	
	private bool ignoreBoom = false;
	
	private bool running;
	public Transform spriteObject;
	public tk2dSpriteAnimator animation;
	private bool _animPlaying = false;
	public tk2dSprite sprite;
	
	private Train trainBeingDelayed;
	
	/// <summary>
	/// With the boom researched, a chance of 1.0 matches only roll 0, so 1 in 100 cars stopping at
	/// a gate ignore it; the roll happens only after the intro and with no tutorial open.
	/// </summary>
	public const float BOOM_GATES_IGNORE_CHANCE = 1.0f;
	/// <summary>
	/// Compared with Random.Range(0,100), an integer from 0 to 99; rolls below the chance count.
	/// For example, 8.0 matches rolls 0 to 7, 8 of 100.
	/// </summary>
	public const float NO_GATES_IGNORE_CHANCE = 8.0f;
	
	public Pop pop;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!running && waitForCar){
			// While stopped at a proximity and not running, speed drops 20 per second; otherwise
			// it rises 15 per second, both clamped to 0..14, so a full-speed car stops in 0.7 s.
			velocity = Mathf.Clamp(velocity-(20f*Time.deltaTime), 0, speed);
			
			if(velocity == 0){
				if(_animPlaying) {
					animation.Stop();
					_animPlaying = false;
				}
				
				if(ignoreBoom){
					pop.StartWarningPop();
					if(!TutorialController.instance.trafficDone && !TutorialController.instance.isTutorialOpen){
						TutorialController.instance.OpenTraffic(transform.position);
						pulse.StartPulse();
					}
				}
			}
		} else {
			velocity = Mathf.Clamp(velocity+(15f*Time.deltaTime), 0, speed);
		}
		
		if(velocity > 0 && !_animPlaying) {
			animation.Play();
			_animPlaying = true;
		}
			
		transform.LookAt(waypoint.transform);
		
		// Snaps to the waypoint once it is closer than this frame's travel, so the car never
		// overshoots it; a waypoint with no children ends the route.
		if(Vector3.Distance(transform.position, waypoint.transform.position) < (velocity * Time.deltaTime)){
			transform.position = waypoint.transform.position;
			if(waypoint.transform.childCount > 0){
				waypoint = waypoint.transform.GetChild(0).gameObject;
				transform.LookAt(waypoint.transform);
				
				
			} else {
				Destroy(gameObject);
			}
		}
		
		transform.Translate(Vector3.forward * velocity * Time.deltaTime);
  	
	
	}
	
	public void TouchIt(){
		if(ignoreBoom){
			pulse.StopPulse();
			WorldController.instance.PlayPositiveFeedback(transform.position);
			ignoreBoom = false;
			pop.StopWarningPop();
			EndOfDayReportController.instance.addNearMiss();
			if(!TutorialController.instance.trafficDone) {
				pulse.StopPulse();
				TutorialController.instance.ProgressTutorial();
			}
		}
	}
	
	public void OnCollisionExit(Collision col){
		if(col.gameObject.tag == "Proximity"){
			waitForCar = false;
		}
		
		pop.StopWarningPop();
	}
	public void OnCollisionEnter(Collision col){
		
		if(col.gameObject.tag == "Proximity"){
			//If this is a collision with the boomgate, and the car is not running it
			if(col.gameObject.name == boom && !running) {
				waitForCar = true;
				
				if(TutorialController.instance.introDone && !TutorialController.instance.isTutorialOpen){
					if(Random.Range(0,100) < (RoadController.instance.isBoomResearched ? Car.BOOM_GATES_IGNORE_CHANCE : Car.NO_GATES_IGNORE_CHANCE)){
						ignoreBoom = true;
					}
				}
			}
			else if(col.gameObject.name == "Prox" && !running) {
				waitForCar = true;
			}
			else if(trainBeingDelayed != null) {
				trainBeingDelayed.RemoveJumper();
				trainBeingDelayed = null;
				if(!TutorialController.instance.carFailDone){
					TutorialController.instance.CenterOnTarget(transform.position);
					TutorialController.instance.OpenCarFail1();
				}
			}
				
		}
	}
	
	/// <summary>
	/// Starts at the first child of way, not at way itself; rev picks the second boom name and the
	/// SE animation. Random.Range(0,6) yields 0 to 5, so carColours needs six entries.
	/// </summary>
	public void Populate (GameObject way, RoadController con, bool rev){
		waypoint = way.transform.GetChild(0).gameObject;
		controller = con;
		if(rev){
			boom = "Boomgate2";
		}
		if(rev) {
			animation.Play(WorldController.instance.carColours[Random.Range(0,6)]+"SE");
		} else {
			animation.Play(WorldController.instance.carColours[Random.Range(0,6)]+"NW");
		}
		_animPlaying = true;
		running = false;
		
	}
	
	/// <summary>
	/// Acts only on a car stopped at a gate and flagged to ignore it; setting running means later
	/// Proximity contacts no longer stop it.
	/// </summary>
	public void skipBoomGates(Train train) {
		if(waitForCar && ignoreBoom) {
			waitForCar = false;
			ignoreBoom = false;
			running = true;
			train.AddJumper();
			trainBeingDelayed = train;
			EndOfDayReportController.instance.addSafetyIncidient();
			
			//FINE
			float fine = WorldController.instance.takeFine();
			FinanceController.instance.UpdateAccidents(fine);
		}
	} 
}
