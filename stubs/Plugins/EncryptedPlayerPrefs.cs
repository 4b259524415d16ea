// Stand-in for the EncryptedPlayerPrefs script: the same calls, stored plainly in PlayerPrefs (no encryption or check value).
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	public static string[] keys;
	public static string GetString(string key) { return PlayerPrefs.GetString(key); }
	public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
	public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
}
