/*
 * Runs the turn flow of a two-sided mech battle. Create sets up the players, the level and
 * MovementControl, then starts the first turn pair; after that, EndTurn moves m_turn on and calls
 * StartTurn or StartTurnpair. StartTurn makes the current player's first living mech the active
 * m_object, which the movement and range methods read. CheckEnemiesInRange sets each enemy's
 * m_onRange flag from weapon range, facing angle and line of sight. Update reads those flags to
 * turn a click on an in-range enemy into an open shooting menu.
 */
using System;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

public class ControlObject : MonoBehaviour {
	public GameObject m_object;				// the active mech that is being controlled
	private PathNode[] m_tiles;				// the tiles the structure has available for movement

	public int m_numOfTurnpair = 0;			// which turn pair is it
	public int m_turn = 1;					// whose turn is it
	public int m_playerCount = 2;			// how many players
	/// <summary>
	/// StartTurn increments this and StartTurnpair resets it to 1, so EndTurn can compare it with
	/// m_playerCount to tell when every player has had a turn in the pair.
	/// </summary>
	public int m_nthTurnOfThisPair = 1;		// how many turns have been played on this turn pair

	public bool m_firstTurn = true;			// is this the first turn
	public bool m_turnpairStarted = false;	// has a turnpair started
	public bool m_turnStarted = false;		// has a turn started
	/// <summary>
	/// Update sets this to the clicked enemy's stats, and the three-argument CalculateAngle uses it
	/// as the reference mech, so that overload needs a target chosen first.
	/// </summary>
	public MechStatsBattle m_mechStat;				// The active mechs stat structure

	public LevelData m_levelData;			// the battlefield the game is currently being played on

	public GameObject m_targetedMech;


	/// <summary>
	/// Set when the shooting menu opens; Update clears it once no bullets are in the air and the
	/// main menu is back.
	/// </summary>
	private bool m_shooting = false;

	/// <summary>
	/// Tile under the cursor when Fire1 was pressed; the release only selects a target if it lands
	/// on this same tile.
	/// </summary>
	private Tile m_startTile;

    /// <summary>
    /// Player whose camera angle was last applied; starting at 0 makes the first SetObject call
    /// always set a rotation.
    /// </summary>
    private int m_cameraRotationTurn = 0;

    void Start () {
		Create ();
	}

	public void Create() {
		// create the players
		PlayerData player = GetComponent<PlayerData> ();
		player.InitPlayers ();

		// create the level
		GameObject gameObject = GameObject.FindGameObjectWithTag ("Level");
		m_levelData = gameObject.GetComponent<LevelData> ();
		// InitLevel runs before MovementControl.Create, which is handed this level data.
		m_levelData.InitLevel ();

		// create the game management system
		m_movementControl = GetComponent<MovementControl> ();
		m_movementControl.Create(this, m_levelData);

		// create the polybrush collider
		GameObject[] buildings;
		buildings = GameObject.FindGameObjectsWithTag ("Building");
		foreach (GameObject elem in buildings) {
			BuildingScript bscript = elem.GetComponent<BuildingScript> ();
			bscript.Snap ();
		}

		// start the game
		StartTurnpair ();
	}

