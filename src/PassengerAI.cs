/*
 * Simulates one pooled station passenger and its trip through the station. spawn() rolls the
 * passenger's needs (e-ticket, vending, toilet, top-up, disabled, jumper, fare evasion) and resets
 * its state. chooseDestination then picks the next target in a fixed priority: jumping, leaving,
 * boarding or waiting for a train, pending queues, signs, a remembered goal, and finally the base
 * AgentAI choice. Each choice stores a DestinationType, and onStartWaiting and
 * onReachedDestination act on that stored type. Update handles facing animation, the lifetime and
 * use timers, and mouse drags. Train, platform and time notifications flip flags that reroute the
 * passenger or recycle it to the Spawner.
 */
using System;
using UnityEngine;

public class PassengerAI : AgentAI, IQueuer, TimeController.Listener, TrainArrivalListener {
	public const string CONTROLLER_TAG = "GameController";
	public const int JUMPER_LAYER = 17;
	public const int DRAGGABLE_LAYER = 8;
	public const int FLYING_AGENT_LAYER = 28;
	/// <summary>
	/// Unlike the layer indices above it, this is a bit mask (layer 21), so it is passed to
	/// Physics.Raycast rather than assigned to a GameObject's layer.
	/// </summary>
	public const int WALL_LAYER_MASK = 1 << 21;
	public const string DISABLED_DROP_TAG = "WallOverTracks";
	/// <summary>
	/// Update compares the x and z parts of the normalized heading with this value, so a heading
	/// within 45 degrees of an axis selects that axis's facing clip.
	/// </summary>
	public const float COS45 = 0.70710678f; // Mathf.Cos(45*Mathf.PI/180);
	public const float HAPPINESS_POP_DELAY = 1f; // delay on hapPop after use
	public const float PLATFORM_WAIT_DISTANCE = 2f; // wait point to train doors
	public const float PLATFORM_WAIT_YELLOW_LINE_DISTANCE = 3f; // wait point to train doors
	public const float QUEUE_DISTANCE = 4f; // queue point to queue start
	public const float TRAIN_BOARD_DISTANCE = 0f; // train door to board point
	
	public const float ETICKET_PROBABILITY = 0.8f; // probability that a passenger has an e-ticket
	public const float VENDING_PROBABILITY = 0.5f; // probability that a passenger wants to use the vending machines
	public const float TOILET_PROBABILITY = 0.5f; // probability that a passenger wants to use the toilets
	public const float TOP_UP_PROBABILITY = 0.2f; // probability that a passenger wants to top-up their e-ticket
	public const float DISABLED_PROBABILITY = 0.05f; // probability that a passenger is disabled and will need the lift
	public const float BASE_JUMPER_PROBABILITY = 0.05f; // probability that a passenger is a train jumper and will jump
	public const float YELLOW_LINE_JUMPER_PROBABILITY = 0.01f; // probability that a passenger is a train jumper and wants to jump
	
	/// <summary>
	/// Counted down by Time.deltaTime in Update, so this is in seconds. When it reaches zero, every
	/// unfinished intent is abandoned with a penalty.
	/// </summary>
	public const float LIFETIME_DURATION = 200f; // the amount of time that a passenger should last
	/// <summary>
	/// Added once for each intent abandoned. It becomes zero while the intro is unfinished or a
	/// tutorial panel is open.
	/// </summary>
	public const int GIVE_UP_PENALTY = -2; // how much of a penalty task failing is
	/// <summary>
	/// One happiness point is lost for each full period spent queuing. For example, 25 seconds
	/// gives floor(2.5) = 2, a penalty of -2; 9 seconds gives nothing.
	/// </summary>
	public const float QUEUE_PENALTY_TIME = 10f; // how long a passenger can spend in a queue before the penalty is applied
	public const int DISABLED_MISSED_TRAIN_PENALY = -2; // happiness penalty for disabled passengers that miss their train
	public const int SHELTER_HAPPINESS_BONUS = 1; // happiness bonus for using a shelter
	public const int RAINING_NO_SHELTER_PENALTY = -1; // happiness penalty for raining without a shelter

	/// <summary>
	/// Values of the Random.Range(1, 4) roll in spawn, each mapped to a walking-animation prefix.
	/// </summary>
	private const int RED = 1;
	private const int GREEN = 3;
	private const int BLUE = 2;

	[Serializable]
	public enum DestinationType {
		NONE,
		EXPLORE,
		QUEUE,
		INFO_BOOTH,
		PAYMENT,
		EXIT,
		PLATFORM,
		SIGN,
		DOOR_START, // attempt at boarding a train, walking to the train
		DOOR_CHAIR, // attempt at boarding a train, but sitting on a chair for the mean time
		DOOR_SHELTER, // attempt at boarding a train, but sheltering whilst its pouring for the mean time
		DOOR_WAIT, // attempt at boarding a train, but waiting nearby for the mean time
		DOOR, // attempt at boarding a train, train is at the door
		VENDING,
		TOILET,
		TOP_UP,
		JUMP_WAIT, // person has decided to jump, but is waiting for a suitable time to jump
		JUMPING // person has definately decided to jump, and is moving to the track side
	}

	/// <summary>
	/// Tutorial highlight, started when this passenger needs intervention and stopped on rescue or
	/// recycle.
	/// </summary>
	public FocusPulse pulse;
	private tk2dSpriteCollectionData spriteCol;  
	private int colour;	// 1 = red
						// 2 = blue
						// 3 = green
	private float defaultRadius;
	/// <summary>
	/// Switched to FLYING_AGENT_LAYER while dragged, to JUMPER_LAYER while jumping, and back to
	/// AGENT_LAYER on drop and spawn.
	/// </summary>
	public GameObject worldCollider;
	/// <summary>
	/// Replaced on the first spawn by the child named "Sprite", so later code never depends on the
	/// inspector reference.
	/// </summary>
	public GameObject spriteObj;
	private tk2dSpriteAnimator animation;
	private tk2dSprite sprite;
	private tk2dTextMesh pop; // price pop
	private tk2dTextMesh hapPop; // happiness pop

	/// <summary>
	/// Shared controller components fetched in Start. recycle hands the passenger back through
	/// _spawner.
	/// </summary>
	private Spawner _spawner;
	private Scheduler _schedule;
	private new Renderer _renderer;
	private CapsuleCollider _collider;
	/// <summary>
	/// Half-diagonal of the collider bounds, used as the arrival distance for exits, shelters,
	/// doors and explore goals.
	/// </summary>
	private float _boundingRadius;

	// stuff needed about the state of the agent
	
	private float evasionProbability = 0.05f;

	/// <summary>
	/// hapTimer, hapWait and happiness together delay a happiness award: Update counts the timer
	/// down and awards the stored amount when it passes zero.
	/// </summary>
	private float hapTimer; // timer for pop_hap after use
	private bool hapWait;
	private int happiness; // happiness provided at vending machine

