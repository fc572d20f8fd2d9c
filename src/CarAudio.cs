using UnityEngine;

public class CarAudio : MonoBehaviour {
	public AudioSource doppler1;
	public AudioSource doppler2;
	public AudioClip[] cars;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Two sources let two car sounds overlap; a third arrival while both are playing is silent.
	/// </summary>
	public void OnTriggerEnter(){
		if(!doppler1.isPlaying){
			doppler1.clip = cars[Random.Range(0, cars.Length)];
			doppler1.Play();
		} else if(!doppler2.isPlaying){
			doppler2.clip = cars[Random.Range(0, cars.Length)];
			doppler2.Play();
		}
	}
}
