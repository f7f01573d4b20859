/*
 * Checks the damage rules by calling ShootingScript and ControlObject directly once a battle is
 * set up. The tests cover the hit-location table, DoDamage on armour, criticals, lost parts and a
 * destroyed mech, the hit-percent formula, and range checks. InRange moves a mech the way a move
 * does, clearing the old tile's occupant before snapping, and then reruns the range check.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DamageRulesTests
{
    // Puts the mech on a tile as the game does: off its old tile, snapped onto the new one; then checks the range.
    static bool InRange(MechStatsBattle m, int x, int y)
    {
        ControlObject control = Driver.Script<ControlObject>();
        // Without this, the old tile would still name this mech as its occupant after the move.
        control.m_levelData.GetTileData(new Tile(m.m_curTileX, m.m_curTileY)).MechInTile = null;
        m.transform.position = control.m_levelData.TileToPosition(new Tile(x, y));
        m.GetComponent<SnapToGrid>().Snap();
        control.CheckEnemiesInRange(true);
        return m.m_onRange;
    }

    [Fact]
    public void HitLocationTakesEachBoundToTheLowerPartAndAboveTheLastIsACritical()
    {
        new Driver().ToBattle();
        CheckHitLocIntake front = new CheckHitLocIntake();
        // The bounds give these bands: a roll of 0..5 is HEAD, 6..35 TORSO, 36..53 LEFT_ARM,
        // 54..71 RIGHT_ARM, 72..85 LEFT_LEG and 86..99 RIGHT_LEG. A roll of 100 is CRIT.
        front.Init(5, 35, 53, 71, 85, 99);
        int[] bounds = { -1, 5, 35, 53, 71, 85, 99 };
        HitLocation[] parts = { HitLocation.HEAD, HitLocation.TORSO, HitLocation.LEFT_ARM, HitLocation.RIGHT_ARM, HitLocation.LEFT_LEG, HitLocation.RIGHT_LEG };
        ShootingScript shooting = Driver.Script<ShootingScript>();
        // Both ends of every band are tried. bounds[i] + 1 is the lowest roll of part i and
        // bounds[i + 1] is its highest, so each bound belongs to the part below it.
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(parts[i], shooting.CheckHitLocation(bounds[i] + 1, front));
            Assert.Equal(parts[i], shooting.CheckHitLocation(bounds[i + 1], front));
        }
        Assert.Equal(HitLocation.CRIT, shooting.CheckHitLocation(100, front));
    }

    [Fact]
    public void DamageWearsArmourCriticalsMultiplyAndLostPartsDropOrKill()
    {
        // Player 2 fields a Skirmisher (at 6,6) and a Trooper; player 1's Skirmisher fires its LRM-10 at the first.
        Driver d = new Driver().ToBattle("click Player 2", "click Trooper", "click 200 85", "click Player 1");
        // The volley gets 200 frames to finish before the direct DoDamage calls below.
        d.Run("tile 6 6", "down", "up", "click 900 130", "click fire", "frames 200");
        ShootingScript shooting = Driver.Script<ShootingScript>();
        MechStatsBattle enemy = Driver.Mechs(2).Single(m => m.m_buildName == "Skirmisher");
        GameObject go = enemy.gameObject;
        // multiplier is passed by ref from call to call, so a CRIT result carries over to later
        // hits.
        int multiplier = 1, head = enemy.m_currentHeadArmor;
        bool hit = false, gone = false;

        // 4 damage at a factor of 2 takes 8 off the head and adds 8 to m_dmgTaken.
        shooting.DoDamage(enemy, HitLocation.HEAD, 4, ref multiplier, 2, ref hit, ref gone, go);
        Assert.True(hit && !gone);
        Assert.Equal((head - 8, 8), (enemy.m_currentHeadArmor, enemy.m_dmgTaken));

        hit = false;
        // A CRIT deals nothing and raises multiplier from 1 to 2. hit stays false and m_dmgTaken
        // stays at 8.
        shooting.DoDamage(enemy, HitLocation.CRIT, 4, ref multiplier, 2, ref hit, ref gone, go);
        Assert.False(hit);
        Assert.Equal((2, 8), (multiplier, enemy.m_dmgTaken));

        Transform arm = enemy.transform.Find("LeftArm1");
        // 40 damage leaves the left arm at zero armour or below. The arm object is re-parented
        // under an object named Arm only on the next frame.
        shooting.DoDamage(enemy, HitLocation.LEFT_ARM, 40, ref multiplier, 1, ref hit, ref gone, go);
        Assert.True(enemy.m_currentArmLeftArmor <= 0);
        Assert.Same(enemy.transform, arm.parent);
        d.Run("frames 1");
        Assert.Equal("Arm", arm.parent.name);

        // 100 damage to the right leg marks the mech destroyed one frame later.
        shooting.DoDamage(enemy, HitLocation.RIGHT_LEG, 100, ref multiplier, 1, ref hit, ref gone, go);
        Assert.False(enemy.m_destroyed);
        d.Run("frames 1");
        Assert.True(enemy.m_destroyed);
        Assert.False(ActionGUI.m_victory); // the Trooper fights on

        int armour = enemy.m_currentArmLeftArmor, taken = enemy.m_dmgTaken;
        hit = false;
        // A hit on a part already at zero armour sets hit and gone.
        shooting.DoDamage(enemy, HitLocation.LEFT_ARM, 5, ref multiplier, 1, ref hit, ref gone, go);
        Assert.True(hit && gone);
        Assert.Equal((armour, taken), (enemy.m_currentArmLeftArmor, enemy.m_dmgTaken)); // a miss: no damage taken toward the stun
    }

    [Fact]
    public void HitChanceIsGunneryPlusBonusLessAimMovementOfBothAndRange()
    {
        // The attacker stands on (1,1) and the enemy on (6,6). The 10 tiles in the formula below
        // match |6-1| + |6-1|.
        new Driver().ToBattle().Run("tile 6 6", "down", "up");
        MechStatsBattle me = Driver.Mechs(1)[0], enemy = Driver.Mechs(2)[0];
        me.m_tilesMoved = 2;
        me.m_tilesJumped = 1;
        enemy.m_tilesMoved = 3;
        enemy.m_tilesJumped = 1;
        // Machine Gun: 80 gunnery + 10 bonus - 20 aim - (2 + 2*1) for my moves - ((int)(3*2.5) + 5*1) for the enemy's - 10 tiles * 3
        Assert.Equal(80 + 10 - 20 - 4 - 12 - 30, ShootingScript.CalculateHitPercent(me, 20, Driver.Script<ControlObject>(), 1));
    }

    [Fact]
    public void AnEnemyIsInRangeBeyondTheMinimumUpToTheMaximumInFrontAndInSight()
    {
        // Player 1 takes a Striker into slot 0 (point 90,85) as its only mech, and player 2 adds a
        // Trooper beside its Skirmisher.
        new Driver().ToBattle("click Striker", "click 90 85", "click Player 2", "click Trooper", "click 200 85", "click Player 1");
        Driver.Mechs(1)[0].m_currentArmRightArmor = 0; // the Pulse Laser (0..8) is lost: the Particle Cannon reaches 2..10
        MechStatsBattle enemy = Driver.Mechs(2).Single(m => m.m_buildName == "Skirmisher");
        MechStatsBattle other = Driver.Mechs(2).Single(m => m.m_buildName == "Trooper");

        // The Trooper is parked on (7,0), away from the tiles the Skirmisher is moved to.
        InRange(other, 7, 0);
        // Measured from (1,1): (2,1) is 1 tile, below the minimum of 2; (3,1) is 2; (7,5) is 10,
        // the maximum; (7,6) is 11, past it; (0,3) is 3, and (0,2) is 2.
        Assert.False(InRange(enemy, 2, 1));
        Assert.True(InRange(enemy, 3, 1));
        Assert.True(InRange(enemy, 7, 5));
        Assert.False(InRange(enemy, 7, 6));
        Assert.True(InRange(enemy, 0, 3));
        Assert.False(InRange(enemy, 0, 2)); // 135 degrees off the facing
        // With the Trooper on (3,2), (5,1) is in sight. With the Trooper on (3,1), the same spot
        // drops out of range.
        InRange(other, 3, 2);
        Assert.True(InRange(enemy, 5, 1));
        InRange(other, 3, 1);
        Assert.False(InRange(enemy, 5, 1));
    }
}
