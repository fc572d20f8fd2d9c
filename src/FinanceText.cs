/*
 * Holds a reference to an entry object; startup does nothing.
 */
using UnityEngine;

public class FinanceText : MonoBehaviour {
	public GameObject entry;
	
	void Start () {
		
	}
}
