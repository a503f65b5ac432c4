// Stand-in for the JsonFx.Json plug-in (not available here): JsonReader/JsonWriter handing on to System.Text.Json, with JsonFx's untyped shapes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace JsonFx.Json
{
	public static class JsonReader
	{
		/// <summary>Untyped: objects as Dictionary&lt;string, object&gt;, arrays as object[], numbers as int where they fit (else long, else double), strings, bool, null.</summary>
		public static object Deserialize(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
				return null;
			using (JsonDocument doc = JsonDocument.Parse(value, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				return ToObject(doc.RootElement);
		}

		/// <summary>Maps the JSON onto T: arrays onto arrays, objects onto dictionaries (what src reads).</summary>
		public static T Deserialize<T>(string value) => (T)Coerce(Deserialize(value), typeof(T));

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						dict[p.Name] = ToObject(p.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(ToObject(item));
					return list.ToArray();
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					if (e.TryGetInt32(out int i))
						return i;
					if (e.TryGetInt64(out long l))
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

		static object Coerce(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			if (type.IsArray && value is object[] items)
			{
				Type elem = type.GetElementType();
				Array arr = Array.CreateInstance(elem, items.Length);
				for (int i = 0; i < items.Length; i++)
					arr.SetValue(Coerce(items[i], elem), i);
				return arr;
			}
			if (!(value is Dictionary<string, object> obj) || !typeof(IDictionary).IsAssignableFrom(type) || !type.IsGenericType)
				throw new InvalidCastException("JSON value cannot become " + type.Name);
			IDictionary dict = (IDictionary)Activator.CreateInstance(type);
			Type valueType = type.GetGenericArguments()[1];
			foreach (var pair in obj)
				dict[pair.Key] = Coerce(pair.Value, valueType);
			return dict;
		}
	}

	public static class JsonWriter
	{
		/// <summary>Compact JSON of value's runtime shape (the untyped values JsonReader gives), e.g. "{}" for an empty dictionary.</summary>
		public static string Serialize(object value) => JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object));
	}
}
