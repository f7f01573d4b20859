/*
 * Places a multi-tile building on the level grid and rewrites the tile data under it. Snap finds
 * the level object, aligns the transform to the grid at the ground height of its first tile,
 * records that tile in m_pos and then calls Create. Create first blocks every covered tile. It
 * then lets small child blocks raise single tiles to their own height, moving those tiles' grid
 * visuals up and hiding the block. After that it removes walking directions toward neighbours
 * whose building height differs or which are inaccessible. Finally it adds a mesh collider built
 * from the last larger child mesh, unless a child named "Collider" already exists.
 */
using UnityEngine;

public class BuildingScript : MonoBehaviour
{
    /// <summary>
    /// Tile coordinates of the footprint's first corner. Snap sets it, and Create reads it as the
    /// origin of the covered area.
    /// </summary>
    public Tile m_pos;
    /// <summary>
    /// Footprint in tiles. Create covers X columns by Y rows starting at m_pos.
    /// </summary>
    public Tile m_size = new Tile(1, 1);
    /// <summary>
    /// Offset from the first tile's position to the centre of the footprint. Snap recomputes it on
    /// every call.
    /// </summary>
    public Vector3 m_center;

    public bool m_destructible;
    public int m_health;

    public int m_height;

	// Use this for initialization
	void Start ()
    {
        if (tag != "Building")
            Debug.LogError("Set building tag to 'Building'");
	}
	
	// Update is called once per frame
	void Update ()
    {

	}

