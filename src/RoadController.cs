using System;
using UnityEngine;

/// <summary>
/// Spawns cars and pedestrians in both directions on independent random timers, and drives the car
/// and pedestrian booms.
/// </summary>
public class RoadController : MonoBehaviour
{
	//The start position of the car. Which never changes.
 	public GameObject firstWaypoint;
	//The start position of the car. Heading the other direction.
	public GameObject firstWaypoint2;
	public GameObject car;
	public GameObject carUp;

	private float delayMin = 2f;
	private float delayMax = 5.5f;
	private float pedDelayMin = .2f;
	private float pedDelayMax = 10.5f;
	
	private float time = -1f; 
	private float time2 = -1f; 
	/// <summary>
	/// Left at -1 so the first pedestrians spawn on the first frame. Start gives the car timers a
	/// fresh delay instead.
	/// </summary>
	private float pedTime = -1F;
	private float pedTime2 = -1F;

	private bool boomResearched;
	private bool pedBoomResearched;

	public GameObject boomgate;
	public GameObject boomgate2;
	//Each boom has two parts. One for the actual gate and another for the beam.
	public GameObject beam;
	public GameObject beam2;
	
	//Each pedestrian crossing has a boom and set of fences.
	public tk2dSprite PedBoomDown;
	public tk2dSprite PedBoomUp;
	public tk2dSprite[] fences;

	//Used when there is something that should cause all spawning to stop.
	//E.g a news event.
	private bool paused;


	private bool boomRaised = true;
	private bool up= true;
	
	//If heading from 0-2. Boom1 is going up.
	//If heading from 0-1. Boom2 is going up.
	private bool lowering1 = false;
	private bool raising1 = false;
	private bool lowering2 = false;
	private bool raising2 = false;
	
	private float trainDelay = 30f;
	private float trainDuration = 10f;			//Not used, train decides how much time he spends.
	private float trainCounter;
	
	private float trainTime = 30f;		//Basic constant of 30f. Designed for testing purposes. Can be lowered.
	private int trainsComing;
	private float beam1Rot = 0f;
	private float beam2Rot = 0f;

	private bool justResearched;

	public GameObject pedestrian;
	public GameObject pedestrian2;
	public tk2dSpriteAnimation pedAnimUp;
	public tk2dSpriteAnimation pedAnimDown;
	public GameObject pedWaypoint;
	public GameObject pedWaypoint2;
	
	//Audio.
	public AudioSource ambience;
	public AudioSource still;					//The train "still" noises. Basically just the train signal.
	public AudioSource alarm;					//The train alarm noises
	
	//Easy way to change beam rotation speed.
	private const float BEAM_SPEED = 50f;

	public bool isBoomResearched
	{
		get
		{
			return boomResearched;
		}
	}
	
	public bool isPedestrianBoomResearched
	{
		get
		{
			return pedBoomResearched;
		}
	}
	
	#region Singleton
    private static RoadController _instance = null;

    public static RoadController instance {
        get {
            return _instance;
        }
    }
    
