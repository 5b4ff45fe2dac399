/*
 * Spawns a DrainProjectile 2 units in front of the caster at height 1, pitched by the added angle,
 * and hands it the emitter.
 */
using UnityEngine;

public class XXBDrain : MonoBehaviour, ICombinationBase
{
    private Vector3 m_AngleForRange = new Vector3(4f, 0f, 0f);
    private float m_OffsetSpawnpoint = 2f;

    public void Cast(GameObject emitter)
    {
        GameObject drain = Instantiate(Resources.Load("DrainProjectile", typeof(GameObject))) as GameObject;

        drain.transform.position =
            new Vector3(transform.position.x, 1f, transform.position.z) + transform.forward * m_OffsetSpawnpoint;
        Debug.Log(transform.position);

        // Adding 4 to the x Euler angle tilts the projectile 4 degrees in pitch relative to the
        // caster.
        drain.transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + m_AngleForRange);
        
        drain.GetComponent<DrainScript>().Emitter = emitter;
    }

    public override string ToString()
    {
        return "XXBDrain";
    }
}
