// Stand-in for Unity's Instantiate serialization copy (engine not available here): deep copy of a hierarchy with references inside it remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// A stand-in type that needs its own copy logic for Instantiate.
	internal interface IEngineCloneable
	{
		object InstantiateCopy();
	}

	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly HashSet<string> engineAssemblies = new HashSet<string> { "UnityEngine", "Plugins" };

		internal static GameObject CloneHierarchy(GameObject src, Vector3? position, Quaternion? rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject root = Shell(src, map, made);
			root.SetName(src.name + "(Clone)");
			foreach (KeyValuePair<object, object> e in new List<KeyValuePair<object, object>>(map))
			{
				if (e.Key is Component c)
				{
					CopyFields(c, (Component)e.Value, map);
				}
			}
			Transform rt = root.tr;
			if (position.HasValue)
			{
				rt.position = position.Value;
				rt.rotation = rotation.Value;
			}
			else
			{
				rt.position = src.tr.position;
				rt.rotation = src.tr.rotation;
			}
			foreach (GameObject g in made)
			{
				Engine.Register(g);
				foreach (Component c in g.components)
				{
					Engine.Register(c);
				}
			}
			Engine.Activate(root);
			return root;
		}

		// The objects and components of the copy, empty for now, with the hierarchy in place.
		static GameObject Shell(GameObject src, Dictionary<object, object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(true);
			made.Add(go);
			map[src] = go;
			go.SetName(src.name);
			go.tag = src.tag;
			go.active = src.active;
			foreach (Component c in src.components)
			{
				if (c.destroyed)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = go;
				go.components.Add(copy);
				map[c] = copy;
				if (c == src.tr)
				{
					go.tr = (Transform)copy;
				}
			}
			foreach (Transform child in src.tr.children)
			{
				GameObject cg = Shell(child.go, map, made);
				cg.tr.parentTr = go.tr;
				go.tr.children.Add(cg.tr);
			}
			return go;
		}

		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] fields))
			{
				return fields;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				bool engine = engineAssemblies.Contains(t.Assembly.GetName().Name);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly && !engine)
					{
						continue;
					}
					if (t == typeof(Transform) && (f.Name == "parentTr" || f.Name == "children"))
					{
						continue;
					}
					if (t == typeof(Behaviour) && f.Name != "enabledField")
					{
						continue;
					}
					// scripts: what Unity serializes (public or [SerializeField], not [NonSerialized])
					if (!engine && (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))))
					{
						continue;
					}
					list.Add(f);
				}
			}
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				object v = f.GetValue(from);
				if (f.FieldType.IsValueType && !ContainsReferences(f.FieldType))
				{
					f.SetValue(to, v);
				}
				else
				{
					f.SetValue(to, Remap(v, map, 0));
				}
			}
		}

		static bool ContainsReferences(Type t)
		{
			return !t.IsPrimitive && !t.IsEnum && t.Namespace != "UnityEngine";
		}

		static object Remap(object v, Dictionary<object, object> map, int depth)
		{
			// Null stays null here even for a field of a [Serializable] class type, which Unity's
			// serializer fills with a new instance.
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
			{
				return v;
			}
			if (map.TryGetValue(v, out object mapped))
			{
				return mapped;
			}
			if (v is Object || depth > 8)
			{
				return v;
			}
			// Delegates are copied here, with any target inside the hierarchy swapped for its
			// copy; Unity does not serialize delegate fields, so its clone keeps the value the new
			// object starts with.
			if (v is Delegate d)
			{
				Delegate result = null;
				foreach (Delegate one in d.GetInvocationList())
				{
					Delegate copy = one;
					if (one.Target != null && map.TryGetValue(one.Target, out object target))
					{
						copy = Delegate.CreateDelegate(one.GetType(), target, one.Method);
					}
					result = Delegate.Combine(result, copy);
				}
				return result;
			}
			if (v is IEngineCloneable ec)
			{
				return ec.InstantiateCopy();
			}
			Type type = v.GetType();
			if (v is Array arr)
			{
				Array copy = (Array)arr.Clone();
				if (!type.GetElementType().IsValueType)
				{
					for (int i = 0; i < copy.Length; i++)
					{
						copy.SetValue(Remap(arr.GetValue(i), map, depth + 1), i);
					}
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v)
				{
					list.Add(Remap(item, map, depth + 1));
				}
				return list;
			}
			// Dictionaries are copied entry by entry here, though Unity's serializer skips them
			// and leaves the clone's field at the value the new object starts with.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary dict = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry e in (IDictionary)v)
				{
					dict[Remap(e.Key, map, depth + 1)] = Remap(e.Value, map, depth + 1);
				}
				return dict;
			}
			if (type.IsValueType)
			{
				object boxed = v;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					f.SetValue(boxed, Remap(f.GetValue(boxed), map, depth + 1));
				}
				return boxed;
			}
			if (DeepCopied(type))
			{
				object copy = CloneObject(v);
				// Recording the copy keeps an object that several fields share still shared in the
				// clone, whereas Unity's serializer gives each field its own copy.
				map[v] = copy;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						f.SetValue(copy, Remap(f.GetValue(v), map, depth + 1));
					}
				}
				return copy;
			}
			return v;
		}

		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static object CloneObject(object v)
		{
			return memberwise.Invoke(v, null);
		}

		// [Serializable] classes of the scripts and of the engine stand-in (UnityEvent) are copied, as
		// Unity's serialization does; other objects stay shared.
		static bool DeepCopied(Type type)
		{
			string asm = type.Assembly.GetName().Name;
			if (type.Assembly == typeof(object).Assembly || asm.StartsWith("System") || asm.StartsWith("Microsoft"))
			{
				return false;
			}
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.Name == "UnityEventBase" || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine.Events")))
				{
					return true;
				}
			}
			return type.IsSerializable;
		}
	}
}
