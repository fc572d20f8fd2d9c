/*
 * Runs one tutorial dialog at a time. Each Open method checks that no dialog is open and that its
 * Done flag is unset, then pauses the game through EnableTutorial, records the sequence in
 * _tutorial and sets tuteState to 1. Each click on the panel's collider calls ProgressTutorial,
 * which uses _tutorial and tuteState to pick the next step method. Each step writes the next
 * tuteState, swaps the dude sprite and text, and may toggle the collider, open HUD menus or set
 * WorldController flags. The last click calls DisableTutorial, which unpauses and resets tuteState
 * to 0. CenterOnTarget and Update pan the main camera toward a world point, and Save, Load and
 * CheckSkip manage the Done flags that stop a tutorial from replaying.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {
	
	/// <summary>
	/// Each Done flag makes its Open method return at once; these twelve flags are the only state
	/// Save and Load store.
	/// </summary>
	public bool disabledDone = false;
	public bool jumperDone = false;
	public bool trafficDone = false;
	public bool introDone = false;
	public bool eticketDone = false;
	public bool carFailDone = false;
	public bool pedDone = false;
	public bool pedFailDone = false;
	public bool disabledFailDone = false;
	public bool queuesFailDone = false;
	public bool happinessFailDone = false;
	public bool populationFailDone = false;
	/// <summary>
	/// introActive stays true from OpenIntro1 until the intro's last click; neither active flag is
	/// saved.
	/// </summary>
	public bool introActive = false;
	public bool eticketActive = false;

	// Singleton pattern stuff.
	private static TutorialController _instance = null;
	/// <summary>
	/// Holds the first instance, set in Awake; OnDestroy clears it only when that same instance is
	/// destroyed.
	/// </summary>
	public static TutorialController instance {
		get { return _instance; }
	}
		
	/// <summary>
	/// True between EnableTutorial and DisableTutorial, and every Open method refuses to start
	/// while it is true.
	/// </summary>
	public bool isTutorialOpen
	{
		get{ return tutorialOpen; }
	}
														   //controlls all tutorial messages, should probably been broken into more states and objects
	public enum tutes																	//but difference would only be in the number of text sprites and strings
	{
		DISABLED,
		JUMPER,
		TRAFFIC,
		INTRO,
		ETICKET,
		CARFAIL,
		PEDFAIL,
		DISFAIL,
		QUEUEFAIL,
		HAPPINESSFAIL,
		POPFAIL,
		PED
	};

	public PauseButton pauser;
	/// <summary>
	/// The sequence ProgressTutorial is stepping through; each Open method sets it, and closing
	/// leaves it unchanged.
	/// </summary>
	private tutes _tutorial;
	/// <summary>
	/// Step within _tutorial: 1 right after an Open method, raised by each step method, and reset
	/// to 0 on close.
	/// </summary>
	public int tuteState = 0;
	public tk2dSprite tutorialDude;				//A dude!							
	public tk2dTextMesh speechText;				//Speech Bubble
	public tk2dTextMesh speechTextFlip;			//Speech Bubble 2 for the flipped state
	public tk2dTextMesh speechTextLower;		//Speech Bubble lower for the money pressing
	public tk2dTextMesh speechTextLowerFlip;		//Speech Bubble lower for the money pressing
	public tk2dSprite bubble1;
	public tk2dSprite bubble2;
	public int numberOfDudeSprites;
	private bool tutorialOpen = false;			//are we showing the tutorial
	//text content strings: set in inspector
	public string disabledTutorial;
	public string trafficRunner;
	public string trackJunmper;
	public string disabledAction;
	public string disabledAction2;
	public string trafficAction;
	public string jumperAction;
	public string jumperAction2;
	public string disabledSuccess;
	public string trafficSuccess;
	public string jumperSuccess;
	public string intro1;
	public string intro2;
	public string timetable1;
	public string timetable2;
	public string timetable3;
	public string timetable4;
	public string timetableSuccess;
	public string ped1;
	public string ped2;
	public string ped3;
	public string booth1;
	public string booth2;
	public string booth3;
	public string booth4;
	public string boothSuccess;
	public string finalIntro;
	public string eTicket1;
	public string eTicket2;
	public string eTicket3;
	public string eTicket4;
	public string carFail1;
	public string pedFail1;
	public string pedFail2;
	public string disFail1;
	public string disFail2;
	public string queueFail1;
	public string hapFail1;
	public string popFail1;
	/// <summary>
	/// Receives the clicks that advance the tutorial; steps that need the player to act in the game
	/// turn it off, so clicks on the panel do nothing until a later step turns it on.
	/// </summary>
	public Collider collider;
	//for the camera panning
	Vector3 targetDistanceVector;
	Vector3 currentDistanceVector;
	Vector3 initialPosition;
	private bool panning = false;
	/// <summary>
	/// Pan progress per real second; a pan lasts about 1/speed seconds, so speed 2 gives half a
	/// second.
	/// </summary>
	public float speed;
	private float deltaTime;
	private float lastFrame;
	/// <summary>
	/// Pan progress, counted up from 0; the pan ends once it reaches 1.
	/// </summary>
	private float timeTrack;
	//for skippin tutes
	public bool skipTutes;
	//gameobjects to open with tutes
	//Definitely contain in a function call, not here
	public GameObject infoMenu;
	public GameObject moneyMenu;
	//buttons for upgrades
	public ShopContent timetableButton;
	public ShopContent boothButton;
	private float mod = -1f;

	void Update(){								//time handling for the panning
		if(panning)
		{
			// Real time is used instead of Time.deltaTime, so the pan is unaffected by
			// Time.timeScale.
			deltaTime = Time.realtimeSinceStartup - lastFrame;
			lastFrame = Time.realtimeSinceStartup;
			timeTrack += deltaTime * speed;
			// Each frame moves the camera by the same fraction of the offset that timeTrack gains,
			// so the camera has covered about the whole offset when timeTrack reaches 1; with
			// speed 2 and 0.1 s frames, each frame adds 0.2 and the pan ends after five frames.
			// Translate works in the camera's own axes, which is why CenterOnTarget converts the
			// offset into local space.
			Camera.main.transform.Translate((targetDistanceVector)*deltaTime*speed);
			if(timeTrack >= 1.0f)
			{
				panning = false;
				WorldController.instance.panning = false;
			}

		}
	}

	void Awake(){
		// A later duplicate removes only this component through Destroy(this); its GameObject
		// stays.
		if (_instance == null) {
			_instance = this;
		} else {
			if (Debug.isDebugBuild)
				Debug.LogWarning ("An instance of TutorialController already exists on " + instance.gameObject.name + ", destroying this one.", this);
			Destroy (this);
		}
		// Only speechText and speechTextLower start visible, and each FlipDude call swaps each
		// pair.
		speechTextFlip.renderer.enabled = false;
		speechTextLowerFlip.renderer.enabled = false;
	}

	void OnDestroy() {
		if (_instance == this) {
			_instance = null;
		}
	}

	void EnableTutorial()
	{
		// These HUD menus are closed even when a tutorial is already open, before the early
		// return.
		HUDController.instance.CloseSubmenu ();
		HUDController.instance.CloseShop ();
		HUDController.instance.CloseFinance ();
		if (tutorialOpen) {
			return;
		}
		// EnableTutorial shifts the panel 10 units along local x, and DisableTutorial shifts it
		// back by the same amount; the tutorialOpen guard above stops a second Enable from
		// shifting it twice.
		pauser.Pause();
		HUDController.instance.HidePause();
		collider.enabled = true;
		tutorialDude.SetSprite (0);
		tutorialOpen = true;
		transform.Translate (new Vector3 (10.0f,0,0));
	}

	void DisableTutorial()
	{
		pauser.UnPause();
		HUDController.instance.ShowPause();
		tutorialOpen = false;
		// With tuteState at 0, no numbered step branch matches until an Open method sets it to 1
		// again.
		tuteState = 0;
		collider.enabled = false;
		transform.Translate (new Vector3 (-10.0f,0,0));
	}

	public void ProgressTutorial()
	{
		// Each branch calls the method for the next step, and that method writes the next
		// tuteState, so one click advances one step. CARFAIL, HAPPINESSFAIL, POPFAIL and QUEUEFAIL
		// close on the first click whatever tuteState holds.
		switch (_tutorial) {
		case (tutes.DISABLED):
			if (tuteState == 1) {
				ActionDisabled ();
			} else if (tuteState == 2) {
				ActionDisabled2 ();
			} else if (tuteState == 3) {
				FinalDisabled ();
			} else if (tuteState == 4) {
				disabledDone = true;
				DisableTutorial();
			}
			break;
		case (tutes.JUMPER):
			if (tuteState == 1) {
				ActionJumper ();
			} else if (tuteState == 2) {
				ActionJumper2 ();
			} else if (tuteState == 3) {
				FinalJumper ();
			} else if (tuteState == 4) {
				jumperDone = true;
				DisableTutorial();
			}
			break;
		case (tutes.TRAFFIC):
			if (tuteState == 1) {
				ActionTraffic ();
			} else if (tuteState == 2) {
				FinalTraffic ();
			} else if (tuteState == 3) {
				DisableTutorial();
			}
			break;
		case (tutes.PED):
			if (tuteState == 1) {
				OpenPed2 ();
			} else if (tuteState == 2) {
				FinalPed ();
			} else if (tuteState == 3) {
				DisableTutorial ();
			}
			break;
		case (tutes.INTRO):
			// Across the intro, bubble1 is raised 1.5 at steps 3 and 8 and lowered at steps 5 and
			// 10, so it ends where it began. FlipDude runs six times in total, an even count, so
			// the dude and the text meshes also end unflipped.
			if(tuteState == 1) {
				OpenIntro2();
				print(tuteState);
			} else if (tuteState == 2) {
				OpenTimetable1();
				print(tuteState);
			} else if (tuteState == 3) {
				OpenTimetable2();
				print(bubble1.transform.position.y+"  +  "+(bubble1.transform.position.y+5.0f));
				bubble1.transform.position = new Vector3(bubble1.transform.position.x,bubble1.transform.position.y + 1.50f,bubble1.transform.position.z);
				print ("moved");
				print(tuteState);
			} else if (tuteState == 4) {
				OpenTimetable3();
				print(tuteState);
			} else if (tuteState == 5) {
				bubble1.transform.position = new Vector3(bubble1.transform.position.x,bubble1.transform.position.y - 1.50f,bubble1.transform.position.z);
				OpenTimetable4();
				print(tuteState);
				// The game is unpaused here while the intro is still open, so the remaining intro
				// steps run with the game going.
				pauser.UnPause();
			} else if (tuteState == 6) {
				FinalTimetable();
				print(tuteState);
			} else if (tuteState == 7) {
				OpenBooth1();
				print(tuteState);
			} else if (tuteState == 8) {
				OpenBooth2();
				bubble1.transform.position = new Vector3(bubble1.transform.position.x,bubble1.transform.position.y + 1.50f,bubble1.transform.position.z);
				print(tuteState);
			} else if (tuteState == 9) {
				OpenBooth3();
				print(tuteState);
			} else if (tuteState == 10) {
				OpenBooth4();
				bubble1.transform.position = new Vector3(bubble1.transform.position.x,bubble1.transform.position.y - 1.50f,bubble1.transform.position.z);
				print(tuteState);
			} else if (tuteState == 11) {
				FinalBooth();
				print(tuteState);
			} else if (tuteState == 12) {
				print(tuteState);
				FinalIntro();
			} else if (tuteState == 13) {
				print(tuteState);
				// introDone was already set in OpenIntro1, so only the active flag needs clearing
				// here.
				introActive = false;
				DisableTutorial();
			}
			break;
		case (tutes.ETICKET):
			if (tuteState == 1) {
				Eticket2();
				// The e-ticket tutorial counts as done after its first click, not when it closes.
				eticketDone = true;
			} else if (tuteState == 2) {
				Eticket3();
			} else if (tuteState == 3) {
				Eticket4();
			} else if (tuteState == 4) {
				DisableTutorial();
			}
			break;
		case (tutes.CARFAIL):
			DisableTutorial();
			carFailDone = true;
			break;
		case (tutes.DISFAIL):
			if (tuteState == 1) {
				OpenDisFail2();
				disabledFailDone = true;
			} else if (tuteState == 2) {
				DisableTutorial();
			}
			break;
		case (tutes.PEDFAIL):
			if (tuteState == 1) {
				OpenPedFail2();
				pedFailDone = true;
			} else if (tuteState == 2) {
				DisableTutorial();
			}
			break;
		case (tutes.HAPPINESSFAIL):
			happinessFailDone = true;
			DisableTutorial();
			break;
		case (tutes.POPFAIL):
			populationFailDone = true;
			DisableTutorial();
			break;
		case (tutes.QUEUEFAIL):
			queuesFailDone = true;
			DisableTutorial();
			break;
		}
	}
	//used to give tutorial instructions
	public void OpenDisabledTutorial()
	{
		// Every Open method uses this same guard: do nothing while another tutorial is showing or
		// once this one is done.
		if (tutorialOpen || disabledDone) {
			return;
		}
		EnableTutorial();
		tuteState = 1;
		_tutorial = tutes.DISABLED;
		speechText.text = disabledTutorial;
	}



	public void ActionDisabled()
	{
		tuteState = 2;
		tutorialDude.SetSprite (1);
		collider.enabled = true;
		speechText.text = disabledAction;
	}

	public void ActionDisabled2()
	{
		tuteState = 3;
		tutorialDude.SetSprite (1);
		// With the collider off, OnMouseDown can't fire, so clicking the panel can't move this
		// step on; FinalDisabled is public and can be called directly.
		collider.enabled = false;
		WorldController.instance.activeTute = true;
		speechText.text = disabledAction2;
	}

	public void FinalDisabled()
	{
		tuteState = 4;
		tutorialDude.SetSprite (2);
		collider.enabled = true;
		// FinalDisabled turns the collider back on, so the next click closes the tutorial.
		WorldController.instance.canHit = false;
		speechText.text = disabledSuccess;
	}
	
	public void OpenJumper()
	{
		if (tutorialOpen || jumperDone) {
			return;
		}
		EnableTutorial();
		tuteState = 1;
		_tutorial = tutes.JUMPER;
		speechText.text = trackJunmper;
	}
	
	public void ActionJumper()
	{
		tuteState = 2;
		tutorialDude.SetSprite (1);
		speechText.text = jumperAction;
	}

	public void ActionJumper2()
	{
		tuteState = 3;
		tutorialDude.SetSprite (1);
		collider.enabled = false;
		print("Made active at ActionJumper2");
		WorldController.instance.activeTute = true;
		speechText.text = jumperAction2;
	}
	
	public void FinalJumper()
	{
		tuteState = 4;
		WorldController.instance.canHit = false;
		tutorialDude.SetSprite (2);
		collider.enabled = true;
		speechText.text = jumperSuccess;
	}

	public void OpenTraffic(Vector3 location)
	{
		if (tutorialOpen || trafficDone) {
			return;
		}
		EnableTutorial();
		_tutorial = tutes.TRAFFIC;
		tuteState = 1;
		speechText.text = trafficRunner;
		// The camera pans only if CenterOnTarget's raycast hits; the dialog opens either way.
		CenterOnTarget (location);
	}
	
	public void ActionTraffic()
	{
		tuteState = 2;
		tutorialDude.SetSprite (1);
		collider.enabled = false;
		WorldController.instance.activeTute = true;
		speechText.text = trafficAction;
	}
	
	public void FinalTraffic()
	{
		tuteState = 3;
		tutorialDude.SetSprite (2);
		collider.enabled = true;
		WorldController.instance.canHit = false;
		speechText.text = trafficSuccess;
		// Traffic and ped set their Done flag in their final step, while disabled and jumper set
		// theirs only when the final message is dismissed.
		trafficDone = true;
	}
	
	public void OpenPed(Vector3 location)
	{
		if (tutorialOpen || pedDone) {
			return;
		}
		EnableTutorial();
		_tutorial = tutes.PED;
		tuteState = 1;
		speechText.text = ped1;
		CenterOnTarget (location);
	}
	
	public void OpenPed2()
	{
		tuteState = 2;
		tutorialDude.SetSprite (1);
		collider.enabled = false;
		WorldController.instance.activeTute = true;
		speechText.text = ped2;
	}
	
	public void FinalPed()
	{
		tuteState = 3;
		tutorialDude.SetSprite (2);
		collider.enabled = true;
		WorldController.instance.canHit = false;
		speechText.text = ped3;
		pedDone = true;
	}

	public void OpenETicket()
	{
		if (tutorialOpen || eticketDone) {
			return;
		}
		eticketActive = true;
		EnableTutorial ();
		tutorialDude.SetSprite (0);
		_tutorial = tutes.ETICKET;
		tuteState = 1;
		speechText.text = eTicket1;
	}

	public void Eticket2()
	{
		tuteState = 2;
		tutorialDude.SetSprite (1);
		speechText.text = eTicket2;
	}

	public void Eticket3()
	{
		tuteState = 3;
		tutorialDude.SetSprite (1);
		speechText.text = eTicket3;
	}
	
	public void Eticket4()
	{
		tuteState = 4;
		tutorialDude.SetSprite (1);
		speechText.text = eTicket4;
	}
	
	public void OpenCarFail1()
	{
		if (tutorialOpen || carFailDone) {
			return;
		}
		EnableTutorial ();
		tutorialDude.SetSprite (0);
		_tutorial = tutes.CARFAIL;
		tuteState = 1;
		speechText.text = carFail1;
	}
	
	public void OpenPedFail1()
	{
		if (tutorialOpen || pedFailDone) {
			return;
		}
		EnableTutorial ();
		tutorialDude.SetSprite (0);
		_tutorial = tutes.PEDFAIL;
		tuteState = 1;
		speechText.text = pedFail1;
	}
	
	public void OpenPedFail2()
	{
		tuteState = 2;
		speechText.text = pedFail2;
	}
	
	public void OpenDisFail1()
	{
		if (tutorialOpen || disabledFailDone) {
			return;
		}
		EnableTutorial ();
		tutorialDude.SetSprite (0);
		_tutorial = tutes.DISFAIL;
		tuteState = 1;
		speechText.text = disFail1;
	}
	
	public void OpenDisFail2()
	{
		tuteState = 2;
		speechText.text = disFail2;
	}
	
	public void OpenQueueFail1()
	{
		if (tutorialOpen || queuesFailDone) {
			return;
		}
		EnableTutorial ();
		tutorialDude.SetSprite (0);
		_tutorial = tutes.QUEUEFAIL;
		tuteState = 1;
		speechText.text = queueFail1;
	}
	
	public void OpenHapFail1()
	{
		if (tutorialOpen || happinessFailDone) {
			return;
		}
		EnableTutorial ();
		tutorialDude.SetSprite (0);
		_tutorial = tutes.HAPPINESSFAIL;
		tuteState = 1;
		speechText.text = hapFail1;
	}
	
	public void OpenPopFail1()
	{
		if (tutorialOpen || populationFailDone) {
			return;
		}
		EnableTutorial ();
		tutorialDude.SetSprite (0);
		_tutorial = tutes.POPFAIL;
		tuteState = 1;
		speechText.text = popFail1;
	}

	public void OpenIntro1()
	{
		if (tutorialOpen || introDone) {
			return;
		}
		// The intro is marked done as soon as it opens.
		introDone = true;
		introActive = true;
		EnableTutorial ();
		tutorialDude.SetSprite (0);
		_tutorial = tutes.INTRO;
		tuteState = 1;
		speechText.text = intro1;
	}

	public void OpenIntro2()
	{
		tuteState = 2;
		tutorialDude.SetSprite (1);
		speechText.text = intro2;
	}

	public void OpenTimetable1()
	{
		tuteState = 3;
		// The first flip makes the flipped meshes visible, so the text goes into speechTextFlip.
		FlipDude ();
		FlipText ();
		tutorialDude.SetSprite(0);
		speechTextFlip.text = timetable1;

		WorldController.instance.activeTute = true;
	}

	public void OpenTimetable2()
	{
		tuteState = 4;
		// The second flip brings back the unflipped meshes, so this text goes into
		// speechTextLower, which is visible again.
		FlipDude ();
		UnFlipText ();
		HUDController.instance.OpenShop ();
		tutorialDude.SetSprite(0);
		speechTextLower.text = timetable2;
		WorldController.instance.canHit = false;
		WorldController.instance.activeTute = true;
	}

	public void OpenTimetable3()
	{
		tuteState = 5;
		tutorialDude.SetSprite(0);
		speechTextLower.text = timetable3;
		HUDController.instance.OpenSubmenu (infoMenu);
		WorldController.instance.canHit = false;
		WorldController.instance.activeTute = true;

	}

	public void OpenTimetable4()
	{
		tuteState = 6;
		speechTextFlip.text = timetable4;
		collider.enabled = false;
		tutorialDude.SetSprite(0);
		HUDController.instance.CloseSubmenu();
		HUDController.instance.CloseShop();
		// The tutorial makes the timetable purchase itself after closing the menus; the third flip
		// that follows makes speechTextFlip, set above, visible.
		timetableButton.Buy();
		FlipDude ();
		FlipText ();
		WorldController.instance.canHit = false;
		WorldController.instance.activeTute = true;
	}

	public void FinalTimetable()
	{
		tutorialDude.SetSprite (2);
		tuteState = 7;
		// The fourth flip returns to the unflipped view, so the success text goes into speechText.
		FlipDude ();
		UnFlipText ();
		collider.enabled = true;
		WorldController.instance.canHit = false;
		speechText.text = timetableSuccess;
	}

	public void OpenBooth1()
	{
		tutorialDude.SetSprite (0);
		tuteState = 8;
		// The fifth flip makes the flipped meshes visible again for the booth text.
		FlipDude ();
		collider.enabled = true;
		speechTextFlip.text = booth1;
	}

	public void OpenBooth2()
	{
		UnFlipText ();
		tutorialDude.SetSprite (0);
		tuteState = 9;
		HUDController.instance.OpenShop ();
		// The view is still flipped here, so the lower flipped mesh carries the text.
		speechTextLowerFlip.text = booth2;
	}

	public void OpenBooth3()
	{
		tutorialDude.SetSprite (0);
		tuteState = 10;
		HUDController.instance.OpenSubmenu (moneyMenu);
		speechTextLowerFlip.text = booth3;
	}

	public void OpenBooth4()
	{
		tutorialDude.SetSprite (0);
		tuteState = 11;
		// The booth purchase is made by the tutorial itself; the collider is then turned off for
		// this step.
		boothButton.Buy();
		HUDController.instance.CloseSubmenu();
		HUDController.instance.CloseShop();
		collider.enabled = false;
		speechTextFlip.text = booth4;
	}

	public void FinalBooth()
	{
		tutorialDude.SetSprite (2);
		tuteState = 12;
		// The sixth flip returns everything to the unflipped state, leaving speechText visible for
		// the last two messages.
		FlipDude ();
		UnFlipText ();
		collider.enabled = true;
		speechText.text = boothSuccess;
	}

	public void FinalIntro()
	{
		tutorialDude.SetSprite (2);
		speechText.text = finalIntro;
		// Step 13 makes the next click clear introActive and close the intro.
		tuteState = 13;
	}

	void OnMouseDown()
	{
		// Unity calls OnMouseDown only for a click on an enabled collider, so the collider
		// toggling in the step methods controls whether clicks advance the tutorial.
		ProgressTutorial ();
	}

	public void CenterOnTarget(Vector3 target)
	{
		// The raycast below only hits objects on the layers set in this mask.
		LayerMask mask = 512;
		Ray desired = Camera.main.ViewportPointToRay(new Vector3(0.5f,0.6f,0.0f));	//casts a ray
		RaycastHit result;

		// The ray starts from a viewport point centred horizontally and 60% of the way up; if it
		// hits nothing within 1000 units, no pan starts and no flags change.
		if (Physics.Raycast(desired, out result, 1000.0f, mask.value)) {
			panning = true;
			WorldController.instance.worldDrag = false;
			// Update clears WorldController.panning when the pan completes.
			WorldController.instance.panning = true;
			timeTrack = 0;
			lastFrame = Time.realtimeSinceStartup;
			initialPosition = Camera.main.transform.position;				//store original position
			currentDistanceVector = new Vector3(0,0,0);
			// The world offset from the point under that screen spot to the target, turned into
			// the camera's local axes to match Translate in Update.
			targetDistanceVector = Camera.main.transform.InverseTransformDirection(target - result.point);
			// Depth is zeroed so the camera slides within its view plane; y gains coef*6+1.5, so
			// coef 0.5 adds 4.5.
			targetDistanceVector = new Vector3(targetDistanceVector.x,targetDistanceVector.y + WorldController.instance.coef * 6 + 1.5f,0);
		}
	}

	/// <summary>
	/// Save stores only the Done flags; tuteState, _tutorial and the active flags are not stored,
	/// so a dialog open at save time is not restored by Load.
	/// </summary>
	public void Save()
	{
		// Keys must match Load exactly, including the spelling "HapinessFailDone", or stored
		// progress reads back under a different key.
		PlayerPrefsX.SetBool ("DisabledDone", disabledDone);
		PlayerPrefsX.SetBool ("JumperDone", jumperDone);
		PlayerPrefsX.SetBool ("TrafficDone", trafficDone);
		PlayerPrefsX.SetBool ("IntroDone", introDone);
		PlayerPrefsX.SetBool ("EticketDone", eticketDone);
		PlayerPrefsX.SetBool ("CarFailDone", carFailDone);
		PlayerPrefsX.SetBool ("PedFailDone", pedFailDone);
		PlayerPrefsX.SetBool ("DisabledFailDone", disabledFailDone);
		PlayerPrefsX.SetBool ("HapinessFailDone", happinessFailDone);
		PlayerPrefsX.SetBool ("QueueFailDone", queuesFailDone);
		PlayerPrefsX.SetBool ("PopulationFailDone", populationFailDone);
		PlayerPrefsX.SetBool ("PedDone", pedDone);
	}

	public void Load()
	{
		// Load overwrites all twelve Done flags in memory with the stored values.
		disabledDone = PlayerPrefsX.GetBool ("DisabledDone");
		jumperDone = PlayerPrefsX.GetBool ("JumperDone");
		trafficDone = PlayerPrefsX.GetBool ("TrafficDone");
		introDone = PlayerPrefsX.GetBool ("IntroDone");
		eticketDone = PlayerPrefsX.GetBool ("EticketDone");
		carFailDone = PlayerPrefsX.GetBool ("CarFailDone");
		pedFailDone = PlayerPrefsX.GetBool ("PedFailDone");
		disabledFailDone = PlayerPrefsX.GetBool ("DisabledFailDone");
		happinessFailDone = PlayerPrefsX.GetBool ("HapinessFailDone");
		queuesFailDone = PlayerPrefsX.GetBool ("QueueFailDone");
		populationFailDone = PlayerPrefsX.GetBool ("PopulationFailDone");
		pedDone = PlayerPrefsX.GetBool ("PedDone");
	}

	// The following two functions are used by the intro tutorial. They flip the dude, and text sprites so that they
	// can face the correct information (guys nose up on the left, their nose down on the right).
	private void FlipDude() {
		// Mirrors the dude across its parent's origin: with no rotation or scale, a local x of 3
		// moves by -6 and ends at -3.
		tutorialDude.FlipX = !tutorialDude.FlipX;
		tutorialDude.transform.Translate (tutorialDude.transform.localPosition.x * -2, 0.0f, 0.0f);
		bubble1.FlipX = ! bubble1.FlipX;
		bubble2.FlipX = !bubble2.FlipX;

		// bubble2 moves left 1.1 when it becomes flipped and right 1.1 when it becomes unflipped,
		// so two flips bring it back.
		if (bubble2.FlipX == true) {
			bubble2.transform.Translate(-1.1f,0,0);
		} 
		else 
		{
			bubble2.transform.Translate(1.1f,0,0);
		}

		// Toggling every renderer swaps which mesh of each normal/flipped pair is visible, so text
		// must go into the mesh that matches the current flip count.
		speechTextFlip.renderer.enabled = !speechTextFlip.renderer.enabled;
		speechText.renderer.enabled = !speechText.renderer.enabled;
		speechTextLowerFlip.renderer.enabled = !speechTextLowerFlip.renderer.enabled;
		speechTextLower.renderer.enabled = !speechTextLower.renderer.enabled;
	}

	private void FlipText() {
	}

	private void UnFlipText() {
	}

	public void CheckSkip() {
		// Only the Done flags are set; a Load that runs afterward overwrites them with the stored
		// values.
		if (skipTutes) {
			disabledDone = true;
			jumperDone = true;
			trafficDone = true;
			introDone = true;
			eticketDone = true;
			carFailDone = true;
			pedFailDone = true;
			disabledFailDone = true;
			happinessFailDone = true;
			queuesFailDone = true;
			populationFailDone = true;
			pedDone = true;
		}
	}
}
