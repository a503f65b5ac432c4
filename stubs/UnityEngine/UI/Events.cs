// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T...>): persistent (scene-wired) and runtime listeners, invoked persistent first.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	/// <summary>
	/// Persistent listeners stand for what the scene/prefab file wires in the inspector: they survive
	/// RemoveAllListeners and are copied (rebound) by Instantiate. Runtime listeners (AddListener) are
	/// neither, as in Unity.
	/// </summary>
	[Serializable]
	public abstract class UnityEventBase : IEngineCloneable
	{
		List<Delegate> m_Persistent = new List<Delegate>();
		[NonSerialized] List<Delegate> m_Runtime = new List<Delegate>();

		protected void Add(Delegate call, bool persistent)
		{
			if (call == null)
				return;
			Calls(persistent).Add(call);
		}

		protected void Remove(Delegate call)
		{
			Calls(false).Remove(call);
		}

		List<Delegate> Calls(bool persistent)
		{
			if (persistent)
				return m_Persistent ??= new List<Delegate>();
			return m_Runtime ??= new List<Delegate>();
		}

		/// <summary>Snapshot of the listeners to call: persistent first, then runtime ones.</summary>
		protected List<Delegate> PrepareInvoke()
		{
			List<Delegate> calls = new List<Delegate>(Calls(true));
			calls.AddRange(Calls(false));
			return calls;
		}

		public void RemoveAllListeners()
		{
			Calls(false).Clear();
		}

		/// <summary>
		/// Stand-in hook for Object.Instantiate: a copy of this event holding the persistent listeners,
		/// each rebound to remap(target) (the copied object when the target lies in the copied
		/// hierarchy). Runtime listeners are not copied, as in Unity.
		/// </summary>
		object IEngineCloneable.CloneFor(Func<object, object> remap)
		{
			return CloneRemapped(remap);
		}

		internal UnityEventBase CloneRemapped(Func<object, object> remap)
		{
			UnityEventBase copy = (UnityEventBase)MemberwiseClone();
			copy.m_Runtime = new List<Delegate>();
			copy.m_Persistent = new List<Delegate>();
			foreach (Delegate d in Calls(true))
			{
				object target = d.Target;
				object mapped = target == null ? null : remap(target);
				if (mapped != null && !ReferenceEquals(mapped, target))
					copy.m_Persistent.Add(Delegate.CreateDelegate(d.GetType(), mapped, d.Method));
				else
					copy.m_Persistent.Add(d);
			}
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call, false); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		/// <summary>Stand-in only: wires a listener as the scene/prefab file would.</summary>
		public void AddPersistentListener(UnityAction call) { Add(call, true); }

		public void Invoke()
		{
			foreach (Delegate d in PrepareInvoke())
				((UnityAction)d)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call, false); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void AddPersistentListener(UnityAction<T0> call) { Add(call, true); }
		/// <summary>Stand-in only: a scene-wired call that ignores the argument (a "static" parameter in the inspector).</summary>
		public void AddPersistentListener(UnityAction call) { Add(call, true); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in PrepareInvoke())
			{
				if (d is UnityAction call)
					call();
				else
					((UnityAction<T0>)d)(arg0);
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { Add(call, false); }
		public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
		public void AddPersistentListener(UnityAction<T0, T1> call) { Add(call, true); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate d in PrepareInvoke())
				((UnityAction<T0, T1>)d)(arg0, arg1);
		}
	}
}
