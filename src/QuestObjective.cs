/*
 * Base quest objective that exposes its serialized name, descriptions and completion flags
 * read-only. Subclasses set isComplete in their own CheckProgress and then call this base version,
 * which hides the objective five seconds after it sees completion. The parent Quest is looked up
 * on start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class QuestObjective : MonoBehaviour, QuestSystem.IQuestObjective
{
	[SerializeField]
	protected string name;

	[SerializeField]
	protected string description;

	[SerializeField]
	protected string descriptionEnd;

	[SerializeField]
	protected bool isComplete;

	[SerializeField]
	protected bool isBonus;

	private QuestSystem.Quest quest;

	public string Name
	{
		get
		{
			return this.name;
		}
	}

	public string Description
	{
		get
		{
			return this.description;
		}
	}

	public string DescriptionEnd
	{
		get
		{
			return this.descriptionEnd;
		}
	}

	public bool IsComplete
	{
		get
		{
			return this.isComplete;
		}
	}

	public bool IsBonus
	{
		get
		{
			return this.isBonus;
		}
	}

	private void Start()
	{
		this.quest = GetComponentInParent<QuestSystem.Quest>();
	}

	public virtual void UpdateProgress()
	{
	}

	public virtual void CheckProgress()
	{
		// Each call while complete starts another delay. The first to finish hides the object, and
		// deactivating it stops the other pending delays.
		if (this.isComplete)
		{
			StartCoroutine(this.ActiveFalse());
		}
	}

	private IEnumerator ActiveFalse()
	{
		yield return new WaitForSeconds(5f);
		gameObject.SetActive(false);
	}
}
