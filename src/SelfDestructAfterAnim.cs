/*
 * Destroys the animated object as soon as the state it is attached to exits.
 */
using UnityEngine;

public class SelfDestructAfterAnim : StateMachineBehaviour {

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		Destroy(animator.gameObject);
	}
}
