using UnityEngine;

public class BBATurret : MonoBehaviour, ICombinationBase
{
    public void Cast(GameObject emitter)
    {
        //Creates a prefab of the turret, acting as a deployed turret instead of a visualy representible one as a child
        GameObject clone = Instantiate(Resources.Load("Turret", typeof(GameObject))) as GameObject;
        clone.transform.position = transform.position + transform.forward;
        clone.transform.rotation = transform.rotation;
        clone.GetComponent<TurretScript>().Emitter = emitter;
    }

    /// <summary>
    /// Template override to specify name for health bar display
    /// </summary>
    /// <returns>"BBATurret" ability name</returns>
    public override string ToString()
    {
        return "BBATurret";
    }

}