    /// <summary>
    /// Every tile in the footprint must have tile data, because each result of GetTileData is used
    /// directly.
    /// </summary>
    public void Create(LevelData levelData)
    {
        // Clear traversat area.
        for (int y = 0; y < m_size.Y; ++y)
	    {
            for (int x = 0; x < m_size.X; ++x)
            {
                Tile point = new Tile(m_pos.X + x, m_pos.Y + y);
                TileData data = levelData.GetTileData(point);
                // Each covered tile gets a fresh BuildingData, so calling Create again discards
                // heights set by an earlier run. The tile starts blocked and copies the ground
                // tile's access directions, which the neighbour pass below then narrows.
                data.BuildingData = new TileData();
                data.BuildingData.Accessible = false;
                data.BuildingData.Access = data.Access;
            }
	    }

        // Set when a child named "Collider" already exists; in that case no collider is generated
        // at the end.
        bool standAloneBuilding = false;

        // Go through renderer blocks and set the mesh to be traversable.
        Mesh mesh = null;

        foreach (Transform t in this.transform)
        {
            if (t.name == "Collider")
            {
                standAloneBuilding = true;
                continue;
            }

            // Children whose name contains "ignore", in any letter case, have no effect on tiles
            // or the collider.
            if (t.name.ToLower().Contains("ignore"))
                continue;

            MeshFilter filter = t.GetComponent<MeshFilter>();

            if (filter == null)
                continue;

            Mesh block = filter.sharedMesh;

            if (block == null || block.vertexCount <= 0)
                continue;

            // The bounding box is in the mesh's local space and is seeded with the first vertex,
            // so it also works when all coordinates are negative.
            Vector3 min = block.vertices[0];
            Vector3 max = min;

            // Find maximum and minimum values of mesh.
            for (int i = 0; i < block.vertexCount; ++i)
            {
                Vector3 v = block.vertices[i];

                // Test minimums.
                if (v.x < min.x)
                    min.x = v.x;

                if (v.y < min.y)
                    min.y = v.y;

                if (v.z < min.z)
                    min.z = v.z;

                // Test maximums.
                if (v.x > max.x)
                    max.x = v.x;

                if (v.y > max.y)
                    max.y = v.y;

                if (v.z > max.z)
                    max.z = v.z;
            }

            // Only x and y go into the footprint test. The mesh's z axis is treated as height
            // below, in the same way as the rotation given to the generated collider.
            Vector2 size = max - min;

            // If the mesh's bounding box is a single block, then adjust the tile under it to be t's height.
            if (size.x <= 8.1f && size.y <= 8.1f)
            {
                // Half-way up the block's z extent, offset by the child's world y, is rounded up
                // to a whole world height.
                float minHeight = (max.z + min.z) / 2.0f;

                // Get the object's offset from the empty.
                Vector3 offset = t.position;

                int height = Mathf.CeilToInt(minHeight + offset.y);
                // The world height is turned into a grid level. Subtracting 0.25 before the
                // ceiling lets values up to a quarter above a level stay on it: a quotient of 2.2
                // gives ceil(1.95) = 2.
                height = Mathf.CeilToInt(height / LevelData.gridHeight - 0.25f);

                Vector2 center = (min + max) / 2.0f;
                // Block coordinates are centred on the building, so half the footprint is added
                // before dividing by the grid size. For a 3-wide footprint, m_size.X / 2 is 1, so
                // a block centred at x = 0 lands in column 1, the middle one.
                Tile tilePoint = new Tile((int)((center.x + m_size.X / 2 * LevelData.gridSize) / LevelData.gridSize), (int)((center.y + m_size.Y / 2 * LevelData.gridSize) / LevelData.gridSize));

                // Tile rows run opposite to the mesh's y axis, so the row index is mirrored within
                // the footprint.
                tilePoint.Y = this.m_size.Y - 1 - tilePoint.Y;

                Tile point = new Tile(m_pos.X + tilePoint.X, m_pos.Y + tilePoint.Y);
                TileData data = levelData.GetTileData(point);

                data.BuildingData.Height = height;
                data.BuildingData.Accessible = true;

                MapPart mp = levelData.GetMapPartByTile(point);

                // The remainder after dividing by 4 gives the tile's slot inside its map part, for
                // example tile 9 becomes 9 - 8 = 1. The renderer arrays are indexed with that
                // slot.
                tilePoint = new Tile(point.X - point.X / 4 * 4, point.Y - point.Y / 4 * 4);
                GameObject obj = mp.Script.m_meshRenderers[tilePoint.X, tilePoint.Y].gameObject;
                GridRenderer rend = mp.Script.m_gridRenderers[tilePoint.X, tilePoint.Y];

                // Both the tile mesh and every vertex of its grid outline are lifted 0.1 above the
                // new height, so they sit just above the block's surface.
                obj.transform.position = new Vector3(obj.transform.position.x, height * LevelData.gridHeight + 0.1f, obj.transform.position.z);

                for (int i = 0; i < rend.GetVertexCount(); ++i)
                {
                    rend.SetPosition(i, new Vector3(rend.GetPosition(i).x, height * LevelData.gridHeight + 0.1f, rend.GetPosition(i).z));
                }
                MeshRenderer r = t.GetComponent<MeshRenderer>();
                // After the tile itself shows the raised surface, the block's own renderer is
                // switched off.
                r.enabled = false;
            }
            else
            {
                // Stash the mesh for the creation of collider.

                MeshFilter filter2 = t.GetComponent<MeshFilter>();
                // If there are several larger meshes, each one overwrites the previous, so the
                // last child visited supplies the collider.
                mesh = filter2.sharedMesh;
            }
        }

        // This pass runs only after every block has set its height, so each comparison sees the
        // final heights. Neighbours outside the footprint are compared too, and a missing
        // neighbour leaves that direction open.
        for (int y = 0; y < m_size.Y; ++y)
        {
            for (int x = 0; x < m_size.X; ++x)
            {
                Tile point = new Tile(m_pos.X + x, m_pos.Y + y);
                TileData data = levelData.GetTileData(point);

                TileData test = levelData.GetTileData(new Tile(point.X + 1, point.Y));
                if (test != null)
                {
                    if (test.BHeight != data.BHeight || test.IsAccessible == false)
                    {
                        // Right is the X + 1 neighbour, Left is X - 1, Front is Y + 1 and Back is
                        // Y - 1. A direction bit is cleared only on this tile's BuildingData, not
                        // on the neighbour's.
                        data.BuildingData.Access &= ~Direction.Right;
                    }
                }

                test = levelData.GetTileData(new Tile(point.X - 1, point.Y));
                if (test != null)
                {
                    if (test.BHeight != data.BHeight || test.IsAccessible == false)
                    {
                        data.BuildingData.Access &= ~Direction.Left;
                    }
                }

                test = levelData.GetTileData(new Tile(point.X, point.Y + 1));
                if (test != null)
                {
                    if (test.BHeight != data.BHeight || test.IsAccessible == false)
                    {
                        data.BuildingData.Access &= ~Direction.Front;
                    }
                }

                test = levelData.GetTileData(new Tile(point.X, point.Y - 1));
                if (test != null)
                {
                    if (test.BHeight != data.BHeight || test.IsAccessible == false)
                    {
                        data.BuildingData.Access &= ~Direction.Back;
                    }
                }
            }
        }

        if (!standAloneBuilding)
        {
            // Create and assign the mesh colliderr.
            GameObject obj = new GameObject();
            obj.name = "Collider";
            obj.transform.parent = this.transform;
            obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            // The 270° turn about X matches the mesh's z-as-height layout to the world's y-up
            // axis.
            obj.transform.localRotation = Quaternion.AngleAxis(270f, new Vector3(1f, 0f, 0f));
            MeshCollider collider = obj.AddComponent<MeshCollider>();
            collider.sharedMesh = mesh;
        }
    }

    public void Snap()
    {
        GameObject gLevelData = GameObject.FindGameObjectWithTag("Level");
        LevelData scLevelData = gLevelData.GetComponent(typeof(LevelData)) as LevelData;

        // Measured in gridHalfSize steps. A 3 x 2 footprint gives (2, 0, 1) times gridHalfSize.
        m_center = new Vector3((m_size.X - 1) * LevelData.gridHalfSize, 0, (m_size.Y - 1) * LevelData.gridHalfSize);

        // The centre offset is removed before rounding to a tile and added back afterwards, so the
        // grid snapping applies to the first tile and not to the building's centre.
        Tile snapPos = scLevelData.PositionToTile((transform.position - m_center));
        Vector3 pos = scLevelData.TileToPosition(snapPos) + m_center;

        TileData data = scLevelData.GetTileData(snapPos);
        // The building's vertical position comes only from the ground height of its first tile.
        pos.y = data.Height * LevelData.gridHeight;

        transform.position = pos;

        // m_pos has to be updated before Create, because Create reads it for every tile it
        // touches.
        this.m_pos.X = snapPos.X;
        this.m_pos.Y = snapPos.Y;

        Create(scLevelData);
    }
}
