/*
 * Objective holding an item ID and an amount. Its progress and enable hooks are empty, so its own
 * code never marks it complete.
 */
using UnityEngine;

public class InventoryObjective : QuestObjective, QuestSystem.IQuestObjective
{
	public int itemID;

	public int amount;

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	public override void UpdateProgress()
	{
	}

	public override void CheckProgress()
	{
	}
}
