using UnityEngine;

/// <summary>
/// Halts road spawning while something overlaps the spawn point, resuming once it leaves.
/// </summary>
public class SpawnCheck : MonoBehaviour {
	public RoadController controller;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionEnter(Collision col) {
		controller.StopSpawning();
	}
	
	void OnCollisionExit(Collision col) {
		controller.ResumeSpawning();
	}
}
