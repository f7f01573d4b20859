/*
 * Tile.GetDistance counts four-way steps, 3 + 4 = 7 between 1,1 and 4,5 either way, and 0 for two
 * nulls; equality compares both coordinates.
 */
using UnityEngine;
using Xunit;

public class TileTests
{
    [Fact]
    public void DistanceIsStepsOnTheFourWayGridAndZeroWithoutTiles()
    {
        Assert.Equal(7, Tile.GetDistance(new Tile(1, 1), new Tile(4, 5)));
        Assert.Equal(7, Tile.GetDistance(new Tile(4, 5), new Tile(1, 1)));
        Assert.Equal(0, Tile.GetDistance(null, null));
        Assert.True(new Tile(2, 3).Equals(new Tile(2, 3)));
        Assert.False(new Tile(2, 3).Equals(new Tile(3, 2)));
    }
}
