/*
 * Plays and stops particle effects for other scripts through a static instance that is set in
 * Start, so a caller reaching Instance before then gets null. PlayEffect moves an effect to a
 * point and restarts it, and it first swaps an effect that is not active in the hierarchy for an
 * instantiated copy.
 */
using UnityEngine;

public class EffectsManager : MonoBehaviour
{
    public ParticleSystem stickEffect;
    public ParticleSystem spinEffect;
    public ParticleSystem failEffect;
    public ParticleSystem coinsEffect;
    public ParticleSystem blast;

    private static EffectsManager _instance;
    public static EffectsManager Instance { get { return _instance; } }

    // Use this for initialization
    void Start()
    {
        _instance = this;
    }

   public void PlayEffect(ref ParticleSystem effect, Vector3 playPoint)
    {
        if (!effect.gameObject.activeInHierarchy)
        {
            // The copy is written back through ref, so the caller's field now refers to it.
            effect = CreateEffect(effect);
        }
        effect.transform.position = playPoint;
        if (effect.isPlaying)
        {
            effect.Stop();
        }
        effect.Play();
    }

    public void StopEffect(ref ParticleSystem effec)
    {
        if (effec.isPlaying)
        {
            effec.Stop();
        }
    }

    ParticleSystem CreateEffect(ParticleSystem effect)
    {
        return Instantiate(effect);
    }
}
