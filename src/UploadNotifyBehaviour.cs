/*
 * Destroys the animator's GameObject as soon as the attached animator state is exited.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UploadNotifyBehaviour : StateMachineBehaviour
{
	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		UnityEngine.Object.Destroy (animator.gameObject);
	}
}
