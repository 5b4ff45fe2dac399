/*
 * A pickup that adds pills to a player's stats when the player touches it, then hides and stops
 * colliding for a cooldown before coming back. OnTriggerEnter starts the PickUpPill coroutine.
 * That coroutine reads the pill tuple from PlayerStats, adds to one slot, and writes the tuple
 * back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickUp : MonoBehaviour
{
    [SerializeField] private string m_PillType;
    [SerializeField] private float m_Cooldown = 10.0f;
    /// <summary>
    /// Five pills per pickup, so with the starting (12, 12, 12) one red pickup gives (17, 12, 12).
    /// </summary>
    private int m_PillsPerPickup = 5;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            StartCoroutine(PickUpPill(other));
        }
    }

    private IEnumerator PickUpPill(Collider other)
    {
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<Collider>().enabled = false;
        // The collider that entered must carry PlayerStats, because stats is used without a null
        // check.
        PlayerStats stats = other.GetComponent<PlayerStats>();
        (int, int, int) pillStorage = stats.PillStorage;
        if (m_PillType == "red")
        {
            FindObjectOfType<AudioManager>().Play("RedPill");
            pillStorage.Item1 += m_PillsPerPickup;
        }
        else if (m_PillType == "blue")
        {
            FindObjectOfType<AudioManager>().Play("BluePill");
            // Blue goes into the third slot and green into the second, so the order of the slots
            // is not the order of these branches.
            pillStorage.Item3 += m_PillsPerPickup;
        }
        else if (m_PillType == "green")
        {
            FindObjectOfType<AudioManager>().Play("GreenPill");
            pillStorage.Item2 += m_PillsPerPickup;
        }
        // The property returns a copy of the value tuple, so the edited copy must be assigned back
        // or the change is lost. With an unmatched m_PillType, nothing changes but the pickup
        // still hides for the cooldown.
        stats.PillStorage = pillStorage;
        yield return new WaitForSeconds(m_Cooldown);
        GetComponent<MeshRenderer>().enabled = true;
        GetComponent<Collider>().enabled = true;
    }
}
