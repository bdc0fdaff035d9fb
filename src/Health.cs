/*
 * Tracks hit points, starting at startingHealth when Start runs. TakeDamage subtracts the amount;
 * the first time health reaches zero or below, it marks the object dead and calls Die on an
 * IKillable on this object or its children. Later hits are ignored.
 */
using System;
using UnityEngine;

[Serializable]
public class Health : MonoBehaviour, IDamageable
{
	private float currentHealth;

	[HideInInspector]
	public bool isDead;

	[SerializeField]
	private float startingHealth = 100f;

	public float StartingHealth
	{
		get
		{
			return this.startingHealth;
		}
		set
		{
			this.startingHealth = value;
		}
	}

	public float CurrentHealth
	{
		get
		{
			return this.currentHealth;
		}
		set
		{
			this.currentHealth = value;
		}
	}

	private void Start()
	{
		this.currentHealth = this.startingHealth;
	}

	public void TakeDamage(float damageAmount)
	{
		if (this.isDead)
		{
			return;
		}
		this.currentHealth -= damageAmount;
		if (this.currentHealth <= 0f && !this.isDead)
		{
			this.Die();
		}
	}

	private void Die()
	{
		this.isDead = true;
		IKillable killable = GetComponentInChildren<IKillable>();
		killable.Die();
	}
}
