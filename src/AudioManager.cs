using System;
using UnityEngine;

/// <summary>
/// Holds the scene's sounds, gives each its own AudioSource and plays them by name.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;

    private void Awake()
    {
        foreach (Sound sound in sounds)
        {
            sound.source = gameObject.AddComponent<AudioSource>();
            sound.source.clip = sound.clip;
            sound.source.volume = sound.volume;
            sound.source.pitch = sound.pitch;
        }
    }

    /// <summary>
    /// Plays the sound with this name; a name that no sound has plays nothing and is logged.
    /// </summary>
    public void Play(string name)
    {
        Sound sound = Array.Find(sounds, s => s.name == name);
        if (sound == null)
        {
            Debug.Log("Sound not found: " + name);
            return;
        }
        sound.source.Play();
    }
}
