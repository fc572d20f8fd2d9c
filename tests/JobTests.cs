// One test for each job of shared/JOBS.md: the host's scene driven with the host's commands, asserting what `show` prints
// (or, where it can't tell, the game's state reached in the same run).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test starts a new run with Play.Start, so the helpers below read the singletons
/// (WorldController.instance and the rest) of the current run only. Input is a script of
/// newline-joined commands handed to Play.Do, and a script ending in show gives the listing that
/// Line, Shows, At and Alpha pick apart.
/// </summary>
public class JobTests {
	/// <summary>A fresh start (on the save file and seed given); after the splash, Play is tapped (with the skip-tutorials tickbox ticked first when asked).</summary>
	static void Begin(bool skip = true, string prefs = null, int seed = 1) {
		Play.Start(seed, prefs);
		// Ten seconds clears the splash even without a tap: Job01 finds the logo gone by 8.5 s
		// after a tap at 3 s, and a tap ends it a second early. The tickbox has to be tapped
		// before Play, because Play starts the game.
		Play.Do("wait 10\n" + (skip ? "tap SkipTutorials\n" : "") + "tap Play");
	}

	/// <summary>Buys a card from a shop submenu and drags the item from the plate to a screen point.</summary>
	static void BuyAndPlace(string menu, string card, int x, int y) {
		// Tapping the card takes its cost and puts the item on the plate (Job05 finds them at the
		// same point). The drag then drops it at the given screen pixel.
		Play.Do("tap ShopButton\ntap " + menu + "\ntap " + card + "\ndown Plate\nmove " + x + " " + y + "\nup");
	}

	/// <summary>A timetable and a ticket booth, so that passengers come and trains run; then nothing selected.</summary>
	static void Station() {
		// These drop points are the same ones Intro and Job06 use, so scenes built in different
		// ways end up with the same layout.
		BuyAndPlace("UserExperience", "TimetableButton", 258, 215);
		BuyAndPlace("SystemOverhaul", "TicketBoothButton", 349, 169);
		// Tapping the floor deselects the last item, which hides the sell button (Job06 checks
		// this), so later taps and drags start with nothing selected.
		Play.Do("tap Floor");
	}

	/// <summary>Plays the whole intro lesson, placing the timetable and booth it buys.</summary>
	static void Intro() {
		// Each Lesson tap moves the lesson on by one step. The drags drop the bought items at the
		// spots Station uses, and the last two taps close the lesson.
		Play.Do("tap Lesson\ntap Lesson\ntap Lesson\ntap Lesson\ntap Lesson\ndown Timetable\nmove 258 215\nup\n" +
			"tap Lesson\ntap Lesson\ntap Lesson\ntap Lesson\ndown TicketBooth\nmove 349 169\nup\ntap Lesson\ntap Lesson");
	}

	static string Show() { return Play.Do("show"); }

	/// <summary>The first line of show drawn at this path, split into path, shows, point (and colour), or null.</summary>
	static string[] Line(string show, string path) {
		// Fields are split on " | ", so a line such as "HUD/MoneyMenu/TopUpButton | … | x y |
		// colour 0.5 0.5 0.5 1" gives four fields. FirstOrDefault gives null when nothing is drawn
		// at the path: Shows then gives null through ?., while At throws.
		return show.Split('\n').Select(l => l.Split(" | ")).FirstOrDefault(p => p[0] == path);
	}

	static string Shows(string show, string path) { return Line(show, path)?[1]; }

	static Vector2 At(string show, string path) {
		// The third field holds the screen point as "x y". A path that is not drawn makes Line
		// return null, so this indexing throws rather than giving a point.
		float[] xy = Line(show, path)[2].Split(' ').Select(float.Parse).ToArray();
		return new Vector2(xy[0], xy[1]);
	}

	static float Alpha(string show, string path) {
		string[] p = Line(show, path);
		// Only the last number of the colour field is read, so "colour 0.5 0.5 0.5 1" gives 1. A
		// line with only three fields counts as fully opaque.
		return p.Length > 3 ? float.Parse(p[3].Split(' ').Last()) : 1;
	}

	/// <summary>
	/// First throws when no object has the path, so a missing object fails the test here.
	/// </summary>
	static GameObject Obj(string path) { return Engine.AllObjects().First(g => Engine.PathOf(g) == path); }

	static float Wallet() { return WorldController.instance.GetWallet(); }

	static float StartingMoney() { return WorldController.instance.startingMoney; }

	/// <summary>The price the scene gives a shop card, tech or research button.</summary>
	static float Cost(string button) {
		// The button is looked up by name alone, and the first match wins. ShopContent is tried
		// first, then TechButton, then ResearchButton. An object with none of the three throws a
		// NullReferenceException.
		GameObject card = Engine.AllObjects().First(g => g.name == button);
		if (card.GetComponent<ShopContent>() != null) return card.GetComponent<ShopContent>().cost;
		return card.GetComponent<TechButton>() != null ? card.GetComponent<TechButton>().price : card.GetComponent<ResearchButton>().price;
	}

	/// <summary>
	/// "n2" gives two decimals with the current culture's group separator, so 1234.5 becomes
	/// "1,234.50" under en-US; the wallet text is compared in this form.
	/// </summary>
	static string Money(double money) { return money.ToString("n2"); }

	/// <summary>Drags a slider's handle to a screen x.</summary>
	static void Slide(string slider, int x) {
		// The finance panel has to be open, or At throws on the missing line. The slider's own y
		// is kept, so the drag moves the handle only along x.
		Vector2 at = At(Show(), "HUD/FinancePanel/" + slider);
		Play.Do("down HUD/FinancePanel/" + slider + "/Handle\nmove " + x + " " + at.y + "\nup");
	}

	/// <summary>Waits half a second at a time (at most the given seconds) until show has what is looked for.</summary>
	static string WaitFor(Func<string, bool> seen, float seconds) {
		// Game time moves on by 0.5 s per poll, so a limit of 60 s allows up to 120 polls.
		for (float t = 0; t < seconds; t += 0.5f) {
			string show = Play.Do("wait 0.5\nshow");
			if (seen(show)) return show;
		}
		// Assert.Fail throws, so the return below only satisfies the compiler.
		Assert.Fail("not seen in " + seconds + " s");
		return null;
	}

	/// <summary>Runs the game a frame at a time until done (at most the given seconds), closing the day's report if it opens.</summary>
	static void Until(Func<bool> done, float seconds) {
		// done is checked before every frame. t adds one FrameTime per loop whether the frame
		// waited or tapped.
		for (float t = 0; !done(); t += Engine.FrameTime) {
			Assert.True(t < seconds, "not done in " + seconds + " s");
			// The daily report pauses the game (Job15 finds the clock held at 22:00 under it), so
			// tapping it away lets long runs carry on past the day's end.
			Play.Do(HUDController.instance.dailyReport.activeSelf ? "tap BackButton" : "wait " + Engine.FrameTime);
		}
	}