	/// <summary>
	/// Counts down only while positive, so once it expires the give-up block runs a single time
	/// until spawn resets it.
	/// </summary>
	public float _lifeTimer;
	/// <summary>
	/// False while the passenger is slow enough to count as standing. This keeps Update from
	/// restarting the clip when the facing changes.
	/// </summary>
	private bool animating = true; // for movement animations
	/// <summary>
	/// Concatenated with a facing name such as "NE" to form the clip name: "PersonA", "PersonB",
	/// "PersonC" or "Wheelchair".
	/// </summary>
	private string person = "PersonA";   // prefix of animating files for walking
	/// <summary>
	/// Starts empty so the first facing found in Update always plays a clip.
	/// </summary>
	private string direction = string.Empty; // direction the passenger is facing.
	
	/// <summary>
	/// Cleared after the first spawn re-fetches spriteObj and sprite, so the lookup happens only
	/// once per pooled object.
	/// </summary>
	private bool firstFrame = true;
	/// <summary>
	/// Also set true for fare evaders and for passengers who give up paying, so chooseDestination
	/// stops seeking payment. evadesFare records which case applies.
	/// </summary>
	public bool _paid;
	private bool isMale = true;
	/// <summary>
	/// Assigned at an info booth, which also registers this passenger as a platform listener. It is
	/// removed again on boarding or respawn.
	/// </summary>
	private Platform _platform;
	private bool _trainArrived;
	/// <summary>
	/// Set on reaching DOOR_START or DOOR. It sends chooseDestination to the chair, shelter or wait
	/// branch while no train is present.
	/// </summary>
	private bool _readyToBoard;
	
	public bool isDisabled;
	public bool _eTicket;
	public bool wantsVending;
	public bool wantsToilet;
	public bool needsTopUp;
	public bool _leaving;

	private bool evadesFare;

	/// <summary>
	/// -1 until an info booth assigns a platform. The info pop shows this value plus one.
	/// </summary>
	public int platformId = -1;
	/// <summary>
	/// Jumper progression: jumper, then waitingToJump (on waiting at JUMP_WAIT), then readyToJump
	/// (on an incoming train), then jumping (on reaching the door while ready), then the JUMPING
	/// destination. Dropping a ready jumper onto a valid spot clears all four flags.
	/// </summary>
	public bool jumper;
	public bool waitingToJump;
	public bool readyToJump;
	public bool jumping;
	/// <summary>
	/// While set, Update skips the timers and base.Update and makes the passenger follow the
	/// cursor. _startDragPosition is where an invalid drop returns it.
	/// </summary>
	private bool dragging;
	private Vector3 _startDragPosition;
	/// <summary>
	/// Raised when a disabled passenger is at the door with a train present. It makes the passenger
	/// draggable until the train departs.
	/// </summary>
	public bool disabledWarning;
	private Pop pricePop;
	private Pop happyPop;
	private Pop warningPop;

	/// <summary>
	/// Remembered target; Sign.INFINITY_VECTOR means none. It survives arrival only at EXPLORE,
	/// SIGN and DOOR_START, which are waypoints toward it.
	/// </summary>
	public Vector3 _goal = Sign.INFINITY_VECTOR;
	public bool _reachedSign;
	/// <summary>
	/// The usable being queued for or used. Before it is dropped it is released with leaveUsable or
	/// stopUsing, so the usable does not keep a stale queuer.
	/// </summary>
	private IUsable _goalUsable;
	/// <summary>
	/// Written by every branch of chooseDestination and read by onStartWaiting and
	/// onReachedDestination to decide what arrival means.
	/// </summary>
	public DestinationType _destinationType;
	/// <summary>
	/// Seconds of use left; -1 means not using anything. Update calls onFinishedUsing when it
	/// reaches zero.
	/// </summary>
	public float _useTimer = -1f;
	/// <summary>
	/// A value above zero overrides the arrival distance in getGoalDistance. Zero or -1 defers to
	/// the base value.
	/// </summary>
	public float _goalDistance = -1f;
	/// <summary>
	/// Time at which queue waiting began; -1 means not timing. It is reset by onStartWaiting,
	/// cancelQueue and the queue penalty.
	/// </summary>
	private float _queueStartTime;

	/*
	 *	Unity function overrides
	 */

	public virtual void Awake() {
		_renderer = renderer;
		_collider = collider as CapsuleCollider;
		defaultRadius = _collider.radius;
		// For example, bounds extents of (0.5, 1, 0.5) give a radius of about 1.22.
		_boundingRadius = _collider.bounds.extents.magnitude;
	}

	public override void Start() {
		Transform trans = transform;

		// get the text ui part that gets set to pop out starting amounts of cash from customers.
		pop = trans.FindChild("Pop").GetComponent<tk2dTextMesh>();
		// The "Pop" and "HapPop" children each supply both a text mesh and a Pop animator. cashPop
		// and hPop drive the pair together.
		hapPop = trans.FindChild("HapPop").GetComponent<tk2dTextMesh>();
		pricePop = trans.FindChild("Pop").GetComponent("Pop") as Pop;
		happyPop = trans.FindChild("HapPop").GetComponent("Pop") as Pop;
		warningPop = trans.FindChild("WarningPop").GetComponent("Pop") as Pop;

		// get the animator for the walking animations
		// sprite obj is the object that need to be flipped depending on the walking direction.
		// typically this is a child of the overall object that also stores the local box collider of passengerAI.
		animation = spriteObj.GetComponent<tk2dSpriteAnimator>();
		sprite = spriteObj.GetComponent<tk2dSprite>();

		// The object tagged GameController must carry both the Spawner and the Scheduler.
		GameObject obj = GameObject.FindGameObjectWithTag(CONTROLLER_TAG);
		_spawner = obj.GetComponent<Spawner>();
		if (_spawner == null) {
			Debug.LogError("Could not get spawner, destroying");
			Destroy(this);
		}
		
		_schedule = obj.GetComponent<Scheduler>();
		if (_schedule == null) {
			Debug.LogError("Could not get train schedule, destroying");
			Destroy(this);
		}

		// Registered so the passenger is recycled when the day ends (BETWEEN_DAYS).
		TimeController.instance.addListener(this);

		base.Start();
	}

