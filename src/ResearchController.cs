using UnityEngine;

/// <summary>
/// Keeps which techs are researched, applies them, and saves them in PlayerPrefs.
/// </summary>
public class ResearchController : MonoBehaviour {
	
	/// <summary>
	/// Each tech is saved under SAVE_KEY_PREFIX and its name, e.g. "Research.ETICKET".
	/// </summary>
	public enum Tech { ETICKET, PEAK_HOUR, TICKETERS, YELLOW_LINE, BOOM_GATES, PED_BOOMS };
	
	private const string SAVE_KEY_PREFIX = "Research.";
	
	private bool[] researched = new bool[System.Enum.GetValues(typeof(Tech)).Length];
	
	private static ResearchController _instance = null;
	public static ResearchController instance {
		get {
			return _instance;
		}
	}
	
	public void Awake() {
		if (_instance == null) {
			_instance = this;
		} else {
			if (Debug.isDebugBuild)
				Debug.LogWarning("An instance of ResearchController already exists on " + instance.gameObject.name + ", destroying this one.", this);
			Destroy(this);
		}
	}
	
	private void OnDestroy() {
		if (_instance == this) {
			_instance = null;
		}
	}
	
	public bool isPeakHourResearched {
		get { return isResearched(Tech.PEAK_HOUR); }
	}
	
	public bool isTicketersResearched {
		get { return isResearched(Tech.TICKETERS); }
	}
	
	public bool isYellowLineResearched {
		get { return isResearched(Tech.YELLOW_LINE); }
	}
	
	public bool isResearched(Tech tech) {
		return researched[(int)tech];
	}
	
	public void Research(Tech tech) {
		researched[(int)tech] = true;
		apply(tech);
	}
	
	/// <summary>
	/// The safety techs are the yellow line and the two kinds of boom.
	/// </summary>
	public int GetSafetyTech() {
		int count = 0;
		if (isResearched(Tech.YELLOW_LINE)) {
			count++;
		}
		if (isResearched(Tech.BOOM_GATES)) {
			count++;
		}
		if (isResearched(Tech.PED_BOOMS)) {
			count++;
		}
		return count;
	}
	
	public void Save() {
		for (int i = 0; i < researched.Length; i++) {
			PlayerPrefsX.SetBool(SAVE_KEY_PREFIX + (Tech)i, researched[i]);
		}
	}
	
	/// <summary>
	/// Techs saved as researched are applied again.
	/// </summary>
	public void Load() {
		for (int i = 0; i < researched.Length; i++) {
			researched[i] = PlayerPrefsX.GetBool(SAVE_KEY_PREFIX + (Tech)i);
			if (researched[i]) {
				apply((Tech)i);
			}
		}
	}
	
	/// <summary>
	/// The e-ticket unlocks the touch-on machine's card and the booms change at once; the other techs
	/// are read where they matter.
	/// </summary>
	private void apply(Tech tech) {
		switch (tech) {
			case Tech.ETICKET:
				StationLoader.instance.touchOnMachineButton.Research();
				break;
			case Tech.BOOM_GATES:
				RoadController.instance.researchBooms();
				break;
			case Tech.PED_BOOMS:
				RoadController.instance.ResearchPedBooms();
				break;
		}
	}
}
