// Stand-in for Unity's JsonUtility (engine not available here): public and [SerializeField] fields, nested [Serializable] classes, arrays and lists, via System.Text.Json.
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
		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return "";
			}
			JsonNode node = Write(obj, obj.GetType()) ?? new JsonObject();
			return node.ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			}
			object obj = Activator.CreateInstance(type, true);
			return Fill(obj, Parse(json));
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			Fill(objectToOverwrite, Parse(json));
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
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour) && t != typeof(ValueType); t = t.BaseType)
			{
				chain.Insert(0, t);
			}
			foreach (Type t in chain)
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
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serializable(t.GetGenericArguments()[0]);
			}
			if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType || t.IsAbstract || t.IsInterface)
			{
				return false;
			}
			return t.Namespace == "UnityEngine" && t.IsValueType || t.IsSerializable;
		}

		static JsonNode Write(object v, Type type)
		{
			if (v == null)
			{
				if (type == typeof(string))
				{
					return JsonValue.Create("");
				}
				if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
				{
					return new JsonArray();
				}
				return type.IsClass ? Write(Activator.CreateInstance(type, true), type) : null;
			}
			switch (v)
			{
				case string s: return JsonValue.Create(s);
				case bool b: return JsonValue.Create(b);
				case float f: return JsonValue.Create(f);
				case double d: return JsonValue.Create(d);
				case decimal m: return JsonValue.Create(m);
				case char c: return JsonValue.Create((int)c);
				case Enum e: return JsonValue.Create(Convert.ToInt64(e, CultureInfo.InvariantCulture));
			}
			if (type.IsPrimitive)
			{
				return JsonValue.Create(Convert.ToInt64(v, CultureInfo.InvariantCulture));
			}
			if (v is IList list)
			{
				Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				JsonArray arr = new JsonArray();
				foreach (object x in list)
				{
					arr.Add(Write(x, item));
				}
				return arr;
			}
			JsonObject o = new JsonObject();
			foreach (FieldInfo f in Fields(v.GetType()))
			{
				o[f.Name] = Write(f.GetValue(v), f.FieldType);
			}
			return o;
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
			if (type == typeof(bool))
			{
				JsonValue bv = node.AsValue();
				return bv.TryGetValue(out bool b) ? b : Number(bv) != 0;
			}
			if (type.IsEnum)
			{
				return Enum.ToObject(type, (long)Number(node.AsValue()));
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				double d = Number(node.AsValue());
				if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
				{
					return Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
				}
				return Convert.ChangeType(Math.Truncate(d), type, CultureInfo.InvariantCulture);
			}
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
				if (node is JsonArray arr)
				{
					foreach (JsonNode x in arr)
					{
						items.Add(Read(x, item, null));
					}
				}
				if (!type.IsArray)
				{
					return items;
				}
				Array result = Array.CreateInstance(item, items.Count);
				items.CopyTo(result, 0);
				return result;
			}
			if (node is JsonObject o)
			{
				object target = existing ?? Activator.CreateInstance(type, true);
				return Fill(target, o);
			}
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