	/// <summary>Runs until done, returning what value gave on the frame before.</summary>
	static T Before<T>(Func<T> value, Func<bool> done, float seconds) {
		// last is read only on frames where done is still false, so it holds the value from the
		// frame just before done first held. In Job07, the wallet before the first paper ticket
		// plus the ticket's price gives the wallet after.
		T last = value();
		Until(() => {
			if (done()) return true;
			last = value();
			return false;
		}, seconds);
		return last;
	}

	/// <summary>
	/// Each call returns a new snapshot, so a passenger that has since gone inactive may be missing
	/// from the next call; Job07 keeps its own set for this reason.
	/// </summary>
	static PassengerAI[] Passengers() { return UnityEngine.Object.FindObjectsOfType(typeof(PassengerAI)).Cast<PassengerAI>().ToArray(); }

	static Train[] Trains() { return UnityEngine.Object.FindObjectsOfType(typeof(Train)).Cast<Train>().ToArray(); }

	static Car[] Cars() { return UnityEngine.Object.FindObjectsOfType(typeof(Car)).Cast<Car>().ToArray(); }

	static Ped[] Peds() { return UnityEngine.Object.FindObjectsOfType(typeof(Ped)).Cast<Ped>().ToArray(); }

	/// <summary>
	/// Anything other than a Car or a Ped fails the cast to Ped and throws.
	/// </summary>
	static Pop Warning(Component road) { return road is Car ? ((Car)road).pop : ((Ped)road).pop; }

	static string ScreenOf(Component c) {
		// Rounding to whole pixels gives the "x y" form that the tap and down commands take. Job11
		// also compares two of these strings to see whether the view has moved.
		Vector3 at = Camera.main.WorldToScreenPoint(c.transform.position);
		return Math.Round(at.x) + " " + Math.Round(at.y);
	}

	/// <summary>The name of the first passenger whose pop shows this (e.g. "Coin" on its Pop/Icon), or null.</summary>
	static string Popping(string show, string pop, string shows) {
		// The path has to start with "Agent" and end with "/" + pop, and the shown text has to
		// match exactly. The first path segment is returned, so a line "A/Pop/Icon | Coin | …"
		// gives "A".
		string[] p = show.Split('\n').Select(l => l.Split(" | ")).FirstOrDefault(l => l[0].StartsWith("Agent") && l[0].EndsWith("/" + pop) && l[1] == shows);
		return p?[0].Split('/')[0];
	}

	/// <summary>The lines of what moves on its own: the clock, passengers and trains.</summary>
	static string Moving(string show) {
		// Only these lines are compared in Job03, so the pause check does not depend on anything
		// else drawn in the scene.
		return string.Join("\n", show.Split('\n').Where(l => l.StartsWith("HUD/Clock") || l.StartsWith("Agent") || l.StartsWith("Train")));
	}

	/// <summary>What the open lesson says: its speech texts drawn.</summary>
	static string Said(string show) {
		// Empty texts are dropped, so with no lesson open the result is "". Tests use "" to mean
		// the lesson is closed.
		return string.Join(" ", show.Split('\n').Where(l => l.StartsWith("HUD/Lesson/Speech")).Select(l => l.Split(" | ")[1]).Where(t => t != ""));
	}

	/// <summary>Taps the lesson once for each step, checking that it then says the step; returns what each tap showed.</summary>
	static string[] Lesson(params string[] steps) {
		// ToArray forces the lazy Select to run now, one step at a time and in order. Without it
		// no tap would happen. Because the check is Contains, a step of "" passes whatever is said
		// (Job04 uses this for the closing tap).
		return steps.Select(step => {
			string show = Play.Do("tap Lesson\nshow");
			Assert.Contains(step, Said(show));
			return show;
		}).ToArray();
	}

	/// <summary>
	/// Fined treats a fall in this value as a new accident cost, so the value goes down as accident
	/// costs are taken.
	/// </summary>
	static float Accidents() { return FinanceController.instance.GetAccidentsExpenditure(); }

	/// <summary>The day's income less its expenses, as the finance rows add them up.</summary>
	static float Net() { return FinanceController.instance.GetTotalIncome() + FinanceController.instance.GetTotalExpenditure(); }

	/// <summary>Runs until a fine is taken as an accident cost in a frame where also done holds; checks that each fine then
	/// took 20% of the wallet.</summary>
	static void Fined(Func<bool> done, float seconds) {
		// Both values are read again on every frame that does not end the run. They end up holding
		// the wallet and the accident costs from the frame before the fine.
		float wallet = Wallet(), accidents = Accidents();
		Until(() => {
			// A fine that comes in a frame where done is false is not counted; the loop carries on
			// with fresh values.
			if (Accidents() < accidents && done()) return true;
			wallet = Wallet();
			accidents = Accidents();
			return false;
		}, seconds);
		// The allowed ratios fit one, two or three fines in the same frame, each taking 20% of
		// what is left. From a wallet of 100 that is 20, then 16, then 12.8, adding up to ratios
		// 0.2, 0.36 and 0.488 ≈ 0.49.
		Assert.Contains(Math.Round((accidents - Accidents()) / wallet, 2), new[] { 0.2, 0.36, 0.49 });
	}

	/// <summary>Runs until the station's happiness changes; returns the change.</summary>
	static int HappinessChange(float seconds) {
		int before = HappinessController.instance.happiness, now = before;
		// now is set inside the lambda on every frame, so it holds the first value that differs
		// from before.
		Until(() => (now = HappinessController.instance.happiness) != before, seconds);
		return now - before;
	}

	/// <summary>
	/// Each star reads its own path, and a star that is not drawn comes out as null.
	/// </summary>
	static string[] Stars(string show) { return new[] { 1, 2, 3 }.Select(i => Shows(show, "HUD/DailyReport/Star" + i)).ToArray(); }

	[Fact]
	public void Job01_StartUp() {
		// Play.Start is called without a seed or save file, and the scene is read before any wait.
		Play.Start();
		string first = Show();
		string fadedIn = Play.Do("wait 3\nshow");
		// A tap on the splash shortens its hold by a second: the logo fades out a second early, and is gone a second early.
		string fadingOut = Play.Do("tap Floor\nwait 4.5\nshow");
		string after = Play.Do("wait 1\nshow");
		Assert.True(Alpha(first, "HUD/Splash/Logo") < 0.1f);
		Assert.True(Alpha(fadedIn, "HUD/Splash/Logo") > 0.9f);
		Assert.InRange(Alpha(fadingOut, "HUD/Splash/Logo"), 0.1f, 0.9f);
		Assert.Null(Line(after, "HUD/Splash/Logo"));
		// Before play, the menu's Play button shows StartButton, the pause button shows Resume and
		// the clock shows the day name.
		Assert.Equal("StartButton", Shows(after, "HUD/MainMenu/Play"));
		Assert.NotNull(Shows(after, "HUD/MainMenu/SkipTutorials"));
		Assert.NotNull(Line(after, "Track0"));
		Assert.Equal("Resume", Shows(after, "HUD/PauseButton"));
		Assert.Equal(Money(StartingMoney()), Shows(after, "HUD/Wallet"));
		Assert.Equal("Sunday", Shows(after, "HUD/Clock"));
	}

