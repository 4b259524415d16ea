// Stand-in for the MiniJSON plug-in (Prime31-style jsonDecode/jsonEncode); parsing and writing are handed on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

public static class MiniJSON
{
	// Objects → Hashtable, arrays → List<object>, numbers → double; null on invalid JSON.
	public static object jsonDecode(string json)
	{
		try { using (JsonDocument doc = JsonDocument.Parse(json)) return Decode(doc.RootElement); }
		catch (Exception) { return null; }
	}

	static object Decode(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			Hashtable h = new Hashtable();
			foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = Decode(p.Value);
			return h;
		case JsonValueKind.Array:
			List<object> l = new List<object>();
			foreach (JsonElement v in e.EnumerateArray()) l.Add(Decode(v));
			return l;
		case JsonValueKind.String: return e.GetString();
		case JsonValueKind.Number: return e.GetDouble();
		case JsonValueKind.True: return true;
		case JsonValueKind.False: return false;
		default: return null;
		}
	}

	public static string jsonEncode(object obj)
	{
		MemoryStream ms = new MemoryStream();
		using (Utf8JsonWriter w = new Utf8JsonWriter(ms)) Encode(w, obj);
		return Encoding.UTF8.GetString(ms.ToArray());
	}

	static void Encode(Utf8JsonWriter w, object o)
	{
		if (o == null) w.WriteNullValue();
		else if (o is string) w.WriteStringValue((string)o);
		else if (o is bool) w.WriteBooleanValue((bool)o);
		else if (o is IDictionary)
		{
			w.WriteStartObject();
			foreach (DictionaryEntry e in (IDictionary)o) { w.WritePropertyName(e.Key.ToString()); Encode(w, e.Value); }
			w.WriteEndObject();
		}
		else if (o is IList)
		{
			w.WriteStartArray();
			foreach (object v in (IList)o) Encode(w, v);
			w.WriteEndArray();
		}
		else if (o is float) w.WriteNumberValue((float)o);
		else if (o is double) w.WriteNumberValue((double)o);
		else if (o is decimal) w.WriteNumberValue((decimal)o);
		else if (o is ulong) w.WriteNumberValue((ulong)o);
		else if (o is IConvertible && Type.GetTypeCode(o.GetType()) >= TypeCode.SByte && Type.GetTypeCode(o.GetType()) <= TypeCode.Int64) w.WriteNumberValue(Convert.ToInt64(o));
		else w.WriteStringValue(o.ToString());
	}
}
