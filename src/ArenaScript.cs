using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaScript : MonoBehaviour
{
    //variables the object will be using when it spawns; will always need the emitter, as they are essential to the damage multiplication
    //duration being how long the arena itself is there for, and the disappear duration
    //hoping for some sinking of the arena below the surface on its removal, which is not dynamic as of this moment, could be slowed down or sped up later, though.
    public GameObject Emitter;

    /// <summary>
    /// Applied to every player inside at spawn and divided back out on removal. Both steps must use
    /// the same value, so MultiplyDamageBy must not change it while the arena is up.
    /// </summary>
    private float m_DamageMultiplier = 1.5f;
    private float m_ArenaDuration = 4f;
    private float m_DisappearDuration = 1f;
    private float m_SinkingMultiplier = 2f;

    //the list of players who are actually in the arena and should have their
    //damage multiplication revoked when the arena is destroyed 
    private List<GameObject> m_PlayersInArena = new List<GameObject>();

    /// <summary>
    /// Called at start, checks what players are inside the arena to multiply their damage taken, and then proceeds to activate arena timeout
    /// </summary>
    void Start()
    {
        var insideTester = transform.Find("InsideTester");
        var players = GameObject.FindGameObjectsWithTag("Player");
        // The radius is scaled by only the x scale, which assumes the tester is scaled evenly on
        // all axes.
        var range = insideTester.GetComponent<SphereCollider>().radius * insideTester.transform.localScale.x;

        foreach (var player in players)
        {
            // Membership is tested only once, at spawn. Players who walk in later are unaffected,
            // and those who leave keep the multiplier.
            if ((player.transform.position - transform.position).magnitude <= range)
            {
                player.GetComponent<PlayerStats>()?.MultiplyDamageTakenBy(m_DamageMultiplier);
                // Every player inside, the caster included, is put on the arena cooldown. This
                // blocks anyone caught inside from casting a new arena while this one is up.
                player.GetComponent<SpellController>()?.AddCooldown("BBXArena");
                m_PlayersInArena.Add(player);
            }
        }

        StartCoroutine(Timeout(m_ArenaDuration));
    }

    /// <summary>
    /// When the arena isn't up for too long, starts the disappearing sequence before destroying the object
    /// </summary>
    /// <param name="time">The time in the arena after which the arena will disappear</param>
    IEnumerator Timeout(float time)
    {
        while (time >= 0)
        {
            yield return null;
            time -= Time.deltaTime;
        }

        // A total lifetime of about 4 seconds visible plus 1 second sinking, which is close to the
        // 4 second cooldown.
        StartCoroutine(Disappear(m_DisappearDuration));
    }

    /// <summary>
    /// Method designed with MultiPlayer in mind, the arena animation gets rid of the damage first, then it is able to be destroyed without messing anything up
    /// </summary>
    /// <param name="time">The duration of the animation in which making the arena go out of existance.</param>
    IEnumerator Disappear(float time)
    {
        while (time >= 0)
        {
            // The arena sinks at 2 units per second, so about 2 units in total over the 1 second.
            transform.position -= Vector3.up * m_SinkingMultiplier * Time.deltaTime;
            yield return null;
            time -= Time.deltaTime;
        }

        // Damage multipliers are reverted only after sinking. A player destroyed meanwhile is
        // skipped, since Unity's overloaded null check treats them as null.
        foreach (var player in m_PlayersInArena)
        {
            if (player != null)
            {
                player.GetComponent<PlayerStats>()?.DivideDamageTakenBy(m_DamageMultiplier);
            }
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Multiplies the damage multiplier the inside of the arena operates on
    /// </summary>
    /// <param name="multiplicationFactor">The factor by which you'd like to multiply the arena's damage multiplier by</param>
    public void MultiplyDamageBy(float multiplicationFactor)
    {
        m_DamageMultiplier *= multiplicationFactor;
    }

    public void InflictDamage(GameObject hitTarget, int damage)
    {   
    }
}
