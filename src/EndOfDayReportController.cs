/*
 * Shows a paused end-of-day summary. showEndOfDayReport copies the day's figures from
 * FinanceController into text meshes, rates the day in stars and opens the HUD report, after which
 * Update lights the stars one by one. finishEndOfDayReport clears this class's counters and zeroes
 * FinanceController's totals, so the figures must be copied before it runs.
 */
using UnityEngine;

public class EndOfDayReportController : MonoBehaviour
{
	
	
	private int _safetyIncidents = 0;
	private int _nearMisses = 0;
	private int _fareEvaders = 0;
	private const string NUMBER_FORMAT = "0.00";
	
	//Star variables
	public tk2dSprite[] stars;
	private float timeToNextStar = 1f;
	private const float initialDelay = 1f;
	private const float starDelay = 1f;
	private int starsToTurn = 0;
	private float countdown = 0f;
	private int starTrack = 0;
	private bool firstFrame = true;
	private float deltaTime;
	private float lastFrame;
	
	//Text stuff
	public tk2dTextMesh accidents;
	public tk2dTextMesh stuffBought;
	public tk2dTextMesh trains;
	public tk2dTextMesh exTotal;

	public tk2dTextMesh eTickets;
	public tk2dTextMesh paper;
	public tk2dTextMesh stuffSold;
	public tk2dTextMesh fines;
	public tk2dTextMesh vending;
	public tk2dTextMesh inTotal;
	
	
	private bool _isReportOpen = false	;
	
	
	private static EndOfDayReportController _instance = null;
	public static EndOfDayReportController instance {
		get {
			return _instance;
		}
	}
	
	public void Awake () {
		if(_instance == null)
            _instance = this;
        else
        {
            // When a second component wakes, the existing one is destroyed and this newer one
            // becomes the instance.
            Debug.LogWarning("An instance of EndOfWeekReportController already exists on " + instance.gameObject.name + ", destroying this one", this);
            Destroy(instance);
            _instance = this;
        }
	}
	
	public void OnDestroy () {
		if(_instance == this)
            _instance = null;
	}

	
	void Start () {
	    
	}
	
	void Update () {
		if(starsToTurn > 0){
		
			// The first frame after opening only records a timestamp, so time spent before the
			// report opened is not counted toward the first star.
			if(firstFrame){
				firstFrame = false;
				lastFrame = Time.realtimeSinceStartup;
				return;
			}
			// realtimeSinceStartup is unaffected by Time.timeScale, so the reveal keeps advancing
			// while the game is paused.
			deltaTime = (Time.realtimeSinceStartup - lastFrame);
			lastFrame = Time.realtimeSinceStartup;
		
			countdown -= deltaTime;
			
			// Both delays are 1, so the first star lights about 1 s after opening and each later
			// one about 1 s apart; any overshoot below zero is dropped when the countdown is
			// reset.
			if(countdown < 0f){
				stars[starTrack].SetSprite("Star");
				starsToTurn -= 1;
				starTrack += 1;
				countdown = starDelay;
			}
		}
	}
	
	public void showEndOfDayReport(){
		// The open flag makes repeat calls do nothing, so a second call cannot restart the reveal
		// or reread the totals.
		if(!_isReportOpen) {
			_isReportOpen = true;

			accidents.text = FinanceController.instance.GetAccidentsExpenditure().ToString(NUMBER_FORMAT);
			stuffBought.text = FinanceController.instance.GetStuffBought().ToString(NUMBER_FORMAT);
			trains.text = FinanceController.instance.GetTrainsExpenditure().ToString(NUMBER_FORMAT);
			exTotal.text = FinanceController.instance.GetTotalExpenditure().ToString(NUMBER_FORMAT);

			eTickets.text = FinanceController.instance.GetETicketIncome().ToString(NUMBER_FORMAT);
			paper.text = FinanceController.instance.GetPaperTicketIncome().ToString(NUMBER_FORMAT);
			stuffSold.text = FinanceController.instance.GetSoldIncome().ToString(NUMBER_FORMAT);
			fines.text = FinanceController.instance.GetFineIncome().ToString(NUMBER_FORMAT);
			vending.text = FinanceController.instance.GetVendingIncome().ToString(NUMBER_FORMAT);
			inTotal.text = FinanceController.instance.GetTotalIncome().ToString(NUMBER_FORMAT);
			
			print(_safetyIncidents);
			starsToTurn = calculateStars();
			foreach(tk2dSprite star in stars){
				star.SetSprite("NoStar");
			}
			
			countdown = initialDelay;
			starTrack = 0;
			firstFrame = true;
			
			HUDController.instance.OpenDailyReport();
			
			PauseButton.instance.Pause();
		}
	}
	public void finishEndOfDayReport(){
		if(_isReportOpen){
			_safetyIncidents = 0;
			_nearMisses = 0;
			_fareEvaders = 0;
			PauseButton.instance.UnPause();
			FinanceController.instance.resetAfterDay ();
			_isReportOpen = false;
		}
	}
	
	public void addSafetyIncidient (){
        _safetyIncidents += 1;
    }
	
    public void addNearMiss (){
        _nearMisses += 1;
    }

    public void addFareEvader (){
        _fareEvaders += 1;
    }
	
	public int calculateStars ()
    {
		// _safetyIncidents / 2 is integer division done before rounding, so 5 incidents remove 2
		// stars and 1 incident removes none; the result is then capped at the number of star
		// sprites and floored at 0.
		int starsMath = 3 + Mathf.CeilToInt(ResearchController.instance.GetSafetyTech()/2)
				- Mathf.CeilToInt(_safetyIncidents / 2);
        // At most as many stars as the report shows.
        starsMath = Mathf.Min(starsMath, stars.Length);
        if(starsMath > 0)
		    return starsMath;
			else
			return 0;
    }

}
