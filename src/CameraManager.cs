using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The camera rig: follows its target, turns with the look axes and switches between the named
/// CameraStates. The pivot is child 0 and the camera sits under the pivot.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public static CameraManager singelton;

    public Transform target;
    public bool holdCamera;
    public FENRARA.CameraValues values;
    public List<CameraState> cameraStates = new List<CameraState>();
    public CameraState curState;

    [HideInInspector]
    public Transform pivot;
    [HideInInspector]
    public Transform cameraTrans;

    Camera cam;
    float defaultFov;
    bool turnWithTarget;
    bool ease;
    Vector3 targetPivotPosition;
    float targetCameraZ;
    float targetFov;
    float lookAngle;
    float tiltAngle;

    void Awake()
    {
        singelton = this;
        pivot = transform.GetChild(0);
        cameraTrans = pivot.GetChild(0);
        cam = cameraTrans.GetComponent<Camera>();
        defaultFov = cam.fieldOfView;
        lookAngle = transform.eulerAngles.y;
        if (cameraStates.Count > 0)
            ChangeState(cameraStates[0].id);
    }

    /// <summary>
    /// Switches to the state named id; an unknown id changes nothing. Each useDefualt flag takes
    /// the rig's value. With ease the pivot, camera and field of view move there at adapSpeed,
    /// otherwise at once.
    /// </summary>
    public void ChangeState(string id, bool turnWithTarget = false, bool ease = false)
    {
        CameraState state = cameraStates.Find(s => s.id == id);
        if (state == null)
            return;
        curState = state;
        this.turnWithTarget = turnWithTarget;
        this.ease = ease;
        targetPivotPosition = state.useDefualtPosition ? new Vector3(values.normalX, values.normalY, 0) : state.pivotPosition;
        targetCameraZ = state.useDefualtCameraZ ? values.normalZ : state.cameraZ;
        targetFov = state.useDefualtFov ? defaultFov : state.cameraFov;
        if (!ease)
            Adapt(1);
    }

    void Adapt(float t)
    {
        pivot.localPosition = Vector3.Lerp(pivot.localPosition, targetPivotPosition, t);
        cameraTrans.localPosition = Vector3.Lerp(cameraTrans.localPosition, new Vector3(0, 0, targetCameraZ), t);
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, targetFov, t);
    }

    UpdateType Loop
    {
        get { return curState == null ? UpdateType.LateUpdate : curState.updateType; }
    }

    void Update()
    {
        if (Loop == UpdateType.Update)
            Tick(Time.deltaTime);
    }

    void FixedUpdate()
    {
        if (Loop == UpdateType.FixedUpdate)
            Tick(Time.deltaTime);
    }

    void LateUpdate()
    {
        if (Loop == UpdateType.LateUpdate)
            Tick(Time.deltaTime);
    }

    void Tick(float d)
    {
        if (ease)
            Adapt(values.adapSpeed * d);
        if (target != null)
            transform.position = Vector3.Lerp(transform.position, target.position, values.moveSpeed * d);

        // While held, another script drives the rotation; the look angle keeps up with it.
        if (holdCamera)
        {
            lookAngle = transform.eulerAngles.y;
            return;
        }
        if (turnWithTarget && target != null)
            lookAngle = target.eulerAngles.y;
        else
            lookAngle += CrossPlatformInputManager.GetAxis("Mouse X") * values.x_Speed;

        tiltAngle -= CrossPlatformInputManager.GetAxis("Mouse Y") * values.y_Speed;
        if (curState != null)
            tiltAngle = Mathf.Clamp(tiltAngle, curState.minAngle, curState.maxAngle);
        else
            tiltAngle = Mathf.Clamp(tiltAngle, values.minAngle, values.maxAngle);

        transform.rotation = Quaternion.Euler(0, lookAngle, 0);
        pivot.localRotation = Quaternion.Euler(tiltAngle, 0, 0);
    }
}
