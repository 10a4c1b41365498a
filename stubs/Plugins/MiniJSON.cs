// Stand-in for Prime31's MiniJSON (jsonDecode/jsonEncode, handed to System.Text.Json).
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class MiniJSON
{
	public static object jsonDecode(string json)
	{
		if (json == null) return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return Decode(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Decode(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Decode(p.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Decode(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	public static string jsonEncode(object json)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Encode(writer, json);
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	static void Encode(Utf8JsonWriter w, object value)
	{
		if (value == null) w.WriteNullValue();
		else if (value is string s) w.WriteStringValue(s);
		else if (value is bool b) w.WriteBooleanValue(b);
		else if (value is IDictionary dict)
		{
			w.WriteStartObject();
			foreach (DictionaryEntry entry in dict)
			{
				w.WritePropertyName(entry.Key.ToString());
				Encode(w, entry.Value);
			}
			w.WriteEndObject();
		}
		else if (value is IList list)
		{
			w.WriteStartArray();
			foreach (object item in list) Encode(w, item);
			w.WriteEndArray();
		}
		else if (value is float f) w.WriteNumberValue(f);
		else if (value is double d) w.WriteNumberValue(d);
		else if (value is decimal m) w.WriteNumberValue(m);
		else if (value is int || value is long || value is short || value is byte || value is sbyte || value is uint || value is ushort) w.WriteNumberValue(System.Convert.ToInt64(value));
		else if (value is ulong u) w.WriteNumberValue(u);
		else w.WriteStringValue(value.ToString());
	}
}

public static class MiniJsonExtensions
{
	public static string toJson(this Hashtable obj)
	{
		return MiniJSON.jsonEncode(obj);
	}
}
