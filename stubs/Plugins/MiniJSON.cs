// Stand-in for the MiniJSON plug-in: the same calls, with the parsing done by Newtonsoft.Json.
using System.Collections;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class MiniJSON
{
	public static string jsonEncode(object json)
	{
		return JsonConvert.SerializeObject(json);
	}

	/// <summary>Hashtable, ArrayList, string, double, bool or null; null for malformed JSON.</summary>
	public static object jsonDecode(string json)
	{
		if (json == null) return null;
		try
		{
			var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
			var token = JToken.ReadFrom(reader);
			return reader.Read() ? null : Convert(token);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Convert(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				var table = new Hashtable();
				foreach (var property in ((JObject)token).Properties()) table[property.Name] = Convert(property.Value);
				return table;
			case JTokenType.Array:
				return new ArrayList(token.Select(Convert).ToList());
			case JTokenType.Integer:
			case JTokenType.Float:
				return token.Value<double>();
			case JTokenType.Null:
				return null;
			default:
				return ((JValue)token).Value;
		}
	}
}
