/*
 * Runs a ten-second beam turret for the casting player. Start starts a target refresh, which
 * re-reads all Player-tagged objects about once a second, and a despawn timer, and it finds the
 * child Ray and RayOrigin objects. FixedUpdate locks onto the nearest other player within 10 units
 * and queues that player's position every physics step. After the power-up sets m_IsShooting, it
 * aims the ray along queued positions and damages overlapping players. Losing range starts a
 * power-down that hides the ray, and a Spell hit destroys the turret early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretScript : MonoBehaviour, ISpellBase
{
    /// <summary>
    /// Filled during power-up and drained one entry per step while shooting, so the ray trails the
    /// target by about the 0.3 s power-up, about 15 entries at a 0.02 s fixed step.
    /// </summary>
    private readonly Queue<Vector3> m_HitPositions = new Queue<Vector3>();
    private readonly float m_AggroRange = 10;
    private readonly float m_PowerUpTime = 0.3f;
    private readonly float m_PowerDownTime = 0.6f;
    private readonly float m_MaxAnglePerSecond = 120f;
    private readonly float m_Damage = 2;
    private readonly float m_LiveSpanInSeconds = 10;

    // Object references
    GameObject m_Ray;
    GameObject m_RayOrigin;

    GameObject m_Target;
    GameObject[] m_Targets;

    // The beam's running power-up or power-down, which a new target stops without ending the
    // target refresh or the despawn timer
    Coroutine m_BeamRoutine;

    public GameObject Emitter;

    // Collision Components
    bool m_IsShooting;
    MeshCollider m_RayCollider;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GetTargets());
        StartCoroutine(DespawnTimer(m_LiveSpanInSeconds));
        // Including inactive children finds the Ray even while it is hidden.
        foreach (Transform transform in transform.GetComponentsInChildren<Transform>(true))
        {
            if (transform.gameObject.name == "Ray")
            {
                m_Ray = transform.gameObject;
                m_RayCollider = m_Ray.GetComponent<MeshCollider>();
            }

            else if (transform.gameObject.name == "RayOrigin")
            {
                m_RayOrigin = transform.gameObject;
            }
        }
        
        string playerID = Emitter.name.Replace("Player", "");
        m_Ray.GetComponent<MeshRenderer>().material = Resources.Load("RayMaterial" + playerID, typeof(Material)) as Material;
    }
    private IEnumerator GetTargets()
    {
        // The first lookup runs inside Start's StartCoroutine call, so m_Targets is set before the
        // first FixedUpdate; each refresh then starts a new copy of this coroutine about a second
        // later.
        m_Targets = GameObject.FindGameObjectsWithTag("Player");
        for (float timer = 0; timer < 1; timer += Time.deltaTime)
        {
            yield return null;
        }   
        
        StartCoroutine(GetTargets());
    }

    IEnumerator DespawnTimer(float time)
    {
        while (time >= 0)
        {
            yield return null;
            time -= Time.deltaTime;
        }
        Destroy(gameObject);

    }

    void FixedUpdate()
    {
        if (Emitter == null)
        {
            Destroy(gameObject);
        }

        if (m_Target == null)
        {
            float closestDist = float.PositiveInfinity;

            foreach (GameObject player in m_Targets)
            {
                if (player == Emitter)
                {
                    continue;
                }

                if (player == null)
                {
                    continue;
                }

                float dist = (m_RayOrigin.transform.position - player.transform.position).magnitude;
                if (dist > m_AggroRange)
                {
                    continue;
                }

                if (dist >= closestDist)
                {
                    continue;
                }

                // Each closer candidate restarts the power-up: with players at 8 and then 5 units,
                // the turret first takes the 8-unit one, then switches to the 5-unit one and
                // restarts the beam.
                m_Target = player;
                closestDist = dist;
                if (m_BeamRoutine != null)
                {
                    StopCoroutine(m_BeamRoutine);
                }
                m_BeamRoutine = StartCoroutine(PowerUpBeam(m_PowerUpTime));
            }
        }
        else
        {
            if ((m_RayOrigin.transform.position - m_Target.transform.position).magnitude > m_AggroRange)
            {
                m_Target = null;
                m_BeamRoutine = StartCoroutine(PowerDownBeam(m_PowerDownTime));
            }
            else
            {
                // Enqueued before the dequeue below, so while shooting the queue keeps the length
                // it built up during power-up.
                m_HitPositions.Enqueue(m_Target.transform.position);
            }
        }

        if (m_IsShooting)
        {
            if (!m_HitPositions.TryDequeue(out Vector3 hitPosition))
            {
                return;
            }

            Quaternion lookRotation = Quaternion.LookRotation(m_RayOrigin.transform.position - hitPosition, Vector3.up);
            // Turning is capped at 120 degrees per second, 2.4 degrees per step at a 0.02 s fixed
            // step.
            m_Ray.transform.rotation =
                Quaternion.RotateTowards(m_Ray.transform.rotation, lookRotation,
                    m_MaxAnglePerSecond * Time.fixedDeltaTime);

            // Every listed player, the emitter included, whose capsule's axis-aligned bounds
            // overlap the ray collider's bounds takes 2 damage per physics step.
            foreach (GameObject player in m_Targets)
            {
                if (player == null)
                {
                    continue;
                }

                if (!m_RayCollider.bounds.Intersects(player.GetComponent<CapsuleCollider>().bounds))
                {
                    continue;
                }

                InflictDamage(player, m_Damage);
            }
        }
    }

    public void InflictDamage(GameObject hitTarget, float damage)
    {
        hitTarget.GetComponent<PlayerStats>().InflictDamage(damage, Emitter);
    }

    public void OnCollisionEnter(Collision collision)
    {
        // If it gets hit by a spell, the turret is destroyed
        if (collision.gameObject.tag == "Spell")
        {
            Destroy(gameObject);
        }
    }
    public void OnTriggerEnter(Collider collider)
    {
        // If it gets hit by a spell, the turret is destroyed
        if (collider.gameObject.tag == "Spell")
        {
            Destroy(gameObject);
        }
    }

    IEnumerator PowerUpBeam(float time)
    {
        m_Ray.SetActive(true);
        // Aims at where the target stands when the power-up starts; FixedUpdate assigns m_Target
        // just before starting this coroutine.
        Vector3 dirVec = m_RayOrigin.transform.position - m_Target.transform.position;
        Quaternion targetRotation = Quaternion.LookRotation(dirVec, Vector3.up);
        while (time >= 0)
        {
            m_Ray.transform.rotation = Quaternion.RotateTowards(m_Ray.transform.rotation, targetRotation, m_MaxAnglePerSecond * Time.deltaTime);
            yield return null;
            time -= Time.deltaTime;
        }

        m_IsShooting = true;
    }

    IEnumerator PowerDownBeam(float time)
    {
        // With the queue cleared, the shooting branch has nothing to dequeue, so no damage is
        // dealt during the power-down and old positions are not reused later.
        m_HitPositions.Clear();
        while(time >= 0)
        {
            m_Ray.transform.rotation = Quaternion.RotateTowards(m_Ray.transform.rotation, Quaternion.Euler(-90, 0, 0), m_MaxAnglePerSecond * Time.deltaTime);
            yield return null;
            time -= Time.deltaTime;
        }
        m_IsShooting = false;
        m_Ray.SetActive(false);
        // Snaps to the rest rotation, since 0.6 s at 120 degrees per second turns at most 72
        // degrees.
        m_Ray.transform.rotation = Quaternion.Euler(-90, 0, 0);
    }

    public void MultiplyDamageBy(float multiplicationFactor)
    {
    }
}
