using UnityEngine;

/// <summary>
/// Plays its attached AudioSource once on start.
/// </summary>
public class StandaloneSound : MonoBehaviour {
	bool playing = false;
	// Use this for initialization
	void Start () {
		audio.Play();
		playing = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(playing && !audio.isPlaying){
		}
	}
}
