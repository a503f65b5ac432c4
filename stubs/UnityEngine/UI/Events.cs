// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T>): runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Listeners added at run time (AddListener); Instantiate does not copy them, as in Unity.</summary>
	[Serializable]
	public abstract class UnityEventBase : IEngineCloneable
	{
		[NonSerialized] List<Delegate> m_Runtime = new List<Delegate>();

		List<Delegate> Calls { get { return m_Runtime ??= new List<Delegate>(); } }

		protected void Add(Delegate call)
		{
			if (call != null)
				Calls.Add(call);
		}

		/// <summary>Snapshot of the listeners to call.</summary>
		protected List<Delegate> PrepareInvoke()
		{
			return new List<Delegate>(Calls);
		}

		public void RemoveAllListeners()
		{
			Calls.Clear();
		}

		/// <summary>Stand-in hook for Object.Instantiate: a copy of this event without the listeners.</summary>
		object IEngineCloneable.InstantiateCopy()
		{
			UnityEventBase copy = (UnityEventBase)MemberwiseClone();
			copy.m_Runtime = new List<Delegate>();
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }

		public void Invoke()
		{
			foreach (Delegate d in PrepareInvoke())
				((UnityAction)d)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in PrepareInvoke())
				((UnityAction<T0>)d)(arg0);
		}
	}
}
