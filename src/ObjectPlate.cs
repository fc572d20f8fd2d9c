using UnityEngine;

/// <summary>
/// Where a bought facility waits, selected, until the player places it. The shop button sells back
/// a facility still waiting here.
/// </summary>
public class ObjectPlate : MonoBehaviour {
	
	public bool itemOffered = false;
	
	private GameObject plateItem;
	private float plateCost;
	
	private static ObjectPlate _instance = null;
	public static ObjectPlate instance {
		get {
			return _instance;
		}
	}
	
	public void Awake() {
		if (_instance == null) {
			_instance = this;
		} else {
			if (Debug.isDebugBuild)
				Debug.LogWarning("An instance of ObjectPlate already exists on " + instance.gameObject.name + ", destroying this one.", this);
			Destroy(this);
		}
	}
	
	private void OnDestroy() {
		if (_instance == this) {
			_instance = null;
		}
	}
	
	/// <summary>
	/// Pays for the item and puts it on the plate. It sells later for 75% of the cost.
	/// </summary>
	public void SetPlate(string objectName, float cost, GameObject item) {
		WorldController.instance.takeMoney(cost);
		// Recorded as a negative amount, as TechButton does.
		FinanceController.instance.UpdateStuffBought(-1*cost);
		
		GFRectGrid grid = WorldController.instance.gameObject.GetComponent("GFRectGrid") as GFRectGrid;
		plateItem = Instantiate(item, transform.position, Quaternion.identity) as GameObject;
		plateItem.name = objectName;
		plateItem.GetComponent<ObjectController>().populateScripts(grid, cost * 0.75f, true);
		plateCost = cost;
		itemOffered = true;
		
		WorldController.instance.DropSelection();
		WorldController.instance.SetSelection(plateItem);
	}
	
	/// <summary>
	/// Gives back the whole cost and takes the purchase off the day's figures.
	/// </summary>
	public void SellPlate() {
		WorldController.instance.addMoney(plateCost);
		FinanceController.instance.UpdateStuffBought(plateCost);
		WorldController.instance.DropSelection();
		Destroy(plateItem);
		itemOffered = false;
	}
}
