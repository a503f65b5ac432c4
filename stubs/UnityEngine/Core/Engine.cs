// Stand-in for the Unity engine's native object registry and lifecycle driver (engine not available here).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		// scene objects and components, in creation order (prefab assets are taken out)
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		static readonly List<Object> destroyQueue = new List<Object>();
		internal static int buildDepth;
		internal static bool needsCommit;
		internal static bool inFrame;

		static readonly HashSet<string> scriptAssemblies = new HashSet<string> { "UnityEngine", "Assembly-CSharp", "Plugins" };

		// Objects made by the host or tests (not by scripts or the engine) are under construction until
		// the next frame, scene build end or AsPrefab: their components' Awake/OnEnable wait until then,
		// so the host can fill serialized fields first, as a scene file would.
		internal static bool IsHostAssembly(Assembly a)
		{
			return a != null && !scriptAssemblies.Contains(a.GetName().Name);
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void Register(Component c)
		{
			if (c.go == null || !c.go.isAsset)
			{
				components.Add(c);
			}
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && !go.isAsset)
				{
					yield return go;
				}
			}
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			if (typeof(GameObject).IsAssignableFrom(type))
			{
				foreach (GameObject go in LiveObjects())
				{
					if (go.activeInHierarchy)
					{
						yield return go;
					}
				}
				yield break;
			}
			foreach (Component c in components.ToArray())
			{
				if (!c.destroyed && type.IsInstanceOfType(c) && !c.go.isAsset && c.go.activeInHierarchy)
				{
					yield return c;
				}
			}
		}

		internal static int RootIndex(GameObject go)
		{
			int i = 0;
			foreach (GameObject o in LiveObjects())
			{
				if (o == go)
				{
					return i;
				}
				if (o.tr.parentTr == null)
				{
					i++;
				}
			}
			return -1;
		}

		static bool Skip(GameObject go)
		{
			if (go.isAsset)
			{
				return true;
			}
			bool deferred = buildDepth > 0;
			for (Transform t = go.tr; t != null && !deferred; t = t.parentTr)
			{
				deferred = t.go.underConstruction;
			}
			if (deferred)
			{
				needsCommit = true;
			}
			return deferred;
		}

		// Awake (once) then OnEnable for every component of an object that is active in hierarchy, and
		// down its children, as when it becomes active.
		internal static void Activate(GameObject go)
		{
			if (go == null || !go.activeInHierarchy || Skip(go))
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				ActivateOne(go, c);
			}
			foreach (Transform child in go.tr.children.ToArray())
			{
				Activate(child.go);
			}
		}

		internal static void Activate(GameObject go, Component c)
		{
			if (go == null || !go.activeInHierarchy || Skip(go))
			{
				return;
			}
			ActivateOne(go, c);
		}

		static void ActivateOne(GameObject go, Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.destroyed || !go.activeInHierarchy)
			{
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.enabled && !b.enabledCalled && !b.destroyed && go.activeInHierarchy)
			{
				b.enabledCalled = true;
				Call(b, "OnEnable");
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is Behaviour b && b.enabledCalled)
				{
					b.enabledCalled = false;
					Call(b, "OnDisable");
				}
				if (c is MonoBehaviour mb)
				{
					Coroutines.Stop(mb);
				}
			}
			foreach (Transform child in go.tr.children.ToArray())
			{
				Deactivate(child.go);
			}
		}

		// Runs the pending Awake/OnEnable of objects built by the host.
		internal static void Commit()
		{
			if (!needsCommit || buildDepth > 0)
			{
				return;
			}
			needsCommit = false;
			foreach (GameObject go in objects.ToArray())
			{
				go.underConstruction = false;
			}
			foreach (GameObject go in LiveObjects())
			{
				if (go.tr.parentTr == null)
				{
					Activate(go);
				}
			}
		}

		// Calls a lifecycle or message method found by reflection (any access level); exceptions are
		// logged like Unity's console and do not stop the caller.
		internal static object Call(Component c, string method)
		{
			if (!(c is MonoBehaviour))
			{
				return null;
			}
			MethodInfo m = Messages.Find(c.GetType(), method, 0);
			if (m == null)
			{
				return null;
			}
			return Invoke(c, m, null);
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static void ScheduleDestroy(Object obj)
		{
			destroyQueue.Add(obj);
		}

		internal static void ProcessDestroys()
		{
			foreach (Object obj in destroyQueue.ToArray())
			{
				destroyQueue.Remove(obj);
				if (Object.Alive(obj))
				{
					DestroyObject(obj);
				}
			}
		}

		internal static void DestroyObject(Object obj)
		{
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy && !go.isAsset)
				{
					Deactivate(go);
				}
				List<GameObject> all = new List<GameObject>();
				CollectHierarchy(go, all);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components.ToArray())
					{
						EndComponent(c);
					}
				}
				if (go.tr.parentTr != null)
				{
					go.tr.parentTr.children.Remove(go.tr);
				}
				foreach (GameObject g in all)
				{
					g.DestroyNow();
				}
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
			}
			else if (obj is Component c)
			{
				if (c is Behaviour b && b.enabledCalled)
				{
					b.enabledCalled = false;
					Call(b, "OnDisable");
				}
				EndComponent(c);
				c.go.components.Remove(c);
				c.DestroyNow();
			}
			else
			{
				obj.DestroyNow();
			}
		}

		static void EndComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Coroutines.Stop(mb);
				if (mb.awoken && !mb.destroyed)
				{
					Call(mb, "OnDestroy");
				}
			}
			Physics2D.Forget(c);
		}

		static void CollectHierarchy(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform t in go.tr.children.ToArray())
			{
				CollectHierarchy(t.go, all);
			}
		}

		internal static void CallAll(string method)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.isActiveAndEnabled)
				{
					Call(mb, method);
				}
			}
		}

		// Takes destroyed objects out of the registries.
		internal static void Compact()
		{
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		internal static void MakeAsset(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			CollectHierarchy(go, all);
			foreach (GameObject g in all)
			{
				g.isAsset = true;
				g.underConstruction = false;
				objects.Remove(g);
				foreach (Component c in g.components)
				{
					components.Remove(c);
				}
			}
		}

		internal static void Clear()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.tr.parentTr == null)
				{
					DestroyObject(go);
				}
			}
			objects.Clear();
			components.Clear();
			destroyQueue.Clear();
			buildDepth = 0;
			needsCommit = false;
		}

		internal static string Where(Exception e)
		{
			StackFrame[] frames = new StackTrace(e).GetFrames();
			if (frames != null)
			{
				// the innermost frame outside the .NET libraries
				foreach (StackFrame f in frames)
				{
					MethodBase m = f.GetMethod();
					if (m != null && m.DeclaringType != null && (!m.DeclaringType.Assembly.GetName().Name.StartsWith("System") || f == frames[frames.Length - 1]))
					{
						Type t = m.DeclaringType;
						string name = m.Name;
						// iterator / lambda classes: name the script method they come from
						while (t.DeclaringType != null && t.Name.StartsWith("<"))
						{
							if (t.Name.IndexOf('>') > 1)
							{
								name = t.Name.Substring(1, t.Name.IndexOf('>') - 1);
							}
							t = t.DeclaringType;
						}
						return t.Name + "." + name;
					}
				}
			}
			return null;
		}
	}

	// Finds and sends messages (SendMessage, lifecycle) by name, as Unity does, on any access level.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo Find(Type type, string name, int paramCount)
		{
			(Type, string, int) key = (type, name, paramCount);
			if (cache.TryGetValue(key, out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name == name && m.GetParameters().Length == paramCount && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			cache[key] = found;
			return found;
		}

		// Calls the method on every MonoBehaviour of an active object; true if any had it.
		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy)
			{
				return false;
			}
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed)
				{
					continue;
				}
				MethodInfo m = Find(c.GetType(), name, 1);
				if (m != null && value != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
				{
					m = null;
				}
				if (m == null)
				{
					m = Find(c.GetType(), name, 0);
				}
				if (m == null)
				{
					m = Find(c.GetType(), name, 1);
				}
				if (m == null)
				{
					continue;
				}
				received = true;
				Engine.Invoke(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			return received;
		}
	}
}