	void Update() {
		// Puts the movement grid back only after the last bullet has landed and the shooting menu
		// has closed.
		if (m_shooting && !IsShooting () && ActionGUI.m_mainMenu) {
			m_shooting = false;
			m_movementControl.CheckGrid (true);
		}

		if (!m_movementControl.m_active) {
			// Clicks are ignored while MovementControl is active.
			if(Input.GetButtonDown ("Fire1")) {
				CameraMovement cam = GetComponent<CameraMovement>();

				Vector3 mePos;
				if(cam.ScreenToGround (Input.mousePosition, out mePos, false)) {
					m_startTile = m_levelData.PositionToTile(mePos);
				}
			} else if(Input.GetButtonUp ("Fire1")) {
				CameraMovement cam = GetComponent<CameraMovement>();
				Vector3 mePos;

				if(cam.ScreenToGround (Input.mousePosition, out mePos, false)) {
					// A target can be picked only with an active mech, the main menu showing, and
					// neither turn flag set.
					if(m_object != null && ActionGUI.m_mainMenu && !m_turnpairStarted && !m_turnStarted) {
						Tile tilePos = m_levelData.PositionToTile(mePos);
						MechStatsBattle meStats = m_object.GetComponent<MechStatsBattle>();

						if(tilePos.Equals (m_startTile)) {
							// The player ID is read before meStats is reused as the loop variable
							// for every mech.
							int meID = meStats.m_playerId;

							GameObject[] mechs = GameObject.FindGameObjectsWithTag("Mech");
							foreach (GameObject elem in mechs) {
								meStats = elem.GetComponent<MechStatsBattle>();
                                // Only an enemy that the last CheckEnemiesInRange marked as in
                                // range and that stands on the clicked tile opens the shooting
                                // menu.
                                if (meStats.m_playerId != meID && meStats.m_onRange &&
									meStats.m_curTileX == tilePos.X && meStats.m_curTileY == tilePos.Y) {

                                    SoundHandler sHandler = Camera.mainCamera.GetComponent<SoundHandler>();
                                    sHandler.m_shootingMenuOpen.Play();

									ActionGUI.m_mainMenu = false;

									m_shooting = true;

									// Hides the movement grid while aiming; the shooting block at
									// the top of Update turns it back on.
									m_movementControl.CheckGrid(false);

									ActionGUI.m_aimingAtThisTile = tilePos;
									ActionGUI.m_enemyStats = meStats;

									m_mechStat = meStats;
									m_targetedMech = elem;
									HP hp;
									hp = new HP();
									hp.GetHealtInfoFromBattleStats (meStats);
									DebugGUI.m_enemyHP = hp;
								}
							}
						}
					}
				}
			}
		}
	}

	public void StartTurn() {
		PlayerData pData = GetComponent<PlayerData>();
		PlayerDataClass player = pData.GetPlayer (m_turn);
        MechStatsBattle stats;

        int ctr = 0;
        // Every mech of the player is reset, destroyed ones included. Only the first living one
        // becomes the active mech.
        for (int i = 0; i < player.MechCount; i++) {

            stats = player.Mechs[i].GetComponent<MechStatsBattle>();

            if (ctr == 0 && !stats.m_destroyed) {
                SetObject(player.Mechs[i]);
                // Stores the 1-based index, so 0 still means no living mech was found.
                ctr = i + 1;
            }

            stats.m_dmgTaken = 0;

            if (stats.m_jumpCooldownTurns > 0) {
                stats.m_jumpCooldownTurns--;
            }

            if (stats.m_stunned) {
                // A stunned mech gets 80% of its action points, truncated: 10 gives 8, 7 gives
                // 5.6, stored as 5.
                stats.m_currentActionPoints = (int)((float)stats.m_maxActionPoints * 0.8f);
                stats.m_stunned = false;
            }
            else {
                stats.m_currentActionPoints = stats.m_maxActionPoints;
            }

            stats.m_tilesMoved = 0;
            stats.m_tilesJumped = 0;

            for (int j = 0; j < stats.m_weaponUsed.Length; j++) {
                stats.m_weaponUsed[j] = false;
            }

        }
        if (ctr == 0) {
            Debug.LogError("No living mechs! ControlObject.StartTurn()");
        }

        // If no mech was alive, m_object still holds the previous active mech.
        stats = m_object.GetComponent<MechStatsBattle>();
        m_movementControl.CheckGrid(true);

		CheckEnemiesInRange(true);

        // Passes the 1-based index of the active mech to the GUI.
        ActionGUI.m_currentMech = ctr;

		m_nthTurnOfThisPair ++;

		m_turnStarted = true;

		DebugGUI.m_enemyHP = new HP();
		DebugGUI.m_enemyHP.Init ();
		DebugGUI.m_currentMechHP.GetHealtInfoFromBattleStats(stats);
		DebugGUI.m_movedTiles = 0;
		DebugGUI.m_jumpedTiles = 0;
	}