	[Fact]
	public void Job02_NewGame() {
		Play.Start();
		// A saved key is set before Play is tapped; a new game deletes it (checked next).
		PlayerPrefs.SetFloat("money", 5);
		// SkipTutorials is not tapped, so the intro lesson opens on its first text.
		string lesson = Play.Do("wait 10\ntap Play\nwait 1\nshow");
		Assert.False(PlayerPrefs.HasKey("money"));
		Assert.Equal("intro1", Shows(lesson, "HUD/Lesson/SpeechText"));
		Assert.Null(Line(lesson, "HUD/MainMenu/Play"));
		// Begin starts a second run with lessons skipped: no lesson, and a clock already past
		// 06:00.
		Begin();
		string running = Play.Do("wait 3\nshow");
		Assert.Null(Line(running, "HUD/Lesson/SpeechText"));
		Assert.Null(Line(running, "HUD/MainMenu/Play"));
		Assert.StartsWith("06:0", Shows(running, "HUD/Clock"));
		Assert.Equal("PauseButton", Shows(running, "HUD/PauseButton"));
	}

	[Fact]
	public void Job03_PauseAndResume() {
		Begin();
		Station();
		// "\nAgent" matches only a line that starts with Agent, so a passenger and a carriage are
		// both drawn and something is moving before the pause.
		WaitFor(s => Line(s, "Train(Clone)/Carriage1") != null && s.Contains("\nAgent"), 60);
		string paused = Play.Do("tap PauseButton\nshow");
		string still = Play.Do("wait 3\nshow");
		Assert.Equal("Resume", Shows(paused, "HUD/PauseButton"));
		Assert.Equal(Moving(paused), Moving(still));
		// One tap resumes the game; after 3 s both the clock and the carriage have moved on.
		string resumed = Play.Do("tap PauseButton\nwait 3\nshow");
		Assert.Equal("PauseButton", Shows(resumed, "HUD/PauseButton"));
		Assert.NotEqual(Shows(still, "HUD/Clock"), Shows(resumed, "HUD/Clock"));
		Assert.NotEqual(At(still, "Train(Clone)/Carriage1"), At(resumed, "Train(Clone)/Carriage1"));
	}

	[Fact]
	public void Job04_IntroLesson() {
		Begin(skip: false);
		string first = Show();
		Assert.Equal("intro1", Said(first));
		Assert.Null(Line(first, "HUD/PauseButton"));
		// The lesson's steps that ask for the shop are taken with the shop button.
		Lesson("intro2", "timetable1");
		string shop = Play.Do("tap ShopButton\nshow");
		Assert.Contains("timetable2", Said(shop));
		Assert.NotNull(Line(shop, "HUD/Shop/UserExperience"));
		// The first tap brings up the timetable card in the info menu. The second takes the card's
		// cost and puts the timetable on the plate.
		string[] timetable = Lesson("timetable3", "timetable4");
		Assert.NotNull(Line(timetable[0], "HUD/InfoMenu/TimetableButton"));
		Assert.Equal(Money(StartingMoney() - Cost("TimetableButton")), Shows(timetable[1], "HUD/Wallet"));
		Assert.Equal(At(timetable[1], "Plate"), At(timetable[1], "Timetable"));
		// Another tap leaves the lesson on the same step, so it waits for the drag below.
		Lesson("timetable4");
		Assert.Contains("timetableSuccess", Said(Play.Do("down Timetable\nmove 258 215\nup\nshow")));
		Lesson("booth1");
		shop = Play.Do("tap ShopButton\nshow");
		Assert.Contains("booth2", Said(shop));
		Assert.NotNull(Line(shop, "HUD/Shop/SystemOverhaul"));
		string[] booth = Lesson("booth3", "booth4");
		Assert.NotNull(Line(booth[0], "HUD/MoneyMenu/TicketBoothButton"));
		Assert.Equal(Money(StartingMoney() - Cost("TimetableButton") - Cost("TicketBoothButton")), Shows(booth[1], "HUD/Wallet"));
		Assert.Equal(At(booth[1], "Plate"), At(booth[1], "TicketBooth"));
		Lesson("booth4");
		Assert.Contains("boothSuccess", Said(Play.Do("down TicketBooth\nmove 349 169\nup\nshow")));
		// The second tap passes whatever is said, because its step is "" (see Lesson); Said is
		// then checked to be empty.
		string closed = Lesson("finalIntro", "")[1];
		Assert.Equal("", Said(closed));
		Assert.Equal("PauseButton", Shows(closed, "HUD/PauseButton"));
		// Once the lesson is closed, the clock moves again over 2 s.
		Assert.NotEqual(Shows(closed, "HUD/Clock"), Shows(Play.Do("wait 2\nshow"), "HUD/Clock"));
	}

	[Fact]
	public void Job05_Shop() {
		Begin();
		string shop = Play.Do("tap ShopButton\nshow");
		// While the shop is open, the shop button shows Backbutton.
		Assert.Equal("Backbutton", Shows(shop, "HUD/ShopButton"));
		Assert.NotNull(Line(shop, "HUD/Shop/UserExperience"));
		Assert.Null(Line(shop, "HUD/InfoMenu/TimetableButton"));
		string cards = Play.Do("tap UserExperience\nshow");
		float cost = Cost("TimetableButton");
		// The price label shows the card's cost with the float's default formatting.
		Assert.Equal(cost.ToString(), Shows(cards, "HUD/InfoMenu/TimetableButton/Price"));
		string bought = Play.Do("tap TimetableButton\nshow");
		Assert.Equal(Money(StartingMoney() - cost), Shows(bought, "HUD/Wallet"));
		// The stuff-bought row shows the cost as a negative amount.
		Assert.Equal((-cost).ToString("0.00"), FinanceController.instance.stuffBought.text);
		Assert.Null(Line(bought, "HUD/Shop/UserExperience"));
		Assert.Equal(At(bought, "Plate"), At(bought, "Timetable"));
		Assert.NotNull(Line(bought, "HUD/ObjectHUD/SellButton"));
		// Tapping the shop button with the item still on the plate gives back the full cost and
		// removes the item.
		string sold = Play.Do("tap ShopButton\nshow");
		Assert.Equal(Money(StartingMoney()), Shows(sold, "HUD/Wallet"));
		Assert.Null(Line(sold, "Timetable"));
		// A card dragged away and dropped buys nothing, and neither does a card dropped onto
		// another card: the wallet stays the same and the timetable card stays put.
		string released = Play.Do("tap UserExperience\ndown TimetableButton\nmove 640 100\nup\ndown ChairButton\nmove TimetableButton\nup\nshow");
		Assert.Equal(Money(StartingMoney()), Shows(released, "HUD/Wallet"));
		Assert.Equal("TimetableButton", Shows(released, "HUD/InfoMenu/TimetableButton"));
		string chair = Play.Do("tap ChairButton\nshow");
		Assert.Equal(At(chair, "Plate"), At(chair, "Chair"));
		Assert.Null(Line(chair, "Timetable"));
		Play.Do("tap ShopButton");
		// Taking the wallet less the toilet's cost plus 1 leaves exactly one short: wallet W less
		// (W - c + 1) is c - 1.
		WorldController.instance.takeMoney(Wallet() - Cost("ToiletButton") + 1);
		string refused = Play.Do("tap ShopButton\ntap ShopButton\ntap UserExperience\ntap ToiletButton\nshow");
		// The tap is refused, so the wallet still shows c - 1 and no toilet is placed.
		Assert.Equal(Money(Cost("ToiletButton") - 1), Shows(refused, "HUD/Wallet"));
		Assert.Null(Line(refused, "Toilet"));
	}

