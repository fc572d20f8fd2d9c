/*
 * Background click target: on press or touch it drops the selection and starts a WorldController
 * camera drag.
 */
using UnityEngine;

public class WorldDrag : MonoBehaviour {
    private void OnMouseDown()
    {
        WorldController.instance.DropSelection();
        WorldController.instance.worldDrag = true;
	}

    public void TouchIt()
    {
        WorldController.instance.DropSelection();
        WorldController.instance.StartDrag();
    }
}