	public void StartTurnpair() {
		m_nthTurnOfThisPair = 1;
		m_numOfTurnpair ++;
		if (m_firstTurn == true) {
			// With int arguments Random.Range returns 0 to 99, so below 50 gives each player an
			// even chance to go first.
			float tmp = UnityEngine.Random.Range(0, 100);
			m_firstTurn = false;
			if(tmp < 50) {
				m_turn = 1;
			} else {
				m_turn = 2;
			}
		} else if (m_turn > 2) {
			m_turn = 1;
		}
		StartTurn();
		// StartTurn sets m_turnStarted and increments m_nthTurnOfThisPair, so both are reset here:
		// a pair's opening turn ends with m_turnStarted false and the counter at 1.
		m_turnStarted = false;
		m_turnpairStarted = true;
		m_nthTurnOfThisPair = 1;
	}

	public bool IsMoving() {
		MoveToTile stats = m_object.GetComponent<MoveToTile> ();
        return stats.m_moving || stats.m_jumping;
	}

	public bool IsShooting() {
		return ShootingScript.m_bulletsInAir > 0;
	}

	public void EndTurn() {
        m_movementControl.m_jumpMode = false;

        // While the active mech is still moving or jumping, the turn does not end; only jump mode
        // is turned off.
        if (!IsMoving ()) {
			m_turn ++;
            if (m_turn > m_playerCount) {
                m_turn = 1;
            }

			m_movementControl.Clear ();

			// start the pair again
			if(m_nthTurnOfThisPair >= m_playerCount) {
				StartTurnpair();
			} else {
				StartTurn();
			}
		}
	}

	public void SetObject(GameObject a_obj) {
        m_movementControl.m_jumpMode = false;
        if (a_obj != null) {
            MechStatsBattle stats = a_obj.GetComponent<MechStatsBattle>();
            if (!stats.m_destroyed) {
                m_object = a_obj;
                CameraMovement cam = GetComponent<CameraMovement>();
                cam.TargetTo(m_object.transform);
                // The camera angle changes only when the player changes: player 1 gets 45 degrees
                // and any other player gets -135 degrees. Switching mechs within the same turn
                // keeps the current angle.
                if(m_turn != m_cameraRotationTurn) {
                    m_cameraRotationTurn = m_turn;
                    cam.SetTargetRotation(m_turn == 1 ? 45f : -135f);
                }
            }
        }
    }

	public void StartMoving() {

		MechStatsBattle Stats = m_object.GetComponent<MechStatsBattle> ();
		Tile mechPosFrom = new Tile (Stats.m_curTileX, Stats.m_curTileY);

		// Clears the tile's occupant before the mech leaves, so its old tile no longer counts as
		// taken.
		m_levelData.GetTileData (mechPosFrom).MechInTile = null;

		Stats.Highlight (false);

		m_movementControl.CheckGrid (false);

		MoveToTile move = m_object.GetComponent<MoveToTile> ();
		move.UnlockMovement ();
	}

	public void EndMoving() {

		MechStatsBattle stats = m_object.GetComponent<MechStatsBattle> ();
		DebugGUI.m_movedTiles = stats.m_tilesMoved;
		DebugGUI.m_jumpedTiles = stats.m_tilesJumped;
		SnapToGrid Script = m_object.GetComponent<SnapToGrid> ();
		Script.Snap();

		m_movementControl.CheckGrid (true);

		CheckEnemiesInRange (true);

		MoveToTile move = m_object.GetComponent<MoveToTile> ();
		// Locks movement again after the mech has snapped and the grid and enemy highlights have
		// been refreshed.
		move.LockMovement ();

		m_movementControl.m_jumpMode = false;
	}