	public override void Update() {
		// Heading toward the current target. It is normalized, so at most one of the x and z tests
		// below can pass in each direction. For example, (0.8, 0, 0.6) selects NE. If no component
		// reaches COS45, the previous clip is kept.
		dir = (currentDestination - _trans.position).normalized;
		if(dir.x >= COS45) { // going NE
			if(direction != "NE") {
				direction = "NE";
				animation.Play(person + "NE");
			}
			// A facing change while standing only swaps the clip and stops it again, so an idle
			// passenger turns without walking.
			if(!animating) {
				animation.Stop();
			}
		} else if(dir.x <= -COS45) {
			if(direction != "SW") {
				direction = "SW";
				animation.Play(person + "SW");
			}
			if(!animating) {
				animation.Stop();
			}
		} else if(dir.z >= COS45) {
			if(direction != "NW") {
				direction = "NW";
				animation.Play(person + "NW");
			}
			if(!animating) {
				animation.Stop();
			}
		} else if(dir.z <= -COS45) {
			if(direction != "SE") {
				direction = "SE";
				animation.Play(person + "SE");
			}
			if(!animating) {
				animation.Stop();
			}
		}

		// The animation speed is twice the body speed, clamped to 0..10. For example, a velocity
		// of 3 gives 6 fps.
		float animSpeed = Mathf.Clamp(_body.velocity.magnitude * 2, 0f, 10f);
		// Below 0.1 fps (a speed under 0.05) the clip is stopped once and held on frame 8. It
		// resumes on the next movement.
		if(animSpeed < 0.1f) {
			if(animating) {
				animation.Stop();
				animation.SetFrame(8);
				animating = false;
			}
		} else {
			if(!animating) {
				animation.Play();
				animating = true;
			}
			animation.ClipFps = animSpeed;
		}

		
		if(_lifeTimer > 0) {
			_lifeTimer -= Time.deltaTime;
			// Expired: the passenger stops waiting, releases any usable, and adds GIVE_UP_PENALTY
			// for each abandoned intent. For example, outside the tutorial, an unpaid,
			// non-disabled passenger with no platform who wants vending and a toilet gets 4 × -2 =
			// -8.
			if(_lifeTimer <= 0) {
				// lifetime is up, abort everything
				stopWaiting();
				int toAdd = 0;
				int giveUpPenalty = (TutorialController.instance.introDone && !TutorialController.instance.isTutorialOpen) ? GIVE_UP_PENALTY : 0;

				if(_goalUsable != null) {
					_goalUsable.leaveUsable(this);
					_goalUsable = null;
				}
				
				// Disabled passengers, and anyone without a platform, are sent out.
				// chooseDestination checks _leaving before anything else.
				if(isDisabled || _platform == null) {
					_platform = null;
					_leaving = true;
					toAdd += giveUpPenalty;
				}
				// Marked paid and evading so no payment route is sought again.
				if(!_paid) {
					_paid = true;
					evadesFare = true;
					toAdd += giveUpPenalty;
				}
				if(wantsVending) {
					wantsVending = false;
					toAdd += giveUpPenalty;
				}
				if(wantsToilet) {
					wantsToilet = false;
					toAdd += giveUpPenalty;
				}
				if(needsTopUp) {
					needsTopUp = false;
					toAdd += giveUpPenalty;
				}
				hPop(toAdd);
				warningPop.StartFrustratedPop();
				if(!TutorialController.instance.populationFailDone) {
					TutorialController.instance.OpenPopFail1();
					TutorialController.instance.CenterOnTarget(transform.position);
				}
			}
		}

		// Timers and base movement are frozen while the passenger is held by the mouse.
		if(!dragging) {
			if(hapWait) {
				hapTimer -= Time.deltaTime;
				if(hapTimer < 0) {
					hPop(happiness);
					hapWait = false;
				}
			}
			if(_useTimer >= 0 ) {
				_useTimer -= Time.deltaTime;
				if(_useTimer <= 0) {
					onFinishedUsing();
					_useTimer = -1;
				}
			}
			base.Update();
		} else {
			Ray dragRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			// On release the collider layer is restored before the drop target decides the
			// outcome. In every case the method returns without following the cursor this frame.
			if(Input.GetMouseButtonUp(0)) {
				dragging = false;
				worldCollider.layer = AGENT_LAYER;
				// Dropping a ready jumper cancels the jump and counts a near miss. If the release
				// ray hits terrain, the passenger returns to where the drag began; otherwise it
				// stays where it was dropped.
				if(readyToJump) {
					// drag onto wall
					jumper = false;
					waitingToJump = false;
					readyToJump = false;
					jumping = false;
					_collider.enabled = false;
					warningPop.StopWarningPop();
					cancelDestination();
					EndOfDayReportController.instance.addNearMiss();
					if(!TutorialController.instance.jumperDone) {
						TutorialController.instance.ProgressTutorial();
						pulse.StopPulse();
					}

					if(Physics.Raycast(dragRay, 300, TERRAIN_LAYER_MASK)) {
						_trans.position = _startDragPosition;
					}
				} else if (disabledWarning) {
					// drag onto disabled drop point
					RaycastHit hitInfo;
					// A disabled passenger counts as rescued only when released over a wall
					// collider tagged WallOverTracks. The passenger is then recycled; any other
					// drop returns it to its start.
					if(Physics.Raycast(dragRay, out hitInfo, 300f, WALL_LAYER_MASK) && hitInfo.transform.CompareTag(DISABLED_DROP_TAG)) {
						recycle();
						WorldController.instance.PlayPositiveFeedback(_trans.position);
						if(!TutorialController.instance.disabledDone) {
							pulse.StopPulse();
							TutorialController.instance.ProgressTutorial();
						}
					} else {
						_trans.position = _startDragPosition;
					}
				} else {
					// not valid drop point
					_trans.position = _startDragPosition;
				}

				return;
			}
			RaycastHit hit;
			// Layer 9 is treated as the floor: the passenger follows the hit point in x and z and
			// keeps its own height.
			LayerMask mask = 1 << 9;
			if(Physics.Raycast(dragRay, out hit, 300, mask)) { // we're touching the floor
				transform.position = new Vector3(hit.point.x, transform.position.y, hit.point.z);
			}
		}
	}

	/*
	 *	TouchableAgent functions
	 */

	public void TouchIt() {
		// Only passengers needing intervention can be picked up. Render queue 4000 draws the held
		// sprite above the trigger-set values of 3000 and 3003.
		if(readyToJump || disabledWarning) {
			sprite.renderer.material.renderQueue = 4000;
			dragging = true;
			_startDragPosition = _trans.position;
			worldCollider.layer = FLYING_AGENT_LAYER;
			// Turns off world dragging while a passenger is held.
			WorldController.instance.worldDrag = false;

			if(readyToJump) {
				WorldController.instance.PlayPositiveFeedback(transform.position);
			}
		}
	}

	public void OnTriggerEnter (Collider other) {
		// Trigger volumes set the draw order. This is ignored while dragging so the raised queue
		// from TouchIt is kept.
		if(!dragging) {
			if(other.tag == "Queue3000") {
				sprite.renderer.material.renderQueue = 3000;
			} else if(other.tag == "Queue3003") {
				sprite.renderer.material.renderQueue = 3003;
			}
		}
	}

	/// <summary>
	/// True exactly when TouchIt would start a drag.
	/// </summary>
	public bool isHighClickPriority() {
		return readyToJump || disabledWarning;
	}

	/*
	 *	JumpingListener functions
	 */

	public void notifyNoJumper() {
		warningPop.StopFrustratedPop();
	}

	public void notifyJumper() {
		if(!jumping) {
			warningPop.StartFrustratedPop();
		}
	}

	/*
	 *	TrainArrivalListener functions
	 */

