/*
 * Destroys the animated object once the entered state's length in seconds has passed.
 */
using UnityEngine;

public class SelfDestruct : StateMachineBehaviour {

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		Destroy(animator.gameObject,stateInfo.length);
	}

}
