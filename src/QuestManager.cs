/*
 * On start, activates quest[CurrentLevel - 1], so level 1 shows quest[0].
 */
using UnityEngine;

public class QuestManager : MonoBehaviour
{
	public QuestSystem.Quest[] quest;

	private void Start()
	{
		this.quest[GameManager.Instance.CurrentLevel - 1].gameObject.SetActive(true);
	}
}
