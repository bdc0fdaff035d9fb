/// <summary>
/// The loop in which the camera follows its target.
/// </summary>
public enum UpdateType
{
    Update,
    FixedUpdate,
    LateUpdate
}
