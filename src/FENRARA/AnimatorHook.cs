/*
 * Drives the humanoid's aim and IK each frame from the state held in StatesManager. Init builds an
 * aim pivot under the character with a right-hand target child and caches the shoulder and foot
 * bones, so it must run before the animator callbacks that use them. OnAnimatorMove moves the
 * pivot to the shoulder and turns it toward inp.aimPosition, so hand targets parented to it follow
 * the aim. OnAnimatorIK eases the look, hand and foot weights and applies them. EquipWeapon places
 * both hand targets from the weapon's IK offsets, and Tick plays a recoil that RecoilAnim starts
 * by moving the right-hand target along the weapon's curves.
 */
using UnityEngine;

namespace FENRARA
{
	public class AnimatorHook : MonoBehaviour
	{
		private Animator anim;

		private StatesManager states;

		private RunTimeWeapons curWeapon;

		private float m_h_weight;

		private float o_h_weight;

		private float l_weight;

		private float b_weight;

		private float f_weight;

		private Transform rh_target;

		public Transform lh_target;

		private Transform shoulder;

		private Transform aimPivot;

		private Transform l_foot;

		private Transform r_foot;

		public bool disable_o_hand;

		public bool disable_m_hand;

		private float recoilT;

		private Vector3 offsetPosition;

		private Vector3 offsetRotation;

		private Vector3 basePosition;

		private Vector3 baseRotation;

		private bool recoilInit;

		public void Init(StatesManager st)
		{
			this.states = st;
			this.anim = this.states.anim;
			// The pivot is parented to the character so it moves with it, and its world position
			// is reset to the shoulder on every OnAnimatorMove.
			this.aimPivot = new GameObject().transform;
			this.aimPivot.name = "Aim Pivot";
			this.aimPivot.transform.parent = this.states.transform;
			this.rh_target = new GameObject().transform;
			this.rh_target.name = "Right Hand Target";
			this.rh_target.transform.parent = this.aimPivot.transform;
			this.shoulder = this.anim.GetBoneTransform(HumanBodyBones.RightShoulder).transform;
			this.l_foot = this.anim.GetBoneTransform(HumanBodyBones.LeftFoot).transform;
			this.r_foot = this.anim.GetBoneTransform(HumanBodyBones.RightFoot).transform;
			// The starting aim point is one unit ahead of the character and 1.4 units up, so the
			// pivot has a valid look direction before any input sets one.
			this.states.inp.aimPosition = this.states.transform.position + this.states.transform.forward;
			this.states.inp.aimPosition.y = this.states.inp.aimPosition.y + 1.4f;
		}

		private void OnAnimatorMove()
		{
			this.HandleShoulder();
		}

		private void HandleShoulder()
		{
			this.HandleShoulderPosition();
			this.HandleShoulderRotation();
		}

		private void HandleShoulderPosition()
		{
			this.aimPivot.transform.position = this.shoulder.position;
		}

		private void HandleShoulderRotation()
		{
			Vector3 aimDirection = this.states.inp.aimPosition - this.aimPivot.position;
			Quaternion targetRotation = Quaternion.LookRotation(aimDirection);
			// The Slerp factor is delta*15, so at a delta of 0.02 the pivot covers 30% of the
			// remaining angle per call instead of snapping.
			this.aimPivot.transform.rotation = Quaternion.Slerp(this.aimPivot.rotation, targetRotation, this.states.delta * 15f);
		}

		/// <summary>
		/// The weapon's left-hand IK transform is reparented to the pivot, so both hand targets
		/// share the aim frame, and the positions and angles set here are local to the pivot.
		/// </summary>
		public void EquipWeapon(RunTimeWeapons rw)
		{
			Weapon weaponActual = rw.weaponActual;
			this.lh_target = rw.wHook.leftHandIk;
			this.lh_target.transform.parent = this.aimPivot;
			this.lh_target.localPosition = weaponActual.o_h_IK.pos;
			this.lh_target.localEulerAngles = weaponActual.o_h_IK.rot;
			this.rh_target.localPosition = weaponActual.m_h_IK.pos;
			this.rh_target.localEulerAngles = weaponActual.m_h_IK.rot;
			this.curWeapon = rw;
		}

