// Stand-in for MiniJSON as shipped with the Facebook SDK (Facebook.MiniJSON.Json): real JSON, read and written with System.Text.Json.
// Objects become Dictionary<string, object>, arrays List<object>, integers long, other numbers double; invalid text gives null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return ToObject(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						dict[p.Name] = ToObject(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(ToObject(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
						return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string Serialize(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(writer, obj);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static void Write(Utf8JsonWriter w, object value)
		{
			if (value == null)
				w.WriteNullValue();
			else if (value is string s)
				w.WriteStringValue(s);
			else if (value is bool b)
				w.WriteBooleanValue(b);
			else if (value is IDictionary dict)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
			}
			else if (value is IList list)
			{
				w.WriteStartArray();
				foreach (object item in list)
					Write(w, item);
				w.WriteEndArray();
			}
			else if (value is char c)
				w.WriteStringValue(c.ToString());
			else if (value is float f)
				w.WriteNumberValue(f);
			else if (value is double d)
				w.WriteNumberValue(d);
			else if (value is decimal m)
				w.WriteNumberValue(m);
			else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
				w.WriteNumberValue(Convert.ToInt64(value));
			else if (value is ulong ul)
				w.WriteNumberValue(ul);
			else
				w.WriteStringValue(value.ToString());
		}
	}
}
