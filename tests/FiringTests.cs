/*
 * Follows fired rounds frame by frame. Flights records each projectile's positions until its
 * renderer turns off, DamageTexts collects the floating numbers, and Lost counts the armour taken
 * from a total of 400. RearShot first spends a turn walking the Skirmisher to (5,3) with its back
 * turned, so the Juggernaut's shots come from behind. The seed picks the dice that decide the arm
 * loss and the kill.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FiringTests
{
    /// <summary>
    /// Four screen points 130 pixels apart, one per weapon, in the order the Juggernaut's weapons
    /// are listed.
    /// </summary>
    static readonly string[] AllFour = { "click 900 130", "click 900 260", "click 900 390", "click 900 520" };

    // Player 1's Juggernaut (Rail Driver, Plasma Lance, Seeker Pod, Streak SRM) against player 2's Skirmisher at (6,6).
    static Driver Juggernaut(int seed = 1) { return new Driver(seed: seed).ToBattle("click Juggernaut", "click 90 85"); }

    // The Skirmisher walks to (5,3) facing right, its back to the Juggernaut at (1,1), which zooms out and targets it.
    static Driver RearShot(int seed, params string[] selection)
    {
        // The first EndTurn gives player 2 its turn to walk, and the second hands the turn back to
        // player 1. The selection commands then pick the weapons to fire.
        return Juggernaut(seed).Run(Driver.EndTurn).Run("tile 5 3", "down", "tile 6 3", "up", "frames 200").Run(Driver.EndTurn)
            .Run("mouse 640 400", "scroll -1", "tile 5 3", "down", "up").Run(selection);
    }

    static int Lost(MechStatsBattle m)
    {
        // A mech counts 0 here only if its six parts start out summing to 400. The comparison with
        // the summed damage texts relies on this.
        return 400 - m.m_currentHeadArmor - m.m_currentTorsoArmor - m.m_currentArmLeftArmor - m.m_currentArmRightArmor - m.m_currentLegLeftArmor - m.m_currentLegRightArmor;
    }

    static TextMesh[] DamageTexts() { return GameObject.FindGameObjectsWithTag("DmgText").Select(g => g.GetComponent<TextMesh>()).ToArray(); }

    static float Flat(Vector3 v) { return new Vector2(v.x, v.z).magnitude; }

    /// <summary>
    /// Projectiles are found through the Untagged tag and kept only if they carry a BulletScript.
    /// </summary>
    static IEnumerable<BulletScript> Projectiles() { return GameObject.FindGameObjectsWithTag("Untagged").Select(g => g.GetComponent<BulletScript>()).Where(b => b != null); }

    // Each projectile's positions, frame by frame, until it lands (its renderer goes off).
    static Dictionary<BulletScript, List<Vector3>> Flights(Driver d, int frames)
    {
        var flights = new Dictionary<BulletScript, List<Vector3>>();
        // Positions are recorded before each frame advances, so a list starts with the first
        // position seen. A projectile gets its list the first time it appears.
        for (int f = 0; f < frames; f++, d.Run("frames 1"))
            foreach (BulletScript b in Projectiles().Where(b => b.renderer.enabled))
                (flights.ContainsKey(b) ? flights[b] : flights[b] = new List<Vector3>()).Add(b.transform.position);
        return flights;
    }

    [Fact]
    public void FiredRoundsFlyToTheTargetWhereTheDamageTextRises()
    {
        // Fires the first weapon, the Rail Driver, together with the third, the Seeker Pod.
        Driver d = Juggernaut().Run("tile 6 6", "down", "up", "click 900 130", "click 900 390", "click fire");
        Vector3 target = Driver.Mechs(2)[0].transform.position;
        var flights = Flights(d, 150);
        // Every round ends within 6 units of the target, measured on the ground plane.
        Assert.All(flights.Values, f => Assert.True(Flat(f.Last() - target) < 6));
        List<Vector3> laser = flights.Single(f => f.Key.m_type == SlotType.DIRECT).Value;
        // The direct round flies straight: each later position lies along the first step's
        // direction, within 0.01.
        Assert.All(laser.Skip(1), p => Assert.True(((p - laser[0]).normalized - (laser[1] - laser[0]).normalized).magnitude < 0.01f));
        var missiles = flights.Where(f => f.Key.m_type == SlotType.MISSILE_HOMING).Select(f => f.Value).ToList();
        Assert.Equal(3, missiles.Count);
        // All three homing missiles arc, climbing more than 2 units above their launch height.
        Assert.All(missiles, m => Assert.True(m.Max(p => p.y) > m[0].y + 2));

        TextMesh[] texts = DamageTexts();
        // Two weapons give two texts, so the three-missile volley shows as one number. Together
        // they add up to the armour lost.
        Assert.Equal(2, texts.Length);
        Assert.Equal(Lost(Driver.Mechs(2)[0]), texts.Sum(t => int.Parse(t.text)));
        Assert.All(texts, t => Assert.True(Flat(t.transform.position - target) < 4));
        float y = texts[0].transform.position.y;
        d.Run("frames 10");
        Assert.True(texts[0].transform.position.y > y);
    }

    [Fact]
    public void AVolleysDamageTextRisesWhenItsLastRoundLands()
    {
        Driver d = Juggernaut().Run("tile 6 6", "down", "up", "click 900 390", "click fire");
        // No text appears while any round of the Seeker Pod volley is still in the air. Exactly
        // one appears once the count reaches zero.
        for (int f = 0; f < 150 && ShootingScript.m_bulletsInAir > 0; f++, d.Run("frames 1"))
            Assert.Empty(DamageTexts());
        Assert.Single(DamageTexts());
    }

    [Fact]
    public void RearHitsCountDoubleAndTheDamageTextShowsThem()
    {
        RearShot(1, "click 900 130", "click fire", "frames 150");
        Assert.Contains("Attack comes from behind!", DebugGUI.m_dmgTexts.Cast<string>());
        int lost = Lost(Driver.Mechs(2)[0]);
        Assert.InRange(lost, 50, 70); // the Rail Driver's 25..35, doubled
        // The rear-hit text is a newline followed by the doubled total. STUNNED texts are left out
        // of the comparison.
        Assert.Equal(new[] { "\n" + lost }, DamageTexts().Select(t => t.text).Where(t => t != "STUNNED"));
    }

    [Fact]
    public void ADestroyedArmDropsOnceTheRoundsLandAndItsWeaponCanNoLongerFire()
    {
        // With seed 1 the four-weapon rear volley destroys the right arm and stuns the target.
        Driver d = RearShot(1, AllFour).Run("click fire");
        MechStatsBattle target = Driver.Mechs(2)[0];
        Transform arm = target.transform.Find("RightArm1");
        // The arm stays a child of the mech while rounds fly. It is moved under Arm one frame
        // after the last one lands.
        for (; ShootingScript.m_bulletsInAir > 0; d.Run("frames 1"))
            Assert.Same(target.transform, arm.parent);
        d.Run("frames 1");
        Assert.True(target.m_currentArmRightArmor <= 0);
        Assert.Equal("Arm", arm.parent.name);
        Assert.Contains("STUNNED", DamageTexts().Select(t => t.text));

        d.Run(Driver.EndTurn);
        Assert.Equal(144, target.m_currentActionPoints); // stunned: 80% of 180
        // During its own turn the Skirmisher walks to (4,3) and targets the Juggernaut at (1,1).
        // Hovering its second weapon slot then shows that weapon as lost.
        d.Run("tile 5 3", "down", "tile 4 3", "up", "frames 60", "tile 1 1", "down", "up", "mouse 900 260", "frames 1");
        Assert.True(Driver.Drawn("Destroyed!")); // its Machine Gun sat in the right arm
    }

    [Fact]
    public void KillingTheLastMechShowsVictoryWhichLeadsToTheLobby()
    {
        // Seed 39 gives dice that break the left leg and kill the only enemy. The mech is marked
        // destroyed only after the last round lands.
        Driver d = RearShot(39, AllFour).Run("click fire");
        MechStatsBattle target = Driver.Mechs(2)[0];
        for (; ShootingScript.m_bulletsInAir > 0; d.Run("frames 1"))
            Assert.False(target.m_destroyed);
        d.Run("frames 1");
        Assert.True(target.m_currentLegLeftArmor <= 0);
        Assert.True(target.m_destroyed);
        // A destroyed mech tips 15 degrees about x, stops its idle animation and frees tile (5,3).
        Assert.Equal(15, target.transform.rotation.eulerAngles.x, 1);
        Assert.False(target.GetComponent<Animation>().IsPlaying("idle"));
        Assert.Null(Driver.Script<ControlObject>().m_levelData.GetTileData(new Tile(5, 3)).MechInTile);

        // With no enemy left, the victory button loads the Lobby.
        d.Run("click VICTORY! Click to return to lobby!", "frames 3");
        Assert.Equal("Lobby", Runtime.LoadedScene);
    }

    [Fact]
    public void AHomingVolleyFansOutSymmetricallyAboutStraightUpAcrossTheFacing()
    {
        // The Juggernaut first walks to (4,1) facing +x, then targets (6,6) and picks the Streak
        // SRM.
        Driver d = Juggernaut().Run("tile 3 1", "down", "tile 4 1", "up", "frames 200", "tile 6 6", "down", "up", "click 900 520");
        d.Run("mouse 736 752", "down", "up"); // "fire", without the frame after it (a missile's Update normalises m_dir)
        var launch = new List<Vector3>();
        var seen = new HashSet<BulletScript>();
        for (int f = 0; f < 20; f++, d.Run("frames 1"))
            launch.AddRange(Projectiles().Where(seen.Add).Select(b => b.m_dir));
        Assert.Equal(2, launch.Count); // the Streak SRM fires 2; the mech faces right (+x)
        // CalculateMissileAngle builds each direction from cos and sin of its angle, scales it by
        // the weapon's length and rotates it across the facing. Here both directions are 8 long,
        // with no x part and pointing up.
        Assert.All(launch, v => Assert.True(Mathf.Abs(v.magnitude - 8) < 0.001f && Mathf.Abs(v.x) < 0.001f && v.y > 0));
        // Equal heights and opposite z mean the two angles mirror each other about straight up.
        // |z| > 1 shows they are spread apart.
        Assert.Equal(launch[0].y, launch[1].y, 3);
        Assert.Equal(-launch[0].z, launch[1].z, 3);
        Assert.True(Mathf.Abs(launch[0].z) > 1);
    }
}
