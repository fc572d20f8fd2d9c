/*
 * A draggable slider that maps the handle's local x in -0.4..0.4 to a value from 0 to 100. It
 * tints the handle between green and red and sends "SliderValue" to its own GameObject on each
 * change. Start applies startPosition unless SetBar has already run.
 */
using UnityEngine;
public class SliderBar : MonoBehaviour {
	public GameObject bar;
	float lowerLimit = 0;
	float upperLimit = 1;
	public float percentageValue = 0;	
	public Camera sliderCam;
	LayerMask mask;
	private bool dragging = false;
	public GameObject handle;
	public Renderer handleCol;
	public Color green;
	public Color red;
	private Color diff;
	private Color baseCol;
	public bool reverse;
	public float startPosition;
	bool loaded = false;
	/// <summary>
	/// The limits and colours are set here so that a SetBar call made before Start works.
	/// </summary>
	void Awake(){
		if(reverse){
			baseCol = red;
			diff = (green-red);
		}else{
			baseCol = green;
			diff = (red - green);
		}
		lowerLimit = -0.4f;
		upperLimit = 0.4f;
		mask = 1<<15;
	}
	// Use this for initialization
	void Start () {
		if(!loaded){
			SetBar(startPosition);
		}
	}
	
	void OnMouseDown(){
		dragging = true;
	}
	
	public void SetBar(float v){
		
		handle.transform.localPosition = new Vector3(lowerLimit, 0, -0.7f);
		// The handle moves from lowerLimit by a share of the 0.8 range. For example, v = 50 gives
		// -0.4 + 0.4 = 0.
		handle.transform.Translate((upperLimit-lowerLimit)*(v/100), 0, 0, Space.Self);
		percentageValue = v;
		// At 0 the colour is baseCol, and at 100 it is baseCol + diff, the other colour. reverse
		// swaps which end is green.
		handleCol.material.color = new Color(baseCol.r + diff.r*(percentageValue/100), baseCol.g + diff.g*(percentageValue/100), baseCol.b + diff.b*(percentageValue/100));
		gameObject.SendMessage("SliderValue", percentageValue);
		loaded = true;
	}
	void Update () {
		if(dragging){
			if(Input.GetMouseButtonUp(0)){
				dragging = false;
			}else{
		        Ray ray = sliderCam.ScreenPointToRay(Input.mousePosition);
		      
				RaycastHit hit;
				// The handle only moves while the ray hits a layer-15 collider; dragging ends on
				// mouse release.
				if (Physics.Raycast(ray, out hit, 100.0f, mask)){
					float handlePos = transform.InverseTransformPoint(hit.point).x;
					
					handle.transform.localPosition = new Vector3(handlePos, handle.transform.localPosition.y, handle.transform.localPosition.z);
					
					if(handle.transform.localPosition.x<lowerLimit){
						handle.transform.localPosition = new Vector3(lowerLimit, handle.transform.localPosition.y, handle.transform.localPosition.z);
					}else if(handle.transform.localPosition.x>upperLimit){
						handle.transform.localPosition = new Vector3(upperLimit, handle.transform.localPosition.y, handle.transform.localPosition.z);
					}
					
					// This is the inverse of SetBar. For example, x = 0.2 gives (0.2 + 0.4) / 0.8
					// × 100 = 75.
					percentageValue = ((handle.transform.localPosition.x)-lowerLimit)/(upperLimit-lowerLimit)*100;
					gameObject.SendMessage("SliderValue", percentageValue);
					
					handleCol.material.color = new Color(baseCol.r + diff.r*(percentageValue/100), baseCol.g + diff.g*(percentageValue/100), baseCol.b + diff.b*(percentageValue/100));
				}
			}
		}
	}
}
