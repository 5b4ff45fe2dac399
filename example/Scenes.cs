using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The editor's part: the prefabs and materials that Resources.Load returns, and each scene built
/// when SceneManager loads it, with the inspector fields set. Blank placeholders, no art.
/// </summary>
public static class Scenes
{
    public static readonly string[] Colours = { "Red", "Blue", "Green", "Yellow" };
    public static readonly string[] SoundNames = { "Heal", "Wall", "PepperSpray", "GoldenShot", "Shield", "Arena", "FireBall", "RedPill", "BluePill", "GreenPill", "Burp" };
    public static readonly Vector3[] SpawnPoints = { new Vector3(-15, 0, -15), new Vector3(15, 0, 15), new Vector3(-15, 0, 15), new Vector3(15, 0, -15) };
    public static GameObject[] PlayerPrefabs;
    static readonly List<GameObject> s_Prefabs = new List<GameObject>();
    static bool s_Installed;

    /// <summary>Registers the assets once, and builds each scene when it loads.</summary>
    public static void Install()
    {
        if (s_Installed)
        {
            return;
        }
        s_Installed = true;
        RegisterAssets();
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.buildIndex);
    }

    /// <summary>Loads the scene at the end of one frame.</summary>
    public static void Load(int index)
    {
        Install();
        SceneManager.LoadScene(index);
        Run(0.02f);
    }

    /// <summary>Runs frames of the given length for that much game time.</summary>
    public static void Run(float seconds, float frame = 0.02f)
    {
        for (float time = 0; time < seconds - 1e-4f; time += frame)
        {
            Engine.Step(frame);
        }
    }

    public static InputAction.CallbackContext Pressed => new InputAction.CallbackContext(InputActionPhase.Started);

    /// <summary>The move stick held in that direction; zero lets it go.</summary>
    public static InputAction.CallbackContext Stick(float x, float y) =>
        new InputAction.CallbackContext(x == 0 && y == 0 ? InputActionPhase.Canceled : InputActionPhase.Performed, new Vector2(x, y));

    /// <summary>Queues the pills (A green, B red, X blue) and presses cast, as the gamepad would.</summary>
    public static void Cast(GameObject player, string pills)
    {
        var spells = player.GetComponent<SpellController>();
        foreach (char pill in pills)
        {
            (pill == 'A' ? spells.OnPressA : pill == 'B' ? (Action<InputAction.CallbackContext>)spells.OnPressB : spells.OnPressX)(Pressed);
        }
        spells.OnCast(Pressed);
    }

    /// <summary>Turns the player towards the point with one frame of stick input.</summary>
    public static void Face(GameObject player, Vector3 point)
    {
        Vector3 direction = point - player.transform.position;
        var movement = player.GetComponent<PlayerMovement>();
        movement.OnMove(Stick(direction.x, direction.z));
        Run(0.02f);
        movement.OnMove(Stick(0, 0));
    }

    /// <summary>In the arena, a gamepad a player joins, and the round starts when asked.</summary>
    public static GameObject[] Join(int players, bool startRound = true)
    {
        Load(2);
        Run(0.02f);
        var manager = UnityEngine.Object.FindObjectOfType<PlayerInputManager>();
        GameObject[] joined = Enumerable.Range(0, players).Select(i =>
        {
            InputSystem.AddDevice<Gamepad>();
            return manager.JoinPlayer().gameObject;
        }).ToArray();
        Run(0.02f);
        if (startRound)
        {
            manager.GetComponent<PlayerSpawnLocationController>().StartRound();
            Run(0.02f);
        }
        return joined;
    }

    static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        var obj = new GameObject(name, typeof(T) == typeof(RectTransform) ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
        obj.transform.parent = parent;
        obj.SetActive(active);
        return obj.GetComponent<T>() ?? obj.AddComponent<T>();
    }

    static GameObject Prefab(string name, string tag, params Type[] components)
    {
        var prefab = new GameObject(name, components) { tag = tag };
        s_Prefabs.Add(prefab);
        return prefab;
    }

    static void RegisterAssets()
    {
        foreach (string name in new[] { "InvincibilityMaterial", "MysteriousPlayerMaterial" }.Concat(Colours.Select(c => "RayMaterial" + c)))
        {
            Resources.Register(name, new Material { name = name });
        }
        // The project's physics settings: the shield's layer doesn't touch the spells' layer.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("InvincibilityLayer"), LayerMask.NameToLayer("Default"));
        PlayerPrefabs = Colours.Select(colour =>
        {
            GameObject player = Prefab("Player" + colour, "Player", typeof(CharacterController), typeof(CapsuleCollider), typeof(Rigidbody), typeof(Animator),
                typeof(PlayerInput), typeof(PlayerStats), typeof(SpellController), typeof(PlayerMovement), typeof(PlayerUI));
            player.layer = LayerMask.NameToLayer("Player");
            player.GetComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
            player.GetComponent<CapsuleCollider>().size = new Vector3(1, 2, 1);
            player.GetComponent<Rigidbody>().isKinematic = true;
            Transform heal = Make<Transform>("Heal", player.transform);
            Make<ParticleSystem>("RingHeal", heal);
            Make<ParticleSystem>("Smoke", heal);
            Make<Transform>("FireballOnHit", player.transform, false);
            Transform ui = Make<RectTransform>("UI", player.transform);
            var playerUI = player.GetComponent<PlayerUI>();
            (playerUI.pill1, playerUI.pill2, playerUI.pill3) = (Make<Image>("Pill1", ui), Make<Image>("Pill2", ui), Make<Image>("Pill3", ui));
            (playerUI.HealthbarMaterial, playerUI.DashbarMaterial) = (new Material { name = "Healthbar" }, new Material { name = "Dashbar" });
            Make<ParticleSystem>("Dash", player.transform);
            Make<MeshRenderer>("Body", player.transform).sharedMaterial = new Material { name = colour };
            return player;
        }).ToArray();

        Prefab("ReflectionWall", "Untagged", typeof(BoxCollider), typeof(MeshRenderer), typeof(ReflectionWallScript))
            .GetComponent<BoxCollider>().size = new Vector3(3, 2, 0.3f);
        var spray = Prefab("PepperSpray", "Untagged", typeof(BoxCollider), typeof(PepperSprayScript)).GetComponent<BoxCollider>();
        (spray.isTrigger, spray.center, spray.size) = (true, new Vector3(0, 0, -0.5f), new Vector3(0.6f, 0.6f, 1));
        Prefab("Syringe", "Spell", typeof(Rigidbody), typeof(BoxCollider), typeof(SyringeScript)).GetComponent<BoxCollider>().size = Vector3.one * 0.3f;

        GameObject turret = Prefab("Turret", "Untagged", typeof(BoxCollider), typeof(TurretScript));
        (turret.GetComponent<BoxCollider>().center, turret.GetComponent<BoxCollider>().size) = (Vector3.up, new Vector3(1, 2, 1));
        var ray = Make<MeshCollider>("Ray", turret.transform, false);
        (ray.isTrigger, ray.center, ray.size) = (true, new Vector3(0, 0, -5), new Vector3(0.3f, 0.3f, 10));
        ray.gameObject.AddComponent<MeshRenderer>();
        (ray.transform.localPosition, ray.transform.localRotation) = (Vector3.up, Quaternion.Euler(-90, 0, 0));
        Make<Transform>("RayOrigin", turret.transform).localPosition = Vector3.up;

        GameObject arena = Prefab("HoboArena", "Untagged", typeof(ArenaScript));
        var tester = Make<SphereCollider>("InsideTester", arena.transform);
        (tester.isTrigger, tester.radius, tester.transform.localScale) = (true, 1, Vector3.one * 8);

        var cart = Prefab("ShoppingCart", "Untagged", typeof(BoxCollider), typeof(ShoppingCartScript)).GetComponent<BoxCollider>();
        (cart.isTrigger, cart.size) = (true, new Vector3(1.5f, 1.5f, 2));

        GameObject drain = Prefab("DrainProjectile", "Spell", typeof(Rigidbody), typeof(MeshRenderer), typeof(LineRenderer), typeof(MeshCollider), typeof(DrainScript));
        drain.GetComponent<MeshCollider>().size = Vector3.one * 0.5f;
        drain.GetComponent<LineRenderer>().enabled = false;
        drain.GetComponent<LineRenderer>().sharedMaterial = new Material { name = "DrainBeam" };
        drain.GetComponent<DrainScript>().Gradient = new Gradient { colorKeys = new[] { new GradientColorKey(Color.green, 0), new GradientColorKey(Color.red, 1) } };

        Prefab("Fireball", "Spell", typeof(Rigidbody), typeof(SphereCollider), typeof(ParticleSystem), typeof(FireballScript));
        Prefab("Bar", "Untagged", typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = new Material { name = "Bar" };
        s_Prefabs.ForEach(prefab => Resources.Register(prefab.name, prefab));
    }

    /// <summary>Builds the scene with this build index: 0 start-up, 1 main menu, 2 arena, 3 end screen.</summary>
    public static void Build(int index)
    {
        if (index == 0)
        {
            var loader = Make<LevelLoaderStartUp>("LevelLoader");
            loader.ungabunga = loader.gameObject.AddComponent<Animator>();
            loader.audioSource = loader.gameObject.AddComponent<AudioSource>();
        }
        else if (index == 1)
        {
            Make<EventSystem>("EventSystem");
            var menu = Make<LevelLoaderMainMenu>("LevelLoader");
            (menu.MainMenu, menu.FirstMainButton) = Panel("MainMenu", "PlayButton");
            (menu.SpellMenu, menu.FirstSpellButton) = Panel("SpellbookMenu", "NextButton");
            (menu.CreditsMenu, menu.FirstCreditsButton) = Panel("CreditsMenu", "BackButton");
            var video = Make<VideoScript>("Tutorials", menu.SpellMenu.transform);
            video.videoPlayer = video.gameObject.AddComponent<VideoPlayer>();
            video.audioClipList = new[] { "AAAHeal", "XXXFireball", "BBBShield" }.Select(n => new VideoClip { name = n }).ToList();
            menu.SpellMenu.SetActive(false);
            menu.CreditsMenu.SetActive(false);
            EventSystem.current.SetSelectedGameObject(menu.FirstMainButton);
        }
        else if (index == 2)
        {
            var audio = Make<AudioManager>("AudioManager", null, false);
            audio.sounds = SoundNames.Select(n => new Sound { name = n, clip = new AudioClip { name = n }, volume = 1, pitch = 1 }).ToArray();
            audio.gameObject.SetActive(true);
            GameObject[] spawnPoints = SpawnPoints.Select((position, i) =>
            {
                var point = new GameObject("SpawnPoint" + i) { tag = "Spawnpoint" };
                (point.transform.position, point.transform.forward) = (position, -position);
                return point;
            }).ToArray();
            GameObject loader = Make<LevelLoader>("LevelLoader").gameObject;
            Transform win = Make<Transform>("WinCanvas", null, false);
            Make<TMP_Text>("WinText", win);
            Transform canvas = Make<Transform>("Canvas");
            Transform[] playerUI = Colours.Select(colour =>
            {
                var updater = Make<UIPlayerUpdater>(colour, canvas, false);
                (updater.A, updater.B, updater.X) = (Make<TMP_Text>("A", updater.transform), Make<TMP_Text>("B", updater.transform), Make<TMP_Text>("X", updater.transform));
                return updater.transform;
            }).ToArray();
            var controller = new GameObject("PlayerInputManager", typeof(PlayerInputManager), typeof(PlayerSpawnLocationController)).GetComponent<PlayerSpawnLocationController>();
            Engine.SetField(controller, "m_SpawnPoints", spawnPoints);
            Engine.SetField(controller, "m_PlayerObjects", PlayerPrefabs);
            Engine.SetField(controller, "m_LevelLoader", loader);
            Engine.SetField(controller, "m_WinCanvasObject", win.gameObject);
            Engine.SetField(controller, "m_UiCanvasElementPlayers", playerUI);
            controller.GetComponent<PlayerInputManager>().onPlayerJoined += controller.OnPlayerJoin;
            var timer = Make<RoundTimerScript>("RoundTimer");
            Engine.SetField(timer, "m_TimeDisplay", Make<TMP_Text>("Time", timer.transform));
            Engine.SetField(timer, "m_LevelLoader", loader);
            foreach ((string pill, Vector3 position) in new[] { ("green", new Vector3(-15, 0.5f, -10)), ("red", new Vector3(15, 0.5f, 10)), ("blue", new Vector3(0, 0.5f, 0)) })
            {
                var pickUp = new GameObject(pill + "PickUp", typeof(MeshRenderer), typeof(BoxCollider), typeof(PickUp));
                (pickUp.transform.position, pickUp.transform.localScale, pickUp.GetComponent<BoxCollider>().isTrigger) = (position, Vector3.one * 2, true);
                Engine.SetField(pickUp.GetComponent<PickUp>(), "m_PillType", pill);
            }
        }
        else if (index == 3)
        {
            var stats = Make<StatsLoaderScript>("StatsLoader");
            Engine.SetField(stats, "m_StatsObjects", Enumerable.Range(0, 4).Select(i => Make<TMP_Text>("Stat" + i).gameObject).ToArray());
            Engine.SetField(stats, "m_PointsObjects", Enumerable.Range(0, 4).Select(i => Make<TMP_Text>("Points" + i).gameObject).ToArray());
            Engine.SetField(stats, "m_PlayerObjects", PlayerPrefabs);
            Engine.SetField(stats, "m_Cube", Resources.Load("Bar", typeof(GameObject)));
            Engine.SetField(stats, "m_ButtonCanvas", Make<Transform>("ButtonCanvas", null, false).gameObject);
        }
    }

    static (GameObject, GameObject) Panel(string name, string firstButton)
    {
        Transform panel = Make<Transform>(name);
        return (panel.gameObject, Make<Transform>(firstButton, panel).gameObject);
    }
}
