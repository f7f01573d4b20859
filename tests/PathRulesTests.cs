/*
 * Checks Algorithm, DirectionHelper and LevelData against the level of a started battle. Walk
 * areas and paths carry a cost G in movement units, and jump areas a TotalJumpCost in tiles; tests
 * reuse one list across calls, so each call must replace its contents.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PathRulesTests
{
    static LevelData BattleLevel()
    {
        new Driver().ToBattle();
        return Driver.Level;
    }

    static float Cost(List<PathNode> area, int x, int y, Direction facing)
    {
        PathNode node = area.Find(n => n.X == x && n.Y == y && n.Direction == facing);
        return node == null ? -1 : node.G;
    }

    static string Tiles(List<PathNode> nodes)
    {
        return string.Join(" ", nodes.ConvertAll(n => n.X + "," + n.Y));
    }

    [Fact]
    public void AreaCostsTurnsAndBackStepsClimbsOnlyByTheRampAndSkipsBlockedTiles()
    {
        LevelData level = BattleLevel();
        List<PathNode> area = new List<PathNode>();
        Algorithm.GetArea(level, area, new PathNode(1, 1, Direction.Right), 16, 180);

        // From 1,1 facing Right: a quarter turn costs 0.5, a half turn 1, a step ahead 1, and a
        // step back to 0,1 1.5 without turning; 0,1 facing Left costs 2, a half turn plus a step.
        Assert.Equal(0.5f, Cost(area, 1, 1, Direction.Front));
        Assert.Equal(1f, Cost(area, 1, 1, Direction.Left));
        Assert.Equal(1f, Cost(area, 2, 1, Direction.Right));
        Assert.Equal(1.5f, Cost(area, 0, 1, Direction.Right));
        Assert.Equal(2f, Cost(area, 0, 1, Direction.Left));
        Assert.Equal(1.5f, Cost(area, 1, 2, Direction.Front));
        // The ramp route reaches 3,4 at 6 and the raised 3,5 at 7; 7,7, twelve steps off, is past
        // 180 / 16 = 11.25.
        Assert.Equal(6f, Cost(area, 3, 4, Direction.Front));
        Assert.Equal(7f, Cost(area, 3, 5, Direction.Front));
        Assert.Equal(-1f, Cost(area, 7, 7, Direction.Front));
        // The building 6,2 and the mech-held 6,6 are left out.
        Assert.DoesNotContain(area, n => n.Tile.Equals(new Tile(6, 2)) || n.Tile.Equals(new Tile(6, 6)));

        // From the raised 3,5 facing Back, 20 / 10 = 2 units reach only the ramp tiles below, as
        // 3,5 opens only to Back.
        Algorithm.GetArea(level, area, new PathNode(3, 5, Direction.Back), 10, 20);
        Assert.Equal(new[] { "3,3", "3,4", "3,5" }, new SortedSet<string>(area.ConvertAll(n => n.X + "," + n.Y)));
    }

    [Fact]
    public void PathGoesUpTheRampAndThereIsNoneOntoTheBuilding()
    {
        LevelData level = BattleLevel();
        List<PathNode> path = new List<PathNode>();
        Algorithm.GetPath(level, path, new PathNode(1, 1, Direction.Right), new PathNode(3, 5, Direction.Front), new List<Tile>());
        // The path omits the start tile, climbs by the ramp and ends on the same G of 7.
        Assert.Equal("2,1 3,1 3,2 3,3 3,4 3,5", Tiles(path));
        Assert.Equal(7f, path[path.Count - 1].G);

        Algorithm.GetPath(level, path, new PathNode(1, 1, Direction.Right), new PathNode(6, 2, Direction.None), new List<Tile>());
        Assert.Empty(path);
    }

    [Fact]
    public void JumpAreaCountsTilesLandsOnTheBuildingButNotOnMechs()
    {
        LevelData level = BattleLevel();
        List<PathNode> area = new List<PathNode>();
        Algorithm.GetJumpArea(level, area, new PathNode(1, 1, Direction.Right), 16, 180);

        // Jump cost is grid distance: 5 + 1 = 6, 2 + 4 = 6 and 5 + 6 = 11.
        Assert.Equal(6f, area.Find(n => n.Tile.Equals(new Tile(6, 2))).TotalJumpCost);
        Assert.Equal(6f, area.Find(n => n.Tile.Equals(new Tile(3, 5))).TotalJumpCost);
        Assert.Equal(11f, area.Find(n => n.Tile.Equals(new Tile(6, 7))).TotalJumpCost);
        // 7,7 at 12 tiles is past 11.25, 6,6 holds a mech, and the start tile is left out.
        Assert.DoesNotContain(area, n => n.Tile.Equals(new Tile(7, 7)) || n.Tile.Equals(new Tile(6, 6)) || n.Tile.Equals(new Tile(1, 1)));

        Algorithm.GetJumpArea(level, area, new PathNode(6, 1, Direction.Right), 10, 10);
        // With 10 / 10 = 1 tile, the four neighbours come in the order x - 1, x + 1, y - 1, y + 1,
        // with the building 6,2 included.
        Assert.Equal("5,1 7,1 6,0 6,2", Tiles(area));
    }

    [Fact]
    public void LineOfFireIsClearOnFlatGroundPartlyCoveredByTheRaisedTileAndBlockedByAMech()
    {
        LevelData level = BattleLevel();
        // CanHit gives 2 along the flat x = 0, 1 along x = 3 past the raised 3,5, and 0 with 1,1,
        // where player 1's mech starts, on the line.
        Assert.Equal(2, CanHit(level, new Tile(0, 0), new Tile(0, 5)));
        Assert.Equal(1, CanHit(level, new Tile(3, 0), new Tile(3, 7)));
        Assert.Equal(0, CanHit(level, new Tile(1, 0), new Tile(1, 3)));
    }

    static int CanHit(LevelData level, Tile from, Tile to)
    {
        List<Tile> line = new List<Tile>();
        Algorithm.GetLine(line, from, to);
        Assert.True(line[0].Equals(from) && line[line.Count - 1].Equals(to));
        return Algorithm.CanHit(level, line, from, to);
    }

    [Fact]
    public void DirectionHelperConvertsRotationsDragsAndSides()
    {
        foreach (Direction d in new[] { Direction.Front, Direction.Right, Direction.Back, Direction.Left })
            Assert.Equal(d, DirectionHelper.RotationToDirection(DirectionHelper.DirectionToRotationQuat(d)));
        Assert.Equal(new[] { 0f, 90f, 180f, -90f }, System.Array.ConvertAll(
            new[] { Direction.Front, Direction.Right, Direction.Back, Direction.Left }, DirectionHelper.DirectionToRotation));
        // Front gives way to Right between 44 and 46 degrees, and 540 wraps to 180, Back.
        Assert.Equal(Direction.Front, DirectionHelper.RotationToDirection(44f));
        Assert.Equal(Direction.Right, DirectionHelper.RotationToDirection(46f));
        Assert.Equal(Direction.Back, DirectionHelper.RotationToDirection(540f));

        Vector3 o = new Vector3(10, 0, 10);
        Assert.Equal(Direction.Right, DirectionHelper.GetDirection(o, o + new Vector3(8, 0, 1), 30));
        Assert.Equal(Direction.Front, DirectionHelper.GetDirection(o, o + new Vector3(1, 0, 8), 30));
        Assert.Equal(Direction.Back, DirectionHelper.GetDirection(o, o + new Vector3(0, 0, -8), 30));
        Assert.Equal(Direction.Left, DirectionHelper.GetDirection(o, o + new Vector3(-8, 0, -1), 30));
        Assert.Equal(Direction.None, DirectionHelper.GetDirection(o, o + new Vector3(6, 0, 6), 30));
        Assert.Equal(Direction.None, DirectionHelper.GetDirection(o, o + new Vector3(2, 0, 0), 30));

        Assert.Equal(Direction.Front, DirectionHelper.GetDirection(new Tile(2, 2), new Tile(2, 3)));
        Assert.Equal(Direction.None, DirectionHelper.GetDirection(new Tile(2, 2), new Tile(3, 3)));
        Assert.Equal(Direction.Right, DirectionHelper.GetSide(Direction.Right, Direction.Front));
        Assert.Equal(Direction.Back, DirectionHelper.GetSide(Direction.Left, Direction.Right));
    }

    [Fact]
    public void LevelConvertsTilesAndPositionsAndOpensOnlyLevelSidesBetweenHeights()
    {
        LevelData level = BattleLevel();
        // Tiles are 8 units wide and placed at their centres, 3 × 8 + 4 = 28 and 5 × 8 + 4 = 44;
        // height is ignored, and 32,48 falls in 4,6.
        Assert.True(level.TileToPosition(new Tile(3, 5)) == new Vector3(28, 0, 44));
        Assert.True(level.PositionToTile(new Vector3(24.1f, 7, 47.9f)).Equals(new Tile(3, 5)));
        Assert.True(level.PositionToTile(new Vector3(32, 0, 48)).Equals(new Tile(4, 6)));

        Assert.Equal(Direction.Front | Direction.Back, level.GetTileData(new Tile(3, 4)).Access);
        Assert.Equal(Direction.Back, level.GetTileData(new Tile(3, 5)).Access);
        Assert.Equal(Direction.All, level.GetTileData(new Tile(3, 3)).Access);
        // Sides facing the raised 3,5 close: 2,5 loses Right and 3,6 loses Back, while 3,3 stays
        // open all round and the ramp 3,4 opens only Front and Back.
        Assert.Equal(Direction.All & ~Direction.Right, level.GetTileData(new Tile(2, 5)).Access);
        Assert.Equal(Direction.All & ~Direction.Back, level.GetTileData(new Tile(3, 6)).Access);
        Assert.Equal(Direction.None, level.GetTileData(new Tile(6, 2)).BAccess);
    }
}
