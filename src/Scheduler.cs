using System;
using UnityEngine;

/// <summary>
/// Sends trains to platforms in turn, one every normal or peak interval, but only once the spawn
/// requirements are met.
/// </summary>
public class Scheduler : MonoBehaviour
{
	[Serializable]
	public class PlatformData
	{
		public Vector3[] doorLocations;
		public Vector3 waitOffset;
		public float jumpIncidentLocationZ;
	}

	[Serializable]
	public class WaypointWrapper
	{
		public GameObject[] waypoints;
	}

	public PlatformData[] platformData;

	public RoadController traffic;

	//Prefabs of the trains.
	public GameObject train;
	public GameObject trainUp;
	public WaypointWrapper[] Rails;		//Declares the train paths for each of the platforms.

	#region Singleton
    private static Scheduler _instance = null;

    public static Scheduler instance {
        get {
            return _instance;
        }
    }
    
    private void Awake() {
        if (_instance == null) {
            _instance = this;
        } else {
            if (Debug.isDebugBuild)
                Debug.LogWarning("An instance of " + GetType() + " already exists on " + Scheduler.instance.gameObject.name + ", destroying this one.", this);
            Destroy(this);
        }
    }
    
    private void OnDestroy() {
        // If this is the singleton instance, null it out.
        if (_instance == this) {
            _instance = null;
        }

    }
    #endregion
	
	//Variable Declarations
	public RoadController road;
	private Platform[] _platforms;
	
	//Declare initial trains intervals so can be easily changed.
	private float _trainInterval = 20f;
	private float _peakTrainInterval = 15f;
	
	//Initial timer variable.
	private float _timer;
	
	//Two states between trains intervals, peakhour and not.
	private bool peakHour = false;
	
	//Platform selection so trains don't appear too often on the same platform
	private int _lastPlatform;		//Keeps track of the last platform.

	public float trainInterval
	{
		get{return _trainInterval;}
		set{_trainInterval = value;}
	}

	public void Start ()
	{
		_timer = _trainInterval;
		initPlatforms();
		//Initial platform an intial setup is done.
		_lastPlatform = UnityEngine.Random.Range(0, _platforms.Length);
	}
	
	public void Update()
	{
		//Only do things if there are atleast entrances to trigger a train.
		if (PointOfInterestManager.instance.isMinimumSpawnRequirementsMet())
		{
			_timer -= Time.deltaTime;
			
			if (_timer < 0)
			{
				// If the platform is still reserved, the next platform is tried on the following frame.
				Platform platform = getPlatformForNextTrain();
				
				// When the platform is reserved, the timer stays negative and the next platform in
				// turn is tried on the next frame.
				if (platform != null && ! platform.isReserved)
				{
					TrainArrive(platform);
					
					if (! peakHour)
					{
						_timer = _trainInterval;
					}
					else
					{
						_timer = _peakTrainInterval;
					}
				}
			}
		}
	}
	
	//Instantiates a train 50:50 chance it will be a train for up or down. Then passes it a waypoints array that is appropiate based on the platform specified in the argument.
	private void TrainArrive(Platform p)
	{
		// Decide if this train will travel up or down the looping sections.
		bool up = UnityEngine.Random.value < 0.5f;
		
		// Train Heading Down
		if (up)
		{
			GameObject newObject = (GameObject)Instantiate(trainUp, p.waypoint3.transform.position, Quaternion.identity);
			Train scriptTrain = newObject.GetComponent("Train") as Train;
			scriptTrain.Populate(p.waypoint4, p.waypoint1, p.waypoint2, road, p);
		}
		
		// Train Heading Up.
		else
		{
			GameObject newObject = (GameObject)Instantiate(train, p.waypoint1.transform.position, Quaternion.identity);
			Train scriptTrain = newObject.GetComponent("Train") as Train;
			scriptTrain.Populate(p.waypoint2, p.waypoint3, p.waypoint4 , road, p);
		}
	}
	
	public void SetFreq(float freq)
	{
		// freq 50 gives 50/20-0.5 = 2, 80-20 = 60 seconds and a peak of 30. Mathf.Round sends .5
		// to even, so freq 100 gives round(4.5) = 4 and an interval of 40.
		_trainInterval = 80 - Mathf.Round(((freq/20) - .5F))*10;
		_peakTrainInterval = _trainInterval/2;
	}
	
	public void SetPeakFreq(float freq)
	{
		// Works out to 90 - 0.6*freq: freq 0 gives 90, freq 100 gives 30. SetFreq overwrites this,
		// so call it after SetFreq.
		_peakTrainInterval = 75 - ((freq/100)*60)+15; 
	}
	
	public void SetState(bool p)
	{
		peakHour = p;
	}

	// Returns null if the platforms have not been set up yet.
	public Platform getPlatform()
	{
		// Picks at random, not in the round-robin order trains use.
		if (_platforms == null)
		{
			return null;
		}
		
		int p = UnityEngine.Random.Range(0, _platforms.Length);
		return _platforms[p];
	}

	public Platform[] getAllPlatforms()
	{
		initPlatforms();
		return _platforms;
	}
	
	public int getPlatformCount()
	{
		initPlatforms();
		return _platforms.Length;
	}
	
	private void initPlatforms()
	{
		
		if (_platforms == null)
		{
			_platforms = new Platform[platformData.Length];
			
			for (int i = 0; i < platformData.Length; i++)
			{
				// Rails needs an entry per platformData entry, each with at least four waypoints.
				_platforms[i] = new Platform(i, platformData[i].doorLocations, platformData[i].waitOffset, Rails[i].waypoints[0], Rails[i].waypoints[1], Rails[i].waypoints[2], Rails[i].waypoints[3], platformData[i].jumpIncidentLocationZ);
			}

			// Cleared so setup runs only once. The data cannot be read after this.
			platformData = null;
		}
	}
	
	private Platform getPlatformForNextTrain()
	{
		// Increments the previous platform value using a modulo operator... forcing the 'index' of the previous platform back to the start once it's exceeded the platform limit.
		_lastPlatform = (_lastPlatform + 1) % _platforms.Length;
		return _platforms[_lastPlatform];
	}

	public void SpawnTrain()
	{
		// The train still waits for the spawn requirements and a free platform.
		_timer = -.1f; // Lets make the timer negative, enabling the update called to spawn a train.
	}
}
