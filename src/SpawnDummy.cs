using UnityEngine;

public class SpawnDummy : MonoBehaviour
{
    public GameObject playerObject;

    // Start is called before the first frame update
    void Start()
    {
        // Spawns a test player at a fixed position, facing +X.
        GameObject player = Instantiate(playerObject);
        player.transform.position = new Vector3(-29, -0.75f, 6f);
        player.transform.rotation = Quaternion.Euler(0, 90, 0);
    }
}
