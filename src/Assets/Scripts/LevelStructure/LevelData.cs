/*
 * Assembles the level from every object tagged "Ground", where each part is a 32×32 area holding a
 * 4×4 grid of 8-unit tiles. InitLevel calls Create, which finds the level bounds and origin, runs
 * each part's GridScript.Create, and files parts in m_mapParts by 32-unit cell. Create then sets
 * each tile's Access flags by comparing shared edge heights with its neighbours. InitLevel next
 * places every player's mechs on starting tiles and snaps them. The tile conversion and lookup
 * methods depend on the fields Create sets.
 */
using UnityEngine;

public class LevelData : MonoBehaviour
{
	// size of the grid. (distance between corners of tile)
	// used in serveral locations including moving
	public const float gridSize = 8f;
	// size of the grid halved.
	// Used for height and snapping
	public const float gridHalfSize = 4f;
	// height of te grid
	public const float gridHeight = 4f;

	/// <summary>
	/// The level size is counted in tiles.
	/// </summary>
	public int m_levelWidth;
	public int m_levelHeight;

	/// <summary>
	/// These are the world x and z of the level's lowest corner, and they serve as the origin for
	/// tile conversions.
	/// </summary>
	public float m_zeroX;
	public float m_zeroY;

	private MapPart[,] m_mapParts;
	public MapPart[] debugMapParts;

	void Start()
	{
	}

	public void InitLevel()
	{
		Create();

		PlayerData playerController = Camera.mainCamera.GetComponent<PlayerData>();

		// Mechs are taken from the end of each Mechs array. The player with Index 1 fills tiles
		// (1,1), (1,3), (3,1), (3,3), (5,1) and so on, facing Right. Other players mirror this
		// from (width−2, height−2), facing Left.
		for (int p = 0; p < playerController.m_players.Length; p++)
		{
			for (int i = 0; i < playerController.m_players[p].MechCount; i++)
			{
				GameObject m = playerController.m_players[p].Mechs[playerController.m_players[p].MechCount - 1 - i];
				if (playerController.m_players[p].Index == 1)
				{
					m.transform.position = TileToPosition(new Tile(
						1 + (i > 1 ? 2 : 0) + (i > 3 ? 2 : 0),
						1 + i * 2 - (i > 1 ? 4 : 0) - (i > 3 ? 4 : 0)
					));
					m.transform.rotation = DirectionHelper.DirectionToRotationQuat(Direction.Right);
				}
				else
				{
					m.transform.position = TileToPosition(new Tile(
						m_levelWidth - 2 - ((i > 1 ? 2 : 0) + (i > 3 ? 2 : 0)),
						m_levelHeight - 2 - (i * 2 - (i > 1 ? 4 : 0) - (i > 3 ? 4 : 0))
					));
					m.transform.rotation = DirectionHelper.DirectionToRotationQuat(Direction.Left);
				}
				SnapToGrid snap = m.GetComponent<SnapToGrid>();
				snap.Snap();

				SkinnedMeshRenderer r = m.GetComponentInChildren<SkinnedMeshRenderer>();
				r.enabled = true;
			}
		}
	}