	[Fact]
	public void Job06_PlacingFacilities() {
		Begin();
		BuyAndPlace("UserExperience", "TimetableButton", 258, 215);
		BuyAndPlace("SystemOverhaul", "TicketBoothButton", 349, 169);
		Assert.NotNull(Line(Show(), "HUD/ObjectHUD/SellButton"));
		string placed = Play.Do("tap Floor\nshow");
		// The dropped timetable shows at exactly the pixel it was dropped on.
		Assert.Equal(new Vector2(258, 215), At(placed, "Timetable"));
		Assert.Null(Line(placed, "HUD/ObjectHUD/SellButton"));
		Vector3 cell = Obj("Timetable").transform.position;
		// Adding 1 before the second modulo keeps negative coordinates in range: x = -2.5 gives
		// -0.5, then 0.5. Every item therefore sits at a cell's centre.
		Assert.Equal(new Vector2(0.5f, 0.5f), new Vector2((cell.x % 1 + 1) % 1, (cell.z % 1 + 1) % 1));
		string held = Play.Do("down Timetable\nmove 349 169\nwait 0.2\nshow");
		Assert.Equal(At(held, "TicketBooth"), At(held, "Timetable"));
		// Held over the ticket booth, the timetable's square turns red.
		Assert.StartsWith("colour 255 0 0", Line(held, "Timetable/Squares/Square")[3]);
		string refused = Play.Do("up\nwait 0.2\nshow");
		// Dropped there, the timetable goes back to where it was.
		Assert.Equal(new Vector2(258, 215), At(refused, "Timetable"));
		string moved = Play.Do("down Timetable\nmove 331 251\nup\nwait 0.2\nshow");
		Assert.Equal(new Vector2(331, 251), At(moved, "Timetable"));
		Assert.NotNull(Line(moved, "HUD/ObjectHUD/SellButton"));
		Vector2 front = At(moved, "Timetable/Front") - At(moved, "Timetable");
		string turned = Play.Do("tap RotateLeft\nshow");
		Assert.NotEqual(front, At(turned, "Timetable/Front") - At(turned, "Timetable"));
		string keyed = Play.Do("key LeftArrow\nshow");
		// The button and the key together turn the timetable round to face the opposite way.
		Assert.Equal(-front, At(keyed, "Timetable/Front") - At(keyed, "Timetable"));
		// Selling gives back three quarters of the card's cost, so a cost of 40 returns 30, and
		// the stuff-sold row shows that amount.
		float wallet = Wallet(), back = 0.75f * Cost("TimetableButton");
		string sold = Play.Do("tap SellButton\nwait 0.1\nshow");
		Assert.Equal(Money(wallet + back), Shows(sold, "HUD/Wallet"));
		Assert.Equal(back.ToString("0.00"), FinanceController.instance.stuffSold.text);
		Assert.Null(Line(sold, "Timetable"));
	}

	[Fact]
	public void Job07_Passengers() {
		Begin();
		BuyAndPlace("UserExperience", "TimetableButton", 258, 215);
		// With a timetable but no ticket booth, no passenger appears for 30 s.
		Assert.DoesNotContain("\nAgent", Play.Do("wait 30\nshow"));
		BuyAndPlace("SystemOverhaul", "TicketBoothButton", 349, 169);
		string platform = WaitFor(s => s.Contains("/Pop | Platform "), 30);
		Assert.NotNull(Popping(platform, "Pop", "Platform 1") ?? Popping(platform, "Pop", "Platform 2"));
		float before = Before(Wallet, () => FinanceController.instance.GetPaperTicketIncome() > 0, 60);
		string paid = Show();
		// The coin icon marks the paying passenger; the amount is read from the text of that
		// passenger's pop.
		float price = float.Parse(Shows(paid, Popping(paid, "Pop/Icon", "Coin") + "/Pop"));
		// The price has to be one of the prices in row 1 of the price table.
		Assert.Contains(price, WorldController.instance.priceTable[1].prices);
		// Exact equality holds only if this ticket is the wallet's only change in that frame.
		Assert.Equal(before + price, Wallet());
		Assert.Equal(price.ToString("0.00"), FinanceController.instance.paperTickets.text);
		BuyAndPlace("UserExperience", "VendingMachineButton", 149, 196);
		BuyAndPlace("UserExperience", "ChairButton", 230, 300);
		var atDoors = new HashSet<PassengerAI>();
		Until(() => {
			// Passengers are kept in a set across frames, so one seen at the door is still checked
			// after it goes inactive and may no longer be found.
			atDoors.UnionWith(Passengers().Where(p => p._destinationType == PassengerAI.DestinationType.DOOR));
			return atDoors.Any(p => !p.gameObject.activeSelf);
		}, 200);
		PassengerAI boarder = atDoors.First(p => !p.gameObject.activeSelf);
		// The passenger that vanished at the door still had life time left on its timer.
		Assert.True(boarder._lifeTimer > 0);
		Until(() => FinanceController.instance.GetVendingIncome() > 0, 200);
		// The chair line shows a person seated on it.
		WaitFor(s => s.Contains("\nChair/Person"), 200);
	}

	[Fact]
	public void Job08_Trains() {
		Begin();
		Station();
		Vector2 raised = At(Show(), "Boomgate");
		Until(() => Trains().Length > 0, 30);
		// The time and side of the first train are kept for the checks on the next train.
		float first = Time.time, side = Trains()[0].transform.position.z;
		// A train's arrival moves the boom gate.
		Assert.NotEqual(raised, At(Show(), "Boomgate"));
		float cost = WorldController.instance.GetTrainCost();
		string arrived = WaitFor(s => Shows(s, "HUD/CostPop/CostPopText(Clone)") == cost.ToString(), 20);
		Assert.Equal((-cost).ToString("0.00"), FinanceController.instance.trains.text);
		Vector2 stop = At(arrived, "Train(Clone)/Carriage1");
		// The first carriage stays in the same spot for 5 s after the cost pop.
		Assert.Equal(stop, At(Play.Do("wait 5\nshow"), "Train(Clone)/Carriage1"));
		Until(() => Trains().Length == 0, 30);
		// Once the train has gone, the boom gate is back where it started.
		Assert.Equal(raised, At(Show(), "Boomgate"));
		Until(() => Trains().Length > 0, 40);
		// Precision 0 rounds both numbers to whole seconds, so the gap between trains has to match
		// the interval to the nearest second.
		Assert.Equal(Scheduler.instance.trainInterval, Time.time - first, 0);
		// The next train comes in on the other side: its z is the negation of the first train's.
		Assert.Equal(-side, Trains()[0].transform.position.z);
	}

