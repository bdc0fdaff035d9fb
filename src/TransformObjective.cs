/// <summary>
/// Objective that completes on any Character.OnTransformed event received while it is enabled,
/// whatever the ID. CheckProgress shows its description and then defers to the base class.
/// </summary>
public class TransformObjective : QuestObjective
{
	private void OnEnable()
	{
		Character.OnTransformed += this.OnTransformed;
	}

	private void OnDisable()
	{
		Character.OnTransformed -= this.OnTransformed;
	}

	private void OnTransformed(string id)
	{
		this.isComplete = true;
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
