/*
 * Drives a camera-facing pop above an object in several modes, all set by Start methods and reset
 * by Stop methods or by the fade. Modes are: a coin or fare pop that rises and fades, a warning
 * icon that blinks, a frustrated animation, a platform label and a red cost figure. Awake hides
 * the object. StartWarningPop and StartFrustratedPop activate it themselves, while callers of the
 * other Start methods must activate it.
 */
using UnityEngine;

public class Pop : MonoBehaviour {
	bool popping = false;
	tk2dTextMesh text;
	public tk2dSprite face;
	public tk2dSpriteAnimator animator;
	/// <summary>
	/// 0 means no warning; 1 and 2 record which warning sprite is currently shown.
	/// </summary>
	int warning = 0;
	bool frustrated = false;

	private const string WARNING_SPRITE_1 = "JumpWarning";
	private const string WARNING_SPRITE_2 = "JumpWarning2";

	private const float WARNING_TOGGLE_TIME = 0.5f;

	private Transform _transform;
    private Vector3 _initialPosition;
    private float _animTimer;

	public void Awake () {
        _transform = transform;
		face = _transform.FindChild("Icon").transform.GetComponent<tk2dSprite>();
		text = _transform.GetComponent<tk2dTextMesh>();
		gameObject.SetActive(false);
    }

	public void Start () {
		// Start runs on first activation, so this records the local position the fade resets to.
		_initialPosition = _transform.localPosition;
	}
	
	private void Update () {
		if (popping) {
			_transform.LookAt(Camera.main.transform.position);
			// LookAt points the forward axis at the camera; the 180 degree turn makes the front of
			// the pop face it.
			_transform.Rotate (new Vector3 (0f, 180f, 0f));
			if(warning > 0) {
				_animTimer -= Time.deltaTime;
				// Toggles every 0.5 s between the two warning sprites, going 1 to 2 to 1.
				if(_animTimer < 0){
                    _animTimer = WARNING_TOGGLE_TIME;
					if(warning == 1) {
						face.SetSprite(WARNING_SPRITE_2);
						warning = 2;
					} else {
						face.SetSprite(WARNING_SPRITE_1);
						warning = 1;
					}
				}
			} else if(!frustrated){
				_transform.Translate (new Vector3 (0, Time.deltaTime * 0.5f, 0));
				// Alpha drops 1 per second, so opaque text fades in about 1 s while rising about
				// 0.5 units.
				text.color = new Color (text.color.r, text.color.g, text.color.b, text.color.a - Time.deltaTime);
				if (text.color.a <= 0) {
					// Font, colour, position and face visibility are restored for reuse before the
					// pop hides itself.
					text.font = WorldController.instance.GetGreenFont ();
					text.color = Color.white;
					_transform.localPosition = _initialPosition;
					popping = false;
					face.gameObject.SetActive(true);
					gameObject.SetActive (false);
				}
			}
		}
	}

	public void StartPop(tk2dTextMesh t, bool f){
		text = t;
		popping = true;
		face.SetSprite ("Coin");

		if (f){
			// Random.value lies in 0 to 1. With a fine chance of 0.25, about one in four such pops
			// charges a fine, and the rest count as fare evaders.
			if (UnityEngine.Random.value < WorldController.instance.GetFineChance())
			{
				float fine = WorldController.instance.GetFine();
				WorldController.instance.addMoney(fine);
                FinanceController.instance.UpdateFine(fine);
				_transform.FindChild("FineText").gameObject.SetActive(true);
				_transform.FindChild("FineText").GetComponent<FineText>().startPop();
			} else {
				EndOfDayReportController.instance.addFareEvader();
			}
		}

		_transform.LookAt(Camera.main.transform.position);
		_transform.Rotate (new Vector3 (0f, 180f, 0f));
	}

	public void StartHappyPop(tk2dTextMesh t, string f) {
		face.SetSprite(f);
		popping = true;
		text = t;
		
		_transform.LookAt(Camera.main.transform.position);
		_transform.Rotate(new Vector3(0f, 180f, 0f));
	}

	public void StartWarningPop() {
		face.SetSprite(WARNING_SPRITE_1);
		popping = true;
        warning = 1;
        _animTimer = WARNING_TOGGLE_TIME;
        gameObject.SetActive(true);

		_transform.LookAt(Camera.main.transform.position);
		_transform.Rotate(new Vector3(0f, 180f, 0f));
	}

	public void StopWarningPop() {
		popping = false;
		warning = 0;
        _animTimer = 0;
		gameObject.SetActive (false);
	}

	/// <summary>
	/// The face is hidden for the label; the fade branch shows it again.
	/// </summary>
	public void StartInfoPop(int i, tk2dTextMesh t){
		popping = true;
		text = t;
		text.text = "Platform " + i;
		face.gameObject.SetActive(false);
		_transform.LookAt(Camera.main.transform.position);
		_transform.Rotate (new Vector3 (0f, 180f, 0f));
	}
	
	public void StartFrustratedPop(){
		gameObject.SetActive(true);
		popping = true;
		frustrated = true;
		animator.Play();
		_transform.LookAt(Camera.main.transform.position);
		_transform.Rotate (new Vector3 (0f, 180f, 0f));
	}

	public void StopFrustratedPop(){
		face.gameObject.GetComponent<tk2dSpriteAnimator>().Stop();
		popping = false;
		frustrated = false;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Clears every mode flag at once, whichever mode is active.
	/// </summary>
	public void StopAllPops() {
		popping = false;
        warning = 0;
        frustrated = false;
        _animTimer = 0;
        gameObject.SetActive(false);
	}

	public void StartTrainPop(float cost){
		text.text = cost.ToString();
		popping = true;
		text.font = WorldController.instance.GetRedFont ();
		// Queue 4000 is Unity's overlay queue, so the cost text draws after ordinary geometry.
		text.renderer.material.renderQueue = 4000;
		_transform.LookAt(Camera.main.transform.position);
		_transform.Rotate (new Vector3 (0f, 180f, 0f));
	}
}
