using System.Collections;
using UnityEngine;

/// <summary>
/// Heal spell, restores the caster's health over a short duration.
/// </summary>
public class AAAHeal : MonoBehaviour, ICombinationBase
{
    /// <summary>
    /// Heals this much on every physics step for 3 seconds. At the default fixed step of 0.02 s
    /// that is 150 ticks, about 250 health in total.
    /// </summary>
    private float m_HealPerTick = 1.6666667f;
    private float m_HealDuration =  3f;
    public void Cast(GameObject emitter)
    {
        //Prefab attached to the player themselves, will enable it
        var emitterTransform = emitter.transform.Find("Heal");
        // A child named Heal must exist with RingHeal and Smoke children, or Find returns null
        // here.
        emitterTransform.Find("RingHeal").GetComponent<ParticleSystem>().Play();
        emitterTransform.Find("Smoke").GetComponent<ParticleSystem>().Play();
        //will heal tick by tick from the constant, hopefully supporting new healing stats later down the road
        //different number of ticks or constant bonus healing or maybe some different number of bonus healing
        //should all be easy conversions from here
        StartCoroutine(HealPerInstance(m_HealDuration, emitter));
        MakeSound();
    }
    /// <summary>
    /// Template override to specify name for health bar display
    /// </summary>
    /// <returns>"AAAHeal" ability name</returns>
    public override string ToString()
    {
        // This string is the key into SpellController's cooldown table, so it must match that
        // entry exactly.
        return "AAAHeal";
    }

    /// <summary>
    /// It just heals you bro
    /// </summary>
    /// <param name="duration">Duration of healing</param>
    /// <param name="emitter">Who heals</param>
    /// <returns>Acts as a time delay on each amount of healing</returns>
    IEnumerator HealPerInstance(float duration, GameObject emitter)
    {
        while(duration > 0){
        emitter.GetComponent<PlayerStats>().Heal(m_HealPerTick);
        // The step uses fixedDeltaTime because the loop waits one physics step per tick.
        duration -= Time.fixedDeltaTime;
        yield return new WaitForFixedUpdate();
        }
    }
    public void MakeSound()
    {
        FindObjectOfType<AudioManager>().Play("Heal");
    }
}
