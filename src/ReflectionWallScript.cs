using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReflectionWallScript : MonoBehaviour, ISpellBase
{
    private float m_Duration = 3f;

    /// <summary>
    /// Initiates timeout sequence, including effects of reflection wall itself (upon collision) to the nearest things up close.
    /// </summary>
    void Start()
    {
        //Starts the timeout sequence for the reflection wall
        StartCoroutine(Timeout(m_Duration));
    }
    IEnumerator Timeout(float time)
    {
        while(time >=0)
        {
            yield return null;
            time -= Time.deltaTime;
        }
        Destroy(gameObject);
        
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Any object tagged Spell must carry an ISpellBase component, or this call throws.
        if(collision.gameObject.tag == "Spell")
        {
            collision.gameObject.GetComponent<ISpellBase>().MultiplyDamageBy(1.5f);            
        }
        // The wall is destroyed by any collision, so it reflects at most one hit before its 3
        // second timeout.
        Destroy(gameObject);
    }

    /// <summary>
    /// Not configured for reflection for spells, no real reasons to write it yet.
    /// </summary>
    public void MultiplyDamageBy(float multiplicationFactor)
    {
    }

    /// <summary>
    /// not configured for any interactions, the wall does nothing but reflect spells at the moment. does not even damage on reflection.
    /// </summary>
    public void InflictDamage(GameObject hitTarget, float damage)
    {
    }
}
