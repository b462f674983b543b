using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace VelvoNia.Helpers
{
	/// <summary>
	/// JSON text to and from plain values. Objects decode to Dictionary&lt;string, object&gt;,
	/// arrays to List&lt;object&gt;, whole numbers to long, other numbers to double; text that is
	/// empty or not JSON decodes to null.
	/// </summary>
	public static class LanvoraJSON
	{
		// Leaves quotes and non-Latin text readable inside stored strings.
		static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static string jsonEncode(object json)
		{
			return JsonSerializer.Serialize(json, s_options);
		}

		public static object jsonDecode(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
					return ToValue(document.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToValue(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
						dict[property.Name] = ToValue(property.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
						list.Add(ToValue(item));
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long whole;
					if (element.TryGetInt64(out whole))
						return whole;
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static T parseEnum<T>(string value)
		{
			return (T)Enum.Parse(typeof(T), value);
		}
	}
}
