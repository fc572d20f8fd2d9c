/*
 * Hides the parent's child named Sprite while this object is inside a trigger, and shows it again
 * on leaving.
 */
using UnityEngine;

public class AgentInvis : MonoBehaviour {
	private GameObject sprite;
	
	void Start () {
		sprite = transform.parent.FindChild("Sprite").gameObject;
	}
	
	private void OnTriggerEnter()
	{
		sprite.renderer.enabled = false;
	}
	
	private void OnTriggerExit()
	{
		sprite.renderer.enabled = true;
	}
}
