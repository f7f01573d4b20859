/*
 * Plays whole battle turns through Driver. Each test starts a fresh game from the main menu, sends
 * clicks, keys and frame counts, then reads the scripts on the camera and the tagged objects to
 * check the level build, mech selection, turn handover, quitting and animations.
 * FireFirstWeaponAtTheEnemy is a shared step that targets the enemy and fires; tests chain further
 * frames after it so the rounds can land. The seed fixes the dice, so values such as which player
 * begins depend on it.
 */
using UnityEngine;
using Xunit;
using static Driver;

public class BattleTurnTests
{

    /// <summary>
    /// Presses and releases on the enemy's tile (6,6) to target it, waits two frames, clicks screen
    /// point (904,134), then fire. The later check that m_weaponUsed[0] is set shows that the point
    /// picks the first weapon. It returns the same driver so calls can chain.
    /// </summary>
    static Driver FireFirstWeaponAtTheEnemy(Driver d)
    {
        return d.Run("tile 6 6", "down", "up", "frames 2", "click 904 134", "click fire");
    }

    [Fact]
    public void BattleStartBuildsTheLevelPlacesTheTeamsAndRollsWhoBegins()
    {
        // With seed 2 the roll gives player 2 the first turn, as the checks on m_turn and m_object
        // below show. The frame counts let the lobby and the battle scene run before any state is
        // read.
        Driver d = new Driver(seed: 2).Run("click Start Game", "frames 20", "click Start", "frames 30");
        LevelData level = Level;

        // The map is 8 by 8 tiles. Tiles (3,5) and (3,4) are raised one level and (3,3) is not.
        Assert.Equal(new[] { 8, 8 }, new[] { level.m_levelWidth, level.m_levelHeight });
        Assert.Equal(1, level.GetTileData(new Tile(3, 5)).Height);
        Assert.Equal(1, level.GetTileData(new Tile(3, 4)).Height);
        Assert.Equal(0, level.GetTileData(new Tile(3, 3)).Height);
        // Each map part covers 4x4 tiles, which is why Highlight indexes by x % 4 and y % 4, so
        // tile (3,5) is cell [3,1] of its part. Its outline has 10 vertices, with corners at
        // (24,4.1,48) and (32,4.1,40), one 8-unit tile apart on both x and z.
        GridRenderer outline = level.GetMapPartByTile(new Tile(3, 5)).Script.m_gridRenderers[3, 1];
        Assert.Equal(10, outline.GetVertexCount());
        Assert.True(outline.GetPosition(0) == new Vector3(24, 4.1f, 48) && outline.GetPosition(2) == new Vector3(32, 4.1f, 40));

        // The only building sits on tile (6,2) at world point (52,0,20) and raises that tile's
        // BHeight to 1.
        BuildingScript building = GameObject.FindGameObjectWithTag("Building").GetComponent<BuildingScript>();
        Assert.Equal(new[] { 6, 2 }, new[] { building.m_pos.X, building.m_pos.Y });
        Assert.True(building.transform.position == new Vector3(52, 0, 20));
        Assert.Equal(1, level.GetTileData(new Tile(6, 2)).BHeight);

        // Each team's first mech starts in an opposite corner facing inward: player 1 on (1,1)
        // facing right, player 2 on (6,6) facing left.
        AssertStandsOn(Driver.Mechs(1)[0], 1, 1, Direction.Right);
        AssertStandsOn(Driver.Mechs(2)[0], 6, 6, Direction.Left);

        ControlObject control = Driver.Script<ControlObject>();
        Assert.Equal(2, control.m_turn);
        Assert.Same(Driver.Mechs(2)[0].gameObject, control.m_object);
        Assert.True(Driver.Drawn("TURN # 1"));
        Assert.True(Driver.Drawn("Player 2's turn."));

        // Start dismisses the turn screen. Within 30 frames the camera turns to yaw 225 and brings
        // tile (6,6) under the screen centre (640,400).
        d.Run("click Start");
        Assert.False(Driver.Drawn("TURN # 1"));
        Assert.True(Driver.Drawn("Player 2"));
        d.Run("frames 30");
        Assert.Equal(225, Driver.Camera.transform.rotation.eulerAngles.y, 1);
        Assert.True(Vector3.Distance(Ground(640, 400), level.TileToPosition(new Tile(6, 6))) < 0.5f);

        // A map part whose cells hold only one tile: the empty cells are built and not accessible.
        GameObject part = new GameObject("Part");
        part.AddComponent<MaterialContainer>();
        GameObject tile = new GameObject("Tile");
        tile.transform.parent = part.transform;
        // Reuses the mesh of a real level tile, so the lone child has real geometry for Create to
        // read.
        tile.AddComponent<MeshFilter>().sharedMesh = level.GetMapPartByTile(new Tile(0, 0)).Script.m_grid[0, 0].GetComponent<MeshFilter>().sharedMesh;
        GridScript grid = part.AddComponent<GridScript>();
        grid.Create();
        Assert.True(grid.IsGridAccessible(new Tile(0, 0)));
        Assert.False(grid.IsGridAccessible(new Tile(1, 0)));
    }

