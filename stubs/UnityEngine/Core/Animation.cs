// Stand-in for Unity's Animator, StateMachineBehaviour and AnimatorStateInfo (engine not available here): parameters kept; state exit raised on request.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int hash;
		internal string stateName;
		internal float time;

		public int shortNameHash { get { return hash; } }
		public int fullPathHash { get { return hash; } }
		public float normalizedTime { get { return time; } }
		public float length { get { return 1f; } }
		public bool loop { get { return false; } }
		public bool IsName(string name) { return name == stateName; }
		public bool IsTag(string tag) { return false; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)System.Activator.CreateInstance(typeof(T), true);
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	// Nothing animates: parameters are kept, and the host (or code) ends the current state with
	// ExitState(), which calls OnStateExit on the attached StateMachineBehaviours.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public string currentState { get; set; } = "Default";
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void Play(string stateName) { currentState = stateName; }
		public void Play(string stateName, int layer) { currentState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { hash = StringToHash(currentState), stateName = currentState, time = 1f };
		}

		public static int StringToHash(string name)
		{
			return name == null ? 0 : name.GetHashCode();
		}

		// Stand-in only: attaches a state machine behaviour (as the animator controller asset would).
		public T AddBehaviour<T>() where T : StateMachineBehaviour
		{
			T b = ScriptableObject.CreateInstance<T>();
			behaviours.Add(b);
			return b;
		}

		// Stand-in only: leaves the current state, calling OnStateExit on the behaviours.
		public void ExitState()
		{
			AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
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

	public class RuntimeAnimatorController : Object
	{
	}
}
