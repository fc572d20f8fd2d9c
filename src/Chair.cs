/*
 * A chair of up to maxUsers seats that passengers sit on without queueing: joinQueue either tells
 * the passenger at once that a seat is free or cancels them. startUsing puts the sitter in the
 * first empty slot, copies their colour and gender into seats, hides the passenger and redraws,
 * and stopUsing reverses that. facing, from 1 to 4, picks the positions, rotations, overlay scale
 * and direction suffix of every sprite. Moving or rotating the chair turns out all sitters.
 */
using UnityEngine;

/// <summary>
/// A colour of 0 marks an empty seat; a colour of n draws the sprite colours[n-1].colour plus the
/// facing suffix. enabled mirrors whether that person sprite is shown.
/// </summary>
[System.Serializable]
public class SeatWrapper {
	public int colour;
	public bool gender; //False for male, true for female
	public bool enabled;
}

[System.Serializable]
public class ColourWrapper {
	public string colour;
}

public class Chair : MonoBehaviour, IUsable, PointOfInterest {
	public int _currentUsers = 0;
	
	public FocusPulse pulse;
	public ColourWrapper[] colours;
	public Vector3 usePosition;
	public tk2dSprite[] persons;
	public SeatWrapper[] seats;
	public Vector3[] person1Coords;
	public Vector3[] person2Coords;
	public Vector3[] person3Coords;
	public Vector3[] overlayCoords;
	public Vector3[] overlayScales;
	public Vector3[] rotations;
	
	public tk2dSprite overlay;
	
	/// <summary>
	/// Facing runs from 1 to 4. The per-facing arrays are indexed facing-1 and need 4 entries
	/// each.
	/// </summary>
	private int facing = 1;
	
	private Transform _trans;
	private IQueuer[] _users;
	
	//Back is smaller than front
	private Vector3 frontScale = new Vector3(0.807f, 0.75f, 0);
	private Vector3 backScale = new Vector3(0.8076949f, 0.7192916f, 0);
	
	public string[] usersList;
	public int maxUsers = 3;
	
	/// <summary>
	/// Recomputed from the current transform on each read, so it follows moves and rotations.
	/// </summary>
	public Vector3 sitPosition {
		get {
			return _trans.TransformPoint(usePosition);
		}
	}

	// Use this for initialization
	public void Awake() {
		_trans = transform;
		// Slots, names and seats share the index i, so seats and persons need at least maxUsers
		// entries, and updateRotate always touches entries 0 to 2.
		_users = new IQueuer[maxUsers];
		usersList = new string[maxUsers];

		for (int i = 0; i < _users.Length; i++) {
			_users[i] = null;
		}
	}
	
	public void Start() {
		PointOfInterestManager.instance.AddChair(this);
		updateRotate();
	}
	
	public void RotateRight() {
		facing++;
		if(facing == 5) {
			facing = 1;
		}
		updateRotate();
	}
	
	public void RotateLeft() {
		facing --;
		if(facing == 0) {
			facing = 4;
		}
		updateRotate();
	}
	
	private void updateRotate() {
		persons[0].transform.localPosition = person1Coords[facing-1];
		persons[0].transform.localEulerAngles = rotations[facing-1];
		
		persons[1].transform.localPosition = person2Coords[facing-1];
		persons[1].transform.localEulerAngles = rotations[facing-1];
		
		persons[2].transform.localPosition = person3Coords[facing-1];
		persons[2].transform.localEulerAngles = rotations[facing-1];
		
		overlay.scale  = overlayScales[facing-1];
		overlay.transform.localPosition = overlayCoords[facing-1];
		
		updateSprites();
	}
	
