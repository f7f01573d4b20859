/*
 * Grid movement and line-of-fire calculations over a LevelData map, with PathNode as the record
 * every search shares. GetArea and GetPath both expand nodes that pair a tile with a facing
 * through CheckNextTile, which prices a step from move, turn and climb costs and relaxes the open
 * and closed lists it is handed. GetArea drains its open list in insertion order within an
 * action-point budget, while GetPath takes the lowest F each round and stops at the goal.
 * GetJumpArea runs a separate expansion with no facing, priced by distance and climb. GetLine,
 * GetHeightLine and CanHit build a tile line, a height profile along it and a clearance grade.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static helpers only; each search allocates its own open and closed lists and writes into the
/// list the caller passes, clearing it first except in the private GetPath, which appends.
/// </summary>
public class Algorithm {
	/// <summary>
	/// Step prices share one unit with the range AP/movementCost: a forward step costs 1, a
	/// sideways step or a backward step that keeps the facing costs 1.5, each quarter turn costs
	/// 0.5 and each level climbed costs 0.5.
	/// </summary>
	public const float TurnCost = 0.5f;
	public const float MoveCost = 1f;
	public const float BackMoveCost = 1.5f;
	public const float LevelCost = 0.5f;
	public const int MaxLevelDiff = 1;
	/// <summary>
	/// Per-tile cost in the jump search, so G there counts tiles crossed.
	/// </summary>
	private const float LevelUpJumpCost = MoveCost;

	/// <summary>
	/// Fills nodes with the (tile, facing) pairs reachable within actionPoints/movementCost, e.g. 6
	/// AP at movement cost 2 gives range 3. The start tile enters in all four facings, priced as
	/// turning in place: 0 to keep the facing, 0.5 for a quarter turn, 1 to turn around.
	/// </summary>
	public static void GetArea(LevelData map, List<PathNode> nodes, PathNode start, int movementCost, int actionPoints) {
		nodes.Clear();

		List<PathNode> openList	 = new List<PathNode>();
		List<PathNode> closedList = new List<PathNode>();

		openList.Add(new PathNode(start.Tile, start.Front, null, 0, 0));
		openList.Add(new PathNode(start.Tile, start.Back, null, MoveCost, 0));
		openList.Add(new PathNode(start.Tile, start.Right, null, TurnCost, 0));
		openList.Add(new PathNode(start.Tile, start.Left, null, TurnCost, 0));

		// Float division keeps fractional ranges, e.g. 5/2 gives 2.5 rather than 2.
		float range = (float)actionPoints/(float)movementCost;

		while (openList.Count > 0) {
			// Takes the oldest entry, not the cheapest; a pair later reached more cheaply is
			// pulled back out of closedList by CheckNextTile and expanded again, so costs keep
			// dropping until no cheaper route turns up.
			PathNode node = openList[0];
			openList.RemoveAt(0);
	    closedList.Add(node);

			// An over-budget node leaves closedList again, so it is neither returned nor expanded.
			if (node.G > range) {
				closedList.RemoveAt(closedList.Count-1);
				continue;
			}

			// Tries all 16 pairs of step direction and facing on arrival; indices 1 to 4 map to
			// Front, Right, Back, Left.
			for (int i = 0; i < 4; i++) {
				for (int j = 0; j < 4; j++) {
		    	CheckNextTile(map, DirectionHelper.GetDirection(i+1), DirectionHelper.GetDirection(j+1), node, openList, closedList, null, null);
				}
			}
		}

		for (int i = 0; i < closedList.Count; i++) {
			nodes.Add(closedList[i]);
		}
	}

	/// <summary>
	/// Prices a move from node one tile in direction, ending up facing targetDirection, then
	/// relaxes the lists: a matching pair in closedList is updated and moved back to openList if
	/// this route is cheaper, one in openList is updated in place, otherwise a new node is added.
	/// start and end feed only the H of new nodes, so H does not depend on the tile reached.
	/// </summary>
	private static void CheckNextTile(LevelData map, Direction direction, Direction targetDirection, PathNode node, List<PathNode> openList	, List<PathNode> closedList	, Tile start, Tile end) {
		//get point
		Tile point = null;
		// Front is +Y and Right is +X.
		if (direction == Direction.Left) {
			point = new Tile(node.X-1, node.Y);
		}
		if (direction == Direction.Right) {
			point = new Tile(node.X+1, node.Y);
		}
		if (direction == Direction.Back) {
			point = new Tile(node.X, node.Y-1);
		}
		if (direction == Direction.Front) {
			point = new Tile(node.X, node.Y+1);
		}

		//check point
		TileData nextTile = map.GetTileData(point);
    TileData lastTile = map.GetTileData(node.Tile);
    // The step must pass both tiles' access bits and the height gap, checked against node's own
    // tile.
    if (IsTileAccessible(map, nextTile, lastTile, direction)) {
      // Facing Front: stepping Front costs 1; stepping Back costs 2 when arriving facing Back
      // (turn around, then walk), otherwise 1.5 as a backward step that keeps the facing; stepping
      // sideways costs 1.5.
      float cost = 0f;
      //check move
      if (direction == node.Front) {
        cost = MoveCost;
      }	else
			if (direction == node.Back) {
        if (direction == targetDirection) {
          cost = MoveCost*2;
        } else {
          cost = BackMoveCost;
          // With the old facing as direction, the turn charge below compares the arrival facing
          // with the facing kept during the backward step.
          direction = node.Front;
        }
      } else
			if (direction == node.Left || direction == node.Right) {
        cost = BackMoveCost;
      }
			// The tile modifier is added on every step, whatever its direction.
			cost += nextTile.Modifier;

      //check turn
      Direction side = DirectionHelper.GetSide(direction, targetDirection);
      // Turn charge from movement direction to arrival facing: 0.5 per quarter turn. E.g. facing
      // Front, stepping Right and arriving facing Front costs 1.5 + 0.5 = 2; stepping Front and
      // arriving facing Right costs 1 + 0.5 = 1.5.
      if (side == Direction.Right || side == Direction.Left) {
				cost += TurnCost;
      } else
			if (side == Direction.Back) {
        cost += TurnCost*2;
      }

      //to next point
      direction = targetDirection;


      // Only climbing is charged, 0.5 per level of BHeight; going from height 1 to 3 adds 1, going
      // down adds nothing.
      if (nextTile.BHeight-lastTile.BHeight > 0) {
        cost +=  (Mathf.Abs(nextTile.BHeight-lastTile.BHeight))*LevelCost;
      }

      // Nodes match by tile and arrival facing, so one tile can sit in the lists up to four times.
      bool found = false;
      for (int k = 0; k < (closedList.Count); k++)
        if (closedList[k].Tile.Equals(point) == true && closedList[k].Direction == direction) {
          if ((node.G + cost) < closedList[k].G) {
            closedList[k].G = node.G + cost;
            closedList[k].ParentNode = node;
            // Reopening lets the lower cost spread again to nodes that were already reached from
            // this one.
            openList.Add(closedList[k]);
            closedList.RemoveAt(k);
          }
          found = true;
          break;
        }

      if (found == false) {
        for (int k = 0; k < (openList.Count); k++) {
          if (openList[k].Tile.Equals(point) == true && openList[k].Direction == direction)  {
            if ((node.G + cost) < openList[k].G) {
              openList[k].G = node.G + cost;
              openList[k].ParentNode = node;
            }
            found = true;
            break;
          }
				}

        if (found == false) {
          openList.Add(new PathNode(point, direction, node, (node.G + cost), Tile.GetDistance(start, end)));
        }
      }
    }
  }

  /// <summary>
  /// Allowed only onto an existing, accessible tile whose MHeight is within one level of the
  /// current BHeight either way, when the current tile's BAccess has the bit of the step direction
  /// and the target's BAccess has the bit of the opposite side, the side being entered.
  /// </summary>
  private static bool IsTileAccessible(LevelData map, TileData to, TileData from, Direction direction) {
    if ( to != null && to.IsAccessible && Mathf.Abs(to.MHeight-from.BHeight) <= MaxLevelDiff && (to.BAccess & DirectionHelper.GetBack(direction)) != 0 && (from.BAccess & direction) != 0) {
			return true;
    }
    return false;
  }

	/// <summary>
	/// Chains legs start, each waypoint, end, appending each leg so nodes holds the whole route.
	/// Waypoints accept any arrival facing, and each next leg starts facing the way the last node
	/// appended so far faces, or None if nothing was appended yet.
	/// </summary>
	public static void GetPath(LevelData map, List<PathNode> nodes, PathNode start, PathNode end, List<Tile> waypoints) {
    nodes.Clear();

		PathNode firstNode = start;
    PathNode secondNode = start;
    for (int i = 0; i < waypoints.Count; i++) {
			secondNode = new PathNode(waypoints[i].X, waypoints[i].Y, Direction.None);

			GetPath(map, nodes, firstNode, secondNode);

			firstNode = secondNode;
      firstNode.Direction = nodes.Count > 0 ? nodes[nodes.Count-1].Direction : Direction.None;
		}

    GetPath(map, nodes, firstNode, end);
	}
	/// <summary>
	/// Best-first search over (tile, facing) pairs taking the lowest F each round, ties going to
	/// the earliest entry; it stops at the first closed node on end's tile with end's facing, or
	/// any facing when that is None. Nothing is appended if openList runs dry first.
	/// </summary>
	private static void GetPath(LevelData map, List<PathNode> nodes, PathNode start, PathNode end) {
    List<PathNode> openList	 = new List<PathNode>();
		List<PathNode> closedList = new List<PathNode>();

		openList.Add(new PathNode(start.Tile, start.Front, null, 0, 0));
		openList.Add(new PathNode(start.Tile, start.Back, null, MoveCost, 0));
		openList.Add(new PathNode(start.Tile, start.Right, null, TurnCost, 0));
		openList.Add(new PathNode(start.Tile, start.Left, null, TurnCost, 0));

    PathNode lastNode = null;

    while (openList.Count > 0) {
      int lowestF		= 0;
      for (int i = 1; i < openList.Count; i++){
        if (openList[i].F < openList[lowestF].F)
          lowestF			= i;
      }

      PathNode node = openList[lowestF];
      openList.RemoveAt(lowestF);
			closedList.Add(node);

      if (node.X == end.X && node.Y == end.Y) {
        if (end.Direction == Direction.None || node.Direction == end.Direction) {
          lastNode = node;
          break;
        }
      }

			for (int i = 0; i < 4; i++) {
				for (int j = 0; j < 4; j++) {
		    	CheckNextTile(map, DirectionHelper.GetDirection(i+1), DirectionHelper.GetDirection(j+1), node, openList, closedList, start.Tile, end.Tile);
				}
			}
    }

    if (lastNode != null) {
      List<PathNode> finalList = new List<PathNode>();

      PathNode currentNode = lastNode;
      // Walks parents back and leaves the root out, so a leg begins with its first step; the
      // reverse copy puts it in travel order.
      while (currentNode.ParentNode != null) {
        finalList.Add(currentNode);
        currentNode = currentNode.ParentNode;
      }

			for (int i = finalList.Count-1; i >= 0; i--) {
				nodes.Add(finalList[i]);
			}
		}
  }

	/// <summary>
	/// Fills nodes with tiles reachable by a jump within range = actionPoints/movementCost. G
	/// counts tiles crossed and MinCost is the climb above the start's BHeight; a tile costs the
	/// larger, e.g. 2 tiles away and 3 levels up costs 3, outside range 2.5. Inaccessible tiles are
	/// still expanded so jumps can cross them, but only nodes flagged Accessible are returned; the
	/// start node keeps the default false, so the start tile is not returned.
	/// </summary>
	public static void GetJumpArea(LevelData map, List<PathNode> nodes, PathNode start, int movementCost, int actionPoints) {
    nodes.Clear();

		List<PathNode> openList	 = new List<PathNode>();
		List<PathNode> closedList = new List<PathNode>();

		openList.Add(new PathNode(start.Tile, Direction.None, null, 0, 0));

		float range = (float)actionPoints/(float)movementCost;

		while (openList.Count > 0) {
			PathNode node = openList[0];
			openList.RemoveAt(0);
	    closedList.Add(node);

			// Same discard as in GetArea, measured on the jump cost.
			if (node.TotalJumpCost > range) {
				closedList.RemoveAt(closedList.Count-1);
				continue;
			}

    	CheckNextJumpTile(map, start.Tile, new Tile(node.X-1, node.Y), node, openList, closedList, range);
    	CheckNextJumpTile(map, start.Tile, new Tile(node.X+1, node.Y), node, openList, closedList, range);
    	CheckNextJumpTile(map, start.Tile, new Tile(node.X, node.Y-1), node, openList, closedList, range);
    	CheckNextJumpTile(map, start.Tile, new Tile(node.X, node.Y+1), node, openList, closedList, range);
		}

		for (int i = 0; i < closedList.Count; i++) {
			if (closedList[i].Accessible) {
				nodes.Add(closedList[i]);
			}
		}
	}
	/// <summary>
	/// Heights are compared with the start tile, not node's tile, so h is the total rise from
	/// start. Nodes match by tile alone, and a route wins when max(h, node.G + 1) is below the
	/// stored TotalJumpCost; ap is the range, not raw action points.
	/// </summary>
	private static void CheckNextJumpTile(LevelData map, Tile start, Tile tile, PathNode node, List<PathNode> openList	, List<PathNode> closedList, float ap) {
		TileData nextTile = map.GetTileData(tile);
    TileData lastTile = map.GetTileData(start);
    if (CanJumpOverTile(map, nextTile, lastTile, ap)) {
			float h = Mathf.Max(0, nextTile.BHeight-lastTile.BHeight);

      bool found = false;
      for (int k = 0; k < (closedList.Count); k++)
        if (closedList[k].Tile.Equals(tile) == true) {
					float cost = Mathf.Max(h, node.G + LevelUpJumpCost);
          if (cost < closedList[k].TotalJumpCost) {
            closedList[k].G = node.G + LevelUpJumpCost;
						closedList[k].MinCost = h;
            closedList[k].ParentNode = node;
            openList.Add(closedList[k]);
            closedList.RemoveAt(k);
          }
          found = true;
          break;
        }

      if (found == false) {
        for (int k = 0; k < (openList.Count); k++) {
          if (openList[k].Tile.Equals(tile) == true)  {
						float cost = Mathf.Max(h, node.G + LevelUpJumpCost);
            if (cost < openList[k].TotalJumpCost) {
  						openList[k].G = node.G + LevelUpJumpCost;
  						openList[k].MinCost = h;
              openList[k].ParentNode = node;
            }
            found = true;
            break;
          }
				}

        if (found == false) {
					PathNode newNode = new PathNode(tile, Direction.None, node, node.G + LevelUpJumpCost, 0);
					openList.Add(newNode);
					newNode.Accessible = IsTileJumpAccessible(map, nextTile, lastTile, ap);
					newNode.MinCost = h;
        }
      }
    }
  }

  /// <summary>
  /// A tile can be crossed when it exists and its MHeight is at most ap levels above the start's
  /// BHeight; IsTileJumpAccessible also needs it accessible for landing.
  /// </summary>
  private static bool CanJumpOverTile(LevelData map, TileData to, TileData from, float ap) {
    if (to != null && to.MHeight-from.BHeight <= ap) {
			return true;
    }
    return false;
  }

  private static bool IsTileJumpAccessible(LevelData map, TileData to, TileData from, float ap) {
    if (CanJumpOverTile(map, to, from, ap) && to.IsAccessible) {
			return true;
    }
    return false;
  }

	/// <summary>
	/// Integer Bresenham line, start and end included, stepping x, y or both each round by the sign
	/// of the error term l; e.g. (0,0) to (2,1) gives (0,0), (1,0), (2,1).
	/// </summary>
	private static void getLine(List<Tile> nodes, Tile start, Tile end) {
			nodes.Clear();

	    int x = start.X;
	    int y = start.Y;

	    int x2 = end.X;
	    int y2 = end.Y;

	    int w = Mathf.Abs(x2 - x);
	    int h = Mathf.Abs(y2 - y);

	    int dx1 = 0;
	    int dy1 = 0;

	    if (x < x2)
	    {
	        dx1 = 1;
	    }
	    else
	    {
	         dx1 = -1;
	    }

	    if (y < y2)
	    {
	        dy1 = 1;
	    }
	    else
	    {
	         dy1 = -1;
	    }

	    int l = w - h;

	    while (true)
	    {
        nodes.Add(new Tile(x,  y));
	        if (x == x2 && y == y2)
	        {
	            break;
	        }
	        int d = 2 * l;
	        if (d > -h)
	        {
	            l -= h;
	            x += dx1;
	        }
	        if (d < w)
	        {
	            l += w;
	            y += dy1;
	        }
	    }
	}
  /// <summary>
  /// Walks the segment from start in 0.1 steps and rounds two points offset 0.1 to either side of
  /// each, so where the segment passes close to a tile corner both neighbouring tiles are taken.
  /// Each tile appears once, in the order first reached, start first; end is appended if the walk
  /// missed it.
  /// </summary>
  public static void GetLine(List<Tile> nodes, Tile start, Tile end) {
		nodes.Clear();

		nodes.Add(start);

    Vector2 dir = new Vector2(end.X-start.X, end.Y-start.Y);
    float dist = dir.magnitude;
    Vector2 nDir = dir.normalized;

    // vOrtho is the unit vector perpendicular to the segment.
    float dX = Mathf.Atan2(dir.y, dir.x);
    Vector2 vOrtho = new Vector2(Mathf.Cos(dX+(Mathf.PI/2)) , Mathf.Sin(dX+(Mathf.PI/2)));

    int steps = (int)(dist/0.1f);
    Vector2 tempPos = new Vector2(0,0);
    Tile tile;
    for (int i = 0; i < steps; i++) {
      tempPos += nDir*0.1f;

      tile = new Tile(start.X+Mathf.RoundToInt(tempPos.x+vOrtho.x*0.1f), start.Y+Mathf.RoundToInt(tempPos.y+vOrtho.y*0.1f));

      if (!isInTiles(nodes, tile)) {
				nodes.Add(tile);
			}

      tile = new Tile(start.X+Mathf.RoundToInt(tempPos.x-vOrtho.x*0.1f), start.Y+Mathf.RoundToInt(tempPos.y-vOrtho.y*0.1f));

      if (!isInTiles(nodes, tile)) {
				nodes.Add(tile);
			}
    }


		if (!isInTiles(nodes, end)) {
			nodes.Add(end);
		}
  }

	/// <summary>
	/// Linear scan, so building a line costs time quadratic in its length.
	/// </summary>
	private static bool isInTiles(List<Tile> tiles, Tile tile) {
		for (int i = 0; i < tiles.Count; i++) {
			if (tiles[i].Equals(tile)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds a height profile indexed by each tile's rounded straight distance from start, keeping
	/// the highest MHeight among tiles sharing an index, then puts start's and end's BHeight at the
	/// two ends. E.g. the line (0,0) to (3,0) gives four entries, one per tile.
	/// </summary>
	public static void GetHeightLine(LevelData map, List<Tile> line, List<int> heightLine, Tile start, Tile end) {
		heightLine.Clear();

	  for (int i = 0; i < line.Count; i++) {
			Vector2 dist = new Vector2(line[i].X-start.X, line[i].Y-start.Y);
	    int index = Mathf.RoundToInt(dist.magnitude);

      TileData tileData = map.GetTileData(line[i]);

      int height = tileData.MHeight;

      if (line[i].Equals(start) || line[i].Equals(end)) {
        height = tileData.BHeight;
      }

			if (heightLine.Count <= index) {
				heightLine.Add(height);
			}
      heightLine[index] = Mathf.Max(heightLine[index], height);
    }
		if (heightLine.Count > 1) {
    	heightLine[0] = map.GetTileData(start).BHeight;
    	heightLine[heightLine.Count-1] = map.GetTileData(end).BHeight;
		}
	}

  /// <summary>
  /// In (index, height) space it draws a line from two levels above the start to one above the end
  /// and finds maxIndex, the last index before the first line point the profile is not below. If
  /// end's tile comes in line before any tile beyond maxIndex the result is 2; the same test with
  /// the line ending two levels above end gives 1; otherwise 0. E.g. profile [0, 3, 0] blocks both
  /// at index 1, giving 0.
  /// </summary>
  public static byte CanHit(LevelData map, List<Tile> line, Tile start, Tile end) {
    List<int> heightLine = new List<int>();

    GetHeightLine(map, line, heightLine, start, end);

		List<Tile> minLine = new List<Tile>();
		GetLine(minLine, new Tile(0, heightLine[0]+2), new Tile(heightLine.Count-1, heightLine[heightLine.Count-1]+1));

		int maxIndex = 0;

		for (int i = 0; i < minLine.Count; i++) {
			if (heightLine[minLine[i].X] < minLine[i].Y) {
				maxIndex = minLine[i].X;
			} else {
				break;
			}
		}

    for (int i = 0; i < line.Count; i++) {
			Vector2 dist = new Vector2(line[i].X-start.X, line[i].Y-start.Y);
	    int index = Mathf.RoundToInt(dist.magnitude);

			if (index <= maxIndex) {
				if (line[i].Equals(end)) {
					return 2;
				}
			} else {
				break;
			}
    }

		minLine.Clear();
		minLine = new List<Tile>();
		GetLine(minLine, new Tile(0, heightLine[0]+2), new Tile(heightLine.Count-1, heightLine[heightLine.Count-1]+2));

		maxIndex = 0;

		for (int i = 0; i < minLine.Count; i++) {
			if (heightLine[minLine[i].X] < minLine[i].Y) {
				maxIndex = minLine[i].X;
			} else {
				break;
			}
		}

    for (int i = 0; i < line.Count; i++) {
			Vector2 dist = new Vector2(line[i].X-start.X, line[i].Y-start.Y);
	    int index = Mathf.RoundToInt(dist.magnitude);

			if (index <= maxIndex) {
				if (line[i].Equals(end)) {
					return 1;
				}
			} else {
				break;
			}
    }

    return 0;
  }
}

/// <summary>
/// Search record: a tile, a facing, the parent it was reached from, cost so far G and heuristic H,
/// with F = G + H ordering GetPath; MinCost and Accessible serve only the jump search. Fields are
/// public and changed in place during relaxation.
/// </summary>
public class PathNode {
  public Tile Tile;
  public Direction Direction;
  public PathNode ParentNode;
  public float G;
  public float H;
	public float MinCost;
	public bool Accessible;

	public PathNode(int x, int y, Direction direction) {
		Tile = new Tile(x, y);
		Direction = direction;
		ParentNode = null;
		G = 0;
		H = 0;
	}

	public PathNode(Tile tile, Direction direction, PathNode parent, float g, float h) {
		this.Tile = tile;
		this.Direction = direction;
		ParentNode = parent;
		G = g;
		H = h;
	}

	public int X {
		get {
			return Tile.X;
		}
	}

	public int Y {
		get {
			return Tile.Y;
		}
	}

	public float F {
		get {
			return G+H;
		}
	}

	/// <summary>
	/// Facings relative to Direction, Front being Direction itself; a None facing gives None for
	/// all of them.
	/// </summary>
	public Direction Left {
    get {
      return DirectionHelper.GetLeft(this.Direction);
    }
  }
  public Direction Right {
    get {
      return DirectionHelper.GetRight(this.Direction);
    }
  }
  public Direction Front {
    get {
      return Direction;
    }
  }
  public Direction Back {
    get {
      return DirectionHelper.GetBack(this.Direction);
    }
  }
	/// <summary>
	/// Larger of tiles crossed and climb needed.
	/// </summary>
	public float TotalJumpCost {
		get {
			return Mathf.Max(MinCost, G);
		}
	}

  /// <summary>
  /// Steps back to the root; the root itself counts 0.
  /// </summary>
  public int GetParentCount() {
    int count	= 0;
    PathNode node = this;
    while (node.ParentNode != null) {
      count++;
      node = node.ParentNode;
    }
    return count;
  }
}