    [Fact]
    public void PortraitOrNumberKeySelectsAMechAndShowsItsReachAndTargets()
    {
        // Player 1 adds a Striker as its second mech. Point (200,85) is team slot 1, the same
        // point LobbyTests' Team(1) builds from 90 + 110.
        Driver d = new Driver().ToBattle("click Striker", "click 200 85");
        ControlObject control = Driver.Script<ControlObject>();
        PlayerDataClass team = Driver.Script<PlayerData>().GetPlayer(1);
        MechStatsBattle skirmisher = team.Mechs[0].GetComponent<MechStatsBattle>(), striker = team.Mechs[1].GetComponent<MechStatsBattle>();

        // The first mech starts selected. Tile (7,5) is in its reach and takes the blue move tint,
        // while every enemy is in range and tinted red.
        Assert.Same(skirmisher.gameObject, control.m_object);
        Assert.True(Highlight(7, 5).enabled);
        Assert.Equal("RGBA(0.4, 0.7, 1, 0.3)", Highlight(7, 5).sharedMaterial.color.ToString());
        foreach (MechStatsBattle enemy in Driver.Mechs(2))
        {
            Assert.True(enemy.m_onRange);
            Assert.Equal("RGBA(1, 0, 0, 0.9)", Highlight(enemy.m_curTileX, enemy.m_curTileY).sharedMaterial.color.ToString());
        }

        // Number key 2 selects the team's second mech and clears the first mech's reach tint.
        // After 20 frames the camera is centred on the new mech.
        d.Run("key 2", "frames 20");
        Assert.Same(striker.gameObject, control.m_object);
        Assert.False(Highlight(7, 5).enabled);
        Assert.True(Vector3.Distance(Ground(640, 400), striker.transform.position) < 0.5f);

        d.Run("key 1", "frames 20");
        Assert.Same(skirmisher.gameObject, control.m_object);
        Assert.True(Vector3.Distance(Ground(640, 400), skirmisher.transform.position) < 0.5f);

        // Point (204,69) selects the Striker again. The move that follows ends on column 2, the
        // tile where the press was made.
        d.Run("click 204 69", "frames 20");
        Assert.Same(striker.gameObject, control.m_object);
        d.Run("tile 2 1", "down", "tile 3 1", "up", "frames 60");
        Assert.Equal(2, striker.m_curTileX);
    }

    [Fact]
    public void EndingTheTurnAsksThenPassesItAndRefillsTheNextPlayersMechs()
    {
        // After player 1 fires and 200 frames pass, 'key j' and a drag from (1,2) to (1,3) make a
        // jump, which sets the jump cooldown to 2.
        Driver d = FireFirstWeaponAtTheEnemy(new Driver().ToBattle()).Run("frames 200");
        d.Run("key j", "frames 1", "tile 1 2", "down", "tile 1 3", "up", "frames 150");
        ControlObject control = Driver.Script<ControlObject>();
        MechStatsBattle mine = Driver.Mechs(1)[0], enemy = Driver.Mechs(2)[0];
        Assert.True(mine.m_weaponUsed[0]);
        Assert.Equal(2, mine.m_jumpCooldownTurns);
        // Stunning the enemy by hand shows up in the next refill: 144 action points, 80% of 180.
        enemy.m_stunned = true;

        // The end-turn key only asks first. Escape closes the question and the turn stays with
        // player 1.
        d.Run("key e");
        Assert.True(Driver.Drawn("Are you sure?"));
        d.Run("key Escape", "frames 2");
        Assert.False(Driver.Drawn("Are you sure?"));
        Assert.Equal(1, control.m_turn);

        // Ending player 1's turn gives player 2 phase 2 of turn 1.
        d.Run("click end turn", "click Yes", "frames 1");
        Assert.True(Driver.Drawn("TURN # 1 phase 2."));
        Assert.True(Driver.Drawn("Player 2's turn."));
        Assert.Equal(144, enemy.m_currentActionPoints);

        // Space dismisses the turn screen and 'No' keeps the turn with player 2. Space then
        // answers Yes, and turn 2 refills player 1's points, clears weapon use and counts the jump
        // cooldown down from 2 to 1.
        d.Run("key Space", "key e", "click No");
        Assert.Equal(2, control.m_turn);
        d.Run("key e", "key Space", "frames 2");
        Assert.True(Driver.Drawn("TURN # 2"));
        Assert.True(Driver.Drawn("Player 1's turn."));
        Assert.Equal(mine.m_maxActionPoints, mine.m_currentActionPoints);
        Assert.False(mine.m_weaponUsed[0]);
        Assert.Equal(1, mine.m_jumpCooldownTurns);
    }

    [Fact]
    public void EscapeAsksToQuitAndYesGoesBackToTheLobby()
    {
        // Escape in battle asks to quit. 'No' leaves the Game scene loaded, while 'Yes' loads the
        // Lobby, where no object tagged Mech is left.
        Driver d = new Driver().ToBattle().Run("key Escape");
        Assert.True(Driver.Drawn("Dou you want to quit?"));
        d.Run("click No", "frames 5");
        Assert.False(Driver.Drawn("Dou you want to quit?"));
        Assert.Equal("Game", Runtime.LoadedScene);

        d.Run("key Escape", "click Yes", "frames 3");
        Assert.Equal("Lobby", Runtime.LoadedScene);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Mech"));
    }

    [Fact]
    public void MechsIdleWalkWhileMovingAndShootWhileBulletsFly()
    {
        Driver d = new Driver().ToBattle();
        // The animation follows the mech's state: idle at rest, walk during a move, shooting while
        // ShootingScript.m_bulletsInAir is above zero, and idle again once it is back to 0.
        Animation anim = Driver.Mechs(1)[0].GetComponent<Animation>();
        Assert.True(anim.IsPlaying("idle"));

        d.Run("tile 2 1", "down", "tile 3 1", "up", "frames 3");
        Assert.True(anim.IsPlaying("walk"));
        d.Run("frames 30");
        Assert.True(anim.IsPlaying("idle"));

        FireFirstWeaponAtTheEnemy(d).Run("frames 5");
        Assert.True(ShootingScript.m_bulletsInAir > 0);
        Assert.True(anim.IsPlaying("shooting"));
        d.Run("frames 250");
        Assert.Equal(0, ShootingScript.m_bulletsInAir);
        Assert.True(anim.IsPlaying("idle"));
    }
}
