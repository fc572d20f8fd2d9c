/*
 * Runs the main scene: a static instance that other scripts reach through `instance`, the player's
 * wallet, the selected object and the camera's pan and zoom. Awake registers the instance and
 * reads the saved-game flag. Update loads saved state once play is unpaused, then handles pinch
 * zoom, camera dragging, mouse release and arrow-key rotation. LateUpdate turns a press into a
 * raycast that either sends "TouchIt" to the object hit or starts a world drag. Save and Load pass
 * the work on to other controllers' singletons. Getters serve prices, fines, happiness values,
 * audio clips and sprite assets to other scripts.
 */
using UnityEngine;
using System;

/// <summary>
/// Holds one row of prices so a table of arrays can be edited in the inspector; GetPrice reads
/// entries 0 to 2 of the row chosen by priceRating.
/// </summary>
[Serializable]
public class PriceWrapper
{
    public float[] prices;
}
public class WorldController : MonoBehaviour
{
    private const float CAMERA_PAN_LIMIT = 50f;
    /// <summary>
    /// ZOOM_MAX minus ZOOM_MIN is 13.5, the divisor UpdateZoom uses to map the orthographic size
    /// onto 0..1.
    /// </summary>
    public const float ZOOM_MAX = 16f;
    public const float ZOOM_MIN = 2.5f;
    /// <summary>
    /// Pan bounds at the largest and smallest zoom; UpdateZoom interpolates between each MIN and
    /// MAX pair.
    /// </summary>
    public Vector3 MAX_UPPER_ZOOM_LIMITS;
    public Vector3 MIN_UPPER_ZOOM_LIMITS;
    public Vector3 MAX_LOWER_ZOOM_LIMITS;
    public Vector3 MIN_LOWER_ZOOM_LIMITS;
    private Vector3 upperPanCoefficients;
    private Vector3 lowerPanCoefficients;
    /// <summary>
    /// Bounds for the current zoom, recomputed by each UpdateZoom call.
    /// </summary>
    private Vector3 upperPanLimit;
    private Vector3 lowerPanLimit;
    private float zoomCoefficient;

    /// <summary>
    /// True while the camera follows the pointer. StartDrag and WorldDrag set it; mouse release, a
    /// pinch, SetSelection and an ended touch clear it.
    /// </summary>
    public bool worldDrag;
    private bool pinching;
    public Research research;
    public Camera groundCam;
    public bool resetProgress;

    #region Layer Masks and Raycasts
    private LayerMask generalMask;
    private LayerMask hudMask;
    private LayerMask soundPlane = 0x02000000;
    #endregion
    #region Touch/Drag Parameters
    private Vector3 touchPos;
    /// <summary>
    /// Change in orthographic size applied on each frame that counts as a pinch.
    /// </summary>
    private float speed = 0.8f;
    public float MINSCALE = 2f;
    public float MAXSCALE = 5f;
    public float MAXSCALEPC = 10f;
    public float minPinchSpeed = 0.4f;
    /// <summary>
    /// Dead band in pixels around a pinch: with 1, a frame zooms out when the finger gap shrinks or
    /// stays the same, and zooms in when it grows by more than 2 pixels.
    /// </summary>
    public float varianceInDistances = 1f;
    private float touchDelta = 0.0f;
    private Vector2 prevDist = new Vector2(0, 0);
    private Vector2 curDist = new Vector2(0, 0);
    public tk2dTextMesh walletText;
    /// <summary>
    /// Set by HitUI and cleared after every press in LateUpdate, so it swallows exactly one world
    /// click.
    /// </summary>
    private bool hitUI;
    #endregion
    #region Touch and Drag Methods
    private Touch touch;
    /// <summary>
    /// Pointer position from the previous drag frame; each drag step moves the camera by the
    /// difference from it.
    /// </summary>
    private Vector3 trackDrag = new Vector3(0f, 0f, 0f);
    private float speedTouch0 = 0.0f;
    private float speedTouch1 = 0.0f;
    /// <summary>
    /// 0 at ZOOM_MIN and 1 at ZOOM_MAX.
    /// </summary>
    public float coef = 1f;
    private void Awake()
    {
        hudMask = 0x00008C00;

        Screen.orientation = ScreenOrientation.LandscapeLeft;
        // When a second controller wakes, the older component is destroyed and the static instance
        // points to the newest one.
        if (_instance != null)
        {
            Destroy(_instance);
        }
        _instance = this;
        this.isSaveData = PlayerPrefsX.GetBool("isSaveData");
    }
    #endregion

