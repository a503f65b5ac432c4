// Stand-in for Unity's UnityEngine.GameObject (engine not available here): components, activation, tags, Find, messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool active = true;
		internal bool keepOnLoad;
		internal bool isAsset;
		internal bool underConstruction;
		string tagName = "Untagged";

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameObject(string name)
		{
			Init(name, Assembly.GetCallingAssembly(), null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameObject(string name, params Type[] components)
		{
			Init(name, Assembly.GetCallingAssembly(), components);
		}

		// For clones: no transform yet, registered by the cloner.
		internal GameObject(bool bare)
		{
		}

		void Init(string goName, Assembly caller, Type[] types)
		{
			SetName(goName);
			// Objects built from a host or test assembly start under construction, so Awake and
			// OnEnable of components added to them wait for the next frame or commit. In Unity,
			// AddComponent on an active object runs Awake and OnEnable at once.
			underConstruction = Engine.IsHostAssembly(caller);
			Engine.needsCommit |= underConstruction;
			Engine.Register(this);
			bool rect = false;
			if (types != null)
			{
				foreach (Type t in types)
				{
					rect |= typeof(RectTransform).IsAssignableFrom(t);
				}
			}
			tr = rect ? new RectTransform() : new Transform();
			tr.go = this;
			components.Add(tr);
			Engine.Register(tr);
			if (types != null)
			{
				foreach (Type t in types)
				{
					if (!typeof(Transform).IsAssignableFrom(t))
					{
						AddComponent(t);
					}
				}
			}
		}

		public Transform transform { get { return tr; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tr; t != null; t = t.parentTr)
				{
					if (!t.go.active)
					{
						return false;
					}
				}
				return true;
			}
		}

		public string tag
		{
			get { return tagName; }
			// This stub accepts any string as a tag and turns null into "Untagged". Unity accepts
			// only tags defined in the project and reports an error for others.
			set { tagName = value ?? "Untagged"; }
		}

		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			active = value;
			bool now = activeInHierarchy;
			if (!was && now)
			{
				Engine.Activate(this);
			}
			else if (was && !now)
			{
				Engine.Deactivate(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type0) == null)
				{
					AddComponent(req.m_Type0);
				}
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(tr is RectTransform))
				{
					tr.ReplaceWith(new RectTransform());
					return tr;
				}
				return GetComponent(type);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Engine.Register(c);
			Engine.Activate(this, c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return Collect<T>(false, false, false).ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> list = Collect(type, true, false, includeInactive);
			return list.Count > 0 ? list[0] : null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Collect<T>(true, false, includeInactive).ToArray();
		}

		public T GetComponentInParent<T>()
		{
			List<T> list = Collect<T>(false, true, false);
			return list.Count > 0 ? list[0] : default(T);
		}

		List<T> Collect<T>(bool children, bool parents, bool includeInactive)
		{
			List<T> result = new List<T>();
			foreach (Component c in Collect(typeof(T), children, parents, includeInactive))
			{
				result.Add((T)(object)c);
			}
			return result;
		}

		// Components of the type on this object, then (children) depth-first on its descendants or
		// (parents) on its ancestors; inactive objects are skipped unless includeInactive.
		List<Component> Collect(Type type, bool children, bool parents, bool includeInactive)
		{
			List<Component> result = new List<Component>();
			if (children)
			{
				CollectDown(this, type, includeInactive, result);
			}
			else if (parents)
			{
				for (Transform t = tr; t != null; t = t.parentTr)
				{
					if (includeInactive || t.go.activeInHierarchy)
					{
						AddMatching(t.go, type, result);
					}
				}
			}
			else
			{
				AddMatching(this, type, result);
			}
			return result;
		}

		static void CollectDown(GameObject go, Type type, bool includeInactive, List<Component> result)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			AddMatching(go, type, result);
			foreach (Transform child in go.tr.children.ToArray())
			{
				CollectDown(child.go, type, includeInactive, result);
			}
		}

		static void AddMatching(GameObject go, Type type, List<Component> result)
		{
			foreach (Component c in go.components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					result.Add(c);
				}
			}
		}

		/// <summary>
		/// This stub returns null for a tag that no live, active object carries, even if the tag
		/// was never defined. Unity throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.tagName == tag && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.tagName == tag && go.activeInHierarchy)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Messages.Send(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = Broadcast(this, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		static bool Broadcast(GameObject go, string methodName, object parameter)
		{
			if (!go.activeInHierarchy)
			{
				return false;
			}
			bool received = Messages.Send(go, methodName, parameter);
			foreach (Transform child in go.tr.children.ToArray())
			{
				received |= Broadcast(child.go, methodName, parameter);
			}
			return received;
		}

		internal override void DestroyNow()
		{
			base.DestroyNow();
			foreach (Component c in components)
			{
				c.destroyed = true;
			}
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