	[Fact]
	public void Job09_LevelCrossing() {
		Begin();
		// Fifteen rounds of one second each, all in one script, give one long listing, searched
		// line by line below.
		string[] traffic = Play.Do(string.Concat(Enumerable.Repeat("wait 1\nshow\n", 15))).Split('\n');
		// Before a station exists, cars drive both ways and pedestrians walk both ways, as the
		// endings of the sprite names show.
		Assert.Contains(traffic, l => l.StartsWith("Car/Sprite | ") && l.Split(" | ")[1].EndsWith("NW"));
		Assert.Contains(traffic, l => l.StartsWith("Car(Clone)/Sprite | ") && l.Split(" | ")[1].EndsWith("SE"));
		Assert.Contains(traffic, l => l.StartsWith("Pedestrian/Sprite | ") && l.Split(" | ")[1].EndsWith("Up"));
		Assert.Contains(traffic, l => l.StartsWith("Pedestrian/Sprite | ") && l.Split(" | ")[1].EndsWith("Down"));
		Station();
		// Cars and pedestrians standing still on a side of the road queue, each on a spot of its own.
		var last = new Dictionary<Component, Vector3>();
		Func<Component[][]> queues = () => {
			Component[] traffic = Cars().Cast<Component>().Concat(Peds()).ToArray();
			// "Still" means at the same position as on the previous call, so only things seen on
			// two calls in a row count. Grouping by type name and x puts each line of waiting cars
			// or pedestrians in one queue.
			Component[][] still = traffic.Where(c => last.ContainsKey(c) && last[c] == c.transform.position).GroupBy(c => c.GetType().Name + c.transform.position.x).Select(q => q.ToArray()).ToArray();
			// Positions are stored only after the comparison, so the next call compares against
			// this frame.
			foreach (Component c in traffic) last[c] = c.transform.position;
			// No two members of a queue may be within 0.5 units of each other.
			foreach (Component[] queue in still) foreach (Component a in queue) Assert.All(queue.Where(b => b != a), b => Assert.True((a.transform.position - b.transform.position).magnitude > 0.5f));
			return still;
		};
		Until(() => queues().Any(q => q[0] is Car && q.Length >= 2), 120);
		Component runner = null;
		// The runner is any queued car or pedestrian whose warning pop is showing.
		Until(() => (runner = queues().SelectMany(q => q).FirstOrDefault(r => Warning(r).gameObject.activeSelf)) != null, 900);
		Play.Do("tap " + ScreenOf(runner));
		// Tapping the runner hides its warning, and the positive sound plays.
		Assert.False(Warning(runner).gameObject.activeSelf);
		Assert.True(WorldController.instance.positiveSource.isPlaying);
		// The fine has to land in a frame where some train's pop is showing, and that train shows
		// the Frustrated icon.
		Fined(() => Trains().Any(t => t.pop.gameObject.activeSelf), 900);
		Assert.Contains(Show().Split('\n'), l => l.StartsWith("Train(Clone)/Pop/Icon | Frustrated"));
	}

	[Fact]
	public void Job10_Jumpers() {
		Begin();
		Station();
		Until(() => Passengers().Length >= 3, 120);
		// Three passengers are made jumpers.
		foreach (PassengerAI p in Passengers().Take(3)) p.jumper = true;
		PassengerAI[] warned = null;
		Until(() => (warned = Passengers().Where(p => p.readyToJump).ToArray()).Length > 0, 400);
		Assert.StartsWith("JumpWarning", Shows(Show(), warned[0].name + "/WarningPop/Icon"));
		// Dragging a warned passenger away to 640 500 clears its jumper flag. First throws if no
		// warned passenger has had its flag cleared.
		Play.Do("down " + ScreenOf(warned[0]) + "\nmove 640 500\nup");
		PassengerAI rescued = warned.First(p => !p.jumper);
		Assert.Null(Line(Show(), rescued.name + "/WarningPop/Icon"));
		PassengerAI jumper = null;
		// Another jumper jumps later on, and the train's pop shows Frustrated.
		Until(() => (jumper = Passengers().FirstOrDefault(p => p.jumping)) != null, 400);
		Assert.Equal("Frustrated", Shows(Show(), "Train(Clone)/Pop/Icon"));
		// The fine is taken once the jumper has gone inactive.
		Fined(() => !jumper.gameObject.activeSelf, 30);
	}

	[Fact]
	public void Job11_WheelchairPassengers() {
		Begin();
		// The flag is reset, so the missed-train lesson can open again in this run.
		TutorialController.instance.disabledFailDone = false;
		Station();
		Until(() => Passengers().Count(p => !p.jumper) >= 3, 120);
		// Only non-jumpers are given wheelchairs, so the jumper code does not get in the way.
		foreach (PassengerAI p in Passengers().Where(p => !p.jumper).Take(3)) p.isDisabled = true;
		PassengerAI[] warned = null;
		Until(() => (warned = Passengers().Where(p => p.disabledWarning).ToArray()).Length > 0, 200);
		Assert.StartsWith("JumpWarning", Shows(Show(), warned[0].name + "/WarningPop/Icon"));
		// A warned passenger dropped on WallOverTracks goes inactive, and the positive sound
		// plays.
		Play.Do("down " + ScreenOf(warned[0]) + "\nmove WallOverTracks\nup");
		Assert.Contains(warned, p => !p.gameObject.activeSelf);
		Assert.True(WorldController.instance.positiveSource.isPlaying);
		// happiness holds the value from the frame before the lesson opened, so the drop shown in
		// the HUD is measured against that.
		int happiness = Before(() => HappinessController.instance.happiness, () => TutorialController.instance.isTutorialOpen, 300);
		string missed = Show();
		Assert.StartsWith("disFail1", Said(missed));
		int now = HappinessController.instance.happiness;
		Assert.Equal(now.ToString(), Shows(missed, "HUD/Happiness"));
		Assert.True(now < happiness, happiness + " -> " + now);
		// One who missed the train takes no press (it pans the view), and warns again when the next train is in.
		PassengerAI left = Passengers().First(p => p.isDisabled && !p.disabledWarning && Math.Abs(p.transform.position.z) > 5);
		Play.Do("tap Lesson\ntap Lesson\nwait 1");
		string at = ScreenOf(left);
		Play.Do("down " + at + "\nmove 640 500\nup");
		// Pressing and dragging on this passenger moves the view, so its screen point changes.
		Assert.NotEqual(at, ScreenOf(left));
		Until(() => left.disabledWarning, 300);
	}

