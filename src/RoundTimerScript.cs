/*
 * Runs a round clock of 3 minutes 11 seconds and shows it as minutes and seconds. When less than a
 * second is left, it writes one stats file per player and loads scene 3. Start clears stats files
 * from earlier rounds in the SaveFiles folder under the working directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;

public class RoundTimerScript : MonoBehaviour
{
    [SerializeField] private TMP_Text m_TimeDisplay;
    [SerializeField] private GameObject m_LevelLoader;
    private string m_BasePath = Directory.GetCurrentDirectory() + "/SaveFiles/";
    private bool m_IsTransitioning;
    private TimeSpan m_Time;

    // Start is called before the first frame update
    void Start()
    {
        m_Time = new TimeSpan(00, 03, 11);
        if (!Directory.Exists(m_BasePath))
        {
            Directory.CreateDirectory(m_BasePath);
        }
        string[] files = Directory.GetFiles(m_BasePath);
        foreach (string file in files)
        {
            // Deletes every file whose name contains "Stats", which matches the files this script
            // writes.
            if (Path.GetFileName(file).Contains("Stats"))
            {
                File.Delete(file);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // deltaTime is rounded to whole milliseconds before it is subtracted.
        m_Time -= TimeSpan.FromMilliseconds(Mathf.RoundToInt(Time.deltaTime * 1000));
        // Shows the time as "m:ss", for example 125 seconds left shows "2:05".
        m_TimeDisplay.text = String.Format("{0}:{1:00}", (int)m_Time.TotalMinutes, m_Time.Seconds);
        if (m_Time.TotalSeconds < 1 && !m_IsTransitioning)
        {
            // The flag makes the writing and the scene load happen only once, even though Update
            // keeps running.
            m_IsTransitioning = true;
            GameObject[] playerObjects = GameObject.FindGameObjectsWithTag("Player");
            foreach(GameObject playerObject in playerObjects)
            {
                Dictionary<string, float> stats = playerObject.GetComponent<PlayerStats>().GetStatsDict();
                // Files are named from the player's object name, for example "Player1Stats.txt",
                // and each file is overwritten.
                using (StreamWriter playerSaveFile = new StreamWriter(m_BasePath + playerObject.name + "Stats.txt"))
                 {
                    foreach(KeyValuePair<string, float> entry in stats)
                    {
                        // Each line is "Key:value" with the value cut to an integer, so DamageDone
                        // 123.7 is written as "DamageDone:123".
                        playerSaveFile.WriteLine(String.Format("{0}:{1}", entry.Key, (int)entry.Value));
                    }
                }
            }
            m_LevelLoader.GetComponent<LevelLoader>().LoadLevelByIndex(3);
            
        }
    }
}
