/*
 * Quest objective that is complete whenever the last Hook attach event reported the state set in
 * toState, and incomplete after any other report. CheckProgress shows its description and lets the
 * base class schedule deactivation.
 */
using UnityEngine;

public class AttatchTruckObjective : QuestObjective
{
	public bool toState;

	private void OnEnable()
	{
		Hook.OnAttatchTrigger += this.OnAttatchTrigger;
	}

	private void OnDisable()
	{
		Hook.OnAttatchTrigger -= this.OnAttatchTrigger;
	}

	private void OnAttatchTrigger(bool state)
	{
		if (state == this.toState)
		{
			this.isComplete = true;
		}
		else
		{
			this.isComplete = false;
		}
	}

	public override void UpdateProgress()
	{
	}

	public override void CheckProgress()
	{
		LevelManager.Instance.Game_Elements.objectivesText.text = this.Description;
		base.CheckProgress();
	}
}