		/// <summary>
		/// Picks a target weight for each channel, then eases the stored weight toward it. The
		/// hands reach full weight only while aiming, and each hand's disable flag forces it to
		/// zero. Body look weight is set directly, to 1 when aiming and 0.3 otherwise.
		/// </summary>
		private void HandleWeights()
		{
			float mainHandWeight = 0f;
			if (this.states.states.isAiming)
			{
				mainHandWeight = 1f;
				this.b_weight = 1f;
			}
			else
			{
				this.b_weight = 0.3f;
			}
			if (this.disable_m_hand)
			{
				mainHandWeight = 0f;
			}
			float otherHandWeight = 0f;
			if (this.states.states.isAiming)
			{
				otherHandWeight = 1f;
			}
			else
			{
				otherHandWeight = 0f;
			}
			if (this.disable_o_hand)
			{
				otherHandWeight = 0f;
			}
			float feetWeight = 1f;
			// Foot IK is dropped once the move amount passes 0.05, so the feet are planted only
			// when standing nearly still.
			if (this.states.inp.moveAmount > 0.05f)
			{
				feetWeight = 0f;
			}
			float lookWeight = 0f;
			Vector3 aimDirection = this.states.inp.aimPosition - this.aimPivot.transform.position;
			float aimAngle = Vector3.Angle(this.states.transform.forward, aimDirection);
			// Look weight is 1 within 80 degrees of the facing, and beyond 90 degrees the right
			// hand lets go, for example when aiming behind the character. Between 80 and 90 the
			// head stops looking but the hand keeps its weight.
			if (aimAngle < 80f)
			{
				lookWeight = 1f;
			}
			if (aimAngle > 90f)
			{
				mainHandWeight = 0f;
			}
			// Look eases at delta*3 and the other weights at delta*9, so the head blends about
			// three times slower than the hands and feet.
			this.l_weight = Mathf.Lerp(this.l_weight, lookWeight, this.states.delta * 3f);
			this.o_h_weight = Mathf.Lerp(this.o_h_weight, otherHandWeight, this.states.delta * 9f);
			this.m_h_weight = Mathf.Lerp(this.m_h_weight, mainHandWeight, this.states.delta * 9f);
			this.f_weight = Mathf.Lerp(this.f_weight, feetWeight, this.states.delta * 9f);
		}

		private void OnAnimatorIK()
		{
			this.HandleWeights();
			this.anim.SetLookAtWeight(this.l_weight, this.b_weight, 1f, 1f, 1f);
			this.anim.SetLookAtPosition(this.states.inp.aimPosition);
			// lh_target may be null until EquipWeapon sets it, and the left hand gets no IK then.
			if (this.lh_target != null)
			{
				this.UpdateIK(AvatarIKGoal.LeftHand, this.lh_target, this.o_h_weight);
			}
			this.UpdateIK(AvatarIKGoal.RightHand, this.rh_target, this.m_h_weight);
			this.HandleFootIK(this.l_foot, AvatarIKGoal.LeftFoot);
			this.HandleFootIK(this.r_foot, AvatarIKGoal.RightFoot);
		}

		/// <summary>
		/// Casts 0.6 units down from 0.4 above the foot bone, so it finds ground up to 0.2 below
		/// the foot, and sets the goal 0.1 above the hit. With no hit, the goal keeps whatever
		/// weight was last set.
		/// </summary>
		private void HandleFootIK(Transform foot, AvatarIKGoal g)
		{
			Vector3 position = foot.transform.position;
			position.y += 0.4f;
			Vector3 direction = -Vector3.up;
			float maxDistance = 0.6f;
			Ray ray = new Ray(position, direction);
			RaycastHit raycastHit;
			if (Physics.Raycast(ray, out raycastHit, maxDistance, this.states.ignoreGroundCheckLayers))
			{
				this.anim.SetIKPositionWeight(g, this.f_weight);
				Vector3 point = raycastHit.point;
				point.y += 0.1f;
				this.anim.SetIKPosition(g, point);
			}
		}

		private void UpdateIK(AvatarIKGoal g, Transform t, float w)
		{
			this.anim.SetIKPositionWeight(g, w);
			this.anim.SetIKRotationWeight(g, w);
			this.anim.SetIKPosition(g, t.position);
			this.anim.SetIKRotation(g, t.rotation);
		}

		/// <summary>
		/// Called from the input handler's Update after the state tick.
		/// </summary>
		public void Tick()
		{
			this.RecoilActual();
		}

		/// <summary>
		/// Captures the weapon's base right-hand pose and restarts the timer. A call while a recoil
		/// is still running is ignored.
		/// </summary>
		public void RecoilAnim()
		{
			if (!this.recoilInit)
			{
				this.basePosition = this.curWeapon.weaponActual.m_h_IK.pos;
				this.baseRotation = this.curWeapon.weaponActual.m_h_IK.rot;
				this.recoilInit = true;
				this.recoilT = 0f;
				this.offsetPosition = Vector3.zero;
			}
		}

		/// <summary>
		/// Advances the timer at five times delta, clamps it to the weapon's recoilSpeed and ends
		/// the recoil there; recoilSpeed 1 at a delta of 0.02 takes about ten frames. The curves
		/// give a forward offset and a pitch scaled by 90 degrees, both added to the base pose.
		/// </summary>
		private void RecoilActual()
		{
			if (this.recoilInit)
			{
				float recoilEnd = this.curWeapon.weaponActual.recoilSpeed;
				this.recoilT += this.states.delta * 5f;
				if (this.recoilT > recoilEnd)
				{
					this.recoilT = recoilEnd;
					this.recoilInit = false;
				}
				this.offsetPosition = Vector3.forward * this.curWeapon.weaponActual.recoilZ.Evaluate(this.recoilT);
				this.offsetRotation = Vector3.right * 90f * this.curWeapon.weaponActual.recoilY.Evaluate(this.recoilT);
				this.rh_target.transform.localPosition = this.basePosition + this.offsetPosition;
				this.rh_target.transform.localEulerAngles = this.baseRotation + this.offsetRotation;
			}
		}
	}
}
