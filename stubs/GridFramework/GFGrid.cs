// Stand-in for Grid Framework's GFGrid (the plug-in can't be had here): a grid component converting between
// world and grid coordinates.
using UnityEngine;

public abstract class GFGrid : MonoBehaviour {
	public abstract Vector3 WorldToGrid(Vector3 world);
	public abstract Vector3 GridToWorld(Vector3 grid);
}
