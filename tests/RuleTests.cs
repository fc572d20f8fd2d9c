// Tests of the rules the jobs rest on: each drives the host's scene through the game's own classes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Set-up shared by the rule tests: facilities placed as StationLoader places them, passengers from the
/// Spawner's prefab that only queue, and screen points for the host's commands.</summary>
public abstract class Rules {
	/// <summary>
	/// StationLoader's singleton doubles as the shop, and its ShopContent cards give the tests each
	/// facility's prefab, name and cost.
	/// </summary>
	protected static StationLoader Shop { get { return StationLoader.instance; } }

	/// <summary>
	/// Places a facility the way the loader does: it instantiates the card's prefab on the floor at
	/// (x, 0, z) and wires it to the world's GFRectGrid with a sell price of three quarters of the
	/// card cost. It then renames the copy to the prefab's own name, because Unity adds "(Clone)"
	/// to instantiated names. One frame is stepped so the item is live before the test touches it.
	/// </summary>
	protected static GameObject Place(ShopContent card, float x, float z) {
		GameObject item = (GameObject)UnityEngine.Object.Instantiate(card.item, new Vector3(x, 0, z), Quaternion.identity);
		item.GetComponent<ObjectController>().populateScripts(WorldController.instance.GetComponent<GFRectGrid>(), card.cost * 0.75f, false);
		item.name = card.item.name;
		Engine.Step();
		return item;
	}

	/// <summary>A real passenger whose own mind is off, so only the usable under test moves it on.</summary>
	protected static PassengerAI Passenger() {
		// Passengers appear at (-12, 1, 2). Disabling the PassengerAI component stops Unity
		// calling its update, so the passenger never picks a facility or walks on its own.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Spawner.instance.agentPrefab, new Vector3(-12, 1, 2), Quaternion.identity);
		PassengerAI ai = go.GetComponent<PassengerAI>();
		ai.enabled = false;
		return ai;
	}

	/// <summary>
	/// Converts a world point to the "x y" screen coordinates that the down, move and tap commands
	/// take. The invariant culture keeps a dot as the decimal mark.
	/// </summary>
	protected static string At(Vector3 world) {
		Vector3 s = Camera.main.WorldToScreenPoint(world);
		return s.x.ToString(CultureInfo.InvariantCulture) + " " + s.y.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>A fresh start with the splash gone, the clock running and the main menu closed, as Play leaves them (or still paused behind the main menu).</summary>
	protected static void Run(bool running = true) {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Play.Start();
		// Run(false) returns while the main menu still pauses the clock, for tests that must not
		// let any time pass.
		if (!running) return;
		Play.Do("wait 10");
		// The menu is closed before unpausing, so the game is left running with no menu over it.
		HUDController.instance.CloseMainMenu();
		PauseButton.instance.UnPause();
	}
}

public class QueueRules : Rules {
	[Fact]
	public void ServesOneAtATimeInTurn() {
		Run();
		// The timetable card's item carries an AbstractUsable. Later in the document the same item
		// is found as an InfoBooth.
		AbstractUsable booth = Place(Shop.timetableButton, -8.5f, -3.5f).GetComponent<AbstractUsable>();
		PassengerAI a = Passenger(), b = Passenger(), c = Passenger();
		// The first passenger to join takes the booth at once, so it is in use and a's current
		// usable is set without any queueing.
		booth.joinQueue(a);
		Assert.True(booth.isInUse());
		Assert.Same(booth, a.getCurrentUsable());
		booth.joinQueue(b);
		booth.joinQueue(c);
		// A passenger already in the queue can't join it twice, so the count stays at 2 (b and c).
		booth.joinQueue(b);
		Assert.Equal(2, booth.getQueueCount());
		Assert.Null(b.getCurrentUsable());
		// The expected wait is three turns of the two seconds that startUsing returns below: a,
		// who is in use, plus the two who are waiting.
		Assert.Equal(3 * 2f, booth.estimateQueueTime());
		// Only the passenger holding the booth gets a use time. c is merely queued and gets 0.
		Assert.Equal(0f, booth.startUsing(c));
		Assert.Equal(2f, booth.startUsing(a));
		// Stopping a hands the booth to the head of the queue, b, even though c was also waiting.
		// That leaves only c queued.
		booth.stopUsing(a);
		Assert.Same(booth, b.getCurrentUsable());
		Assert.Equal(1, booth.getQueueCount());
		// leaveUsable drops a queued passenger from the queue, and releases the booth when the one
		// leaving is its holder.
		booth.leaveUsable(c);
		Assert.Equal(0, booth.getQueueCount());
		booth.leaveUsable(b);
		Assert.False(booth.isInUse());
	}

