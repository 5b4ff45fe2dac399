/*
 * Inspector settings for one named clip, with volume limited to 0–1 and pitch to 1–3.
 */
using UnityEngine;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;

    [Range(0f, 1f)]
    public float volume;

    [Range(1f, 3f)]
    public float pitch;

    [HideInInspector]
    public AudioSource source;
}
