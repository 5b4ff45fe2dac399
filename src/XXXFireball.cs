/*
 * Spawns a Fireball 2 units ahead of the caster at height 1, tilted 0.3 degrees in pitch, assigns
 * the emitter and plays the FireBall sound.
 */
using UnityEngine;

public class XXXFireball : MonoBehaviour, ICombinationBase
{
    private Vector3 m_AngleForRange = new(0.3f, 0f, 0f);
    private float m_OffsetSpawnpoint = 2f;

    public void Cast(GameObject emitter)
    {
        GameObject fireball = Instantiate(Resources.Load("Fireball", typeof(GameObject))) as GameObject;

        fireball.transform.position =
            new Vector3(transform.position.x, 1f, transform.position.z) + transform.forward * m_OffsetSpawnpoint;
        Debug.Log(transform.position);
        fireball.transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + m_AngleForRange);
        fireball.GetComponent<FireballScript>().Emitter = emitter;

        MakeSound();
    }

    public override string ToString()
    {
        return "XXXFireball";
    }

    public void MakeSound()
    {
        // Looks up the AudioManager by type on each cast instead of holding a reference.
        FindObjectOfType<AudioManager>().Play("FireBall");
    }
}
