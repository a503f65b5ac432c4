// Stand-in for the JsonFx.Json plug-in (not available here): JsonReader/JsonWriter handing on to System.Text.Json, with JsonFx's untyped shapes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Encodings.Web;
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

		public static T Deserialize<T>(string value) => (T)Deserialize(value, typeof(T));

		/// <summary>Maps the JSON onto type: objects onto dictionaries or public fields/properties (case-sensitive names), arrays onto arrays and lists; an empty object where an array is expected gives an empty one.</summary>
		public static object Deserialize(string value, Type type) => Coerce(Deserialize(value), type);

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
			if (type == typeof(object))
				return value;
			Type under = Nullable.GetUnderlyingType(type);
			if (value == null)
				return type.IsValueType && under == null ? Activator.CreateInstance(type) : null;
			type = under ?? type;
			if (type.IsInstanceOfType(value) && !(value is object[] && type != typeof(object[])))
				return value;

			if (type.IsEnum)
				return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			if (type == typeof(string) || type.IsPrimitive || type == typeof(decimal))
			{
				if (value is IDictionary || value is object[])
					throw new InvalidCastException("JSON " + (value is IDictionary ? "object" : "array") + " cannot become " + type.Name);
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}

			Type elem = type.IsArray ? type.GetElementType() : ListElement(type);
			if (elem != null)
			{
				object[] items = value as object[];
				if (items == null)
				{
					if (value is Dictionary<string, object> d && d.Count == 0)
						items = new object[0];
					else
						throw new InvalidCastException("JSON value cannot become " + type.Name);
				}
				if (type.IsArray)
				{
					Array arr = Array.CreateInstance(elem, items.Length);
					for (int i = 0; i < items.Length; i++)
						arr.SetValue(Coerce(items[i], elem), i);
					return arr;
				}
				IList list = (IList)Activator.CreateInstance(type.IsInterface ? typeof(List<>).MakeGenericType(elem) : type);
				foreach (object item in items)
					list.Add(Coerce(item, elem));
				return list;
			}

			if (!(value is Dictionary<string, object> obj))
				throw new InvalidCastException("JSON value cannot become " + type.Name);
			if (typeof(IDictionary).IsAssignableFrom(type) || (type.IsInterface && type.IsGenericType))
			{
				Type[] args = type.IsGenericType ? type.GetGenericArguments() : new[] { typeof(string), typeof(object) };
				IDictionary dict = (IDictionary)Activator.CreateInstance(type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(args) : type);
				foreach (var pair in obj)
					dict[pair.Key] = Coerce(pair.Value, args[1]);
				return dict;
			}
			object result = Activator.CreateInstance(type, true);
			foreach (var pair in obj)
			{
				FieldInfo f = type.GetField(pair.Key, BindingFlags.Public | BindingFlags.Instance);
				if (f != null && !f.IsInitOnly)
				{
					f.SetValue(result, Coerce(pair.Value, f.FieldType));
					continue;
				}
				PropertyInfo p = type.GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
					p.SetValue(result, Coerce(pair.Value, p.PropertyType));
			}
			return result;
		}

		static Type ListElement(Type type)
		{
			if (!type.IsGenericType)
				return null;
			Type def = type.GetGenericTypeDefinition();
			if (def == typeof(List<>) || def == typeof(IList<>) || def == typeof(IEnumerable<>) || def == typeof(ICollection<>) || def == typeof(IReadOnlyList<>))
				return type.GetGenericArguments()[0];
			return null;
		}
	}

	public static class JsonWriter
	{
		static readonly JsonSerializerOptions Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
		};

		/// <summary>Compact JSON of value's runtime shape (public fields and properties), e.g. "{}" for an empty dictionary.</summary>
		public static string Serialize(object value) => JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), Options);
	}
}
