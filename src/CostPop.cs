/*
 * Spawns a copy of popObject as a child at this object's origin and writes the fine into its first
 * child text mesh.
 */
using UnityEngine;

public class CostPop : MonoBehaviour {

	public GameObject popObject;

	public void SpawnPop(float fine){
		GameObject go = Instantiate(popObject) as GameObject;
		go.transform.parent = gameObject.transform;
		
		go.transform.localPosition = Vector3.zero;
		
		tk2dTextMesh text = go.GetComponentInChildren<tk2dTextMesh>();
		text.text = fine.ToString();
	}
}
