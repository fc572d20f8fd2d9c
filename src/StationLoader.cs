/*
 * Rebuilds saved station objects when a game is loaded. Load finds the grid component on the world
 * controller and calls loadObjects for each of eight shop items, each with its own save-key
 * prefix. loadObjects reads saved positions and rotations and hands each pair to loadObject.
 * loadObject instantiates the item's prefab, sets up its ObjectController and turns the object
 * into place. Restored objects sell back for three quarters of their shop cost.
 */
using UnityEngine;

public class StationLoader : MonoBehaviour {

	/// <summary>
    /// The shop content buttons.
    /// 
    /// When creating new ones, add a public ShopContent varible,
    /// Set in the inspector, and then a loadObjects call below.
    /// </summary>
	public ShopContent timetableButton;
	public ShopContent ticketBoothButton;
	public ShopContent touchOnMachineButton;
	public ShopContent vendingMachineButton;
	public ShopContent toiletButton;
	public ShopContent topUpButton;
	public ShopContent chairButton;
	public ShopContent shelterButton;
	

	/// <summary>
    /// Static, singleton access to this object.
    /// </summary>
	private static StationLoader _instance = null;
	public static StationLoader instance {
		get {
            return _instance;
        }
	}	

	public void Awake() {
        if (_instance == null) {
            _instance = this;
        } 
        else {
            if (UnityEngine.Debug.isDebugBuild)
                UnityEngine.Debug.LogWarning(
                "An instance of StationLoader already exists on " + 
                instance.gameObject.name + ", destroying this one.", 
                this);
            Destroy(this);
        }
    }

    private void OnDestroy() {
        if (_instance == this) {
            _instance = null;
        }
    }

	
	public void Load()
	{
		// The component is looked up by type name; the result is null if the world object has no
		// GFRectGrid.
		GFRectGrid grid = WorldController.instance.gameObject.GetComponent("GFRectGrid") as GFRectGrid;
		
		// A cost of 100 gives a sell price of 75. Each prefix selects the keys PREFIX_POSITIONS
		// and PREFIX_ROTATIONS that loadObjects reads.
		loadObjects(timetableButton.item, "SAVE_TIMETABLE", grid, timetableButton.cost * 0.75f);
		loadObjects(ticketBoothButton.item, "SAVE_TICKET_BOOTH", grid, ticketBoothButton.cost * 0.75f);
		loadObjects(touchOnMachineButton.item, "SAVE_TOUCH_ON", grid, touchOnMachineButton.cost * 0.75f);
		loadObjects(vendingMachineButton.item, "SAVE_VENDING", grid, vendingMachineButton.cost * 0.75f);
		loadObjects(toiletButton.item, "SAVE_TOILET", grid, toiletButton.cost * 0.75f);
		loadObjects(topUpButton.item, "SAVE_TOP_UP", grid, topUpButton.cost * 0.75f);
		loadObjects(chairButton.item, "SAVE_CHAIR", grid, chairButton.cost * 0.75f);
		loadObjects(shelterButton.item, "SAVE_SHELTER", grid, shelterButton.cost * 0.75f);
	}
	
	private void loadObjects(GameObject prefab, string prefix, GFRectGrid grid, float sellPrice)
	{
		Vector3[] locations = PlayerPrefsX.GetVector3Array(prefix+"_POSITIONS");
		int[] rotations = PlayerPrefsX.GetIntArray(prefix+"_ROTATIONS");
		// Positions and rotations pair up by index; entries beyond the shorter array are ignored.
		for (int i = 0; i < locations.Length && i < rotations.Length; i++)
		{
			loadObject(prefab, locations[i], rotations[i], grid, sellPrice);
		}
	}
	
	private void loadObject(GameObject prefab, Vector3 location, int rotation, GFRectGrid grid, float sellPrice) {
		GameObject instantiatedObject = Instantiate(prefab, location, Quaternion.identity) as GameObject;
        ObjectController objectController = instantiatedObject.GetComponent<ObjectController>();
		objectController.populateScripts(grid, sellPrice, false);
		// Replaces the "(Clone)" suffix Unity gives instantiated objects with the prefab's plain
		// name.
		instantiatedObject.name = prefab.name;
		// The saved value is taken modulo 4 and sent as that many RotateRight messages: 6 becomes
		// 2 messages, while a negative value stays negative and sends none.
		rotation = rotation % 4;
		while (rotation > 0) {
			instantiatedObject.SendMessage("RotateRight");
			rotation--;
		}
	}
}
