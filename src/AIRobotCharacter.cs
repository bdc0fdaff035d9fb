using UnityEngine;

/// <summary>
/// Base of the enemies and targets that the player fights.
/// </summary>
public class AIRobotCharacter : MonoBehaviour
{
    public ParticleSystem deathEffectt;
    public AudioClip deathSound;
    public bool isObjective;
}
