/*
 * Asset of camera offsets, smoothing and speed values and pitch limits, created from the
 * Controller/CameraValues menu. By default the camera sits 3 units back and 3 to the side.
 */
using UnityEngine;

namespace FENRARA
{
	[CreateAssetMenu(menuName = "Controller/CameraValues")]
	public class CameraValues : ScriptableObject
	{
		public float aimX;

		public float normalY;

		public float crouchY;

		public float turnSmooth = 0.1f;

		public float moveSpeed = 9f;

		public float aimSpeed = 25f;

		public float x_Speed = 8f;

		public float y_Speed = 8f;

		/// <summary>
		/// The default pitch range is 35 degrees either way.
		/// </summary>
		public float minAngle = -35f;

		public float maxAngle = 35f;

		public float normalZ = -3f;

		public float normalX = 3f;

		public float aimZ = -0.5f;

		public float adapSpeed = 9f;
	}
}
