/*
 * Drives a bike from the vertical and horizontal input axes. Update pushes the rigidbody along the
 * bike's own forward direction, then yaws and leans it. FixedUpdate moves the wheel meshes to
 * match the poses of the wheel colliders.
 */
using UnityEngine;

public class MyBike : MonoBehaviour
{
    public float speed;
    public float steerAmount;
    public bool crash;
    public Transform frontWheelTrans;
    public Transform rearWHeelTrans;
    public WheelCollider frontWheel;
    public WheelCollider rearWHeel;
    float forward;
    float turn;
    Rigidbody bikeRigibody;
    Camera Cam;
 
    void Start()
    {
        Cam = Camera.main;
        bikeRigibody = GetComponent<Rigidbody>();
    }

    void Update()
    {
        forward = Input.GetAxis("Vertical");
        turn = Input.GetAxis("Horizontal");
        
        Vector3 camForward = Vector3.Scale(Cam.transform.up, new Vector3(1, 0, 1));
        Vector3 camRight = Cam.transform.right;

        Vector3 forwardDir = camForward * forward;
        Vector3 turnAmount = turn * camRight * Time.deltaTime;

        // Acceleration mode ignores the bike's mass. Scaled by the frame's share of a physics step,
        // so it accelerates by speed per second whatever the frame rate.
        bikeRigibody.AddForce(transform.forward * forward * speed * Time.deltaTime / Time.fixedDeltaTime, ForceMode.Acceleration);

        float streer = turn * steerAmount * Time.deltaTime;
        // Yaw and lean grow with squared speed divided by the speed setting, so a bike at rest
        // does not turn. At 10 m/s with speed 20, the rotation is five times the base steer.
        transform.Rotate(new Vector3(0, turn * steerAmount * Time.deltaTime, -streer) * bikeRigibody.velocity.sqrMagnitude / speed);
       
        streer = Mathf.Clamp(streer, -10, 10);
        // Setting the rotation from Euler angles replaces the roll applied above and keeps the
        // yaw. The roll becomes minus the clamped steer, or zero with no turn input.
        if (turn == 0)
          transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, 00);
        else
          transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, -streer);
    }
    void FixedUpdate()
    {
        Vector3 wheelPos = new Vector3();
        Quaternion wheelRot = new Quaternion();

        frontWheel.GetWorldPose(out wheelPos, out wheelRot);
        frontWheelTrans.transform.position = wheelPos;
        frontWheelTrans.transform.rotation = wheelRot;

        rearWHeel.GetWorldPose(out wheelPos, out wheelRot);
        rearWHeelTrans.transform.position = wheelPos;
        rearWHeelTrans.transform.rotation = wheelRot;        
    }

}
