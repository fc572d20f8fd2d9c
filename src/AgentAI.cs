using UnityEngine;

// Handles agent behaviours like destinations, and avoiding collisions
public class AgentAI : SpawnableAI {

	// at what distance, should they try to explore new destinations?
	public const float EXPLORE_DISTANCE = 4.0f;

	// MAX_WALK_SPEED is a constant
	protected const float MAX_WALK_SPEED = 5.0f;
	/// <summary>
	/// Upper bound on the force magnitude applied in one frame.
	/// </summary>
	public const float FORCE_CAP = 500.0f;

	// goal distance is how close we need to get to be considered "reached our destination"
	// this is used for rigidbodies
	public const float GOAL_DISTANCE = 3.0f;

	// origin collision radius for collision detection
	public const float COLLISION_RADIUS = 1.0f;

	// how many distance units do we wait multiplied by a scale
	public const float GIVE_UP_TIME_SCALE = 2.5f;

	// how long do we have to wait on a destination, before we consider it unreachable?
	public const float MIN_GIVE_UP_TIME = 1.0f;


	// how long to swerve one direction when we get stuck
	public const float SWERVE_TIMER_DURATION = 0.5f;

	// cos(45 degrees), used to rotate the goal when swerving
	public const float ROTATION_CONST = 0.70710677f;

	public const int AGENT_LAYER = 12;
	/// <summary>
	/// Layers 21 and 23 block candidate destinations in chooseDestination.
	/// </summary>
	public const int TERRAIN_LAYER_MASK = 1 << 23 | 1 << 21;

	public const int AGENT_LAYER_MASK = 1 << AGENT_LAYER;

	// shared physics attributes
	protected Transform _trans;
	protected Rigidbody _body;

	// states
	public bool _wait = false;
	/// <summary>
	/// Makes onStartWaiting fire only once per wait.
	/// </summary>
	public bool _startWait = false;
	/// <summary>
	/// When set, the next arrival skips onReachedDestination.
	/// </summary>
	private bool _cancel = false;

	// we are not stuck if we continually are getting closer to goal
	private float _timer;
	// variables for swerving if we get stuck
	private bool _swerveLeft;
	private float _swerveTimer;

	// place we are going, but not our final destination
	public Vector3 _intermediateDestination;
	private bool _slowDownAtDestination = true;



	// Intermediate Destination
	public Vector3 currentDestination {
		get {
			return _intermediateDestination;
		}
	}

	// states
	public bool isWaiting {
		get {
			return _wait;
		}
	}


	// to be overwritten
	public virtual void Start() {
		_trans = transform;
		_body = rigidbody;

		_wait = false;
		_startWait = false;
		_slowDownAtDestination = true;
		_intermediateDestination = chooseDestination();
		setGiveUpTimer((_trans.position - _intermediateDestination).magnitude);
	}
	
	// Update is called once per frame
	// our based computation for pedestrians
	// to be overwritten
	public virtual void Update(){

		// With timeScale 0, deltaTime is 0, and the force step below would divide by it.
		if(WorldController.instance.PAUSED || Time.timeScale == 0) {
			return;
		}

		// current state
		Vector3 position = _trans.position;
		Vector3 velocity = _body.velocity;
		float velocityMag = velocity.magnitude;

		// slow down if needed
		Vector3 goal = _intermediateDestination - position;
		float magnitude = goal.magnitude;

		if (magnitude < getGoalDistance()) {
			if (!_wait) {
				if (!_cancel) {
					onReachedDestination();
				}
				_cancel = false;

				// go from destination to destination
				_slowDownAtDestination = true;
				_intermediateDestination = chooseDestination();

				// reset the give up timer
				setGiveUpTimer((position - _intermediateDestination).magnitude);
			}
			else if (!_startWait) {
				_startWait = true;
				onStartWaiting();
			}

			// we are always not being obstructed if we are basically stopped
			if (_timer < MIN_GIVE_UP_TIME) {
				_timer = MIN_GIVE_UP_TIME;
			}
			return;
		}

		// if over our timer, notify and then reset
		_timer -= Time.deltaTime;
		if (_timer <= 0.0f) {
			onGiveUpOnDestination();

			// reset like normal
			_wait = false;
			_slowDownAtDestination = true;
			_intermediateDestination = chooseDestination();

			// reset the give up timer
			setGiveUpTimer((position - _intermediateDestination).magnitude);
			return;
		}

		if (magnitude > MAX_WALK_SPEED) {
			// For example, a goal 10 units away is scaled to length 5.
			goal *= (MAX_WALK_SPEED / magnitude);
		}
		else if (!_slowDownAtDestination && magnitude < velocity.magnitude) {
			// Keeps the current speed rather than braking. For example, a goal 2 units away while
			// moving at 4 is scaled to length 4.
			goal *= (velocityMag / magnitude);
		}


		// swerve if we need to avoid someone in the way
		if (_swerveTimer > 0.0f) {
			_swerveTimer -= Time.deltaTime;
			if (_swerveLeft) {
				// rotate vector by -45 degrees
				goal = new Vector3(ROTATION_CONST * goal.x - ROTATION_CONST * goal.z, goal.y, ROTATION_CONST * goal.z + ROTATION_CONST * goal.x);
			}
			else {
				// rotate vector by 45 degrees
				goal = new Vector3(ROTATION_CONST * goal.x + ROTATION_CONST * goal.z, goal.y, ROTATION_CONST * goal.z - ROTATION_CONST * goal.x);
			}
		}

		// calc force and normalize it
		Vector3 force = _body.mass * ((goal - velocity) / Time.deltaTime);
		if (force.magnitude > FORCE_CAP) {
			force *= FORCE_CAP / force.magnitude;
		}

		_body.AddForce(force);
	}