	[Fact]
	public void Job12_TicketPrice() {
		Begin();
		Play.Do("tap FinanceButton");
		// At handle x 995 the ticket price gives happiness -2 and a price from row 4.
		Slide("PriceSlider", 995);
		Assert.Equal(-2, WorldController.instance.GetHappiness());
		Assert.Contains(WorldController.instance.GetPrice(), WorldController.instance.priceTable[4].prices);
		// At x 885 it gives happiness +2 and a price from row 0.
		Slide("PriceSlider", 885);
		Assert.Equal(2, WorldController.instance.GetHappiness());
		Assert.Contains(WorldController.instance.GetPrice(), WorldController.instance.priceTable[0].prices);
	}

	[Fact]
	public void Job13_TrainFrequency() {
		Begin();
		Play.Do("tap FinanceButton");
		// Handle x 885 sets an 80 s train interval, and x 940 sets 60 s.
		Slide("FrequencySlider", 885);
		Assert.Equal(80, Scheduler.instance.trainInterval);
		Slide("FrequencySlider", 940);
		Assert.Equal(60, Scheduler.instance.trainInterval);
	}

	[Fact]
	public void Job14_Research() {
		Begin();
		string menu = Play.Do("tap ShopButton\ntap SystemOverhaul\nshow");
		// The grey colour field marks a card that is not yet available.
		const string grey = "colour 0.5 0.5 0.5 1";
		Assert.Equal(grey, Line(menu, "HUD/MoneyMenu/TopUpButton")[3]);
		Assert.Equal(grey, Line(menu, "HUD/MoneyMenu/TouchOnMachineButton")[3]);
		// The grey card's tap charges nothing: the wallet below drops only by the cost of
		// PedBooms.
		string researched = Play.Do("tap TouchOnMachineButton\ntap PedBooms\nshow");
		Assert.Equal(StartingMoney() - Cost("PedBooms"), Wallet());
		Assert.True(ResearchController.instance.isResearched(ResearchController.Tech.PED_BOOMS));
		Assert.NotNull(Line(researched, "Crossing/Fence1"));
		Assert.Null(Line(researched, "HUD/MoneyMenu/PedBooms"));
		string unlocked = Play.Do("tap ShopButton\ntap SystemOverhaul\ntap ResearchTopUp\nshow");
		// ElementAtOrDefault gives null instead of throwing when the line has no colour field.
		Assert.Equal(grey, Line(unlocked, "HUD/MoneyMenu/PedBooms").ElementAtOrDefault(3));
		Assert.Equal(StartingMoney() - Cost("PedBooms") - Cost("ResearchTopUp"), Wallet());
		// Three fields means no colour field, so TopUpButton is no longer grey.
		Assert.Equal(3, Line(unlocked, "HUD/MoneyMenu/TopUpButton").Length);
		// The wallet is left one short of BoomGates, so the tap buys nothing and the boom stays
		// unresearched.
		WorldController.instance.takeMoney(Wallet() - Cost("BoomGates") + 1);
		Play.Do("tap BoomGates");
		Assert.Equal(Cost("BoomGates") - 1, Wallet());
		Assert.False(RoadController.instance.isBoomResearched);
		WorldController.instance.addMoney(Cost("ETicket") + Cost("TouchOnMachineButton"));
		// Once ETicket is researched, the touch-on machine's card has no grey field.
		Assert.Equal(3, Line(Play.Do("tap ETicket\ntap ShopButton\ntap SystemOverhaul\nshow"), "HUD/MoneyMenu/TouchOnMachineButton").Length);
		string eticket = Play.Do("tap TouchOnMachineButton\nshow");
		Assert.Equal(At(eticket, "Plate"), At(eticket, "TouchOnMachine"));
	}

	[Fact]
	public void Job15_DayCycle() {
		Begin();
		BuyAndPlace("UserExperience", "TimetableButton", 258, 215);
		// 62 s takes the clock to 08:, and 270 s more takes it to 17:, so a game hour runs for
		// about 30 s. The saved hour follows the clock.
		Assert.StartsWith("08:", Shows(Play.Do("wait 62\nshow"), "HUD/Clock"));
		Assert.Equal(TimeController.State.MORNING_PEAK, TimeController.instance.state);
		Assert.Equal(8, PlayerPrefs.GetInt("TimeCtrl.hour"));
		Assert.StartsWith("17:", Shows(Play.Do("wait 270\nshow"), "HUD/Clock"));
		Assert.Equal(TimeController.State.EVENING_PEAK, TimeController.instance.state);
		Play.Do("wait 135");
		// The first wait is a little short of 22:00, so this waits for 22:00 itself.
		WaitFor(s => Shows(s, "HUD/Clock") == "22:00", 30);
		string report = WaitFor(s => Line(s, "HUD/DailyReport") != null, 3);
		// With the report open, the screen effect is almost fully opaque.
		Assert.True(Alpha(report, "HUD/ScreenEffect") > 0.9f);
		string bought = (-Cost("TimetableButton")).ToString("0.00");
		Assert.Equal(bought, Shows(report, "HUD/DailyReport/StuffBought"));
		Assert.Equal(bought, Shows(report, "HUD/DailyReport/ExTotal"));
		Assert.Equal(new[] { "NoStar", "NoStar", "NoStar" }, Stars(report));
		Assert.Equal("Resume", Shows(report, "HUD/PauseButton"));
		// The stars fill in over time: none at first, one after 1.5 s, and all three 2 s later.
		Assert.Equal(new[] { "Star", "NoStar", "NoStar" }, Stars(Play.Do("wait 1.5\nshow")));
		string stars = Play.Do("wait 2\nshow");
		Assert.Equal(new[] { "Star", "Star", "Star" }, Stars(stars));
		// The clock stays at 22:00 while the report is open.
		Assert.Equal("22:00", Shows(stars, "HUD/Clock"));
		string next = Play.Do("tap BackButton\nshow");
		Assert.Null(Line(next, "HUD/DailyReport"));
		// Closing the report starts the next day: the clock shows Monday and the bought row is
		// back to zero.
		Assert.Equal("Monday", Shows(next, "HUD/Clock"));
		Assert.Equal("0.00", FinanceController.instance.stuffBought.text);
		Assert.StartsWith("06:0", Shows(Play.Do("wait 3\nshow"), "HUD/Clock"));
		// On the second day, the spawn rate is below 15.
		Assert.True(Spawner.instance._spawnRate < 15);
		// A long wait followed by polling reaches the next day's report. Closing it starts the
		// third day at 06:00.
		Play.Do("wait 460");
		WaitFor(s => Line(s, "HUD/DailyReport") != null, 60);
		string third = Play.Do("tap BackButton\nwait 3\nshow");
		Assert.Null(Line(third, "HUD/DailyReport"));
		Assert.StartsWith("06:0", Shows(third, "HUD/Clock"));
	}

