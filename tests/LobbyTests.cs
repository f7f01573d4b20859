/*
 * Drives the build lobby reached from the main menu: the build grid, team slot buttons, the
 * customization screen with its weapon slots, and the Start, Main Menu and help buttons. The
 * helpers turn layout into commands. Team(slot) clicks slot buttons 110 pixels apart starting at x
 * 90, Click hits a drawn control's centre, and Cells reads the grid texts in drawing order. Slots
 * splits the slot buttons at x 835 into the mech's slots and the weapon list. LastSound tells an
 * accepted install from a refused one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    const string Question = "All mechs don't have weapons. Do you really want to start?";

    static Driver Lobby() { return new Driver().Run("click Start Game", "frames 20"); }

    static string Team(int slot) { return "click " + (90 + 110 * slot) + " 85"; }

    /// <summary>
    /// Clicks the centre of the rectangle: a rect at (800,200) sized 60x40 gives 'click 830 220'.
    /// </summary>
    static string Click(DrawnControl c) { return "click " + (c.Rect.x + c.Rect.width / 2) + " " + (c.Rect.y + c.Rect.height / 2); }

    static string[] Cells() { return Runtime.Drawn.Where(c => c.Kind == "SelectionGrid").Select(c => c.Text).ToArray(); }

    // The customization screen's slot buttons: the mech's (left of the weapons box) or the weapon list's.
    static List<DrawnControl> Slots(bool mech)
    {
        // Slot buttons left of x 835 belong to the mech and the rest to the weapon list, each in
        // drawing order.
        return Runtime.Drawn.Where(c => c.Kind == "Button" && c.Style == "slot" && (c.Rect.x < 835) == mech).ToList();
    }

    static string LastSound() { return Runtime.SoundsPlayed[Runtime.SoundsPlayed.Count - 1]; }

    [Fact]
    public void BuildListShowsTheReadyBuildsWithTheirBattleValueAndHoverShowsTypeAndWeapons()
    {
        Driver d = Lobby();
        // The five ready builds show their name and BV, and the other 20 of the 25 cells read
        // Empty. Hovering (500,160) shows the Missiles build's details.
        string[] ready = { "Skirmisher\n BV: 523", "Striker\n BV: 505", "Trooper\n BV: 601", "Missiles\n BV: 653", "Juggernaut\n BV: 708" };
        foreach (string player in new[] { "Player 1", "Player 2" })
        {
            d.Run("click " + player, "mouse 500 160", "frames 1");
            string[] cells = Cells();
            Assert.Equal(25, cells.Length);
            Assert.Equal(ready, cells.Take(5));
            Assert.All(cells.Skip(5), c => Assert.Equal("Empty", c));
            Assert.Equal("Missiles", Driver.TextAt("Box", 500, 160));
            // The hover labels at x 500 list the type, then one name per weapon slot.
            Assert.Equal(new[] { "Type 4", "LRM-10", "LRM-10", "Small Laser", "Small Laser" },
                Runtime.Drawn.Where(c => c.Kind == "Label" && c.Rect.x == 500).Select(c => c.Text));
        }
    }

    [Fact]
    public void TeamButtonTakesTheSelectedBuildAndASecondQuickPressTakesItOutButNeverTheLast()
    {
        // Slot 1 takes the Juggernaut. The team total at (1105,40) reads 1231, which is 523 for
        // the Skirmisher in slot 0 plus 708.
        Driver d = Lobby().Run("click Juggernaut", Team(1));
        Assert.Equal("Juggernaut", Driver.TextAt("Button", 150, 60));
        Assert.Equal("1231", Driver.TextAt("Label", 1105, 40));

        // The 15 frames keep the next press from counting as a quick second press. Player 2's
        // total is 523 + 505 = 1028.
        d.Run("frames 15", "click Player 2", "click Striker", Team(1));
        Assert.Equal("Striker", Driver.TextAt("Button", 150, 60));
        Assert.Equal("1028", Driver.TextAt("Label", 1185, 40));
        // An immediate second press takes the Striker out again: the slot reads Empty and the
        // total falls back to 523.
        d.Run(Team(1));
        Assert.Equal("Empty", Driver.TextAt("Button", 150, 60));
        Assert.Equal("523", Driver.TextAt("Label", 1185, 40));

        // The first press puts the Striker in place of the Skirmisher. The quick second press
        // leaves it there because it is the team's only mech, and the total is 505.
        d.Run("frames 20", Team(0), Team(0));
        Assert.Equal("Striker", Driver.TextAt("Button", 40, 60));
        Assert.Equal("505", Driver.TextAt("Label", 1185, 40));
    }

    [Fact]
    public void CustomizeSetsTypeAndNameSaveStoresTheBuildAndCancelStoresNothing()
    {
        // Point (100,250) is the first empty cell, index 5. Choosing Type 2 there shows AP 170, MC
        // 19 and BV 505.
        Driver d = Lobby().Run("click 100 250", "click Customize mech", "click Mech type", "click Type 2");
        Assert.True(Driver.Drawn("AP: 170") && Driver.Drawn("MC: 19") && Driver.Drawn("BV: 505"));
        // SAVE without a name keeps the customization screen open.
        d.Run("click SAVE");
        Assert.True(Driver.Drawn("CANCEL"));

        // Typing with the mouse over the name field at (660,65) names the build, and SAVE then
        // fills cell 5 with it.
        d.Run("mouse 660 65", "type Hero", "click SAVE");
        Assert.Equal("Hero\n BV: 505", Cells()[5]);

        // A cancelled rename leaves cell 5 as Hero, and Team(1) then places the build.
        d.Run("click Customize mech", "mouse 660 65", "type X", "click CANCEL", Team(1));
        Assert.Equal("Hero\n BV: 505", Cells()[5]);
        Assert.Equal("Hero", Driver.TextAt("Button", 150, 60));

        // Cancelling a new build from the empty cell at (230,250) stores nothing, so Team(2) finds
        // no build to place.
        d.Run("click 230 250", "click Customize mech", "click CANCEL", Team(2));
        Assert.Equal("Empty", Cells()[6]);
        Assert.Equal("Empty", Driver.TextAt("Button", 260, 60));
    }

    [Fact]
    public void WeaponsInstallOnlyIntoSlotsOfTheirGradeAndKindAndStripEmptiesThem()
    {
        // STRIP empties every weapon slot, leaving BV 390.
        Driver d = Lobby().Run("click 100 250", "click Customize mech", "click STRIP");
        Assert.True(Driver.Drawn("BV: 390"));

        d.Run("click Secondary", "mouse 880 180", "frames 1");
        Assert.Equal(new[] { "37", "46", "48" }, Runtime.Drawn.Where(c => c.Kind == "Label" && c.Rect.y == 211).Select(c => c.Text));
        Assert.True(Driver.Drawn("Small Laser") && Driver.Drawn("DMG: 8-12") && Driver.Drawn("Ap cost: 10"));

        // The first listed Secondary weapon goes into mech slot 1 and raises BV from 390 to 427.
        // Mech slot 0 refuses it with the cantDo sound, and a click on the filled slot 1 takes the
        // weapon out again.
        d.Run(Click(Slots(false)[0]), Click(Slots(true)[1]));
        Assert.Equal("installWeapon", LastSound());
        Assert.True(Driver.Drawn("BV: 427"));
        d.Run(Click(Slots(true)[0]));
        Assert.Equal("cantDo", LastSound());
        d.Run(Click(Slots(true)[1]));
        Assert.True(Driver.Drawn("BV: 390"));

        // A missile weapon does not fit mech slot 2.
        d.Run("frames 20", "click Missile", Click(Slots(false)[0]), Click(Slots(true)[2]));
        Assert.Equal("cantDo", LastSound());
        Assert.True(Driver.Drawn("BV: 390"));

        // A Primary weapon fits slot 0 and adds 37, and STRIP takes it out again.
        d.Run("click Primary", Click(Slots(false)[1]), Click(Slots(true)[0]));
        Assert.Equal("installWeapon", LastSound());
        Assert.True(Driver.Drawn("BV: 427"));
        d.Run("click STRIP");
        Assert.True(Driver.Drawn("BV: 390"));
    }

    [Fact]
    public void StartWithEveryMechArmedBringsBothTeamsIntoTheGame()
    {
        // Player 1 adds a Trooper beside its Skirmisher, and player 2's Skirmisher in slot 0 is
        // replaced by the Juggernaut. Start therefore builds three mechs.
        Lobby().Run("click Trooper", Team(1), "click Player 2", "click Juggernaut", Team(0), "click Start", "frames 3");
        Assert.Equal("Game", Runtime.LoadedScene);
        MechStatsBattle trooper = Driver.Mechs(1).Single(m => m.m_buildName == "Trooper");
        Assert.Contains(Driver.Mechs(1), m => m.m_buildName == "Skirmisher");
        // The Trooper keeps its build's AP 150, movement cost 21, type 3 and slotted weapons.
        Assert.Equal(new[] { 150, 21, 3 }, new[] { trooper.m_maxActionPoints, trooper.m_movementCost, trooper.m_mechType });
        Assert.Equal("Heavy Autolaser", trooper.m_weaponsSlots[0].m_weapon.m_name);
        Assert.Equal("Streak SRM", trooper.m_weaponsSlots[2].m_weapon.m_name);
        MechStatsBattle juggernaut = Driver.Mechs(2).Single();
        Assert.Equal("Juggernaut", juggernaut.m_buildName);
        Assert.Equal(186, juggernaut.m_currentTorsoArmor);
    }

    [Fact]
    public void StartWithAnUnarmedMechAsksNoReturnsAndYesStarts()
    {
        // A build stripped of every weapon and saved as Bare joins team 1, so Start asks the
        // question.
        Driver d = Lobby().Run("click 100 250", "click Customize mech", "click STRIP", "mouse 660 65", "type Bare",
            "click SAVE", Team(1), "click Start");
        Assert.True(Driver.Drawn(Question));
        // 'No' stays in the lobby with Start still drawn. Start and 'Yes' then load the game,
        // where Bare has an empty weapon name in every slot.
        d.Run("click No");
        Assert.False(Driver.Drawn(Question));
        Assert.True(Driver.Drawn("Start"));

        d.Run("click Start", "click Yes", "frames 3");
        Assert.Equal("Game", Runtime.LoadedScene);
        MechStatsBattle bare = Driver.Mechs(1).Single(m => m.m_buildName == "Bare");
        Assert.All(bare.m_weaponsSlots, s => Assert.Equal(string.Empty, s.m_weapon.m_name));
    }

    [Fact]
    public void MainMenuButtonReturnsToTheMainMenu()
    {
        // The 15 frames let the scene change to MainMenu finish.
        Lobby().Run("click Main Menu", "frames 15");
        Assert.Equal("MainMenu", Runtime.LoadedScene);
        Assert.True(Driver.Drawn("Start Game"));
    }

    [Fact]
    public void HelpButtonAndF1ShowTheHelpOfTheScreenThePlayerIsOn()
    {
        // The help button toggles the lobby's help. F1 on the customization screen shows that
        // screen's help instead of the lobby's.
        Driver d = Lobby().Run("click help");
        Assert.True(Driver.Drawn("Your current force."));
        d.Run("click help");
        Assert.False(Driver.Drawn("Your current force."));

        d.Run("click 100 250", "click Customize mech", "key F1");
        Assert.True(Driver.Drawn("Select your mech chassis."));
        Assert.False(Driver.Drawn("Your current force."));
    }
}
