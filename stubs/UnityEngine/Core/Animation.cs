// Stand-in for Unity's Animator, StateMachineBehaviour and AnimatorStateInfo (engine not available here): parameters kept; state exit raised on request.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
	}

	public class ScriptableObject : Object
	{
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	// Nothing animates: parameters are kept, and the host (or code) ends the current state with
	// ExitState(), which calls OnStateExit on the attached StateMachineBehaviours.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

		public void SetBool(string name, bool value) { parameters[name] = value; }

		// Stand-in only: attaches a state machine behaviour (as the animator controller asset would).
		public T AddBehaviour<T>() where T : StateMachineBehaviour
		{
			T b = (T)System.Activator.CreateInstance(typeof(T), true);
			behaviours.Add(b);
			return b;
		}

		// Stand-in only: leaves the current state, calling OnStateExit on the behaviours.
		public void ExitState()
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			foreach (StateMachineBehaviour b in behaviours.ToArray())
			{
				try
				{
					b.OnStateExit(this, info, 0);
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
