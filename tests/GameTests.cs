/*
 * End-to-end tests that drive whole scenes of the game. Each test joins players or loads a scene
 * by build index, then acts on components directly or through simulated gamepad and keyboard
 * devices. It advances game time with Scenes.Run or Play.Until and asserts on stats, UI, save
 * files and the active scene. Tests share engine state and the SaveFiles folder, so they run one
 * at a time. Lookups such as FindObjectOfType work only after the scene that holds the object has
 * been loaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

public class GameTests
{
    /// <summary>
    /// Folder under the process working directory where round stats are saved as one text file per
    /// player. The timer test seeds a stale file in it, and the end-screen test empties it before
    /// writing its own three files.
    /// </summary>
    static readonly string s_SaveFiles = Directory.GetCurrentDirectory() + "/SaveFiles/";

    [Fact]
    public void DamageKillsCountsAndRespawnsFarFromEveryPlayer()
    {
        GameObject[] players = Scenes.Join(2);
        (GameObject killer, GameObject victim) = (players[0], players[1]);
        // With damage taken doubled, 100 inflicted becomes 200, so HP goes from 1000 to 800. Both
        // the victim's DamageTaken and the killer's DamageDone record the multiplied 200, not the
        // 100 passed in.
        victim.Stats().MultiplyDamageTakenBy(2);
        victim.Stats().InflictDamage(100, killer);
        Assert.Equal(800, victim.HP());
        Assert.Equal(200, victim.Stat("DamageTaken"));
        Assert.Equal(200, killer.Stat("DamageDone"));
        // Restoring the factor to 1 makes the next 800 exactly lethal against the remaining 800
        // HP.
        victim.Stats().DivideDamageTakenBy(2);

        // The killer is moved to (-15, 0, 0) so that the respawn choice is decided by distance;
        // the test expects spawn point 3.
        killer.transform.position = new Vector3(-15, 0, 0);
        // Odd pill counts make it visible that respawning refills every colour to 12.
        victim.Stats().PillStorage = (1, 2, 3);
        victim.Stats().InflictDamage(800, killer);
        Assert.Equal(1, killer.Stat("EnemiesKilled"));
        Assert.Equal(1, victim.Stat("TimesDied"));
        Assert.False(victim.GetComponent<PlayerMovement>().enabled);
        Assert.False(victim.GetComponent<CharacterController>().enabled);
        Assert.False(victim.transform.Find("UI").gameObject.activeSelf);

        // 3.1 s is long enough for the respawn. The victim lands about 2 units from spawn point 3
        // rather than on it, within the 1.9 to 2.1 range.
        Scenes.Run(3.1f);
        Assert.Equal(1000, victim.HP());
        Assert.Equal((12, 12, 12), victim.Stats().PillStorage);
        Assert.True(victim.GetComponent<CharacterController>().enabled);
        Assert.True(victim.transform.Find("UI").gameObject.activeSelf);
        Assert.InRange((victim.transform.position - Scenes.SpawnPoints[3]).magnitude, 1.9f, 2.1f);

        // Lethal damage from oneself counts as a Selfkill and does not raise EnemiesKilled, which
        // stays at 1.
        killer.Stats().InflictDamage(1000, killer);
        Assert.Equal(1, killer.Stat("Selfkills"));
        Assert.Equal(1, killer.Stat("EnemiesKilled"));

        // The fireball's burn goes on ticking on the body: one kill, one death, one respawn.
        players = Line(10);
        (GameObject caster, GameObject burnt) = (players[0], players[1]);
        // 950 leaves 50 HP, so the fireball's 100 kills on impact while its burn is still due to
        // tick.
        burnt.Stats().InflictDamage(950, caster);
        Scenes.Cast(caster, "XXX");
        Until(() => burnt.HP() <= 0);
        // The burn runs out on the dead body during these 2.1 s, yet the counts below stay at one
        // kill and one death.
        Scenes.Run(2.1f);
        Assert.Equal((1, 1), (caster.Stat("EnemiesKilled"), burnt.Stat("TimesDied")));
        Until(() => burnt.HP() == 1000);
        // After the respawn, 100 damage still shows as exactly 900 HP 2.5 s later, so no burn
        // carried over to the new life.
        burnt.Stats().InflictDamage(100, caster);
        Scenes.Run(2.5f);
        Assert.Equal(900, burnt.HP());
    }

    [Fact]
    public void MoveTurnsAndMovesAndDashIsFasterThenCoolsDown()
    {
        GameObject player = Scenes.Join(2)[1];
        var movement = player.GetComponent<PlayerMovement>();
        Vector3 start = player.transform.position;
        // A full right stick for 0.2 s moves about 2 units, which is roughly 10 units per second,
        // and turns the player to face +X.
        movement.OnMove(Scenes.Stick(1, 0));
        Scenes.Run(0.2f);
        Assert.InRange(player.transform.position.x - start.x, 1.9f, 2.1f);
        Assert.Equal(1, player.transform.forward.x, 4);

        start = player.transform.position;
        movement.OnDash(Scenes.Pressed);
        Assert.True(player.transform.Find("Dash").GetComponent<ParticleSystem>().isPlaying);
        Scenes.Run(0.2f);
        // A dash over 0.2 s covers 5.5 to 6.5 units, about three times the walking distance.
        Assert.InRange(player.transform.position.x - start.x, 5.5f, 6.5f);
        movement.OnDash(Scenes.Pressed);
        // The dash cooldown starts at 2, so 0.2 s later it reads about 1.8. Pressing again while
        // it runs does not reset it.
        Assert.InRange(movement.dashCooldownTime, 1.7f, 1.85f);
        Scenes.Run(1.9f);
        // The cooldown stops at exactly 0 rather than going negative, and the next dash sets it
        // back to 2.
        Assert.Equal(0, movement.dashCooldownTime);
        movement.OnDash(Scenes.Pressed);
        Assert.Equal(2, movement.dashCooldownTime);
    }

    [Fact]
    public void PickUpsGiveFivePillsOfTheirColourAndHideForTenSeconds()
    {
        GameObject player = Scenes.Join(2)[0];
        // Standing on the green pick-up raises only the green count, the middle item of
        // PillStorage, from 12 to 17.
        player.transform.position = new Vector3(-15, 0, -10);
        Scenes.Run(0.04f);
        Assert.Equal((12, 17, 12), player.Stats().PillStorage);
        GameObject pickUp = GameObject.Find("greenPickUp");
        Assert.False(pickUp.GetComponent<MeshRenderer>().enabled);
        Assert.True(Object.FindObjectOfType<AudioManager>().sounds.Single(s => s.name == "GreenPill").source.isPlaying);

        // Visiting (15, 0, 10) and then the origin collects the other two colours, bringing every
        // count to 17.
        player.transform.position = new Vector3(15, 0, 10);
        Scenes.Run(0.04f);
        player.transform.position = new Vector3(0, 0, 0);
        Scenes.Run(0.04f);
        Assert.Equal((17, 17, 17), player.Stats().PillStorage);
        // Together with the earlier 0.08 s this comes to about 10 s after the first pick-up, when
        // its renderer and collider are back on.
        Scenes.Run(9.9f);
        Assert.True(pickUp.GetComponent<MeshRenderer>().enabled);
        Assert.True(pickUp.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void HudShowsQueuedPillsBarsAndPillCounts()
    {
        GameObject[] players = Scenes.Join(2);
        (GameObject player, GameObject other) = (players[0], players[1]);
        var spells = player.GetComponent<SpellController>();
        // A and B queue a green and a red pill. The empty third slot shows grey (210, 210, 210).
        spells.OnPressA(Scenes.Pressed);
        spells.OnPressB(Scenes.Pressed);
        player.Stats().InflictDamage(750, player);
        player.GetComponent<PlayerMovement>().OnDash(Scenes.Pressed);
        Scenes.Run(0.02f);
        var ui = player.GetComponent<PlayerUI>();
        Assert.Equal(new Color32(34, 190, 32, 255), (Color32)ui.pill1.color);
        Assert.Equal(new Color32(215, 38, 38, 255), (Color32)ui.pill2.color);
        Assert.Equal(new Color32(210, 210, 210, 255), (Color32)ui.pill3.color);
        Assert.Equal(4.75f, ui.HealthbarMaterial.GetFloat("_RemovedSegments"), 3);
        Assert.Equal(0.99f, ui.DashbarMaterial.GetFloat("_RemovedSegments"), 3);
        // The untouched player reads 1 on the health bar and 0 on the dash bar. These are the
        // baselines against which the 4.75 and 0.99 shown after 750 damage and a dash are
        // compared.
        Assert.Equal(1, other.GetComponent<PlayerUI>().HealthbarMaterial.GetFloat("_RemovedSegments"), 3);
        Assert.Equal(0, other.GetComponent<PlayerUI>().DashbarMaterial.GetFloat("_RemovedSegments"), 3);
        UIPlayerUpdater labels = GameObject.Find("Red").GetComponent<UIPlayerUpdater>();
        // One A and one B each take a pill from 12 in stock, while X stays at 12.
        Assert.Equal(("A:11", "B:11", "X:12"), (labels.A.text, labels.B.text, labels.X.text));
    }

    [Fact]
    public void GamepadBufferKeepsThreePressesAndTheShoulderRemovesTheLast()
    {
        Scenes.Load(1);
        new GameObject("Pad", typeof(PlayerScript));
        Gamepad pad = InputSystem.AddDevice<Gamepad>();
        // Each button is pressed for one frame. The fourth press finds three entries already
        // buffered, and the right shoulder clears the last one, which leaves the first two entries
        // and an empty string.
        foreach (var button in new[] { pad.aButton, pad.yButton, pad.xButton, pad.aButton, pad.rightShoulder })
        {
            button.Press();
            Scenes.Run(0.02f);
        }
        // The buffer is a private instance field, so it is read through reflection.
        var storage = (string[])typeof(PlayerScript).GetField("storage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object.FindObjectOfType<PlayerScript>());
        Assert.Equal(new[] { "a", "b", "" }, storage);
    }

    [Fact]
    public void JoinersArePlacedAndFrozenUntilTheRoundStartsWithTwo()
    {
        // With false the players join without the round starting: the controller stays off and a
        // cast does nothing until StartRound.
        GameObject[] players = Scenes.Join(2, false);
        Assert.Equal(new[] { "PlayerRed", "PlayerBlue" }, players.Select(p => p.name));
        Assert.Equal(Scenes.SpawnPoints[1], players[1].transform.position);
        Assert.True(GameObject.Find("Blue").activeSelf);
        // With two players, only the Red and Blue panels exist.
        Assert.Null(GameObject.Find("Green"));
        Scenes.Cast(players[0], "AAA");
        Assert.Null(players[0].GetComponent<AAAHeal>());
        Assert.False(players[0].GetComponent<CharacterController>().enabled);

        Object.FindObjectOfType<PlayerSpawnLocationController>().StartRound();
        Assert.True(players[0].GetComponent<CharacterController>().enabled);
        // The AAA pills queued before the round started are still held, so a bare OnCast now casts
        // the heal.
        players[0].GetComponent<SpellController>().OnCast(Scenes.Pressed);
        Assert.NotNull(players[0].GetComponent<AAAHeal>());

        // With a single player, StartRound shows the message instead. The scene stays at index 2
        // for 0.9 s and is back at index 1 by 1.1 s.
        Scenes.Join(1, false);
        Object.FindObjectOfType<PlayerSpawnLocationController>().StartRound();
        Assert.Equal("Only one player joined\nGame was not started", GameObject.Find("WinText").GetComponent<TMP_Text>().text);
        Scenes.Run(0.9f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Scenes.Run(0.2f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void RoundTimerCountsDownThenSavesStatsAndShowsTheEndScreen()
    {
        Directory.CreateDirectory(s_SaveFiles);
        // A leftover file must be gone once players join, so each round starts without stale
        // stats.
        File.WriteAllText(s_SaveFiles + "PlayerOldStats.txt", "DamageDone:1");
        GameObject[] players = Scenes.Join(2);
        Assert.False(File.Exists(s_SaveFiles + "PlayerOldStats.txt"));
        var clock = GameObject.Find("Time").GetComponent<TMP_Text>();
        Assert.Equal("3:10", clock.text);
        // 120.7 damage is saved as DamageDone:120, with the fraction dropped.
        players[1].Stats().InflictDamage(120.7f, players[0]);
        Scenes.Run(60);
        Assert.Equal("2:10", clock.text);

        // 60 s plus 130 s covers the full 3:10. The end screen (index 3) follows, and exactly one
        // stats file is written per player.
        Scenes.Run(130, 0.1f);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(new[] { "PlayerBlueStats.txt", "PlayerRedStats.txt" }, Directory.GetFiles(s_SaveFiles).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Contains("DamageDone:120", File.ReadAllLines(s_SaveFiles + "PlayerRedStats.txt"));
    }

    [Fact]
    public void EndScreenRanksScoresAndRevealsBestStats()
    {
        Directory.CreateDirectory(s_SaveFiles);
        // The folder is emptied so that only the three files written below are ranked.
        Array.ForEach(Directory.GetFiles(s_SaveFiles), File.Delete);
        // DamageTaken is derived as healing + 5, so Red has 45, Blue 15 and Green 25.
        string Stats(int damage, int kills, int deaths, int selfkills, int healing) =>
            $"HealingDone:{healing}\nDamageDone:{damage}\nDamageTaken:{healing + 5}\nTimesDied:{deaths}\nEnemiesKilled:{kills}\nSelfkills:{selfkills}\n";
        File.WriteAllText(s_SaveFiles + "PlayerRedStats.txt", Stats(300, 2, 1, 0, 40));
        File.WriteAllText(s_SaveFiles + "PlayerBlueStats.txt", Stats(900, 0, 2, 1, 10));
        File.WriteAllText(s_SaveFiles + "PlayerGreenStats.txt", Stats(100, 0, 0, 0, 20));

        Scenes.Load(3);
        Until(() => GameObject.Find("ButtonCanvas") != null, 15);
        TMP_Text[] points = Enumerable.Range(0, 3).Select(i => GameObject.Find("Points" + i).GetComponent<TMP_Text>()).ToArray();
        // The points fields are ordered by rank: Red 550, Green 100, Blue -100, each coloured like
        // its player.
        Assert.Equal(new[] { "550", "100", "-100" }, points.Select(p => p.text));
        Assert.Equal(new[] { Color.red, Color.green, new Color(0.18f, 0.37f, 0.52f, 1f) }, points.Select(p => p.color));
        Assert.Equal(new[] { 0, 2, 3 }, new[] { "PlayerRed", "PlayerGreen", "PlayerBlue" }.Select(n => Spawned(n).GetComponent<Animator>().GetInteger("Ranking")));
        Assert.Equal("Red", Spawned("PlayerRed").GetComponentInChildren<Renderer>().sharedMaterial.name);

        // For every stat, this holds the highest value among the three files and the colour of the
        // player who holds it. For example, DamageTaken 45 is Red's 40 + 5.
        var best = new (string, Color32)[] { ("HealingDone: 40", Color.red), ("DamageDone: 900", new Color(0.18f, 0.37f, 0.52f, 1f)), ("DamageTaken: 45", Color.red),
            ("TimesDied: 2", new Color(0.18f, 0.37f, 0.52f, 1f)), ("EnemiesKilled: 2", Color.red), ("Selfkills: 1", new Color(0.18f, 0.37f, 0.52f, 1f)) };
        TMP_Text[] stats = Enumerable.Range(0, 4).Select(i => GameObject.Find("Stat" + i).GetComponent<TMP_Text>()).ToArray();
        // Four distinct stats of the six are revealed.
        Assert.Equal(4, stats.Select(s => s.text).Distinct().Count());
        foreach (TMP_Text stat in stats)
        {
            Color32 colour = best.Single(b => b.Item1 == stat.text).Item2;
            // In each revealed line the first character is white and the last is in the holder's
            // colour, so the label and the value are coloured differently.
            int last = stat.textInfo.meshInfo[0].colors32.Length - 1;
            Assert.Equal(colour, stat.textInfo.meshInfo[0].colors32[last]);
            Assert.Equal((Color32)Color.white, stat.textInfo.meshInfo[0].colors32[0]);
        }
    }

    [Fact]
    public void MainMenuSwitchesPanelsAndSelectsTheirFirstButtonAndExitQuits()
    {
        Scenes.Load(1);
        var menu = Object.FindObjectOfType<LevelLoaderMainMenu>();
        // Each panel switch leaves exactly one panel active and moves the EventSystem selection to
        // that panel's first button.
        menu.SpellbookButton();
        Assert.Equal((false, true, false), (menu.MainMenu.activeSelf, menu.SpellMenu.activeSelf, menu.CreditsMenu.activeSelf));
        Assert.Same(menu.FirstSpellButton, EventSystem.current.currentSelectedGameObject);
        menu.CreditsButton();
        Assert.Equal((false, false, true), (menu.MainMenu.activeSelf, menu.SpellMenu.activeSelf, menu.CreditsMenu.activeSelf));
        Assert.Same(menu.FirstCreditsButton, EventSystem.current.currentSelectedGameObject);
        menu.BackButton();
        Assert.Equal((true, false, false), (menu.MainMenu.activeSelf, menu.SpellMenu.activeSelf, menu.CreditsMenu.activeSelf));
        Assert.Same(menu.FirstMainButton, EventSystem.current.currentSelectedGameObject);

        bool quit = false;
        // The quit is detected through the Application.quitting event.
        Application.quitting += () => quit = true;
        menu.ExitGame();
        Assert.True(quit);
    }

    [Fact]
    public void StartUpWaitsForAKeyOrTheSouthButtonThenLoadsTheMenu()
    {
        Scenes.Load(0);
        var loader = Object.FindObjectOfType<LevelLoaderStartUp>();
        // With no input the start-up scene stays at index 0.
        Scenes.Run(0.1f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // Any keyboard key starts the animation, plays the audio and loads the menu within one
        // frame. A gamepad's south button does the same after a fresh load.
        InputSystem.AddDevice<Keyboard>().anyKey.Press();
        Scenes.Run(0.02f);
        Assert.True(loader.ungabunga.GetBool("Started"));
        Assert.True(loader.audioSource.isPlaying);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        Scenes.Load(0);
        InputSystem.AddDevice<Gamepad>().buttonSouth.Press();
        Scenes.Run(0.02f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TutorialVideosStartAtTheFirstAndWrapAtBothEnds()
    {
        Scenes.Load(1);
        Object.FindObjectOfType<LevelLoaderMainMenu>().SpellbookButton();
        Scenes.Run(0.02f);
        var videos = Object.FindObjectOfType<VideoScript>();
        Assert.Equal("AAAHeal", videos.videoPlayer.clip.name);
        Assert.True(videos.videoPlayer.isPlaying);
        // From the first clip, Back wraps to the last. Tracing the Next calls gives the order
        // AAAHeal, XXXFireball, BBBShield, and Next from the last wraps to the first.
        videos.Back();
        Assert.Equal("BBBShield", videos.videoPlayer.clip.name);
        videos.Next();
        videos.Next();
        Assert.Equal("XXXFireball", videos.videoPlayer.clip.name);
        videos.Next();
        videos.Next();
        Assert.Equal("AAAHeal", videos.videoPlayer.clip.name);
    }

    [Fact]
    public void SoundsPlayByNameThroughTheirOwnSource()
    {
        GameObject player = Scenes.Join(2)[0];
        Sound[] sounds = Object.FindObjectOfType<AudioManager>().sounds;
        // Every sound has its own AudioSource; no two share one.
        Assert.Equal(sounds.Length, sounds.Select(s => s.source).Distinct().Count());
        // An unknown name plays nothing, and casting AAA then plays only Heal.
        Object.FindObjectOfType<AudioManager>().Play("Nothing");
        Assert.DoesNotContain(sounds, s => s.source.isPlaying);
        Scenes.Cast(player, "AAA");
        Assert.Equal(new[] { "Heal" }, sounds.Where(s => s.source.isPlaying).Select(s => s.name));
    }

    [Fact]
    public void SpawnDummyPlacesAPlayerFacingX()
    {
        Scenes.Load(2);
        // The dummy spawns a clone of the red prefab at (-29, -0.75, 6) facing +X.
        new GameObject("Dummy", typeof(SpawnDummy)).GetComponent<SpawnDummy>().playerObject = Scenes.PlayerPrefabs[0];
        Scenes.Run(0.02f);
        Assert.Equal(new Vector3(-29, -0.75f, 6), Spawned("PlayerRed").transform.position);
        Assert.Equal(1, Spawned("PlayerRed").transform.forward.x, 4);
    }
}
