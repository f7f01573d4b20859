// Drives the game through the example host, as a player does: typed commands, frames, then what the scripts hold.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Driver
{
    public readonly Host Host;
    public string Output = string.Empty;

    /// <summary>
    /// The default seed 1 lets player 1 begin, which ToBattle and most tests assume.
    /// </summary>
    public Driver(string scene = "MainMenu", int seed = 1, bool classicLobby = false)
    {
        // The game's statics outlive a scene, as in Unity; each test starts a fresh game.
        ActionGUI.m_mainMenu = true;
        ActionGUI.m_victory = false;
        ActionGUI.m_currentMech = 1;
        ShootingScript.m_bulletsInAir = 0;
        DebugGUI.debugON = true;
        ((IList)typeof(ClickAreaRects).GetField("m_rectangles", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        Host = new Host(classicLobby, seed);
        Host.Start(scene);
    }

    // Runs the commands; keeps what they print.
    public Driver Run(params string[] commands)
    {
        foreach (string c in commands) Output += Host.Run(c);
        return this;
    }

    public string Screen() { return Host.Screen(); }

    // From the main menu through the lobby's "Start" to the first turn, turn screen dismissed.
    public Driver ToBattle(params string[] lobbyCommands)
    {
        Run("click Start Game", "frames 20");
        Run(lobbyCommands);
        // Space dismisses the turn screen; 30 frames let the camera settle on the first mech.
        return Run("click Start", "frames 3", "key Space", "frames 30");
    }

    public static GameObject Camera { get { return UnityEngine.Camera.main.gameObject; } }
    public static T Script<T>() where T : Component { return Camera.GetComponent<T>(); }

    public static List<MechStatsBattle> Mechs(int player)
    {
        List<MechStatsBattle> list = new List<MechStatsBattle>();
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Mech"))
        {
            MechStatsBattle s = go.GetComponent<MechStatsBattle>();
            // Filters by owner, in the order FindGameObjectsWithTag gives.
            if (s.m_playerId == player) list.Add(s);
        }
        return list;
    }

    public static bool Drawn(string text)
    {
        foreach (DrawnControl c in Runtime.Drawn)
            if (c.Text == text || c.Text.StartsWith(text)) return true;
        return false;
    }

    // Ends the turn ("Yes" by Space) and starts the next one.
    public static readonly string[] EndTurn = { "key e", "key Space", "frames 3", "key Space", "frames 30" };

    // The text of the control of that kind drawn last frame at x, y.
    public static string TextAt(string kind, float x, float y)
    {
        // Positions must match exactly; gives null when no such control was drawn.
        DrawnControl c = Runtime.Drawn.FirstOrDefault(k => k.Kind == kind && k.Rect.x == x && k.Rect.y == y);
        return c == null ? null : c.Text;
    }

    // The ground-plane point under screen point x, y (origin at the top left).
    public static Vector3 Ground(float x, float y)
    {
        Vector3 point;
        // Flips y, since the screen is 800 high and its origin is at the bottom left.
        Assert.True(Script<CameraMovement>().ScreenToGround(new Vector3(x, 800 - y, 0), out point, true));
        return point;
    }

    public static LevelData Level { get { return GameObject.FindGameObjectWithTag("Level").GetComponent<LevelData>(); } }

    public static MeshRenderer Highlight(int x, int y)
    {
        // Each map part holds a 4 by 4 block, so x % 4, y % 4 is the cell within it.
        return Level.GetMapPartByTile(new Tile(x, y)).Script.m_meshRenderers[x % 4, y % 4];
    }

    public static void AssertStandsOn(MechStatsBattle mech, int x, int y, Direction facing)
    {
        Vector3 centre = Level.TileToPosition(new Tile(x, y));
        // A mech stands on top of any building, so its height follows BHeight.
        centre.y = Level.GetTileData(new Tile(x, y)).BHeight * LevelData.gridHeight;
        Assert.Equal(new[] { x, y }, new[] { mech.m_curTileX, mech.m_curTileY });
        Assert.Equal(facing, mech.m_curDirection);
        Assert.True(mech.transform.position == centre, mech.transform.position.ToString());
        // Yaw is compared to one decimal place.
        Assert.Equal(DirectionHelper.DirectionToRotationQuat(facing).eulerAngles.y, mech.transform.rotation.eulerAngles.y, 1);
        Assert.Same(mech.gameObject, Level.GetTileData(new Tile(x, y)).MechInTile);
    }
}