	// make a swerve timer to get off of object in way
	public void OnCollisionStay(Collision collision) {
		// Further contacts are ignored until the current swerve has run out.
		if (_swerveTimer <= 0.0f) { // only collide once
			_swerveTimer = SWERVE_TIMER_DURATION;


			// only swerve one direction at a time
			Vector3 vecAway = collision.transform.position - _trans.position;
			// This vector is horizontal and perpendicular to the velocity. The sign of its dot
			// product with vecAway tells which side the obstacle is on.
			Vector3 vecCrossed = Vector3.Cross(Vector3.up, _body.velocity);

			// if the dot product is greater than 0, that means the result is the 90 degree to the right
			// this means we need to swerve left and vice versa
			_swerveLeft = Vector3.Dot(vecAway, vecCrossed) >= 0.0f;
		}

	}


	// ********************************************************************************
	// PROTECTED METHODS
	// ********************************************************************************
	public override void spawn() {
		// A null _trans means Start has not run yet, and Start picks the destination itself.
		if (_trans != null) {
			_wait = false;
			_slowDownAtDestination = true;
			_intermediateDestination = chooseDestination();
			setGiveUpTimer((_trans.position - _intermediateDestination).magnitude);
		}
	}


	// ********************************************************************************
	// PUBLIC STATE CONSTANTS
	// ********************************************************************************
	// get the destination
	public Vector3 getCurrentDestination() {
		return _intermediateDestination;
	}

	// how close from our goal we need to get before we consider it accomplished
	public virtual float getGoalDistance() {
		return GOAL_DISTANCE;
	}

	// reset timer we need to get to our goal before we get too frustrated and just do something else
	private void setGiveUpTimer(float distanceToNewGoal) {
		// For example, 10 units away gives 2.5 * 10 / 5 = 5 seconds. Anything closer than 2 units
		// gets the 1-second minimum.
		_timer = Mathf.Max((GIVE_UP_TIME_SCALE * (distanceToNewGoal / MAX_WALK_SPEED)), MIN_GIVE_UP_TIME);
	}

	// find a random destination
	protected virtual Vector3 chooseDestination(){
		Vector3 currentPosition = _trans.position;
		// A point EXPLORE_DISTANCE away in a random horizontal direction.
		Vector3 random = EXPLORE_DISTANCE * (Quaternion.AngleAxis(Random.Range(0.0f, 360.0f), Vector3.up) * Vector3.forward);

		// choose a random direction
		if (!Physics.Linecast(currentPosition, currentPosition + random, TERRAIN_LAYER_MASK)) {
			return currentPosition + random;
		}

		// or go the other way
		random *= -1;
		if (!Physics.Linecast(currentPosition, currentPosition + random, TERRAIN_LAYER_MASK)) {
			return currentPosition + random;
		}

		// or try the perpendicular way
		random = Quaternion.AngleAxis(90.0f, Vector3.up) * random;
		if (!Physics.Linecast(currentPosition, currentPosition + random, TERRAIN_LAYER_MASK)) {
			return currentPosition + random;
		}

		// or other perpendicular way
		random *= -1;
		// This last direction is not tested against terrain. If it cannot be reached, the give-up
		// timer replaces it.
		return currentPosition + random;
	}
	
	
	// pause in place until stopWaiting is called
	protected void waitOnDestination() {
		_wait = true;
		_startWait = false;
	}

	// stop waiting on desintation
	public void stopWaiting() {
		_wait = false;
	}

	/// <summary>
	/// The next arrival counts as neither reached nor waited on.
	/// </summary>
	protected void cancelDestination() {
		_wait = false;
		_cancel = true;
	}

	// do not slow down at destination
	protected void noNeedToSlowDown() {
		_slowDownAtDestination = false;
	}

	// implement these methods for specific AI
	protected virtual void onStartWaiting() {}
	protected virtual void onGiveUpOnDestination() {}
	protected virtual void onReachedDestination() {}
}
