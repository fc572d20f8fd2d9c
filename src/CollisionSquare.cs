/*
 * Counts overlaps between this square and objects other than its grandparent that snappingScript
 * does not treat as expanders, using one counter for both trigger and collision events. The first
 * overlap tints the square red and tells the controller it is intersecting. When the count returns
 * to zero, the square turns green and the flag is cleared.
 */
using UnityEngine;

public class CollisionSquare : MonoBehaviour {

	private bool colliding;
	public ObjectController snappingScript;
	
	private int intersections = 0;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider c){
		Debug.Log(c.gameObject.name);
		if(c.gameObject != transform.parent.parent.gameObject) {
			if(!snappingScript.isExpander(c.gameObject)){
					print("collided");
				intersections++;
				colliding = true;
				// Only the 0-to-1 step reacts: two overlaps give a count of 2 and one red tint,
				// and the square stays red until both exit.
				if(intersections == 1){
					transform.renderer.material.color = new Vector4(255,0,0,.5f);
					snappingScript.SetIntersecting(true);
				}
			}
		}
	}
	
	void OnTriggerExit(Collider c){
		if(c.gameObject != transform.parent.parent.gameObject) {
			if(!snappingScript.isExpander(c.gameObject)){
				intersections--;
				// Floored at zero so that an exit without a counted enter, such as after Reset,
				// cannot push the count negative.
				if(intersections < 0){
					intersections = 0;
				}
			
				
				if(intersections == 0){
					colliding = false;
					snappingScript.SetIntersecting(false);
					transform.renderer.material.color = new Vector4(0,255,0,.5f);
				}
			}
		}
	}
	
	void OnCollisionEnter(Collision c){
		Debug.Log(c.gameObject.name);
		if(c.gameObject != transform.parent.parent.gameObject) {
			if(!snappingScript.isExpander(c.gameObject)){
					print("collided");
				intersections++;
				colliding = true;
				if(intersections == 1){
					transform.renderer.material.color = new Vector4(255,0,0,.5f);
					snappingScript.SetIntersecting(true);
				}
			}
		}
	}
	
	public void SetController(ObjectController con){
		snappingScript = con;
	}
	
	void OnCollisionExit(Collision c){
		if(c.gameObject != transform.parent.parent.gameObject) {
			if(!snappingScript.isExpander(c.gameObject)){
				intersections--;
				if(intersections < 0){
					intersections = 0;
				}
			
				
				if(intersections == 0){
					colliding = false;
					snappingScript.SetIntersecting(false);
					transform.renderer.material.color = new Vector4(0,255,0,.5f);
				}
			}
		}
	}
	
	public bool getCollision(){
		return colliding;
	}
	
	public void initCollision(){
		print("initCollisions called");
	}
	
	public void Uncollide(){
		transform.renderer.material.color = new Vector4(0,255,0,.5f);
		colliding = false;
	}
	
	/// <summary>
	/// Clears only the count; colour, colliding and the controller's flag stay as they are.
	/// </summary>
	public void Reset(){
		intersections = 0;
	}
	
}