	public void notifyIncoming(Train train) {
		// Only a jumper already waiting at a door turns ready on an incoming train. Enabling the
		// collider, which spawn turns off, makes it touchable.
		if(_destinationType == DestinationType.JUMP_WAIT && waitingToJump) {
			warningPop.StartWarningPop();
			readyToJump = true;
			_collider.enabled = true;
			if(!TutorialController.instance.jumperDone) {
				TutorialController.instance.CenterOnTarget(transform.position);
				pulse.StartPulse();
				TutorialController.instance.OpenJumper();
			}
		}
	}

	public void notifyOfArrival(Train train) {
		// Only passengers that know their platform react. A disabled passenger already at the door
		// raises the rescue warning. One waiting on a chair, under shelter or nearby frees any
		// chair and stops waiting, so the door branch of chooseDestination applies with
		// _trainArrived now set.
		if(_platform != null) {
			_trainArrived = true;
			if(isDisabled && _readyToBoard) {
				disabledWarning = true;
				warningPop.StartWarningPop();
				_collider.enabled = true;
				if(!TutorialController.instance.disabledDone) {
					TutorialController.instance.CenterOnTarget(transform.position);
					pulse.StartPulse();
					TutorialController.instance.OpenDisabledTutorial();
				}
			} else if(_destinationType == DestinationType.DOOR_WAIT || _destinationType == DestinationType.DOOR_CHAIR || _destinationType == DestinationType.DOOR_SHELTER) {
				if(_goalUsable != null) {
					_goalUsable.stopUsing(this);
					_goalUsable = null;
				}
				stopWaiting();
			}
		}
	}

	public void notifyOfDeparture(Train train) {
		_trainArrived = false;
		// A disabled passenger still awaiting rescue when the train leaves loses the warning,
		// becomes untouchable again and takes the missed-train penalty.
		if(isDisabled && disabledWarning) {
			disabledWarning = false;
			warningPop.StopWarningPop();
			_collider.enabled = false;
			hPop(DISABLED_MISSED_TRAIN_PENALY);
			if(!TutorialController.instance.disabledFailDone) {
				TutorialController.instance.OpenDisFail1();
				TutorialController.instance.CenterOnTarget(transform.position);
			}
		}
	}

	/*
	 *	AgentAI override functions
	 */

	public override void spawn() {
		// Pooled objects are reused, so the previous platform subscription is dropped first.
		if(_platform != null) {
			_platform.removeListener(this);
			_platform = null;
		}

		gameObject.layer = DRAGGABLE_LAYER;
		worldCollider.layer = AGENT_LAYER;
		_collider.enabled = false;

		_lifeTimer = LIFETIME_DURATION;
		// Each need is rolled only if the matching facility exists. Top-up additionally requires
		// an e-ticket.
		_eTicket = PointOfInterestManager.instance.isETicketAvailable() && UnityEngine.Random.value < ETICKET_PROBABILITY;
		wantsVending = PointOfInterestManager.instance.poiExists(PointOfInterestType.VENDING) && UnityEngine.Random.value < VENDING_PROBABILITY;
		wantsToilet = PointOfInterestManager.instance.poiExists(PointOfInterestType.TOILET) && UnityEngine.Random.value < TOILET_PROBABILITY;
		needsTopUp = _eTicket && PointOfInterestManager.instance.poiExists(PointOfInterestType.TOP_UP) && UnityEngine.Random.value < TOP_UP_PROBABILITY;
		evadesFare = UnityEngine.Random.value < evasionProbability;
		jumper = UnityEngine.Random.value < (ResearchController.instance.isYellowLineResearched ? YELLOW_LINE_JUMPER_PROBABILITY : BASE_JUMPER_PROBABILITY);
		isDisabled = false;
		// Disability is rolled only for passengers who are neither jumpers nor evaders. With the
		// base rates this gives about 0.05 × 0.95 × 0.95 ≈ 0.045.
		if(!jumper && !evadesFare) {
			isDisabled = UnityEngine.Random.value < DISABLED_PROBABILITY;
			if(isDisabled) {
				if (firstFrame) {
					// reference the sprite and the object in a way not dependant on the 'prefab' property
					spriteObj = gameObject.transform.FindChild("Sprite").gameObject;
					sprite = spriteObj.GetComponent<tk2dSprite>();
					firstFrame = false;
				}
				// A wheelchair uses three times the default collider radius and the "Wheelchair"
				// clips.
				_collider.radius = defaultRadius * 3;
				tk2dSpriteCollectionData wheelchair = WorldController.instance.GetWheelchair();
				sprite.SetSprite(wheelchair, 1);
				person = "Wheelchair";  // This variable is string that represents the prefix of the walking animation files.
			}
		}
		if(!isDisabled) {
			// Reset here because a pooled object may have been disabled on its previous life.
			_collider.radius = defaultRadius;
			if (firstFrame) {
				// reference the sprite and the object in a way not dependant on the 'prefab' property
				spriteObj = gameObject.transform.FindChild("Sprite").gameObject;
				sprite = spriteObj.GetComponent<tk2dSprite>();
				firstFrame = false;
			}
			// The integer overload excludes the upper bound, so the roll is 1, 2 or 3 and always
			// matches one prefix. A disabled passenger keeps the previous colour value.
			colour = UnityEngine.Random.Range(1, 4);
			if(colour == RED) {
				person = "PersonA";
			} else if(colour == BLUE) {
				person = "PersonB";
			} else if(colour == GREEN) {
				person = "PersonC";
			}
		}

		_readyToBoard = false;
		waitingToJump = false;
		readyToJump = false;
		jumping = false;
		// Evaders start as paid so they never queue for payment.
		if(evadesFare) {
			_paid = true;
		} else {
			_paid = false;
		}
		_leaving = false;
		_goalDistance = -1;
		_trainArrived = false;
		_queueStartTime = -1;
		disabledWarning = false;
		if(_renderer != null) {
			_renderer.enabled = true;
		}
		if(warningPop != null) {
			warningPop.StopAllPops();
		}
		
		base.spawn();
	}

	/*
	 *	IQueuer functions
	 */

	public void notifyUsableIsAvailable(IUsable usable) {
		// Called when the queue reaches this passenger. Ending the QUEUE wait allows the next
		// choice to walk to the usable and use it.
		_goalUsable = usable;
		stopWaiting();
	}

	public void cancelQueue(IUsable usable) {
		// Ignored for any usable other than the current one.
		if(usable == _goalUsable) {
			_goalUsable = null;
			_queueStartTime = -1;
			cancelDestination();
		}
	}

	public IUsable getCurrentUsable() {
		// While still waiting in a queue, the passenger reports no usable in use.
		if(_destinationType == DestinationType.QUEUE && isWaiting) {
			return null;
		}
		return _goalUsable;
	}

	void IQueuer.stopWaiting() {
		stopWaiting();
	}

	/*
	 *	TimeController.Listener functions
	 */

	public void notifyTimeStateChange( TimeController.State timeState ) {
		// Every passenger is returned to the pool between days.
		if(timeState == TimeController.State.BETWEEN_DAYS) {
			recycle();
		}
	}

