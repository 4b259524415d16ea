// Stand-in for PlayerPrefsX.js (ArrayPrefs2): arrays, bools and hashtables kept in PlayerPrefs strings (as JSON), plus the delegate types of its list readers.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
	static void SetArray(string key, IList values) { PlayerPrefs.SetString(key, MiniJSON.jsonEncode(values)); }

	static T[] GetArray<T>(string key, T defaultValue, int defaultSize, System.Func<object, T> convert)
	{
		IList stored = PlayerPrefs.HasKey(key) ? MiniJSON.jsonDecode(PlayerPrefs.GetString(key)) as IList : null;
		if (stored == null) return Enumerable.Repeat(defaultValue, defaultSize).ToArray();
		return stored.Cast<object>().Select(convert).ToArray();
	}

	public static void SetIntArray(string key, int[] values) { SetArray(key, values); }
	public static void SetFloatArray(string key, float[] values) { SetArray(key, values); }
	public static void SetStringArray(string key, string[] values) { SetArray(key, values); }
	public static int[] GetIntArray(string key, int defaultValue, int defaultSize) { return GetArray(key, defaultValue, defaultSize, o => System.Convert.ToInt32(o)); }
	public static float[] GetFloatArray(string key, float defaultValue, int defaultSize) { return GetArray(key, defaultValue, defaultSize, o => System.Convert.ToSingle(o)); }
	public static string[] GetStringArray(string key, string defaultValue, int defaultSize) { return GetArray(key, defaultValue, defaultSize, o => (string)o); }
	public static bool GetBool(string key, bool defaultValue) { return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key, 0) == 1 : defaultValue; }
	public static Hashtable GetHashtable(string key) { return (PlayerPrefs.HasKey(key) ? MiniJSON.jsonDecode(PlayerPrefs.GetString(key)) as Hashtable : null) ?? new Hashtable(); }
}

namespace CompilerGenerated
{
	public delegate void QuaternionListSink(List<Quaternion> list, byte[] bytes);
	public delegate void ColorListSink(List<Color> list, byte[] bytes);
	public delegate void ListReceiveHandler(IList list, byte[] bytes);
}
