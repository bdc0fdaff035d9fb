using UnityEngine;

/// <summary>
/// One settings set per state. TPSController asks for states by the names "Aiming" and "Normal".
/// Each useDefualt flag picks the rig value over the field below it.
/// </summary>
[System.Serializable]
public class CameraState                    //Camera state class that holds all settings we need for it
{
    //State Stuff
    [Header("Name Of State")]
    public string id;

    //Pich Angle
    [Header("Limits")]
    public float minAngle, maxAngle;

    [Header("PivotPosition")]
    public bool useDefualtPosition;         //Should we use position defined on camera rig (usefull to have all states at similur height)
    public Vector3 pivotPosition;           //Or use this different pivot position

    [Header("CameraPosition")]
    public bool useDefualtCameraZ;          //Should we use camera position defined on camera rig
    public float cameraZ;                   //Or use this different camera position

    [Header("CameraFov")]                   //Camera field of view
    public bool useDefualtFov;
    public float cameraFov;

    public UpdateType updateType;
}
