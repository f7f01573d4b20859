/*
 * Static formulas that turn configuration data into numbers. They give a battle value per weapon
 * and per mech, armor per body part as a share of the class armor rating, and movement cost from
 * total weight.
 */
using UnityEngine;

public class MenuAlgorithms : MonoBehaviour
{
    public static int CalculateWeaponBV(WeaponStruct weapon)
    {
        float num1 = ((float)weapon.m_minDmg + (float)weapon.m_maxDmg) / 2 * weapon.m_fireRate * 1.5f;

        float num2 = -weapon.m_minRange * 5 + weapon.m_longRange * 2.5f + weapon.m_attackBonus - weapon.m_rangeModifier * 3;
        float num3 = -weapon.m_weight * 1.5f - weapon.m_apCost;

        // Adding 0.999 before the int cast rounds up a positive fraction. Take damage 2 to 4, fire
        // rate 2, long range 6, weight 3 and AP cost 10, with the rest 0: 9 + 15 - 14.5 = 9.5,
        // times 1.5 is 14.25, and 15.249 truncates to 15.
        return (int)((num1 + num2 + num3) * 1.5f + 0.999f);
    }
    public static int CalculateMechBV(MechStatsMenuClass mech)
    {
        if (mech.m_configName == "Empty")
        {
            return 0;
        }

        int BV1 = 0, BV2 = 0, BV3 = 0, BV4 = 0;

        // Slot 0 counts when its weapon has a name, and the other three count when their status is
        // not NOT_IN_USE.
        if (mech.m_classInfo.m_weaponsSlots[0].m_weapon.m_name != string.Empty)
        {
            BV1 = CalculateWeaponBV(mech.m_classInfo.m_weaponsSlots[0].m_weapon);
        }
        if (mech.m_classInfo.m_weaponsSlots[1].m_slotStatus != (int)SlotStatus.NOT_IN_USE)
        {
            BV2 = CalculateWeaponBV(mech.m_classInfo.m_weaponsSlots[1].m_weapon);
        }
        if (mech.m_classInfo.m_weaponsSlots[2].m_slotStatus != (int)SlotStatus.NOT_IN_USE)
        {
            BV3 = CalculateWeaponBV(mech.m_classInfo.m_weaponsSlots[2].m_weapon);
        }
        if (mech.m_classInfo.m_weaponsSlots[3].m_slotStatus != (int)SlotStatus.NOT_IN_USE)
        {
            BV4 = CalculateWeaponBV(mech.m_classInfo.m_weaponsSlots[3].m_weapon);
        }
        // The base is half the sum of action points and 1.5 times armor, so class 1 gives (180 +
        // 600) / 2 = 390 before the weapon values are added.
        return (int)((mech.m_classInfo.m_actionPoints + mech.m_classInfo.m_armorRating * 1.5f) / 2 + (BV1 + BV2 + BV3 + BV4));
    }

    public static int HeadAR(MechStatsMenuClass mech)
    {
        return (int)(MechClass.ClassStats(mech.m_class).m_armorRating * 0.05f);
    }
    public static int TorsoAR(MechStatsMenuClass mech)
    {
        return (int)(MechClass.ClassStats(mech.m_class).m_armorRating * 0.3f);
    }
    public static int ArmAR(MechStatsMenuClass mech) //Both arms have the same AR for the time being
    {
        return (int)(MechClass.ClassStats(mech.m_class).m_armorRating * 0.15f);
    }
    public static int LegAR(MechStatsMenuClass mech)//Both legs have the same AR for the time being
    {
		return (int)(MechClass.ClassStats(mech.m_class).m_armorRating * 0.175f);
    }
    public static int MovementCost(MechStatsMenuClass mech)
    {
        // Integer division drops the odd unit of weight, so both 6 and 7 give 13.
        return 10 + mech.m_totalWeight / 2;        // Bellow zero weight constant, increase over the constant for each multiple of 2
    }
}
