using UnityEngine;

/// <summary>
/// Sits on every placeable facility beside its usable, chair or shelter. A tap selects it and
/// starts a drag across the floor, snapped to the grid's cells; a drop on a spot a CollisionSquare
/// reports as overlapping sends it back to where the drag began.
/// </summary>
public class ObjectController : MonoBehaviour {
	
	public FocusPulse pulse;
	public GameObject[] expanders; // own objects the collision squares must not count
	
	private GFRectGrid grid;
	private float sellPrice;
	private bool offered; // bought and still waiting on the plate
	private bool dragging = false;
	private bool intersecting = false;
	private Vector3 dragStartPosition;
	
	/// <summary>
	/// Quarter turns to the right, 0 to 3. StationLoader replays them with RotateRight.
	/// </summary>
	private int rotationState = 0;
	
	// Update is called once per frame
	void Update () {
		if(dragging) {
			// Only the floor (layer 9) is hit, so the facility slides along it at its own height.
			LayerMask mask = 1 << 9;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, 1000.0f, mask)) {
				// Snaps to the centre of the grid cell under the pointer.
				Vector3 cell = grid.WorldToGrid(hit.point);
				cell = new Vector3(Mathf.Floor(cell.x) + 0.5f, cell.y, Mathf.Floor(cell.z) + 0.5f);
				Vector3 snapped = grid.GridToWorld(cell);
				transform.position = new Vector3(snapped.x, transform.position.y, snapped.z);
			}
		}
	}
	
	/// <summary>
	/// A facility sold before it was placed frees the plate.
	/// </summary>
	void OnDestroy() {
		if(offered && ObjectPlate.instance != null) {
			ObjectPlate.instance.itemOffered = false;
		}
	}
	
	/// <summary>
	/// Reached from WorldController's click raycast.
	/// </summary>
	public void TouchIt() {
		// Another selected facility is let go first, so only one pulses at a time.
		if(WorldController.instance.GetSelected() != gameObject) {
			WorldController.instance.DropSelection();
		}
		WorldController.instance.SetSelection(gameObject);
		dragging = true;
		dragStartPosition = transform.position;
	}
	
	/// <summary>
	/// Called on every release while this is selected; only a running drag is ended.
	/// </summary>
	public void StopDrag() {
		if(!dragging) {
			return;
		}
		dragging = false;
		if(intersecting) {
			transform.position = dragStartPosition;
		} else {
			SendMessage("NotifyDragStopped", SendMessageOptions.DontRequireReceiver);
			if(offered) {
				offered = false;
				ObjectPlate.instance.itemOffered = false;
			}
		}
	}
	
	public void SetIntersecting(bool intersect) {
		intersecting = intersect;
	}
	
	public void RotateRight() {
		transform.Rotate(0, 90, 0, Space.World);
		rotationState = (rotationState + 1) % 4;
		SendMessage("NotifyRotated", SendMessageOptions.DontRequireReceiver);
	}
	
	public void RotateLeft() {
		transform.Rotate(0, -90, 0, Space.World);
		rotationState = (rotationState + 3) % 4;
		SendMessage("NotifyRotated", SendMessageOptions.DontRequireReceiver);
	}
	
	public int GetRotationState() {
		return rotationState;
	}
	
	/// <summary>
	/// Called right after the facility is created, before its Start.
	/// </summary>
	public void populateScripts(GFRectGrid g, float price, bool isOffered) {
		grid = g;
		sellPrice = price;
		offered = isOffered;
		foreach(CollisionSquare square in GetComponentsInChildren<CollisionSquare>()) {
			square.SetController(this);
		}
	}
	
	public float getSellPrice() {
		return sellPrice;
	}
	
	public void startPulse() {
		pulse.StartPulse();
	}
	
	public void stopPulse() {
		pulse.StopPulse();
	}
	
	public void SelectChair() {
		Chair chair = GetComponent<Chair>();
		if(chair != null) {
			chair.StartPulse();
		}
	}
	
	public void DeselectChair() {
		Chair chair = GetComponent<Chair>();
		if(chair != null) {
			chair.StopPulse();
		}
	}
	
	/// <summary>
	/// A dropped selection no longer follows the pointer.
	/// </summary>
	public void Unselect() {
		dragging = false;
	}
	
	public bool isExpander(GameObject obj) {
		foreach(GameObject expander in expanders) {
			if(expander == obj) {
				return true;
			}
		}
		return false;
	}
}
