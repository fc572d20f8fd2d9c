// The host standing in for Unity's scene loading (Unity can't run here): level 0, the station, built in
// code as the editor would have saved it. Sprites are their names; no art. The HUD is in Hud.cs.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scene {
	// Layers: 8 agents and cars, 9 floor, 10 shop cards, 11 HUD, 12 agents' bodies, 15 sliders, 16 facilities,
	// 20 collision squares, 21/23 walls, 25 sound plane, 30 ground for panning.
	const int FLOOR = 9, CARDS = 10, HUD = 11, SLIDERS = 15, FACILITY = 16, SQUARES = 20, WALL = 21, LOW_WALL = 23, SOUND = 25, GROUND = 30;

	static Vector3 V(float x, float y, float z = 0) { return new Vector3(x, y, z); }

	/// <summary>A new object at pos (local to its parent); children take their parent's layer.</summary>
	static GameObject Make(string name, GameObject parent, Vector3 pos, int layer = -1, string tag = null) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = pos;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = layer >= 0 ? layer : parent != null ? parent.layer : 0;
		if (tag != null) go.tag = tag;
		return go;
	}

	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	static Camera Cam(GameObject go, float size, float depth, int mask) {
		Camera cam = Add<Camera>(go);
		cam.orthographic = true;
		cam.orthographicSize = size;
		cam.depth = depth;
		cam.cullingMask = mask;
		return cam;
	}

	static tk2dSprite Sprite(GameObject go, string sprite = null) {
		tk2dSprite s = Add<tk2dSprite>(go);
		s.SetSprite(sprite ?? go.name);
		return s;
	}

	static tk2dSprite Sprite(string name, GameObject parent, Vector3 pos, string sprite = null) {
		return Sprite(Make(name, parent, pos), sprite);
	}

	static tk2dTextMesh Text(string name, GameObject parent, Vector3 pos, string text = "") {
		tk2dTextMesh t = Add<tk2dTextMesh>(Make(name, parent, pos));
		t.text = text;
		return t;
	}

	static BoxCollider Box(GameObject go, Vector3 size, Vector3 center = default(Vector3), bool trigger = false) {
		BoxCollider b = Add<BoxCollider>(go);
		b.size = size;
		b.center = center;
		b.isTrigger = trigger;
		return b;
	}

	static Rigidbody Body(GameObject go, bool kinematic = false) {
		Rigidbody r = Add<Rigidbody>(go);
		r.useGravity = false;
		r.isKinematic = kinematic;
		return r;
	}

	static AudioClip Clip(string name, float seconds = 1f) { return new AudioClip(name, seconds); }

	static AudioSource Audio(GameObject go, string clip) {
		AudioSource a = Add<AudioSource>(go);
		a.clip = Clip(clip);
		return a;
	}

	static AudioClip[] Clips(string name) { return new AudioClip[] { Clip(name) }; }

	static tk2dSpriteAnimation Anims(params string[] clips) {
		tk2dSpriteAnimation lib = new tk2dSpriteAnimation();
		lib.clips = new tk2dSpriteAnimationClip[clips.Length];
		for (int i = 0; i < clips.Length; i++) lib.clips[i] = new tk2dSpriteAnimationClip { name = clips[i], fps = 10, frames = new string[] { clips[i] } };
		return lib;
	}

	static tk2dSpriteAnimation Anims(string[] prefixes, params string[] suffixes) {
		List<string> names = new List<string>();
		foreach (string p in prefixes) foreach (string s in suffixes) names.Add(p + s);
		return Anims(names.ToArray());
	}

	static tk2dSpriteAnimator Animator(GameObject go, tk2dSpriteAnimation lib) {
		tk2dSpriteAnimator a = Add<tk2dSpriteAnimator>(go);
		a.Library = lib;
		return a;
	}

	static tk2dSpriteCollectionData Collection(params string[] names) {
		tk2dSpriteCollectionData c = new tk2dSpriteCollectionData();
		c.spriteNames = names;
		return c;
	}

	static FocusPulse Pulse(GameObject go, tk2dSprite sprite) {
		FocusPulse p = Add<FocusPulse>(go);
		p.sprite = sprite;
		return p;
	}

	static tk2dSpriteAnimation popAnims;

	/// <summary>A pop over an agent: its Icon child (with the frustrated animation), and FineText as child 0 when asked.</summary>
	static Pop MakePop(string name, GameObject parent, Vector3 pos, bool text, bool fine = false) {
		GameObject go = Make(name, parent, pos);
		if (text) Add<tk2dTextMesh>(go);
		if (fine) {
			GameObject f = Text("FineText", go, V(0, 0.6f)).gameObject;
			Add<FineText>(f);
			f.SetActive(false);
		}
		GameObject icon = Make("Icon", go, V(-0.4f, 0));
		Pop pop = Add<Pop>(go);
		pop.face = Sprite(icon, "Coin");
		pop.animator = Animator(icon, popAnims);
		return pop;
	}

	/// <summary>Builds level 0 (registered with the stand-in, so Application.LoadLevel(0) builds it again); the
	/// stand-in wakes the objects once it is built.</summary>
	public static void Build() {
		for (int layer = 0; layer < 32; layer++) {
			foreach (int solo in new int[] { FLOOR, SOUND, GROUND }) Physics.IgnoreLayerCollision(solo, layer, true);
			if (layer != FACILITY && layer != SQUARES) Physics.IgnoreLayerCollision(SQUARES, layer, true);
		}
		popAnims = Anims("Frustrated");

		// Cameras: the main one looks down on the station at an angle, the ground camera under it draws the
		// floor and follows its zoom, the HUD camera (Hud.cs) draws above both.
		GameObject rig = Make("CameraRig", null, Vector3.zero);
		rig.transform.rotation = Quaternion.Euler(30, 45, 0);
		rig.transform.position = V(10, 0, 0) - rig.transform.forward * 100;
		GameObject mainCam = Make("MainCamera", rig, Vector3.zero, 0, "MainCamera");
		Cam(mainCam, 14, 1, ~(1 << FLOOR | 1 << CARDS | 1 << HUD | 1 << SLIDERS | 1 << SQUARES | 1 << 12 | 1 << SOUND | 1 << GROUND));
		Camera ground = Cam(Make("GroundCamera", mainCam, Vector3.zero), 14, 0, 1 << FLOOR | 1 << SQUARES);

		// The game controller and its controllers.
		GameObject gc = Make("GameController", null, Vector3.zero, 0, "GameController");
		WorldController world = Add<WorldController>(gc);
		Add<GFRectGrid>(gc);
		Scheduler scheduler = Add<Scheduler>(gc);
		Spawner spawner = Add<Spawner>(gc);
		PointOfInterestManager pois = Add<PointOfInterestManager>(gc);
		TimeController time = Add<TimeController>(gc);
		FinanceController finance = Add<FinanceController>(gc);
		EndOfDayReportController report = Add<EndOfDayReportController>(gc);
		RoadController road = Add<RoadController>(gc);
		StationLoader loader = Add<StationLoader>(gc);
		Add<ResearchController>(gc);
		HappinessController happiness = Add<HappinessController>(gc);

		world.groundCam = ground;
		// The pan limits at both ends of the zoom hold every place that the drag's own ±25/±15 limits reach.
		Vector3 across = rig.transform.rotation * V(25, 0, 0), upward = rig.transform.rotation * V(0, 15, 0);
		Vector3 reach = V(System.Math.Abs(across.x) + System.Math.Abs(upward.x), System.Math.Abs(across.y) + System.Math.Abs(upward.y), System.Math.Abs(across.z) + System.Math.Abs(upward.z));
		world.MIN_LOWER_ZOOM_LIMITS = world.MAX_LOWER_ZOOM_LIMITS = rig.transform.position - reach;
		world.MIN_UPPER_ZOOM_LIMITS = world.MAX_UPPER_ZOOM_LIMITS = rig.transform.position + reach;
		world.startingMoney = 2000;
		world.trainCost = 20;
		world.priceTable = new PriceWrapper[5];
		for (int i = 0; i < 5; i++) world.priceTable[i] = new PriceWrapper { prices = new float[] { 2 + i, 2.5f + i, 3 + i } };
		world.maleHappy = Clips("MaleHappy");
		world.maleMad = Clips("MaleMad");
		world.femaleHappy = Clips("FemaleHappy");
		world.femaleMad = Clips("FemaleMad");
		world.maleNeutral = Clips("MaleNeutral");
		world.femaleNeutral = Clips("FemaleNeutral");
		world.positiveSound = Clip("Positive");
		world.positiveSoundObj = Make("PositiveSound", null, Vector3.zero);
		Sprite(world.positiveSoundObj); // drawn, so show tells where the positive sound last came from
		world.positiveSource = Audio(world.positiveSoundObj, "Positive");
		world.rainSource = Audio(Make("Rain", null, Vector3.zero), "Rain");
		world.listener = Make("Listener", null, Vector3.zero);
		world.fontGreen = new tk2dFontData { name = "Green" };
		world.fontRed = new tk2dFontData { name = "Red" };
		world.redMale = Collection("RedMale");
		world.greenMale = Collection("GreenMale");
		world.blueMale = Collection("BlueMale");
		world.wheelchair = Collection("WheelchairNE", "WheelchairSE");

		// The station, in the x-z plane: platform 0's edge at z = 7.5 (track at 9), platform 1's at z = -7.5 (track
		// at -9). A wall from platform 1 to z = 3.5 hides each half from the other; the signs lead round its end.
		// (They see each other in a chain: Sign's purge recursion never ends on a loop of signs in sight.)
		GameObject floor = Make("Floor", null, Vector3.zero, FLOOR);
		Sprite(floor);
		Box(floor, V(200, 0.1f, 200), V(0, -0.05f, 0));
		Box(Make("SoundPlane", null, Vector3.zero, SOUND), V(200, 0.2f, 200), V(0, 0.1f, 0));
		GameObject groundDrag = Make("Ground", null, Vector3.zero, GROUND);
		Box(groundDrag, V(200, 1, 200), V(0, -0.6f, 0));
		Add<WorldDrag>(groundDrag);
		Wall("Wall", V(0, 1.5f, -2), V(0.5f, 3, 11), WALL);
		Wall("WestWall", V(-16.5f, 1.5f, 0), V(0.5f, 3, 15), LOW_WALL);
		Wall("EastWall", V(16.5f, 1.5f, 0), V(0.5f, 3, 15), LOW_WALL);
		Wall("WallOverTracks", V(0, 1, 7.5f), V(33, 2, 0.5f), WALL).tag = PassengerAI.DISABLED_DROP_TAG;
		Wall("WallOverTracks2", V(0, 1, -7.5f), V(33, 2, 0.5f), WALL).tag = PassengerAI.DISABLED_DROP_TAG;
		spawner.entrances = new GameObject[] { Make("Entrance", null, V(-15.5f, 1, 0)), Make("Entrance2", null, V(15.5f, 1, 0)) };
		spawner.maxTotalAgents = 30;
		Vector3[] signs = { V(-5, 1, -4), V(-5, 1, 5.5f), V(5, 1, 5.5f), V(5, 1, -4) };
		pois.signPositions = new GameObject[signs.Length];
		for (int i = 0; i < signs.Length; i++) pois.signPositions[i] = Make("Sign" + i, null, signs[i]);
		pois.penalties = new PointOfInterestManager.SignPenalty[0];
		GameObject plate = Make("Plate", null, V(4.5f, 0, -3.5f));
		Sprite(plate);
		Add<ObjectPlate>(plate);

		// Platforms and rails: a train from waypoint 1 passes 4, stops at 2 and leaves at 3; one from 3 passes 2,
		// stops at 4 and leaves at 1.
		scheduler.platformData = new Scheduler.PlatformData[2];
		scheduler.Rails = new Scheduler.WaypointWrapper[2];
		for (int p = 0; p < 2; p++) {
			float side = p == 0 ? 1 : -1;
			scheduler.platformData[p] = new Scheduler.PlatformData {
				doorLocations = new Vector3[] { V(-8, 1, 6.5f * side), V(-3, 1, 6.5f * side), V(3, 1, 6.5f * side), V(8, 1, 6.5f * side) },
				waitOffset = V(0, 0, -1.5f * side),
				jumpIncidentLocationZ = 9 * side };
			GameObject rails = Make("Track" + p, null, V(0, 1, 9 * side));
			Sprite(rails, "Track");
			float[] xs = { -50, 6, 50, -6 };
			GameObject[] wps = new GameObject[4];
			for (int w = 0; w < 4; w++) {
				wps[w] = Make("Waypoint" + (w + 1), rails, V(xs[w], 0, 0));
				Box(wps[w], V(1, 2, 1));
			}
			scheduler.Rails[p] = new Scheduler.WaypointWrapper { waypoints = wps };
		}
		scheduler.traffic = scheduler.road = road;

		// Prefabs, under an inactive holder so they never run themselves.
		GameObject holder = Make("Prefabs", null, V(0, -100, 0));
		holder.SetActive(false);
		spawner.agentPrefab = Passenger(holder);
		scheduler.train = scheduler.trainUp = Train(holder);
		Crossing(road, holder, world.carColours);

		time.sched = scheduler;
		BuildHud(world, time, finance, report, happiness, loader, holder, Facilities(holder));
	}

	static GameObject Wall(string name, Vector3 pos, Vector3 size, int layer) {
		GameObject wall = Make(name, null, pos, layer);
		Sprite(wall);
		Box(wall, size);
		return wall;
	}

	/// <summary>The passenger: PassengerAI with its rigidbody, capsule, body collider on layer 12, sprite and pops.</summary>
	static GameObject Passenger(GameObject holder) {
		GameObject p = Make("Passenger", holder, V(0, 1, 0), 8);
		Body(p).drag = 10;
		CapsuleCollider capsule = Add<CapsuleCollider>(p);
		capsule.radius = 0.5f;
		capsule.height = 2;
		Add<AudioSource>(p);
		GameObject body = Make("WorldCollider", p, Vector3.zero, 12);
		Add<SphereCollider>(body).radius = 0.4f;
		Add<AgentInvis>(body);
		GameObject spriteObj = Make("Sprite", p, Vector3.zero);
		tk2dSprite sprite = Sprite(spriteObj, "PersonA");
		Animator(spriteObj, Anims(new string[] { "PersonA", "PersonB", "PersonC", "Wheelchair" }, "NE", "NW", "SE", "SW"));
		MakePop("Pop", p, V(0, 2, 0), true, true);
		MakePop("HapPop", p, V(0.6f, 2, 0), true);
		MakePop("WarningPop", p, V(0, 2.6f, 0), false);
		PassengerAI ai = Add<PassengerAI>(p);
		ai.worldCollider = body;
		ai.spriteObj = spriteObj;
		ai.pulse = Pulse(p, sprite);
		return p;
	}

	static GameObject Train(GameObject holder) {
		GameObject t = Make("Train", holder, Vector3.zero);
		Body(t);
		Box(t, V(1, 2, 1));
		Train train = Add<Train>(t);
		train.spriteList = new tk2dSprite[3];
		for (int i = 0; i < 3; i++) train.spriteList[i] = Sprite("Carriage" + (i + 1), t, V(0, 0, -4 * i), "Carriage");
		train.audio = Add<AudioSource>(t);
		train.arrive = Clip("TrainArrive", 3);
		train.depart = Clip("TrainDepart", 3);
		train.pop = MakePop("Pop", t, V(0, 2.5f, 0), false);
		return t;
	}
	/// <summary>The level crossing east of the station: both roads as waypoint chains (cars up at x 21, down at 23,
	/// pedestrians at 19.5 and 24.5), the booms that LowerBoom moves 6 up into the road, beams, pedestrian booms
	/// and fences, the markers past the tracks, the spawn checks and the road's sounds.</summary>
	static void Crossing(RoadController road, GameObject holder, string[] carColours) {
		GameObject crossing = Make("Crossing", null, V(22, 0, 0));
		Sprite(crossing, "Road");
		road.ambience = Audio(crossing, "Ambience");
		road.still = Audio(crossing, "TrainSignal");
		road.alarm = Audio(crossing, "Alarm");
		road.firstWaypoint = Chain("CarWaypoints", 21, 1);
		road.firstWaypoint2 = Chain("CarWaypoints2", 23, -1);
		road.pedWaypoint = Chain("PedWaypoints", 19.5f, 1);
		road.pedWaypoint2 = Chain("PedWaypoints2", 24.5f, -1);
		road.boomgate = Marker("Boomgate", V(20.5f, -5.5f, -16), V(3, 1, 6), "Boomgate");
		road.boomgate2 = Marker("Boomgate2", V(23.5f, -5.5f, 16), V(3, 1, 6), "Boomgate");
		Marker("PastTracks", V(20.5f, 0.5f, 12), V(3, 1, 1), null);
		Marker("PastTracks2", V(23.5f, 0.5f, -12), V(3, 1, 1), null);
		road.beam = Sprite("Beam", crossing, V(-2.5f, 1.5f, -13), "BoomBeam").gameObject;
		road.beam2 = Sprite("Beam2", crossing, V(2.5f, 1.5f, 13), "BoomBeam").gameObject;
		road.PedBoomUp = Sprite("PedBoomUp", crossing, V(-2.5f, 0.5f, -12.5f), "PedBoomUpOpen");
		road.PedBoomDown = Sprite("PedBoomDown", crossing, V(2.5f, 0.5f, 12.5f), "PedBoomDownOpen");
		road.fences = new tk2dSprite[4];
		for (int i = 0; i < 4; i++) road.fences[i] = Sprite("Fence" + (i + 1), crossing, V(i < 2 ? -3.5f : 3.5f, 0.5f, i % 2 == 0 ? -10.5f : 10.5f), "Fence");
		road.PedBoomUp.renderer.enabled = road.PedBoomDown.renderer.enabled = false;
		foreach (tk2dSprite fence in road.fences) fence.renderer.enabled = false;
		foreach (Vector3 at in new Vector3[] { V(21, 0.5f, -34), V(23, 0.5f, 34) }) {
			GameObject check = Make("SpawnCheck", null, at);
			Box(check, V(2, 1, 4));
			Add<SpawnCheck>(check).controller = road;
		}
		GameObject carSound = Make("CarAudio", null, V(22, 0.5f, 0));
		Box(carSound, V(8, 2, 4), Vector3.zero, true);
		CarAudio carAudio = Add<CarAudio>(carSound);
		carAudio.doppler1 = Add<AudioSource>(carSound);
		carAudio.doppler2 = Add<AudioSource>(carSound);
		carAudio.cars = new AudioClip[] { Clip("CarPass", 2), Clip("CarPass2", 2) };

		GameObject carObj = Make("Car", holder, Vector3.zero, 8);
		Body(carObj);
		Box(carObj, V(1.6f, 1, 3));
		GameObject carSprite = Make("Sprite", carObj, Vector3.zero);
		Car car = Add<Car>(carObj);
		car.sprite = Sprite(carSprite, "Car");
		car.spriteObject = carSprite.transform;
		car.animation = Animator(carSprite, Anims(carColours, "SE", "NW"));
		GameObject carProx = Make("Prox", carObj, V(0, 0, -4.5f), 0, "Proximity");
		Box(carProx, V(1.6f, 1, 5.5f));
		Body(carProx, true);
		car.pop = MakePop("WarningPop", carObj, V(0, 2, 0), false);
		car.pulse = Pulse(carObj, car.sprite);
		road.car = road.carUp = carObj;

		GameObject pedObj = Make("Pedestrian", holder, Vector3.zero, 8);
		Body(pedObj);
		Add<SphereCollider>(pedObj).radius = 0.3f;
		GameObject pedSprite = Make("Sprite", pedObj, Vector3.zero);
		Ped ped = Add<Ped>(pedObj);
		ped.sprite = Sprite(pedSprite, "Pedestrian");
		ped.spriteAnimator = Animator(pedSprite, null);
		ped.prox = Make("Prox", pedObj, V(0, 4, 0), 0, "Proximity"); // raised: Ped lowers it to its feet while it waits
		Box(ped.prox, V(0.5f, 1, 0.5f));
		Body(ped.prox, true);
		ped.pop = MakePop("WarningPop", pedObj, V(0, 1.5f, 0), false);
		ped.pulse = Pulse(pedObj, ped.sprite);
		road.pedestrian = road.pedestrian2 = pedObj;
		string[] colours = { "Blue", "Red", "Green" };
		road.pedAnimUp = Anims(colours, "Up");
		road.pedAnimDown = Anims(colours, "Down");
	}

	/// <summary>A road from z = -34 (dir 1) or 34 (dir -1) over the crossing to the other end, each point the child of the last.</summary>
	static GameObject Chain(string name, float x, float dir) {
		GameObject start = Make(name, null, V(x, 0.5f, -34 * dir));
		Make("End", Make("Middle", start, V(0, 0, 34 * dir)), V(0, 0, 34 * dir));
		return start;
	}

	/// <summary>A collider tagged Proximity: the booms (drawn, so show tells raised from lowered) and the markers past the tracks.</summary>
	static GameObject Marker(string name, Vector3 pos, Vector3 size, string sprite) {
		GameObject m = Make(name, null, pos, 0, "Proximity");
		if (sprite != null) Sprite(m, sprite);
		Box(m, size);
		return m;
	}
	/// <summary>A facility the shop sells: ObjectController, a kinematic body with a clickable collider, its
	/// CollisionSquare as a grandchild, a FocusPulse on its sprite, an AudioSource, and its front (the side it is
	/// used from, so show tells how it is turned).</summary>
	static GameObject Facility(string name, GameObject holder) {
		GameObject go = Make(name, holder, Vector3.zero, FACILITY);
		Body(go, true);
		Box(go, V(1.8f, 2, 1.8f), V(0, 1, 0));
		Audio(go, name + "Sound");
		FocusPulse pulse = Pulse(go, Sprite(go));
		Sprite("Front", go, V(0, 0, -1));
		GameObject square = Make("Square", Make("Squares", go, Vector3.zero), V(0, 1, 0), SQUARES);
		Sprite(square, "CollisionSquare");
		Box(square, V(1.7f, 1.8f, 1.7f), Vector3.zero, true);
		ObjectController controller = Add<ObjectController>(go);
		controller.pulse = pulse;
		controller.expanders = new GameObject[] { square };
		Add<CollisionSquare>(square).snappingScript = controller;
		return go;
	}

	/// <summary>A usable facility; passengers stand 1.5 in front of it.</summary>
	static T Usable<T>(string name, GameObject holder) where T : AbstractUsable {
		T usable = Add<T>(Facility(name, holder));
		usable.offset = V(0, 1, -1.5f);
		usable.range = 1.5f;
		return usable;
	}

	static void Progressor(Component item, int step) {
		TutorialProgressor progressor = Add<TutorialProgressor>(item.gameObject);
		progressor.requiredTuteState = step;
		progressor.onUp = true;
	}

	/// <summary>The eight facility prefabs, by name.</summary>
	static Dictionary<string, GameObject> Facilities(GameObject holder) {
		InfoBooth timetable = Usable<InfoBooth>("Timetable", holder);
		timetable.duration = 2;
		Progressor(timetable, 6);
		Booth booth = Usable<Booth>("TicketBooth", holder);
		booth.useDuration = 2;
		Progressor(booth, 11);
		TouchOnMachine touchOn = Usable<TouchOnMachine>("TouchOnMachine", holder);
		touchOn.useDuration = 1;
		Add<EticketTutorialTrigger>(touchOn.gameObject);
		VendingMachine vending = Usable<VendingMachine>("VendingMachine", holder);
		vending.duration = 3;
		vending.price = 5;
		Toilet toilet = Usable<Toilet>("Toilet", holder);
		toilet.duration = 5;
		toilet.longDuration = 15;
		Usable<TopUpMachine>("TopUpMachine", holder).duration = 2;

		GameObject chairObj = Facility("Chair", holder);
		Chair chair = Add<Chair>(chairObj);
		chair.pulse = chairObj.GetComponent<FocusPulse>();
		chair.usePosition = V(0, 1, -1);
		chair.colours = new ColourWrapper[] { new ColourWrapper { colour = "Red" }, new ColourWrapper { colour = "Blue" }, new ColourWrapper { colour = "Green" } };
		chair.persons = new tk2dSprite[3];
		chair.seats = new SeatWrapper[3];
		for (int i = 0; i < 3; i++) {
			chair.persons[i] = Sprite("Person" + (i + 1), chairObj, Vector3.zero, "RedSE");
			chair.persons[i].renderer.enabled = false;
			chair.seats[i] = new SeatWrapper();
		}
		chair.person1Coords = Four(V(-0.6f, 0.5f, 0));
		chair.person2Coords = Four(V(0, 0.5f, 0));
		chair.person3Coords = Four(V(0.6f, 0.5f, 0));
		chair.overlayCoords = Four(V(0, 0.5f, 0));
		chair.overlayScales = Four(Vector3.one);
		chair.rotations = Four(Vector3.zero);
		chair.overlay = Sprite("Overlay", chairObj, V(0, 0.5f, 0), "ChairsARM_SE");

		Add<Shelter>(Facility("Shelter", holder)).standPosition = V(0, 1, 0);

		Dictionary<string, GameObject> items = new Dictionary<string, GameObject>();
		for (int i = 0; i < holder.transform.childCount; i++) items[holder.transform.GetChild(i).name] = holder.transform.GetChild(i).gameObject;
		return items;
	}

	static Vector3[] Four(Vector3 v) { return new Vector3[] { v, v, v, v }; }
}
