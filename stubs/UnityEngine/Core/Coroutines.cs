// Stand-in for Unity's coroutine scheduler and yield instructions (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object waitFor;
		internal int yieldFrame;
		internal double resumeAt;
		internal bool done;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() { return keepWaiting; }

		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }

		public override bool keepWaiting { get { return !predicate(); } }
	}

	/// <summary>
	/// This AsyncOperation has no members, and a coroutine that yields one resumes on the next
	/// frame as it would with null; Unity's waits until the operation is done and offers isDone and
	/// progress.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		// Runs the routine up to its first yield, then schedules it.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine, owner = owner };
			running.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (c.done)
			{
				return;
			}
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (c.done)
			{
				return;
			}
			if (!more)
			{
				Finish(c);
				return;
			}
			object y = c.routine.Current;
			c.yieldFrame = Time.frameCount;
			c.waitFor = y;
			if (y is IEnumerator nested && !(y is CustomYieldInstruction))
			{
				if (!Object.Alive(c.owner) || !c.owner.gameObject.activeInHierarchy)
				{
					return;
				}
				y = c.waitFor = Start(c.owner, nested);
			}
			if (y is Coroutine inner)
			{
				if (inner.done)
				{
					c.waitFor = null;
				}
				else
				{
					inner.waiters.Add(c);
				}
			}
			else if (y is WaitForSeconds w)
			{
				c.resumeAt = Time.timeD + w.seconds;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			running.Remove(c);
			foreach (Coroutine w in c.waiters.ToArray())
			{
				if (!w.done && w.waitFor == c)
				{
					w.waitFor = null;
					Step(w);
				}
			}
			c.waiters.Clear();
		}

		internal static void Stop(MonoBehaviour owner)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.owner == (object)owner)
				{
					c.done = true;
					running.Remove(c);
				}
			}
		}

		static bool Ready(Coroutine c)
		{
			object y = c.waitFor;
			if (y is Coroutine || y is WaitForEndOfFrame)
			{
				return false;
			}
			if (c.yieldFrame >= Time.frameCount)
			{
				return false;
			}
			if (y is WaitForSeconds)
			{
				return Time.timeD + 1e-6 >= c.resumeAt;
			}
			if (y is CustomYieldInstruction cy)
			{
				try
				{
					return !cy.keepWaiting;
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					return true;
				}
			}
			return true;
		}

		// After Update: coroutines waiting on null, seconds, custom instructions (WWW) resume.
		internal static void ResumePhase()
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (!c.done && Ready(c))
				{
					Step(c);
				}
			}
		}

		internal static void EndOfFramePhase()
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (!c.done && c.waitFor is WaitForEndOfFrame)
				{
					Step(c);
				}
			}
		}

		internal static void Clear()
		{
			foreach (Coroutine c in running)
			{
				c.done = true;
			}
			running.Clear();
		}
	}
}
