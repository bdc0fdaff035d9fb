using UnityEngine;
using BravoBex;

namespace FENRARA

{
    /// <summary>
    /// Drives one character from curState. Init must run once before the first Tick or FixedTick,
    /// and some external manager calls both every frame.
    /// </summary>
    public class StatesManager : MonoBehaviour
    {
        public ResourcesManager r_manager;	//Resources accessible at Runtime
        public ControllerStates states;		//The Player Controller current states
        public ControllerStats stats;		//Variables like movement speed, rotation speed etc.
        public InputVariables inp;			//Input Variables related to the controller eg. moveAmount, horizontal, Vertical
        public WeaponManager weaponManager;

        [HideInInspector]
        public Transform weaponHolder;
        [HideInInspector]
        public AnimatorHook animHook;       //Animator Hook to link animator with Current State Machine

        public GameObject activeModel;		//Current Active Model
        public Rigidbody rigid;				//Rigidbody reference
        public Collider controllerCollider; //Collider for the main Character
        public Animator anim;
        public CharStates curState;			//Current State Machine

        [HideInInspector]
        public Transform referencesParent;  //Set by default in init. Just a references container

        [HideInInspector]
        public int ignoreLayers;        //Layer ignored for Fire weapon
        [HideInInspector]
        public int ignoreGroundCheckLayers;     //Layers ignored for Ground checks
        [HideInInspector]
        public float delta;     //Deltatime Variable. Set on Tick and FixedTick. Used thought this class
        [HideInInspector]
        public float attackTimer;       //Attack Rates

        Rigidbody[] rag_rigids;		//Reference to rag rigidbody. For Ragdoll active/inactive state changes
        Collider[] rag_cols;        //Reference to rag Collider. For Ragdoll active/inactive state changes

        public bool debugAim = false;   //Only For Debug
        bool isdead = false;            //Only For Debug
        public float soundSync;
        public float flyingHeight = 5;
        public float flyingForce = 200;

        bool gotWings;
        GameObject wings;

        /// <summary>
        /// Initialize every variable used on the game. (Sets LayerMask, Init All Weapons, Init Weapons Manager etc)
        /// </summary>

        public void Init()
        {
            // Every layer except layer 9. Bit 9 is 512, so the mask has all bits set but that one.
            ignoreLayers = ~(1 << 9);
            // -1 sets every bit, so ground checks hit all layers.
            ignoreGroundCheckLayers = -1;
            // Order matters. CreateModel adds animHook and the Rigidbody. Weapon setup needs
            // r_manager's lookup filled and the hand bone from anim. SetupRagdoll compares against
            // rigid.
            CreateModel();
            animHook.Init(this);
            r_manager.Init();
            Init_WeaponManager();
            SetupRagdoll();
        }

        void CreateModel()
        {
            if (activeModel == null)
                return;

            // Spawned at the origin, then reparented and zeroed locally so it sits exactly on the
            // controller.
            GameObject go = Instantiate(activeModel, Vector3.zero, Quaternion.identity);
            activeModel = go;
            activeModel.transform.parent = this.transform;
            activeModel.transform.localPosition = Vector3.zero;
            activeModel.transform.localEulerAngles = Vector3.zero;

            SetupAnimator();
            AddReferences();
        }

        void SetupAnimator()
        {
            // The model's avatar moves to the root Animator and the model's own Animator is
            // destroyed, so one animator drives the rig.
            anim = this.gameObject.GetComponent<Animator>();
            Animator anim2 = activeModel.GetComponent<Animator>();

            anim.avatar = anim2.avatar;
            Destroy(anim2);

            animHook = this.gameObject.AddComponent<AnimatorHook>();
        }

        void AddReferences()
        {
            // The body is added at runtime. Frozen rotation plus huge angular drag leave turning
            // to HandleRotationNormal only.
            rigid = this.gameObject.AddComponent<Rigidbody>();
            rigid.drag = 4;
            rigid.mass = 20;
            rigid.angularDrag = 999;
            rigid.constraints = RigidbodyConstraints.FreezeRotation;
            controllerCollider = GetComponent<Collider>();

        }

