/*
 * Moves a pedestrian along a chain of waypoints, each waypoint's first child being the next one,
 * and destroys it at the end of the chain. Populate must run first, because Update reads the
 * waypoint it sets. A Proximity collider makes the pedestrian slow to a stop: either its own boom
 * gate, or another pedestrian's Prox. At its gate it may randomly decide to ignore the gate, which
 * shows a warning pop. Tapping (TouchIt) clears that decision. Otherwise skipBoomGates sends it
 * running, adds a jumper to the train and books an incident and fine. The jumper is removed at the
 * next other Proximity collision.
 */
using UnityEngine;

public class Ped : MonoBehaviour {
	private string boom;
	private float speed = 3;
	private float velocity = 1;
	public GameObject prox;
	private GameObject waypoint;
	/// <summary>
	/// Tracks whether the animator is playing, so Play and Stop are each called once per change
	/// rather than every frame.
	/// </summary>
	private bool _animPlaying = false;	
	private bool waitForCar = false;
	public tk2dSpriteAnimator spriteAnimator;
	public tk2dSprite sprite;
	public bool proxUp = true;
	public FocusPulse pulse;
	private bool ignoreBoom= false;
	private bool running = false;
	/// <summary>
	/// Percent chance of ignoring the gate when pedestrian boom research is done;
	/// NO_GATES_IGNORE_CHANCE applies otherwise.
	/// </summary>
	public const float BOOM_GATES_IGNORE_CHANCE = 1f;
	public const float NO_GATES_IGNORE_CHANCE = 8f;
	public Pop pop;
	/// <summary>
	/// Set only while running after skipping the gates, so a later collision can remove the jumper
	/// from this train.
	/// </summary>
	private Train trainBeingDelayed;

	private void Update () {

		if (!running && waitForCar) {
			// Slows at 10 units per second until stopped; from full speed 3 the pedestrian stops
			// after 0.3 s.
			velocity = Mathf.Clamp(velocity - 10 * Time.deltaTime, 0f, speed);
			// A pedestrian that is waiting and has decided to ignore the gate shows the warning
			// once it stands still. On the first such case outside an open tutorial, it also opens
			// the pedestrian tutorial.
			if(velocity == 0 && ignoreBoom) {
				pop.gameObject.SetActive(true);
				pop.StartWarningPop();
				if(!TutorialController.instance.pedDone && !TutorialController.instance.isTutorialOpen) {
					TutorialController.instance.OpenPed(transform.position);
					pulse.StartPulse();
				}
			}
		} else {
			// Running or not waiting, it accelerates at 15 units per second, capped at speed.
			velocity = Mathf.Clamp(velocity + 15 * Time.deltaTime, 0f, speed);
		}
		if (velocity > 0) {
			if(!_animPlaying) {
				spriteAnimator.Play();
				_animPlaying = true;
			}
			// Animation rate follows speed: 10 fps at full speed, 5 at half. The tiny lower bound
			// keeps the rate above zero.
			spriteAnimator.ClipFps = Mathf.Clamp(velocity / speed * 10, 0.00001f, 10);
		} else {
			if(_animPlaying) {
				spriteAnimator.Stop();
				spriteAnimator.SetFrame(8);
				_animPlaying = false;
			}
		}
		// Arrival counts within two frames' worth of travel, then snaps onto the waypoint. A
		// waypoint without children ends the path and destroys the pedestrian.
		if (Vector3.Distance(this.transform.position, this.waypoint.transform.position) < velocity * Time.deltaTime * 2) {
			this.transform.position = waypoint.transform.position;
			if(this.waypoint.transform.childCount>0){
				this.waypoint = this.waypoint.transform.GetChild(0).gameObject;
			}else{
				Destroy(this.gameObject);
			}
		}
		this.transform.Translate((this.waypoint.transform.position - 
		                          this.transform.position).normalized * velocity * Time.deltaTime);
	}