	public void CheckEnemiesInRange(bool check) {
		MechStatsBattle BattleStats = m_object.GetComponent<MechStatsBattle> ();
        MechStatsBattle EnemyStats;

        // If no weapon can be used, the range stays at min 10000 and max 0, and no enemy can fall
        // in range.
        int minRange = 10000;
        int maxRange = 0;
        for (int i = 0; i < 4; i++) {
            // A slot with an empty weapon name counts as empty. Four slots are read here.
            if (BattleStats.m_weaponsSlots[i].m_weapon.m_name.Length > 0) {
                bool weaponCheck = false;
                // An arm weapon counts only while that arm still has armor. Weapons in other slots
                // always count.
                if(BattleStats.m_weaponsSlots[i].m_slotLocation == (int)SlotLocation.LEFT_ARM && BattleStats.m_currentArmLeftArmor > 0) {
                    weaponCheck = true;
                } else if(BattleStats.m_weaponsSlots[i].m_slotLocation == (int)SlotLocation.RIGHT_ARM && BattleStats.m_currentArmRightArmor > 0) {
                    weaponCheck = true;
                } else if(BattleStats.m_weaponsSlots[i].m_slotLocation != (int)SlotLocation.LEFT_ARM && BattleStats.m_weaponsSlots[i].m_slotLocation != (int)SlotLocation.RIGHT_ARM) {
                    weaponCheck = true;
                }

                if(weaponCheck) {
                    minRange = Mathf.Min(minRange, BattleStats.m_weaponsSlots[i].m_weapon.m_minRange);
                    maxRange = Mathf.Max(maxRange, BattleStats.m_weaponsSlots[i].m_weapon.m_longRange);
                }
            }
        }

		Tile myTile = new Tile (BattleStats.m_curTileX, BattleStats.m_curTileY);
		int myPlayerID = BattleStats.m_playerId;

		GameObject[] mechs = GameObject.FindGameObjectsWithTag ("Mech");
		foreach (GameObject elem in mechs) {
			EnemyStats = elem.GetComponent<MechStatsBattle>();
			// Destroyed mechs are skipped, so their highlight and m_onRange flag stay as they
			// were.
			if (!EnemyStats.m_destroyed) {
				if (EnemyStats.m_playerId != myPlayerID) {
					float angle = 0f;
					CalculateAngle(BattleStats, EnemyStats, ref angle);
					Tile enemyTile = new Tile(EnemyStats.m_curTileX, EnemyStats.m_curTileY);
					int distance = Tile.GetDistance(myTile, enemyTile);
					// The minimum range is exclusive and the maximum inclusive. For example, with
					// weapons of range 1-5 and 2-8, the range is min 1 and max 8, so distances 2
					// through 8 qualify. The enemy must also be less than 135 degrees from the
					// mech's facing.
					if (distance > minRange && distance <= maxRange && angle < 135f) {
						System.Collections.Generic.List<Tile> line = new System.Collections.Generic.List<Tile>();
						Algorithm.GetLine(line, myTile, enemyTile);
						// Traces the tile line between the two mechs; a result of 0 from CanHit
						// means the shot is blocked.
						byte success = Algorithm.CanHit (m_levelData, line, myTile, enemyTile);

						if(success > 0) {
							EnemyStats.Highlight(true, new Color(1f, 0f, 0f, 0.9f));
							EnemyStats.m_onRange = true;
						} else {
							EnemyStats.Highlight(false);
							EnemyStats.m_onRange = false;
						}
					} else {
						EnemyStats.Highlight(false);
						EnemyStats.m_onRange = false;
					}
				} else {
					// The active mech is highlighted blue and its allies are unhighlighted. Allies
					// are never marked as in range.
					if (elem == m_object) {
				        EnemyStats.Highlight(true, new Color(0f, 0f, 1f, 0.9f));
					} else {
						EnemyStats.Highlight(false);
					}
					EnemyStats.m_onRange = false;
				}
			}
		}
	}

