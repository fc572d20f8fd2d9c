using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Script for time and day management.
/// 
/// Time is dilated with TIME_DILATION, so a second in real time will be 2 minutes in game.
/// </summary>
public class TimeController : MonoBehaviour {
	
	/** Constant for amount of time between days. */
	private const float BETWEEN_DAYS_TIME = 3f;
	/** Constant for fade-out time */
	private const float BETWEEN_DAYS_FADE_OUT_TIME = 1f;
	/** Constant for fade-in time */
	private const float BETWEEN_DAYS_FADE_IN_TIME = 1f;
	/** Constant for amount of time between-days clock zooms between establised position and center of screen. */
	private const float BETWEEN_TIME_SHRINK_DURATION = 1f;
	/** Constant for probability that a day will have rain. */
	private const float RAIN_PROBABILITY = 0.25f;
	/** Constant for limiting the days before rain *after* the start of the day. */
	private const int MIN_DAYS_BEFORE_RAIN = 1;
	/** Constant for probability for a prominent sporting event to happen. */
	private const float SPORTING_PROBABILITY = 0.15f;
	
	/** Key for saving/loading the day count. */
	private const string DAY_COUNT_SAVE_KEY = "TimeCtrl.dayCount";
	/** Key for saving/loading the hour count. */
	private const string HOUR_SAVE_KEY = "TimeCtrl.hour";
	/** Key for saving/loading whether or not raining. */
	private const string RAIN_SAVE_KEY = "TimeCtrl.rain";
	/** Key for saving/loading whether or not a sports event is happening. */
	private const string SPORT_SAVE_KEY = "TimeCtrl.sport";
	
	/** Constant for dilating game time relative to real time. */
	public const float TIME_DILATION = 120f;
	
	/** Whether or not it's raining */
	private bool raining = false;
	/** Whether or not a major sports event is taking place */
	private bool sporting = false;
	
	/** 
	 * Public function to get if it is raining.
	 * 
	 * @return  Don't confuse with WorldController.IsRaining, this doesn't prevent
	 *          funding from being allocated.
	 */
	public bool isRaining { get { return raining; } }
	
	/** Mesh for day/time clock. */
	public tk2dTextMesh meter;
	
	/** Class holding rush-hour state. */
	public Scheduler sched;
	
	/** Class for controlling fading raining/sunny. */
	public ScreenEffectController screenEffects;
	
	/**
	 * What part of the day we're in.
	 */
	[System.Serializable]
	public enum State { MORNING, MORNING_PEAK, NOON, EVENING_PEAK, EVENING, BETWEEN_DAYS };
	public State state = State.MORNING;
	
	/** Internal representation of time */
	float seconds;
	int minutes;
	int hours = 6;
	
	/** Internal representation of day. This is for which day of the week to display. */
	int day;
	
	/** Timer for between-days scaling and position transitions. */
	float _betweenDayTimer;
	
	/** Whether or not the day has ended & EoD screen should be up. */
	public bool _dayEnded = false;
	
	/** Whether new day has started and rain-state has been made */
	public bool _newDayStarted = false;
	
	/** Counter for the number of days that have passed. */
	public int _dayCount = 0;
	
	/** Set of days of the week, used for populating clock. */
	private static readonly string[] DAYS_OF_WEEK = new string[] {
		"Sunday",
		"Monday",
		"Tuesday",
		"Wednesday",
		"Thursday",
		"Friday",
		"Saturday"
	};
	
	/** Cache for editing the text's position */
	Transform _textTransform;
	
	/** Initial scale of the text mesh. */
	Vector3 _initialScale;
	/** Initial position fo the text mesh. */
	Vector3 _initialPosition;
	
	/** Scale of the text mesh between days. */
	Vector3 _betweenDaysScale;
	/** Position of the text mesh between days. */
	Vector3 _betweenDaysPosition;
	
	/**
	 * Interface for listeners who need to notify advancing of the day & moving through states in a day.
	 */
	public interface Listener {
		void notifyTimeStateChange( State state );
	}
	
	/** Internal list of listeners */
	List<Listener> _listeners = new List<Listener>();
	
	/** Singleton pattern instance */
	private static TimeController _instance = null;
	/**
	 * Singleton instance retriever.
	 */
	public static TimeController instance {
		get {
			return _instance;
		}
	}
	/**
	 * Makes sure an existing controller doesn't exist, destroyes one if it does.
	 */
	public void Awake() {
		if( _instance == null ) {
			_instance = this;
		}
		else {
			Debug.LogWarning("An instance of TimeController already exists on " + _instance.gameObject.name + ", destroying this one", this);
			DestroyObject( instance );
			_instance = this;
		}
	}
	/**
	 * Cleans up instance.
	 */
	public void OnDestroy() {
		// Only clear the singleton if it still points here, so destroying a replaced instance
		// leaves the newer one registered.
		if( _instance == this ) {
			_instance = null;
		}
	}
	
