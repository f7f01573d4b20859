/*
 * Builds the 4×4 tile grid of one map part from its child meshes. Create first turns each small
 * child mesh into a tile: its yaw-rotated bounding-box centre gives the tile index, and its four
 * corner heights and a height row go into m_tileData. Any larger child mesh becomes the source for
 * a generated "Collider" child. A second pass gives each occupied tile a hidden transparent
 * MeshRenderer and a hidden outline drawn through GridRenderer, ordered by
 * GetSortedOutlineVertexArray. Create must run before the highlight and accessibility methods read
 * these arrays.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridScript : MonoBehaviour 
{
	/// <summary>
	/// Every array is indexed by local tile X then Y, each 0–3. Only m_tileData gets an entry for
	/// every cell after Create; the others stay null where no child mesh landed.
	/// </summary>
	public TileData[,] m_tileData = new TileData[4, 4];
	public Transform[,] m_grid = new Transform[4, 4];
	public List<Vector3>[,] m_vertices = new List<Vector3>[4, 4];
	public GridRenderer[,] m_gridRenderers = new GridRenderer[4, 4];
	public MeshRenderer[,] m_meshRenderers = new MeshRenderer[4, 4];

	void Start()
	{
		// LevelData collects map parts by the "Ground" tag, so an untagged part is left out of the
		// level.
		if (tag != "Ground")
		{
			Debug.LogError("Set map part Tag to 'Ground'");
		}
	}

	void Reset()
	{
	}

	public void Create()
	{
		Mesh colliderMesh = null;
		bool hasCollider = false;
		// Children named "Collider" are only noted, so a second Create does not add another
		// collider. Each other child with a non-empty shared mesh is measured.
		foreach (Transform child in transform)
		{
			if (child.name == "Collider")
			{
				hasCollider = true;
			}
			else
			{
				MeshFilter meshFilter = child.GetComponent<MeshFilter>();
				if (meshFilter != null)
				{
					Mesh mesh = meshFilter.sharedMesh;
					if (mesh != null)
					{
						if (mesh.vertexCount > 0)
						{
							// min and max form the axis-aligned box. The four corner variables
							// start at the first vertex.
							Vector3 min = mesh.vertices[0];
							Vector3 max = min;
							Vector3 min90 = min;
							Vector3 max90 = min;
							Vector3 max180 = min;
							Vector3 max270 = min;

							var rotationQuat = transform.rotation;
							float angle = rotationQuat.eulerAngles.y * Mathf.Deg2Rad;

							// Each corner variable jumps to a whole vertex lying more than 0.1
							// beyond it on either of its two test directions. For example, min90
							// moves toward smaller x or larger y, and max180 moves toward larger x
							// or smaller y.
							for (int i = 0; i < mesh.vertexCount; i++)
							{
								Vector3 vertex = mesh.vertices[i];
								if (vertex.x < min.x)
								{
									min.x = vertex.x;
								}
								if (vertex.y < min.y)
								{
									min.y = vertex.y;
								}
								if (vertex.z < min.z)
								{
									min.z = vertex.z;
								}

								if (vertex.x > max.x)
								{
									max.x = vertex.x;
								}
								if (vertex.y > max.y)
								{
									max.y = vertex.y;
								}
								if (vertex.z > max.z)
								{
									max.z = vertex.z;
								}

								// 0.1f margin
								if (vertex.x + 0.1f < min90.x || vertex.y - 0.1f > min90.y)
								{
									min90 = vertex;
								}
								if (vertex.x + 0.1f < max270.x || vertex.y + 0.1f < max270.y)
								{
									max270 = vertex;
								}
								if (vertex.x - 0.1f > max180.x || vertex.y + 0.1f < max180.y)
								{
									max180 = vertex;
								}
								if (vertex.x - 0.1f > max90.x || vertex.y - 0.1f > max90.y)
								{
									max90 = vertex;
								}
							}

							// The part's yaw minus 90 degrees selects a direction, and the four
							// corners are relabelled per direction before being stored as upLeft,
							// upRight, downRight and downLeft. A direction matched by no branch
							// leaves them as found.
							Direction checkDir = DirectionHelper.RotationToDirection(angle * Mathf.Rad2Deg - 90);

							if (checkDir == Direction.Front)
							{
								// Net effect of both swap blocks: max90 and max270 trade places,
								// while min90 and max180 stay put.
								Vector3 tempDir = max270;
								max270 = max180;
								max180 = max90;
								max90 = min90;
								min90 = tempDir;

								tempDir = min90;
								min90 = max90;
								max90 = tempDir;
								tempDir = max270;
								max270 = max180;
								max180 = tempDir;
							}
							else if (checkDir == Direction.Back)
							{
								// Net effect: min90 and max180 trade places, while max90 and
								// max270 stay put.
								Vector3 tempDir = min90;
								min90 = max90;
								max90 = max180;
								max180 = max270;
								max270 = tempDir;

								tempDir = min90;
								min90 = max90;
								max90 = tempDir;
								tempDir = max270;
								max270 = max180;
								max180 = tempDir;
							}
							else if (checkDir == Direction.Right)
							{
								// Net effect: min90 trades with max90, and max180 trades with
								// max270.
								Vector3 tempDir = min90;
								min90 = max180;
								max180 = tempDir;
								tempDir = max270;
								max270 = max90;
								max90 = tempDir;

								tempDir = max90;
								max90 = max180;
								max180 = tempDir;
								tempDir = min90;
								min90 = max270;
								max270 = tempDir;

							}
							else if (checkDir == Direction.Left)
							{
								// Net effect: min90 trades with max270, and max90 trades with
								// max180.
								Vector3 tempDir = max90;
								max90 = max180;
								max180 = tempDir;
								tempDir = min90;
								min90 = max270;
								max270 = tempDir;
							}

							// The Vector2 conversion drops z, so only the x and y extents count. A
							// mesh up to 8.1 in both becomes a tile. A wider one is kept as the
							// collider mesh, and the last one found wins.
							Vector2 dimensions = max - min;
							if (dimensions.x <= 8.1f && dimensions.y <= 8.1f)
							{
								// The height is the box's mid z plus the child's world y, rounded
								// up. Because gridHeight is a float, the row uses float division.
								// For example, height 6 gives ceil(1.25) = row 2, and height 4
								// gives ceil(0.75) = row 1.
								int height = Mathf.CeilToInt((max.z + min.z) * 0.5f + child.position.y);
								int row = Mathf.CeilToInt(height / LevelData.gridHeight - 0.25f);
								// The box centre is rotated back by the part's yaw, with y
								// negated, then shifted by 16 and divided by gridSize 8. At yaw 0,
								// centre (-12, 12) becomes (-12, -12), which maps to tile (0, 0).
								// Centres within −16..16 map to indices 0–3.
								Vector2 positions = (min + max) * 0.5f;
								float radius = positions.magnitude;
								float rotation1 = (Mathf.Atan2(positions.y * -1, positions.x)) - angle;
								positions.x = Mathf.Cos(rotation1);
								positions.y = Mathf.Sin(rotation1);
								positions *= radius;
								Tile tile = new Tile((int)((positions.x + 16) / LevelData.gridSize), (int)((positions.y + 16) / LevelData.gridSize));
								m_grid[tile.X, tile.Y] = child;
								m_tileData[tile.X, tile.Y] = new TileData();
								// The corner heights come from the mesh z plus the child's world
								// y, matching how height is computed above.
								m_tileData[tile.X, tile.Y].upLeft = min90.z + child.position.y;
								m_tileData[tile.X, tile.Y].upRight = max90.z + child.position.y;
								m_tileData[tile.X, tile.Y].downRight = max180.z + child.position.y;
								m_tileData[tile.X, tile.Y].downLeft = max270.z + child.position.y;
								m_tileData[tile.X, tile.Y].Height = (byte)row;
								// Each call lifts the tile child by 0.1 in local space, so
								// repeated calls lift it further.
								child.localPosition = child.localPosition + new Vector3(0, 0.1f, 0);
							}
							else
							{
								MeshFilter mf = child.GetComponent<MeshFilter>();
								colliderMesh = mf.sharedMesh;
							}
						}
					}
				}
			}
		}

		// The collider child is rotated 270° about X and uses the oversized mesh found above. If
		// no such mesh was found, colliderMesh is still null.
		if (!hasCollider)
		{
			GameObject childGO = new GameObject();
			childGO.name = "Collider";
			childGO.transform.parent = transform;
			childGO.transform.localPosition = new Vector3(0, 0, 0);
			childGO.transform.localRotation = Quaternion.AngleAxis(270, new Vector3(1, 0, 0));

			MeshCollider childMeshCollider = childGO.AddComponent( typeof(MeshCollider) ) as MeshCollider;
			childMeshCollider.sharedMesh = colliderMesh;
		}

		// A MaterialContainer on the same object is required; its material is used for every tile
		// outline.
		MaterialContainer matCont = GetComponent<MaterialContainer>();
		Material lineMaterial = matCont.m_material;

		// This second pass visits all 16 cells. Cells without a tile child receive a fresh
		// TileData, and every cell's Accessible is set from whether a child was found.
		for (int x = 0; x < 4; x++)
		{
			for (int y = 0; y < 4; y++)
			{
				if (m_grid[y, x] != null)
				{
					Transform gameObject = m_grid[y, x];

					MeshRenderer r = gameObject.GetComponent<MeshRenderer>();
					if (r == null)
					{
						r = gameObject.gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
					}
					// The highlight renderer gets its own material, starts hidden, and has a faint
					// blue default colour. HighlightTile later enables it and recolours it through
					// sharedMaterial.
					Shader shader = Shader.Find("Transparent/Diffuse");
					r.enabled = false;
					r.material = new Material(shader);
					r.sharedMaterial.color = new Color(0.1f, 0.1f, 1, 0.1f);

					MeshFilter f = gameObject.GetComponent<MeshFilter>();
					Mesh mesh = f.sharedMesh;

					// min and max become whole vertices lying more than 0.01 toward lower x or y
					// (for min), or higher x or y (for max). These bound the tile's border lines.
					Vector3 min = mesh.vertices[0];
					Vector3 max = mesh.vertices[0];
					foreach (Vector3 vertex in mesh.vertices)
					{
						// has margin
						if (vertex.x + 0.01f < min.x || vertex.y + 0.01f < min.y)
						{
							min = vertex;
						}

						// has margin
						if (vertex.x - 0.01f > max.x || vertex.y - 0.01f > max.y)
						{
							max = vertex;
						}
					}

					// The outline list keeps every vertex within 0.01 of min.x, min.y, max.x or
					// max.y, meaning any vertex on one of the four border lines.
					List<Vector3> outlineVertexList = new List<Vector3>();
					foreach (Vector3 vertex in mesh.vertices)
					{
						if ((vertex.x > min.x - 0.01f && vertex.x < min.x + 0.01f) ||
						    (vertex.y > min.y - 0.01f && vertex.y < min.y + 0.01f) ||
						    (vertex.x > max.x - 0.01f && vertex.x < max.x + 0.01f) ||
						    (vertex.y > max.y - 0.01f && vertex.y < max.y + 0.01f))
						{
							outlineVertexList.Add(vertex);
						}
					}

					// The sort removes entries from outlineVertexList as it goes.
					m_vertices[y, x] = GetSortedOutlineVertexArray(outlineVertexList, min, max, 0.01f);

					GridRenderer lr = gameObject.gameObject.GetComponent<GridRenderer>();
					if (lr == null)
					{
						lr = gameObject.gameObject.AddComponent(typeof(GridRenderer)) as GridRenderer;
					}


					if (lr.GetLineRenderer() == null)
					{
						lr.SetLineRenderer(gameObject.gameObject.AddComponent(typeof(LineRenderer)) as LineRenderer);
					}
					LineRenderer l = lr.GetLineRenderer();
					lr.Enabled = false;
					l.castShadows = false;
					l.receiveShadows = false;
					l.material = lineMaterial;
					l.SetColors(Color.white, Color.white);
					l.SetWidth(0.3f, 0.3f);
					// The layout is 2n+2 positions: the n outline points, a repeat of the first at
					// index n, the same points in reverse at n+1..2n, and the first again at 2n+1.
					// For example, 8 outline points give 18 positions.
					lr.SetVertexCount((m_vertices[y, x].Count * 2) + 2);

					// Outline points are rotated in place by the part's yaw about the mesh origin,
					// so m_vertices holds rotated coordinates from here on.
					for (int i = 0; i < m_vertices[y, x].Count; i++)
					{
						Vector3 vertex = m_vertices[y, x][i];
						float angle = transform.rotation.eulerAngles.y * Mathf.Deg2Rad;
						Vector2 tempVector = new Vector2(vertex.x, vertex.y);
						float magnitude = tempVector.magnitude;
						float rotation = Mathf.Atan2(vertex.y, vertex.x) + angle;
						vertex.x = Mathf.Cos(rotation) * magnitude;
						vertex.y = Mathf.Sin(rotation) * magnitude;
						m_vertices[y, x][i] = vertex;
					}

					for (int i = 0; i < m_vertices[y, x].Count; i++)
					{
						Vector3 o = m_vertices[y, x][i];

						// Mesh axes map to world axes as (x, z + 0.1, −y), and the result is
						// offset by the part's position. The outline therefore sits 0.1 above the
						// surface.
						Vector3 v = new Vector3(o.x, o.z + 0.1f, -o.y);

						lr.SetPosition(i, transform.position + v);
					}

					Vector3 v1 = m_vertices[y, x][0];
					Vector3 l1 = new Vector3(v1.x, v1.z + 0.1f, -v1.y);

					lr.SetPosition(m_vertices[y, x].Count, transform.position + l1);

					int increment = 1;
					for (int i = m_vertices[y, x].Count - 1; i >= 0; i--)
					{
						Vector3 v2 = m_vertices[y, x][i];
						Vector3 v = new Vector3(v2.x, 0.1f + v2.z, -v2.y);

						lr.SetPosition(m_vertices[y, x].Count + increment, transform.position + v);
						increment++;
					}

					Vector3 m1 = m_vertices[y, x][0];

					Vector3 l2 = new Vector3(m1.x, m1.z + 0.1f, -m1.y);

					lr.SetPosition(m_vertices[y, x].Count * 2 + 1, transform.position + l2);

					m_meshRenderers[y, x] = r;
					m_gridRenderers[y, x] = lr;
				}
				else
				{
					m_tileData[y, x] = new TileData();
				}
				m_tileData[y, x].Accessible = m_grid[y, x] != null;
			}
		}
	}

	/// <summary>
	/// Orders border vertices into a loop. It starts at the vertex equal to min, climbs the x≈min.x
	/// edge by rising y until max.y, crosses the y≈max.y edge by rising x until max.x, then
	/// descends the x≈max.x edge until min.y. Any vertices still left are taken along y≈min.y by
	/// falling x. Every pick is removed from sourceArray, so the caller's list is emptied or
	/// reduced.
	/// </summary>
	List<Vector3> GetSortedOutlineVertexArray(List<Vector3> sourceArray, Vector3 min, Vector3 max, float margin)
	{
		List<Vector3> destArray = new List<Vector3>();

		for (int i = 0; i < sourceArray.Count; i++)
		{
			if (sourceArray[i] == min)
			{
				destArray.Add(sourceArray[i]);
				sourceArray.RemoveAt(i);
				break;
			}
		}

		Vector3 currentMin;
		int index = 0;
		do
		{
			// Starting from max, each qualifying vertex at or below the current y (within margin)
			// replaces it. The loop ends holding the lowest remaining vertex on that edge.
			currentMin = max;
			for (int i = 0; i < sourceArray.Count; i++)
			{
				if (sourceArray[i].x > min.x - margin && sourceArray[i].x < min.x + margin)
				{
					if (sourceArray[i].y <= currentMin.y + margin)
					{
						currentMin = sourceArray[i];
						index = i;
					}
				}
			}
			destArray.Add(sourceArray[index]);
			sourceArray.RemoveAt(index);

		} while (currentMin.y <= max.y - margin);

		do
		{
			currentMin = max;
			for (int i = 0; i < sourceArray.Count; i++)
			{
				if (sourceArray[i].y > max.y - margin && sourceArray[i].y < max.y + margin)
				{
					if (sourceArray[i].x <= currentMin.x + margin)
					{
						currentMin = sourceArray[i];
						index = i;
					}
				}
			}
			destArray.Add(sourceArray[index]);
			sourceArray.RemoveAt(index);

		} while (currentMin.x <= max.x - margin);

		do
		{
			currentMin = min;
			for (int i = 0; i < sourceArray.Count; i++)
			{
				if (sourceArray[i].x > max.x - margin && sourceArray[i].x < max.x + margin)
				{
					if (sourceArray[i].y >= currentMin.y - margin)
					{
						currentMin = sourceArray[i];
						index = i;
					}
				}
			}
			destArray.Add(sourceArray[index]);
			sourceArray.RemoveAt(index);

		} while (currentMin.y >= min.y + margin);

		if (sourceArray.Count > 0)
		{
			do
			{
				currentMin = min;
				index = -1;
				for (int i = 0; i < sourceArray.Count; i++)
				{
					if (sourceArray[i].y > min.y - margin && sourceArray[i].y < min.y + margin)
					{
						if (sourceArray[i].x >= currentMin.x - margin)
						{
							currentMin = sourceArray[i];
							index = i;
						}
					}
				}
				destArray.Add(sourceArray[index]);
				sourceArray.RemoveAt(index);

			} while (sourceArray.Count > 0);
		}

		return destArray;
	}

	public void Update()
	{
	}

	/// <summary>
	/// Coordinates are local 0–3, and anything outside that range returns false. The method reads
	/// m_tileData, so Create must have run.
	/// </summary>
	public bool IsGridAccessible(Tile grid)
	{
		if( grid.X < 0 || grid.Y < 0 || grid.X >= 4 || grid.Y >= 4 )
		{
			return false;
		}

		bool rtnVal = m_tileData[grid.X, grid.Y].Accessible && m_grid[grid.X, grid.Y] != null;

		return rtnVal;
	}

	public void HighlightTile(bool highlight, Tile grid)
	{
		HighlightTile(highlight, grid, new Color(0.4f, 0.7f, 1f, 0.3f));
	}

	public void HighlightTile(bool highlight, Tile grid, Color color)
	{
		// Only tiles that got both renderers in Create react; empty cells are ignored.
		if (m_meshRenderers[grid.X, grid.Y] != null && m_gridRenderers[grid.X, grid.Y] != null)
		{
			m_meshRenderers[grid.X, grid.Y].enabled = highlight;
			m_gridRenderers[grid.X, grid.Y].Enabled = highlight;
			m_meshRenderers[grid.X, grid.Y].sharedMaterial.color = color;
		}
	}

	public void HighlightByTile(bool highlight, Tile tile)
	{
		HighlightByTile(highlight, tile, new Color(0.4f, 0.7f, 1f, 0.3f));
	}

	public void HighlightByTile(bool highlight, Tile tile, Color color)
	{
		// For non-negative coordinates this is the level tile modulo 4. For example, level tile
		// (9, 6) becomes local tile (1, 2).
		Tile gridTile = new Tile(tile.X - tile.X / 4 * 4, tile.Y - tile.Y / 4 * 4);

		HighlightTile(highlight, gridTile, color);
	}
}
