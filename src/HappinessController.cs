/*
 * Keeps the station's happiness score, shows it on the HUD text after each change or load, and
 * stores it in PlayerPrefs. UpdateHappiness asks TutorialController for its lesson whenever the
 * result is below zero.
 */
using UnityEngine;

/// <summary>
/// The station's happiness, shown on the HUD. Going below zero opens the happiness lesson.
/// </summary>
public class HappinessController : MonoBehaviour {
	
	private const string SAVE_KEY = "Happiness.happiness";
	
	public int happiness = 0;
	public tk2dTextMesh happinessText;
	
	private static HappinessController _instance = null;
	public static HappinessController instance {
		get {
			return _instance;
		}
	}
	
	public void Awake() {
		if (_instance == null) {
			_instance = this;
		} else {
			if (Debug.isDebugBuild)
				Debug.LogWarning("An instance of HappinessController already exists on " + instance.gameObject.name + ", destroying this one.", this);
			// Only this component is removed, not its GameObject.
			Destroy(this);
		}
	}
	
	private void OnDestroy() {
		if (_instance == this) {
			_instance = null;
		}
	}
	
	void Start () {
		happinessText.text = happiness.ToString();
	}
	
	/// <summary>
	/// The change is signed: 2 plus -3 gives -1, so the tutorial call repeats on each change while
	/// the score stays negative.
	/// </summary>
	public void UpdateHappiness(int change) {
		happiness += change;
		happinessText.text = happiness.ToString();
		// The lesson itself refuses to open twice.
		if (happiness < 0) {
			TutorialController.instance.OpenHapFail1();
		}
	}
	
	public void SaveHappiness() {
		PlayerPrefs.SetInt(SAVE_KEY, happiness);
	}
	
	public void LoadHappiness() {
		// A missing key reads as PlayerPrefs' default of 0.
		happiness = PlayerPrefs.GetInt(SAVE_KEY);
		happinessText.text = happiness.ToString();
	}
}