	/// <summary>
	/// For example, a seat colour of 2 with facing 3 draws colours[1].colour + "NW", while a seat
	/// colour of 0 hides that person.
	/// </summary>
	private void updateSprites() {
		string seatPosition = string.Empty;
		switch(facing) {
			case 1:
				seatPosition = "SE";
				break;
			case 2:
				seatPosition = "SW";
				break;
			case 3:
				seatPosition = "NW";
				break;
			case 4:
				seatPosition = "NE";
				break;
			default:
				seatPosition = "SE";
				break;
		}
		
		overlay.SetSprite("ChairsARM_" + seatPosition);
		
		//0
		if(seats[0].colour > 0) {
			if(!seats[0].enabled) {
				persons[0].renderer.enabled = true;
				seats[0].enabled = true;
			}
			persons[0].SetSprite(colours[seats[0].colour-1].colour + seatPosition);
		} else {
			if(seats[0].enabled) {
				persons[0].renderer.enabled = false;
				seats[0].enabled = false;
			}
		}
		
		//1
		if(seats[1].colour > 0) {
			if(!seats[1].enabled) {
				persons[1].renderer.enabled = true;
				seats[1].enabled = true;
			}
			persons[1].SetSprite(colours[seats[1].colour-1].colour + seatPosition);
		} else {
			if(seats[1].enabled) {
				persons[1].renderer.enabled = false;
				seats[1].enabled = false;
			}
		}
		
		//2
		if(seats[2].colour > 0) {
			if(!seats[2].enabled) {
				persons[2].renderer.enabled = true;
				seats[2].enabled = true;
			}
			persons[2].SetSprite(colours[seats[2].colour-1].colour + seatPosition);
		} else {
			if(seats[2].enabled) {
				persons[2].renderer.enabled = false;
				seats[2].enabled = false;
			}
		}
	}
	
	public void OnDestroy() {
		if (PointOfInterestManager.instance != null) {
			PointOfInterestManager.instance.RemoveChair(this);
		}
	}
	
	// if chair available, sit
	public float startUsing(IQueuer user) {
		// Returns 0 in every case, so sitting has no set duration; a full chair cancels the user
		// instead of seating them.
		if (isInUse()) {
			user.cancelQueue(this);
		} else {
			for(int i = 0; i < _users.Length; i++) {
				if(_users[i] == null) {
					_users[i] = user;
					usersList[i] = ((PassengerAI)user).gameObject.name;
					_currentUsers++;
					
					seats[i].colour = user.GetColour();
					seats[i].gender = user.GetGender();
					
					persons[i].renderer.enabled = true;
					updateRotate();
					
					user.Invisible();
					break;
				}
			}
		}
		return 0.0f;
	}
	
	public void stopUsing(IQueuer user) {
		// Scans every slot, so a user held in several slots is released from each, and a user in
		// none changes nothing.
		for(int i = 0; i < _users.Length; i++) {
			if(_users[i] == user) {
				_users[i] = null;
				usersList[i] = string.Empty;
				_currentUsers--;
				
				seats[i].colour = 0;
				
				persons[i].renderer.enabled = false;
				
				user.Visible();
				updateRotate();
			}
		}
	}
	
	public bool isInUse() {
		// Full when the count reaches the slot count, for example 3 of 3 with the default
		// maxUsers.
		return _currentUsers >= _users.Length;
	}
	
	public float estimateQueueTime() {
		return Mathf.Infinity;
	}
	
	/// <summary>
	/// No queue is kept: a free seat notifies the passenger immediately, and a full chair cancels
	/// them.
	/// </summary>
	public void joinQueue(IQueuer queuer) {
		if(!isInUse()) {
			queuer.notifyUsableIsAvailable(this);
		} else {
			queuer.cancelQueue(this);
		}
	}
	
	public void leaveUsable(IQueuer queuer) {
		stopUsing(queuer);
	}
	
	public void NotifyDragStopped() {
		// Each sitter is told to stop waiting and is released, so moving the chair empties it;
		// NotifyRotated does the same.
		for(int i = 0; i < _users.Length; i++) {
			if(_users[i] != null) {
				_users[i].stopWaiting();
				stopUsing(_users[i]);
			}
		}
	}
	
	public void NotifyRotated() {
		for(int i = 0; i < _users.Length; i++) {
			if(_users[i] != null) {
				_users[i].stopWaiting();
				stopUsing(_users[i]);
			}
		}
	}
	
	public Vector3 getPosition() {
		return sitPosition;
	}
	
	public float getRange() {
		return 1.5f;
	}
	
	public PointOfInterestType getType() {
		return PointOfInterestType.CHAIR;
	}
	
	/// <summary>
	/// Pulses at the overlay scale for the current facing.
	/// </summary>
	public void StartPulse() {
		pulse.StartPulse(overlayScales[facing-1]);
	}
	
	public void StopPulse() {
		pulse.StopPulse();
	}
}
