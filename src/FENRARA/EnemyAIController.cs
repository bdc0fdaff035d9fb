/*
 * Drives one enemy through a NavMeshAgent and a StatesManager: each frame it retargets the
 * player's current controller and, inside attackRange, steers toward it, turns the agent's desired
 * velocity into local move input, and aims and fires once close enough. Update feeds Tick and
 * FixedUpdate feeds FixedTick, and both stop once the dead flag is set. Die sets that flag,
 * switches to ragdoll, raises the static OnEnemyDeath event, plays the death effect and throws the
 * current weapon loose as a physics object. Flying enemies start in the flying state, raised on
 * the agent, while ground enemies look up their death particle after a short delay.
 */
using UnityEngine; 
using UnityEngine.UI;
using UnityEngine.AI;
using System.Collections;

namespace FENRARA 
{
	[RequireComponent (typeof (NavMeshAgent))]
	public class EnemyAIController : MonoBehaviour, IKillable {
		public delegate void EnemyDeath();
		/// <summary>
		/// Static, so subscribers hear the death of every enemy; Die checks for null, so having no
		/// subscribers is fine.
		/// </summary>
		public static event EnemyDeath OnEnemyDeath;
		public bool canFly;


		public  Slider enemyHealthSlider;
		public ParticleSystem deathEffectt;
		public  AudioClip deathSound;
		public GameObject effect;

		public float stoppingDistance;
		public float value;
		public float value1;
		public StatesManager states;

		/// <summary>
		/// Each Start overwrites this, so with several enemies Instance returns whichever one
		/// started last.
		/// </summary>
		static EnemyAIController _instance;

		[HideInInspector]
		public NavMeshAgent nav;
		float delta;

		public Transform target;
		public float attackRange;
		float distance;

		Transform shoulder;

		void Start()
		{
			_instance = this;
			// Init runs before animHook and anim are read below.
			states.Init();
			nav = GetComponent<NavMeshAgent>();
			nav.stoppingDistance = stoppingDistance;
			nav.speed = 1;
			states.animHook.disable_m_hand = true;
			states.animHook.disable_o_hand = true;
			shoulder = states.anim.GetBoneTransform(HumanBodyBones.RightShoulder).transform;
			if(canFly){
				states.curState = CharStates.flying;
				states.states.isFlying = true;
				// Lifts the agent 4.5 units above the navmesh surface so a flying enemy hovers.
				nav.baseOffset = 4.5f;
			
			}

			if (!canFly) {
				StartCoroutine (GetParticle ());
			}
				
			if (deathEffectt != null) {
				deathEffectt.Stop ();
			}
		}

		/// <summary>
		/// Waits half a second, then takes the first child of the enemy's first child as the effect
		/// object; until then deathEffectt keeps its inspector value, and Die uses that value if it
		/// runs first.
		/// </summary>
		IEnumerator GetParticle(){
			yield return new WaitForSeconds (0.5f);
			effect = transform.GetChild (0).gameObject.transform.GetChild(0).gameObject;
			deathEffectt = effect.GetComponent<ParticleSystem>();
		}
		public static EnemyAIController Instance
		{
			get { 
				return _instance; 
			}
		}

		void Update()
		{
			// The target is refreshed even after death, before the dead check.
			target = Character.Instance.currentController.transform;
			if (states.states.isDead) {
				return;
			}
			distance = Vector3.Distance (target.position, transform.position);
		
			delta = Time.deltaTime;
			states.Tick (delta);

			// Outside attackRange the move input is cleared and the enemy stops aiming and firing.
			if (target && distance <= attackRange) {
				nav.SetDestination (target.position);
				Vector3 dir = nav.desiredVelocity.normalized;

				states.inp.moveDirection = dir;


				ConvertInput ();

				Vector3 toTarget = (target.position - transform.position);
				// Aims only when the straight-line distance is within stoppingDistance plus one,
				// so with stoppingDistance 5 it aims inside 6 units; shooting mirrors aiming.
				states.states.isAiming = toTarget.magnitude <= nav.stoppingDistance + 1;
				states.states.isShooting = states.states.isAiming;

				if (states.states.isAiming) {
					states.inp.rotateDirection = toTarget;
					// The aim point is raised by value and shifted along world right by value1.
					states.inp.aimPosition = target.position + Vector3.up * value+Vector3.right*value1;
				}
			} else {
				states.inp.moveAmount = 0;
				states.states.isAiming = states.states.isShooting = false;
			}
		}

		void ConvertInput()
		{
			// Puts the desired velocity in the enemy's local space; moveAmount is |x| + |z|
			// clamped to one, so a local (0.6, 0, 0.8) gives 1.4, clamped to 1.
			Vector3 localDir = transform.InverseTransformDirection (nav.desiredVelocity.normalized);
			states.inp.horizontal = localDir.x;
			states.inp.vertical =  localDir.z;
			states.inp.moveAmount = Mathf.Clamp01 (Mathf.Abs (localDir.x) + Mathf.Abs (localDir.z));
		}

		void FixedUpdate()
		{
			if (states.states.isDead) {
				return;
			}
			delta = Time.fixedDeltaTime;
			states.FixedTick (delta);
		}

		public void Die()
		{
			// The dead flag goes first so Update and FixedUpdate stop ticking from the next frame.
			states.states.isDead = true;
			states.anim.enabled = false;
			nav.enabled = false;
			states.EnableRagdoll ();
			GetComponent<bl_MiniMapItem> ().DestroyItem (false);
			if (OnEnemyDeath != null) {
				OnEnemyDeath ();
			}
			// A playing effect on a ground enemy is stopped so that the Play below starts it from
			// the beginning.
			if (!canFly && deathEffectt != null && deathEffectt.isPlaying) {
				deathEffectt.Stop ();
			}

			if (deathEffectt != null) deathEffectt.Play ();

			// The weapon is unparented, given a Rigidbody that spins about its right axis at 20
			// and rises at one unit per second, has its laser turned off, and gets a BoxCollider
			// on its first mesh.
			Transform weapon = states.weaponManager.curWeapon.wHook.transform;
			if (weapon != null) {
				weapon.parent = null;
				Rigidbody weaponBody = weapon.gameObject.AddComponent<Rigidbody> ();
				weaponBody.angularVelocity = weapon.transform.right * 20;
				weaponBody.velocity = Vector3.up;
				weapon.gameObject.GetComponent<WeaponHook> ().laserPoint.gameObject.SetActive (false);
				weapon.GetComponentInChildren<MeshRenderer> ().gameObject.AddComponent<BoxCollider> ();
			}

		}
	}
}
