using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// JSON replies through JsonFx: objects come back as Dictionary&lt;string, object&gt;, numbers
/// that fit as boxed int.
/// </summary>
public static class MyJson
{
	/// <summary>
	/// A reply that is not a JSON object (an array, null) gives an empty dictionary, so callers'
	/// ContainsKey checks simply fail.
	/// </summary>
	public static Dictionary<string, object> Read(string i_json)
	{
		Dictionary<string, object> dic = JsonReader.Deserialize(i_json) as Dictionary<string, object>;
		return dic ?? new Dictionary<string, object>();
	}

	public static T Read<T>(string i_json)
	{
		return JsonReader.Deserialize<T>(i_json);
	}
}
