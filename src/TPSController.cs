/*
 * Moves a third-person character from cross-platform input relative to the camera, drives its
 * animator, and switches between named speed states. Each frame Update raycasts for ground first,
 * which sets drag, the animator and the character's canAttack flag. It then reads input, and it
 * moves and turns the character only when grounded. Fire2 toggles aiming: this swaps the camera
 * and character states between Aiming and Normal, and the character then faces the camera's
 * heading instead of its move direction.
 */
using System.Collections.Generic;
using BravoBex;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class TPSController : MonoBehaviour,IKillable
{
    Rigidbody playerRigidbody;
    Character playerHolder;

    [HideInInspector]
    public float moveSpeed;
    [HideInInspector]
    public float turnSpeed;

    public float groundOffset;
    public List<CharStates> charStates;
    public string activeStateID;

    float horizontal;
    float vertical;
    bool aiming;
    Vector3 moveVector;

  

    Animator anim;
    Camera cam;
    Transform camHolder;

    CharStates currentState;
    bool grounded;


    public float groundCheckDistance = 1f;
    public enum State
    {
        idle,
        moving
    }
    public State playerState;
  
    static TPSController tps;
    public static TPSController TPS
    {
        get
        {
            return tps;
        }
    }


    void Awake()
    {
        tps = this;
        anim = GetComponent<Animator>();

        playerHolder = GetComponentInParent<Character>();

        playerRigidbody = GetComponent<Rigidbody>();
        cam = Camera.main;
        camHolder = cam.transform.root;
    }

    void OnEnable()
    {
        playerHolder.crossHiar.gameObject.SetActive(playerHolder.aiming);

    }

    void OnDisable()
    {
      
    }

    void Start()
    {
        DefualtState();



    }



    /// <summary>
    /// With an empty list it adds a Normal state with move 9, turn 10 and jump 5; otherwise it
    /// takes the first entry.
    /// </summary>
    void DefualtState()
    {
        if (charStates.Count == 0)
        {
            //If we have no states we need to make a new one hence this is defualt settings
            CharStates defualtState = new CharStates();
            defualtState.stateId = "Normal";
            defualtState.moveSpeed = 9;
            defualtState.turnSpeed = 10;
            defualtState.jumpPower = 5;

            charStates.Add(defualtState);
            currentState = defualtState;
            activeStateID = defualtState.stateId;
        }
        else
        {
            currentState = charStates[0];
            activeStateID = currentState.stateId;
        }
    }

    /// <summary>
    /// Returns the first state whose ID matches, or a new blank state with a null ID when none
    /// does.
    /// </summary>
    CharStates GetSate(string id)
    {
        CharStates state = new CharStates();
        for (int i = 0; i < charStates.Count; i++)
        {
            if (id == charStates[i].stateId)
            {
                state = charStates[i];
                break;
            }

        }
        return state;
    }

    public void ChangeState(string id)
    {
        CharStates state = GetSate(id);

        // A blank result means no match, so an unknown ID leaves the current state unchanged.
        if (!string.IsNullOrEmpty(state.stateId))
        {
            currentState = state;
            activeStateID = currentState.stateId;

        }

    }

    void Update()
    {
        // The ground check runs first, so movement this frame uses the fresh grounded flag and
        // drag.
        FindGround();
        InputHandle();
        if (grounded)
        {
            HandleMovement();

        }

    }

    void InputHandle()
    {
        horizontal = CrossPlatformInputManager.GetAxis("Horizontal");
        vertical = CrossPlatformInputManager.GetAxis("Vertical");
        if (CrossPlatformInputManager.GetButtonDown("Fire2"))
            Aim();
        // Any nonzero axis counts as moving, and HandleRotation turns the character only in this
        // state.
        playerState = (horizontal != 0 || vertical != 0) ? State.moving : State.idle;

    }

    public void Aim()
    {
        playerHolder.aiming = !playerHolder.aiming;
        LevelManager.Instance.Game_Elements.fireButton.gameObject.SetActive(playerHolder.aiming);
        aiming = playerHolder.aiming;
        Character.Instance.crossHiar.gameObject.SetActive(aiming);
        HandleAiming();
    }

    void HandleMovement()
    {

        moveSpeed = currentState.moveSpeed;
        turnSpeed = currentState.turnSpeed;


        Vector3 moveVec = new Vector3();
        Vector3 camForward = Vector3.Scale(cam.transform.up, new Vector3(1, 0, 1));
        // Replaces the line above. With y zeroed the length shrinks when the camera pitches, so it
        // is normalized to weigh the same as camRight.
        camForward = cam.transform.TransformDirection(Vector3.forward);
        camForward.y = 0;
        camForward.Normalize();
        Vector3 camRight = cam.transform.right;
        // Full right plus full forward gives a length of about 1.41. The vector is normalized
        // below, so diagonal input moves no faster.
        moveVec = horizontal * camRight + vertical * camForward;
        moveVector = moveVec;
        moveVec = moveVec.normalized * moveSpeed;


        // Scaled by the frame's share of a physics step, so each step adds moveSpeed whatever the
        // frame rate. Grounded drag of 10 is what holds the speed down.
        playerRigidbody.AddForce(moveVec * Time.deltaTime / Time.fixedDeltaTime, ForceMode.VelocityChange); ;


        // When not aiming, this is 1 for any input and 0 for none, since a normalized zero vector
        // has length 0.
        float zValue = moveVector.normalized.magnitude;
        float turnValue = 0;
        if (aiming)
        {

            // While aiming, the move is taken in the character's local space, so the animator gets
            // its strafe (x) and forward (z) parts. Moving to the right of the facing gives turn 1
            // and forward 0.
            Vector3 relativeMove = transform.InverseTransformDirection(moveVector);
            relativeMove.Normalize();

            Debug.DrawRay(Vector3.zero, relativeMove, Color.red);
            zValue = relativeMove.z;
            turnValue = relativeMove.x;

            AimingRotation(camForward);
        }
        else
            HandleRotation();

        anim.SetBool("aiming", aiming);
        anim.SetFloat("forward", zValue, 0.2f, Time.deltaTime);
        anim.SetFloat("turn", turnValue, 0.2f, Time.deltaTime);


    }

    void AimingRotation(Vector3 camForward)
    {


        Vector3 targetDir = camForward;
        targetDir.y = 0;

        Quaternion tarRote = Quaternion.LookRotation(targetDir);

        // The Slerp covers a share of the remaining angle each frame: turnSpeed 10 at 60 fps
        // covers about a sixth.
        transform.rotation = Quaternion.Slerp(transform.rotation, tarRote, turnSpeed * Time.deltaTime);
    }

    void HandleAiming()
    {
        if (aiming)
        {
            // The character states need an entry with each of these IDs, or ChangeState keeps the
            // current one.
            CameraManager.singelton.ChangeState("Aiming");
            ChangeState("Aiming");

        }
        else
        {
            CameraManager.singelton.ChangeState("Normal");
            ChangeState("Normal");
        }
    }
    void HandleRotation()
    {

        // Idle input returns early, which also keeps LookRotation from getting a zero vector.
        if (playerState != State.moving)
            return;
        Vector3 targetDir = moveVector;
        targetDir.y = 0;

        Quaternion tarRote = Quaternion.LookRotation(targetDir);

        transform.rotation = Quaternion.Slerp(transform.rotation, tarRote, turnSpeed * Time.deltaTime);

    }

    void FindGround()
    {

        // The ray starts one unit above the pivot, so with the default distance of 1 it only
        // reaches down to the pivot itself.
        grounded = false;
        Ray ray = new Ray(
                        transform.position + Vector3.up,
                    -Vector3.up);
        Debug.DrawRay(transform.position + Vector3.up, -Vector3.up * groundCheckDistance, Color.red, 0.1f);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, groundCheckDistance))
            grounded = true;
        // High drag on the ground holds down the velocity that HandleMovement adds each frame;
        // there is no drag in the air.
        playerRigidbody.drag = grounded ? 10 : 0;

        Vector3 middlePos = transform.position + Vector3.up * 2;

        for (int i = -1; i <= 1; i++)
        {
            Vector3 drawPos = middlePos + transform.right * i;
            Debug.DrawRay(drawPos, transform.forward * 4, Color.red, 0);
            drawPos += transform.forward;
            Debug.DrawRay(drawPos, -Vector3.up * 2, Color.red);

        }
        anim.SetBool("onGround", grounded);
        Character.Instance.canAttack = grounded;
        if (!grounded)
        {
            // While airborne an extra 0.3 downward speed is added per physics step of frame time.
            playerRigidbody.velocity += (-Vector3.up) * 0.3f * Time.deltaTime / Time.fixedDeltaTime;
        }


    }

    public void Die()
    {
        // Jumps to the Death animation with no blend, then marks the game lost.
        anim.CrossFade("Death", 0);
        GameManager.Instance.GameStatus = "Loose";

        LevelManager.Instance.OnLevelCheck();
    }

    /// <summary>
    /// Returns to Locomotion and sets the shared character's health back to its starting value.
    /// </summary>
    public void Revive()
    {
        anim.CrossFade("Locomotion", 0);
        Character.Instance.myHealth.CurrentHealth = Character.Instance.myHealth.StartingHealth;
        Character.Instance.myHealth.isDead = false;

    }
}
/// <summary>
/// A named movement setting that can be edited in the inspector list; TPSController reads its move
/// and turn speeds.
/// </summary>
[System.Serializable]
public class CharStates
{
    public string stateId;
    public float moveSpeed;
    public float turnSpeed;
    public float jumpPower;
}
