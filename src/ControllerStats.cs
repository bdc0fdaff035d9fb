/*
 * Asset holding walk, run, aim, crouch and rotation speeds, created from the Controller/Stats
 * menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Controller/Stats")]
public class ControllerStats : ScriptableObject
{
	public float moveSpeed;

	public float runSpeed;

	public float aimSpeed;

	public float crouchSpeed;

	public float rotateSpeed;
}