	public void startJumping(Train t) {
		// Stops the wait only for a ready jumper whose platform currently holds this same train.
		// Reaching the door while readyToJump then commits the jump.
		if(_destinationType == DestinationType.JUMP_WAIT && readyToJump && t != null && _platform.getCurrentTrainOrNull() == t) {
			stopWaiting();
		}
	}

	public void NotifyCashGiven(float amount) {
		cashPop(amount, false);
	}

	/*
	 *	Protected functions
	 */

	/* (non-Javadoc)
	 * @see AgentAI#getGoalDistance()
	 */
	public override float getGoalDistance () {
		// Any positive override set by chooseDestination wins. Zero and -1 fall through to the
		// base distance.
		if(_goalDistance > 0) {
			return _goalDistance;
		} else {
			return base.getGoalDistance();
		}
	}

	protected override void onStartWaiting() {
		// Cleared first so only the QUEUE case restarts queue timing.
		_queueStartTime = -1;
		switch(_destinationType) {
			case DestinationType.INFO_BOOTH:
			case DestinationType.PAYMENT:
			case DestinationType.VENDING:
			case DestinationType.TOP_UP:
			case DestinationType.TOILET:
				if(_goalUsable != null) {
					if(_destinationType == DestinationType.TOILET) {
						// Toilet users are hidden until onFinishedUsing shows them again.
						spriteObj.renderer.enabled = false;
					}
					// startUsing returns the use duration. A result of zero or less finishes
					// immediately instead of arming the timer.
					_useTimer = _goalUsable.startUsing(this);
					if(_useTimer <= 0) {
						onFinishedUsing();
						_useTimer = -1;
					}
				} else {
					stopWaiting();
				}
				break;
			case DestinationType.JUMP_WAIT:
				waitingToJump = true;
				break;
			case DestinationType.QUEUE:
				_queueStartTime = Time.time;
				break;
			case DestinationType.DOOR_SHELTER:
				if(!TimeController.instance.isRaining) {
					hPop(SHELTER_HAPPINESS_BONUS);
				}
				break;
			// These targets are walked past or explored, not waited at.
			case DestinationType.NONE:
			case DestinationType.EXPLORE:
			case DestinationType.SIGN:
			case DestinationType.DOOR_START:
				stopWaiting();
				break;
			case DestinationType.DOOR_CHAIR:
				// Chair happiness is awarded on sitting. The startUsing result is not timed, so
				// the chair stays held until notifyOfArrival or a lifetime expiry releases it.
				hPop(WorldController.instance.getChairHappiness());
				if(_goalUsable != null) {
					_goalUsable.startUsing(this);
				} else {
					stopWaiting();
				}
				break;
			case DestinationType.DOOR_WAIT:
				if(TimeController.instance.isRaining) {
					hPop(RAINING_NO_SHELTER_PENALTY);
				}
				break;
			default:
				break;
		}
	}

	protected override void onGiveUpOnDestination () {
		// Releases the queue or usable so giving up does not leave a stale entry.
		if(_goalUsable != null) {
			_goalUsable.leaveUsable(this);
			_goalUsable = null;
		}
	}

	/*
	 *	Private functions
	 */

	private void onFinishedUsing() {
		if(_goalUsable != null) {
			_goalUsable.stopUsing(this);
			_goalUsable = null;
		}
		stopWaiting();

		// Vending happiness is delayed by HAPPINESS_POP_DELAY through hapWait in Update. Toilet
		// happiness is given at once, and the sprite becomes visible again.
		switch(_destinationType) {
			case DestinationType.VENDING:
				hapWait = true;
				hapTimer = HAPPINESS_POP_DELAY;
				happiness = WorldController.instance.getVendingHappiness();
				break;
			case DestinationType.TOILET:
				spriteObj.renderer.enabled = true;
				hPop(WorldController.instance.getToiletHappiness());
				break;
			default:
				break;
		}
	}

	protected override void onReachedDestination() {
		// For waypoint types the remembered _goal is kept, so later choices can still head for it.
		if(_destinationType != DestinationType.EXPLORE &&
			_destinationType != DestinationType.SIGN &&
			_destinationType != DestinationType.DOOR_START) {
			_goal = Sign.INFINITY_VECTOR;
		}
		_reachedSign = false;
		Train t = null;
		switch(_destinationType) {
			case DestinationType.INFO_BOOTH:
				// The schedule assigns the platform. _trainArrived is seeded from it because the
				// arrival notice may have already passed.
				_platform = _schedule.getPlatform();
				_platform.addListener(this);
				_trainArrived = _platform.isTrainOnPlatform;
				platformId = _platform.id;
				pop.gameObject.SetActive(true);
				pricePop.StartInfoPop(platformId+1, pop);
				break;
			case DestinationType.PAYMENT:
				// The payment happiness award is delayed by HAPPINESS_POP_DELAY through hapWait in
				// Update.
				_paid = true;
				pop.gameObject.SetActive(true);
				hapTimer = HAPPINESS_POP_DELAY;
				happiness = WorldController.instance.GetHappiness();
				hapPop.text = happiness.ToString();
				hapWait = true;
				break;
			case DestinationType.EXIT:
				recycle();
				break;
			case DestinationType.DOOR:
				_readyToBoard = true;
				// Boards only if a train is present. Otherwise _readyToBoard sends the next choice
				// to the waiting branch.
				if(_trainArrived) {
					WorldController.instance.PlayPositiveFeedback(transform.position);
					_platform.removeListener(this);
					if(evadesFare) {
						cashPop(WorldController.instance.GetPrice(), true);
					}
					recycle();
				}
				break;
			case DestinationType.SIGN:
				_reachedSign = true;
				break;
			case DestinationType.VENDING:
				wantsVending = false;
				break;
			case DestinationType.TOILET:
				wantsToilet = false;
				break;
			case DestinationType.TOP_UP:
				needsTopUp = false;
				break;
			case DestinationType.QUEUE:
				if(_queueStartTime >= 0) {
					// For example, 25 seconds in the queue gives -floor(25 / 10) = -2. Waits under
					// 10 seconds cost nothing and keep the timer running.
					int toAdd = -1 * Mathf.FloorToInt((Time.time-_queueStartTime) / QUEUE_PENALTY_TIME);
					if(toAdd < 0) {
						hPop(toAdd);
						_queueStartTime = -1;
						if(!TutorialController.instance.queuesFailDone) {
							TutorialController.instance.CenterOnTarget(transform.position);
							TutorialController.instance.OpenQueueFail1();
						}
					}
				}
				break;
			case DestinationType.JUMP_WAIT:
				// Reaching the door while ready commits the jump: the collider is disabled, both
				// objects move to JUMPER_LAYER and the train is told of a jumper. If not ready,
				// the passenger keeps waiting.
				if(readyToJump) {
					readyToJump = false;
					jumping = true;
					warningPop.StopWarningPop();	
					_collider.enabled = false;
					gameObject.layer = JUMPER_LAYER;
					worldCollider.layer = JUMPER_LAYER;
					EndOfDayReportController.instance.addSafetyIncidient();
					t = _platform.getCurrentTrainOrNull();
					if(t != null) {
						t.AddJumper();
					} else {
						Debug.Log("No train from platform, this is the problem");
					}
				}
				break;
			case DestinationType.JUMPING:
				Debug.Log("Goodbye cruel world");
				// The fine is taken, reported as an accident cost and shown; the train's jumper
				// count is then reduced.
				float toPay = WorldController.instance.takeFine();
				FinanceController.instance.UpdateAccidents(toPay);
				cashPop(toPay);
				t = _platform.getCurrentTrainOrNull();
				if(t != null) {
					t.RemoveJumper();
				}
				recycle();
				break;
			case DestinationType.DOOR_START:
				_readyToBoard = true;
				// A disabled passenger arriving while a train is already in raises the same rescue
				// warning as notifyOfArrival.
				if(isDisabled && _trainArrived) {
					disabledWarning = true;
					warningPop.StartWarningPop();
					_collider.enabled = true;
					if(!TutorialController.instance.disabledDone) {
						TutorialController.instance.CenterOnTarget(transform.position);
						pulse.StartPulse();
						TutorialController.instance.OpenDisabledTutorial();
					}
				}
				break;
			default:
				break;
		}
	}

