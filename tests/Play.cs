using System;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in one place, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes for the tests.</summary>
static class Play
{
    public static PlayerStats Stats(this GameObject player) => player.GetComponent<PlayerStats>();
    public static float HP(this GameObject player) => player.Stats().HP;
    public static float Stat(this GameObject player, string key) => player.Stats().GetStatsDict()[key];
    public static GameObject Spawned(string prefab) => GameObject.Find(prefab + "(Clone)");

    /// <summary>A started round with the first player at (-5, 0, 0) facing +Z and the others that far ahead, facing it.</summary>
    public static GameObject[] Line(params float[] distances)
    {
        GameObject[] players = Scenes.Join(distances.Length + 1);
        players[0].transform.position = new Vector3(-5, 0, 0);
        players[0].transform.forward = Vector3.forward;
        for (int i = 0; i < distances.Length; i++)
        {
            players[i + 1].transform.position = new Vector3(-5, 0, distances[i]);
            players[i + 1].transform.forward = -Vector3.forward;
        }
        return players;
    }

    /// <summary>Runs frames until the condition holds, for at most that much game time.</summary>
    public static void Until(Func<bool> condition, float seconds = 5)
    {
        for (float time = 0; time < seconds && !condition(); time += 0.02f)
        {
            Engine.Step(0.02f);
        }
        Assert.True(condition());
    }
}
