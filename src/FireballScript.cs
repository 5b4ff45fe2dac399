using System.Collections;
using UnityEngine;

public class FireballScript : MonoBehaviour, ISpellBase
{
    private Vector3 m_Velocity;
    private int m_VelocityMultiplier = 40;
    private float m_ImpactDamage = 100f;
    private float m_DoTTickDamage = 1;

    // Time in seconds
    private float m_DotTime = 2;

    private float m_DamageMultiplier = 1f;
    public GameObject Emitter;
    private GameObject m_Fire;

    /// <summary>
    /// Starts with the velocity to give the projectile movement
    /// </summary>
    void Start()
    {
        m_Velocity = transform.forward * m_VelocityMultiplier;
        gameObject.GetComponent<Rigidbody>().velocity = m_Velocity;
    }

    /// <summary>
    /// Method which can do things on collision, reflecting the projectile to the player's wall object as well as damage over time.
    /// </summary>
    /// <param name="collision">The target that was hit.</param>
    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // Impact deals 100 times the multiplier, cast to int. After one wall reflection that
            // is 150.
            InflictDamage(collision.gameObject, (int)(m_ImpactDamage * m_DamageMultiplier));
            m_Velocity = Vector3.zero;
            gameObject.GetComponent<Rigidbody>().velocity = m_Velocity;
            gameObject.GetComponent<SphereCollider>().enabled = false;
            // The hit player must have a FireballOnHit child, or this line throws.
            m_Fire = collision.gameObject.transform.Find("FireballOnHit").gameObject;
            m_Fire.SetActive(true);
            StartCoroutine(StartBurnDamage(collision.gameObject, m_DotTime));
            gameObject.GetComponent<ParticleSystem>().Stop();
        }
        else if (collision.gameObject.name.Contains("ReflectionWall"))
        {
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
    /// Running DoT mechanic for the fireballs
    /// </summary>
    IEnumerator StartBurnDamage(GameObject target, float time)
    {
        // Burning lasts about 2 seconds. Time is reduced by deltaTime, but each tick waits for a
        // physics step, so the tick count depends on frame timing.
        while(time > 0)
        {
            if(target == null)
            {
                //if target entered scene but immediately left or is removed from the scene otherwise
                break;
            }
            time-=Time.deltaTime;
            // (int) truncates the damage, so one tick at 1.5x deals 1, not 1.5.
            InflictDamage(target, (int)(m_DoTTickDamage*m_DamageMultiplier));
            yield return new WaitForFixedUpdate();
        }
        if(m_Fire != null)
        {
            m_Fire.SetActive(false);
        }

        Destroy(gameObject);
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