        void SetupRagdoll()
        {
            // Both arrays are walked with one index, so the model needs one collider per rigidbody
            // in the same hierarchy order.
            rag_rigids = activeModel.GetComponentsInChildren<Rigidbody>();
            rag_cols = activeModel.GetComponentsInChildren<Collider>();

            for (int i = 0; i < rag_rigids.Length; i++)
            {
                // The controller's own body must stay dynamic.
                if (rag_rigids[i] == rigid)
                {
                    continue;
                }
                // Kinematic triggers let the bones follow the animation without colliding or
                // simulating.
                rag_rigids[i].isKinematic = true;
                rag_cols[i].isTrigger = true;
            }
        }

        /// <summary>
        /// Reverses SetupRagdoll for every collected bone, so physics takes over the model.
        /// </summary>
        public void EnableRagdoll()
        {
            for (int i = 0; i < rag_rigids.Length; i++)
            {
                rag_rigids[i].isKinematic = false;
                rag_cols[i].isTrigger = false;
            }
        }

        /// <summary>
        /// Tick needs to be called from a manager class for the current character
        /// </summary>
        /// <param>Delta Time</param>
        public void Tick(float d)
        {
            // A dead character gets no input, movement or animation updates.
            if (isdead)
            {
                return;
            }

            delta = d;

            switch (curState)       //Switch for our Character States.
            {
                // HandleAnimatorNormal restores the normal controller every frame after flying.
                // OnGround runs before the animator update so "onAir" is current.
                case CharStates.normal:
                    if (debugAim)
                    {
                        states.isAiming = true;
                    }
                    HandleAnimatorNormal();
                    states.onGround = OnGround();
                    HandleRotationNormal();
                    HandleAnimationAll();
                    HandleAttacking();
                    break;
                case CharStates.onAir:
                    break;
                case CharStates.cover:
                    break;
                case CharStates.Vaulting:
                    break;
                // No ground check here, so onGround keeps its last value while flying.
                case CharStates.flying:
                    HandleRotationNormal();
                    HandleAnimationAll();
                    HandleAttacking();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// FixedTick needs to be called from a manager class for the current character
        /// </summary>
        /// <param>Delta Time</param> 

        public void FixedTick(float d)
        {
            if (isdead)
            {
                return;
            }
            delta = d;

            switch (curState)
            {
                case CharStates.normal: //Normal state handler
                    // The check runs in the physics step too, and it also snaps the position onto
                    // the ground.
                    states.onGround = OnGround();   //Ground Check Detection
                    if (states.isAiming)    //If is aiming
                    {
                        HandleMovementAim();    //Do all Aim movememnt
                    }
                    else                    //Not Aiming
                    {
                        HandleMovementNormal(); //Do all normal-mode movement
                    }
                    break;
                case CharStates.onAir:
                    break;
                case CharStates.cover:
                    break;
                case CharStates.Vaulting:
                    break;
                case CharStates.flying:
                    // Applies hover lift every physics step. Layer 1 is weighted in only while
                    // aiming.
                    HandleAnimatorFlying();
                    if (states.isAiming)    //If is aiming
                    {
                        anim.SetLayerWeight(1, 1);
                        HandleMovementAim();    //Do all Aim movememnt
                    }
                    else                    //Not Aiming
                    {
                        anim.SetLayerWeight(1, 0);
                        HandleMovementNormal(); //Do all normal-mode movement
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handle all the player movement(add velocity) in normal mode (not aiming)
        /// </summary>        

        void HandleMovementNormal()
        {
            // Zero drag while moving or airborne, so the set velocity and gravity aren't damped.
            // Drag 4 brakes the body once input stops on the ground.
            if (inp.moveAmount > 0.05f || !states.onGround) //If moving or not grounded
            {
                rigid.drag = 0;     //Subtract no drag
            }
            else
            {
                rigid.drag = 4;     //Subtract Foward Drag
            }
            // Airborne bodies keep their velocity, so gravity and hover lift act unchanged.
            if (!states.onGround)       //Player is on Air
            {
                return;
            }
            float speed = stats.moveSpeed;
            
            if (states.isRunning)
            {
                speed = stats.runSpeed;
            }

            // Priority is aim or crouch, then run, then walk.
            if (states.isAiming || states.isCrouching)
            {
                speed = stats.aimSpeed;
            }

            // Only the object tagged "Player" plays movement sounds.
            if (gameObject.tag == "Player")
            {
                FootSound(speed);
            }

            Vector3 dir = inp.moveDirection;
            // The velocity is overwritten, not added. For example, speed 4 and moveAmount 0.5 give
            // 2 units/s along moveDirection.
            rigid.velocity = dir * (speed * inp.moveAmount);

            if (states.isFlying)
            {
                if (!gotWings)
                {
                    // Found once by a fixed child path and cached. Any change to the model
                    // hierarchy breaks this lookup.
                    wings = activeModel.transform.GetChild(1).GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject;
                    gotWings = true;
                }
                Quaternion tempWingsRot = wings.transform.localRotation;
                float tempInpMove = inp.moveAmount;
                tempInpMove = Mathf.Clamp(tempInpMove, 0.0f, 0.6f);
                // The quaternion x component is written straight from the clamped input.
                // moveAmount 0.9 gives 0.6, so the wings tilt with movement.
                tempWingsRot.x = tempInpMove;
                wings.transform.localRotation = tempWingsRot;

            }
        }

        void HandleMovementAim()                    //Handle aim movement for isAiming state
        {
            if (inp.moveAmount > 0.05f || !states.onGround)
            {
                rigid.drag = 0;     //Subtract no drag
            }
            else
            {
                rigid.drag = 4;     //Subtract Foward Drag
            }
            if (!states.onGround)
            {
                return;
            }
            // Aim speed is fixed; input magnitude scales only through moveDirection.
            float speed = stats.aimSpeed;                       //Set aiming move speed
            Vector3 dir = Vector3.zero;
            dir = inp.moveDirection * speed;
            rigid.velocity = dir;
        }

        void HandleRotationNormal()         //Handles rotation normal
        {
            if (!states.isAiming)
            {
                // Outside aiming, the character faces where it moves.
                inp.rotateDirection = inp.moveDirection;    //If not aiming, just player looks at the same direction as where is moving
            }

            Vector3 targetDir = inp.rotateDirection;        //Vector to lookat
            // Flattening keeps the character upright on slopes or vertical input.
            targetDir.y = 0;                //Remove any angle change in y

            // LookRotation of a zero vector is degenerate, so the current facing is kept.
            if (targetDir == Vector3.zero)  //If is zero, we are not moving
            {
                targetDir = transform.forward;      //We keep rotation as previous rotation, passing current forward value
            }

            Quaternion lookDir = Quaternion.LookRotation(targetDir);    //Update player lookRotation
            // t = rotateSpeed * delta. rotateSpeed 10 with delta 0.02 covers 20% of the remaining
            // angle each tick.
            Quaternion targetRot = Quaternion.Slerp(transform.rotation, lookDir, stats.rotateSpeed * delta);    //Interpolate rotation between previous and new one
            transform.rotation = targetRot;
        }


        //Handle Animation w/ the passed down values calculated
        void HandleAnimationAll()
        {
            anim.SetBool("sprint", states.isRunning);
            anim.SetBool("aim", states.isAiming);
            anim.SetBool("crouch", states.isCrouching);
            anim.SetBool("onAir",!states.onGround);

            // 0.15 s damping smooths parameter changes across frames.
            anim.SetFloat("moveAmount", inp.moveAmount, 0.15f, delta);
            
            if (states.isAiming)            //If the player is aiming
            {
                HandleAnimationAiming();    //Treat Vertical and horizontal properly
            }
            else
            {
                HandleAnimationNormal();    //Just passdown vertical (move forward)
            }
        }

        //Normal state not aiming, just pass moveAmount down to animator
        void HandleAnimationNormal()
        {
            float v = inp.moveAmount;      //Set moveAmount as a Vertical since character will move foward
            anim.SetFloat("vertical", v, 0.15f, delta);     //Pass vertical to the animator
            // Horizontal is damped back to 0, since normal mode only moves forward.
            anim.SetFloat("horizontal", 0, 0.15f, delta);   //Pass zero horizontal to the animator

        }

        //Aiming state. Simple directional pad movement
        void HandleAnimationAiming()
        {
            float h = inp.horizontal;       //Read in the horizontal direction
            float v = inp.vertical;         //Read in the vertical direction

            //Pass both current horizontal and vertical
            anim.SetFloat("horizontal", h, 0.15f, delta);   
            anim.SetFloat("vertical", v, 0.15f, delta);
        }

        //Handles Animator Variables in Flying State
        void HandleAnimatorFlying()
        {
            //Casts a ray down from above the character so he is levitated by an upward force (the effect of the wings)
            Vector3 rayStart = transform.position;
            // The ray starts 0.6 above the feet.
            rayStart.y += 0.6f;

            Vector3 dir = -Vector3.up;

            Ray ray = new Ray(rayStart, dir);
            RaycastHit hit;
            // Lift scales with how far below flyingHeight the ground is. flyingHeight 5 and a hit
            // at 2 give (5-2)/5 = 0.6, so 0.6*200 = 120 up. With no hit there is no lift, and the
            // body falls.
            if (Physics.Raycast(ray, out hit, flyingHeight , ignoreGroundCheckLayers))
            {
                float distance = (flyingHeight - hit.distance) / flyingHeight;  //Calculates the distance of the char from where is going to fly
                Vector3 upforce = Vector3.up * distance * flyingForce;          //Add a force that suites where is going to be
                // With defaults, lift matches gravity 9.81 at a fraction near 0.049, so the body
                // settles with the ray start about 4.75 above the ground.
                rigid.AddForce(upforce, ForceMode.Acceleration);                //Add acceleration so is easier to counterweight
            }

            //Changes AnimController by one where if you are on air, you are Flying instead of Falling.
            anim.runtimeAnimatorController = Resources.Load("SwimmingAnimator") as RuntimeAnimatorController;
        }

        //Set back the animator controller to original TPSAnimatorContoller 
        void HandleAnimatorNormal()
        {
            // Reassigned every normal-state Tick, which also undoes the flying controller.
            anim.runtimeAnimatorController = Resources.Load("TPSAnimatorContoller") as RuntimeAnimatorController;
        }


        bool OnGround()     //Check if the character is in the ground casting a ray from its position + 0.6 in y coord.
        {                   //On a hit, the character is snapped to the hit point.
            Vector3 rayStart = transform.position;
            rayStart.y += 0.6f;

            Vector3 dir = -Vector3.up;
            // The ray runs from 0.6 above to 0.1 below the feet, so ground up to 0.1 below is
            // caught and snapped to.
            float lenght = 0.7f;

            Debug.DrawRay(rayStart, dir * lenght, Color.red);

            Ray ray = new Ray(rayStart, dir);
            RaycastHit hit;
            // Uses the default raycast layers, not ignoreGroundCheckLayers.
            if (Physics.Raycast(ray, out hit, lenght))
            {
                Vector3 tp = hit.point;
                transform.position = tp;
                return true;
            }
            
            return false;
        }

        public void FootStep(string step)
        {
        }

        public void HandleAttacking()
        {
            // Requires curWeapon, which EquipRuntimeWeapon sets during Init.
            Transform firePoint = weaponManager.curWeapon.wHook.laserPoint;
            Ray ray = new Ray(firePoint.position, firePoint.forward);

            //Fire rate
            float attackRate = weaponManager.curWeapon.weaponActual.fireRate;

            // The laser shows while aiming once the timer is within 0.1 s of ready. fireRate 0.5
            // hides it for 0.4 s after a shot. fireRate 0.1 shows it almost always.
            weaponManager.curWeapon.wHook.laserLine.enabled = states.isAiming && attackTimer > (attackRate - 0.1f);

            if (states.isAiming)
            {
                weaponManager.curWeapon.wHook.laserLine.SetPosition(0, firePoint.position);
                // 30 units, the same range as the shot raycast in WeaponHook.
                weaponManager.curWeapon.wHook.laserLine.SetPosition(1, ray.GetPoint(30));
            }

            // The timer advances by the frame delta with at most one shot per Tick, so the frame
            // rate caps the fire rate.
            attackTimer += delta;                       //Update attackTimer

            if (states.isShooting && attackTimer > attackRate)       //If we press shoot button and attacktimer goes beyond the fire rate
            {
                animHook.RecoilAnim();
                weaponManager.curWeapon.wHook.Shoot();
                weaponManager.curWeapon.curAmmo--;
                attackTimer = 0;        //Reset attacktimer to 0
            }
        }


        void Init_WeaponManager()
        {
            // Passed by ref so each new runtime weapon lands in its weaponManager field.
            CreateRuntimeWeapon(weaponManager.mainWeaponId, ref weaponManager.mainWeapon);
            CreateRuntimeWeapon(weaponManager.secondaryWeaponID, ref weaponManager.secondaryWeapon);
            EquipRuntimeWeapon(weaponManager.mainWeapon);
        }

        void CreateRuntimeWeapon(string id, ref RunTimeWeapons r_m_w)
        {
            // The id must exist in all_Weapons, because an unknown id returns null here.
            Weapon weapon = r_manager.GetWeapon(id);
            RunTimeWeapons runTime = r_manager.runTime.WeaponToRunTimeWeapons(weapon);

            GameObject weaponGo = Instantiate(weapon.gunPrefab);
            runTime.modelInstance = weaponGo;
            runTime.weaponActual = weapon;

            runTime.wHook = weaponGo.GetComponent<WeaponHook>();
            // Kept hidden until EquipRuntimeWeapon activates it.
            weaponGo.SetActive(false);

            Transform t = anim.GetBoneTransform(HumanBodyBones.RightHand);
            // A holder on the right-hand bone faces along the hand's right axis. startRot_atHand
            // is applied relative to it.
            GameObject go = new GameObject();
            go.transform.parent = t;
            go.transform.localPosition = Vector3.zero;
            go.transform.rotation = Quaternion.LookRotation(t.right);

            weaponGo.transform.parent = go.transform;
            weaponGo.transform.localPosition = Vector3.zero;
            weaponGo.transform.localEulerAngles = weapon.startRot_atHand;

            r_m_w = runTime;
        }

        public void EquipRuntimeWeapon(RunTimeWeapons rw)
        {
            rw.modelInstance.SetActive(true);
            animHook.EquipWeapon(rw);
            // weaponType selects the weapon animations in the animator.
            anim.SetInteger("weaponType", rw.weaponActual.weaponType);
            weaponManager.curWeapon = rw;
        }

        private void FootSound(float speed)
        {
            // Sound plays only for moveAmount above 0.1 and below speed + 0.1. Pitch is moveAmount
            // + soundSync, so 0.8 + 0.2 gives 1.0. Needs an AudioSource on this object.
            if(inp.moveAmount > 0.1f && inp.moveAmount < speed + 0.1f && states.isFlying == false)
            {
                GetComponent<AudioSource>().clip = LevelManager.Instance.groundMoveSound;
                GetComponent<AudioSource>().enabled = true;
                GetComponent<AudioSource>().loop = true;
                GetComponent<AudioSource>().pitch = inp.moveAmount + soundSync;
            }

            else if (inp.moveAmount > 0.1f && inp.moveAmount < speed + 0.1f && states.isFlying == true)
            {
                GetComponent<AudioSource>().clip = LevelManager.Instance.flyingSound;
                GetComponent<AudioSource>().enabled = true;
                GetComponent<AudioSource>().loop = true;
                GetComponent<AudioSource>().pitch = inp.moveAmount + soundSync;
            }

            else
            {
                // Disabling the source stops the looping clip.
                GetComponent<AudioSource>().enabled = false;
                GetComponent<AudioSource>().loop = false;
            }
        }

        void FootR()
        {

        }

        void FootL()
        {

        }

        public void Revive()
        {
        }

    }

    //Controller Character States
    [System.Serializable]
    public class ControllerStates
    {
        public bool onGround;
        public bool isShooting;
        public bool isAiming;
        public bool isCrouching;
        public bool isRunning;
        public bool isDead;
        /// <summary>
        /// Read by the movement and sound code to pick wing tilt and flying sound; switching to
        /// flying itself is done through curState.
        /// </summary>
        public bool isFlying;

    }

    [System.Serializable]
    public class InputVariables
    {
        public float horizontal;		//inputs Horizontal
        public float vertical;			//inputs Vertical
        public float moveAmount;		//Speed of the player
        public Vector3 moveDirection;	//Where he is moving
        /// <summary>
        /// Overwritten by moveDirection whenever not aiming.
        /// </summary>
        public Vector3 rotateDirection;	//Look Rotation
        public Vector3 aimPosition;		//Where the bullet is directed
    }

    [System.Serializable]
    public class WeaponManager
    {
        public string mainWeaponId;		//Name Of the current weapon (if it has)
        public string secondaryWeaponID;	//Created hidden beside the main weapon, equipped by SwitchSecondaryWeapon
        public RunTimeWeapons mainWeapon;
        public RunTimeWeapons secondaryWeapon;
        /// <summary>
        /// Assigned by EquipRuntimeWeapon. HandleAttacking reads it every Tick.
        /// </summary>
        public RunTimeWeapons curWeapon;	//Weapon currently equipped
    }
}
