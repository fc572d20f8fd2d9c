using UnityEngine;

/// <summary>
/// Places the object on its grid cell with the y so its base rests at the grid's y zero, using half
/// its world height.
/// </summary>
public class SnapToGrid : MonoBehaviour {

	public GFGrid grid;
	
	// Use this for initialization
	void Start () {
		transform.position = CalculateOffsetY();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	Vector3 CalculateOffsetY(){
		Vector3 pos = grid.WorldToGrid(transform.position);
		pos.y = 0.5f*transform.lossyScale.y;
		return grid.GridToWorld(pos);
	}
}
