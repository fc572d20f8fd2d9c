using UnityEngine;

/// <summary>
/// The research panel. Opening the shop closes it.
/// </summary>
public class Research : MonoBehaviour {
	
	public void Close() {
		gameObject.SetActive(false);
	}
}
