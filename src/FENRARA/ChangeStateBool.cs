using UnityEngine;

namespace FENRARA
{
	public class ChangeStateBool : StateMachineBehaviour
	{
		public string stateName;

		public bool state;

		public bool resetOnExit;

		/// <summary>
		/// Sets the animator bool on entry. With resetOnExit, the stored value flips before the
		/// next entry.
		/// </summary>
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			animator.SetBool(this.stateName, this.state);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (this.resetOnExit)
			{
				this.state = !this.state;
			}
		}
	}
}
