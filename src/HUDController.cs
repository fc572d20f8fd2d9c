using UnityEngine;

/// <summary>
/// Sits on the HUD camera and shows and hides the HUD's panels. Panels are shown and hidden with
/// SetActive; the shop slides through its ShopController and the finance panel slides by
/// financeOffset, so that its sliders stay active to receive loaded values. One submenu is open at
/// a time.
/// </summary>
public class HUDController : MonoBehaviour {
	
	public ShopController shop;
	public GameObject[] submenus;
	public GameObject financePanel;
	public Vector3 financeOffset; // how far the finance panel slides into view
	public GameObject dailyReport;
	public GameObject bankruptScreen;
	public GameObject mainMenu;
	public GameObject pauseButton;
	
	private GameObject openSubmenu = null;
	private bool financeOpen = false;
	private bool reportClosing = false;
	
	private static HUDController _instance = null;
	public static HUDController instance {
		get {
			return _instance;
		}
	}
	
	public void Awake() {
		if (_instance == null) {
			_instance = this;
		} else {
			if (Debug.isDebugBuild)
				Debug.LogWarning("An instance of HUDController already exists on " + instance.gameObject.name + ", destroying this one.", this);
			Destroy(this);
		}
	}
	
	private void OnDestroy() {
		if (_instance == this) {
			_instance = null;
		}
	}
	
	/// <summary>
	/// Panels start hidden, after their own scripts have woken. The main menu stays up.
	/// </summary>
	void Start () {
		foreach(GameObject menu in submenus) {
			menu.SetActive(false);
		}
		dailyReport.SetActive(false);
		bankruptScreen.SetActive(false);
	}
	
	public void OpenShop() {
		// Also closes the research panel.
		WorldController.instance.OpenShop();
	}
	
	public void CloseShop() {
		shop.closeShop();
	}
	
	public void OpenSubmenu(GameObject menu) {
		CloseSubmenu();
		menu.SetActive(true);
		openSubmenu = menu;
	}
	
	public void CloseSubmenu() {
		if(openSubmenu != null) {
			openSubmenu.SetActive(false);
			openSubmenu = null;
		}
	}
	
	public void OpenFinance() {
		if(!financeOpen) {
			financePanel.transform.position += financeOffset;
			financeOpen = true;
		}
	}
	
	public void CloseFinance() {
		if(financeOpen) {
			financePanel.transform.position -= financeOffset;
			financeOpen = false;
		}
	}
	
	public void OpenDailyReport() {
		dailyReport.SetActive(true);
	}
	
	/// <summary>
	/// Closing the report finishes the day: the figures reset and play resumes. The report is hidden
	/// when the press is released, so that its back button sees the release.
	/// </summary>
	public void CloseDailyReport() {
		reportClosing = true;
		EndOfDayReportController.instance.finishEndOfDayReport();
	}
	
	void LateUpdate() {
		if(reportClosing && Input.GetMouseButtonUp(0)) {
			reportClosing = false;
			dailyReport.SetActive(false);
		}
	}
	
	/// <summary>
	/// The game stays paused until Try again, with the pause button hidden.
	/// </summary>
	public void OpenBankrupt() {
		bankruptScreen.SetActive(true);
		PauseButton.instance.Pause();
		HidePause();
	}
	
	public void CloseMainMenu() {
		mainMenu.SetActive(false);
	}
	
	public void HidePause() {
		pauseButton.SetActive(false);
	}
	
	public void ShowPause() {
		pauseButton.SetActive(true);
	}
	
	public bool UIIsOpen() {
		return shop.isOpen || openSubmenu != null || financeOpen;
	}
	
	/// <summary>
	/// Closes everything when anything is open, else opens the shop. At the intro's shop steps the
	/// shop stays open: the press that moved the intro on has just opened it.
	/// </summary>
	public void HitShopButton() {
		TutorialController tutorial = TutorialController.instance;
		if(tutorial.introActive && (tutorial.tuteState == 4 || tutorial.tuteState == 9)) {
			return;
		}
		if(UIIsOpen()) {
			CloseSubmenu();
			CloseShop();
			CloseFinance();
		} else {
			OpenShop();
		}
	}
}
