using UnityEngine;

public class AABWall : MonoBehaviour,ICombinationBase
{
    public void Cast(GameObject emitter)
    {
        //Based on the prefab of the reflectionwall created in runtime instead of the editor; this prevents unexpected behaviour the
        //closer you get to the spawned ReflectionWall
        GameObject clone = Instantiate(Resources.Load("ReflectionWall", typeof(GameObject))) as GameObject;
        // The wall is placed one unit ahead of the caster. Its height is then pinned to 1.1
        // whatever the caster's height.
        clone.transform.position = transform.position + transform.forward;
        clone.transform.position = new Vector3(clone.transform.position.x, 1.1f, clone.transform.position.z);
        clone.transform.rotation = transform.rotation;
        MakeSound();
    }

    /// <summary>
    /// Template override to specify name for health bar display
    /// </summary>
    /// <returns>"AABWall" ability name</returns>
    public override string ToString()
    {
        return "AABWall";
    }
    /// <summary>
    /// Plays the sound effect, given the sound effect file
    /// </summary>
    public void MakeSound()
    {
        FindObjectOfType<AudioManager>().Play("Wall");
    }
}
