// The weapons that the Lobby scene's WeaponList held, as plain data. The ready builds of LobbyGUINew install
// PrimaryWeapons 1 and 13 and SecondaryWeapons 5 into missile slots, PrimaryWeapons 5, 8, 9, 10, 11 and
// SecondaryWeapons 1 and 6 into direct slots (which take DIRECT or ENERGY).
using UnityEngine;

/// <summary>
/// Builds the weapon tables as new arrays on each call. Their order is the index the lobby builds
/// refer to, so reordering entries changes which weapon each build gets.
/// </summary>
static class Weapons
{
    /// <summary>
    /// Arguments are positional. Autocannon's 8, 14, 3, 4, 0, 4, 8, 5, 25, 2, 0.6, 0.5 are min and
    /// max damage, fire rate, weight, min, short and long range, attack bonus, AP cost, range
    /// modifier, fire time in seconds and scatter.
    /// </summary>
    static WeaponStruct W(string name, string abbrv, SlotType type, int minDmg, int maxDmg, int fireRate, int weight,
        int minRange, int shortRange, int longRange, int attackBonus, int apCost, int rangeModifier, float fireTime, float scatter)
    {
        // Grade, projectile and icon are left unset here; Assets.MakeWeapons fills them in.
        return new WeaponStruct
        {
            m_name = name, m_abbrv = abbrv, m_weaponType = type, m_minDmg = minDmg, m_maxDmg = maxDmg, m_fireRate = fireRate,
            m_weight = weight, m_minRange = minRange, m_shortRange = shortRange, m_longRange = longRange,
            m_attackBonus = attackBonus, m_apCost = apCost, m_rangeModifier = rangeModifier, m_fireTimeInSeconds = fireTime,
            m_scatterVal = scatter
        };
    }

    // Homing missiles fan out between the arc limits, given as (cosine of the angle, sign).
    static WeaponStruct Homing(WeaponStruct w, float upper, float lower, float speed, float turning, float dirLength)
    {
        // Only the x of each limit carries the angle, and y is always 1. For Artemis, 80 degrees
        // gives an x of about 0.17 and 60 degrees gives 0.5.
        w.m_missileArcUpperLimit = new Vector2(Mathf.Cos(upper * Mathf.Deg2Rad), 1);
        w.m_missileArcLowerLimit = new Vector2(Mathf.Cos(lower * Mathf.Deg2Rad), 1);
        // Only the three homing entries set these missile fields; every other weapon leaves them
        // at their defaults.
        w.m_missileSpeed = speed;
        w.m_missileMaxTurningAngle = turning;
        w.m_missileDirVectorLengthFromMech = dirLength;
        return w;
    }

    /// <summary>
    /// 14 entries. Index 1, LRM-10, and index 13, Seeker Pod, are missile weapons, while 5, 8, 9,
    /// 10 and 11 are all ENERGY or DIRECT, as direct slots need.
    /// </summary>
    public static WeaponStruct[] Primary()
    {
        return new WeaponStruct[]
        {
            W("Autocannon", "AC", SlotType.BALLISTIC, 8, 14, 3, 4, 0, 4, 8, 5, 25, 2, 0.6f, 0.5f),
            W("LRM-10", "LRM", SlotType.MISSILE, 4, 8, 5, 5, 2, 6, 12, 0, 30, 1, 1.0f, 1.0f),
            W("Gauss Rifle", "GR", SlotType.BALLISTIC, 30, 40, 1, 7, 1, 6, 10, 10, 35, 1, 0.1f, 0.2f),
            W("Swarm Rack", "SWR", SlotType.MISSILE_SWARM, 3, 6, 8, 5, 1, 4, 9, 0, 30, 2, 1.2f, 1.5f),
            W("Heavy Laser", "HL", SlotType.ENERGY, 20, 28, 1, 5, 0, 5, 9, 10, 30, 2, 0.1f, 0.2f),
            W("Particle Cannon", "PPC", SlotType.ENERGY, 18, 26, 1, 6, 1, 6, 10, 5, 30, 1, 0.1f, 0.2f),
            Homing(W("Artemis Homing", "ART", SlotType.MISSILE_HOMING, 5, 9, 4, 6, 2, 7, 12, 15, 35, 1, 1.0f, 0.5f), 80, 60, 40, 30, 10),
            W("Rotary Cannon", "RAC", SlotType.BALLISTIC, 3, 6, 10, 5, 0, 3, 7, 0, 30, 3, 1.0f, 1.0f),
            W("Pulse Laser", "PL", SlotType.ENERGY, 6, 10, 3, 4, 0, 4, 8, 15, 25, 2, 0.5f, 0.3f),
            W("Rail Driver", "RD", SlotType.DIRECT, 25, 35, 1, 6, 1, 7, 11, 5, 35, 1, 0.1f, 0.1f),
            W("Heavy Autolaser", "HAL", SlotType.DIRECT, 7, 12, 3, 5, 0, 5, 9, 5, 30, 2, 0.6f, 0.4f),
            W("Plasma Lance", "PLA", SlotType.ENERGY, 22, 30, 1, 5, 0, 4, 8, 10, 30, 2, 0.1f, 0.2f),
            W("Hellfire Rack", "HFR", SlotType.MISSILE_SWARM, 4, 7, 6, 6, 2, 5, 10, 0, 30, 2, 1.0f, 1.5f),
            Homing(W("Seeker Pod", "SKR", SlotType.MISSILE_HOMING, 6, 10, 3, 5, 2, 7, 12, 15, 30, 1, 0.8f, 0.5f), 70, 50, 40, 30, 10),
        };
    }

    /// <summary>
    /// 7 entries. Index 5, Streak SRM, is a missile weapon, while 1, Small Laser, is ENERGY and 6,
    /// Machine Gun, is DIRECT.
    /// </summary>
    public static WeaponStruct[] Secondary()
    {
        return new WeaponStruct[]
        {
            W("Light Autocannon", "LAC", SlotType.BALLISTIC, 5, 9, 3, 2, 0, 4, 7, 5, 15, 2, 0.5f, 0.5f),
            W("Small Laser", "SL", SlotType.ENERGY, 8, 12, 1, 1, 0, 3, 6, 15, 10, 3, 0.1f, 0.2f),
            W("SRM-4", "SRM", SlotType.MISSILE, 5, 9, 4, 2, 0, 3, 7, 5, 15, 2, 0.6f, 1.0f),
            W("Micro Swarm", "MSW", SlotType.MISSILE_SWARM, 2, 4, 6, 2, 0, 3, 6, 0, 15, 3, 0.8f, 1.5f),
            W("Flamer", "FL", SlotType.DIRECT, 6, 10, 2, 1, 0, 2, 4, 20, 10, 4, 0.4f, 0.3f),
            Homing(W("Streak SRM", "STK", SlotType.MISSILE_HOMING, 5, 8, 2, 2, 0, 4, 8, 20, 15, 2, 0.5f, 0.5f), 70, 50, 40, 30, 8),
            W("Machine Gun", "MG", SlotType.DIRECT, 2, 4, 6, 1, 0, 3, 6, 10, 10, 3, 0.6f, 0.6f),
        };
    }
}
