// Stand-in for Grid Framework's GFRectGrid (the plug-in can't be had here): a rectangular grid with its origin
// at its transform's position and cells of size spacing (rotation ignored).
using UnityEngine;

public class GFRectGrid : GFGrid {
	public Vector3 spacing = Vector3.one;

	public override Vector3 WorldToGrid(Vector3 world) {
		Vector3 d = world - transform.position;
		return new Vector3(d.x / spacing.x, d.y / spacing.y, d.z / spacing.z);
	}

	public override Vector3 GridToWorld(Vector3 grid) {
		return transform.position + new Vector3(grid.x * spacing.x, grid.y * spacing.y, grid.z * spacing.z);
	}
}
