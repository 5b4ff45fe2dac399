using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pepper Spray passively damage all enemies inside of it for a test amount, does not draw any agro, and has a maximum
/// life time. Will probably see some changes under the hood later to support telegraphing
/// </summary>
public class PepperSprayScript : MonoBehaviour, ISpellBase
{
    /// <summary>
    /// The (int) cast truncates: 10 times 1.5 gives 15, and 10 times 1.25 gives 12.
    /// </summary>
    private float m_DamagePerInstance = 10.0f;
    private float m_DamageMultiplier = 1.0f;
    private readonly Vector3 m_ScaleVector = new Vector3(6.0f, 6.0f, 6.0f);
    private readonly HashSet<GameObject> m_HitEnemies = new HashSet<GameObject>();
    public GameObject Emitter;

    void Start()
    {
        // A lifetime of 0.75 seconds, during which the spray grows by 6 units per second on each
        // axis, about 4.5 in total.
        StartCoroutine(Spray(0.75f, Emitter));
    }

    /// <summary>
    /// Keeps following the emitter around in-game so the pepper spray continues to travel with them, and also enables the destruction of the pepper spray.
    /// </summary>
    void Update()
    {
        if (Emitter == null)
        {
            //should only be called if the emitter is lost prematurely, though it never has been due to anything external in testing other than code edits.
            Destroy(gameObject);
            return;
        }

        // Same offset and 180 degree turn as at spawn, so the spray stays in front of the caster.
        transform.position = Emitter.transform.position + Vector3.up + Emitter.transform.forward;
        transform.rotation = Emitter.transform.rotation * Quaternion.Euler(0, 180, 0);
    }
    /// <summary>
    /// Coroutine that handles the scaling up and down of the pepper spray while destroying it on completion
    /// </summary>
    /// <param name="time">Used by the method to handle scaling time and the ending time; 0.75 additionally seems smooth to play around with, no real requirement in scaling up and down in a given timeframe</param>
    /// <param name="emitter">the player or enemy casting the spell which needs to re-enable their cast capability</param>
    /// <returns>Null</returns>
    IEnumerator Spray(float time, GameObject emitter)
    {
        while (time >= 0)
        {
            //scaling up the pepper spray, enemies inside it are tracked in m_HitEnemies to handle damage
            gameObject.transform.localScale = gameObject.transform.localScale + m_ScaleVector * Time.deltaTime;
            yield return null;
            time -= Time.deltaTime;
        }

        //emitter can then use spells again, and the pepper spray is destroyed at the end of it's life cycle,
        //see function doc for additional details
        emitter.GetComponent<SpellController>().EnableCasting();
        Destroy(gameObject);
    }

    /// <summary>
    /// In charge of causing the damage that is only applied after an enemy is inside of the pepper spray.
    /// </summary>
    private void FixedUpdate()
    {
        foreach (var enemy in m_HitEnemies)
        {
            if (enemy != null)
            {
                // Damage is applied every physics step to every tracked player, the caster
                // included if they are inside the trigger.
                InflictDamage(enemy, (int)(m_DamagePerInstance * m_DamageMultiplier));
            }
        }
    }

    /// <summary>
    /// Standard trigger methods to edit m_HitEnemies as someone enters and leaves the pepper spray
    /// </summary>
    /// <param name="collider">Enemy cast of the collider in question</param>
    public void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            // A HashSet, so entering twice without leaving still counts the player once.
            m_HitEnemies.Add(collider.gameObject);
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            m_HitEnemies.Remove(collider.gameObject);
        }
    }

    /// <summary>
    /// Unimplemented interface method; could work for destroying projectiles but did not test it as a feature, not the point for the demo.
    /// </summary>
    /// <param name="collision">Whatever the collision is</param>
    public void OnCollisionEnter(Collision collision)
    {
    }

    /// <summary>
    /// Uses the multiplier in the class to alter accorordingly when Reflection Wall is used
    /// </summary>
    /// <param name="multiplicationFactor">The reflection multipliers doubling the damage caused by this ability</param>
    public void MultiplyDamageBy(float multiplicationFactor)
    {
        m_DamageMultiplier *= multiplicationFactor;
    }

    /// <summary>
    /// Inflicts the damage required
    /// </summary>
    /// <param name="hitTarget">The object hit is already designated earlier</param>
    /// <param name="damage">this points back to int m_Damage, which the targetted damage taking will start from and then multiply as needed to pass into player.csharp stats</param>
    public void InflictDamage(GameObject hitTarget, float damage)
    {
        hitTarget.GetComponent<PlayerStats>().InflictDamage(damage, Emitter);
    }
}
