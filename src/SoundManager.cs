/*
 * Gives other scripts one shared instance, set in Start, for playing its audio sources. PlayEffect
 * stops a source that is already playing, so each call starts the clip over.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource fireSound;
    public AudioSource targetNutralized;
    public AudioSource TargetLocked;
    public AudioSource Blast;
    public AudioSource transformingSound;

    private static SoundManager _instance;
    public static SoundManager Instance { get { return _instance; } }

    void Start()
    {
        _instance = this;
    }

    public void PlayEffect(AudioSource effect)
    {
        if (effect.isPlaying)
        {
            effect.Stop();
        }
        effect.Play();
    }

    public void StopEffect(ref AudioSource effec)
    {
        if (effec.isPlaying)
        {
            effec.Stop();
        }
    }
}
