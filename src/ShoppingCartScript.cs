/*
 * Turns the casting player into a cart for two seconds. Start blocks the emitter's spellcasting,
 * flags cart movement, halves the damage it takes and sets the cart animation, and Timeout later
 * undoes each of these before destroying the cart. While alive, the cart follows the emitter and
 * shoves other players it touches. It keeps those players in a set that FixedUpdate damages every
 * physics step until they leave the trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShoppingCartScript : MonoBehaviour, ISpellBase
{
    public GameObject Emitter;
    private Animator m_Animator;

    private HashSet<GameObject> m_HitEnemies = new HashSet<GameObject>();

    private float m_Damage = 10f;
    float m_DamageMultiplier = 1f;
    private float m_DamageReductionFactor = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        Emitter.GetComponent<SpellController>().DisableCasting();
        Emitter.GetComponent<PlayerMovement>().SetShoppingCartState(true);
        // Factor 0.5 halves incoming damage; Timeout divides by the same field, so both calls must
        // keep using it for the emitter's damage taken to return to its earlier value.
        Emitter.GetComponent<PlayerStats>().MultiplyDamageTakenBy(m_DamageReductionFactor);
        m_Animator = Emitter.GetComponent<Animator>();
        m_Animator.SetBool("IsCart", true);
        StopCoroutine(Emitter.GetComponent<PlayerMovement>().StartDashCooldown());
        StartCoroutine(Emitter.GetComponent<PlayerMovement>().StartDashCooldown());
        // Total lifetime is 2 s; the animation flag is cleared 0.3 s earlier, at about 1.7 s.
        StartCoroutine(Timeout(2f));
    }

    // Update is called once per frame
    void Update()
    {
        if (Emitter == null)
        {
            // Destroying the cart also stops its coroutines, so Timeout's restoration of the
            // emitter does not run on this path.
            Destroy(gameObject);
            return;
        }

        transform.position = new Vector3(Emitter.transform.position.x, 1.1f, Emitter.transform.position.z);
        transform.rotation = Emitter.transform.rotation;
    }

    private void FixedUpdate()
    {
        foreach (GameObject enemy in m_HitEnemies)
        {
            if (enemy != null)
            {
                // Each enemy still inside the trigger takes (int)(10 * 1) = 10 damage per physics
                // step, credited to the emitter.
                InflictDamage(enemy, (int)(m_Damage * m_DamageMultiplier));
            }
        }
    }

    IEnumerator Timeout(float time)
    {
        StartCoroutine(TimeoutForAnimation(time - 0.3f));
        while (time >= 0)
        {
            yield return null;
            time -= Time.deltaTime;
        }

        Emitter.GetComponent<SpellController>().EnableCasting();
        Emitter.GetComponent<PlayerStats>().DivideDamageTakenBy(m_DamageReductionFactor);
        Emitter.GetComponent<PlayerMovement>().SetShoppingCartState(false);
        Destroy(gameObject);
    }

    IEnumerator TimeoutForAnimation(float time)
    {
        while (time >= 0)
        {
            yield return null;
            time -= Time.deltaTime;
        }
        m_Animator.SetBool("IsCart", false);
    }

    public void OnTriggerEnter(Collider collider)
    {
        // The emitter's own collider is skipped, so the cart never pushes or adds its caster to
        // the damage set.
        if (collider.gameObject.tag == "Player" && collider.gameObject != Emitter)
        {
            // Get direction of enemy now
            Vector3 direction = collider.gameObject.transform.position - transform.position;

            // Collider with velocity of cart
            StartCoroutine(PushPlayer(collider.gameObject.GetComponent<CharacterController>(), direction, 0.2f));

            m_HitEnemies.Add(collider.gameObject);
        }
    }

    IEnumerator PushPlayer(CharacterController player, Vector3 knockbackDirection, float time)
    {
        // Speed is read once at impact, so the shove covers about time times speed: at speed 5
        // over 0.2 s the target moves about 1 unit away from the cart.
        float movespeed = Emitter.GetComponent<PlayerMovement>().GetSpeed();
        while (time >= 0)
        {
            player.Move(knockbackDirection.normalized * Time.deltaTime * movespeed);
            yield return null;
            time -= Time.deltaTime;
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            // Removing a player that was never added, such as the emitter, leaves the set
            // unchanged.
            m_HitEnemies.Remove(collider.gameObject);
        }
    }

    public void InflictDamage(GameObject hitTarget, float damage)
    {
        hitTarget.GetComponent<PlayerStats>().InflictDamage(damage, Emitter);
    }

    public void OnCollisionEnter(Collision collision)
    {
    }

    public void MultiplyDamageBy(float multiplicationFactor)
    {
    }
}