	/**
	 * Initializes to sane values for starting day.
	 */
	public void Start() {
		_textTransform = meter.gameObject.transform;
		
		// Initialize stuff
		_initialScale = meter.scale;
		_initialPosition = _textTransform.localPosition;
		
		_betweenDaysScale = 2 * _initialScale;
		_betweenDaysPosition = _initialPosition + new Vector3( 0, -5, 0 );
		
		// Show the between-day state
		meter.text = DAYS_OF_WEEK[ day ];
		_textTransform.localPosition = _betweenDaysPosition;
		state = State.BETWEEN_DAYS;
		
		// The game opens between days with 2 s left. _dayEnded is already true, so the first day
		// gets no report and goes straight to picking weather.
		_betweenDayTimer = BETWEEN_DAYS_TIME * 2 / 3;
		_dayEnded = true;
		_newDayStarted = false;
	}
	
	/**
	 * Updates clock and day state, initializes overnight transitions.
	 */
	public void Update() {
		// do not update the time if paused
		if (WorldController.instance.PAUSED) return;
		
		// Between-day state
		if( state == State.BETWEEN_DAYS ) {
			// At 22:00 the timer starts at 3 s. Nothing happens for the first second. Below 2 s
			// the report is shown once. On later frames the weather is picked once and the clock
			// slides home over the last second. At zero the new day begins.
			_betweenDayTimer -= Time.deltaTime;
			if( _betweenDayTimer <= 0 ) {
				// Start up a new day!
				
				state = State.MORNING;
				hours = 6;
				minutes = 0;
				seconds = 0f;
				
				_dayEnded = false;
				_newDayStarted = false;
				
				// Be sure to show correct sun/rainy state at start of day
				if( isRaining ) {
					screenEffects.fadeRaining( BETWEEN_DAYS_FADE_IN_TIME );
				}
				else {
					screenEffects.fadeClear( BETWEEN_DAYS_FADE_IN_TIME );
				}
				
				notifyAll();
			}
			else if( _betweenDayTimer < BETWEEN_DAYS_TIME * 2 / 3 ) {
				// Show EoD report
				if( !_dayEnded ) {
					EndOfDayReportController.instance.showEndOfDayReport();
					_dayEnded = true;
					_newDayStarted = false;
				}
				else {
					// The clock stays at the between-days spot until 1 s is left, then moves
					// linearly. For example, 0.5 s left puts it halfway back.
					float betweenDayClockAlpha = Mathf.Clamp( _betweenDayTimer / BETWEEN_TIME_SHRINK_DURATION, 0, 1 );
					_textTransform.localPosition = Vector3.Lerp(_initialPosition, _betweenDaysPosition, betweenDayClockAlpha);
					
					// Start the new day state
					if( !_newDayStarted ) {
						// Decide the weather and sports event for the new day
						raining = _dayCount >= MIN_DAYS_BEFORE_RAIN && Random.value < RAIN_PROBABILITY;
						sporting = Random.value < SPORTING_PROBABILITY;
						
						WorldController.instance.UpdateRaining(raining);
						Spawner.instance.UpdateSportingEvent(sporting);
						
						// Day text updated here
						meter.text = DAYS_OF_WEEK[ day ];
						_newDayStarted = true;
					}
				}
			}
		}
		else {
			// Update current clock
			
			seconds += Time.deltaTime * TIME_DILATION;
			// At most one game minute is counted per frame. Any excess seconds carry over to later
			// frames. At 120× dilation, one real second is two game minutes.
			if (seconds >= 60f) {
				minutes += 1;
				seconds -= 60f;
				if (minutes >= 60) {
					minutes -= 60;
					hours += 1;
					updateState();
					// Saving runs after updateState, so the stored hour and state are the new
					// ones.
					WorldController.instance.Save();
				}

				string minStr = minutes.ToString();
				if (minutes < 10) {
					minStr = "0" + minStr;
				}

				// The text is only rewritten when the minute changes.
				meter.text = (hours.ToString("00") + ":" + minStr);
			}
		}
	}
	
	/**
	 * Subscribe a class to notifications about the time/day state.
	 * 
	 * @param l  Class to subscribe with
	 */
	public void addListener( Listener l )
	{
		// Duplicates are allowed. A listener added twice is notified twice, and Remove drops only
		// one entry.
		_listeners.Add (l);
	}
	
	/**
	 * Unsubscribe a class from notifications about the time/day state.
	 * 
	 * @param l  Class to un-subscribe.
	 */
	public void removeListener( Listener l )
	{
		_listeners.Remove (l);
	}
	
