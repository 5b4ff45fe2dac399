using UnityEngine;

public class AAXPepperSpray : MonoBehaviour, ICombinationBase
{
    public void Cast(GameObject emitter)
    {
        //Creating pepper spray in runtime to spawn from the emitter relatively to their position
        GameObject clone = Instantiate(Resources.Load("PepperSpray", typeof(GameObject))) as GameObject;
        // The clone is placed in front of the caster and turned 180 degrees. PepperSprayScript
        // repeats this same offset every frame.
        clone.transform.position = transform.position + Vector3.up + transform.forward;
        clone.transform.rotation = transform.rotation * Quaternion.Euler(0, 180, 0);
        clone.GetComponent<PepperSprayScript>().Emitter = emitter;
        // Casting stays blocked until PepperSprayScript re-enables it at the end of its spray.
        emitter.GetComponent<SpellController>().DisableCasting();
        MakeSound();
    }

    /// <summary>
    /// Template override to specify name for health bar display
    /// </summary>
    /// <returns>"AAXPepperSpray" ability name</returns>
    public override string ToString()
    {
        return "AAXPepperSpray";
    }
    public void MakeSound()
    {
        FindObjectOfType<AudioManager>().Play("PepperSpray");
    }

}
