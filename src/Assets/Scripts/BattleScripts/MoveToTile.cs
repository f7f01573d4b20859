/*
 * Drives a mech along a computed path, either walking or jumping. MoveTo and JumpTo turn a
 * PathNode chain into a waypoint list stored destination-first. Update then steers toward the last
 * waypoint each frame, pops it when close, and aims at the next one. When the list runs out, the
 * mech is snapped onto the destination tile and faces the target direction. The tile and facing
 * are written into MechStatsBattle, along with the number of tiles covered. LevelData and
 * MechStatsBattle are looked up lazily through GetLevelData, which every method using them calls
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveToTile : MonoBehaviour {
    public float m_speed = 20.0f, m_jumpSpeed = 30.0f;
	public Vector3 m_target;
    public Direction m_targetDirection;
	public bool m_moving, m_jumping;
    private int m_tilesJumping, m_tilesMoving;
    private float m_jumpDistance;
    private Vector3 m_prevTarget;
    private bool m_prevExists;
    private float m_timer;
    private LevelData m_levelData;
    private MechStatsBattle m_mechStats;
    /// <summary>
    /// Index 0 is the final destination and the last index is the current target, so waypoints are
    /// consumed from the end.
    /// </summary>
    private List<Vector3> m_waypoints;

	void Start () {
        m_waypoints = new List<Vector3>();
	}

    /// <summary>
    /// Caches both references on the first call; m_mechStats is only ever assigned here.
    /// </summary>
    void GetLevelData()
    {
        if (m_levelData == null)
        {
            GameObject levelDataObject = GameObject.FindGameObjectWithTag("Level");
            m_levelData = levelDataObject.GetComponent<LevelData>();
            m_mechStats = GetComponent<MechStatsBattle>();
        }
    }

    void Update()
    {
        if (m_moving)
        {
            float df = Time.deltaTime;
            m_timer += df;
            if (m_jumping)
            {
                float l = JumpToTarget();
                // After 10 seconds in motion, arrival is forced: the target jumps to the
                // destination at index 0 and the list is emptied, so the block below finishes the
                // move.
                if (m_timer >= 10)
                {
                    l = 0;
                    m_target = m_waypoints[0];
                    m_waypoints.Clear();
                }
                // l is a squared distance, so at 60 fps (df ≈ 0.0167) the threshold is 1, meaning
                // within 1 unit of the waypoint.
                if (l < 60 * df)
                {
                    if (m_waypoints.Count > 0)
                    {
                        // Drops the waypoint just reached, which is the current target at the end
                        // of the list.
                        m_waypoints.RemoveAt(m_waypoints.Count - 1);
                    }
                    if (m_waypoints.Count > 0)
                    {
                        // Remembers the waypoint being left so JumpToTarget can tell whether this
                        // leg is the level arc and measure progress from it.
                        m_prevTarget = m_target;
                        m_prevExists = true;
                        m_target = m_waypoints[m_waypoints.Count - 1];
                    }
                    else
                    {
                        GetLevelData();
                        Vector3 target = m_target;
                        target.y = transform.position.y;
                        transform.position = target;
                        Tile level = m_levelData.PositionToTile(target);
                        // SetPosition places the mech at the tile's base height, records the tile
                        // in the stats and marks the tile as occupied by this mech.
                        SetPosition(level);
                        SetDirection(m_targetDirection);
                        m_mechStats.m_tilesJumped += m_tilesJumping;
                        m_moving = false;
                        m_jumping = false;
                    }
                }
            }
            else
            {
                float l = MoveToTarget();
                if (m_timer >= 10)
                {
                    l = 0;
                    m_target = m_waypoints[0];
                    m_waypoints.Clear();
                }
                if (l < 60 * df)
                {
                    if (m_waypoints.Count > 0)
                    {
                        m_waypoints.RemoveAt(m_waypoints.Count - 1);
                    }
                    if (m_waypoints.Count > 0)
                    {
                        m_target = m_waypoints[m_waypoints.Count - 1];
                    }
                    else
                    {
                        GetLevelData();
                        Vector3 target = m_target;
                        target.y = transform.position.y;
                        transform.position = target;
                        m_moving = false;
                        Tile level = m_levelData.PositionToTile(target);
                        SetPosition(level);
                        SetDirection(m_targetDirection);
                        m_mechStats.m_tilesMoved += m_tilesMoving;
                        MechAnimationController mechAnimationController = GetComponent<MechAnimationController>();
                        // Only the walking branch ends the walk animation, matching MoveTo, which
                        // is the only caller that starts it.
                        mechAnimationController.EndWalking();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Steps m_speed × deltaTime toward the target on the horizontal plane and returns the squared
    /// horizontal distance measured before the step.
    /// </summary>
    private float MoveToTarget()
    {
        float df = Time.deltaTime;
        Vector3 mech = m_target - transform.position;
        Vector2 vec2base = new Vector2(mech.x, mech.z);
        float rotationAngle = Mathf.Atan2(vec2base.y, vec2base.x);
        float distance = vec2base.sqrMagnitude;
        mech.y = 0.0f;
        mech.Normalize();
        transform.position += mech * m_speed * df;
        // Atan2 gives the heading in radians from +x toward +z; negating it and adding 90° turns
        // local +Z toward the target. For a target along +x, the rotation is 90° about Y.
        transform.rotation = Quaternion.AngleAxis((-rotationAngle * 180.0f / Mathf.PI) + 180.0f - 90.0f, new Vector3(0, 1, 0));
        // Clears spin from collisions so it cannot build up on top of the scripted turning.
        rigidbody.angularVelocity = new Vector3(0, 0, 0);
        return distance;
    }

    /// <summary>
    /// Advances one frame of a jump leg and returns the squared distance to the target before the
    /// step.
    /// </summary>
    private float JumpToTarget()
    {
        float distance = 0;
        float df = Time.deltaTime;
        // The arc applies only when the previous and current waypoints are at the same height
        // (within 0.1) and a jump distance exists. That is the crossing between the two raised
        // waypoints built by JumpTo.
        if (m_prevExists && m_target.y <= m_prevTarget.y + 0.1f && m_target.y >= m_prevTarget.y - 0.1f && m_jumpDistance > 0)
        {
            Vector2 jumpBase = new Vector2(transform.position.x - m_prevTarget.x, transform.position.z - m_prevTarget.z);
            // Progress from 0 to 1, measured as horizontal distance from the previous waypoint
            // over the full jump distance.
            float fRate = Mathf.Clamp(jumpBase.magnitude / m_jumpDistance, 0, 1);
            Vector3 mech = m_target - transform.position;
            Vector2 vec2base = new Vector2(mech.x, mech.z);
            float rotationAngle = Mathf.Atan2(vec2base.y, vec2base.x);
            mech.y = 0.0f;
            distance = mech.sqrMagnitude;
            mech.Normalize();
            Vector3 curPos = transform.position + mech * m_jumpSpeed * df;
            // Height is interpolated between the two waypoint heights, plus a sine bump peaking at
            // half the jump distance. For m_jumpDistance 10, the mech rises 5 units above the line
            // at the midpoint.
            curPos.y = m_prevTarget.y + fRate * (m_target.y - m_prevTarget.y) + Mathf.Sin(Mathf.PI * fRate) * m_jumpDistance * 0.5f;
            transform.position = curPos;
            transform.rotation = Quaternion.AngleAxis((-rotationAngle * 180.0f / Mathf.PI) + 180.0f - 90.0f, new Vector3(0, 1, 0));
        }
        else
        {
            // Rising and dropping legs move in straight 3D lines, so the vertical component is
            // kept.
            Vector3 mech = m_target - transform.position;
            Vector2 vec2base = new Vector2(mech.x, mech.z);
            float rotationAngle = Mathf.Atan2(vec2base.y, vec2base.x);
            distance = mech.sqrMagnitude;
            mech.Normalize();
            transform.position += mech * m_jumpSpeed * df;
            transform.rotation = Quaternion.AngleAxis((-rotationAngle * 180.0f / Mathf.PI) + 180.0f - 90.0f, new Vector3(0, 1, 0));
        }
        rigidbody.angularVelocity = new Vector3(0, 0, 0);
        // Zeroing velocity each frame stops physics motion such as gravity from accumulating while
        // the position is set directly.
        rigidbody.velocity = new Vector3(0, 0, 0);
        return distance;
    }

    /// <summary>
    /// Ignored while a move is running. The chain is walked from the destination back through its
    /// parents, so the start tile ends up last and becomes the first target.
    /// </summary>
    public void MoveTo(PathNode node)
	{
        if (m_moving) return;
        GetLevelData();
        m_waypoints.Clear();
        PathNode curNode = node;
        while (curNode != null)
        {
            m_waypoints.Add(m_levelData.TileToPosition(curNode.Tile));
            curNode = curNode.ParentNode;
        }
        m_target = m_waypoints[m_waypoints.Count - 1];
        m_targetDirection = node.Direction;
		m_moving = true;
        m_jumping = false;
        // The parent count of the destination node is the number of tiles walked, added to
        // m_tilesMoved on arrival.
        m_tilesMoving = node.GetParentCount();
        MechAnimationController mechAnimationController = GetComponent<MechAnimationController>();
        mechAnimationController.StartWalking();
        m_timer = 0;
	}

    public void JumpTo(PathNode node)
    {
        if (m_moving || m_jumping) return;
        GetLevelData();
        m_waypoints.Clear();
        // The cruise height starts at the node's TotalJumpCost and is raised to the highest
        // MHeight on any tile along the chain.
        float maxHeight = node.TotalJumpCost;
        PathNode curNode = node;
        PathNode firstNode = node;
        while (curNode != null)
        {
            if (curNode.ParentNode == null)
                firstNode = curNode;
            maxHeight = Mathf.Max(maxHeight, m_levelData.GetTileData(curNode.Tile).MHeight);
            curNode = curNode.ParentNode;
        }
        Vector3 b = Vector3.zero;
        Vector3 a = Vector3.zero;
        Vector3 c;
        c = m_levelData.TileToPosition(node.Tile);
        // Waypoint 0 is the landing point on the destination at its own MHeight.
        c.y = m_levelData.GetTileData(node.Tile).MHeight * LevelData.gridHeight;
        m_waypoints.Add(c);
        // Waypoint 1 is the point above the destination at cruise height, and waypoint 2 is above
        // the start tile.
        c.y = maxHeight * LevelData.gridHeight;
        m_waypoints.Add(c);
        a = c;
        c = m_levelData.TileToPosition(firstNode.Tile);
        c.y = maxHeight * LevelData.gridHeight;
        m_waypoints.Add(c);
        b = c;
        // c is the midpoint, and both raised points are pulled 10% toward it. With start x=0 and
        // destination x=10, b becomes 0.5, a becomes 9.5, and the jump distance is 9.
        c = b + (a - b) * 0.5f;
        b = (b - c) * 0.9f + c; a = (a - c) * 0.9f + c;
        b.y = a.y = LevelData.gridHeight * maxHeight;
        m_jumpDistance = Vector3.Magnitude(a - b);
        // No previous waypoint on the first leg, so the initial climb above the start tile is a
        // straight move rather than an arc.
        m_prevExists = false;
        m_waypoints[2] = b;
        m_waypoints[1] = a;

        // Targets waypoint 2 first: climb, then arc to waypoint 1, then drop to waypoint 0.
        m_target = m_waypoints[m_waypoints.Count - 1];
        m_targetDirection = node.Direction;
        m_moving = true;
        m_jumping = true;
        m_tilesJumping = node.GetParentCount();
        m_timer = 0;
    }

    /// <summary>
    /// Rotation and the stored facing are updated only when m_targetDirection is not None.
    /// </summary>
    public void SetDirection(Direction direction)
    {
        GetLevelData();
        if (m_targetDirection != Direction.None)
        {
            transform.rotation = DirectionHelper.DirectionToRotationQuat(direction);
            m_mechStats.m_curDirection = direction;
        }
    }

    /// <summary>
    /// The y coordinate comes from the tile's BHeight scaled by the grid height.
    /// </summary>
    public void SetPosition(Tile tile)
    {
        GetLevelData();
        Vector3 pos = m_levelData.TileToPosition(tile);
        TileData tileData = m_levelData.GetTileData(tile);
        pos.y = tileData.BHeight * LevelData.gridHeight;
        transform.position = pos;
        m_mechStats.m_curTileX = tile.X;
        m_mechStats.m_curTileY = tile.Y;
        m_levelData.GetTileData(tile).MechInTile = gameObject;
    }

    public void LockMovement()
    {
        // Freezes all position and rotation so physics cannot push the mech.
        rigidbody.constraints = RigidbodyConstraints.FreezeAll;
    }

    public void UnlockMovement()
    {
        // Restores the same constraints MechScript sets on reset.
        rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
    }
}
