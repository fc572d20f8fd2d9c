// Test helper: starts the host's scene afresh, as the host's Main does, and drives it with the host's commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play {
	/// <summary>A fresh start on a new, empty save (or on the save file given), then the first frame.</summary>
	public static void Start(int seed = 1, string prefs = null) {
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.SetFingers();
		Engine.UsePrefs(prefs ?? Path.Combine(Path.GetTempPath(), "station-test-" + Guid.NewGuid() + ".prefs"));
		Engine.Seed(seed);
		Engine.RegisterLevel(0, Scene.Build);
		Engine.LoadLevel(0);
		Engine.Step();
	}

	/// <summary>Runs the host's commands, one a line, and returns what they print.</summary>
	public static string Do(string commands) {
		TextWriter old = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			foreach (string line in commands.Split('\n')) Program.Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
		} finally {
			Console.SetOut(old);
		}
		return output.ToString();
	}

	public static T Find<T>() where T : Component { return (T)UnityEngine.Object.FindObjectsOfType(typeof(T))[0]; }
}
