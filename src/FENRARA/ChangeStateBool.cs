using UnityEngine;

namespace FENRARA
{
	public class ChangeStateBool : StateMachineBehaviour
	{
		public string stateName;

		public bool state;

		public bool resetOnExit;

		/// <summary>
		/// Sets the animator bool on entry. With resetOnExit, it is set back to the opposite value
		/// on exit.
		/// </summary>
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			animator.SetBool(this.stateName, this.state);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (this.resetOnExit)
			{
				animator.SetBool(this.stateName, !this.state);
			}
		}
	}
}
