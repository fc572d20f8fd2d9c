/*
 * Keeps one pause toggle button alive and switches the game between paused and running. A click
 * calls Pause or UnPause, and each one updates WorldController, swaps the button sprite and sets
 * Time.timeScale. A static instance is kept so other code can reach the button.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
	
	
	
    static PauseButton _instance = null;
    public static PauseButton instance {
        get { return _instance; }
    }

    /// <summary>
    /// The first instance claims the static slot. Any later duplicate removes only this component,
    /// not its GameObject.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            if (Debug.isDebugBuild)
                Debug.LogWarning("An instance of PauseButton already exists on " + instance.gameObject.name + ", destroying this one.", this);
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
	
	bool pressing = false;
	bool paused = false;
	
	public tk2dSprite button;
	
	private bool touch=false;

	void Update () {

	}
	
	/// <summary>
	/// Pause sets all three flags and UnPause clears them together, so a click pauses when running
	/// and resumes when paused.
	/// </summary>
	public void OnMouseDown() {
		if(!pressing && !paused && !touch) Pause();
		else if(paused) UnPause();
	}

	
	public void Pause() {
		touch=true;
		pressing = true;
		paused = true;
		WorldController.instance.Pause();
		button.SetSprite("Resume");
		// The scale is set to a tiny positive value rather than exactly zero.
		Time.timeScale = 0.00000000001f;
	}
	
	public void UnPause() {
		WorldController.instance.Unpause();
		paused = false;
		pressing = false;
		touch=false;
		button.SetSprite("PauseButton");
			Time.timeScale = 1;
	}
	
	
}
