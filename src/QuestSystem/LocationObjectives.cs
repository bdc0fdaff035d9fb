/*
 * Objective that is complete while the player's current controller is within 5 units of
 * targetLocation. It is rechecked on each CheckProgress, which also writes the distance to the
 * progress text. The Character is found in Awake.
 */
using UnityEngine;

namespace QuestSystem
{
	public class LocationObjectives : QuestObjective
	{
		[SerializeField]
		private Transform targetLocation;

		private Character player;

		private void Awake()
		{
			this.player = FindObjectOfType<Character>();
		}

		public override void UpdateProgress()
		{
		}

		public override void CheckProgress()
		{
			if (this.Compare(this.targetLocation.position, this.player.currentController.transform.position))
			{
				this.isComplete = true;
			}
			else
			{
				this.isComplete = false;
			}
			base.CheckProgress();
		}

		public bool Compare(Vector3 loc, Vector3 playerPos)
		{
			float distance = Vector3.Distance(loc, playerPos);
			LevelManager.Instance.Game_Elements.PragressText.text = "Get to Location\n  Distance \n" + distance + " M";
			// The check is inclusive, so exactly 5 units counts as arrived.
			return distance <= 5f;
		}

		public override string ToString()
		{
			return string.Empty;
		}
	}
}