	private void Create()
	{
		GameObject[] maps = GameObject.FindGameObjectsWithTag("Ground");
		Rect rect = new Rect(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue); // we'll use the right and bottom values as the level width and length
		for (int i = 0; i < maps.Length; i++)
		{
			GameObject map = maps[i];
			// Each part is treated as centred on its position and spanning 32 units, and its
			// corner is truncated to an integer.
			Rect r = new Rect(
						(int)(map.transform.position.x - 16),
						(int)(map.transform.position.z - 16),
						32,
						32
					);

			rect.x = Mathf.Min(rect.x, r.x);
			rect.y = Mathf.Min(rect.y, r.y);
			rect.width = Mathf.Max(rect.width, r.x + r.width);
			rect.height = Mathf.Max(rect.height, r.y + r.height);
		}
		// Example: parts at x 16 and 48 give left 0 and right 64, so 64/8 + 0.5 truncates to 8
		// tiles and 2 parts across.
		m_levelWidth = (int)((rect.width - rect.x) / gridSize + 0.5f);
		m_levelHeight = (int)((rect.height - rect.y) / gridSize + 0.5f);
		m_zeroX = rect.x;
		m_zeroY = rect.y;
		m_mapParts = new MapPart[m_levelWidth / 4, m_levelHeight / 4];
		debugMapParts = new MapPart[maps.Length];


		for (int i = 0; i < maps.Length; i++)
		{
			GameObject map = maps[i];
			// Example: a part at x 48 with m_zeroX 0 gives 48/32 = column 1.
			int xIndex = (int)((map.transform.position.x - m_zeroX) / 32); // using the transform
			int yIndex = (int)((map.transform.position.z - m_zeroY) / 32);
			m_mapParts[xIndex, yIndex] = new MapPart();
			m_mapParts[xIndex, yIndex].X = xIndex;
			m_mapParts[xIndex, yIndex].Y = yIndex;
			m_mapParts[xIndex, yIndex].GameObject = map;
			GridScript script = (GridScript)map.GetComponent(typeof(GridScript));
			script.Create();
			m_mapParts[xIndex, yIndex].Script = script;
			debugMapParts[i] = m_mapParts[xIndex, yIndex];
		}

		// For each neighbour that exists, the direction bit is cleared, because (a|d)^d removes d,
		// when either pair of touching corner heights differs by more than 2.5. Otherwise the bit
		// is set. For example, 4.0 against 7.0 blocks the direction. A missing neighbour leaves
		// the bit at its default.
		for (int y = 0; y < m_levelHeight; y++)
		{
			for (int x = 0; x < m_levelWidth; x++)
			{
				TileData tileData = GetTileData(new Tile(x, y));
				if (tileData != null)
				{
					TileData tileDataFront = GetTileData(new Tile(x, y + 1));
					if (tileDataFront != null)
					{
						if (Mathf.Abs(tileData.upLeft - tileDataFront.downLeft) > 2.5f ||
							Mathf.Abs(tileData.upRight - tileDataFront.downRight) > 2.5f)
						{
							tileData.Access = (tileData.Access | Direction.Front) ^ Direction.Front;
						}
						else
						{
							tileData.Access |= Direction.Front;
						}
					}

					tileDataFront = GetTileData(new Tile(x + 1, y));
					if (tileDataFront != null)
					{
						if (Mathf.Abs(tileData.upRight - tileDataFront.upLeft) > 2.5f ||
							Mathf.Abs(tileData.downRight - tileDataFront.downLeft) > 2.5f)
						{
							tileData.Access = (tileData.Access | Direction.Right) ^ Direction.Right;
						}
						else
						{
							tileData.Access |= Direction.Right;
						}
					}

					tileDataFront = GetTileData(new Tile(x, y - 1));
					if (tileDataFront != null)
					{
						if (Mathf.Abs(tileData.downLeft - tileDataFront.upLeft) > 2.5f ||
							Mathf.Abs(tileData.downRight - tileDataFront.upRight) > 2.5f)
						{
							tileData.Access = (tileData.Access | Direction.Back) ^ Direction.Back;
						}
						else
						{
							tileData.Access |= Direction.Back;
						}
					}

					tileDataFront = GetTileData(new Tile(x - 1, y));
					if (tileDataFront != null)
					{
						if (Mathf.Abs(tileData.upLeft - tileDataFront.upRight) > 2.5f ||
							Mathf.Abs(tileData.downLeft - tileDataFront.downRight) > 2.5f)
						{
							tileData.Access = (tileData.Access | Direction.Left) ^ Direction.Left;
						}
						else
						{
							tileData.Access |= Direction.Left;
						}
					}
				}
			}
		}
	}

	void Reset()
	{
	}

	void Update()
	{
	}

	/// <summary>
	/// This returns the tile centre at height 0. For example, tile (2, 1) with origin (0, 0) gives
	/// (20, 0, 12).
	/// </summary>
	public Vector3 TileToPosition(Tile tile)
	{
		return new Vector3(
			m_zeroX + (gridSize * tile.X) + gridHalfSize,
			0,
			m_zeroY + (gridSize * tile.Y) + gridHalfSize);
	}

	/// <summary>
	/// Subtracting the half size and adding 0.5 cancel out, so x 16 through just under 24 map to
	/// tile 2, and x 24 maps to tile 3.
	/// </summary>
	public Tile PositionToTile(Vector3 position)
	{
		return new Tile((int)(((position.x - m_zeroX - gridHalfSize) / gridSize) + 0.5f),
						(int)(((position.z - m_zeroY - gridHalfSize) / gridSize) + 0.5f));
	}

	public MapPart GetMapPartByTile(Tile tile)
	{
		if (tile.X < 0 || tile.Y < 0 || tile.X >= m_levelWidth || tile.Y >= m_levelHeight)
		{
			return null;
		}

		// Each map part covers 4 tiles per axis. The method returns null outside the level or
		// where no part was placed.
		int mapX = tile.X / 4;
		int mapY = tile.Y / 4;

		if (mapX < 0 || mapY < 0 || mapX >= m_mapParts.GetLength(0) || mapY >= m_mapParts.GetLength(1))
		{
			return null;
		}

		return m_mapParts[mapX, mapY];
	}

	public TileData GetTileData(Tile tile)
	{
		if (tile != null)
		{
			MapPart mapPart = GetMapPartByTile(tile);

			if (mapPart != null)
			{
				// The level tile is reduced to the part's local 0–3 index before the part's grid
				// is read.
				Tile relativeTile = new Tile(tile.X - tile.X / 4 * 4, tile.Y - tile.Y / 4 * 4);

				return mapPart.Script.m_tileData[relativeTile.X, relativeTile.Y];
			}
		}
		return null;
	}
}
