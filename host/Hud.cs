// The host standing in for Unity's scene loading (Unity can't run here): the HUD of level 0, drawn by its own
// camera (with HUDController) above the world. HUD units: the camera shows x -5.33..5.33, y -3..3.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scene {

	/// <summary>A HUD button: its sprite and a collider for clicks, which the world doesn't also take.</summary>
	static tk2dSprite Button(string name, GameObject parent, Vector3 pos, string sprite = null, float size = 0.8f) {
		tk2dSprite s = Sprite(name, parent, pos, sprite);
		Box(s.gameObject, V(size, size * 0.6f, 0.1f));
		Add<HudPress>(s.gameObject);
		return s;
	}

	/// <summary>A button that sends its message to the game controller on release.</summary>
	static void MessageButton(string name, GameObject parent, Vector3 pos, GameObject target, string message) {
		GameObject go = Button(name, parent, pos).gameObject;
		tk2dButton button = Add<tk2dButton>(go);
		button.targetObject = target;
		button.messageName = message;
		Audio(go, "Click");
		Add<UIAudio>(go);
	}

	/// <summary>A shop card's button, on the layer ShopContent's release raycast looks at.</summary>
	static tk2dSprite CardButton(string name, GameObject menu, Vector3 pos) {
		tk2dSprite s = Button(name, menu, pos, null, 0.9f);
		s.gameObject.layer = CARDS;
		return s;
	}

	static ShopContent Card(string name, GameObject menu, Vector3 pos, int cost, GameObject item, HUDController hud, bool researched = true) {
		tk2dSprite s = CardButton(name, menu, pos);
		ShopContent card = Add<ShopContent>(s.gameObject);
		card.button = s;
		card.spriteName = name;
		card.cost = cost;
		card.item = item;
		card.objectName = item.name;
		card.hudCon = hud;
		card.researched = researched;
		card.priceTag = Text("Price", s.gameObject, V(0, -0.35f));
		return card;
	}

	static void Tech(string name, GameObject menu, Vector3 pos, float price, ResearchController.Tech tech) {
		tk2dSprite s = CardButton(name, menu, pos);
		TechButton button = Add<TechButton>(s.gameObject);
		button.button = s;
		button.spriteName = name;
		button.price = price;
		button.tech = tech;
		button.priceTag = Text("Price", s.gameObject, V(0, -0.35f));
	}

	static void ResearchCard(string name, GameObject menu, Vector3 pos, float price, ShopContent subject) {
		tk2dSprite s = CardButton(name, menu, pos);
		ResearchButton button = Add<ResearchButton>(s.gameObject);
		button.button = s;
		button.spriteName = name;
		button.price = price;
		button.subject = new ShopContent[] { subject };
		Text("Price", s.gameObject, V(0, -0.35f), price.ToString());
	}

	/// <summary>A slider on layer 15; the component that takes its SliderValue is added first, so it starts first.</summary>
	static T Slider<T>(string name, GameObject parent, Vector3 pos, float start, Camera cam) where T : Component {
		GameObject go = Make(name, parent, pos, SLIDERS);
		Sprite(go, "SliderTrack");
		Box(go, V(1, 0.3f, 0.1f));
		Add<HudPress>(go);
		T receiver = Add<T>(go);
		SliderBar bar = Add<SliderBar>(go);
		bar.bar = Sprite("Bar", go, Vector3.zero, "SliderBar").gameObject;
		bar.handle = Sprite("Handle", go, V(0, 0, -0.7f), "SliderHandle").gameObject;
		bar.handleCol = bar.handle.renderer;
		bar.green = Color.green;
		bar.red = Color.red;
		bar.sliderCam = cam;
		bar.startPosition = start;
		return receiver;
	}

	static void BuildHud(WorldController world, TimeController time, FinanceController finance, EndOfDayReportController report,
			HappinessController happiness, StationLoader loader, GameObject holder, Dictionary<string, GameObject> items) {
		GameObject gc = world.gameObject;
		GameObject hud = Make("HUD", null, V(1000, 0, -10), HUD);
		Camera cam = world.HUDCamera = Cam(hud, 3, 2, 1 << CARDS | 1 << HUD | 1 << SLIDERS);

		// The bars: wallet with its cost pop, clock, happiness, pause; shop and finance buttons.
		world.walletText = Text("Wallet", hud, V(-4.3f, 2.6f, 5));
		world.costPop = Add<CostPop>(Make("CostPop", hud, V(-4.3f, 2.1f, 5)));
		GameObject popText = Make("CostPopText", holder, Vector3.zero, HUD);
		Add<CostPopObject>(popText).text = Add<tk2dTextMesh>(popText);
		world.costPop.popObject = popText;
		time.meter = Text("Clock", hud, V(0, 2.6f, 5));
		happiness.happinessText = Text("Happiness", hud, V(2.5f, 2.6f, 5));
		tk2dSprite pause = Button("PauseButton", hud, V(4.8f, 2.6f, 4)); // in front of the main menu
		Add<PauseButton>(pause.gameObject).button = pause;
		tk2dSprite shopButton = Button("ShopButton", hud, V(-4.8f, -2.5f, 5));
		Audio(shopButton.gameObject, "Click");
		ShopButton shopB = Add<ShopButton>(shopButton.gameObject);
		tk2dSprite financeButton = Button("FinanceButton", hud, V(-3.9f, -2.5f, 5), "FinanceOptionsButton");
		Audio(financeButton.gameObject, "Click");
		FinancialButton financeB = Add<FinancialButton>(financeButton.gameObject);
		tk2dButton reset = Add<tk2dButton>(financeButton.gameObject); // the shop button turns into the back button
		reset.targetObject = shopButton.gameObject;
		reset.messageName = "resetButton";

		// The shop slides in 5 from the left; its category buttons open one submenu each.
		GameObject shopObj = Make("Shop", hud, V(-8, 0.3f, 6));
		ShopController shop = Add<ShopController>(shopObj);
		shop.frame = Sprite("ShopFrame", shopObj, Vector3.zero).gameObject;
		world.shop = shop;
		GameObject infoMenu = Make("InfoMenu", hud, V(0, 0, 6));
		GameObject moneyMenu = Make("MoneyMenu", hud, V(0, 0, 6));
		tk2dSprite system = Button("SystemOverhaul", shopObj, V(0, 1), "SystemButton");
		SystemOverhaul systemB = Add<SystemOverhaul>(system.gameObject);
		systemB.button = system;
		systemB.menu = moneyMenu;
		tk2dSprite user = Button("UserExperience", shopObj, V(0, 0), "UserExButton");
		UserExperience userB = Add<UserExperience>(user.gameObject);
		userB.button = user;
		userB.menu = infoMenu;
		foreach (tk2dSprite b in new tk2dSprite[] { system, user }) {
			Audio(b.gameObject, "Click");
			Add<UIAudio>(b.gameObject);
		}
		GameObject research = Make("ResearchPanel", hud, V(0, 0, 6));
		world.research = Add<Research>(research);

		// The object HUD slides in 5 from the right while a facility is selected, beside the submenus.
		world.objectHUD = Make("ObjectHUD", hud, V(8, 0, 4));
		MessageButton("SellButton", world.objectHUD, V(1.9f, 0.9f), gc, "sellObject");
		MessageButton("RotateLeft", world.objectHUD, V(1.9f, 0.1f), gc, "rotateLeft");
		MessageButton("RotateRight", world.objectHUD, V(1.9f, -0.7f), gc, "rotateRight");

		// The finance panel, off-screen to the right until HUDController slides it in: rows of figures in a window its
		// scroll slider moves, and the two setting sliders.
		GameObject financePanel = Make("FinancePanel", hud, V(12, 0, 7));
		Sprite(financePanel);
		GameObject window = Make("Window", financePanel, V(-2.5f, 0));
		string[] rows = { "ETickets", "PaperTickets", "TicketFines", "StuffSold", "VendingIncome", "InTotal", "Accidents", "Trains", "StuffBought", "ExTotal" };
		string[] labels = { "E-tickets", "Paper tickets", "Fines", "Stuff sold", "Vending", "Total income", "Accidents", "Trains", "Stuff bought", "Total expenses" };
		GameObject[] rowObjs = new GameObject[rows.Length];
		for (int i = 0; i < rows.Length; i++) {
			rowObjs[i] = Make(rows[i] + "Row", window, V(0, 1.8f - 0.4f * i));
			Text("Label", rowObjs[i], V(-1.2f, 0), labels[i]);
			typeof(FinanceController).GetField(char.ToLower(rows[i][0]) + rows[i].Substring(1)).SetValue(finance, Text(rows[i], rowObjs[i], V(1, 0), "0.00"));
		}
		GameObject mask = Make("Mask", financePanel, V(-2.5f, 1.95f));
		Make("Bottom", mask, V(0, -2.45f));
		PeakFrequency frequency = Slider<PeakFrequency>("FrequencySlider", financePanel, V(2.5f, 1.2f), 100, cam);
		frequency.sched = time.sched;
		finance.freqB = frequency.GetComponent<SliderBar>();
		finance.ticketB = Slider<PriceSlider>("PriceSlider", financePanel, V(2.5f, 0.2f), 30, cam).GetComponent<SliderBar>();
		WindowText windowText = Slider<WindowText>("ScrollSlider", financePanel, V(2.5f, -0.8f), 100, cam);
		windowText.textWindow = window;
		windowText.text = rowObjs;
		windowText.depthMask = mask;
		windowText.scope = 2;

		// The end-of-day report, the bankrupt screen and the screen effect under them.
		GameObject daily = Make("DailyReport", hud, V(0, 0, 3));
		Sprite(daily);
		string[] figures = { "accidents", "stuffBought", "trains", "exTotal", "eTickets", "paper", "stuffSold", "fines", "vending", "inTotal" };
		for (int i = 0; i < figures.Length; i++) {
			string name = char.ToUpper(figures[i][0]) + figures[i].Substring(1);
			typeof(EndOfDayReportController).GetField(figures[i]).SetValue(report, Text(name, daily, V(i < 4 ? -2.5f : 1.5f, 1 - 0.4f * (i < 4 ? i : i - 4)), "0.00"));
		}
		report.stars = new tk2dSprite[3];
		for (int i = 0; i < 3; i++) report.stars[i] = Sprite("Star" + (i + 1), daily, V(i - 1, 1.9f), "NoStar");
		tk2dSprite back = Button("BackButton", daily, V(3.8f, -2));
		Audio(back.gameObject, "Click");
		BackButton backB = Add<BackButton>(back.gameObject);
		backB.button = back;
		GameObject bankrupt = Make("BankruptScreen", hud, V(0, 0, 2));
		Sprite(bankrupt, "Bankrupt");
		Box(bankrupt, V(10.7f, 6, 0.1f), V(0, 0, 0.5f)); // catches the taps meant for the HUD beneath, behind Try again
		Add<HudPress>(bankrupt);
		Add<TryAgain>(Button("TryAgain", bankrupt, V(0, -1)).gameObject);
		GameObject screen = Make("ScreenEffect", hud, V(0, 0, 9.5f));
		time.screenEffects = Add<ScreenEffectController>(screen);
		time.screenEffects.screen = Sprite(screen, "Screen");

		// The main menu over the station and the HUD's bars, with the splash in front of it.
		GameObject menu = Make("MainMenu", hud, V(0, 0, 4.5f));
		Box(menu, V(10.7f, 6, 0.1f), V(0, 0, 0.3f)); // catches the taps meant for the HUD and the station beneath, behind Play
		Add<HudPress>(menu);
		GameObject title = Make("Title", menu, V(0, 1.2f));
		Sprite(title);
		title.transform.localScale = V(0.25f, 1, 1);
		Add<TitleSheen>(Sprite("Sheen", title, V(-10, 0), "TitleSheen").gameObject).speed = 4;
		tk2dSprite play = Button("Play", menu, V(0, -0.3f), "StartButton");
		Add<PlayButton>(play.gameObject).sprite = play;
		tk2dSprite tick = Button("SkipTutorials", menu, V(0, -1.2f), "Ticked");
		Add<TutorialTickbox>(tick.gameObject).box = tick;
		GameObject splash = Make("Splash", hud, V(0, 0, 1.5f)); // in front of the menu and the pause button, also once WorldController pushes it back by 2
		Box(splash, V(10.7f, 6, 0.1f));
		Add<HudPress>(splash);
		SplashScreen splashScreen = Add<SplashScreen>(splash);
		splashScreen.text = Text("SplashText", splash, V(0, -1), "A station game");
		splashScreen.logo = Sprite("Logo", splash, V(0, 0.5f));
		world.SPLASH = splash;

		// The lesson sits 10 to the left and moves in while open; its collider takes the taps that advance it.
		GameObject lessonObj = Make("Lesson", hud, V(-10, -1.6f, 1));
		Sprite(lessonObj);
		TutorialController lesson = Add<TutorialController>(lessonObj);
		lesson.collider = Box(lessonObj, V(7, 1.3f, 0.1f), V(0.5f, 0, 0));
		lesson.collider.enabled = false;
		Add<HudPress>(lessonObj);
		lesson.tutorialDude = Sprite("Dude", lessonObj, V(-3.5f, 0.3f));
		lesson.tutorialDude.Collection = Collection("DudeTalk", "DudeExplain", "DudeHappy");
		lesson.numberOfDudeSprites = 3;
		lesson.bubble1 = Sprite("Bubble1", lessonObj, V(0.5f, 0), "Bubble");
		lesson.bubble2 = Sprite("Bubble2", lessonObj, V(1, 1.3f), "BubbleLower");
		lesson.speechText = Text("SpeechText", lessonObj, V(0.5f, 0));
		lesson.speechTextFlip = Text("SpeechTextFlip", lessonObj, V(0.5f, 0));
		lesson.speechTextLower = Text("SpeechTextLower", lessonObj, V(1, 1.3f));
		lesson.speechTextLowerFlip = Text("SpeechTextLowerFlip", lessonObj, V(1, 1.3f));
		lesson.pauser = pause.GetComponent<PauseButton>();
		lesson.speed = 2;
		lesson.infoMenu = infoMenu;
		lesson.moneyMenu = moneyMenu;
		// Each lesson string holds its own field name as a placeholder (intro1 = "intro1").
		foreach (FieldInfo f in typeof(TutorialController).GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (f.FieldType == typeof(string)) f.SetValue(lesson, f.Name);

		// The HUDController, once the panels it shows and hides are built.
		HUDController hudController = Add<HUDController>(hud);
		hudController.shop = shop;
		hudController.submenus = new GameObject[] { infoMenu, moneyMenu };
		hudController.financePanel = financePanel;
		hudController.financeOffset = V(-12, 0, 0);
		hudController.dailyReport = daily;
		hudController.bankruptScreen = bankrupt;
		hudController.mainMenu = menu;
		hudController.pauseButton = pause.gameObject;
		shopB.button = shopButton;
		shopB.controller = financeB.controller = systemB.controller = userB.controller = backB.controller = hudController;
		financeB.button = financeButton;

		// The shop's cards, tech and research buttons.
		loader.timetableButton = lesson.timetableButton = Card("TimetableButton", infoMenu, V(0.8f, 1.6f), 100, items["Timetable"], hudController);
		loader.vendingMachineButton = Card("VendingMachineButton", infoMenu, V(1.8f, 1.6f), 120, items["VendingMachine"], hudController);
		loader.toiletButton = Card("ToiletButton", infoMenu, V(2.8f, 1.6f), 250, items["Toilet"], hudController);
		loader.chairButton = Card("ChairButton", infoMenu, V(3.8f, 1.6f), 50, items["Chair"], hudController);
		loader.shelterButton = Card("ShelterButton", infoMenu, V(0.8f, 0.6f), 80, items["Shelter"], hudController, false);
		ResearchCard("ResearchShelter", infoMenu, V(1.8f, 0.6f), 100, loader.shelterButton);
		loader.ticketBoothButton = lesson.boothButton = Card("TicketBoothButton", moneyMenu, V(0.8f, 1.6f), 150, items["TicketBooth"], hudController);
		loader.touchOnMachineButton = Card("TouchOnMachineButton", moneyMenu, V(1.8f, 1.6f), 200, items["TouchOnMachine"], hudController, false);
		loader.topUpButton = Card("TopUpButton", moneyMenu, V(2.8f, 1.6f), 150, items["TopUpMachine"], hudController, false);
		ResearchCard("ResearchTopUp", moneyMenu, V(3.8f, 1.6f), 100, loader.topUpButton);
		Tech("ETicket", moneyMenu, V(0.8f, 0.6f), 300, ResearchController.Tech.ETICKET);
		Tech("PeakHour", moneyMenu, V(1.8f, 0.6f), 200, ResearchController.Tech.PEAK_HOUR);
		Tech("Ticketers", moneyMenu, V(2.8f, 0.6f), 250, ResearchController.Tech.TICKETERS);
		Tech("YellowLine", moneyMenu, V(3.8f, 0.6f), 150, ResearchController.Tech.YELLOW_LINE);
		Tech("BoomGates", moneyMenu, V(0.8f, -0.4f), 300, ResearchController.Tech.BOOM_GATES);
		Tech("PedBooms", moneyMenu, V(1.8f, -0.4f), 200, ResearchController.Tech.PED_BOOMS);
		shop.shopButtons = new ShopContent[] { loader.timetableButton, loader.ticketBoothButton, loader.touchOnMachineButton, loader.vendingMachineButton,
			loader.toiletButton, loader.topUpButton, loader.chairButton, loader.shelterButton };
	}
}

/// <summary>Scene glue on the HUD's colliders (the scene's part, no game script does it for all of them): a press on
/// the HUD is not also a click on the world under it.</summary>
public class HudPress : MonoBehaviour {
	void OnMouseDown() {
		WorldController.instance.HitUI();
	}
}
