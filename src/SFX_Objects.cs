/*
 * Serializable holder of background and countdown objects, an audio source and two clips.
 */
using UnityEngine;

[System.Serializable]
public class SFX_Objects
{
    public GameObject Background_SFX;
    public GameObject CoundDownSFX;
    public AudioSource FXAudioSource;
    public AudioClip LevelCompleteSFX;
    public AudioClip LevelFailedSFX;
}
