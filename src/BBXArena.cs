using UnityEngine;

public class BBXArena : MonoBehaviour, ICombinationBase
{
    public void Cast(GameObject emitter)
    {
        //immense room for improvement in runtime spell creation, 0.6 y-coord being applied to everything is just as
        //slapdash as the trigger arena I created for the AI on the go; not sure what layer hitting things outside of
        //arena will even do, but somewhere I remember realizing the arena sorta sat ontop of the ground's hitbox,
        //which was not at all the expected behaviour.
        GameObject clone = Instantiate(Resources.Load("HoboArena", typeof(GameObject))) as GameObject;
        clone.transform.position = new Vector3(transform.position.x ,0.6f , transform.position.z);
        clone.transform.rotation = transform.rotation;
        clone.GetComponent<ArenaScript>().Emitter = emitter;
        MakeSound();
    }

    /// <summary>
    /// Template override to specify name for health bar display
    /// </summary>
    /// <returns>"BBXArena" ability name</returns>
    public override string ToString()
    {
        return "BBXArena";
    }
    public void MakeSound()
    {
        FindObjectOfType<AudioManager>().Play("Arena");
    }
}
