/*
 * Runs the classic lobby, opened directly with classicLobby set, where each player fills mech
 * slots by clicking screen points and choosing a model and weapons from lists. Labels under each
 * team, at x 220 for player 1 and x 860 for player 2, show total weight, movement cost and battle
 * value. Start then builds the chosen mechs in the Game scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ClassicLobbyTests
{
    static Driver Lobby() { return new Driver("Lobby", classicLobby: true); }

    [Fact]
    public void EachPlayerChoosesAModelAndAWeaponAndBothTeamsReachTheGame()
    {
        Driver d = Lobby().Run("click 60 65", "click 320 65", "click Model 3", "click 320 125", "click Gauss Rifle BV: 51");
        Assert.Equal("Total weight: 17\nMovement cost: 18", Driver.TextAt("Label", 220, 400));
        Assert.Equal("Total BV: 516", Driver.TextAt("Label", 220, 445));

        d.Run("click 1220 125", "click 960 65", "click Model 5", "click 960 125", "click Rail Driver BV: 39");
        Assert.Equal("Mech type 5", Runtime.Drawn.Single(c => c.Rect.x == 1170 && c.Rect.y == 100).Text);
        Assert.Equal("Total weight: 20\nMovement cost: 20", Driver.TextAt("Label", 860, 400));
        Assert.Equal("Total BV: 959", Driver.TextAt("Label", 860, 445));

        // 'Remove mech' empties player 2's extra slot, so each team brings exactly one mech, as
        // the Single calls below need. Each mech keeps its chosen type, movement cost and weapon.
        d.Run("click 1220 65", "click 960 65", "click Remove mech", "click Start", "frames 3");
        Assert.Equal("Game", Runtime.LoadedScene);
        MechStatsBattle p1 = Driver.Mechs(1).Single(), p2 = Driver.Mechs(2).Single();
        Assert.Equal(new object[] { 3, 18, "Gauss Rifle" }, new object[] { p1.m_mechType, p1.m_movementCost, p1.m_weaponsSlots[0].m_weapon.m_name });
        Assert.Equal(new object[] { 5, 20, "Rail Driver" }, new object[] { p2.m_mechType, p2.m_movementCost, p2.m_weaponsSlots[0].m_weapon.m_name });
    }

    [Fact]
    public void RemoveWeaponAndRemoveMechStripAndTheUnarmedQuestionAsks()
    {
        // An empty slot does not offer 'Remove mech'.
        Driver d = Lobby().Run("click 960 65");
        Assert.False(Driver.Drawn("Remove mech"));

        d.Run("click Model 1", "click 60 125", "click 320 65", "click Model 2", "click 320 125", "click Particle Cannon BV: 24");
        Assert.Equal("Total weight: 14\nMovement cost: 17", Driver.TextAt("Label", 220, 400));
        // Taking out the Particle Cannon lowers weight from 14 to 8 and movement cost from 17 to
        // 14.
        d.Run("click 320 125", "click Remove weapon");
        Assert.Equal("Total weight: 8\nMovement cost: 14", Driver.TextAt("Label", 220, 400));
        Assert.Equal("Total BV: 820", Driver.TextAt("Label", 220, 445));

        // After the cannon is put back, the mech in that slot is removed. Its slot reads Empty and
        // BV falls from 820 to 390, while the weight label stays at 8.
        d.Run("click 320 125", "click Particle Cannon BV: 24", "click 320 65", "click Remove mech");
        Assert.Equal("Empty", Runtime.Drawn.Single(c => c.Rect.x == 10 && c.Rect.y == 100).Text);
        Assert.Equal("Total weight: 8\nMovement cost: 14", Driver.TextAt("Label", 220, 400));
        Assert.Equal("Total BV: 390", Driver.TextAt("Label", 220, 445));

        // With an unarmed mech left, Start asks first. 'No' closes the question; Start and 'Yes'
        // then load the game with one mech per team.
        d.Run("click Start");
        Assert.True(Driver.Drawn("All mechs don't have weapons"));
        d.Run("click No");
        Assert.False(Driver.Drawn("All mechs don't have weapons"));
        d.Run("click Start", "click Yes", "frames 3");
        Assert.Equal("Game", Runtime.LoadedScene);
        Assert.Single(Driver.Mechs(1));
        Assert.Single(Driver.Mechs(2));
    }
}
