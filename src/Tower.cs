/*
 * An objective target. On Die it plays its death effect and sound at its position, removes its
 * model, and counts one objective down before the level is re-checked.
 */
using UnityEngine;

public class Tower : AIRobotCharacter, IKillable
{
    public GameObject toweModel;
    public void Die()
    {
        if (deathEffectt.isPlaying) { deathEffectt.Stop(); }
        deathEffectt.Play();
        AudioSource.PlayClipAtPoint(deathSound, transform.position);
        Destroy(toweModel);
        LevelManager.Instance.Objectives--;
        LevelManager.Instance.OnLevelCheck();
    }

    public void Revive()
    {

    }
}
