/*
 * After one second, and every second from then on, picks a random point within radius on the
 * horizontal plane around this object. It draws that point, the mesh and a connecting line as
 * editor gizmos.
 */
using UnityEngine;

public class RandomPosition : MonoBehaviour
{
	public float radius;

	private Vector3 pos;

	public Mesh meshDraw;

	private void Start()
	{
		InvokeRepeating("ApplyRandomPosition", 1f, 1f);
	}

	private void ApplyRandomPosition()
	{
		// The unit-circle sample's x maps to world x and its y to world z, keeping the point level
		// with the object.
		Vector2 circle = Random.insideUnitCircle * this.radius;
		Vector3 offset = new Vector3(circle.x, 0f, circle.y);
		this.pos = offset + transform.position;
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(this.pos, 1f);
		Gizmos.DrawWireMesh(this.meshDraw, transform.position, Quaternion.identity, Vector3.one * 10f);
		Gizmos.DrawLine(transform.position, this.pos);
	}
}