	[Fact]
	public void Job16_FinancePanel() {
		Begin();
		BuyAndPlace("UserExperience", "TimetableButton", 258, 215);
		// Two taps open and then close the shop.
		Assert.Equal("ShopButton", Shows(Play.Do("tap ShopButton\ntap ShopButton\nshow"), "HUD/ShopButton"));
		string panel = Play.Do("tap FinanceButton\nshow");
		Assert.Equal("Backbutton", Shows(panel, "HUD/ShopButton"));
		Assert.Equal("0.00", Shows(panel, "HUD/FinancePanel/Window/PaperTicketsRow/PaperTickets"));
		Assert.Null(Line(panel, "HUD/FinancePanel/Window/StuffBoughtRow/StuffBought"));
		// Scrolling to x 885 hides the paper-tickets row and brings up the bought and total rows.
		Slide("ScrollSlider", 885);
		string scrolled = Show();
		Assert.Null(Line(scrolled, "HUD/FinancePanel/Window/PaperTicketsRow/PaperTickets"));
		string bought = (-Cost("TimetableButton")).ToString("0.00");
		Assert.Equal(bought, Shows(scrolled, "HUD/FinancePanel/Window/StuffBoughtRow/StuffBought"));
		Assert.Equal(bought, Shows(scrolled, "HUD/FinancePanel/Window/ExTotalRow/ExTotal"));
		// The shop button, showing Backbutton, closes the panel.
		Assert.Null(Line(Play.Do("tap ShopButton\nshow"), "HUD/FinancePanel"));
	}

