/*
 * Tests of the pill queue and of each three-pill spell. Each test uses Play.Line to stand players
 * in a row along Z, facing one another, and Scenes.Cast to queue and fire pills. Effects are then
 * timed with Scenes.Run or Until. PillStorage is read as (red, green, blue) counts; the tests show
 * that A takes green, B red and X blue.
 */
using UnityEngine;
using Xunit;
using static Play;
using static SpellController.Pills;

public class SpellTests
{
    [Fact]
    public void PillsComeFromStockIntoThreeSlotsAndUndoGivesTheLastBack()
    {
        GameObject player = Line(5)[0];
        var spells = player.GetComponent<SpellController>();
        spells.OnPressA(Scenes.Pressed);
        spells.OnPressB(Scenes.Pressed);
        spells.OnPressX(Scenes.Pressed);
        spells.OnPressA(Scenes.Pressed);
        // Each of the first three presses moves one pill from stock into the next slot. The fourth
        // A finds all three slots full and neither queues nor costs a pill.
        Assert.Equal(new[] { Green, Red, Blue }, spells.m_CurrentPillArray);
        Assert.Equal((11, 11, 11), player.Stats().PillStorage);

        // Undo clears the last slot and puts its blue pill back, so blue returns to 12.
        spells.Undo(Scenes.Pressed);
        Assert.Equal(new[] { Green, Red, None }, spells.m_CurrentPillArray);
        Assert.Equal((11, 11, 12), player.Stats().PillStorage);

        player.Stats().PillStorage = (0, 11, 12);
        // With no red in stock, B queues nothing. An X press whose context is in the Performed
        // phase also leaves both the queue and the stock unchanged.
        spells.OnPressB(Scenes.Pressed);
        spells.OnPressX(new UnityEngine.InputSystem.InputAction.CallbackContext(UnityEngine.InputSystem.InputActionPhase.Performed));
        Assert.Equal(new[] { Green, Red, None }, spells.m_CurrentPillArray);
        Assert.Equal((0, 11, 12), player.Stats().PillStorage);
    }

    [Theory]
    [InlineData("AAA", "AAAHeal")]
    [InlineData("BAA", "AABWall")]
    [InlineData("XAA", "AAXPepperSpray")]
    [InlineData("XBA", "ABXGoldenShot")]
    [InlineData("BAB", "BBATurret")]
    [InlineData("BBB", "BBBShield")]
    [InlineData("BXB", "BBXArena")]
    [InlineData("XAX", "XXACart")]
    [InlineData("BXX", "XXBDrain")]
    [InlineData("XXX", "XXXFireball")]
    public void ThreePillsInAnyOrderPickTheirSpell(string pills, string spell)
    {
        GameObject player = Line(5)[0];
        Scenes.Cast(player, pills);
        // The cast adds a spell component whose ToString names the spell. For example, B, A, A in
        // any order gives AABWall, and the queue empties.
        Assert.Equal(spell, player.GetComponent<ICombinationBase>().ToString());
        Assert.Equal(new[] { None, None, None }, player.GetComponent<SpellController>().m_CurrentPillArray);
    }

    [Fact]
    public void CastingWaitsForThreePillsTheCooldownAndEnabledCasting()
    {
        GameObject player = Line(5)[0];
        var spells = player.GetComponent<SpellController>();
        spells.OnPressA(Scenes.Pressed);
        // One pill is not enough to cast, so no spell component appears.
        spells.OnCast(Scenes.Pressed);
        Assert.Null(player.GetComponent<ICombinationBase>());
        spells.Undo(Scenes.Pressed);

        Scenes.Cast(player, "AAA");
        Scenes.Run(0.02f);
        // 0.02 s after the first heal, the cooldown holds the second cast. Its three green pills
        // stay queued, and green stock drops from 12 to 6.
        Scenes.Cast(player, "AAA");
        Assert.Equal(new[] { Green, Green, Green }, spells.m_CurrentPillArray);
        Assert.Equal(6, player.Stats().PillStorage.Item2);
        Scenes.Run(3);
        // Once the cooldown is over, DisableCasting still blocks the cast and EnableCasting lets
        // it through.
        spells.DisableCasting();
        spells.OnCast(Scenes.Pressed);
        Assert.Equal(Green, spells.m_CurrentPillArray[0]);
        spells.EnableCasting();
        spells.OnCast(Scenes.Pressed);
        Assert.Equal(None, spells.m_CurrentPillArray[0]);
    }

