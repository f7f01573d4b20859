/*
 * Holds the state of one tile: corner heights, a height row and Access flags filled by GridScript
 * and LevelData. It can also hold a building whose Access and Height override the tile's own, and
 * a mech that blocks the tile and adds 2 to MHeight.
 */
using UnityEngine;

[System.Serializable]
public class TileData
{
	public bool Accessible = true;
	public float Modifier;
	public int Height;
	public GameObject MechInTile;
	public float upLeft;
	public float upRight;
	public float downRight;
	public float downLeft;

	public Direction Access = Direction.All;

	public TileData BuildingData;

	public bool IsAccessible
	{
		get
		{
			return Accessible && MechInTile == null && (BuildingData == null || BuildingData.Accessible);
		}
	}

	public Direction BAccess
	{
		get
		{
			Direction access = Access;
			if(BuildingData != null)
			{
				access = BuildingData.Access;
			}
			return access;
		}
	}

	public int BHeight
	{
		get
		{
			int tileHeight = Height;
			if(BuildingData != null)
			{
				tileHeight = BuildingData.Height;
			}
			return tileHeight;
		}
	}

	public int MHeight
	{
		get
		{
			int tileHeight = BHeight;
			if(MechInTile != null)
			{
				tileHeight += 2;
			}
			return tileHeight;
		}
	}
}
