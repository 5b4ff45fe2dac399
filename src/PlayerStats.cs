/*
 * Holds a player's health, damage multiplier, pill counts and a table of round statistics, and
 * handles death, ragdoll and respawn. InflictDamage records damage on both sides and calls Die
 * only on the hit that crosses zero. Die records the kill, switches to ragdoll and starts a timer
 * that calls Respawn. Respawn picks a spawn point, undoes the ragdoll and calls Start again to
 * reset the stats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
    public readonly float HPmax = 1000;
    public float HP { get; set; }
    [SerializeField] private GameObject[] m_SpawnPoints;
    public int Speed { get; set; }
    public float RespawnTimer = 3;
    private float DamageTakenMultiplier { get; set; }
    /// <summary>
    /// The three slots are red, green and blue, in that order, as PickUp fills them.
    /// </summary>
    public (int, int, int) PillStorage { get; set; }
    /// <summary>
    /// Only these six keys exist, so UpdateDictionaryEntry with any other key throws
    /// KeyNotFoundException, because += reads the entry first.
    /// </summary>
    private Dictionary<string, float> m_StatsDictionary = new Dictionary<string, float>
    {
        { "HealingDone", 0 },
        { "DamageDone", 0 },
        { "DamageTaken", 0 },
        { "TimesDied", 0 },
        { "EnemiesKilled", 0 },
        { "Selfkills", 0},
    };

    private void Start()
    {
        HP = HPmax;
        Speed = 10;
        DamageTakenMultiplier = 1;
        PillStorage = (12, 12, 12);
        // Respawn calls Start again, so each respawn restores full HP, a multiplier of 1 and pills
        // of (12, 12, 12).
        m_SpawnPoints = GameObject.FindGameObjectsWithTag("Spawnpoint");
    }

    public void UpdateDictionaryEntry(string key, float valueToIncreaseBy)
    {
        m_StatsDictionary[key] += valueToIncreaseBy;
    }

    public Dictionary<string, float> GetStatsDict()
    {
        // Returns the live dictionary, not a copy, so callers see later updates and can change it.
        return m_StatsDictionary;
    }

    public void InflictDamage(float damage, GameObject damageDealer)
    {
        // The multiplier applies before HP changes and before both stat entries. For example, 100
        // damage at 0.5 records 50, and from HP 30 that leaves -20, which kills.
        damage *= DamageTakenMultiplier;
        bool wasAlive = HP > 0;
        HP -= damage;
        UpdateDictionaryEntry("DamageTaken", damage);
        // The damage dealer must have PlayerStats. A self-hit credits this same object.
        damageDealer.GetComponent<PlayerStats>().UpdateDictionaryEntry("DamageDone", damage);
        // Damage keeps coming in after death; only the hit that takes HP to zero or below kills.
        if (wasAlive && HP <= 0)
        {
            Die(damageDealer);
        }
    }

    public void Heal(float healAmount)
    {
        // The full amount is recorded before capping, so healing 100 at HP 950 records 100 but
        // raises HP only to 1000.
        UpdateDictionaryEntry("HealingDone", healAmount);
        HP = Mathf.Min(HP + healAmount, HPmax);
    }

    private void Die(GameObject killer)
    {
        if (killer == gameObject)
        {
            UpdateDictionaryEntry("Selfkills", 1);
        }
        else
        {
            killer.GetComponent<PlayerStats>().UpdateDictionaryEntry("EnemiesKilled", 1);
        }
        UpdateDictionaryEntry("TimesDied", 1);
        InitiateRagdoll();
        StartCoroutine(WaitForRespawn());
    }

    public void MultiplyDamageTakenBy(float multiplier)
    {
        // Multiply and divide are meant to come in matching pairs: multiplying by 2 and later
        // dividing by 2 brings the value back to where it was.
        DamageTakenMultiplier *= multiplier;
    }

    public void DivideDamageTakenBy(float divider)
    {
        DamageTakenMultiplier /= divider;
    }

    public void SetRigidbodyStates(bool state)
    {
        Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rigidbody in rigidbodies)
        {
            // Passing true makes every child body kinematic. The ragdoll passes false so the
            // bodies simulate physics.
            rigidbody.isKinematic = state;
        }
    }

    public void SetColliderStates(bool state)
    {
        Collider[] colliders = GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            // The CharacterController is skipped because the movement and respawn code turn it on
            // and off directly.
            if (!(collider is CharacterController))
            {
                collider.enabled = state;
            }
        }
    }

    public void InitiateRagdoll()
    {
        GetComponent<Animator>().enabled = false;
        GetComponent<PlayerMovement>().enabled = false;
        GetComponent<CharacterController>().enabled = false;
        RectTransform[] rects = gameObject.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform rect in rects)
        {
            if (rect.gameObject.name == "UI")
            {
                // Hides only the first descendant named "UI". Respawn turns it back on through
                // transform.Find.
                rect.gameObject.SetActive(false);
                break;
            }
        }
        SetRigidbodyStates(false);
        SetColliderStates(true);
    }

    public void Respawn()
    {
        var validRespawnPoints = new List<GameObject>();
        GameObject[] playerObjects = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject spawnPoint in m_SpawnPoints)
        {
            bool tooClose = false;
            foreach (GameObject player in playerObjects)
            {
                float distance = (player.transform.position - spawnPoint.transform.position).sqrMagnitude;
                // A squared distance of 400 means 20 units, so a spawn point counts only if every
                // tagged player is at least 20 units away.
                if (distance < 400)
                {
                    tooClose = true;
                    break;
                }
            }
            if (!tooClose)
            {
                validRespawnPoints.Add(spawnPoint);
            }
        }
        GameObject spawnPointToUse;
        if (validRespawnPoints.Count > 0)
        {
            // Random.Range with ints leaves out the upper bound, so any index in the list can be
            // picked. If every point is too close, any spawn point is used.
            spawnPointToUse = validRespawnPoints[Random.Range(0, validRespawnPoints.Count)];
        }
        else
        {
            spawnPointToUse = m_SpawnPoints[Random.Range(0, m_SpawnPoints.Length)];
        }
        // Places the player two units in front of the chosen spawn point.
        Vector3 spawnPos = spawnPointToUse.transform.position + spawnPointToUse.transform.forward * 2;
        gameObject.transform.position = spawnPos;
        GetComponent<Animator>().enabled = true;
        GetComponent<PlayerMovement>().enabled = true;
        GetComponent<CharacterController>().enabled = true;
        gameObject.transform.Find("UI").gameObject.SetActive(true);
        SetRigidbodyStates(true);
        SetColliderStates(false);
        Start();
        MakeSound();
    }

   private IEnumerator WaitForRespawn()
    {
        yield return new WaitForSeconds(RespawnTimer);
        Respawn();
    }

    public void MakeSound()
    {
        FindObjectOfType<AudioManager>().Play("Burp");
    }
}
