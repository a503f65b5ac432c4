// Stand-in for Unity's JsonUtility (engine not available here): reads public and [SerializeField] fields, nested [Serializable] classes and lists, via System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return default(T);
			}
			object obj = Activator.CreateInstance(typeof(T), true);
			return (T)Fill(obj, Parse(json));
		}

		static JsonObject Parse(string json)
		{
			JsonNode node = JsonNode.Parse(json, null, new JsonDocumentOptions { AllowTrailingCommas = true });
			if (!(node is JsonObject o))
			{
				throw new ArgumentException("JSON must represent an object type.");
			}
			return o;
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))
					{
						yield return f;
					}
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t == typeof(string))
			{
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serializable(t.GetGenericArguments()[0]);
			}
			if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType || t.IsAbstract || t.IsInterface)
			{
				return false;
			}
			return t.IsSerializable;
		}

		static object Fill(object obj, JsonObject node)
		{
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				if (node.TryGetPropertyValue(f.Name, out JsonNode value))
				{
					f.SetValue(obj, Read(value, f.FieldType, f.GetValue(obj)));
				}
			}
			return obj;
		}

		static object Read(JsonNode node, Type type, object existing)
		{
			if (node == null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : (type == typeof(string) ? null : existing);
			}
			if (type == typeof(string))
			{
				return node is JsonValue sv && sv.TryGetValue(out string s) ? s : node.ToJsonString();
			}
			if (type.IsPrimitive)
			{
				double d = Number(node.AsValue());
				if (type == typeof(float) || type == typeof(double))
				{
					return Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
				}
				return Convert.ChangeType(Math.Truncate(d), type, CultureInfo.InvariantCulture);
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type item = type.GetGenericArguments()[0];
				IList items = (IList)Activator.CreateInstance(type);
				if (node is JsonArray arr)
				{
					foreach (JsonNode x in arr)
					{
						items.Add(Read(x, item, null));
					}
				}
				return items;
			}
			if (node is JsonObject o)
			{
				object target = existing ?? Activator.CreateInstance(type, true);
				return Fill(target, o);
			}
			// This stub keeps the current value here for any other field type, such as an array or
			// an enum. Unity's JsonUtility fills array fields from JSON arrays and enum fields
			// from numbers.
			return existing;
		}

		static double Number(JsonValue v)
		{
			if (v.TryGetValue(out double d))
			{
				return d;
			}
			if (v.TryGetValue(out string s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return d;
			}
			return 0;
		}
	}
}
