using UnityEngine;

/// <summary>
/// Halts road spawning while something overlaps the spawn point, resuming once it leaves.
/// </summary>
public class SpawnCheck : MonoBehaviour {
	public RoadController controller;
	// how many objects overlap the spawn point
	private int overlaps;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionEnter(Collision col) {
		overlaps++;
		controller.StopSpawning();
	}
	
	void OnCollisionExit(Collision col) {
		overlaps--;
		if(overlaps == 0) {
			controller.ResumeSpawning();
		}
	}
}
