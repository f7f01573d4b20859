/*
 * Checks the battle screen's overlays by reading the controls recorded in Runtime.Drawn after
 * Driver commands: the mech info boxes and portraits, the help text, and the F2, F3 and F4 debug
 * panels. Info, Armour and Panel each flatten what they read into one comma-joined string, so
 * expected and drawn values compare as plain text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OverlayTests
{
    // The build name boxed at (x, 150) and the armour values drawn inside the box.
    static string Info(float x)
    {
        DrawnControl box = Runtime.Drawn.Single(c => c.Kind == "Box" && c.Rect.x == x && c.Rect.y == 150);
        // Labels count as inside the box by their top-left corner, and they are sorted so drawing
        // order does not matter.
        return box.Text + Join(Runtime.Drawn.Where(c => c.Kind == "Label" && box.Rect.Contains(new Vector2(c.Rect.x, c.Rect.y))).Select(c => c.Text).OrderBy(v => v));
    }

    static string Armour(MechStatsBattle m)
    {
        int[] parts = { m.m_currentHeadArmor, m.m_currentTorsoArmor, m.m_currentArmLeftArmor, m.m_currentArmRightArmor, m.m_currentLegLeftArmor, m.m_currentLegRightArmor };
        // Negative armour is shown as 0, and the values are sorted as strings like Info's labels,
        // so both sides line up.
        return m.m_buildName + Join(parts.Select(v => Mathf.Max(v, 0).ToString()).OrderBy(v => v));
    }

    // The lines of the debug armour panel at x.
    static string Panel(float x) { return Join(Runtime.Drawn.Where(c => c.Kind == "Label" && c.Rect.x == x && c.Rect.y >= 660).Select(c => c.Text)); }

    /// <summary>
    /// Prefixes a comma, so an empty list gives "," and a name followed by values reads
    /// "name,v1,v2".
    /// </summary>
    static string Join(System.Collections.Generic.IEnumerable<string> texts) { return "," + string.Join(",", texts); }

    [Fact]
    public void MechInfoShowsTheSelectedOrHoveredMechAndPortraitsWarnOfDamage()
    {
        // Player 2 fields a Skirmisher and a Striker (at 6,6); player 1's Juggernaut shoots the Striker, then ends the turn.
        Driver d = new Driver(seed: 11).ToBattle("click Player 2", "click Striker", "click 200 85", "click Player 1", "click Juggernaut", "click 90 85");
        // Targets the Striker at 6,6, picks slot 0, aims at the body point 640,400, adds slot 2
        // and fires.
        d.Run("tile 6 6", "down", "up", "click 900 130", "click 640 400", "click 900 390", "click fire", "frames 150");
        d.Run(Driver.EndTurn);
        MechStatsBattle skirmisher = Driver.Mechs(2).Single(m => m.m_buildName == "Skirmisher");
        MechStatsBattle striker = Driver.Mechs(2).Single(m => m.m_buildName == "Striker");
        Assert.Equal(new Color(255, 255, 0), Runtime.Drawn.Single(c => c.Text == "Portrait2").Color);
        Assert.True(Driver.Drawn("AP      170"));
        d.Run("frames 30");
        // Thirty frames later, exactly one yellowWarning has sounded and no redWarning.
        Assert.Single(Runtime.SoundsPlayed, s => s == "yellowWarning");
        Assert.DoesNotContain("redWarning", Runtime.SoundsPlayed);

        d.Run("key q");
        // Q shows the Skirmisher's box at x 10 only in the frame of the press.
        Assert.Equal(Armour(skirmisher), Info(10));
        d.Run("frames 1");
        Assert.False(Driver.Drawn("Skirmisher"));
        d.Run("mouse 200 60", "frames 1");
        // Hovering at 200,60 shows the Striker in a second box at x 140.
        Assert.Equal(Armour(striker), Info(140));
    }

    [Fact]
    public void HelpButtonAndF1ShowTheMapScreensHelp()
    {
        string[] help = { "Your team", "Current Action Points", "Toggle jump", "End turn", "Press for detailed" };
        Driver d = new Driver().ToBattle();
        d.Run("key F1");
        // F1 shows the help only in the frame of the keypress, while the button at 1261,18 toggles
        // it on and off.
        Assert.All(help, h => Assert.True(Driver.Drawn(h), h));
        d.Run("frames 1");
        Assert.False(Driver.Drawn("Toggle jump"));

        d.Run("click 1261 18");
        Assert.All(help, h => Assert.True(Driver.Drawn(h), h));
        d.Run("click 1261 18");
        Assert.False(Driver.Drawn("Toggle jump"));

        d.Run("click 1261 18", "tile 6 6", "down", "up"); // the help button's click must not reach the map under it
        Assert.False(ActionGUI.m_mainMenu);
        Assert.False(Driver.Mechs(1)[0].GetComponent<MoveToTile>().m_moving);
    }

    [Fact]
    public void F4F2AndF3ToggleTheArmourTheDamageLogAndTheMovementPanels()
    {
        Driver d = new Driver().ToBattle().Run("tile 3 1", "down", "tile 4 1", "up", "frames 150", "key F3");
        // The drag from 1,1 to 3,1 counts two moved tiles.
        Assert.All(new[] { "Moved tiles: 2", "Jumped tiles: 0", "Movement modifier: 5", "Movement penalty: 2" }, s => Assert.True(Driver.Drawn(s), s));
        d.Run("frames 30", "key F3");
        Assert.False(Driver.Drawn("Moved tiles"));

        d.Run("tile 6 6", "down", "up", "click 900 130", "click fire", "frames 200", "key F2");
        string[] log = Runtime.Drawn.Where(c => c.Kind == "Button" && c.Rect.width == 590).Select(c => c.Text).ToArray();
        Assert.Equal(new[] { "Player 1 attacks player 2!", "Attack comes from the front!", "Uses: LRM-10" }, log.Take(3));
        Assert.StartsWith("Chance to hit = ", log[3]);
        // The log holds five HIT! or MISS! lines, as many as the FR: 5 listed for the LRM-10 on
        // the info screen.
        Assert.Equal(5, log.Count(t => t.StartsWith("HIT!") || t.StartsWith("MISS!")));

        d.Run("frames 30", "key F4");
        // Head stays 20/20, while torso shows whatever armour the enemy has left after the volley.
        Assert.StartsWith(",Enemy Mech,Head: 20/20,Torso: " + Driver.Mechs(2)[0].m_currentTorsoArmor + "/120,", Panel(802));
        Assert.Equal(",Current Mech,Head: 20/20,Torso: 120/120,L-Arm: 60/60,R-Arm: 60/60,L-Leg: 70/70,R-Leg: 70/70", Panel(1015));
        Screen.SetResolution(1600, 900, false); // the window resized: the panel keeps to the screen's width
        d.Run("frames 1");
        Assert.StartsWith(",Current Mech,Head: 20/20", Panel(1280));
    }
}
