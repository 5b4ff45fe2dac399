using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BBBShield : MonoBehaviour, ICombinationBase
{
 
    //original material of the agent being ported over to the shield state, being returned to the position when the shield goes away
    private Material m_DefaultMaterial;

    public void Cast(GameObject emitter)
    {
        //initiates the invincibility shield, starting the timeout and holding onto the original material for the reset
        StartCoroutine(Timeout(2, emitter));
        emitter.layer = LayerMask.NameToLayer("InvincibilityLayer");
        var renderer = emitter.GetComponentInChildren<Renderer>();
        m_DefaultMaterial = renderer.material;
        renderer.material = Resources.Load("InvincibilityMaterial", typeof(Material)) as Material;
        emitter.GetComponent<SpellController>().DisableCasting();
        MakeSound();
    }

    //will remove the shield after the timeout, restoring the original material, layer and casting
    IEnumerator Timeout(float time, GameObject emitter)
    {
        while (time >= 0)
        {
            Debug.Log(gameObject.layer);
            yield return null;
            time -= Time.deltaTime;
        }
        emitter.GetComponentInChildren<Renderer>().material = m_DefaultMaterial;
        emitter.layer = LayerMask.NameToLayer("Player");
        emitter.GetComponent<SpellController>().EnableCasting();
    }

    /// <summary>
    /// Template override to specify name for health bar display
    /// </summary>
    /// <returns>"BBBShield" ability name</returns>
    public override string ToString()
    {
        return "BBBShield";
    }

    public void MakeSound()
    { 
        FindObjectOfType<AudioManager>().Play("Shield");
    }

}
