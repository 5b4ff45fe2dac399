/*
 * On any frame in which a gamepad's south button or any keyboard key is pressed, fires the
 * Animator's "Started" trigger, plays the audio source and calls the inherited LoadNextLevel.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class LevelLoaderStartUp : LevelLoader
{
    public Animator ungabunga;
    public AudioSource audioSource;
    private void Update()
    {
        Gamepad gamePad = InputSystem.GetDevice<Gamepad>();
        Keyboard keyboard = InputSystem.GetDevice<Keyboard>();
        if ((gamePad != null && gamePad.buttonSouth.wasPressedThisFrame) || (keyboard != null && keyboard.anyKey.wasPressedThisFrame))
        {
            ungabunga.SetTrigger("Started");
            audioSource.Play();
            LoadNextLevel();
        }
    }
}