    [Fact]
    public void HealRestoresAbout250OverThreeSecondsUpToTheMaximum()
    {
        GameObject[] players = Line(5);
        GameObject player = players[0];
        // 400 damage leaves 600, and the heal adds about 250 over 3 s, giving 847 to 853.
        player.Stats().InflictDamage(400, players[1]);
        Scenes.Cast(player, "AAA");
        Assert.True(player.transform.Find("Heal").Find("RingHeal").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(player.transform.Find("Heal").Find("Smoke").GetComponent<ParticleSystem>().isPlaying);
        Scenes.Run(3.5f);
        Assert.InRange(player.HP(), 847, 853);

        Scenes.Cast(player, "AAA");
        Scenes.Run(3.5f);
        // The second heal stops at HPmax, while HealingDone totals about 500 over the two casts.
        Assert.Equal(player.Stats().HPmax, player.HP());
        Assert.InRange(player.Stat("HealingDone"), 495, 505);
    }

    [Fact]
    public void ReflectionWallMultipliesTheSpellThatHitsItAndGoes()
    {
        GameObject[] players = Line(10);
        Scenes.Cast(players[1], "BAA");
        Scenes.Run(0.02f);
        GameObject wall = Spawned("ReflectionWall");
        // The wall from the player at z = 10, who faces -Z, appears one unit ahead at z = 9,
        // raised to 1.1.
        Assert.Equal(new Vector3(-5, 1.1f, 9), wall.transform.position);

        Scenes.Cast(players[0], "XXX");
        Until(() => players[0].HP() < 1000);
        // The fireball comes back to its caster at 150, which is 1.5 times its 100 hit, plus the
        // first burn point, and the wall is destroyed by the hit.
        Assert.Equal(1000 - 150 - 1, players[0].HP());
        Assert.True(wall == null);

        Scenes.Run(3);
        Scenes.Cast(players[1], "BAA");
        // A wall that nothing hits lasts between 2.9 and 3.1 s.
        Scenes.Run(2.9f);
        Assert.NotNull(Spawned("ReflectionWall"));
        Scenes.Run(0.2f);
        Assert.Null(Spawned("ReflectionWall"));
    }

    [Fact]
    public void PepperSprayFollowsTheCasterAndDamagesPlayersInsideEachStep()
    {
        GameObject[] players = Line(3);
        Scenes.Cast(players[0], "XAA");
        Scenes.Run(0.3f);
        float hp = players[1].HP();
        Scenes.Run(0.1f);
        // After 0.3 s of spray, another 0.1 s costs the target exactly 50 HP, while the caster
        // takes no damage.
        Assert.Equal(hp - 50, players[1].HP());
        Assert.Equal(1000, players[0].HP());

        players[0].transform.position = new Vector3(-4, 0, 0);
        Scenes.Run(0.02f);
        // The spray follows the caster, sitting one unit above and one unit ahead of it.
        Assert.Equal(new Vector3(-4, 1, 1), Spawned("PepperSpray").transform.position);
        Scenes.Cast(players[0], "AAA");
        Assert.Null(players[0].GetComponent<AAAHeal>());
        Scenes.Run(0.4f);
        Assert.Null(Spawned("PepperSpray"));
        // The heal queued while the spray was running is cast by a plain OnCast once the spray is
        // gone.
        players[0].GetComponent<SpellController>().OnCast(Scenes.Pressed);
        Assert.NotNull(players[0].GetComponent<AAAHeal>());
    }

    [Fact]
    public void GoldenShotHitsTheFirstPlayerAndBouncesOffAnythingElse()
    {
        GameObject[] players = Line(10);
        Scenes.Cast(players[0], "XBA");
        Until(() => players[1].HP() < 1000);
        // The shot deals 334 and its syringe is gone the next frame.
        Assert.Equal(1000 - 334, players[1].HP());
        Scenes.Run(0.02f);
        Assert.Null(Spawned("Syringe"));

        Scenes.Cast(players[1], "BAA");
        Scenes.Run(0.5f);
        Scenes.Cast(players[0], "XBA");
        Until(() => players[0].HP() < 1000);
        // Off the target's wall the shot returns to the caster at 501, which is 1.5 × 334, and the
        // target stays at 666.
        Assert.Equal(1000 - 501, players[0].HP());
        Assert.Equal(666, players[1].HP());
    }

    [Fact]
    public void TurretBeamsTheNearestOtherPlayerUntilTenSecondsOrASpell()
    {
        GameObject[] players = Line(6, 4);
        // The second player is moved behind the caster at distance 6, and the third stays ahead at
        // 4. The beam goes to the nearer third player, and the caster is never hit.
        players[1].transform.position = new Vector3(-5, 0, -6);
        Scenes.Cast(players[0], "BAB");
        Scenes.Run(3);
        Assert.True(players[2].HP() < 1000);
        Assert.Equal(1000, players[1].HP());
        Assert.Equal(1000, players[0].HP());
        Scenes.Run(7.2f);
        Assert.Null(Spawned("Turret"));

        Scenes.Cast(players[0], "BAB");
        Scenes.Run(0.1f);
        // A fireball from the beamed player removes the turret within 0.2 s, well before its 10 s
        // are up.
        Scenes.Cast(players[2], "XXX");
        Scenes.Run(0.2f);
        Assert.Null(Spawned("Turret"));
    }

    [Fact]
    public void ShieldMakesInvincibleForTwoSecondsThenRestores()
    {
        GameObject[] players = Line(5);
        GameObject player = players[0];
        var body = player.GetComponentInChildren<Renderer>();
        Scenes.Cast(player, "BBB");
        // The shield moves the player to the invincibility layer and swaps the body material.
        // During the shield a heal cannot be cast and a fireball does no damage.
        Assert.Equal(LayerMask.NameToLayer("InvincibilityLayer"), player.layer);
        Assert.Same(Resources.Load("InvincibilityMaterial", typeof(Material)), body.sharedMaterial);
        Scenes.Cast(player, "AAA");
        Assert.Null(player.GetComponent<AAAHeal>());
        Scenes.Cast(players[1], "XXX");
        Scenes.Run(0.5f);
        Assert.Equal(1000, player.HP());

        // By 2.1 s the layer and the red material are back, and the next fireball hurts again.
        Scenes.Run(1.6f);
        Assert.Equal(LayerMask.NameToLayer("Player"), player.layer);
        Assert.Equal("Red", body.sharedMaterial.name);
        Scenes.Cast(players[1], "XXX");
        Until(() => player.HP() < 1000);
        // The AAA pills queued during the shield are still held, so OnCast now casts the heal.
        player.GetComponent<SpellController>().OnCast(Scenes.Pressed);
        Assert.NotNull(player.GetComponent<AAAHeal>());
    }

    [Fact]
    public void ArenaMultipliesDamageAndCooldownForPlayersInsideUntilItSinks()
    {
        GameObject[] players = Line(5, 40);
        Scenes.Cast(players[0], "BBX");
        Scenes.Run(0.1f);
        players[1].Stats().InflictDamage(100, players[0]);
        players[2].Stats().InflictDamage(100, players[0]);
        // Inside the arena, 100 damage costs 150; the player 40 away takes the plain 100.
        Assert.Equal(850, players[1].HP());
        Assert.Equal(900, players[2].HP());
        Scenes.Cast(players[1], "BBX");
        // A player inside cannot cast: the first red pill stays queued.
        Assert.Equal(Red, players[1].GetComponent<SpellController>().m_CurrentPillArray[0]);

        Scenes.Run(4.5f);
        GameObject arena = Spawned("HoboArena");
        // By 4.6 s the arena has sunk below y = 0, and by 5.2 s it is destroyed. Damage then costs
        // the plain 100 again, taking 850 to 750.
        Assert.True(arena.transform.position.y < 0);
        Scenes.Run(0.6f);
        Assert.True(arena == null);
        players[1].Stats().InflictDamage(100, players[0]);
        Assert.Equal(750, players[1].HP());
    }

    [Fact]
    public void CartCarriesTheCasterAndPushesAndDamagesWhomItMeets()
    {
        GameObject[] players = Line(3);
        GameObject rider = players[0];
        Scenes.Cast(rider, "XAX");
        Scenes.Run(0.02f);
        // The cart doubles speed from 10 to 20 and halves damage taken, so 100 costs 50. A heal
        // cannot be cast while riding.
        Assert.Equal(20, rider.GetComponent<PlayerMovement>().GetSpeed());
        Assert.True(rider.GetComponent<Animator>().GetBool("IsCart"));
        rider.Stats().InflictDamage(100, players[1]);
        Assert.Equal(950, rider.HP());
        Scenes.Cast(rider, "AAA");
        Assert.Null(rider.GetComponent<AAAHeal>());

        // Driving toward +Z, the cart reaches the player three units ahead, hurting them and
        // pushing them past z = 3.
        rider.GetComponent<PlayerMovement>().OnMove(Scenes.Stick(0, 1));
        Scenes.Run(0.3f);
        Assert.True(players[1].HP() < 1000);
        Assert.True(players[1].transform.position.z > 3);

        Scenes.Run(1.8f);
        // By about 2.1 s the ride is over: speed is back to 10, damage is full (950 to 850) and
        // the queued heal can be cast.
        Assert.Equal(10, rider.GetComponent<PlayerMovement>().GetSpeed());
        Assert.False(rider.GetComponent<Animator>().GetBool("IsCart"));
        rider.Stats().InflictDamage(100, players[1]);
        Assert.Equal(850, rider.HP());
        rider.GetComponent<SpellController>().OnCast(Scenes.Pressed);
        Assert.NotNull(rider.GetComponent<AAAHeal>());
    }

    [Fact]
    public void DrainTakesFromTheTargetForTheCasterUntilRangeTimeOrShield()
    {
        GameObject[] players = Line(6);
        (GameObject caster, GameObject target) = (players[0], players[1]);
        // The caster starts at 800 so that its gain from the drain can be measured.
        caster.Stats().InflictDamage(200, target);
        Scenes.Cast(caster, "BXX");
        Until(() => target.HP() < 1000);
        Assert.True(Spawned("DrainProjectile").GetComponent<LineRenderer>().enabled);
        Scenes.Run(0.5f);
        // The target loses twice what the caster gains. For example, a target at 960 gives a
        // caster at 820.
        Assert.Equal(1000 - target.HP(), 2 * (caster.HP() - 800));
        Assert.True(caster.HP() > 820);
        Scenes.Run(1.6f);
        // By about 2.1 s the beam is gone and the target's HP stops changing.
        Assert.Null(Spawned("DrainProjectile"));
        float hp = target.HP();
        Scenes.Run(0.1f);
        Assert.Equal(hp, target.HP());

        Scenes.Cast(caster, "BXX");
        Until(() => target.HP() < hp);
        // Moving the target to 13 units away ends the drain within 0.04 s.
        target.transform.position = new Vector3(-5, 0, 13);
        Scenes.Run(0.04f);
        Assert.Null(Spawned("DrainProjectile"));

        target.transform.position = new Vector3(-5, 0, 6);
        Scenes.Run(0.5f);
        hp = target.HP();
        Scenes.Cast(caster, "BXX");
        Until(() => target.HP() < hp);
        // The target's shield also ends the drain.
        Scenes.Cast(target, "BBB");
        Scenes.Run(0.04f);
        Assert.Null(Spawned("DrainProjectile"));
    }

    [Fact]
    public void FireballDeals100ThenBurnsForTwoSeconds()
    {
        GameObject[] players = Line(10);
        Scenes.Cast(players[0], "XXX");
        Until(() => players[1].HP() < 1000);
        // The hit deals 100 plus the first burn point. The burn shows on the target's
        // FireballOnHit child, and over about 2 s it takes roughly another 100 before the child
        // switches off.
        Assert.Equal(1000 - 100 - 1, players[1].HP());
        GameObject fire = players[1].transform.Find("FireballOnHit").gameObject;
        Assert.True(fire.activeSelf);
        Scenes.Run(2.1f);
        Assert.False(fire.activeSelf);
        Assert.InRange(players[1].HP(), 795, 800);
        Assert.Null(Spawned("Fireball"));
    }
}
