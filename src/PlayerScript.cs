/*
 * Builds a sequence of up to three button codes from the current gamepad. A, Y and X add "a", "b"
 * and "x", and the right shoulder removes the last entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class PlayerScript : MonoBehaviour
{
    private string[] storage = new string[3];
    private int storageIndex = 0;

    // Update is called once per frame
    private void Update()
    {
        Gamepad gamePadCurrent = Gamepad.current;
        if (gamePadCurrent == null) return;
        // Removing an entry returns at once, so no new entry is added in the same frame.
        if (gamePadCurrent.rightShoulder.wasPressedThisFrame && storageIndex > 0)
        {
            //This is to remove the last element in the spell
            storageIndex--;
            storage[storageIndex] = "";
            return;
        }
        // With three entries stored, the array is full and new presses are ignored until one is
        // removed.
        if (storageIndex == 3) return;
        if (gamePadCurrent.aButton.wasPressedThisFrame)
        {
            storage[storageIndex] = "a";
            storageIndex++;
        }
        else if (gamePadCurrent.yButton.wasPressedThisFrame)
        {
            // The Y button stores "b", not "y".
            storage[storageIndex] = "b";
            storageIndex++;
        }
        else if (gamePadCurrent.xButton.wasPressedThisFrame)
        {
            storage[storageIndex] = "x";
            storageIndex++;
        }
    }
}
