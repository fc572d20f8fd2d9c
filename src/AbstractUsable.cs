using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Serves one user at a time from a FIFO queue. The user at the front is notified and has
/// NEXT_QUEUE_WAIT_TIME seconds to call startUsing before the queue moves on.
/// </summary>
public abstract class AbstractUsable : MonoBehaviour, IUsable, PointOfInterest {

	// how long do we wait for npc to notify us they are using the usable
	// after notifying them they can
	public const float NEXT_QUEUE_WAIT_TIME = 10.0f;

	// inspector configuration
	public Vector3 offset = Vector3.zero; // location here they have to be standing
	public float range; // how close from here they have to be before they can use

	// managed internally
	private Vector3 _position = Vector3.zero; // world position
	private Transform _trans;
	private LinkedList<IQueuer> _queue = new LinkedList<IQueuer>();
	private IQueuer _currentUser;
	/// <summary>
	/// A negative value means no notification is pending. It is set to NEXT_QUEUE_WAIT_TIME on
	/// every notify and reset to -1 once startUsing accepts the user.
	/// </summary>
	private float _backupTimer = -1.0f;


	// INTERFACE METHODS
	public virtual void Awake() {
		_trans = transform;
		// getPosition returns this cached value, so it must be recomputed whenever the object
		// moves or rotates.
		_position = _trans.TransformPoint(offset);
	}

	private static int usableCount = 1;
	public virtual void Start() {
		PointOfInterestManager.instance.AddPointOfInterest(this);

		// give generic items a readable name
		if (gameObject.name == "Item") {
			if (this is InfoBooth) {
				gameObject.name = "Timetable";
			}
			else if (this is Booth) {
				gameObject.name = "Ticket Booth";
			}
			else if (this is VendingMachine) {
				gameObject.name = "Vending Machine";
			}
		}
	}

	public virtual void Update() {
		// if we bugged out before, restart the queue
		if (_backupTimer >= 0.0f) {
			_backupTimer -= Time.deltaTime;
			if (_backupTimer <= 0.0f) {
				_backupTimer = -1.0f;
				if (_currentUser != null) {
					// The cast assumes every queuer is a PassengerAI; any other IQueuer type
					// throws here.
					print(((PassengerAI)_currentUser).gameObject.name + " failed to start using " + gameObject.name + " within 10 seconds, cycling queue.");
					_currentUser.cancelQueue(this);
				}
				cycleQueue();
			}
		}

		// sanity check: if no one is using us, cycle to next user
		else if (_backupTimer < 0.0f && _currentUser != null && _currentUser.getCurrentUsable() != this) {
			if (_currentUser.getCurrentUsable() == null) {
				print("Current user is not using anything, moving to next one.");
			}
			cycleQueue();
		}
	}

	public virtual void OnDestroy() {
		cancelWholeQueue();

		if (PointOfInterestManager.instance != null) {
			PointOfInterestManager.instance.RemovePointOfInterest(this);
		}
	}

	public abstract PointOfInterestType getType();

	public virtual Vector3 getPosition() {
		return _position;
	}

	public virtual float getRange() {
		return range;
	}


	// called by anyone we notify
	// called on the next queue after our backup timer expires
	// return use duration
	public virtual float startUsing(IQueuer user) {
		// A caller that was not the notified user is sent away with a zero duration.
		if (user != _currentUser) {
			user.cancelQueue(this);
			return 0.0f;
		}

		print(((PassengerAI)user).gameObject.name + " started using " + gameObject.name);
		_currentUser = user;
		_backupTimer = -1.0f; // timer is cancelled, called worked
		return getUseDuration();
	}

	public virtual void stopUsing(IQueuer user) {
		if (user == _currentUser) {
			cycleQueue();
		}
	}



	// Q INTERFACE METHODS
	public bool isInUse() {
		return _currentUser != null;
	}

	/// <summary>
	/// For example, 2 queued plus 1 in use with a 5-second use duration gives 3 * 5 = 15 seconds.
	/// </summary>
	public virtual float estimateQueueTime() {
		int count = getQueueCount();
		if (isInUse()) {
			count++;
		}

		return count * getUseDuration();
	}

	// called by usable
	public void joinQueue(IQueuer queuer) {
		// Null and repeat joins are ignored. A joiner on an idle usable becomes the current user
		// directly and never enters _queue.
		if (queuer != null && !_queue.Contains(queuer)) {
			if (isInUse()) {
				// if we are in use, all we need to do is add to queue
				_queue.AddLast(queuer);
			}
			else {
				// otherwise, place them next in line, and notify them
				print("Notifying " + ((PassengerAI)queuer).gameObject.name + " to use " + gameObject.name);
				_currentUser = queuer;
				_backupTimer = NEXT_QUEUE_WAIT_TIME;
				queuer.notifyUsableIsAvailable(this);
			}
		}
	}

	// typically called by npc leaving
	// called by usable to cancel this queue
	public void leaveUsable(IQueuer queuer) {
		// If the current user leaves, the usable passes to the next in line; anyone else is just
		// dropped from the queue.
		if (queuer == _currentUser) {
			cycleQueue();
		}
		else if (queuer != null) {
			_queue.Remove(queuer);
		}
	}


	public int getQueueCount() {
		return _queue.Count;
	}


	// ************************************************************************
	// PROTECTED METHODS
	// ************************************************************************
	public void NotifyDragStopped() {
		// The old position is kept because the manager is given both positions.
		Vector3 oldPosition = _position;
		_position = _trans.TransformPoint(offset);
		// Fire update event
		PointOfInterestManager.instance.UpdatePointOfInterest(this, oldPosition);
		// Everyone waiting at the old spot is sent away.
		cancelWholeQueue();
	}

	public void NotifyRotated() {
		Vector3 oldPosition = _position;
		_position = _trans.TransformPoint(offset);
		// Fire update event
		PointOfInterestManager.instance.UpdatePointOfInterest(this, oldPosition);
		cancelWholeQueue();
	}

	protected bool isCurrentUser(IQueuer user) {
		return user == _currentUser;
	}

	protected abstract float getUseDuration();

	private void cancelWholeQueue() {
		// cancel each queuer
		foreach (IQueuer queuer in _queue) {
			queuer.cancelQueue(this);
		}
		// The queue is cleared only after every queuer has been told.
		_queue.Clear();

		// cancel current user
		if (_currentUser != null) {
			_currentUser.cancelQueue(this);
			_currentUser = null;
		}

		_backupTimer = -1.0f;
	}

	/// <summary>
	/// Pops the front of the queue and restarts the wait timer, or returns to the idle state when
	/// the queue is empty.
	/// </summary>
	private void cycleQueue() {
		// pop next user and notify them
		if (_queue.Count > 0) {
			IQueuer nextUser = _queue.First.Value;
			_queue.RemoveFirst();

			print("Notifying " + ((PassengerAI)nextUser).gameObject.name + " to use " + gameObject.name);
			_currentUser = nextUser;
			_backupTimer = NEXT_QUEUE_WAIT_TIME;
			nextUser.notifyUsableIsAvailable(this);
		}

		// no one in queue, set usable to empty state
		else {
			_currentUser = null;
			_backupTimer    = -1.0f;
		}
	}
}
