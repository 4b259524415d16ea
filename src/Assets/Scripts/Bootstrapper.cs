/*
 * Renders nested dictionaries and lists as text by recursion, for example {a: [1, null]}, with
 * null shown as the word null; init does nothing.
 */
using System.Collections;
using System.Linq;

public static class Bootstrapper {
	public static void init() {
	}

	public static string infoDetail(object obj) {
		if (obj is IDictionary)
			return "{" + string.Join(", ", ((IDictionary)obj).Keys.Cast<object>().Select(k => k + ": " + infoDetail(((IDictionary)obj)[k]))) + "}";
		if (obj is IList)
			return "[" + string.Join(", ", ((IList)obj).Cast<object>().Select(infoDetail)) + "]";
		return obj == null ? "null" : obj.ToString();
	}
}