	private void cashPop( float cash, bool fine = false ) {
		pop.gameObject.SetActive(true);
		// Negative amounts use the red font; zero and positive amounts use the green font.
		if(cash < 0) {
			pop.font = WorldController.instance.GetRedFont();
			pop.color = Color.white;
		} else {
			pop.font = WorldController.instance.GetGreenFont();
			pop.color = Color.white;
		}
		pop.text = cash.ToString();
		pricePop.StartPop(pop,fine);
	}

	private void hPop( int hap ) {
		// Zero changes nothing, so no pop or sound is produced.
		if(hap == 0) {
			return;
		}
		hapPop.gameObject.SetActive(true);
		HappinessController.instance.UpdateHappiness(hap);
		hapPop.text = hap.ToString();

		var pop_type = "";

		if(hap < 0) {
			if(isMale) {
				// Each award has a 20% chance of playing a voiced reaction clip.
				if(UnityEngine.Random.value < 0.2) {
					audio.clip = WorldController.instance.GetMaleMad();
					audio.Play();
				}
			} else {
				if(hap == 0) {
					if(UnityEngine.Random.value < 0.2) {
						audio.clip = WorldController.instance.GetMaleNeutral();
						audio.Play();
					}
				} else {
					if(UnityEngine.Random.value < 0.2) {
						audio.clip = WorldController.instance.GetFemaleMad();
						audio.Play();
					}
				}
			}

			hapPop.font = WorldController.instance.GetRedFont();
			hapPop.color = Color.white;

			pop_type = "Mad";
		} else {
			if(isMale) {
				if(UnityEngine.Random.value < 0.2) {
					audio.clip = WorldController.instance.GetMaleHappy();
					audio.Play();
				}
			} else {
				if(UnityEngine.Random.value < 0.2) {
					audio.clip = WorldController.instance.GetFemaleHappy();
					audio.Play();
				}
			}

			hapPop.font = WorldController.instance.GetGreenFont();
			hapPop.color = Color.white;

			pop_type = "Happy";
		}
		happyPop.StartHappyPop(hapPop, pop_type);
	}

	private DestinationType poiTypeToDestinationType(PointOfInterestType type) {
		// Both payment kinds map to PAYMENT. Unlisted types give NONE.
		switch(type) {
			case PointOfInterestType.PAYMENT:
			case PointOfInterestType.EPAYMENT:
				return DestinationType.PAYMENT;
			case PointOfInterestType.TIMETABLE:
				return DestinationType.INFO_BOOTH;
			case PointOfInterestType.EXIT:
				return DestinationType.EXIT;
			case PointOfInterestType.TOILET:
				return DestinationType.TOILET;
			case PointOfInterestType.TOP_UP:
				return DestinationType.TOP_UP;
			case PointOfInterestType.VENDING:
				return DestinationType.VENDING;
			default:
				return DestinationType.NONE;
		}
	}

	private void recycle() {
		// Releases the usable and resets the destination before the Spawner takes the object back.
		pulse.StopPulse();
		if(_goalUsable != null) {
			_goalUsable.leaveUsable(this);
			_goalUsable = null;
		}
		_destinationType = DestinationType.NONE;
		dragging = false;
		_spawner.recycle(this);
	}

