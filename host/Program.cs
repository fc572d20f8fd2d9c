// The host standing in for Unity's player loop (Unity can't run here): loads level 0, then runs frames of 1/30 s
// and passes on the player's commands, one a line from standard input:
//   wait S | tap NAME|X Y | down NAME|X Y | move NAME|X Y | up | key KEY | pinch D | show | quit
// Arguments: [PlayerPrefs file, default station.prefs in the working directory] [random seed].
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.UsePrefs(args.Length > 0 ? args[0] : "station.prefs");
		if (args.Length > 1) Engine.Seed(int.Parse(args[1]));
		Engine.RegisterLevel(0, Scene.Build);
		Engine.LoadLevel(0);
		Frames(1); // the first frame, as the player first sees it
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
	}

	static void Frames(int n) {
		for (int i = 0; i < n; i++) Engine.Step();
	}

	/// <summary>Runs one command; the fingers set by down and move stay held until up.</summary>
	public static void Run(string[] cmd) {
		if (cmd.Length == 0 || cmd[0].StartsWith("#")) return;
		Vector2 at;
		switch (cmd[0]) {
			case "wait":
				Frames((int)Math.Round(float.Parse(cmd[1]) / Engine.FrameTime));
				break;
			case "tap":
				if (!Point(cmd, out at)) return;
				Engine.SetFingers(at);
				Frames(1);
				Engine.SetFingers();
				Frames(1);
				break;
			case "down":
			case "move":
				if (!Point(cmd, out at)) return;
				Engine.SetFingers(at);
				Frames(1);
				break;
			case "up":
				Engine.SetFingers();
				Frames(1);
				break;
			case "key":
				Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), cmd[1], true));
				Frames(2);
				break;
			case "pinch":
				// Two fingers about the screen's centre spread (or close) by 10 pixels a frame.
				float d = float.Parse(cmd[1]), c = Screen.width / 2f, y = Screen.height / 2f, half = 100;
				int steps = Math.Max(1, (int)Math.Round(Math.Abs(d) / 10));
				for (int i = 0; i <= steps; i++) {
					float h = half + d / 2 * i / steps;
					Engine.SetFingers(new Vector2(c - h, y), new Vector2(c + h, y));
					Frames(1);
				}
				Engine.SetFingers();
				Frames(1);
				break;
			case "show":
				foreach (Drawn d2 in Engine.Picture()) Console.WriteLine(Describe(d2));
				break;
			default:
				Console.WriteLine("unknown command: " + string.Join(" ", cmd));
				break;
		}
	}

	/// <summary>One line of show: path, what it shows, screen point, and a tint that isn't plain white.</summary>
	static string Describe(Drawn d) {
		string line = d.path + " | " + d.shows + " | " + Math.Round(d.screen.x) + " " + Math.Round(d.screen.y);
		tk2dSprite sprite = d.gameObject.GetComponent<tk2dSprite>();
		Color tint = sprite != null && !White(sprite.color) ? sprite.color : d.gameObject.renderer.material.color;
		if (!White(tint)) line += " | colour " + tint.r.ToString("0.##") + " " + tint.g.ToString("0.##") + " " + tint.b.ToString("0.##") + " " + tint.a.ToString("0.##");
		return line;
	}

	static bool White(Color c) { return c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1; }

	/// <summary>The screen point of "X Y", or of the first object on screen named NAME (or with that path end); an
	/// object that draws nothing itself is found through what it draws below it.</summary>
	static bool Point(string[] cmd, out Vector2 at) {
		float x, y;
		if (cmd.Length == 3 && float.TryParse(cmd[1], out x) && float.TryParse(cmd[2], out y)) {
			at = new Vector2(x, y);
			return true;
		}
		string name = string.Join(" ", cmd, 1, cmd.Length - 1);
		List<Drawn> picture = Engine.Picture();
		foreach (bool below in new bool[] { false, true }) {
			foreach (Drawn d in picture) {
				string path = "/" + d.path;
				if (below ? path.Contains("/" + name + "/") : path.EndsWith("/" + name)) {
					at = d.screen;
					return true;
				}
			}
		}
		Console.WriteLine(name + " is not on screen");
		at = new Vector2(0, 0);
		return false;
	}
}