	[Fact]
	public void Job17_SaveAndContinue() {
		// A save file with a unique name in the temp folder, so runs never share saved data.
		string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "station-job17-" + Guid.NewGuid() + ".prefs");
		Begin(prefs: prefs);
		Station();
		// Research the yellow line, select the ticket booth, turn it right, then open the finance
		// panel for the sliders.
		Play.Do("tap ShopButton\ntap SystemOverhaul\ntap YellowLine\ntap TicketBooth\ntap RotateRight\ntap FinanceButton");
		Slide("PriceSlider", 995);
		Slide("FrequencySlider", 885);
		Play.Do("tap ShopButton");
		// The run goes on until the saved hour reads 7, and the values to compare are taken then.
		Until(() => PlayerPrefs.GetInt("TimeCtrl.hour") == 7, 40);
		string wallet = Shows(Show(), "HUD/Wallet"), happiness = Shows(Show(), "HUD/Happiness"), bought = FinanceController.instance.stuffBought.text;
		// The finance panel is open, so the slider handles are drawn in the saved listing.
		string saved = Play.Do("tap FinanceButton\nshow");
		Play.Start(2, prefs);
		// The main menu takes the taps meant for the HUD beneath it.
		string menu = Play.Do("wait 10\ntap ShopButton\nshow");
		Assert.Equal(Money(StartingMoney()), Shows(menu, "HUD/Wallet"));
		Assert.Equal("ShopButton", Shows(menu, "HUD/ShopButton"));
		Assert.Null(Line(menu, "HUD/Shop/ShopFrame"));
		// The pause button, which shows Resume on the menu, continues the saved game.
		string loaded = Play.Do("tap PauseButton\nwait 1\ntap FinanceButton\nshow");
		Assert.Null(Line(loaded, "HUD/MainMenu/Play"));
		Assert.StartsWith("07:", Shows(loaded, "HUD/Clock"));
		Assert.Equal(wallet, Shows(loaded, "HUD/Wallet"));
		Assert.Equal(happiness, Shows(loaded, "HUD/Happiness"));
		Assert.Equal(bought, FinanceController.instance.stuffBought.text);
		Assert.True(ResearchController.instance.isYellowLineResearched);
		Assert.Equal(-2, WorldController.instance.GetHappiness());
		Assert.Equal(80, Scheduler.instance.trainInterval);
		// The placed items, the booth's facing and both slider handles come back at the same
		// screen points.
		foreach (string path in new[] { "Timetable", "TicketBooth", "TicketBooth/Front", "HUD/FinancePanel/PriceSlider/Handle", "HUD/FinancePanel/FrequencySlider/Handle" })
			Assert.Equal(At(saved, path), At(loaded, path));
		Play.Start(3, prefs);
		// Tapping Play instead starts afresh: no items, starting money, the intro lesson and no
		// research.
		string afresh = Play.Do("wait 10\ntap Play\nwait 3\nshow");
		Assert.Equal(Money(StartingMoney()), Shows(afresh, "HUD/Wallet"));
		Assert.Null(Line(afresh, "Timetable"));
		Assert.Equal("intro1", Said(afresh));
		Assert.StartsWith("06:0", Shows(afresh, "HUD/Clock"));
		Assert.False(ResearchController.instance.isYellowLineResearched);
	}

	[Fact]
	public void Job18_Bankruptcy() {
		Begin();
		Vector2 pause = At(Show(), "HUD/PauseButton");
		// This leaves exactly the timetable's cost, so buying it brings the wallet to 0.
		WorldController.instance.takeMoney(Wallet() - Cost("TimetableButton"));
		Assert.Null(Line(Show(), "HUD/BankruptScreen"));
		string bankrupt = Play.Do("tap ShopButton\ntap UserExperience\ntap TimetableButton\nshow");
		Assert.Equal("Bankrupt", Shows(bankrupt, "HUD/BankruptScreen"));
		Assert.Null(Line(bankrupt, "HUD/PauseButton"));
		// A tap at the old pause button's point does nothing: the wallet stays at 0 and the clock
		// stays where it was.
		string tapped = Play.Do("tap ShopButton\ntap " + pause.x + " " + pause.y + "\nwait 2\nshow");
		Assert.Equal("0.00", Shows(tapped, "HUD/Wallet"));
		Assert.Equal(Shows(bankrupt, "HUD/Clock"), Shows(tapped, "HUD/Clock"));
		PlayerPrefs.SetFloat("money", 5);
		// Try Again clears the saved key and goes back to the main menu with the starting money.
		string again = Play.Do("tap TryAgain\nwait 1\nshow");
		Assert.False(PlayerPrefs.HasKey("money"));
		Assert.Null(Line(again, "HUD/BankruptScreen"));
		Assert.Null(Line(again, "Timetable"));
		Assert.Equal("StartButton", Shows(again, "HUD/MainMenu/Play"));
		Assert.Equal(Money(StartingMoney()), Shows(again, "HUD/Wallet"));
	}

	[Fact]
	public void Job19_FareEvaders() {
		Begin();
		BuyAndPlace("UserExperience", "TimetableButton", 258, 215);
		Play.Do("tap ShopButton\ntap SystemOverhaul\ntap ETicket");
		BuyAndPlace("SystemOverhaul", "TouchOnMachineButton", 349, 169);
		Play.Do("tap ShopButton\ntap SystemOverhaul\ntap Ticketers");
		// Wallet and net are both read on the frame before the first fine, so the two changes
		// below can be compared.
		var before = Before(() => (wallet: Wallet(), net: Net()), () => FinanceController.instance.GetFineIncome() > 0, 900);
		float fines = FinanceController.instance.GetFineIncome();
		Assert.Equal(WorldController.instance.GetFine() + " (Fine)", Shows(Show(), "FineText"));
		// The fine income is a whole number of fines.
		Assert.Equal(0, fines % WorldController.instance.GetFine());
		Assert.Equal(fines.ToString("0.00"), FinanceController.instance.ticketFines.text);
		// The wallet's change equals the change in the finance rows' net, to two decimals.
		Assert.Equal(Net() - before.net, Wallet() - before.wallet, 2);
	}

	[Fact]
	public void Job20_Happiness() {
		Begin();
		// The flag is reset, so the unhappiness lesson can open in this run.
		TutorialController.instance.happinessFailDone = false;
		Station();
		// With a working station, happiness first goes up by 1.
		Assert.Equal(1, HappinessChange(60));
		string happy = Show();
		Assert.Equal(HappinessController.instance.happiness.ToString(), Shows(happy, "HUD/Happiness"));
		Assert.NotNull(Popping(happy, "HapPop/Icon", "Happy"));
		Play.Do("tap FinanceButton");
		// x 995 sets the price that gives happiness -2 (see Job12), so happiness keeps falling
		// until it is below zero.
		Slide("PriceSlider", 995);
		Play.Do("tap ShopButton");
		while (HappinessController.instance.happiness >= 0) HappinessChange(120);
		string mad = Show();
		Assert.Equal(HappinessController.instance.happiness.ToString(), Shows(mad, "HUD/Happiness"));
		Assert.NotNull(Popping(mad, "HapPop/Icon", "Mad"));
		Assert.Equal("hapFail1", Said(mad));
		// One tap closes the lesson, and a further fall does not open it again.
		Assert.Equal("", Said(Play.Do("tap Lesson\nshow")));
		Assert.True(HappinessChange(120) < 0);
		Assert.Equal("", Said(Show()));
	}

	[Fact]
	public void Job21_Camera() {
		Begin();
		// At first, the crossing is not near the middle of the 1280-pixel-wide screen.
		Assert.NotInRange(At(Show(), "Crossing").x, 600, 680);
		TutorialController.instance.CenterOnTarget(Obj("Crossing").transform.position);
		Assert.InRange(At(Play.Do("wait 1\nshow"), "Crossing").x, 600, 680);
		string before = Show();
		string panned = Play.Do("down 640 400\nmove 600 380\nmove 540 350\nup\nshow");
		// A drag of (-100, -50) moves the crossing by the same amount, so the view follows the
		// finger.
		Assert.Equal(At(before, "Crossing") + new Vector2(-100, -50), At(panned, "Crossing"));
		Play.Do("down 100 300\nmove 1200 300\nup");
		// A drag far to the right stops the camera at local x of -25.
		Assert.Equal(-25, Camera.main.transform.localPosition.x, 3);
		Play.Do("pinch 300");
		// Pinching one way clamps the zoom to ZOOM_MIN and the other to ZOOM_MAX, and the ground
		// camera follows.
		Assert.Equal(WorldController.ZOOM_MIN, Camera.main.orthographicSize);
		OnScreenAfterLesson();
		Play.Do("pinch -200");
		Assert.Equal(WorldController.ZOOM_MAX, Camera.main.orthographicSize);
		Assert.Equal(WorldController.ZOOM_MAX, WorldController.instance.groundCam.orthographicSize);
		OnScreenAfterLesson();
	}

	/// <summary>A lesson pans the view to the crossing, and a drag then pans it on.</summary>
	static void OnScreenAfterLesson() {
		// This first pushes the view as far as it goes.
		Play.Do("down 100 300\nmove 1200 300\nup");
		TutorialController.instance.CenterOnTarget(Obj("Crossing").transform.position);
		Vector2 at = At(Play.Do("wait 1\nshow"), "Crossing");
		// Centring the view brings the crossing back onto the 1280×720 screen.
		Assert.InRange(at.x, 0, 1280);
		Assert.InRange(at.y, 0, 720);
		// A drag still moves the view afterwards.
		Assert.NotEqual(at, At(Play.Do("down 640 400\nmove 600 380\nup\nshow"), "Crossing"));
	}

	[Fact]
	public void Job22_SituationalLessons() {
		string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "station-job22-" + Guid.NewGuid() + ".prefs");
		// Seed 4 with lessons on and its own save file, reused by the second start below.
		Begin(skip: false, prefs: prefs, seed: 4);
		Intro();
		Assert.Equal("PauseButton", Shows(Show(), "HUD/PauseButton"));
		string lesson = Play.Do("tap ShopButton\ntap SystemOverhaul\ntap ETicket\nshow");
		Assert.StartsWith("eTicket1", Said(lesson));
		Assert.Null(Line(lesson, "HUD/PauseButton"));
		// While the lesson is open, the clock is held.
		Assert.Equal(Shows(lesson, "HUD/Clock"), Shows(Play.Do("wait 2\nshow"), "HUD/Clock"));
		Lesson("eTicket2", "eTicket3");
		// Opening and closing the shop leaves the lesson on eTicket3.
		Assert.Contains("eTicket3", Said(Play.Do("tap ShopButton\ntap ShopButton\nshow")));
		Lesson("eTicket4");
		Assert.Equal("", Said(Play.Do("tap Lesson\nshow")));
		BuyAndPlace("SystemOverhaul", "TouchOnMachineButton", 149, 196);
		// Tapping the placed machine opens no lesson.
		Assert.Equal("", Said(Play.Do("tap TouchOnMachine\nshow")));
		// The pedestrian lesson opens by itself.
		Until(() => TutorialController.instance.isTutorialOpen, 300);
		Assert.StartsWith("ped1", Said(Show()));
		Ped runner = Peds().First(p => Warning(p).gameObject.activeSelf);
		Assert.StartsWith("ped2", Said(Play.Do("tap Lesson\nwait 1\nshow")));
		// Tapping the runner moves the lesson on to ped3.
		Assert.StartsWith("ped3", Said(Play.Do("tap " + ScreenOf(runner) + "\nshow")));
		Assert.Equal("", Said(Play.Do("tap Lesson\nshow")));
		WorldController.instance.Save();
		Play.Do("wait 0.1"); // saved data is written at the frame's end
		// Continued, the lessons done stay done.
		Play.Start(4, prefs);
		// Continuing the saved game, the machine's tap again opens no lesson.
		Assert.Equal("", Said(Play.Do("wait 10\ntap PauseButton\nwait 1\ntap TouchOnMachine\nshow")));
		Assert.True(TutorialController.instance.pedDone);
	}
}
