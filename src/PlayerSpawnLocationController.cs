/*
 * Places each newly joined player at its spawn point and keeps it still until the round starts,
 * then either frees all players or ends with a message. PlayerInputManager calls OnPlayerJoin.
 * Each call sets the prefab for the next join and finds the new player by comparing against the
 * previous snapshot of tagged players. StartRound closes joining. With fewer than two players it
 * returns to menu scene 1 after one second.
 */
using System;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerSpawnLocationController : MonoBehaviour
{
    [SerializeField] private GameObject[] m_SpawnPoints = new GameObject[4];
    [SerializeField] private GameObject[] m_PlayerObjects = new GameObject[4];
    [SerializeField] private GameObject m_LevelLoader;
    [SerializeField] private GameObject m_WinCanvasObject;
    [SerializeField] private Transform[] m_UiCanvasElementPlayers;
    readonly System.Random rnd = new System.Random();
    private GameObject[] m_AlreadySpawnedPlayers = new GameObject[0];

    private void Start()
    {
        // The first player to join uses the first prefab. Each later prefab is set in
        // OnPlayerJoin.
        gameObject.GetComponent<PlayerInputManager>().playerPrefab = m_PlayerObjects[0];
    }

    private IEnumerator ReturnToMenu(float seconds)
    {
        float timeRemaining = seconds;
        // Counts down by each frame's deltaTime, then loads build index 1.
        while (timeRemaining > 0)
        {
            timeRemaining -= Time.deltaTime;
            yield return null;
        }

        m_LevelLoader.GetComponent<LevelLoader>().LoadLevelByIndex(1);
    }

    public void OnPlayerJoin(PlayerInput context)
    {
        // Sets the prefab for the next join: after player 0 joins, player 1 gets prefab 1, and
        // after player 3 it wraps back to prefab 0.
        gameObject.GetComponent<PlayerInputManager>().playerPrefab = m_PlayerObjects[(1+context.playerIndex) %4];
        GameObject[] allCurrentPlayers = GameObject.FindGameObjectsWithTag("Player");
        foreach(GameObject player in allCurrentPlayers)
        {
            // The new player is the first tagged object missing from the last snapshot. Only one
            // player is set up per call.
            if (!m_AlreadySpawnedPlayers.Contains(player))
            {
                m_UiCanvasElementPlayers[context.playerIndex].gameObject.SetActive(true);
                // Stripping "(Clone)" matters because RoundTimerScript uses this name to name the
                // stats file.
                player.name = player.name.Replace("(Clone)", "");
                CharacterController chrCon = player.GetComponent<CharacterController>();
                // Lifts 20 units, shifts by the offset to the spawn point, then drops 19, so with
                // no collisions the player ends one unit above the spawn point.
                chrCon.Move(new Vector3(0, 20, 0));
                chrCon.Move(m_SpawnPoints[context.playerIndex % 4].transform.position - player.transform.position);
                chrCon.Move(new Vector3(0, -19, 0));
                // The controller, gravity and casting stay off until StartRound turns them back
                // on.
                chrCon.enabled = false;
                player.GetComponent<Rigidbody>().useGravity = false;
                player.GetComponent<SpellController>().DisableCasting();
                break;
            }
        }
        // Stores every tagged player found now, so the next join can tell which player is new.
        m_AlreadySpawnedPlayers = allCurrentPlayers;
    }

    public void StartRound()
    {
        gameObject.GetComponent<PlayerInputManager>().DisableJoining();
        GameObject[] playerObjects = GameObject.FindGameObjectsWithTag("Player");
        if(playerObjects.Length < 2)
        {
            m_WinCanvasObject.SetActive(true);
            TMP_Text winCanvasText = m_WinCanvasObject.GetComponentInChildren<TMP_Text>();
            string winCanvasMessage;
            if (playerObjects.Length == 1)
            {
                winCanvasMessage = "Only one player joined\nGame was not started";
                playerObjects[0].GetComponent<CharacterController>().enabled = false;
            }
            else
            {
                winCanvasMessage = "Nobody joined\nGame was not started";
            }
            winCanvasText.text = winCanvasMessage;
            StartCoroutine(ReturnToMenu(1f));
        }
        else
        {
           // Frees the players from the last join snapshot rather than from the fresh search
           // above.
           foreach(GameObject player in m_AlreadySpawnedPlayers)
            {
                CharacterController chrCon = player.GetComponent<CharacterController>();
                player.GetComponent<Rigidbody>().useGravity = true;
                player.GetComponent<SpellController>().EnableCasting();
                chrCon.enabled = true;
            }
        }
    }
}
