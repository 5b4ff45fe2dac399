/*
 * Builds the end-of-match results screen from every save file in a SaveFiles folder under the
 * working directory. Start reads each file's "Key:Value" lines, tracks which player holds the
 * highest value of each stat and sums a score per player. It then starts one LetTextAppear
 * coroutine for each of four randomly drawn top stats and one GrowPointBars coroutine for the
 * ranked scores. Both coroutines wait the same load delay and the same random pause, so stat
 * colours, bar colours, point texts and player materials are revealed together before the button
 * canvas appears.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System.IO;
using System.Linq;
using UnityEngine.InputSystem;

public class StatsLoaderScript : MonoBehaviour
{
    private string m_BasePath = Directory.GetCurrentDirectory() + "/SaveFiles/";

    // Score settings
    [SerializeField] private int m_PointsPerKill = 250;
    /// <summary>
    /// Score weights: a file with DamageDone 400, EnemiesKilled 2 and TimesDied 1 scores 400 + 2 *
    /// 250 - 250 = 650.
    /// </summary>
    [SerializeField] private int m_PenaltyPerDeath = -250;
    [SerializeField] private int m_PenaltyPerSelfkill = -500;

    // Statistics loading animation settings
    [SerializeField] private float m_StatisticsLoadDelay = 2;
    [SerializeField] private float m_StatisticsLoadDuration = 3;

    // Stats textmeshpro text back reference
    [SerializeField] private GameObject[] m_StatsObjects = new GameObject[4];
    /// <summary>
    /// m_StatsObjects is indexed by the four shown stats and m_PointsObjects by rank, so at most
    /// four save files are expected; m_PlayerObjects prefabs are matched by player name.
    /// </summary>
    [SerializeField] private GameObject[] m_PointsObjects = new GameObject[4];
    [SerializeField] private GameObject[] m_PlayerObjects = new GameObject[4];

    // Ranking animation settings
    System.Random rnd = new System.Random();
    private float m_RandomWaitTime = 1;
    private float m_MaxGrowthfactorBar = 200;
    private int m_AmountOfPlayer;

    /// <summary>
    /// Spawned podium players paired with their own material, kept while a placeholder material
    /// hides them and put back at the reveal.
    /// </summary>
    List<(GameObject, Material)> m_SpawnedPlayers = new List<(GameObject, Material)>();

    [SerializeField] private GameObject m_Cube;
    [SerializeField] private GameObject m_ButtonCanvas;

    // Start is called before the first frame update
    void Start()
    {
        // Gather all data
        Dictionary<string, (string, float)> bestStats = new Dictionary<string, (string, float)>();

        List<(string, float)> playerPoints = new List<(string, float)>();

        // Load all files in memory that are in the designated directory
        if (!Directory.Exists(m_BasePath))
        {
            Directory.CreateDirectory(m_BasePath);
        }

        string[] filePaths = Directory.GetFiles(m_BasePath);
        m_AmountOfPlayer = filePaths.Length;
        
        // Next(10, 25) excludes 25, so the shared pause is one of 1.0, 1.1 … 2.4 seconds.
        m_RandomWaitTime = rnd.Next(10, 25) / 10f;

        foreach (string path in filePaths)
        {
            using (StreamReader reader = new StreamReader(path))
            {
                (string, float) currentPlayerPoints = (Path.GetFileName(path).Replace("Stats.txt", "").Replace("Player",""), 0.0f);

                while (!reader.EndOfStream)
                {
                    // Each line must hold a key and a number separated by a colon; float.Parse
                    // reads the number in the current culture's format.
                    string[] entry = reader.ReadLine().Split(":");
                    (string, float) tuple = (entry[0], float.Parse(entry[1]));

                    // The first file to report a stat owns it, and only a strictly larger value
                    // takes it over, so ties stay with the file read earlier.
                    if (!bestStats.ContainsKey(tuple.Item1))
                    {
                        bestStats[tuple.Item1] = (currentPlayerPoints.Item1, tuple.Item2);
                    }
                    else if (bestStats[tuple.Item1].Item2 < tuple.Item2)
                    {
                        bestStats[tuple.Item1] = (currentPlayerPoints.Item1, tuple.Item2);
                    }

                    // Keys other than these four still compete for best stat but add nothing to
                    // the score.
                    switch (tuple.Item1)
                    {
                        case "DamageDone":
                            currentPlayerPoints.Item2 += tuple.Item2;
                            break;
                        case "EnemiesKilled":
                            currentPlayerPoints.Item2 += tuple.Item2 * m_PointsPerKill;
                            break;
                        case "TimesDied":
                            currentPlayerPoints.Item2 += tuple.Item2 * m_PenaltyPerDeath;
                            break;
                        case "Selfkills":
                            currentPlayerPoints.Item2 += tuple.Item2 * m_PenaltyPerSelfkill;
                            break;
                    }
                }
                playerPoints.Add(currentPlayerPoints);
            }
        }

        // Go over all seen stats in a pseudo-random manner
        for (int statIndex = 0; statIndex < 4; statIndex++)
        {
            // Removing each drawn key keeps the four shown stats distinct, which needs at least
            // four different keys across all files.
            KeyValuePair<string, (string, float)> stat = bestStats.ElementAt(rnd.Next(bestStats.Count));

            Color col = GetColorFromName(stat.Value.Item1);

            StartCoroutine(LetTextAppear($"{stat.Key}: {stat.Value.Item2}", m_StatsObjects[statIndex],m_StatisticsLoadDuration, col));

            bestStats.Remove(stat.Key);
        }

        // Sorting descending puts the winner at index 0 and the lowest score last, which
        // GrowPointBars relies on for its min, max and rank positions.
        playerPoints = playerPoints.OrderByDescending(x => x.Item2).ToList();
        StartCoroutine(GrowPointBars(playerPoints));
    }

    Color GetColorFromName(string name)
    {
        // Any name that does not match one of these exactly falls back to white.
        return name switch
        {
            "Red" => Color.red,
            "Blue" => new Color(0.18f, 0.37f, 0.52f, 1f),
            "Green" => Color.green,
            "Yellow" => Color.yellow,
            _ => Color.white
        };
    }

    IEnumerator LetTextAppear(string text, GameObject textObject,  float appearDuration, Color textColor)
    {
        TMP_Text textfield = textObject.GetComponent<TMP_Text>();

        // Typing time is spread evenly: "DamageDone: 1200" has 16 characters, so over 3 s one
        // appears every 0.1875 s.
        float timeBetweenCharacters = appearDuration / text.Length;
        string textInField = "";
        float delaySeconds = 0;
        
        // Waiting to prevent statistic overlap with camera zoomin
        while (delaySeconds < m_StatisticsLoadDelay)
        {
            delaySeconds += Time.deltaTime;
            yield return null;
        }
        // Let individual characters come into the screen letter by letter
        while (text.Length >= textInField.Length + 1)
        {
            textInField += text[textInField.Length];
            textfield.text = textInField;
            // Realtime waits ignore Time.timeScale, unlike the scaled delay before and the scaled
            // WaitForSeconds after.
            yield return new WaitForSecondsRealtime(timeBetweenCharacters);
        }

        // Color the name with the color of the winner
        yield return new WaitForSeconds(m_RandomWaitTime);
        // wordInfo[1] is the second word TextMeshPro found, which for "Key: value" text is the
        // value, so the value takes the colour of the player holding it.
        TMP_WordInfo wordInfo = textfield.textInfo.wordInfo[1];
        for (int characterIndex = 0; characterIndex < wordInfo.characterCount; characterIndex++)
        {
            int charIndex = wordInfo.firstCharacterIndex + characterIndex;
            int meshIndex = textfield.textInfo.characterInfo[charIndex].materialReferenceIndex;
            int vertexIndex = textfield.textInfo.characterInfo[charIndex].vertexIndex;
            Color32[] vertexColors = textfield.textInfo.meshInfo[meshIndex].colors32;
            // Each character is a quad of four vertices starting at vertexIndex, so all four get
            // the colour; UpdateVertexData then uploads the edited colours to the mesh.
            vertexColors[vertexIndex] = textColor;
            vertexColors[vertexIndex + 1] = textColor;
            vertexColors[vertexIndex + 2] = textColor;
            vertexColors[vertexIndex + 3] = textColor;

        }
        textfield.UpdateVertexData(TMP_VertexDataUpdateFlags.All);
    }

    IEnumerator GrowPointBars(List<(string, float)> scoreList)
    {
        List<(GameObject, float)> growthList = new List<(GameObject, float)>();
        Vector3 initialScale = new Vector3(100, 70, 10);

        float maxPoints = scoreList[0].Item2;
        float minPoints = scoreList[scoreList.Count - 1].Item2;

        for (int i = 0; i < scoreList.Count; i++)
        {
            (string, float) player = scoreList[i];
            GameObject playerCube = Instantiate(m_Cube);
            // Ranks sit 2.67 units apart along z from -8: rank 0 at -8, rank 1 at about -5.33,
            // rank 3 at about 0.01.
            playerCube.transform.position = new Vector3(0, -3, i * 2.67f - 8);
            playerCube.transform.localScale = initialScale;

            playerCube.AddComponent<BoxCollider>();
            
            foreach (GameObject obj in m_PlayerObjects)
            {
                // A prefab is spawned for every entry whose name contains the player's name.
                if (!obj.name.Contains(scoreList[i].Item1)) continue;
                
                GameObject spawnedPlayerObject = Instantiate(obj);
                spawnedPlayerObject.transform.position = playerCube.transform.position + new Vector3(0.5f, 10, 0.75f);
                spawnedPlayerObject.transform.rotation = Quaternion.Euler(0, -90, 0);

                int rankingInt = CreateRankingAnimationIndex(i, scoreList.Count);
                spawnedPlayerObject.GetComponent<Animator>().SetInteger("Ranking", rankingInt);
                spawnedPlayerObject.GetComponent<Animator>().SetBool("IsPostScreen", true);
                // Hides the first RectTransform found under the spawned copy and turns off its
                // input and casting so the podium copy stays passive.
                spawnedPlayerObject.GetComponentInChildren<RectTransform>().gameObject.SetActive(false);
                spawnedPlayerObject.GetComponent<PlayerInput>().enabled = false;
                spawnedPlayerObject.GetComponent<SpellController>().DisableCasting();
                m_SpawnedPlayers.Add((spawnedPlayerObject, spawnedPlayerObject.GetComponentInChildren<Renderer>().material));

                // The original material was stored just above, so the reveal can put it back after
                // this placeholder.
                spawnedPlayerObject.GetComponentInChildren<Renderer>().material =
                    Resources.Load("MysteriousPlayerMaterial", typeof(Material)) as Material;
            }
            
            float barGrowth;
            if (minPoints != maxPoints)
            {
                // Scores scale to 0..200: with max 1000, min 200 and 600 points the bar grows by
                // 400 * 200 / 800 = 100, and the last-place bar does not grow.
                barGrowth = (player.Item2 - minPoints) *
                            m_MaxGrowthfactorBar /
                            (maxPoints - minPoints);
            }
            else
            {
                // Equal scores, a single player included, give every bar the full 200 and avoid
                // dividing by zero.
                barGrowth = m_MaxGrowthfactorBar;
            }

            growthList.Add((playerCube, barGrowth));
        }

        float delaySeconds = 0;

        while (delaySeconds < m_StatisticsLoadDelay)
        {
            delaySeconds += Time.deltaTime;
            yield return null;
        }

        float secondsPassed = 0;
        while (secondsPassed < m_StatisticsLoadDuration)
        {
            // Square-root easing front-loads growth: at 0.75 s of 3 s the bars are already at half
            // their target.
            float lerpTime = Mathf.Pow(secondsPassed / m_StatisticsLoadDuration, 0.5f);

            for (int i = 0; i < growthList.Count; i++)
            {
                growthList[i].Item1.transform.localScale =
                    initialScale +
                    new Vector3(0, 0, Mathf.Lerp(0, growthList[i].Item2, lerpTime));
            }

            secondsPassed += Time.deltaTime;
            yield return null;
        }
        // Small wait to let sound cue sync with animation
        yield return new WaitForSeconds(m_RandomWaitTime);

        for (int i = 0; i < scoreList.Count; i++)
        {
            GameObject bar = growthList[i].Item1;
            // Bars, point texts and colours are matched by rank index, the order growthList was
            // filled in.
            Color col = GetColorFromName(scoreList[i].Item1);
            bar.GetComponent<MeshRenderer>().material.color = col;

            TMP_Text pointText = m_PointsObjects[i].GetComponent<TMP_Text>();
            pointText.text = scoreList[i].Item2.ToString();
            pointText.color = col;
            

        }
        
        foreach (var tuple in m_SpawnedPlayers)
        {
            tuple.Item1.GetComponentInChildren<Renderer>().material = tuple.Item2;
        }

        yield return new WaitForSeconds(2);
        m_ButtonCanvas.SetActive(true);
    }

    /// <summary>
    /// Maps rank to an animation index: one player gives 0; two players give 0 and 3, three give 0,
    /// 2 and 3, four give 0 to 3, so first place is 0 and, for two to four players, last place is
    /// 3.
    /// </summary>
    private int CreateRankingAnimationIndex(int ranking, int amountOfPlayers)
    {
        if (amountOfPlayers == 1)
        {
            return 0;
        }

        if (amountOfPlayers == 2)
        {
            if (ranking != 0)
            {
                return 3;
            }
            else
            {
                return 0;
            }
        }

        if (amountOfPlayers == 3)
        {
            if (ranking != 0)
            {
                return ranking + 1;
            }
            else
            {
                return 0;
            }
        }

        return ranking;
    }
}
