/*
 * Spawns a Syringe prefab loaded from Resources half a unit up and one unit ahead of the caster,
 * launches it forward at 20 units per second, hands the caster to its SyringeScript, and plays the
 * GoldenShot sound.
 */
using UnityEngine;

public class ABXGoldenShot : MonoBehaviour, ICombinationBase
{
    public void Cast(GameObject emitter)
    {
        //Creates the projectile at runtime, relative to the emitter
        GameObject clone = Instantiate(Resources.Load("Syringe", typeof(GameObject))) as GameObject;
        clone.transform.position = transform.position + Vector3.up * 0.5f + transform.forward;
        clone.GetComponent<Rigidbody>().velocity = transform.forward * 20;
        // These extra 90-degree turns only change how the model faces, because the velocity was
        // already set from the caster's forward direction.
        clone.transform.rotation = transform.rotation * Quaternion.Euler(0, 90, 90);
        clone.GetComponent<SyringeScript>().Emitter = emitter;
        MakeSound();
    }
    public override string ToString()
    {
        return "ABXGoldenShot";
    }

    public void MakeSound()
    {
        FindObjectOfType<AudioManager>().Play("GoldenShot");
    }

}
