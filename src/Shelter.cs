using UnityEngine;

/// <summary>
/// A placed shelter. Passengers waiting for a train stand at position, under its roof.
/// </summary>
public class Shelter : MonoBehaviour {
	
	public Vector3 standPosition; // where passengers stand, local to the shelter
	
	private Transform _trans;
	
	/// <summary>
	/// Worked out on every read, so it follows the shelter when it is dragged or rotated.
	/// </summary>
	public Vector3 position {
		get {
			return _trans.TransformPoint(standPosition);
		}
	}
	
	public void Awake() {
		_trans = transform;
	}
	
	public void Start() {
		PointOfInterestManager.instance.AddShelter(this);
	}
	
	public void OnDestroy() {
		if (PointOfInterestManager.instance != null) {
			PointOfInterestManager.instance.RemoveShelter(this);
		}
	}
}