    /// <summary>
    /// Measures myStats' position against the facing of m_mechStat rather than its own. For
    /// example, if m_mechStat is at (5,5) facing Front (+Y) and myStats is at (6,4), the offset is
    /// (1,-1) and the angle is 135, so side becomes Right. Angles of 90 or less, or above 150, give
    /// None.
    /// </summary>
    public void CalculateAngle(MechStatsBattle myStats, ref float angle, ref Direction side) {
        Vector3 forward;
        switch (m_mechStat.m_curDirection) {
            case Direction.Front:
                forward = new Vector3(0, 0, 1);
                break;

            case Direction.Back:
                forward = new Vector3(0, 0, -1);
                break;

            case Direction.Left:
                forward = new Vector3(-1, 0, 0);
                break;

            case Direction.Right:
                forward = new Vector3(1, 0, 0);
                break;

            default:
                forward = new Vector3(0, 0, 1);
                break;
        }
        Vector2 fw = new Vector2(forward.x, forward.z);
        Vector2 point = new Vector2(
            (float)(myStats.m_curTileX - m_mechStat.m_curTileX),
            (float)(myStats.m_curTileY - m_mechStat.m_curTileY));
        angle = Vector2.Angle(fw, point);
        if (angle > 90 && angle <= 150) {
            switch (m_mechStat.m_curDirection) {
                case Direction.Front:
                    if (myStats.m_curTileX > m_mechStat.m_curTileX) {
                        side = Direction.Right;
                    }
                    else {
                        side = Direction.Left;
                    }
                    break;
                case Direction.Back:
                    if (myStats.m_curTileX > m_mechStat.m_curTileX) {
                        side = Direction.Left;
                    }
                    else {
                        side = Direction.Right;
                    }
                    break;
                case Direction.Left:
                    if (myStats.m_curTileY > m_mechStat.m_curTileY) {
                        side = Direction.Right;
                    }
                    else {
                        side = Direction.Left;
                    }
                    break;
                case Direction.Right:
                    if (myStats.m_curTileY > m_mechStat.m_curTileY) {
                        side = Direction.Left;
                    }
                    else {
                        side = Direction.Right;
                    }
                    break;
                default:
                    side = Direction.None;
                    break;
            }
        }
        else {
            side = Direction.None;
        }
    }

    /// <summary>
    /// Gives the unsigned angle, 0 to 180, between myStats' facing and the direction to the enemy.
    /// Tile Y lines up with world Z, so Front is +Y. An enemy at offset (1,-1) from a mech facing
    /// Front gives 135.
    /// </summary>
    public void CalculateAngle(MechStatsBattle myStats, MechStatsBattle enemyStats, ref float angle) {
        Vector3 forward;
        switch (myStats.m_curDirection) {
            case Direction.Front:
                forward = new Vector3(0, 0, 1);
                break;

            case Direction.Back:
                forward = new Vector3(0, 0, -1);
                break;

            case Direction.Left:
                forward = new Vector3(-1, 0, 0);
                break;

            case Direction.Right:
                forward = new Vector3(1, 0, 0);
                break;

            default:
                forward = new Vector3(0, 0, 1);
                break;
        }
        Vector2 fw = new Vector2(forward.x, forward.z);
        Vector2 point = new Vector2(
            (float)(enemyStats.m_curTileX - myStats.m_curTileX),
            (float)(enemyStats.m_curTileY - myStats.m_curTileY));
        angle = Vector2.Angle(fw, point);
    }
	/// <summary>
	/// Assigned in Create, so the methods that use it need Create to have run first.
	/// </summary>
	public MovementControl m_movementControl;

}
