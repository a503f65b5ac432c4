// Stand-in for Unity's UnityEngine.Object (engine not available here): names, ids, Unity's null rules, Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id;
		string objName = "";
		internal bool destroyed;

		public Object()
		{
			id = ++nextId;
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return objName; }
		internal virtual void SetName(string value) { objName = value; }

		public int GetInstanceID() { return id; }

		// A copy for Instantiate of a non-GameObject asset (textures, materials...). Subclasses holding
		// arrays (pixels) override it to copy them.
		internal virtual Object InstantiateCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.id = ++nextId;
			copy.destroyed = false;
			return copy;
		}

		// Called once when the object is really destroyed (end of frame or DestroyImmediate).
		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		internal static bool Alive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !Alive(a), bNull = !Alive(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return Alive(o);
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return destroyed;
			}
			return other is Object o && this == o;
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// Destroyed at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (!Alive(obj))
			{
				return;
			}
			Engine.ScheduleDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!Alive(obj))
			{
				return;
			}
			Engine.DestroyObject(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (target is Component c)
			{
				go = c.gameObject;
			}
			if (go != null)
			{
				// For a child object, this stub marks the root of its hierarchy. Unity accepts
				// only root objects and logs a warning for a child.
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, position, rotation);
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, null);
		}

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Alive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject srcGo = original as GameObject;
			if (original is Component comp)
			{
				srcGo = comp.gameObject;
			}
			if (srcGo == null)
			{
				Object copy = original.InstantiateCopy();
				copy.SetName(original.name + "(Clone)");
				return copy;
			}
			GameObject clone = Cloner.CloneHierarchy(srcGo, position, rotation);
			if (original is Component)
			{
				int index = srcGo.components.IndexOf((Component)original);
				return clone.components[index];
			}
			return clone;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type))
			{
				return o;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Engine.FindAll(typeof(T)))
			{
				list.Add((T)o);
			}
			return list.ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(Engine.FindAll(type)).ToArray();
		}
	}

}
