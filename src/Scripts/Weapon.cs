/*
 * Weapon attaches weapon data to a GameObject, and WeaponStruct is that data. WeaponStruct is
 * marked Serializable so Unity can store and edit it as part of the component. Its Copy is the
 * last step in the chain from MechType through WeaponSlot to WeaponStruct.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public WeaponStruct	m_data;
}
[System.Serializable]
public class WeaponStruct
{
    public int m_minDmg;
    /// <summary>
    /// CalculateWeaponBV takes the mean of this and the minimum, multiplied by the fire rate.
    /// </summary>
    public int m_maxDmg; //Damage per rocket or ammo item...
    public int m_fireRate;
    public int m_weight;//Tons of weigth
    public int m_minRange;//role out damage
    public int m_shortRange;//normal damage
    public int m_longRange;//weaker damage
    public int m_attackBonus;//to Hit Probability
    public int m_apCost;//AP cost per shooting
    public int m_rangeModifier;//To hit probability per tile, a negative modifier provides bonus for out of ranged tiles.
    public SlotType m_weaponType;
    public SlotStatus m_weaponGrade;
    public string m_name;
    public string m_abbrv;
    public float m_fireTimeInSeconds;
    public Texture2D m_icon;

    public Vector2 m_missileArcUpperLimit;
    public Vector2 m_missileArcLowerLimit;
    public float m_missileDirVectorLengthFromMech;

    public float m_missileSpeed;
    public float m_missileMaxTurningAngle;
    public GameObject m_projectile;	//auto-fire prefab object
    public float m_scatterVal;

    /// <summary>
    /// Copies all 23 fields. Afterwards the numbers, strings and Vector2 values are independent of
    /// the source, but the icon texture and the projectile prefab are the same objects the source
    /// refers to.
    /// </summary>
    public WeaponStruct Copy()
    {
        WeaponStruct weap = new WeaponStruct()
        {
            m_minDmg = m_minDmg,
            m_maxDmg = m_maxDmg,
            m_fireRate = m_fireRate,
            m_weight = m_weight,
            m_minRange = m_minRange,
            m_longRange = m_longRange,
            m_shortRange = m_shortRange,
            m_attackBonus = m_attackBonus,
            m_apCost = m_apCost,
            m_rangeModifier = m_rangeModifier,
            m_weaponType = m_weaponType,
            m_weaponGrade = m_weaponGrade,
            m_name = m_name,
            m_fireTimeInSeconds = m_fireTimeInSeconds,
            m_missileArcUpperLimit = m_missileArcUpperLimit,
            m_missileArcLowerLimit = m_missileArcLowerLimit,
            m_missileDirVectorLengthFromMech = m_missileDirVectorLengthFromMech,
            m_missileSpeed = m_missileSpeed,
            m_missileMaxTurningAngle = m_missileMaxTurningAngle,

            m_projectile = m_projectile,
            m_scatterVal = m_scatterVal,
            m_abbrv = m_abbrv,
            m_icon = m_icon
        };
        return weap;
    }
}
