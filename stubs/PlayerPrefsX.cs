// Stand-in for the PlayerPrefsX helper script (not available here): bools, int arrays and Vector3 arrays
// kept in UnityEngine.PlayerPrefs, bools as ints, arrays as strings of invariant round-trip numbers.
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsX {
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	public static void SetBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static bool GetBool(string key) {
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static bool GetBool(string key, bool defaultValue) {
		return PlayerPrefs.HasKey(key) ? GetBool(key) : defaultValue;
	}

	public static void SetIntArray(string key, int[] values) {
		string[] parts = new string[values.Length];
		for (int i = 0; i < values.Length; i++) parts[i] = values[i].ToString(Inv);
		PlayerPrefs.SetString(key, string.Join(",", parts));
	}

	public static int[] GetIntArray(string key) {
		string[] parts = Parts(key, ',');
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++) values[i] = int.Parse(parts[i], Inv);
		return values;
	}

	public static void SetVector3Array(string key, Vector3[] values) {
		string[] parts = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
			parts[i] = values[i].x.ToString("R", Inv) + " " + values[i].y.ToString("R", Inv) + " " + values[i].z.ToString("R", Inv);
		PlayerPrefs.SetString(key, string.Join(",", parts));
	}

	public static Vector3[] GetVector3Array(string key) {
		string[] parts = Parts(key, ',');
		Vector3[] values = new Vector3[parts.Length];
		for (int i = 0; i < parts.Length; i++) {
			string[] xyz = parts[i].Split(' ');
			values[i] = new Vector3(float.Parse(xyz[0], Inv), float.Parse(xyz[1], Inv), float.Parse(xyz[2], Inv));
		}
		return values;
	}

	// The stored string's parts; none when the key is missing or empty.
	static string[] Parts(string key, char separator) {
		string s = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : "";
		return s.Length == 0 ? new string[0] : s.Split(separator);
	}
}
