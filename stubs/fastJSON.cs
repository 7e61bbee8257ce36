// Stand-in for the fastJSON library's JsonParser: parsing is handed on to System.Text.Json, and the
// result is given in fastJSON's shapes (objects as Dictionary<string, object>, arrays as
// List<object>, whole numbers as long, other numbers as double).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace fastJSON
{
	public static class JsonParser
	{
		public static object JsonDecode(string json, ref bool success)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					success = true;
					return Convert(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				success = false;
				return null;
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
