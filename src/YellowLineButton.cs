/*
 * Shows a pressed sprite when clicked, then restores the normal sprite on the next mouse release.
 */
using UnityEngine;

public class YellowLineButton : MonoBehaviour {
    private bool pressed = false;
    public tk2dSprite button;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // The release is checked anywhere on screen, so letting go off the button still resets it.
        if (pressed == true && Input.GetMouseButtonUp(0))
        {
            pressed = false;
            button.SetSprite("BuyYellowLine");
            
        }
	}

    public GameObject[] lines;

    public void OnMouseDown()
    {
        if (pressed == false)
        {
            pressed = true;
            button.SetSprite("BuyYellowLinePress");
        }
    }
}
