/*
 * Holds one mech's state during battle and fills it from a menu configuration. MenuToBattleStats
 * copies action points, weapon slots, name and class from a MechStatsMenuClass, and it gets
 * movement cost and armor per body part from MenuAlgorithms. Highlight marks the mech's current
 * tile on the grid of the map part that contains it. The component persists across scene loads.
 */
using UnityEngine;

public class MechStatsBattle : MonoBehaviour
{
    public int m_playerId;
    public int m_maxActionPoints;
    public int m_currentActionPoints;
    public int m_movementCost;
    public int m_gunnery;
    public int m_tilesMoved;
    public int m_tilesJumped;
    public int m_dmgTaken;
    public bool m_stunned;
    public bool m_onRange;
    public bool m_destroyed;
    public bool m_redWarningDone;
    public bool m_yellowWarningDone;
    public WeaponSlot[] m_weaponsSlots = new WeaponSlot[4];
    public bool[] m_weaponSelected = new bool[4];
    public bool[] m_weaponUsed = new bool[4];
    public HitLocation[] m_aimedAt = new HitLocation[4];
    public int m_maxHeadArmor;
    public int m_currentHeadArmor;
    public int m_maxTorsoArmor;
    public int m_currentTorsoArmor;
    public int m_maxArmLefArmor;
    public int m_currentArmLeftArmor;
    public int m_maxArmRightArmor;
    public int m_currentArmRightArmor;
    public int m_maxLegLeftArmor;
    public int m_currentLegLeftArmor;
    public int m_maxLegRightArmor;
    public int m_currentLegRightArmor;

    public string m_buildName = string.Empty;
    public int m_mechType = 1;//Type of Mech defines AR, nothing else
    public int m_curTileX = 0;//Position of the current mech
    public int m_curTileY = 0;
    public Direction m_curDirection;
    public int m_jumpCooldownTurns = 0;
    void Start()
    {
        DontDestroyOnLoad(this); //Be very careful with this
    }

    public void Highlight( bool check )
    {
        Highlight( check, new Color( 1, 1, 1 ) );
    }

    public void Highlight( bool check, Color color )
    {
        GameObject ld = GameObject.FindGameObjectWithTag( "Level" );
        LevelData ldd = ld.GetComponent<LevelData>();

        Tile t = new Tile( m_curTileX, m_curTileY );
        // Tile coordinates are split into a map part and a position inside it. t.X - t.X / 4 * 4
        // is the remainder by 4, so tile (10, 5) becomes local tile (2, 1) within the part found
        // for (10, 5).
        Tile st = new Tile( t.X - t.X / 4 * 4, t.Y - t.Y / 4 * 4 );

        MapPart mp = ldd.GetMapPartByTile( t );
        GridScript sty = mp.Script;
        sty.HighlightTile( check, st, color );

    }
    public void MenuToBattleStats(MechStatsMenuClass menuStats, int playerId)
    {
        m_playerId = playerId;
        m_maxActionPoints = menuStats.m_classInfo.m_actionPoints;
        m_currentActionPoints = m_maxActionPoints;
        m_movementCost = MenuAlgorithms.MovementCost(menuStats);
        m_gunnery = 80;
        m_tilesMoved = 0;
        // The loop is bounded by the source array's length, while the target has four entries.
        // Each slot is copied, so changes during battle leave the menu configuration untouched.
        for (int i = 0; i < menuStats.m_classInfo.m_weaponsSlots.Length; i++)
        {
            m_weaponsSlots[i] = menuStats.m_classInfo.m_weaponsSlots[i].Copy();
        }
        m_buildName = menuStats.m_configName;
        m_mechType = menuStats.m_class;
        // Armor comes from the class template's rating via ClassStats, not from m_classInfo. For
        // class 1 (rating 400) this gives head 20, torso 120, 60 per arm and 70 per leg.
        m_maxHeadArmor = MenuAlgorithms.HeadAR(menuStats);
        m_currentHeadArmor = m_maxHeadArmor;
        m_maxTorsoArmor = MenuAlgorithms.TorsoAR(menuStats);
        m_currentTorsoArmor = m_maxTorsoArmor;
        m_maxArmLefArmor = MenuAlgorithms.ArmAR(menuStats);
        m_currentArmLeftArmor = m_maxArmLefArmor;
        // The right-side limbs take the left-side values, so both arms and both legs start equal.
        m_maxArmRightArmor = m_maxArmLefArmor;
        m_currentArmRightArmor = m_maxArmLefArmor;
        m_maxLegLeftArmor = MenuAlgorithms.LegAR(menuStats);
        m_currentLegLeftArmor = m_maxLegLeftArmor;
        m_maxLegRightArmor = m_maxLegLeftArmor;
        m_currentLegRightArmor = m_maxLegLeftArmor;
    }
}
