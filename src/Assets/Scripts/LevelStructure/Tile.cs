/*
 * A grid coordinate that compares and hashes by X and Y, with the grid distance between two
 * coordinates.
 */
using UnityEngine;

[System.Serializable]
public class Tile
{
	public int X;
	public int Y;

	public Tile(int x, int y)
	{
		X = x;
		Y = y;
	}

	// Tiles apart on the four-way grid the mechs move on.
	public static int GetDistance(Tile a, Tile b)
	{
		if (a == null || b == null)
		{
			return 0;
		}
		// (1,2) to (4,0) is 3 + 2 = 5.
		return Mathf.Abs(a.X - b.X) + Mathf.Abs(a.Y - b.Y);
	}

	public bool Equals(Tile other)
	{
		return other != null && X == other.X && Y == other.Y;
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as Tile);
	}

	public override int GetHashCode()
	{
		return X * 397 ^ Y;
	}
}