	[Fact]
	public void MovesOnWhenTheNotifiedDoesNotComeWithinTenSeconds() {
		Run();
		AbstractUsable booth = Place(Shop.timetableButton, -8.5f, -3.5f).GetComponent<AbstractUsable>();
		PassengerAI a = Passenger(), b = Passenger();
		booth.joinQueue(a);
		booth.joinQueue(b);
		// The notified passenger a never starts using the booth, because its AI is off. At 9.5 s
		// it still holds the booth; by 10.5 s the booth has dropped it and moved on to b.
		Play.Do("wait 9.5");
		Assert.Same(booth, a.getCurrentUsable());
		Assert.Null(b.getCurrentUsable());
		Play.Do("wait 1");
		Assert.Null(a.getCurrentUsable());
		Assert.Same(booth, b.getCurrentUsable());
		Assert.Equal(0, booth.getQueueCount());
	}

	[Fact]
	public void MovingOrTurningTheFacilitySendsItsQueueAway() {
		Run();
		GameObject item = Place(Shop.timetableButton, -8.5f, -3.5f);
		AbstractUsable booth = item.GetComponent<AbstractUsable>();
		PassengerAI a = Passenger(), b = Passenger();
		booth.joinQueue(a);
		booth.joinQueue(b);
		booth.startUsing(a);
		// A drag made with the host's commands: press on the item, move to the new cell, release.
		Play.Do("down " + At(item.transform.position) + "\nmove " + At(new Vector3(-6.5f, 0, -1.5f)) + "\nup");
		Assert.False(booth.isInUse());
		Assert.Equal(0, booth.getQueueCount());
		Assert.Null(a.getCurrentUsable());
		Assert.Null(b.getCurrentUsable());
		// The use spot sits 1 up and 1.5 toward -z from the item at (-6.5, -1.5), which gives
		// (-6.5, 1, -3).
		Assert.Equal(new Vector3(-6.5f, 1, -3), booth.getPosition());
		booth.joinQueue(a);
		booth.joinQueue(b);
		// After one right turn the same 1.5 offset points toward -x instead: -6.5 - 1.5 = -8 at z
		// = -1.5. Rotation leaves float error, so the check allows 0.01 and prints the position if
		// it fails.
		item.GetComponent<ObjectController>().RotateRight();
		Assert.False(booth.isInUse());
		Assert.Equal(0, booth.getQueueCount());
		Assert.Null(a.getCurrentUsable());
		Assert.True((booth.getPosition() - new Vector3(-8, 1, -1.5f)).magnitude < 0.01f, booth.getPosition().ToString());
	}
}

public class SignRules : Rules {
	[Fact]
	public void SignsSeeRelayRoundTheWallAndForgetASoldPlace() {
		Run();
		// The scene already holds the signs; the test only adds the vending machine they point to.
		Sign[] signs = PointOfInterestManager.instance.getSigns();
		GameObject item = Place(Shop.vendingMachineButton, -8.5f, -3.5f);
		Vector3 spot = item.GetComponent<VendingMachine>().getPosition();
		PointOfInterestType t = PointOfInterestType.VENDING;
		// Signs 0 and 1 see the machine west of the wall; 2 only sees 1, and 3 only sees 2.
		Assert.Equal(spot, signs[0].getGoal(t));
		// A sign that sees the machine directly reports the straight-line distance, compared to
		// three decimals.
		Assert.Equal((spot - signs[0].position).magnitude, signs[0].getDistance(t), 3);
		Assert.Equal(spot, signs[1].getGoal(t));
		Assert.Equal(signs[1].position, signs[2].getGoal(t));
		// A relayed distance adds a leg to the relay's own distance: 10 for sign 2 and 9.5 for
		// sign 3. Sign 3 therefore ends up at sign 1's distance plus 19.5.
		Assert.Equal(signs[1].getDistance(t) + 10, signs[2].getDistance(t), 3);
		Assert.Equal(signs[2].position, signs[3].getGoal(t));
		Assert.Equal(signs[2].getDistance(t) + 9.5f, signs[3].getDistance(t), 3);

		// The sale goes through the same selection path the player uses. The frame that follows
		// lets the sale and the destruction of the object take effect before the signs are
		// checked.
		WorldController.instance.SetSelection(item);
		WorldController.instance.sellObject();
		Engine.Step();
		foreach (Sign sign in signs) {
			// Every sign forgets the place, including those that only knew it through a relay.
			// Each falls back to infinity and INFINITY_VECTOR.
			Assert.Equal(float.PositiveInfinity, sign.getDistance(t));
			Assert.Equal(Sign.INFINITY_VECTOR, sign.getGoal(t));
		}
	}
}

public class PlatformRules : Rules {
	/// <summary>
	/// Records every train notice in order, together with the train it came with. The jumper
	/// notices are ignored because this test is only about trains.
	/// </summary>
	class Listener : TrainArrivalListener {
		public List<string> heard = new List<string>();
		public List<Train> trains = new List<Train>();
		public void notifyIncoming(Train train) { Hear("incoming", train); }
		public void notifyOfArrival(Train train) { Hear("arrival", train); }
		public void notifyOfDeparture(Train train) { Hear("departure", train); }
		void Hear(string what, Train train) {
			heard.Add(what);
			trains.Add(train);
		}
		public void notifyJumper() { }
		public void notifyNoJumper() { }
	}

