/*
 * Keeps a registry of points of interest (info booths, payment places, exits, vending machines,
 * toilets, top-up machines, chairs and shelters), shared through a static instance. Start builds
 * exits from the spawner's spawn points and signs from placeholder objects, applies pairwise sign
 * penalties, links signs and then gives every sign the registered points and the platforms. Add,
 * Remove and Update keep the per-type lists current and refresh the signs once they exist. save
 * writes the position and rotation of each category to PlayerPrefs through PlayerPrefsX under
 * prefix-plus-suffix keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class PointOfInterestManager : MonoBehaviour {
	public const string SAVE_POSITIONS_SUFFIX = "_POSITIONS";
	public const string SAVE_ROTATIONS_SUFFIX = "_ROTATIONS";
	public const string TIMETABLE_SAVE_PREFIX = "SAVE_TIMETABLE";
	public const string TICKET_BOOTH_SAVE_PREFIX = "SAVE_TICKET_BOOTH";
	public const string TOUCH_ON_SAVE_PREFIX = "SAVE_TOUCH_ON";
	public const string VENDING_SAVE_PREFIX = "SAVE_VENDING";
	public const string TOILET_SAVE_PREFIX = "SAVE_TOILET";
	public const string TOP_UP_SAVE_PREFIX = "SAVE_TOP_UP";
	public const string CHAIR_SAVE_PREFIX = "SAVE_CHAIR";
	public const string SHELTER_SAVE_PREFIX = "SAVE_SHELTER";
	/// <summary>
	/// Eight matches the count of save prefixes above.
	/// </summary>
	public const int POI_TYPE_COUNT = 8;
	
	public GameObject[] signPositions;
	public SignPenalty[] penalties;

	/// <summary>
	/// The per-type lists are filled through AddPointOfInterest, AddChair and AddShelter, which
	/// other components call.
	/// </summary>
	private List<InfoBooth> _booths = new List<InfoBooth>();
	private List<PaymentPlace> _paymentPlaces = new List<PaymentPlace>();
	/// <summary>
	/// This stays null until Start builds it, so getExits and poiExists check for null.
	/// </summary>
	private List<Exit> _exits;
	private List<VendingMachine> _vendingMachines = new List<VendingMachine>();
	private List<Toilet> _toilets = new List<Toilet>();
	private List<TopUpMachine> _topUpMachines = new List<TopUpMachine>();
	private List<Chair> _chairs = new List<Chair>();
	private List<Shelter> _shelters = new List<Shelter>();
	public Sign[] _signs;
	/// <summary>
	/// Counts registered EPAYMENT points, which are also stored in _paymentPlaces.
	/// </summary>
	private int _eticketCount;

	static PointOfInterestManager _instance = null;
	public static PointOfInterestManager instance {
		get { return _instance; }
	}

	/// <summary>
	/// The first instance claims the static slot and any later duplicate removes only its own
	/// component.
	/// </summary>
	public void Awake() {
		if(_instance == null) {
			_instance = this;
		} else {
			Debug.LogWarning("An instance of PointOfInterestManager already exists on "+_instance.gameObject.name+", destroying this one", this);
			Destroy(this);
		}
	}

	void OnDestroy() {
		if(_instance == this) {
			_instance = null;
		}
	}

	/// <summary>
	/// The scene needs a GameController-tagged object carrying a Scheduler and a Spawner, or this
	/// fails with a null reference.
	/// </summary>
	public void Start() {
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		Scheduler scheduler = gameController.GetComponent<Scheduler>();
		Spawner spawner = gameController.GetComponent<Spawner>();
		Vector3[] exits = spawner.getSpawnpoints();
		_exits = new List<Exit>(exits.Length);
		for(int i = 0; i < exits.Length; i++) {
			_exits.Add(new Exit(exits[i]));
		}
		// Each sign takes its array index as its id, which SignPenalty ids refer to, and is sized
		// by the platform count.
		_signs = new Sign[signPositions.Length];
		for(int i = 0; i < signPositions.Length; i++) {
			_signs[i] = new Sign(i, signPositions[i].transform.position, scheduler.getPlatformCount());
			// The placeholder objects only supply positions, so they are destroyed once read.
			Destroy(signPositions[i]);
		}
		signPositions = null;
		// Each penalty is added to both signs in both directions. A pair with an out-of-range id
		// is skipped silently.
		foreach(SignPenalty p in penalties) {
			if(p.signIdA >= 0 && p.signIdA < _signs.Length &&
				p.signIdB >= 0 && p.signIdB < _signs.Length) {
				_signs[p.signIdA].addPenalty(p.signIdB, p.penalty, _signs.Length);
				_signs[p.signIdB].addPenalty(p.signIdA, p.penalty, _signs.Length);
			}
		}
		penalties = null;
		// Links are built before the per-sign updates below, and the updates feed each sign every
		// point registered so far, including ones added before the signs existed.
		Sign.buildSignLOSLinks(this);
		foreach(Sign sign in _signs) {
			foreach(InfoBooth b in getInfoBooths()) sign.updatePointOfInterest(b);
			foreach(PaymentPlace b in getPaymentPlaces()) sign.updatePointOfInterest(b);
			foreach(Exit b in getExits()) sign.updatePointOfInterest(b);
			foreach(VendingMachine b in getVendingMachines()) sign.updatePointOfInterest(b);
			foreach(Toilet b in getToilets()) sign.updatePointOfInterest(b);
			foreach(TopUpMachine b in getTopUpMachines()) sign.updatePointOfInterest(b);
			sign.updatePlatforms(scheduler);
		}
	}

	/// <summary>
	/// EPAYMENT bumps the e-ticket count and then falls through to the PAYMENT case, so it lands in
	/// the payment list too. Types without a case, such as EXIT, are not stored, but the signs are
	/// still updated.
	/// </summary>
	public void AddPointOfInterest(PointOfInterest point) {
		switch(point.getType()) {
			case PointOfInterestType.TIMETABLE: _booths.Add((InfoBooth)point);
				break;
			case PointOfInterestType.EPAYMENT: _eticketCount++;
				goto case PointOfInterestType.PAYMENT;
			case PointOfInterestType.PAYMENT: _paymentPlaces.Add((PaymentPlace)point);
				break;
			case PointOfInterestType.VENDING: _vendingMachines.Add((VendingMachine)point);
				break;
			case PointOfInterestType.TOILET: _toilets.Add((Toilet)point);
				break;
			case PointOfInterestType.TOP_UP: _topUpMachines.Add((TopUpMachine)point);
				break;
		}
		// Before Start creates the signs this step is skipped, and Start catches those points up
		// later.
		if(_signs != null) {
			foreach(Sign sign in _signs) {
				sign.updatePointOfInterest(point);
			}
		}
	}

	/// <summary>
	/// Signs drop the point by its type and current position. Call this before the object moves, or
	/// the position may not match the one the signs hold.
	/// </summary>
	public void RemovePointOfInterest(PointOfInterest point) {
		switch(point.getType()) {
			case PointOfInterestType.TIMETABLE: _booths.Remove((InfoBooth)point);
				break;
			case PointOfInterestType.EPAYMENT: _eticketCount--;
				goto case PointOfInterestType.PAYMENT;
			case PointOfInterestType.PAYMENT: _paymentPlaces.Remove((PaymentPlace)point);
				break;
			case PointOfInterestType.VENDING: _vendingMachines.Remove((VendingMachine)point);
				break;
			case PointOfInterestType.TOILET: _toilets.Remove((Toilet)point);
				break;
			case PointOfInterestType.TOP_UP: _topUpMachines.Remove((TopUpMachine)point);
				break;
		}
		if(_signs != null) {
			foreach(Sign sign in _signs) {
				sign.purgePointOfInterst(point.getType(), point.getPosition());
			}
		}
	}

	/// <summary>
	/// The old position has to be purged from every sign first, because signs look points up by
	/// type and position. The current point is then added again.
	/// </summary>
	public void UpdatePointOfInterest(PointOfInterest point, Vector3 oldPosition) {
		if(_signs != null) {
			foreach(Sign sign in _signs) {
				sign.purgePointOfInterst(point.getType(), oldPosition);
			}
			foreach(Sign sign in _signs) {
				sign.updatePointOfInterest(point);
			}
		}
	}

	/// <summary>
	/// Chairs and shelters are not passed to signs. They are only kept here for save.
	/// </summary>
	public void AddChair(Chair chair) {
		_chairs.Add(chair);
	}

	public void RemoveChair(Chair chair) {
		_chairs.Remove(chair);
	}

	public void AddShelter(Shelter shelter) {
		_shelters.Add(shelter);
	}

	public void RemoveShelter(Shelter shelter) {
		_shelters.Remove(shelter);
	}

	public Sign[] getSigns() {
		return _signs;
	}

	public List<InfoBooth> getInfoBooths() {
		return _booths;
	}

	public List<PaymentPlace> getPaymentPlaces() {
		return _paymentPlaces;
	}

	/// <summary>
	/// Before Start this returns a fresh empty list, so adding to that result is not kept.
	/// </summary>
	public List<Exit> getExits() {
		if(_exits == null) {
			return new List<Exit>();
		} else {
			return _exits;
		}
	}

	public List<VendingMachine> getVendingMachines() {
		return _vendingMachines;
	}

	public List<Toilet> getToilets() {
		return _toilets;
	}

	public List<TopUpMachine> getTopUpMachines() {
		return _topUpMachines;
	}

	public List<Chair> getChairs() {
		return _chairs;
	}

	public List<Shelter> getShelters() {
		return _shelters;
	}

	/// <summary>
	/// EXIT is guarded against the list not existing yet. Types with no case, including EPAYMENT,
	/// return false.
	/// </summary>
	public bool poiExists(PointOfInterestType type) {
		switch(type) {
			case PointOfInterestType.EXIT: return (_exits == null ? false : _exits.Count > 0);
			case PointOfInterestType.PAYMENT: return _paymentPlaces.Count > 0;
			case PointOfInterestType.TIMETABLE: return _booths.Count > 0;
			case PointOfInterestType.TOILET: return _toilets.Count > 0;
			case PointOfInterestType.TOP_UP: return _topUpMachines.Count > 0;
			case PointOfInterestType.VENDING: return _vendingMachines.Count > 0;
			default: return false;
		}
	}

	public bool isETicketAvailable() {
		return _eticketCount > 0;
	}

	/// <summary>
	/// Both at least one info booth and at least one payment place must be registered.
	/// </summary>
	public bool isMinimumSpawnRequirementsMet() {
		return _booths.Count > 0 && _paymentPlaces.Count > 0;
	}

	/// <summary>
	/// Info booths and chairs are saved only when they carry an ObjectController. Every category is
	/// written even when empty, which overwrites the earlier saved array with a zero-length one.
	/// </summary>
	public void save() {
		print("Autosaving...");
		List<GameObject> objects = new List<GameObject>();
		foreach(InfoBooth p in getInfoBooths()) {
			if(p.GetComponent<ObjectController>() != null) {
				objects.Add(p.gameObject);
			}
		}
		saveObjects(objects, TIMETABLE_SAVE_PREFIX);
		objects.Clear();
		// Touch-on machines are split from the other payment places so that each kind is saved
		// under its own prefix.
		List<GameObject> touchons = new List<GameObject>();
		foreach(PaymentPlace p in getPaymentPlaces()) {
			if(p is TouchOnMachine) {
				touchons.Add(p.gameObject);
			} else {
				objects.Add(p.gameObject);
			}
		}
		saveObjects(objects, TICKET_BOOTH_SAVE_PREFIX);
		saveObjects(touchons, TOUCH_ON_SAVE_PREFIX);
		objects.Clear();
		foreach(VendingMachine p in getVendingMachines()) {
			objects.Add(p.gameObject);
		}
		saveObjects(objects, VENDING_SAVE_PREFIX);
		objects.Clear();
		foreach(Toilet p in getToilets()) {
			objects.Add(p.gameObject);
		}
		saveObjects(objects, TOILET_SAVE_PREFIX);
		objects.Clear();
		foreach(TopUpMachine p in getTopUpMachines()) {
			objects.Add(p.gameObject);
		}
		saveObjects(objects, TOP_UP_SAVE_PREFIX);
		objects.Clear();
		foreach(Chair c in getChairs()) {
			if(c.GetComponent<ObjectController>() != null) {
				objects.Add(c.gameObject);
			}
		}
		saveObjects(objects, CHAIR_SAVE_PREFIX);
		objects.Clear();
		foreach(Shelter p in getShelters()) {
			objects.Add(p.gameObject);
		}
		saveObjects(objects, SHELTER_SAVE_PREFIX);
	}

	/// <summary>
	/// Positions and rotations are parallel arrays filled at the same index. For example, two
	/// shelters give SAVE_SHELTER_POSITIONS and SAVE_SHELTER_ROTATIONS, each of length two.
	/// </summary>
	private void saveObjects(List<GameObject> objects, string prefix) {
		Vector3[] positions = new Vector3[objects.Count];
		int[] rotations = new int[objects.Count];
		int i = 0;
		foreach(GameObject p in objects) {
			positions[i] = p.transform.position;
			ObjectController co = p.GetComponent<ObjectController>();
			if(co != null) {
				rotations[i] = co.GetRotationState();
			} else {
				// Objects without an ObjectController record rotation state 0.
				rotations[i] = 0;
			}
			i++;
		}
		PlayerPrefsX.SetVector3Array(prefix + SAVE_POSITIONS_SUFFIX, positions);
		PlayerPrefsX.SetIntArray(prefix + SAVE_ROTATIONS_SUFFIX, rotations);
	}
	
	/// <summary>
	/// Exits are built from spawn-point positions in Start rather than from scene components.
	/// </summary>
	public class Exit : PointOfInterest {
		private Vector3 _position;
		public Exit(Vector3 location) {
			_position = location;
		}
		public Vector3 getPosition() {
			return _position;
		}
		public float getRange() {
			// Exits report a range of -1 instead of a positive reach.
			return -1;
		}
		public PointOfInterestType getType() {
			return PointOfInterestType.EXIT;
		}
	}

	[System.Serializable]
	public class SignPenalty {
		public int signIdA;
		public int signIdB;
		public float penalty;
	}
}
