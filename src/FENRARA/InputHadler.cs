/*
 * Reads player input, writes it into a StatesManager, then ticks that manager and its animator
 * hook. Update runs each frame: it toggles aim, crouch and fly on presses, reads fire and run as
 * held buttons, and aims along a camera ray before Tick. FixedUpdate reads the movement axes and
 * builds a camera-relative move direction before FixedTick. Die, reached through IKillable, drops
 * the current weapon as a physics object, plays the death animation and reports a loss.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace FENRARA
{
	public class InputHadler : MonoBehaviour, IKillable
	{
		public CameraManager camHolder;

		public StatesManager states;

		private float horizontal;

		private float vertical;

		private bool runInput;

		private bool aimInput;

		private bool crouchInput;

		private bool flyInput;

		private bool fireInput;

		private bool switchWeaponInput;

		private bool isInit;

		private float delta;

		private static InputHadler _instance;

		/// <summary>
		/// Found by a scene search on first access and cached. It stays null if no instance exists.
		/// </summary>
		public static InputHadler Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<InputHadler>();
				}
				return _instance;
			}
		}

		private void Start()
		{
			this.InitGame();
		}

		/// <summary>
		/// Both loops return early until this runs. The states object is initialised and then
		/// deactivated, so it stays inactive until other code enables it.
		/// </summary>
		private void InitGame()
		{
			this.isInit = true;
			this.states.Init();
			this.states.gameObject.SetActive(false);
		}

		private void Update()
		{
			if (!this.isInit)
			{
				return;
			}
			// Update and FixedUpdate share this delta field, and each sets it before use.
			this.delta = Time.deltaTime;
			this.GetInput_Update();
			this.HandleAimAnimation();
			this.UpdateStates_Update();
			this.states.Tick(this.delta);
			this.states.animHook.Tick();
		}

		private void FixedUpdate()
		{
			if (!this.isInit)
			{
				return;
			}
			this.delta = Time.fixedDeltaTime;
			this.GetInput_Fixed();
			this.UpdateStates_Fixed();
			this.states.FixedTick(this.delta);
		}

		private void GetInput_Update()
		{
			if (CrossPlatformInputManager.GetButtonDown("Fire2"))
			{
				// Aim, crouch and fly flip on each press, so one press turns them on and the next
				// turns them off. Crouch uses the Jump button.
				this.aimInput = !this.aimInput;
			}
			this.fireInput = CrossPlatformInputManager.GetButton("Fire1");
			if (CrossPlatformInputManager.GetButtonDown("Jump"))
			{
				this.crouchInput = !this.crouchInput;
			}
			if (CrossPlatformInputManager.GetButtonDown("Fly"))
			{
				this.flyInput = !this.flyInput;
			}
			this.runInput = CrossPlatformInputManager.GetButton("Fire3");
		}

		private void UpdateStates_Update()
		{
			this.states.states.isAiming = this.aimInput;
			// Shooting counts only while aiming and firing together.
			this.states.states.isShooting = (this.aimInput && this.fireInput);
			this.states.states.isCrouching = this.crouchInput;
			this.states.states.isFlying = this.flyInput;
			this.states.states.isRunning = this.runInput;
			// curState follows the fly flag every frame: flying when it is set, normal otherwise.
			if (this.states.states.isFlying)
			{
				this.states.curState = CharStates.flying;
			}
			if (!this.states.states.isFlying)
			{
				this.states.curState = CharStates.normal;
			}
		}

		private void HandleAimAnimation()
		{
			// The default aim point is 30 units along the camera ray, and a hit within 100 units
			// replaces it.
			Ray ray = new Ray(this.camHolder.cameraTrans.position, this.camHolder.cameraTrans.forward);
			this.states.inp.aimPosition = ray.GetPoint(30f);
			RaycastHit raycastHit;
			if (Physics.Raycast(ray, out raycastHit, 100f, this.states.ignoreLayers))
			{
				this.states.inp.aimPosition = raycastHit.point;
			}
		}

		public void Die()
		{
			this.states.states.isDead = true;
			this.states.animHook.disable_m_hand = true;
			this.states.animHook.disable_o_hand = true;
			// The current weapon is unparented and given a Rigidbody, plus a BoxCollider on its
			// mesh child, so it falls away from the body.
			this.states.weaponManager.curWeapon.wHook.transform.parent = null;
			this.states.weaponManager.curWeapon.wHook.transform.gameObject.AddComponent<Rigidbody>();
			this.states.weaponManager.curWeapon.wHook.transform.GetComponentInChildren<MeshRenderer>().gameObject.AddComponent<BoxCollider>();
			// Layer 1 is set to zero weight, then the Death state is crossfaded in with no
			// transition time.
			this.states.anim.SetLayerWeight(1, 0f);
			this.states.anim.CrossFade("Death", 0f);
			GameManager.Instance.GameStatus = "Loose";
			LevelManager.Instance.OnLevelCheck();
		}

		private void GetInput_Fixed()
		{
			this.horizontal = CrossPlatformInputManager.GetAxis("Horizontal");
			this.vertical = CrossPlatformInputManager.GetAxis("Vertical");
		}

		private void UpdateStates_Fixed()
		{
			this.states.inp.horizontal = this.horizontal;
			this.states.inp.vertical = this.vertical;
			// Move amount is the sum of the axis magnitudes clamped to 1, so input (1,1) gives 1
			// and (0.3,0.4) gives 0.7.
			this.states.inp.moveAmount = Mathf.Clamp01(Mathf.Abs(this.horizontal) + Mathf.Abs(this.vertical));
			Vector3 moveDirection = Vector3.zero;
			if (this.camHolder != null)
			{
				moveDirection = this.camHolder.transform.forward * this.vertical;
				moveDirection += this.camHolder.transform.right * this.horizontal;
				// Flattening the camera's forward and right vectors keeps movement level whatever
				// the camera pitch. Zero input stays zero after Normalize.
				moveDirection.y = 0f;
			}
			moveDirection.Normalize();
			this.states.inp.moveDirection = moveDirection;
			this.states.inp.rotateDirection = this.camHolder.transform.forward;
		}

		/// <summary>
		/// Switching is refused while aiming or when this weapon is already held. Otherwise the
		/// current model is hidden and the new weapon equipped before the Switch animation plays.
		/// </summary>
		public void SwitchMainWeapon()
		{
			RunTimeWeapons mainWeapon = this.states.weaponManager.mainWeapon;
			if (this.states.weaponManager.curWeapon == mainWeapon || this.states.states.isAiming)
			{
				return;
			}
			this.states.weaponManager.curWeapon.modelInstance.SetActive(false);
			this.states.EquipRuntimeWeapon(mainWeapon);
			this.states.anim.CrossFade("Switch", 0f);
		}

		public void SwitchSecondaryWeapon()
		{
			RunTimeWeapons secondaryWeapon = this.states.weaponManager.secondaryWeapon;
			if (this.states.weaponManager.curWeapon == secondaryWeapon || this.states.states.isAiming)
			{
				return;
			}
			this.states.weaponManager.curWeapon.modelInstance.SetActive(false);
			this.states.EquipRuntimeWeapon(secondaryWeapon);
			this.states.anim.CrossFade("Switch", 0f);
		}
	}
}
