// Stand-in for Unity's coroutine scheduler and yield instructions (engine not available here), plus Invoke timers.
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
		internal string methodName;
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

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }

		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool finished;

		public bool isDone { get { return finished; } }
		public float progress { get { return finished ? 1f : 0f; } }
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		sealed class Timer
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float repeat;
		}

		static readonly List<Timer> timers = new List<Timer>();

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

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.owner == (object)owner && which(c))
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
			if (y is AsyncOperation op)
			{
				return op.isDone;
			}
			return true;
		}

		// After Update: coroutines waiting on null, seconds, custom instructions (WWW) resume; then Invoke timers.
		internal static void ResumePhase()
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (!c.done && Ready(c))
				{
					Step(c);
				}
			}
			foreach (Timer t in timers.ToArray())
			{
				if (!timers.Contains(t) || Time.timeD + 1e-6 < t.due)
				{
					continue;
				}
				if (!Object.Alive(t.owner))
				{
					timers.Remove(t);
					continue;
				}
				if (t.repeat > 0f)
				{
					t.due += t.repeat;
				}
				else
				{
					timers.Remove(t);
				}
				if (t.owner.gameObject.activeInHierarchy)
				{
					Engine.Call(t.owner, t.method);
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

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			timers.Add(new Timer { owner = owner, method = method, due = Time.timeD + Math.Max(0f, time), repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			timers.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));
		}

		internal static int Count { get { return running.Count; } }

		internal static void Clear()
		{
			foreach (Coroutine c in running)
			{
				c.done = true;
			}
			running.Clear();
			timers.Clear();
		}
	}
}