	/// <summary>
	/// A tap only counts while the pedestrian is set to ignore the gate and has not yet run.
	/// Clearing ignoreBoom makes any later skipBoomGates call do nothing.
	/// </summary>
	public void TouchIt() {
		if(ignoreBoom && !running) {
			WorldController.instance.PlayPositiveFeedback(transform.position);
			ignoreBoom = false;
			pop.StopWarningPop();
			if(!TutorialController.instance.pedDone) {
				pulse.StopPulse();
				TutorialController.instance.ProgressTutorial();
			}
		}
	}

	public void skipBoomGates(Train train) {
		// Acts only on a pedestrian that is stopped at its gate and still set to ignore it.
		// Setting running makes Update accelerate it and makes later gate collisions not stop it.
		if(waitForCar && ignoreBoom) {
			waitForCar = false;
			ignoreBoom = false;
			running = true;
			train.AddJumper();
			trainBeingDelayed = train;
			EndOfDayReportController.instance.addSafetyIncidient();
			float fine = WorldController.instance.takeFine();
			FinanceController.instance.UpdateAccidents(fine);
		}
	}

	/// <summary>
	/// Leaving any Proximity collider ends the wait and raises the pedestrian's own prox back up.
	/// The warning pop is hidden on every exit, whatever the tag.
	/// </summary>
	public void OnCollisionExit(Collision col) {
		if (col.gameObject.tag == "Proximity") {
			waitForCar = false;
			if (!proxUp) {
					prox.transform.Translate(0,4,0);
					proxUp = true;
			}
		}

		pop.StopWarningPop();

		
	}
	
	public void OnCollisionEnter (Collision col) {
		if (col.gameObject.tag == "Proximity") {
			// boom holds the gate name chosen in Populate for this walking direction, so only the
			// gate for that direction stops the pedestrian.
			if(col.gameObject.name == boom && !running) { 
				waitForCar = true;
				// The ignore roll happens only after the intro tutorial is done and while no
				// tutorial is open.
				if(TutorialController.instance.introDone && !TutorialController.instance.isTutorialOpen) {
					// Integer Random.Range(0,100) yields 0 to 99, so a chance of 8 passes on 0 to
					// 7, 8 in 100.
					if(Random.Range(0,100) < (RoadController.instance.isPedestrianBoomResearched ? BOOM_GATES_IGNORE_CHANCE : NO_GATES_IGNORE_CHANCE)) {
						ignoreBoom = true;
					}
				}
				// The own prox moves down 4 while waiting and back up on exit. proxUp keeps each
				// move from being applied twice.
				if (proxUp) {
					prox.transform.Translate(0,-4,0);
					proxUp = false;
				}
			} else if(col.gameObject.name == "Prox" && col.gameObject != prox && !running) {
				waitForCar = true;
				if(proxUp) {
					prox.transform.Translate(0,-4,0);
					proxUp = false;
				}
			} else if(col.gameObject!= prox && trainBeingDelayed != null) {
				trainBeingDelayed.RemoveJumper();
				trainBeingDelayed = null;
				if(!TutorialController.instance.pedFailDone) {
					TutorialController.instance.CenterOnTarget(transform.position);
					TutorialController.instance.OpenPedFail1();
				}
			}
		}
	}

	/// <summary>
	/// way's first child becomes the first target. rev selects the gate name, the clip direction
	/// and the side the prox is shifted to along z. A colour outside 0 to 2 starts no clip and
	/// leaves _animPlaying false, so Update calls Play on the first moving frame.
	/// </summary>
	public void Populate(GameObject way, bool rev, tk2dSpriteAnimation an, int colour){
		waypoint = way.transform.GetChild (0).gameObject;
		string direction = string.Empty;
		if(rev) {
			boom = "Boomgate2";
			direction = "Down";
			prox.transform.Translate(0,0,0.6f);
		} else {
			boom = "Boomgate";
			direction = "Up";
			sprite.SortingOrder = 3;
			prox.transform.Translate(0,0, -0.6f);
		}
		spriteAnimator.Library = an;
		switch(colour){
		case 0:
			spriteAnimator.Play("Blue" + direction); _animPlaying = true;
			break;
		case 1:
			spriteAnimator.Play("Red" + direction); _animPlaying = true;
			break;
		case 2:
			spriteAnimator.Play("Green" + direction); _animPlaying = true;
			break;
		default:
			break;
		}
		running = false;
	}

}
