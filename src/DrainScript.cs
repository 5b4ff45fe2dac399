using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrainScript : MonoBehaviour, ISpellBase
{
    private Vector3 m_Velocity;
    private int m_VelocityMultiplier = 25;
    private int m_Damage = 2;
    private float m_DamageMultiplier = 1;
    private float m_DrainDuration = 2f;
    private float m_DrainRange = 12f;
    public GameObject Emitter;
    private GameObject m_EnemyHit;
    private LineRenderer m_LineRenderer;
    private PlayerStats m_PlayerStats;

    [SerializeField] public Gradient Gradient;

    /// <summary>
    /// Starts with the velocity to grant the projectile movement
    /// </summary>
    void Start()
    {
        m_Velocity = transform.forward * m_VelocityMultiplier;
        gameObject.GetComponent<Rigidbody>().velocity = m_Velocity;
    }

    /// <summary>
    /// Method call at collision time, not trigger time to determine how the line renderer writes onto the target it hit.
    /// </summary>
    /// <param name="collision">the hitbox of the thing it hit</param>
    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            m_LineRenderer = gameObject.GetComponent<LineRenderer>();
            m_Velocity = Vector3.zero;
            gameObject.GetComponent<Rigidbody>().velocity = m_Velocity;
            gameObject.GetComponent<MeshRenderer>().enabled = false;
            gameObject.GetComponent<LineRenderer>().enabled = true;
            // The collider becomes a trigger so the stopped projectile no longer blocks or
            // triggers more collisions.
            gameObject.GetComponentInChildren<MeshCollider>().isTrigger = true;
            m_EnemyHit = collision.gameObject;
            m_PlayerStats = Emitter.GetComponent<PlayerStats>();
            //takes proper gameobject and the drain duration to reference them with the drain coroutine
            StartCoroutine(Drain(collision.gameObject, m_DrainDuration));
        }
        else if (collision.gameObject.name.Contains("ReflectionWall")) 
        {
            // The bounce reflects the stored velocity, not the rigidbody's current velocity.
            var dir = collision.GetContact(0).normal;
            m_Velocity = Vector3.Reflect(m_Velocity, dir);
            gameObject.GetComponent<Rigidbody>().velocity = m_Velocity;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Uses the multiplier in the class to alter accorordingly when Reflection Wall is used
    /// </summary>
    /// <param name="multiplicationFactor">The reflection multipliers doubling the damage caused by this ability (Doubled in ReflWall)</param>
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
        hitTarget.GetComponent<PlayerStats>().InflictDamage(damage * m_DamageMultiplier, Emitter);
    }

    /// <summary>
    /// Updates fixedtime where there is always some sort of drain and enables the destruction sequence.
    /// </summary>
    private void FixedUpdate()
    {
        //should stop and destroy object if the emitter is lost from the target
        if (Emitter == null)
        {
            //stops all executing coroutines such as player.stats's damage taking and destroys the drain object
            StopAllCoroutines();
            Destroy(gameObject);
            return;
        }

        //as long as the enemies are in the drain and are not externally destroyed somehow, the emitter will gain health where the drain damages
        //the enemy until an external source kills the enemy or they move outside the drain range, in which case it will also kill the drain spell
        if (m_EnemyHit != null)
        {
            // m_Damage is an int, so m_Damage / 2 uses integer division: 2 gives 1, and an odd
            // damage would round down.
            m_PlayerStats.Heal(m_Damage / 2);
            // Damage is applied every physics step while a target is held, separate from the Drain
            // coroutine's per-frame checks.
            InflictDamage(m_EnemyHit, m_Damage);
            if (!m_EnemyHit.activeSelf)
            {
                StopAllCoroutines();
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Method from which the drain healing starts, alongside controlling how long the drain channel is alive, and
    /// controlling how the line renderer works to display the drain.
    /// </summary>
    /// <param name="enemy">The enemy in the spell's causality, has their health due to external sources influenced here instead of inside the spell further</param>
    /// <param name="maxDrainTime">Maximum duration that the limit is able to go on, overriden both by losing the enemy and exceeding range</param>
    /// <returns>maxDrainTime is the remaining drain time, and drain will despawn itself if it runs out</returns>
    IEnumerator Drain(GameObject enemy, float maxDrainTime)
    {
        //positional vectors for range determining since y doesn't matter
        var enemyPos = new Vector3(enemy.transform.position.x, 0, enemy.transform.position.z);
        var playerPos = new Vector3(Emitter.transform.position.x, 0, Emitter.transform.position.z);

        // Distance ignores height. The drain ends at 12 units, after 2 seconds, when the target is
        // gone, or when the target is shielded.
        while ((enemyPos - playerPos).magnitude < m_DrainRange && maxDrainTime > 0 && enemy != null && (enemy.layer != LayerMask.NameToLayer("InvincibilityLayer")))
        {

            enemyPos = new Vector3(enemy.transform.position.x, 0, enemy.transform.position.z);
            playerPos = new Vector3(Emitter.transform.position.x, 0, Emitter.transform.position.z);
            

            maxDrainTime -= Time.deltaTime;

            m_LineRenderer.SetPosition(0, Emitter.transform.position + Vector3.up);
            m_LineRenderer.SetPosition(1, enemy.transform.position + Vector3.up);

            // The colour is sampled at distance over range, 0 to 1, so at 6 units the gradient is
            // read at 0.5. Alpha is then forced to 0.7.
            var alpha = Gradient.Evaluate((enemyPos - playerPos).magnitude / m_DrainRange);
            alpha.a = 0.7f;
            m_LineRenderer.material.color = alpha;
            yield return null;
        }

        //destroy the drain on completion via any of the three causes
        Destroy(gameObject);
    }
}