	/// <summary>
	/// Heading computed in Update and used to choose the facing clip.
	/// </summary>
	private Vector3 dir;
	protected override Vector3 chooseDestination() {
		Vector3 pos = transform.position;
		float currentDistance = float.PositiveInfinity;

		// Jumping overrides everything: the passenger heads straight along z to the platform's
		// incident line, keeping its x and height.
		if(jumping && _platform != null) {
			_goalDistance = -1;
			_destinationType = DestinationType.JUMPING;
			return new Vector3(pos.x, pos.y, _platform.incidentLocationZ);
		}

		// Leaving passengers walk to the nearest exit in line of sight, with terrain blocking the
		// Linecast, compared by squared distance. Failing that, they follow the visible sign with
		// the shortest distance to an exit.
		if(_leaving) {
			// walk out nearest exit
			currentDistance = float.PositiveInfinity;
			Vector3 exitLocation = Vector3.zero;
			foreach(PointOfInterestManager.Exit each in PointOfInterestManager.instance.getExits()) {
				if(!Physics.Linecast(pos, each.getPosition(), TERRAIN_LAYER_MASK)) {
					float distance = (pos - each.getPosition()).sqrMagnitude;
					if(distance < currentDistance) {
						currentDistance = distance;
						exitLocation = each.getPosition();
					}
				}
			}

			if(!float.IsPositiveInfinity(currentDistance)) {
				_goalDistance = -1;
				_destinationType = DestinationType.EXIT;
				return exitLocation;
			}

			currentDistance = float.PositiveInfinity;
			foreach(Sign eachSign in PointOfInterestManager.instance.getSigns()) {
				if(!Physics.Linecast(pos, eachSign.position, TERRAIN_LAYER_MASK)) {
					float distance = eachSign.getDistance(PointOfInterestType.EXIT);
					if(distance < currentDistance) {
						currentDistance = distance;
						exitLocation = eachSign.position;
					}
				}
			}

			if(!float.IsPositiveInfinity(currentDistance)) {
				noNeedToSlowDown();
				_goalDistance = _boundingRadius;
				_destinationType = DestinationType.SIGN;
				return exitLocation;
			}
		} else {
			// Platform behaviour starts only when the passenger is paid and has no other needs
			// outstanding.
			if(_platform != null && _paid && !wantsVending && !wantsToilet && !needsTopUp) {
				// A jumper waits near the closest visible door. onStartWaiting then sets
				// waitingToJump.
				if(jumper) {
					// wait near a door
					currentDistance = float.PositiveInfinity;
					Vector3 doorLocation = Vector3.zero;
					foreach(Vector3 each in _platform.getDoorLocations()) {
						if(!Physics.Linecast(pos, each, TERRAIN_LAYER_MASK)) {
							float distance = (pos - each).sqrMagnitude;
							if(distance < currentDistance) {
								currentDistance = distance;
								doorLocation = each;
							}
						}
					}

					if(!float.IsPositiveInfinity(currentDistance)) {
						_destinationType = DestinationType.JUMP_WAIT;
						_goalDistance = PLATFORM_WAIT_DISTANCE;
						waitOnDestination();
						return doorLocation;
					}
				} else if(!_trainArrived && _readyToBoard) {
					// train isnt here, need to wait
					currentDistance = float.PositiveInfinity;
					if(!isDisabled && !TimeController.instance.isRaining) {
						// try to find a chair
						Chair goalChair = null;
						foreach(Chair eachChair in PointOfInterestManager.instance.getChairs()) {
							if(!eachChair.isInUse() && !Physics.Linecast(pos, eachChair.sitPosition, TERRAIN_LAYER_MASK)) {
								float distance = (pos - eachChair.sitPosition).sqrMagnitude;
								if(distance < currentDistance) {
									goalChair = eachChair;
									currentDistance = distance;
								}
							}
						}

						if(goalChair != null) {
							_goalUsable = goalChair;
							_goalDistance = goalChair.getRange();
							_destinationType = DestinationType.DOOR_CHAIR;
							waitOnDestination();
							return goalChair.sitPosition;
						}
					}

					// couldnt find a chair, look for somewhere else to shelter from the weather
					currentDistance = float.PositiveInfinity;
					Shelter goalShelter = null;
					foreach(Shelter eachShelter in PointOfInterestManager.instance.getShelters()) {
						if(!Physics.Linecast(pos, eachShelter.position, TERRAIN_LAYER_MASK)) {
							float distance = (pos - eachShelter.position).sqrMagnitude;
							if(distance < currentDistance) {
								goalShelter = eachShelter;
								currentDistance = distance;
							}
						}
					}

					if(goalShelter != null) {
						_goalDistance = _boundingRadius;
						_destinationType = DestinationType.DOOR_SHELTER;
						waitOnDestination();
						return goalShelter.position;
					}

					// couldnt find that either, just wander near the train until it arrives and waste away the day
					if(_goal != Sign.INFINITY_VECTOR) {
						_goalDistance = ResearchController.instance.isYellowLineResearched ? PLATFORM_WAIT_YELLOW_LINE_DISTANCE : PLATFORM_WAIT_DISTANCE;
						_destinationType = DestinationType.DOOR_WAIT;
						waitOnDestination();
						return _goal;
					}
				} else {
					// goto the platform door
					currentDistance = float.PositiveInfinity;
					Vector3 doorLocation = Vector3.zero;
					foreach(Vector3 each in _platform.getDoorLocations()) {
						if(!Physics.Linecast(pos, each, TERRAIN_LAYER_MASK)) {
							float distance = (pos - each).sqrMagnitude;
							if(distance < currentDistance) {
								currentDistance = distance;
								doorLocation = each;
							}
						}
					}

					// Disabled passengers never board directly; they stop at the wait point and
					// need a drag. The wait point is door plus the platform offset and is
					// remembered in _goal for the DOOR_WAIT fallback.
					if(currentDistance < float.PositiveInfinity) {
						if(_trainArrived && !isDisabled) {
							_goalDistance = _boundingRadius;
							_destinationType = DestinationType.DOOR;
							return doorLocation;
						} else {
							_goalDistance = ResearchController.instance.isYellowLineResearched ? PLATFORM_WAIT_YELLOW_LINE_DISTANCE : PLATFORM_WAIT_DISTANCE;
							_destinationType = DestinationType.DOOR_START;
							_goal = doorLocation + _platform.getWaitOffset();
							return doorLocation + _platform.getWaitOffset();
						}
					}
				}
			} else {
				// maybe still waiting at something
				if(_goalUsable != null) {
					// An existing queue or usable is resumed while it is still in line of sight.
					// Otherwise the passenger leaves it so a new one can be chosen.
					if(!Physics.Linecast(pos, _goalUsable.getPosition(), TERRAIN_LAYER_MASK)) {
						_goalDistance = _goalUsable.getRange();
						_destinationType = poiTypeToDestinationType(_goalUsable.getType());
						waitOnDestination();
						return _goalUsable.getPosition();
					} else {
						_goalUsable.leaveUsable(this);
						_goalUsable = null;
					}
				}

				// find a new queue/thing to use
				currentDistance = float.PositiveInfinity;
				IUsable bestUsable = null;
				// All outstanding needs compete for one target, scored as estimated queue time
				// plus distance / 5; the lowest score wins. For example, a queue of 6 at distance
				// 20 scores 6 + 4 = 10.
				if(!_paid) {
					// go and pay
					foreach(PaymentPlace pp in PointOfInterestManager.instance.getPaymentPlaces()) {
						// Only devices matching the passenger's ticket type are considered.
						if(pp.isETicketDevice() == _eTicket) {
							Vector3 pos2 = pp.getPosition();
							if(!Physics.Linecast(pos, pos2, TERRAIN_LAYER_MASK)) {
								float distance = (pos2-pos).magnitude;
								float queueTime = pp.estimateQueueTime() + distance/5f;
								if(bestUsable == null || queueTime < currentDistance) {
									currentDistance = queueTime;
									bestUsable = pp;
								}
							}
						}
					}
				}
				if(_platform == null) {
					// go and look for a train
					foreach(InfoBooth ib in PointOfInterestManager.instance.getInfoBooths()) {
						Vector3 pos2 = ib.getPosition();
						if(!Physics.Linecast(pos, pos2, TERRAIN_LAYER_MASK)) {
							float distance = (pos2-pos).magnitude;
							float queueTime = ib.estimateQueueTime() + distance/5f;
							if(bestUsable == null || queueTime < currentDistance) {
								currentDistance = queueTime;
								bestUsable = ib;
							}
						}
					}
				}
				if(wantsVending) {
					// go and find something to eat
					foreach(VendingMachine vm in PointOfInterestManager.instance.getVendingMachines()) {
						Vector3 pos2 = vm.getPosition();
						if(!Physics.Linecast(pos, pos2, TERRAIN_LAYER_MASK)) {
							float distance = (pos2-pos).magnitude;
							float queueTime = vm.estimateQueueTime() + distance/5f;
							if(bestUsable == null || queueTime < currentDistance) {
								currentDistance = queueTime;
								bestUsable = vm;
							}
						}
					}
				}
				if(wantsToilet) {
					// go and find a toilet
					foreach(Toilet toilet in PointOfInterestManager.instance.getToilets()) {
						Vector3 pos2 = toilet.getPosition();
						if(!Physics.Linecast(pos, pos2, TERRAIN_LAYER_MASK)) {
							float distance = (pos2-pos).magnitude;
							float queueTime = toilet.estimateQueueTime() + distance/5f;
							if(bestUsable == null || queueTime < currentDistance) {
								currentDistance = queueTime;
								bestUsable = toilet;
							}
						}
					}
				}
				if(needsTopUp) {
					// go and top up
					foreach(TopUpMachine tu in PointOfInterestManager.instance.getTopUpMachines()) {
						Vector3 pos2 = tu.getPosition();
						if(!Physics.Linecast(pos, pos2, TERRAIN_LAYER_MASK)) {
							float distance = (pos2-pos).magnitude;
							float queueTime = tu.estimateQueueTime() + distance/5f;
							if(bestUsable == null || queueTime < currentDistance) {
								currentDistance = queueTime;
								bestUsable = tu;								
							}
						}
					}
				}

				if(bestUsable != null) {
					_goalDistance = QUEUE_DISTANCE;
					_destinationType = DestinationType.QUEUE;
					waitOnDestination();
					// Joined only after the wait is set up, so the queue can notify this
					// passenger.
					bestUsable.joinQueue(this);
					return bestUsable.getPosition();
				}
			}

			// nothing to walk to, see if there are some signs
			// follow the nearest sign
			currentDistance = float.PositiveInfinity;
			Sign nearestSign = null;
			Vector3 nextGoal = Sign.INFINITY_VECTOR;
			// A flag starts true when its need is absent. It becomes true for a present need only
			// if some visible sign has a finite route to that facility.
			bool validPaySign = _paid;
			bool validTopUpSign = !needsTopUp;
			bool validToiletSign = !wantsToilet;
			bool validVendingSign = !wantsVending;

			bool foundSomeSigns = false;
			foreach(Sign eachSign in PointOfInterestManager.instance.getSigns()) {
				if(!Physics.Linecast(pos, eachSign.position, TERRAIN_LAYER_MASK)) {
					foundSomeSigns = true;
					float distance = (pos-eachSign.position).magnitude;
					
					if(!_paid) {
						// Route length is the distance to the sign plus the sign's own distance to
						// the target.
						float routeDistance = distance+eachSign.getDistance(_eTicket ? PointOfInterestType.EPAYMENT : PointOfInterestType.PAYMENT);
						if(routeDistance < currentDistance) {
							currentDistance = routeDistance;
							nearestSign = eachSign;
							nextGoal = eachSign.getGoal(_eTicket ? PointOfInterestType.EPAYMENT : PointOfInterestType.PAYMENT);
						}
						if(routeDistance < float.PositiveInfinity) {
							validPaySign = true;
						}
					}
					if(needsTopUp) {
						float routeDistance = distance+eachSign.getDistance(PointOfInterestType.TOP_UP);
						if(routeDistance < currentDistance) {
							currentDistance = routeDistance;
							nearestSign = eachSign;
							nextGoal = eachSign.getGoal(PointOfInterestType.TOP_UP);
						}
						if(routeDistance < float.PositiveInfinity) {
							validTopUpSign = true;
						}
					}
					if(wantsToilet) {
						float routeDistance = distance+eachSign.getDistance(PointOfInterestType.TOILET);
						if(routeDistance < currentDistance) {
							currentDistance = routeDistance;
							nearestSign = eachSign;
							nextGoal = eachSign.getGoal(PointOfInterestType.TOILET);
						}
						if(routeDistance < float.PositiveInfinity) {
							validToiletSign = true;
						}
					}
					if(wantsVending) {
						float routeDistance = distance+eachSign.getDistance(PointOfInterestType.VENDING);
						if(routeDistance < currentDistance) {
							currentDistance = routeDistance;
							nearestSign = eachSign;
							nextGoal = eachSign.getGoal(PointOfInterestType.VENDING);
						}
						if(routeDistance < float.PositiveInfinity) {
							validVendingSign = true;
						}
					}
					if(_platform == null) {
						float routeDistance = distance+eachSign.getDistance(PointOfInterestType.TIMETABLE);
						if(routeDistance < currentDistance) {
							currentDistance = routeDistance;
							nearestSign = eachSign;
							nextGoal = eachSign.getGoal(PointOfInterestType.TIMETABLE);
						}
					}
					if(_paid && _platform != null && !needsTopUp && !wantsToilet && !wantsVending) {
						float routeDistance = distance + eachSign.getDistance(_platform);
						if(routeDistance < currentDistance) {
							currentDistance = routeDistance;
							nearestSign = eachSign;
							nextGoal = eachSign.getGoal(_platform);
						}
					}
				}
			}

			// Giving up is judged only when at least one sign is visible and no tutorial is in the
			// way. Each need with no valid sign is dropped for GIVE_UP_PENALTY, and all of them
			// are shown in one pop.
			if(foundSomeSigns && TutorialController.instance.introDone && !TutorialController.instance.isTutorialOpen) {
				int toAdd = 0;
				if(!validPaySign) {
					_paid = true; // they cant find the POI (dont know where it is, so they'll wander/leave/cant complete their intent)
					evadesFare = true;
					toAdd += GIVE_UP_PENALTY;
				}
				if(!validTopUpSign) {
					needsTopUp = false;
					toAdd += GIVE_UP_PENALTY;
				}
				if(!validToiletSign) {
					wantsToilet = false;
					toAdd += GIVE_UP_PENALTY;
				}
				if(!validVendingSign) {
					wantsVending = false;
					toAdd += GIVE_UP_PENALTY;
				}
				
				if(toAdd != 0) {
					hPop(toAdd);
				}
			}

			if(nearestSign != null) {
				// Only switch to a new sign if none has been reached yet, or if the new goal is
				// nearer to the passenger than the remembered goal.
				if(!_reachedSign || (nextGoal - pos).sqrMagnitude < (_goal - pos).sqrMagnitude) {
					_goal = nextGoal;
					_reachedSign = false;
					_goalDistance = -1;
					_destinationType = DestinationType.SIGN;
					return nearestSign.position;
				}
			}

			// ignore sign decisions, go to the remembered goal point
			if(_goal != Sign.INFINITY_VECTOR) {
				// With no sign to follow, the passenger explores toward the remembered goal. Once
				// it is within the last set _goalDistance, the goal is cleared.
				if(_goalDistance >= 0) {
					if((pos-_goal).sqrMagnitude <= _goalDistance * _goalDistance) {
						_goal = Sign.INFINITY_VECTOR;
					} else {
						_goalDistance = _boundingRadius;
						_destinationType = DestinationType.EXPLORE;
						return _goal;
					}
				} else {
					_goalDistance = _boundingRadius;
					_destinationType = DestinationType.EXPLORE;
					return _goal;
				}
			}
		}
		
		// find some random point
		_goalDistance = -1;
		_destinationType = DestinationType.NONE;
		return base.chooseDestination();
	}

	public int GetColour()
	{
		// Returns the last roll, 1 to 3. It is unchanged by spawns that produce a disabled
		// passenger.
		return colour;
	}
	
	public bool GetGender()
	{
		return isMale;
	}
	
	public void Invisible() {
		// Only the sprite renderer is toggled; colliders and behaviour carry on.
		sprite.renderer.enabled = false;
	}
	
	public void Visible() {
		sprite.renderer.enabled = true;
	}
}