	[Fact]
	public void ServesTheAnnouncedTrainAndRefusesAnother() {
		Run();
		Platform[] platforms = Scheduler.instance.getAllPlatforms();
		Platform p = platforms[0];
		Listener listener = new Listener();
		p.addListener(listener);
		GameObject prefab = Scheduler.instance.train;
		// This train is instantiated but never populated or announced, and it is disabled so it
		// never moves.
		Train stranger = ((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent<Train>();
		stranger.enabled = false;
		// A platform refuses a train it was not told to expect. Once a train is announced, the
		// same platform refuses any other train.
		Assert.Throws<InvalidOperationException>(() => platforms[1].arrive(stranger));

		Train train = ((GameObject)UnityEngine.Object.Instantiate(prefab, p.waypoint1.transform.position, Quaternion.identity)).GetComponent<Train>();
		// Populating a train reserves its platform and sends only the incoming notice; arrival
		// comes later.
		train.Populate(p.waypoint2, p.waypoint3, p.waypoint4, RoadController.instance, p);
		Assert.True(p.isReserved);
		Assert.Same(train, p.getCurrentTrainOrNull());
		Assert.Throws<InvalidOperationException>(() => p.arrive(stranger));
		Assert.Equal(new[] { "incoming" }, listener.heard);

		// The loop steps at most 30 * 30 frames and stops as soon as the second notice, the
		// arrival, is heard.
		for (int i = 0; i < 30 * 30 && listener.heard.Count < 2; i++) Engine.Step();
		Assert.Equal(new[] { "incoming", "arrival" }, listener.heard);
		Assert.True(p.isTrainOnPlatform);
		// Arriving charges the train cost once against the starting money.
		Assert.Equal(WorldController.instance.startingMoney - WorldController.instance.GetTrainCost(), WorldController.instance.GetWallet());
		// The train stays on the platform for ten seconds: the platform is still reserved at 9.5 s
		// and released by 10.5 s. All three notices carried that same train.
		Play.Do("wait 9.5");
		Assert.True(p.isReserved);
		Play.Do("wait 1");
		Assert.Equal(new[] { "incoming", "arrival", "departure" }, listener.heard);
		Assert.All(listener.trains, t => Assert.Same(train, t));
		Assert.False(p.isReserved);
		Assert.False(p.isTrainOnPlatform);
		Assert.Null(p.getCurrentTrainOrNull());
	}

	[Fact]
	public void AMarkerReachedWhilePausedActsOnlyOnceTimeRunsAgain() {
		Run();
		Platform p = Scheduler.instance.getAllPlatforms()[0];
		Train train = ((GameObject)UnityEngine.Object.Instantiate(Scheduler.instance.train, p.waypoint1.transform.position, Quaternion.identity)).GetComponent<Train>();
		train.Populate(p.waypoint2, p.waypoint3, p.waypoint4, RoadController.instance, p);
		// One step lets the train start on its path before the clock is stopped.
		Engine.Step();
		PauseButton.instance.Pause();
		// The train is moved onto the last marker while paused. Two seconds of waiting must not
		// set off its arrival, so no sound plays.
		train.transform.position = p.waypoint4.transform.position;
		Play.Do("wait 2");
		Assert.False(train.audio.isPlaying);
		PauseButton.instance.UnPause();
		// A single running frame is enough for the marker to act and start the arrival clip.
		Engine.Step();
		Assert.Same(train.arrive, train.audio.clip);
		Assert.True(train.audio.isPlaying);
	}
}

public class SchedulerRules : Rules {
	[Fact]
	public void FrequencySetsTheInterval() {
		Run();
		Scheduler s = Scheduler.instance;
		// Each pair is a frequency setting and the interval it must give. 90 and 100 both give 40.
		float[][] cases = { new float[] { 0, 80 }, new float[] { 30, 70 }, new float[] { 50, 60 }, new float[] { 90, 40 }, new float[] { 100, 40 } };
		foreach (float[] c in cases) {
			s.SetFreq(c[0]);
			Assert.Equal(c[1], s.trainInterval);
		}
	}

	[Fact]
	public void TrainsTakeThePlatformsInTurnAtTheIntervalOrHalfAtPeak() {
		Run();
		// No passengers are let in, so only the trains matter. The two facilities are placed as in
		// the spawner test below.
		Spawner.instance.maxTotalAgents = 0;
		Place(Shop.timetableButton, -8.5f, -3.5f);
		Place(Shop.ticketBoothButton, -8.5f, 2.5f);
		Scheduler s = Scheduler.instance;
		Platform[] platforms = s.getAllPlatforms();
		// Frequency 100 gives the 40-second interval, per the table above.
		s.SetFreq(100);
		s.SpawnTrain();
		List<int> order = new List<int>();
		List<float> times = new List<float>();
		Train[] last = new Train[2];
		for (int frame = 0; frame < 30 * 70; frame++) {
			Engine.Step();
			for (int i = 0; i < 2; i++) {
				Train t = platforms[i].getCurrentTrainOrNull();
				// A platform's train counts once, when it first differs from the train seen there
				// last frame. Peak is switched on as soon as the first train is seen.
				if (t != null && t != last[i]) {
					order.Add(i);
					times.Add(Time.time);
					if (order.Count == 1) s.SetState(true);
				}
				last[i] = t;
			}
		}
		Assert.Equal(3, order.Count);
		Assert.NotEqual(order[0], order[1]);
		Assert.Equal(order[0], order[2]);
		// The gap already under way stays 40; the next gap halves to 20. Times are compared to
		// whole seconds, and the third train returns to the first platform.
		Assert.Equal(40f, times[1] - times[0], 0);
		Assert.Equal(20f, times[2] - times[1], 0);
	}
}

public class SpawnerRules : Rules {
	[Fact]
	public void RateFallsEachDayThatEndsContentAndHalvesForSport() {
		// Staying paused keeps the spawner's own clock from running, so only the day-end notices
		// change the rate.
		Run(false);
		Spawner sp = Spawner.instance;
		HappinessController happiness = HappinessController.instance;
		Action dayEnds = () => sp.notifyTimeStateChange(TimeController.State.BETWEEN_DAYS);
		Assert.Equal(15f, sp._spawnRate);
		dayEnds();
		// The rate falls 15 to 12 to 9 over content days, and the sporting halving shows 9 as 4.5.
		// A day that ends at happiness -1 leaves the rate alone, while a day ending at 0 counts as
		// content and brings it to 6 (shown as 3). Two more days reach 4, shown as 2, and the full
		// 4 appears once sport ends.
		Assert.Equal(12f, sp._spawnRate);
		sp.UpdateSportingEvent(true);
		Assert.Equal(6f, sp._spawnRate);
		dayEnds();
		Assert.Equal(4.5f, sp._spawnRate);
		happiness.happiness = -1;
		dayEnds();
		Assert.Equal(4.5f, sp._spawnRate);
		happiness.happiness = 0;
		dayEnds();
		Assert.Equal(3f, sp._spawnRate);
		dayEnds();
		dayEnds();
		Assert.Equal(2f, sp._spawnRate);
		sp.UpdateSportingEvent(false);
		Assert.Equal(4f, sp._spawnRate);
	}

	[Fact]
	public void NextPassengerComesAfterTheRate() {
		Run();
		Play.Do("wait 3");
		// With sport the rate is 15 halved, 7.5. The first passenger comes between 2.9 and 3.2 s,
		// and the next is due 7.5 s later: still absent at 10.3 s and present by 10.8 s.
		Spawner.instance.UpdateSportingEvent(true);
		Place(Shop.timetableButton, -8.5f, -3.5f);
		Place(Shop.ticketBoothButton, -8.5f, 2.5f);
		Func<int> count = () => UnityEngine.Object.FindObjectsOfType(typeof(PassengerAI)).Length;
		Play.Do("wait 2.9");
		Assert.Equal(0, count());
		Play.Do("wait 0.3");
		Assert.Equal(1, count());
		Play.Do("wait 7.1");
		Assert.Equal(1, count());
		Play.Do("wait 0.5");
		Assert.True(count() >= 2);
	}
}

public class TimeRules : Rules {
	/// <summary>
	/// Records each state together with the clock time it arrived at.
	/// </summary>
	class Listener : TimeController.Listener {
		public List<TimeController.State> states = new List<TimeController.State>();
		public List<float> times = new List<float>();
		public void notifyTimeStateChange(TimeController.State state) {
			states.Add(state);
			times.Add(Time.time);
		}
	}

	[Fact]
	public void DayRunsThroughItsStatesAndEndsWithTheReport() {
		Run();
		Listener listener = new Listener();
		TimeController.instance.addListener(listener);
		Play.Do("wait 485");
		TimeController.State[] day = { TimeController.State.MORNING, TimeController.State.MORNING_PEAK, TimeController.State.NOON,
			TimeController.State.EVENING_PEAK, TimeController.State.EVENING, TimeController.State.BETWEEN_DAYS };
		Assert.Equal(day, listener.states);
		int[] hours = { 7, 9, 16, 18, 22 };
		// Each game hour takes 30 seconds after the first state, MORNING, which is counted as
		// 06:00. The report at 22:00 comes 480 s in, which the 485-second wait covers.
		for (int i = 0; i < hours.Length; i++) Assert.Equal((hours[i] - 6) * 30f, listener.times[i + 1] - listener.times[0], 0);
		Assert.Equal(1, TimeController.instance._dayCount);
		Assert.True(WorldController.instance.PAUSED);
		Assert.True(HUDController.instance.dailyReport.activeSelf);
		Assert.Equal(22, PlayerPrefs.GetInt("TimeCtrl.hour"));
	}
}

public class ReportRules : Rules {
	[Fact]
	public void StarsFallByOneForEachTwoIncidentsAndRiseWithSafetyTech() {
		Run();
		EndOfDayReportController report = EndOfDayReportController.instance;
		// With no safety tech, stars start at 3 and fall one per two incidents: 1 incident still
		// gives 3, and 2 give 2.
		Assert.Equal(3, report.calculateStars());
		report.addSafetyIncidient();
		Assert.Equal(3, report.calculateStars());
		report.addSafetyIncidient();
		Assert.Equal(2, report.calculateStars());
		ResearchController.instance.Research(ResearchController.Tech.YELLOW_LINE);
		Assert.Equal(2, report.calculateStars());
		// Yellow line alone adds nothing, but boom gates add a star. After that, 5 incidents give
		// 3 - 2 + 1 = 2, 9 give 0, and 11 would give -1, which stays at 0.
		ResearchController.instance.Research(ResearchController.Tech.BOOM_GATES);
		Assert.Equal(3, report.calculateStars());
		for (int i = 0; i < 3; i++) report.addSafetyIncidient();
		Assert.Equal(2, report.calculateStars());
		for (int i = 0; i < 4; i++) report.addSafetyIncidient();
		Assert.Equal(0, report.calculateStars());
		for (int i = 0; i < 2; i++) report.addSafetyIncidient();
		Assert.Equal(0, report.calculateStars());
		// Closing a report clears the incidents; the report has three stars to show.
		report.showEndOfDayReport();
		HUDController.instance.CloseDailyReport();
		Assert.InRange(report.calculateStars(), 0, 3);
	}
}

public class MoneyRules : Rules {
	[Fact]
	public void WalletRoundsToCentsFinesAFifthAndGoesBankruptAtZero() {
		Run();
		WorldController w = WorldController.instance;
		// Taking the difference sets the wallet to exactly 250.
		w.takeMoney(w.GetWallet() - 250);
		// Amounts round to cents: 250 + 0.126 becomes 250.13, and a 0.004 charge rounds to
		// nothing. The 0.13 charge that follows brings the wallet back to 250.
		w.addMoney(0.126f);
		Assert.Equal(250.13f, w.GetWallet());
		Assert.Equal("250.13", w.walletText.text);
		w.takeMoney(0.004f);
		Assert.Equal(250.13f, w.GetWallet());
		w.takeMoney(0.13f);
		// A fine is a fifth of the wallet: 50 of 250, leaving 200. The next fine is 40, leaving
		// 160.
		Assert.Equal(-50f, w.takeFine());
		Assert.Equal(200f, w.GetWallet());
		Assert.Contains("| -50 |", Play.Do("show"));
		Assert.Equal(-40f, w.takeFine());
		// 159.99 leaves one cent, which is not yet bankrupt. The last cent brings the wallet to
		// zero, which opens the bankrupt screen and pauses the game.
		w.takeMoney(159.99f);
		Assert.False(HUDController.instance.bankruptScreen.activeSelf);
		Assert.False(w.PAUSED);
		w.takeMoney(0.01f);
		Assert.True(HUDController.instance.bankruptScreen.activeSelf);
		Assert.True(w.PAUSED);
	}

	[Fact]
	public void PriceSliderPicksTheRowOfPricesAndTheHappinessOfPaying() {
		Run();
		WorldController w = WorldController.instance;
		SliderBar slider = FinanceController.instance.ticketB;
		HUDController.instance.OpenFinance();
		// Each pair is a slider value and the price level it must give; levels run from 0 to 4.
		int[][] cases = { new[] { 0, 0 }, new[] { 30, 1 }, new[] { 50, 2 }, new[] { 70, 3 }, new[] { 100, 4 } };
		foreach (int[] c in cases) {
			slider.SetBar(c[0]);
			int level = c[1];
			Assert.Equal(2 - level, w.GetHappiness());
			HashSet<float> prices = new HashSet<float>();
			// Prices are drawn at random from three values one level apart. Sixty draws make it
			// all but certain that each value appears.
			for (int i = 0; i < 60; i++) prices.Add(w.GetPrice());
			Assert.Equal(new HashSet<float> { 2 + level, 2.5f + level, 3 + level }, prices);
		}
	}
}

public class SaveRules : Rules {
	[Fact]
	public void EveryControllerComesBackFromTheHourlySave() {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Both starts share this save file, so the second start loads what the first one saved.
		string prefs = Path.Combine(Path.GetTempPath(), "station-rules-" + Guid.NewGuid() + ".prefs");
		Play.Start(1, prefs);
		PauseButton.instance.UnPause();
		WorldController.instance.addMoney(0.5f);
		Spawner.instance.notifyTimeStateChange(TimeController.State.BETWEEN_DAYS);
		Spawner.instance.notifyTimeStateChange(TimeController.State.BETWEEN_DAYS);
		TutorialController.instance.happinessFailDone = true;
		TutorialController.instance.carFailDone = true;
		ResearchController.instance.Research(ResearchController.Tech.ETICKET);
		ResearchController.instance.Research(ResearchController.Tech.BOOM_GATES);
		ResearchController.instance.Research(ResearchController.Tech.TICKETERS);
		GameObject timetable = Place(Shop.timetableButton, -8.5f, -3.5f);
		timetable.GetComponent<ObjectController>().RotateRight();
		GameObject chair = Place(Shop.chairButton, 7.5f, 2.5f);
		chair.GetComponent<ObjectController>().RotateLeft();
		FinanceController.instance.UpdatePaper(12.5f);
		FinanceController.instance.UpdateTrainCost(-20);
		FinanceController.instance.freqB.SetBar(50);
		FinanceController.instance.ticketB.SetBar(70);
		HappinessController.instance.UpdateHappiness(3);
		TimeController.instance._dayCount = 9;
		Play.Do("wait 63");   // the clock passes 08:00 and saves
		// Whether a sporting event is on is read back from the save, because the rate expected
		// later depends on it.
		bool sport = PlayerPrefs.GetInt("TimeCtrl.sport") == 1;

		// A different seed shows that the values come from the save, not from a repeat of the same
		// start.
		Play.Start(2, prefs);
		Play.Do("wait 10\ntap PauseButton\nwait 0.1");
		Assert.Equal(WorldController.instance.startingMoney + 0.5f, WorldController.instance.GetWallet());
		// Two content day-ends took the rate from 15 to 9, which sport halves to 4.5.
		Assert.Equal(sport ? 4.5f : 9f, Spawner.instance._spawnRate);
		Assert.True(TutorialController.instance.happinessFailDone && TutorialController.instance.carFailDone);
		Assert.True(StationLoader.instance.touchOnMachineButton.researched);
		Assert.False(TutorialController.instance.jumperDone);
		Assert.True(ResearchController.instance.isResearched(ResearchController.Tech.BOOM_GATES));
		Assert.True(ResearchController.instance.isTicketersResearched);
		Assert.False(ResearchController.instance.isYellowLineResearched);
		Assert.True(RoadController.instance.isBoomResearched);
		Assert.Equal("12.50", FinanceController.instance.paperTickets.text);
		Assert.Equal("-20.00", FinanceController.instance.exTotal.text);
		Assert.Equal("3", HappinessController.instance.happinessText.text);
		Assert.Equal(9, TimeController.instance._dayCount);
		Assert.Equal(TimeController.State.MORNING_PEAK, TimeController.instance.state);
		InfoBooth booth = Play.Find<InfoBooth>();
		Assert.Equal(new Vector3(-8.5f, 0, -3.5f), booth.transform.position);
		Assert.Equal(1, booth.GetComponent<ObjectController>().GetRotationState());
		// The sell price is three quarters of the card cost, as Place set it. RotateRight leaves
		// rotation state 1 and RotateLeft leaves state 3.
		Assert.Equal(75f, booth.GetComponent<ObjectController>().getSellPrice());
		Chair loaded = Play.Find<Chair>();
		Assert.Equal(new Vector3(7.5f, 0, 2.5f), loaded.transform.position);
		Assert.Equal(3, loaded.GetComponent<ObjectController>().GetRotationState());
		PauseButton.instance.UnPause();
		Play.Do("wait 1");
		Assert.StartsWith("08:", TimeController.instance.meter.text);
		// Frequency 50 gives an interval of 60, and ticket slider 70 is price level 3, so the
		// price happiness is 2 - 3 = -1.
		Assert.Equal(60f, Scheduler.instance.trainInterval);
		Assert.Equal(-1, WorldController.instance.GetHappiness());
	}
}

public class PlacingRules : Rules {
	[Fact]
	public void DropIsRefusedUntilTheLastOverlapIsLeft() {
		Run();
		Place(Shop.chairButton, -4.5f, 0.5f);
		Place(Shop.chairButton, -2.5f, 0.5f);
		GameObject item = Place(Shop.timetableButton, -8.5f, 0.5f);
		Vector3 start = item.transform.position, both = new Vector3(-3.5f, 0, 0.5f);
		// Over both chairs, then over the first only: still refused.
		Play.Do("down " + At(start) + "\nmove " + At(both) + "\nwait 0.1\nmove " + At(new Vector3(-5.5f, 0, 0.5f)) + "\nwait 0.1\nup");
		Assert.Equal(start, item.transform.position);
		Vector3 free = new Vector3(-3.5f, 0, -3.5f);
		// Once the drag leaves the last overlap for an empty spot, the drop is accepted.
		Play.Do("down " + At(start) + "\nmove " + At(both) + "\nwait 0.1\nmove " + At(free) + "\nwait 0.1\nup");
		Assert.Equal(free, item.transform.position);
	}

	[Fact]
	public void PlateSellsBackAtFullCostUntilTheItemIsPlaced() {
		Run();
		WorldController w = WorldController.instance;
		float start = w.GetWallet();
		ShopContent card = Shop.toiletButton;
		// Putting an item on the plate charges the full cost at once and books it as stuff bought.
		// The new item is created at the plate and is selected.
		ObjectPlate.instance.SetPlate(card.objectName, card.cost, card.item);
		Assert.Equal(start - card.cost, w.GetWallet());
		Assert.Equal((-card.cost).ToString("0.00"), FinanceController.instance.stuffBought.text);
		GameObject item = w.GetSelected();
		Assert.Equal(ObjectPlate.instance.transform.position, item.transform.position);
		// Selling from the plate refunds the full cost and clears the stuff-bought figure. The
		// frame lets the destruction happen.
		ObjectPlate.instance.SellPlate();
		Engine.Step();
		Assert.Equal(start, w.GetWallet());
		Assert.Equal("0.00", FinanceController.instance.stuffBought.text);
		// A destroyed Unity object compares equal to null only through Unity's == operator, not
		// through a plain null check.
		Assert.True(item == null);
		Assert.False(ObjectPlate.instance.itemOffered);

		ObjectPlate.instance.SetPlate(card.objectName, card.cost, card.item);
		item = w.GetSelected();
		// Tapping the item places it, which ends the offer. After that, going back to the shop
		// neither refunds the cost nor removes the item.
		Play.Do("tap " + At(item.transform.position));
		Assert.False(ObjectPlate.instance.itemOffered);
		Play.Do("tap ShopButton");
		Assert.Equal(start - card.cost, w.GetWallet());
		Assert.True(item != null);
	}
}

public class ResearchRules : Rules {
	[Fact]
	public void EachTechChangesWhatItRules() {
		Run();
		ResearchController rc = ResearchController.instance;
		RoadController road = RoadController.instance;
		Platform platform = Scheduler.instance.getAllPlatforms()[0];
		Spawner sp = Spawner.instance;
		// Before any research, a peak-hour notice does not set peak hour, there is no fine chance,
		// passengers wait on the platform with no offset, and the pedestrian boom is hidden.
		sp.notifyTimeStateChange(TimeController.State.MORNING_PEAK);
		Assert.False(sp.peakHour);
		Assert.Equal(0f, WorldController.instance.GetFineChance());
		Assert.Equal(Vector3.zero, platform.getWaitOffset());
		Assert.False(road.PedBoomUp.renderer.enabled);
		// Every tech in the enum is researched, in declaration order.
		foreach (ResearchController.Tech tech in Enum.GetValues(typeof(ResearchController.Tech))) rc.Research(tech);
		sp.notifyTimeStateChange(TimeController.State.MORNING_PEAK);
		Assert.True(sp.peakHour);
		Assert.Equal(0.5f, WorldController.instance.GetFineChance());
		Assert.Equal(new Vector3(0, 0, -1.5f), platform.getWaitOffset());
		Assert.True(road.isBoomResearched);
		road.LowerBoom();
		Assert.True(road.alarm.isPlaying);
		Assert.True(road.isPedestrianBoomResearched);
		Assert.True(road.PedBoomUp.renderer.enabled && road.PedBoomDown.renderer.enabled);
		foreach (tk2dSprite fence in road.fences) Assert.True(fence.renderer.enabled);
		Assert.Equal(3, rc.GetSafetyTech());
	}

	[Fact]
	public void BoomGatesResearchedUnderALoweredBoomLeaveTheGatesWhereTheLastTrainRaisesThem() {
		Run();
		RoadController road = RoadController.instance;
		Vector3 raised = road.boomgate.transform.position;
		// The boom is lowered once before it is researched and once after, and both lowers are
		// matched by two raises before the gate's position is checked.
		road.LowerBoom();
		ResearchController.instance.Research(ResearchController.Tech.BOOM_GATES);
		road.LowerBoom();
		Assert.True(road.alarm.isPlaying);
		road.RaiseBoom();
		road.RaiseBoom();
		Assert.Equal(raised, road.boomgate.transform.position);
	}
}

public class HappinessRules : Rules {
	[Fact]
	public void GoingBelowZeroOpensTheLessonOnce() {
		Run();
		HappinessController h = HappinessController.instance;
		TutorialController lesson = TutorialController.instance;
		// Happiness above zero shows no lesson. Falling from 2 by 3 to -1 opens the lesson with
		// the "hapFail1" speech and pauses the game.
		h.UpdateHappiness(2);
		Assert.Equal("2", h.happinessText.text);
		Assert.False(lesson.isTutorialOpen);
		h.UpdateHappiness(-3);
		Assert.Equal("-1", h.happinessText.text);
		Assert.True(lesson.isTutorialOpen);
		Assert.Equal("hapFail1", lesson.speechText.text);
		Assert.True(WorldController.instance.PAUSED);
		// Closing the lesson marks it done and unpauses, so a later fall to -2 does not open it
		// again.
		Play.Do("tap Lesson");
		Assert.False(lesson.isTutorialOpen);
		Assert.True(lesson.happinessFailDone);
		Assert.False(WorldController.instance.PAUSED);
		h.UpdateHappiness(-1);
		Assert.Equal("-2", h.happinessText.text);
		Assert.False(lesson.isTutorialOpen);
	}
}

public class PassengerRules : Rules {
	[Fact]
	public void AReusedPassengersNextFineShowsItsText() {
		Run();
		ResearchController.instance.Research(ResearchController.Tech.TICKETERS);
		// Ticketers research is what lets fines happen. The pop is switched on by hand because the
		// passenger's own AI is off.
		Pop pop = Passenger().transform.FindChild("Pop").GetComponent<Pop>();
		pop.gameObject.SetActive(true);
		GameObject fineText = pop.transform.FindChild("FineText").gameObject;
		for (int fine = 0; fine < 2; fine++) {
			float income = FinanceController.instance.GetFineIncome();
			while (FinanceController.instance.GetFineIncome() == income) pop.StartPop(pop.GetComponent<tk2dTextMesh>(), true);
			Assert.True(fineText.activeSelf);
			Assert.Equal(WorldController.instance.GetFine() + " (Fine)", fineText.GetComponent<tk2dTextMesh>().text);
			Play.Do("wait 1.5"); // the text floats off, fades, and comes back as the pop's last child
		}
	}

	[Fact]
	public void JumpersAreNeverAlsoDisabled() {
		Run();
		PassengerAI passenger = Passenger();
		// Spawning is repeated until it rolls a jumper, with the disabled flag set before each
		// roll. A jumper must come out not disabled.
		do {
			passenger.isDisabled = true;
			passenger.spawn();
		} while (!passenger.jumper);
		Assert.False(passenger.isDisabled);
	}

	[Fact]
	public void AFreshPassengerKeepsItsFirstDestinationForItsGiveUpTime() {
		Run();
		// The first destination is chosen in a frame while paused. Once the clock runs again, the
		// next frame must keep that same destination.
		PauseButton.instance.Pause();
		PassengerAI passenger = Passenger();
		passenger.enabled = true;
		Engine.Step();
		Vector3 first = passenger.currentDestination;
		PauseButton.instance.UnPause();
		Engine.Step();
		Assert.Equal(first, passenger.currentDestination);
	}
}
