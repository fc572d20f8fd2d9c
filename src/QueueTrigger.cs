/*
 * A MonoBehaviour with empty Start and Update, adding no per-frame behaviour.
 */
using UnityEngine;

public class QueueTrigger : MonoBehaviour {

	void Start() {
	
	}
	
	void Update() {
	
	}
}
