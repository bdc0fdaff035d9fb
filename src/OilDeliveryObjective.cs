/*
 * Objective that fills a pump slider while the player stays in its trigger with the trailer
 * attached. It completes once the time collected reaches collectionAmount, and then removes its
 * minimap item.
 */
using UnityEngine;

public class OilDeliveryObjective : QuestObjective
{
	private float currentAmount;

	public float collectionAmount;

	private bool atPoint;

	public override void UpdateProgress()
	{
	}

	public override void CheckProgress()
	{
		if (this.atPoint)
		{
			// Progress counts seconds spent at the point when CheckProgress runs once per frame;
			// for example, a collectionAmount of 10 needs ten seconds.
			this.currentAmount += Time.deltaTime;
		}
		LevelManager.Instance.Game_Elements.pumpSlider.value = this.currentAmount;
		LevelManager.Instance.Game_Elements.pumpSlider.gameObject.SetActive(this.atPoint);
		if (this.currentAmount >= this.collectionAmount)
		{
			this.isComplete = true;
			GetComponent<bl_MiniMapItem>().DestroyItem(true);
		}
		else
		{
			this.isComplete = false;
		}
		base.CheckProgress();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag(Statics.player))
		{
			Hook hook = other.GetComponentInParent<Hook>();
			if (hook == null)
			{
				return;
			}
			if (hook.attatched)
			{
				this.atPoint = true;
			}
			else
			{
				// Entering without the trailer attached only shows a notice and does not start
				// collection.
				LevelManager.Instance.ShowInstruction("You Left The Trailer Behind");
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.CompareTag(Statics.player))
		{
			this.atPoint = false;
		}
	}
}
