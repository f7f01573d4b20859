/*
 * Drives the weapons screen that opens when a mech in range is clicked, and checks slot states, AP
 * spent on weapon choice and aimed shots, hit-chance labels and the weapon info list. Slot and
 * Part read the state back from the controls recorded in Runtime.Drawn.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The weapons screen: slots at (840, 70 + 130 i), the body (aimed-shot) area at (440, 144, 400, 512).
public class TargetingTests
{
    // Player 1's Juggernaut (130 AP: Rail Driver 1..11, Plasma Lance 0..8, Seeker Pod 2..12, Streak SRM 0..8)
    // against player 2's Skirmisher at (6,6), 10 tiles away.
    static Driver Juggernaut(params string[] commands) { return new Driver().ToBattle("click Juggernaut", "click 90 85").Run(commands); }

    // What the slot reads with the mouse over it.
    static string Slot(Driver d, int slot)
    {
        d.Run("mouse 900 " + (130 + 130 * slot), "frames 1");
        // The hover box is the last non-empty 180-wide Box of the frame; the result is null when
        // the slot shows none.
        DrawnControl box = Runtime.Drawn.LastOrDefault(c => c.Kind == "Box" && c.Rect.width == 180 && c.Text.Length > 0);
        return box == null ? null : box.Text;
    }

    /// <summary>
    /// The last control drawn with that texture name carries the part's current colour.
    /// </summary>
    static Color Part(string texture) { return Runtime.Drawn.Last(c => c.Text == texture).Color; }

    [Fact]
    public void ClickingAnEnemyInRangeOpensTheWeaponsScreenWithEachSlotsState()
    {
        Driver d = Juggernaut("tile 6 6", "down", "up");
        Assert.False(ActionGUI.m_mainMenu);
        Assert.True(Driver.Drawn("AP left: 130"));
        Assert.Equal(new float[] { 70, 200, 330, 460 }, Runtime.Drawn.Where(c => c.Style == "slot").Select(c => c.Rect.y));
        // Enumerable.Range(3, 6) covers Aiming3 to Aiming8, all green before any damage.
        Assert.All(Enumerable.Range(3, 6), i => Assert.Equal(new Color(0, 255, 0), Part("Aiming" + i)));
        // The Plasma Lance's range of 0..8 falls short of the Skirmisher 10 tiles away.
        Assert.Equal("Out of range!", Slot(d, 1));

        // From 3,1 the target is 3 + 5 = 8 tiles off, inside the Plasma Lance's 0..8, so it joins
        // the Rail Driver; that leaves 13 AP, too little for the Seeker Pod.
        d.Run("click back", "tile 3 1", "down", "tile 4 1", "up", "frames 200", "tile 6 6", "down", "up", "click 900 130", "click 900 260");
        Assert.True(Driver.Drawn("AP left: 13"));
        Assert.Equal("Not enough AP!", Slot(d, 2));

        d.Run("click fire", "frames 200", "tile 6 6", "down", "up");
        Assert.Equal("Weapon used!", Slot(d, 0));
        Assert.Equal(27, Driver.Mechs(2)[0].m_currentArmRightArmor);
        Assert.Equal(new Color(255, 255, 0), Part("Aiming7"));
        Assert.Equal(new Color(0, 255, 0), Part("Aiming3"));
    }

    [Fact]
    public void AnAvailableSlotReadsItsWeaponsName()
    {
        Assert.Equal("Rail Driver", Slot(Juggernaut("tile 6 6", "down", "up"), 0));
    }

    [Fact]
    public void ASlotSelectsItsWeaponForAnAimedShotAndDeselectingOrBackRefunds()
    {
        Driver d = new Driver().ToBattle().Run("tile 6 6", "down", "up", "click 900 130");
        MechStatsBattle me = Driver.Mechs(1)[0];
        Assert.Equal(150, me.m_currentActionPoints); // LRM-10: 30, aimed 60
        Assert.True(Driver.Drawn("Select the bodypart you want to aim!"));
        // 80 - 10 for aiming (20 at the head) - 10 for range, times the part's share of the front table
        Assert.Equal(new[] { "20%", "30%", "30%", "30%", "30%", "30%" },
            Runtime.Drawn.Where(c => c.Kind == "Label" && c.Style == "body").Select(c => c.Text).OrderBy(t => t));

        d.Run("click 640 400");
        Assert.Equal(HitLocation.TORSO, me.m_aimedAt[0]);
        // Aiming adds the second 30 of the doubled cost, 180 - 30 - 30 = 120; clicking the slot
        // again refunds both.
        Assert.Equal(120, me.m_currentActionPoints);
        d.Run("click 900 130");
        Assert.False(me.m_weaponSelected[0]);
        Assert.Equal(180, me.m_currentActionPoints);

        // Backing out of an aimed selection returns to the main menu, clears the aim and refunds
        // the full 60.
        d.Run("click 900 130", "click 640 400", "click back");
        Assert.True(ActionGUI.m_mainMenu);
        Assert.Equal(HitLocation.NONE, me.m_aimedAt[0]);
        Assert.Equal(180, me.m_currentActionPoints);
    }

    [Fact]
    public void FiringWithoutAimingEndsTheAimingForTheNextWeaponsScreen()
    {
        Driver d = new Driver().ToBattle().Run("tile 6 6", "down", "up", "click 900 130", "click fire", "frames 200", "tile 6 6", "down", "up");
        Assert.False(Driver.Drawn("Select the bodypart you want to aim!"));
        // After a plain shot, the body area no longer aims: a click there leaves AP at the 150 the
        // shot left.
        d.Run("click 640 400");
        Assert.Equal(150, Driver.Mechs(1)[0].m_currentActionPoints);
    }

    [Fact]
    public void AnAimedShotIsOfferedWhenTheDoubledCostFits()
    {
        Driver d = Juggernaut("tile 2 1", "down", "tile 3 1", "up", "frames 200", "tile 6 6", "down", "up", "click 900 130");
        // The aimed 70 fits under 104, so aiming is offered; aiming then takes a second 35, 69 -
        // 35 = 34.
        Assert.Equal(69, Driver.Mechs(1)[0].m_currentActionPoints); // 104 after a tile; the Rail Driver costs 35, aimed 70
        Assert.True(Driver.Drawn("Select the bodypart you want to aim!"));
        d.Run("click 640 400");
        Assert.Equal(34, Driver.Mechs(1)[0].m_currentActionPoints);
    }

    [Fact]
    public void TheInfoButtonListsEachWeaponsStatistics()
    {
        Driver d = new Driver().ToBattle().Run("click 1077 736");
        // Each weapon lists range, AP as plain/aimed cost, damage and fire rate; the same button
        // hides the list again.
        Assert.All(new[] { "LRM-10:", "RNG: 2/12", "AP: 30/60", "DMG: 4/8", "FR: 5", "Machine Gun:", "RNG: 0/6", "AP: 10/20", "DMG: 2/4", "FR: 6" },
            s => Assert.True(Driver.Drawn(s), s));
        d.Run("click 1077 736");
        Assert.False(Driver.Drawn("RNG: 2/12"));
    }
}
