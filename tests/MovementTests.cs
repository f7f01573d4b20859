/*
 * Drives battle movement through Driver commands on tiles, mouse and keys, and checks where the
 * mech stands, its facing, spent AP and highlights. A drag names the target tile on press and the
 * facing tile on release; walking and jumping then play out over frames, so each test runs enough
 * frames before asserting.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Driver;

public class MovementTests
{
    /// <summary>
    /// Reads MovementControl's private m_arrows array by reflection, because the test needs each
    /// direction arrow's renderer colour.
    /// </summary>
    static GameObject[] Arrows()
    {
        FieldInfo field = typeof(MovementControl).GetField("m_arrows", BindingFlags.NonPublic | BindingFlags.Instance);
        return (GameObject[])field.GetValue(Driver.Script<MovementControl>());
    }


    [Fact]
    public void DraggingFromAReachableTileWalksThePathAndTurnsToTheChosenSide()
    {
        Driver d = new Driver().ToBattle();
        MechStatsBattle mech = Driver.Mechs(1)[0], enemy = Driver.Mechs(2)[0];
        Assert.True(Highlight(7, 5).enabled);
        Assert.True(enemy.m_onRange);

        d.Run("tile 2 3", "down", "tile 1 3", "frames 1");
        GameObject[] arrows = Arrows();
        // Only the arrow at index 3 is green for the leftward drag from 2,3 to 1,3, which ends
        // facing Left.
        Assert.Equal("RGBA(0, 1, 0, 1)", arrows[3].GetComponentInChildren<MeshRenderer>().material.color.ToString());
        Assert.NotEqual("RGBA(0, 1, 0, 1)", arrows[0].GetComponentInChildren<MeshRenderer>().material.color.ToString());

        d.Run("up");
        SortedSet<string> walked = new SortedSet<string>();
        // Sixty single frames sample every tile the mech passes; the sorted set drops repeats and
        // order.
        for (int i = 0; i < 60; i++)
        {
            d.Run("frames 1");
            Tile on = Level.PositionToTile(mech.transform.position);
            walked.Add(on.X + "," + on.Y);
        }
        Assert.Equal(new[] { "1,1", "2,1", "2,2", "2,3" }, walked);
        AssertStandsOn(mech, 2, 3, Direction.Left);
        Assert.Null(Level.GetTileData(new Tile(1, 1)).MechInTile);
        // Spent AP is 4 movement costs: steps to 2,1, 2,2 and 2,3 at 1 each, plus a 0.5 turn to
        // Front and a 0.5 turn to Left.
        Assert.Equal(180 - 4 * mech.m_movementCost, mech.m_currentActionPoints);
        Assert.Equal(3, mech.m_tilesMoved);
        Assert.False(Highlight(7, 5).enabled);
        Assert.False(enemy.m_onRange);
        Assert.False(Highlight(6, 6).enabled);
    }

    [Fact]
    public void TilesOutOfReachUnderAMechOrUpABuildingGetNoMove()
    {
        Driver d = new Driver().ToBattle().Run("key up 10", "key right 7");
        MechStatsBattle mech = Driver.Mechs(1)[0];
        // Targets 6,7, 6,6 and 6,2 in turn, and none of them leads to a move; 90 frames each give
        // any move time to show.
        foreach (string[] drag in new[] { new[] { "6 7", "6 6" }, new[] { "6 6", "7 6" }, new[] { "6 2", "5 2" } })
        {
            d.Run("tile " + drag[0], "down", "tile " + drag[1], "up", "frames 90");
            Assert.Equal(new[] { 1, 1, 180 }, new[] { mech.m_curTileX, mech.m_curTileY, mech.m_currentActionPoints });
        }
    }

    [Fact]
    public void JumpButtonShowsTheJumpAreaAndTheJumpLandsOnTheBuilding()
    {
        Driver d = new Driver().ToBattle().Run("key up 10", "key right 7", "click jump");
        MechStatsBattle mech = Driver.Mechs(1)[0];
        Assert.True(Driver.Script<MovementControl>().m_jumpMode);
        Assert.True(Highlight(6, 2).enabled);
        Assert.Equal("RGBA(1, 0.2, 0.2, 0.3)", Highlight(6, 2).sharedMaterial.color.ToString());
        Assert.False(Highlight(7, 7).enabled);

        d.Run("tile 6 2", "down", "tile 5 2", "up", "frames 200");
        AssertStandsOn(mech, 6, 2, Direction.Left);
        // A jump costs one movement cost per tile, here the 5 + 1 = 6 grid steps from 1,1 to 6,2.
        Assert.Equal(180 - 6 * mech.m_movementCost, mech.m_currentActionPoints);
        Assert.Equal(6, mech.m_tilesJumped);
        Assert.Equal(2, mech.m_jumpCooldownTurns);
        Assert.False(Driver.Script<MovementControl>().m_jumpMode);
    }

    [Fact]
    public void JTogglesJumpingAndWithACooldownPlaysTheCantDoSound()
    {
        Driver d = new Driver().ToBattle().Run("key j", "frames 1");
        MechStatsBattle mech = Driver.Mechs(1)[0];
        Assert.True(Driver.Script<MovementControl>().m_jumpMode);
        d.Run("key j", "frames 1");
        Assert.False(Driver.Script<MovementControl>().m_jumpMode);

        // Turns jump mode back on and jumps one tile to 1,2, which sets a cooldown of 2.
        d.Run("key j", "frames 1", "tile 1 2", "down", "tile 1 3", "up", "frames 150");
        Assert.Equal(new[] { 1, 2 }, new[] { mech.m_curTileX, mech.m_curTileY });
        Assert.Equal(2, mech.m_jumpCooldownTurns);
        Assert.Contains(Runtime.Drawn, c => c.Style == "cooldown" && c.Text == "2");

        // Clearing the sound list makes the cantDo check see only the refused J press.
        Runtime.SoundsPlayed.Clear();
        d.Run("key j", "frames 1");
        Assert.False(Driver.Script<MovementControl>().m_jumpMode);
        Assert.Contains("cantDo", Runtime.SoundsPlayed);
    }
}