    /// <summary>
    /// Duplicates are removed; only debug builds log a warning. Destroy(this) removes just this
    /// component, not its GameObject.
    /// </summary>
    public void Awake() {
        if (_instance == null) {
            _instance = this;
        } else {
            if (Debug.isDebugBuild)
                Debug.LogWarning("An instance of " + GetType() + " already exists on " + RoadController.instance.gameObject.name + ", destroying this one.", this);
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
    
	//Use this for initialization
	void Start ()
	{	time = UnityEngine.Random.Range(delayMin,delayMax); //inital delay for first car
		time2 = UnityEngine.Random.Range(delayMin, delayMax); 
		ambience.Play();
	}
	
	// Update is called once per frame
	void Update ()
	{
		#region Rotate beams
		//Boom1 Down
		if(lowering1)
		{
			// Beam 1 turns 1.8 times faster (90 degrees per second) to cover 90 degrees while beam
			// 2 covers 46 at 50 degrees per second, so both finish in about a second.
			beam.transform.Rotate(0,0,BEAM_SPEED*Time.deltaTime * 1.8f);
			beam1Rot+= BEAM_SPEED*Time.deltaTime * 1.8f;
			// The tracked angle lets the raise undo the same rotation, but each end can overshoot
			// by one frame's step.
			if(beam1Rot > 90)
			{
				lowering1 = false;
			}
		}
		
		//Boom1 Ups
		else if(raising1)
		{
			beam.transform.Rotate(0,0,-BEAM_SPEED * Time.deltaTime * 1.8f);
			beam1Rot-= BEAM_SPEED*Time.deltaTime * 1.8f;
			if(beam1Rot<0)
			{
				raising1 = false;
			}
		}
		
		
		//Boom2 Down
		if(lowering2)
		{
			beam2.transform.Rotate(0,0,-BEAM_SPEED*Time.deltaTime);
			beam2Rot-= BEAM_SPEED * Time.deltaTime;
			if(beam2Rot <-46)
			{
				lowering2 = false;
			}
		}
		
		//Boom2 Up
		else if(raising2)
		{
			beam2.transform.Rotate(0,0,BEAM_SPEED*Time.deltaTime);
			beam2Rot+= BEAM_SPEED * Time.deltaTime;
			if(beam2Rot > 0)
			{
				raising2 = false;
			}
		}
		#endregion
		
		#region Decrement Timers
		time -= Time.deltaTime;
		time2 -= Time.deltaTime;
		pedTime -= Time.deltaTime;
		pedTime2 -= Time.deltaTime;
		#endregion
		
		// Timers keep running while paused, so on resume each overdue stream spawns once on the
		// first frame.
		if(time < 0 && !paused)
		{
			GameObject newObject = (GameObject)Instantiate(carUp, firstWaypoint.transform.position, Quaternion.identity); 
			Car scriptCar = newObject.GetComponent("Car") as Car;
			scriptCar.Populate(firstWaypoint,this,false);
			newObject.name = "Car"; 
			time = UnityEngine.Random.Range(delayMin,delayMax);
		}
		
		if(time2 < 0 && !paused)
		{
			GameObject newObject = (GameObject)Instantiate(car, firstWaypoint2.transform.position, Quaternion.identity); 
			Car scriptCar = newObject.GetComponent("Car") as Car;
			scriptCar.Populate(firstWaypoint2,this, true);
			time2 = UnityEngine.Random.Range(delayMin,delayMax);
		}
		
		if(pedTime < 0 && !paused)
		{
			GameObject newObject = (GameObject)Instantiate(pedestrian, pedWaypoint.transform.position, Quaternion.identity); 
			Ped scriptPed = newObject.GetComponent("Ped") as Ped;
			// The integer Range excludes the upper bound, so the choice is 0, 1 or 2.
			int animChoice = UnityEngine.Random.Range(0,3);
			scriptPed.Populate(pedWaypoint,false,pedAnimUp,animChoice);
			newObject.name = "Pedestrian"; 
			// One gap in five is a long 4 to 16 seconds; otherwise it is 0.2 to 10.5 seconds.
			if(UnityEngine.Random.value < .2f)
			{
				pedTime = UnityEngine.Random.Range(4f,16f);
			}
			else
			{
				pedTime = UnityEngine.Random.Range(pedDelayMin,pedDelayMax);
			}
		}
		
		if(pedTime2 < 0 && !paused)
		{
			GameObject newObject = (GameObject)Instantiate(pedestrian, pedWaypoint2.transform.position, Quaternion.identity); 
			Ped scriptPed = newObject.GetComponent("Ped") as Ped;
			int animChoice = UnityEngine.Random.Range(0,3);
			scriptPed.Populate(pedWaypoint2,true,pedAnimDown,animChoice);
			newObject.name = "Pedestrian"; 
			if(UnityEngine.Random.value < .2f)
			{
				pedTime2 = UnityEngine.Random.Range(4f,16f);
			}
			else
			{
				pedTime2 = UnityEngine.Random.Range(pedDelayMin,pedDelayMax);
			}
		}
		
		//For testing boom stuff.
		if(Input.GetKeyDown(KeyCode.Q))
		{
			if(boomRaised)
			{
				LowerBoom();
				boomRaised = false;
			}
			else
			{
				RaiseBoom();
				boomRaised = true;
			}
		}
	}
	
	//Call to raise the boom making way for cars
	public void RaiseBoom()
	{
		// Only the last train to leave raises the boom. A raise at a count of 0 drops it to -1,
		// skips the raise and is clamped back to 0.
		trainsComing -= 1;
		if(trainsComing == 0)
		{
			raising1 = true;
			raising2 = true;
			lowering1 = false;
			lowering2 = false;
			alarm.Stop();
			still.Stop();
			ambience.Play();
			PedBoomUp.SetSprite("PedBoomUpOpen");
			PedBoomDown.SetSprite("PedBoomDownOpen");
			
			//Make all the animations appear far away.
			PedBoomUp.SortingOrder = 4;
			fences[3].SortingOrder = 4;
			fences[0].SortingOrder = -1;
			PedBoomDown.gameObject.layer = 9;
	
			//move the collider into WP3.
			boomgate.transform.Translate(0,-6,0);
			boomgate2.transform.Translate(0,-6,0);
		}
		
		if(trainsComing < 0)
		{
			trainsComing = 0;
		}
	}
	
	//Call to lower the boom and stop cars from passing till the train passes through
	//Trains variable exists for when two or more trains are coming in at the same time.
	//Should avoid the boom from being lifted at the wrong time.
	public void LowerBoom()
	{
		trainsComing ++;
		// justResearched reruns the lowering once after research, so the alarm starts even if the
		// boom is already down.
		if(trainsComing == 1 || justResearched)
		{
			justResearched = false;
			raising1 = false;
			raising2 = false;
			lowering1 = true;
			lowering2 = true;
			PedBoomUp.SetSprite("PedBoomUpClosed");
			PedBoomDown.SetSprite("PedBoomDownClosed");
				
			//Setup sorting orders so the fences only appear 
			//when it should be in front of the train.
			fences[3].SortingOrder = 0;
			fences[0].SortingOrder = 1;
			PedBoomDown.gameObject.layer = 0;
			PedBoomUp.SortingOrder = 2;

			// The gate colliders are already up when the lowering is only rerun after research.
			if(trainsComing == 1)
			{
				boomgate.transform.Translate(0,6,0);
				boomgate2.transform.Translate(0,6,0);
			}
			
			// Alarm sounds only play once the boom has been researched.
			if(boomResearched)
			{
				alarm.Play();
				still.Play();
				ambience.Stop();
			}
		}
	}
	
	public void researchBooms()
	{
		boomResearched = true;
		justResearched = true;
	}
	
	public void ResearchPedBooms()
	{
		// The pedestrian boom and fences stay hidden until researched.
		PedBoomUp.renderer.enabled = true;
		PedBoomDown.renderer.enabled = true;
		foreach(tk2dSprite fence in fences)
		{
			fence.renderer.enabled = true;
		}
		pedBoomResearched = true;
	}
	
	public void StopSpawning()
	{
		paused = true;
	}
	
	public void ResumeSpawning()
	{
		paused = false;
	}
}
