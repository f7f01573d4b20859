/*
 * Turns mouse presses and releases into move or jump orders for the mech held by the
 * ControlObject. Reachable tiles are computed by CheckGrid(true) from the mech's stats and cached
 * in m_tiles, which holds one PathNode per reachable tile and facing. A press on a reachable tile
 * spawns arrows for its allowed facings. A release either selects the tile or commits the order,
 * using the drag from the press point as the facing. A committed order calls MoveTo or JumpTo,
 * deducts action points and starts the ControlObject's move. Update polls MoveToTile until it
 * stops and then reports the end. Create must run before Update, since the ControlObject is read
 * every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovementControl : MonoBehaviour {
    public GameObject m_arrow;
    /// <summary>
    /// One arrow per direction index 0–3; an entry is null when that facing is not offered.
    /// </summary>
    private GameObject[] m_arrows = new GameObject[4];
    
    private Vector3 m_startPoint;
    private Tile m_startTile;
    private Tile m_selectedTile;
    public Direction m_targetDirection;
    private PathNode[] m_tiles;
    private LevelData m_levelData;
    private bool m_moving;
    private bool m_arrowExists;
    private ControlObject m_controlObject;
    public bool m_active;
    public bool m_jumpMode;

	void Start () {
        ClickAreaRects.AddRect(new Rect(Screen.width - 130, Screen.height - 220, 130, 220));
	}

    public void Create(ControlObject controlObject, LevelData levelData)
    {
        m_levelData = levelData;
        m_controlObject = controlObject;
    }

	void Update () {
        if (m_selectedTile != null || m_moving) m_active = true;
        else m_active = false;
        CameraMovement cameraMovement = GetComponent<CameraMovement>();
        // Input is accepted only while nothing is moving or shooting and no turn or turn pair is
        // being started.
        if (!m_controlObject.IsMoving() && !m_controlObject.IsShooting() && !m_controlObject.m_turnpairStarted && !m_controlObject.m_turnStarted)
        {
            if (Input.GetButtonDown("Fire1") && ActionGUI.m_mainMenu)
            {
                Vector3 vec;
                if (cameraMovement.ScreenToGround(Input.mousePosition, out vec, false))
                {
                    if (ClickAreaRects.IsClickValid())
                    {
                        m_startTile = m_levelData.PositionToTile(vec);
                        Vector3 vec2;
                        // The press point is recorded only when no tile is selected yet. In the
                        // two-click flow, the facing is measured from the first press.
                        if (m_selectedTile == null && cameraMovement.ScreenToGround(Input.mousePosition, out vec2, true))
                        {
                            m_startPoint = vec2;
                        }
                        if (m_arrow != null && m_selectedTile == null)
                        {
                            // Arrows appear only on a fresh press; a null result means the tile is
                            // not reachable and no arrows are made.
                            bool[] availableDirs = GetAvailableDirections(m_startTile);
                            if (availableDirs != null)
                            {
                                Vector3 vec3 = m_levelData.TileToPosition(m_startTile);
                                TileData td = m_levelData.GetTileData(m_startTile);
                                for (int i = 0; i < 4; ++i)
                                {
                                    if (availableDirs[i])
                                    {
                                        // Arrow i is turned 180°+90°·i and then moved 2.5 units
                                        // back along its own z. Arrow 0, turned 180°, lands 2.5
                                        // units toward world +Z, half a unit above the tile's base
                                        // height.
                                        m_arrows[i] = (GameObject)Instantiate(m_arrow,
                                        vec3 + new Vector3(0, td.BHeight*LevelData.gridHeight+0.5f, 0),
                                        Quaternion.AngleAxis(180.0f + 90.0f * i, new Vector3(0, 1, 0)));
                                        m_arrows[i].transform.Translate(new Vector3(0, 0, -2.5f));
                                        m_arrowExists = true;
                                    }
                                    else
                                    {
                                        m_arrows[i] = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (Input.GetButtonUp("Fire1"))
            {
                Vector3 point = Vector3.zero;
                Vector3 endPoint = Vector3.zero;
                if (cameraMovement.ScreenToGround(Input.mousePosition, out endPoint, true) && m_controlObject.m_object != null && !m_moving && ActionGUI.m_mainMenu)
                {
                    Tile endTile = null;
                    if (cameraMovement.ScreenToGround(Input.mousePosition, out point, false))
                    {
                        endTile = m_levelData.PositionToTile(point);
                    }
                    // b marks whether this release commits an order.
                    bool b = false;
                    // Releasing on the pressed tile selects it if it is reachable. If a tile is
                    // already selected, the order is committed.
                    if (endTile != null && m_startTile != null && endTile.Equals(m_startTile))
                    {
                        if (m_selectedTile == null)
                        {
                            if (GetAreaNode(endTile, Direction.None) != null)
                            {
                                m_selectedTile = endTile;
                            }
                        }
                        else
                        {
                            b = true;
                        }
                    }
                    else if (m_selectedTile == null && m_startTile != null)
                    {
                        b = true;
                        m_selectedTile = m_startTile;
                    }
                    else if (m_startTile != null)
                    {
                        m_selectedTile = null;
                    }
                    else
                    {
                        b = true;
                    }
                    if (b)
                    {
                        // A None direction blocks both kinds of order.
                        m_targetDirection = DirectionHelper.GetDirection(m_startPoint, endPoint, 30f);
                        if (m_jumpMode)
                        {
                            // A jump takes the cheapest node on the tile whatever its facing, then
                            // overwrites the facing with the chosen one.
                            PathNode node = GetAreaNode(m_selectedTile, Direction.None);
                            if (node != null && m_targetDirection != Direction.None)
                            {
                                node.Direction = m_targetDirection;
                                MoveToTile mt = m_controlObject.m_object.GetComponent<MoveToTile>();
                                mt.JumpTo(node);
                                MechStatsBattle mechStats = m_controlObject.m_object.GetComponent<MechStatsBattle>();
                                // The cost is rounded up by adding 0.99 before truncating. For
                                // example, 3 × 1.5 = 4.5 becomes 5.49, which truncates to 5.
                                mechStats.m_currentActionPoints -= (int)(node.TotalJumpCost * mechStats.m_movementCost + 0.99f);
                                m_controlObject.StartMoving();
                                m_moving = true;
                                m_jumpMode = false;
                                mechStats.m_jumpCooldownTurns = 2;
                            }
                        }
                        else
                        {
                            // A walk needs a node that reaches the tile with exactly the chosen
                            // facing.
                            PathNode node = GetAreaNode(m_selectedTile, m_targetDirection);
                            if (node != null && m_targetDirection != Direction.None)
                            {
                                MoveToTile mt = m_controlObject.m_object.GetComponent<MoveToTile>();
                                mt.MoveTo(node);
                                MechStatsBattle mechStats = m_controlObject.m_object.GetComponent<MechStatsBattle>();
                                mechStats.m_currentActionPoints -= (int)(node.G * mechStats.m_movementCost + 0.99f);
                                m_controlObject.StartMoving();
                                m_moving = true;
                            }
                        }
                        // The selection is dropped after every commit attempt, including one that
                        // found no node.
                        m_selectedTile = null;
                    }
                }
                if (m_selectedTile == null)
                {
                    for (int i = 0; i < 4; ++i)
                    {
                        if (m_arrows[i] != null)
                        {
                            DestroyObject(m_arrows[i]);
                        }
                    }
                    m_arrowExists = false;
                }
                m_startTile = null;
            }
        }

        // While exactly one of start tile and selection is set, the arrow the mouse points toward
        // is highlighted.
        if (m_arrowExists)
        {
            if ((m_startTile == null && m_selectedTile != null) || 
                (m_startTile != null && m_selectedTile == null))
            {
                Vector3 vec;
                if (cameraMovement.ScreenToGround(Input.mousePosition, out vec, true))
                {
                    // The minus one matches the 0-based arrow slots, as in GetAvailableDirections.
                    int ind = DirectionHelper.GetDirectionIndex(DirectionHelper.GetDirection(m_startPoint, vec, 30f)) - 1;
                    for (int i = 0; i < 4; ++i)
                    {
                        if (m_arrows[i] != null)
                        {
                            ArrowScript arrowScript = m_arrows[i].GetComponent<ArrowScript>();
                            arrowScript.Highlight(i == ind);
                        }
                    }
                }
            }
        }

        // Polls the mover each frame and hands control back once MoveToTile reports it has
        // stopped.
        if (m_moving)
        {
            MoveToTile mt = m_controlObject.m_object.GetComponent<MoveToTile>();
            if (mt.m_moving == false)
            {
                m_controlObject.EndMoving();
                m_moving = false;
            }
        }
	}

    /// <summary>
    /// Toggling is allowed only with no jump cooldown left. The old highlight is cleared from the
    /// cached tiles before the area is recomputed for the new mode.
    /// </summary>
    public void SwitchJumpMode()
    {
        MechStatsBattle mechStats = m_controlObject.m_object.GetComponent<MechStatsBattle>();
        SoundHandler sh = Camera.mainCamera.GetComponent<SoundHandler>();
        if (mechStats.m_jumpCooldownTurns == 0)
        {
            if (sh.m_select != null)
            {
                sh.m_select.Play();
            }
            m_jumpMode = !m_jumpMode;
            CheckGrid(false);
            CheckGrid(true);
        }
        else
        {
            sh.m_cantDo.Play();
        }
    }

    public void Clear()
    {
        m_active = false;
        m_selectedTile = null;
        m_startTile = null;
        for (int i = 0; i < 4; ++i)
        {
            if (m_arrows[i] != null)
            {
                DestroyObject(m_arrows[i]);
            }
        }
        m_arrowExists = false;
        CheckGrid(false);
    }

    /// <summary>
    /// With check true, the reachable area is recomputed and highlighted; with false, the cached
    /// tiles are unhighlighted. m_tiles must already be set for the false case.
    /// </summary>
    public void CheckGrid(bool check)
    {
        if (check)
        {
            m_tiles = GetAvailableTiles();
        }

        for (int i = 0; i < m_tiles.Length; ++i)
        {
            Tile t = m_tiles[i].Tile;
            // For non-negative coordinates, this is the tile position modulo 4, i.e. the local
            // cell in a 4×4 map part; X=9 gives 1.
            Tile t2 = new Tile(t.X - (t.X / 4) * 4, t.Y - (t.Y / 4) * 4);
            MapPart mapPart = m_levelData.GetMapPartByTile(t);
            if (mapPart != null && mapPart.Script.IsGridAccessible(t2))
            {
                Color col = new Color(0.4f, 0.7f, 1, 0.3f);
                if (m_jumpMode)
                {
                    // Jump mode shows the area in translucent red instead of blue.
                    col = new Color(1, 0.2f, 0.2f, 0.3f);
                }
                mapPart.Script.HighlightTile(check, t2, col);
            }
        }
    }

    /// <summary>
    /// With Direction.None, returns the node with the lowest G on the tile. Otherwise returns the
    /// first node with that facing. Returns null when the cache or tile is null or nothing matches.
    /// </summary>
    public PathNode GetAreaNode(Tile tile, Direction direction)
    {
        PathNode ret = null;
        if (m_tiles != null && tile != null)
        {
            float minG = -1.0f;
            for (int i = 0; i < m_tiles.Length; ++i)
            {
                if (m_tiles[i].X == tile.X && m_tiles[i].Y == tile.Y)
                {
                    if (direction == Direction.None)
                    {
                        if (minG == -1.0f || m_tiles[i].G < minG)
                        {
                            minG = m_tiles[i].G;
                            ret = m_tiles[i];
                        }
                    }
                    else if (m_tiles[i].Direction == direction)
                    {
                        ret = m_tiles[i];
                        break;
                    }
                }
            }
        }
        return ret;
    }

    public bool[] GetAvailableDirections(Tile tile)
    {
        // In jump mode, every facing is allowed on a reachable tile. An unreachable tile yields
        // four false flags rather than null.
        if (m_jumpMode)
        {
            if (m_tiles != null)
            {
                for (int i = 0; i < m_tiles.Length; ++i)
                {
                    if (m_tiles[i].X == tile.X && m_tiles[i].Y == tile.Y)
                    {
                        return new bool[] { true, true, true, true };
                    }
                }
            }
            return new bool[] { false, false, false, false };
        }
        bool[] availableDirections = new bool[4];
        bool b = true;
        if (m_tiles != null)
        {
            for (int i = 0; i < m_tiles.Length; ++i)
            {
                if (m_tiles[i].X == tile.X && m_tiles[i].Y == tile.Y)
                {
                    // In walk mode, a facing is allowed only if some node reaches the tile with
                    // it; null means no node at all.
                    availableDirections[DirectionHelper.GetDirectionIndex(m_tiles[i].Direction) - 1] = true;
                    b = false;
                }
            }
        }
        if (b)
        {
            availableDirections = null;
        }
        return availableDirections;
    }

    /// <summary>
    /// Searches from the mech's current tile and facing, limited by its current action points and
    /// movement cost. Each result is copied into a new PathNode holding the same tile, facing,
    /// parent, G and H.
    /// </summary>
    private PathNode[] GetAvailableTiles()
    {
        MechStatsBattle mechStats = m_controlObject.m_object.GetComponent<MechStatsBattle>();
        Tile startTile = new Tile(mechStats.m_curTileX, mechStats.m_curTileY);
        Direction direction = mechStats.m_curDirection;
        List<PathNode> areaNodes = new List<PathNode>();
        if (m_jumpMode)
        {
            Algorithm.GetJumpArea(
                    m_levelData,
                    areaNodes,
                    new PathNode(startTile.X, startTile.Y, direction), 
                    mechStats.m_movementCost,
                    mechStats.m_currentActionPoints);
        }
        else
        {
            Algorithm.GetArea(
                m_levelData, 
                areaNodes, 
                new PathNode(startTile.X, startTile.Y, direction),
                mechStats.m_movementCost, 
                mechStats.m_currentActionPoints);
        }
        PathNode[] ret = new PathNode[areaNodes.Count];
        for (int i = 0; i < areaNodes.Count; ++i)
        {
            ret[i] = new PathNode(
                areaNodes[i].Tile, 
                areaNodes[i].Direction, 
                areaNodes[i].ParentNode, 
                areaNodes[i].G, 
                areaNodes[i].H);
        }
        return ret;
    }
}
