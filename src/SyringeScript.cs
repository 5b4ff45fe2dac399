using UnityEngine;

/// <summary>
/// Projectile. The first player it touches takes the damage and the projectile is destroyed;
/// anything else bounces it.
/// </summary>
public class SyringeScript : MonoBehaviour, ISpellBase
{
    // Damage settings
    private int m_Damage = 334;
    float m_DamageMultiplier = 1f;

    // Object references
    public GameObject Emitter;

    // Collision Components
    private Vector3 m_Velocity;

    // Start is called before the first frame update
    void Start()
    {
        // The cached velocity is what gets reflected. Vector3.Reflect keeps magnitude, so speed
        // stays the same across bounces.
        m_Velocity = GetComponent<Rigidbody>().velocity;
    }

    public void InflictDamage(GameObject hitTarget, float damage)
    {
        hitTarget.GetComponent<PlayerStats>().InflictDamage(damage, Emitter);
    }

    public void OnCollisionEnter(Collision collision)
    {
        // If it hits a player, the player takes damage
        if (collision.gameObject.tag == "Player")
        {
            InflictDamage(collision.gameObject, (int)(m_Damage * m_DamageMultiplier));

            Destroy(gameObject);
            return;
        }

        ReflectProjectile(collision);
    }

    public void MultiplyDamageBy(float multiplicationFactor)
    {
        m_DamageMultiplier *= multiplicationFactor;
    }

    private void ReflectProjectile(Collision collision)
    {
        Vector3 surfaceNormal = collision.GetContact(0).normal;
        m_Velocity = Vector3.Reflect(m_Velocity, surfaceNormal);
        GetComponent<Rigidbody>().velocity = m_Velocity;
        transform.rotation = Quaternion.LookRotation(m_Velocity, Vector3.up);
        transform.rotation *= Quaternion.Euler(0, 90, 90); //fix the rotation of the mesh
    }
}