    public GameObject listener;


    // Use this for initialization
    void Start()
    {
        PauseButton.instance.Pause();
        upperPanCoefficients = (MAX_UPPER_ZOOM_LIMITS - MIN_UPPER_ZOOM_LIMITS);
        lowerPanCoefficients = (MAX_LOWER_ZOOM_LIMITS - MIN_LOWER_ZOOM_LIMITS);
        zoomCoefficient = 0.135f;
        initialCameraPos = Camera.main.transform.localPosition;
        // Combined layer bits used by the click raycasts in LateUpdate.
        generalMask = 0x100 | 0x800 | 0x400 | 0x8000 | 0x10000 | 0x40000000;
        wallet = startingMoney;
        // "n2" gives two decimals with group separators, such as 1234.5 shown as "1,234.50" in an
        // English culture.
        walletText.text = wallet.ToString("n2");
        worldDrag = false;
        selectColour = new Vector4(0.0f, 249.0f, 0.0f, 0.7f);
        RaycastHit hit;
        Vector3 fwd = Camera.main.transform.TransformDirection(Vector3.forward);
        // Casts up to 500 units along the camera's view against soundPlane and moves the listener
        // object to the hit point; if nothing is hit, it stays where it is.
        if (Physics.Raycast(Camera.main.transform.position, fwd, out hit, 500, soundPlane))
        {
            listener.transform.position = hit.point;
        }

        SPLASH.transform.Translate(0, 0, 2);

    }

    private float fineAmount = 200f;
    /// <summary>
    /// Row of priceTable; GetHappiness returns 2 minus it, so 0 gives 2, 1 gives 1 and 2 gives 0.
    /// </summary>
    private int priceRating = 1;

    public float vendingPrice = 5f;
    public int vendingHappiness = 2;

    public int toiletHappiness = 2;
    public int shelterHappiness = 2;
    public int chairHappiness = 2;
    public string[] carColours = new string[] { "White", "Black", "Green", "Blue", "Orange", "Red" };