	/**
	 * Helper function for outsourcing checking the current time and calling out to day state change notifications.
	 */
	private void updateState() {
		// Each call advances at most one state and is made once per hour. The thresholds are 7, 9,
		// 16, 18 and 22.
		bool notifyAllOnReturn = false;
		
		// If time has reached the given time, change state based on new condition.
		switch (state) {
			case State.MORNING:
				if (hours >= 7) {
					notifyAllOnReturn = true;
					state = State.MORNING_PEAK;
					// The scheduler only changes at a transition, so research bought mid-peak
					// takes effect at the next one.
					if (ResearchController.instance.isPeakHourResearched) {
						sched.SetState(true);
					}
					
				}
				break;
			case State.MORNING_PEAK:
				if (hours >= 9) {
					notifyAllOnReturn = true;
					state = State.NOON;
					if (ResearchController.instance.isPeakHourResearched) {
						sched.SetState(false);
					}
					
				}
				break;
			case State.NOON:
				if (hours >= 16) {
					notifyAllOnReturn = true;
					state = State.EVENING_PEAK;
					if (ResearchController.instance.isPeakHourResearched) {
						sched.SetState(true);
					}
					
				}
				break;
			case State.EVENING_PEAK:
				if (hours >= 18) {
					notifyAllOnReturn = true;
					state = State.EVENING;
					if (ResearchController.instance.isPeakHourResearched) {
						sched.SetState(false);
					}
					
				}
				break;
			case State.EVENING:
				if (hours >= 22) {
					notifyAllOnReturn = true;
					state = State.BETWEEN_DAYS;
					_betweenDayTimer = BETWEEN_DAYS_TIME;
					
					screenEffects.fadeToBlack( BETWEEN_DAYS_FADE_OUT_TIME, true );
					
					// Update day
					day = (day + 1) % 7;
					// The counter stops at int.MaxValue instead of wrapping negative.
					if( _dayCount < int.MaxValue ) {
						_dayCount++;
					}
				}
				break;
		}
		
		// Notify if necesssary
		if (notifyAllOnReturn) {
			notifyAll();
		}
	}
	
	/**
	 * Helper function for notifying listeners about the current time/day state.
	 */
	private void notifyAll() {
		// Listeners must not add or remove listeners inside the callback, because changing a List
		// while it is enumerated throws.
		foreach (Listener l in _listeners) {
			l.notifyTimeStateChange( state );
		}
	}
	
	/**
	 * Saves current day & time state.
	 */
	public void Save()
	{
		// Only the hour is stored. Minutes and seconds are not saved.
		PlayerPrefs.SetInt (DAY_COUNT_SAVE_KEY, _dayCount);
		PlayerPrefs.SetInt (HOUR_SAVE_KEY, hours);
		PlayerPrefs.SetInt (RAIN_SAVE_KEY, raining ? 1 : 0);
		PlayerPrefs.SetInt (SPORT_SAVE_KEY, sporting ? 1 : 0);
	}
	
	/**
	 * Loads day & time state.
	 */
	public void Load()
	{
		// With no save present, this yields no rain, day count 0 and hour 6, which loads as
		// between days.
		raining = PlayerPrefs.GetInt (RAIN_SAVE_KEY, 0) == 1;
		sporting = PlayerPrefs.GetInt (SPORT_SAVE_KEY, 0) == 1;
		_dayCount = PlayerPrefs.GetInt (DAY_COUNT_SAVE_KEY, 0);

		// Validate input
		if (_dayCount < 0) {
			_dayCount = 0;
		}

		// The hour is clamped to 6–22. Both ends map to BETWEEN_DAYS.
		hours = PlayerPrefs.GetInt (HOUR_SAVE_KEY, 6);

		// Validate input
		if (hours < 6) {
			hours = 6;
		}

		if (hours > 22) {
			hours = 22;
		}

		// The weekday is derived from the day count. For example, a count of 9 gives index 2,
		// Tuesday.
		day = _dayCount % 7;
		
		// Find the state based on hour
		if (hours >= 22 || hours <= 6) {
			state = State.BETWEEN_DAYS;
		}
		else if (hours < 7) {
			state = State.MORNING;
		}
		else if (hours < 9) {
			state = State.MORNING_PEAK;
		}
		else if (hours < 16) {
			state = State.NOON;
		}
		else if (hours < 18) {
			state = State.EVENING_PEAK;
		}
		else {
			state = State.EVENING;
		}
		
		// Just in case!
		if( state == State.BETWEEN_DAYS ) {
			// Reset the finance controller for new day.
			// This is safe to do here because it just sets to default values.
			FinanceController.instance.resetAfterDay();
		}
		else {
			// Update the clock position without showing other stuff.
			_textTransform.localPosition = _initialPosition;
			
			// Already have a day set up here, so skip past that
			_dayEnded = false;
			_newDayStarted = false;
			// A timer of 0 while not between days means no report or weather roll is triggered for
			// this loaded day.
			_betweenDayTimer = 0;
			
			// Update the screen
			WorldController.instance.UpdateRaining( raining );
			Spawner.instance.UpdateSportingEvent( sporting );
			
			// Be sure to show correct sun/rainy state at start of day
			if( isRaining ) {
				screenEffects.fadeRaining( BETWEEN_DAYS_FADE_IN_TIME );
			}
			else {
				screenEffects.fadeClear( BETWEEN_DAYS_FADE_IN_TIME );
			}
		}
	}
}