    // Update is called once per frame
    void Update()
    {
        // Saved data is loaded once, when play first goes on, unless Play has cleared it.
        if (isSaveData && !PAUSED)
        {
            // The flag is cleared before loading, so this branch runs at most once, even if Load
            // throws partway through.
            isSaveData = false;
            if (PlayerPrefsX.GetBool("isSaveData"))
            {
                Load();
                HUDController.instance.CloseMainMenu();
            }
        }

        // Only the first two touches are read; a pinch also ends any world drag.
        if (Input.touchCount >= 2)
        {
            print("pinching");
            worldDrag = false;
            pinching = true;


            curDist = Input.GetTouch(0).position - Input.GetTouch(1).position; //current distance between finger touches
            // Rebuilds the previous finger gap by subtracting each touch's movement this frame
            // from its position.
            prevDist = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition); //difference in previous locations using delta positions
            touchDelta = curDist.magnitude - prevDist.magnitude;
            // Speeds are in pixels per second, so a finger that did not move has speed 0, is below
            // minPinchSpeed and blocks the zoom.
            speedTouch0 = Input.GetTouch(0).deltaPosition.magnitude / Input.GetTouch(0).deltaTime;
            speedTouch1 = Input.GetTouch(1).deltaPosition.magnitude / Input.GetTouch(1).deltaTime;
            // Fingers closing zooms out. For example, size 10 plus speed 0.8 becomes 10.8, and the
            // result is clamped to 2.5..16.
            if ((touchDelta + varianceInDistances) <= 1f && speedTouch0 > minPinchSpeed && speedTouch1 > minPinchSpeed)
            {
                print(Camera.main.orthographicSize + speed);
                Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize + speed, ZOOM_MIN, ZOOM_MAX);
                // The ground camera is given the same size so both cameras frame the same area.
                groundCam.orthographicSize = Camera.main.orthographicSize;
                // Re-clamps the camera to the pan bounds for the new zoom.
                UpdateZoom();

            }
            else if ((touchDelta - varianceInDistances) > 1f && speedTouch0 > minPinchSpeed && speedTouch1 > minPinchSpeed)
            {
                print(Camera.main.orthographicSize - speed);
                Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize - speed, ZOOM_MIN, ZOOM_MAX);
                groundCam.orthographicSize = Camera.main.orthographicSize;
                UpdateZoom();

            }

        }

        if (worldDrag && !panning)
        {
            Vector3 pos = Input.mousePosition;
            pos.z = 0.00000001f;

            // An orthographic camera shows twice its size in world units vertically. With a height
            // of 1080 and a size of 10, that is 54 pixels per unit, so a 108-pixel drag moves 2
            // units.
            float pixelsPerUnit = Screen.height / (Camera.main.orthographicSize * 2f);

            Vector2 dragDifference = new Vector2(pos.x - trackDrag.x, pos.y - trackDrag.y);

            dragDifference /= pixelsPerUnit;
            // The movement is negated so the world appears to follow the finger; z is always reset
            // to 0.
            Vector3 newPos = new Vector3(-dragDifference.x + Camera.main.transform.localPosition.x, -dragDifference.y + Camera.main.transform.localPosition.y, 0.0f);
            // Fixed clamp of ±25 on x and ±15 on y, applied to localPosition regardless of zoom.
            if (-dragDifference.x + Camera.main.transform.localPosition.x < -25.0f)
            {
                newPos.x = -25.0f;
            }
            else if (-dragDifference.x + Camera.main.transform.localPosition.x > 25.0f)
            {
                newPos.x = 25.0f;
            }
            if (-dragDifference.y + Camera.main.transform.localPosition.y < -15.0f)
            {
                newPos.y = -15.0f;
            }
            else if (-dragDifference.y + Camera.main.transform.localPosition.y > 15.0f)
            {
                newPos.y = 15.0f;
            }

            Camera.main.transform.localPosition = newPos;

            // Storing the current position means the next frame measures only new movement.
            trackDrag = pos;
        }


        if (Input.GetMouseButtonUp(0))
        {
            GetPrice();
            if (selection != null)
            {
                (selection.GetComponent("ObjectController") as ObjectController).StopDrag();
            }
            if (worldDrag)
            {
                worldDrag = false;
            }
        }



        // Everything below is skipped while paused.
        if (PAUSED)
        {
            return;
        }

        if (Input.anyKey)
        {
            // Rotation goes to the objController's GameObject, so objController must belong to the
            // current selection.
            if (selection != null && Input.GetKeyDown(KeyCode.LeftArrow))
            {
                objController.gameObject.SendMessage("RotateLeft");
            }
            else if (selection != null && Input.GetKeyDown(KeyCode.RightArrow))
            {
                objController.gameObject.SendMessage("RotateRight");
            }
        }

    }

    /// <summary>
    /// Always rounded to cents by addMoney and takeMoney.
    /// </summary>
    private float wallet;
    public ShopController shop;

    /// <summary>
    /// Press handling runs after every Update has finished. It raycasts only when no UI press was
    /// flagged and either play is running or canHit lets clicks through the pause.
    /// </summary>
    private void LateUpdate()
    {

        if (Input.GetMouseButtonDown(0))
        {
            if (!hitUI)
            {
                if (PAUSED == false || canHit == true)
                {
                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit, 10000, generalMask))
                    {
                        GameObject target = hit.collider.gameObject;
                        if (target.GetComponent<Shelter>() != null)
                        {

                            // A shelter can cover passengers, so the ray continues from the
                            // shelter's hit point. The first high-priority passenger in the
                            // returned array wins, and RaycastAll does not sort its results by
                            // distance.
                            RaycastHit[] hits2 = Physics.RaycastAll(hit.point, ray.direction, 10000, generalMask);

                            foreach (RaycastHit hit2 in hits2)
                            {
                                GameObject target2 = hit2.collider.gameObject;
                                PassengerAI p = target2.GetComponent<PassengerAI>();
                                if (p != null && p.isHighClickPriority())
                                {
                                    target = target2;
                                    print("Switching to second object, " + target.name);
                                    break;
                                }

                            }
                        }

                        // DontRequireReceiver lets objects without a TouchIt method be hit without
                        // an error.
                        target.SendMessage("TouchIt", SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        // A press on empty space, where no mask layer is hit, drags the world.
                        StartDrag();
                    }
                }
            }

            // The first press after a tutorial step opens clicks during a pause. It is set after
            // the raycast check, so that press itself is not let through.
            if (activeTute == true)
            {
                canHit = true;
                activeTute = false;
            }
            // HitUI must be called in the same frame, before this runs, for the press to be
            // ignored.
            hitUI = false;



        }
        // Ends a drag when the touch recorded by StartDrag reports Ended.
        if (worldDrag == true && touch.phase == TouchPhase.Ended)
        {
            worldDrag = false;
        }


    }

    public bool activeTute;
    public bool canHit;
    public void Pause()
    {
        PAUSED = true;
    }
    public void Unpause()
    {
        PAUSED = false;
    }

    /// <summary>
    /// Interpolates the pan bounds by zoom. For example, a size of 9.25 gives coef 0.5, which puts
    /// the bounds halfway between MIN and MAX. This clamps the world position, while the drag code
    /// clamps localPosition.
    /// </summary>
    public void UpdateZoom()
    {
        coef = (Camera.main.orthographicSize - ZOOM_MIN) / 13.5f;
        upperPanLimit = (MAX_UPPER_ZOOM_LIMITS - MIN_UPPER_ZOOM_LIMITS) * coef + MIN_UPPER_ZOOM_LIMITS;
        lowerPanLimit = (MAX_LOWER_ZOOM_LIMITS - MIN_LOWER_ZOOM_LIMITS) * coef + MIN_LOWER_ZOOM_LIMITS;

        Vector3 val = Camera.main.transform.position;

        val.x = Mathf.Clamp(val.x, lowerPanLimit.x, upperPanLimit.x);
        val.y = Mathf.Clamp(val.y, lowerPanLimit.y, upperPanLimit.y);
        val.z = Mathf.Clamp(val.z, lowerPanLimit.z, upperPanLimit.z);

        Camera.main.transform.position = val;
    }

    /// <summary>
    /// Each controller restores its own state; the wallet comes last, read from "money".
    /// </summary>
    public void Load()
    {
        Spawner.instance.Load();
        TutorialController.instance.Load();
        ResearchController.instance.Load();
        StationLoader.instance.Load();
        FinanceController.instance.LoadGame();
        HappinessController.instance.LoadHappiness();
        TimeController.instance.Load();
        LoadCurrencies();
    }

    /// <summary>
    /// Writes every controller's state and the wallet, then sets "isSaveData" so the next Awake and
    /// Update will load it.
    /// </summary>
    public void Save()
    {

        Spawner.instance.Save();
        TutorialController.instance.Save();
        ResearchController.instance.Save();
        PointOfInterestManager.instance.save();
        HappinessController.instance.SaveHappiness();
        FinanceController.instance.SaveGame();
        TimeController.instance.Save();
        PlayerPrefs.SetFloat("money", wallet);
        PlayerPrefsX.SetBool("isSaveData", true);
    }

    public void rotateLeft()
    {
        objController.gameObject.SendMessage("RotateLeft");
    }

    public void rotateRight()
    {
        objController.gameObject.SendMessage("RotateRight");
    }

    /// <summary>
    /// Credits the sell price and records it as a sale. Destroy takes effect at the end of the
    /// frame, so DropSelection still finds the selection and unselects it.
    /// </summary>
    public void sellObject()
    {
        float money = objController.getSellPrice();
        instance.addMoney(money);
        FinanceController.instance.UpdateSold(money);
        Destroy(selection);
        DropSelection();
    }
    #region HUD_LinkMethods
    public void OpenFinance()
    {
    }

    /// <summary>
    /// Opening the shop also closes research; if the shop is already open, nothing happens.
    /// </summary>
    public void OpenShop()
    {
        if (!shop.isOpen)
        {
            shop.openShop();
            research.Close();
        }
        else
        {
        }
    }
    #endregion
    public void UpdateRaining(bool rain)
    {
        if (rain)
        {
            rainSource.Play();
        }
        else
        {
            rainSource.Stop();
        }


    }
    /// <summary>
    /// Touching this controller's object counts as touching empty world: the selection is dropped
    /// and a drag starts unless one is already running.
    /// </summary>
    public void TouchIt()
    {

        DropSelection();
        if (!worldDrag)
        {
            StartDrag();
        }
    }

    public void HitUI()
    {
        hitUI = true;
    }

    private Vector3 initialCameraPos;
    /// <summary>
    /// trackDrag starts at the current pointer so the first drag frame moves nothing; the last
    /// touch in the Began phase is kept for the end check in LateUpdate.
    /// </summary>
    public void StartDrag()
    {
        Vector3 pos = Input.mousePosition;
        pos.z = 0.00000001f;
        trackDrag = pos;
        DropSelection();
        worldDrag = true;
        foreach (Touch touch2 in Input.touches)
        {
            if (touch2.phase == TouchPhase.Began)
            {
                touch = touch2;
            }

        }

    }
    public bool PAUSED = false;
    /// <summary>
    /// While true, Update does not move the camera by dragging.
    /// </summary>
    public bool panning = false;

    public GameObject GetSelected()
    {
        return selection;
    }
    private void MoveWorld()
    {

    }

    /*
     *  Shop
     */

    public CostPop costPop;

    /*
     *      Price
     */

    public void setPrice(int p)
    {
        priceRating = p;
        happiness = 1 - p;
    }

    public PriceWrapper[] priceTable;
    private int happiness;
    public float GetPrice()
    {
        // The integer Range excludes its upper bound, giving 0, 1 or 2, so each row needs at least
        // three prices.
        int random = UnityEngine.Random.Range(0, 3);
        return priceTable[priceRating].prices[random];
    }

    public int GetHappiness()
    {
        return 2 - priceRating;
    }

    /*
     *      Fines
     */

    private const float TICKETERS_FINE_CHANCE = 0.5f;
    private const float BASE_FINE_CHANCE = 0.0f;

    /// <summary>
    /// Fines have a 0.5 chance once ticketers are researched and 0 otherwise.
    /// </summary>
    public float GetFineChance()
    {
        if (ResearchController.instance.isTicketersResearched)
        {
            return TICKETERS_FINE_CHANCE;
        }
        return BASE_FINE_CHANCE;
    }

    public void setFine(float p)
    {
        fineAmount = p;
    }

    public float GetFine()
    {
        return fineAmount;
    }

    public int getVendingHappiness()
    {
        return vendingHappiness;
    }

    public float getVendingPrice()
    {
        return vendingPrice;
    }

    public void setVendingPrice(float p)
    {
        vendingPrice = p;
    }

    public int getChairHappiness()
    {
        return chairHappiness;
    }

    public int getShelterHappiness()
    {
        return shelterHappiness;
    }

    public int getToiletHappiness()
    {
        return toiletHappiness;
    }

    /*
     *      Voices/Sounds and Text
     *     
     */
    public AudioClip[] maleHappy;
    public AudioClip[] maleMad;
    public AudioClip[] femaleHappy;
    public AudioClip[] femaleMad;
    public AudioClip[] maleNeutral;
    public AudioClip[] femaleNeutral;

    public AudioSource positiveSource;
    public AudioSource rainSource;
    public AudioClip positiveSound;
    public GameObject selection;

    /// <summary>
    /// The integer Range picks any index, so each clip array needs at least one entry.
    /// </summary>
    public AudioClip GetMaleHappy()
    {
        return maleHappy[UnityEngine.Random.Range(0, maleHappy.Length)];
    }

    public AudioClip GetFemaleHappy()
    {
        return femaleHappy[UnityEngine.Random.Range(0, femaleHappy.Length)];
    }

    public AudioClip GetFemaleMad()
    {
        return femaleMad[UnityEngine.Random.Range(0, femaleMad.Length)];
    }

    public AudioClip GetMaleMad()
    {
        return maleMad[UnityEngine.Random.Range(0, maleMad.Length)];
    }

    public AudioClip GetMaleNeutral()
    {
        return maleNeutral[UnityEngine.Random.Range(0, maleNeutral.Length)];
    }

    public AudioClip GetFemaleNeutral()
    {
        return femaleNeutral[UnityEngine.Random.Range(0, femaleNeutral.Length)];
    }

    /// <summary>
    /// Stopping before playing restarts the clip rather than leaving an earlier call's playback
    /// running.
    /// </summary>
    public void PlayPositiveFeedback(Vector3 pos)
    {

        positiveSoundObj.transform.position = pos;
        positiveSource.Stop();
        positiveSource.Play();
    }

    public float startingMoney;
    public float GetTrainCost()
    {
        return trainCost;
    }

    public void SetTrainCost(float c)
    {
        trainCost = c;
    }

    public GameObject positiveSoundObj;
    public tk2dFontData fontGreen;
    public tk2dFontData fontRed;

    // Sprites
    public tk2dSpriteCollectionData redMale;
    public tk2dSpriteCollectionData greenMale;
    public tk2dSpriteCollectionData blueMale;
    public tk2dSpriteCollectionData wheelchair;

    public Camera HUDCamera;
    public tk2dFontData GetRedFont()
    {
        return fontRed;
    }
    public tk2dFontData GetGreenFont()
    {
        return fontGreen;
    }

    public tk2dSpriteCollectionData GetWheelchair()
    {
        return wheelchair;
    }
    /// <summary>
    /// Replaced in Awake by the stored preference.
    /// </summary>
    private bool isSaveData = true;
    /// <summary>
    /// GetFloat returns 0 when "money" was never saved. addMoney(0) rounds the value and refreshes
    /// the wallet text.
    /// </summary>
    public void LoadCurrencies()
    {
        wallet = PlayerPrefs.GetFloat("money");

        addMoney(0.0f);
    }

    private static WorldController _instance = null;
    public tk2dSpriteCollectionData GetRedMale()
    {
        return redMale;
    }

    public tk2dSpriteCollectionData GetGreenMale()
    {
        return greenMale;
    }

    public tk2dSpriteCollectionData GetBlueMale()
    {
        return blueMale;
    }

    public static WorldController instance
    {
        get { return _instance; }
    }


    public GameObject SPLASH;
    /// <summary>
    /// Ends the drag on the previous object, opens the object HUD and starts pulse and chair
    /// selection on the new target. The target must carry an ObjectController, or the lookup
    /// returns null and the next call throws.
    /// </summary>
    public void SetSelection(GameObject target)
    {
        if (selection != null)
        {
            objController.StopDrag();
        }
        OpenObjHUD();
        selection = target;
        objController = (selection.GetComponent("ObjectController") as ObjectController);
        objController.startPulse();
        objController.SelectChair();
        worldDrag = false;

    }

    public GameObject objectHUD;
    /// <summary>
    /// Keeps the 5-unit slide of the object HUD from being applied twice in either direction.
    /// </summary>
    private bool objHUDOpen = false;
    public void CloseObjHUD()
    {
        if (objHUDOpen)
        {
            objectHUD.transform.Translate(5.0f, 0, 0);
            objHUDOpen = false;
        }
    }
    private void OpenObjHUD()
    {
        if (!objHUDOpen)
        {
            objectHUD.transform.Translate(-5.0f, 0, 0);
            objHUDOpen = true;
        }
    }
    public ObjectController objController;
    /// <summary>
    /// Closes the HUD even when nothing is selected. objController keeps pointing at the last
    /// selected object.
    /// </summary>
    public void DropSelection()
    {
        CloseObjHUD();
        if (selection)
        {
            objController.Unselect();
            objController.stopPulse();
            objController.DeselectChair();
            selection = null;
        }
    }

    private Vector4 cacheColour;
    private Vector4 selectColour;

    public Vector4 GetSelectColour()
    {
        return selectColour;
    }

    public void addMoney(float money)
    {
        // Rounds to cents, so 3.14159 becomes 314.159, then 314, then 3.14.
        wallet = (Mathf.Round((wallet + money) * 100) / 100);
        walletText.text = wallet.ToString("n2");
    }

    public void takeMoney(float money)
    {
        wallet = (Mathf.Round((wallet - money) * 100) / 100);
        walletText.text = wallet.ToString("n2");
        // Any deduction that leaves the wallet at zero or below opens the bankrupt screen.
        if (wallet <= 0.0f)
        {
            HUDController.instance.OpenBankrupt();
        }
    }

    public float takeFine()
    {
        // The fine is 20% of the wallet. With 150, the loss is 30, the wallet drops to 120, and
        // -30 is shown by costPop and returned.
        float loss = wallet * 0.2f;
        takeMoney(loss);
        float loss2 = (Mathf.Round(loss * -100) / 100);
        costPop.SpawnPop(loss2);
        return loss2;
    }

    public float GetWallet()
    {
        return wallet;
    }

    public float trainCost;
}
