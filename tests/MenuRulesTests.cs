/*
 * Checks MenuAlgorithms' battle values, armour split and movement cost, and how MechStatsBattle
 * takes over a build. Build copies a class's stats into a MechStatsMenuClass weighing only its
 * chassis, and tests then write copied weapons into its slots.
 */
using UnityEngine;
using Xunit;

public class MenuRulesTests
{
    static WeaponStruct W(string name, int minDmg, int maxDmg, int fireRate, int weight, int minRange, int longRange, int attackBonus, int apCost, int rangeModifier)
    {
        return new WeaponStruct
        {
            m_name = name, m_minDmg = minDmg, m_maxDmg = maxDmg, m_fireRate = fireRate, m_weight = weight, m_minRange = minRange,
            m_longRange = longRange, m_attackBonus = attackBonus, m_apCost = apCost, m_rangeModifier = rangeModifier
        };
    }

    static readonly WeaponStruct SmallLaser = W("Small Laser", 8, 12, 1, 1, 0, 6, 15, 10, 3);
    static readonly WeaponStruct HeavyAutolaser = W("Heavy Autolaser", 7, 12, 3, 5, 0, 9, 5, 30, 2);

    static MechStatsMenuClass Build(int type, string name)
    {
        MechClass.Init();
        // Copy keeps the slot writes below on this build instead of on the MechType that
        // ClassStats returns.
        MechType info = MechClass.ClassStats(type).Copy();
        return new MechStatsMenuClass { m_class = type, m_classInfo = info, m_configName = name, m_totalWeight = info.m_chassisWeight };
    }

    [Fact]
    public void WeaponBattleValueAveragesDamageExactlyAndRoundsUp()
    {
        Assert.Equal(37, MenuAlgorithms.CalculateWeaponBV(SmallLaser));
        // Its damage range 7..12 averages 9.5, so this case has a non-whole average; the default
        // struct scores 0.
        Assert.Equal(41, MenuAlgorithms.CalculateWeaponBV(HeavyAutolaser));
        Assert.Equal(0, MenuAlgorithms.CalculateWeaponBV(new WeaponStruct()));
    }

    [Fact]
    public void MechBattleValueIsHalfOfApPlusOneAndAHalfArmourPlusItsWeapons()
    {
        MechStatsMenuClass mech = Build(1, "Test");
        Assert.Equal(390, MenuAlgorithms.CalculateMechBV(mech));
        mech.m_classInfo.m_weaponsSlots[0].m_weapon = HeavyAutolaser.Copy();
        mech.m_classInfo.m_weaponsSlots[2].m_weapon = SmallLaser.Copy();
        // Weapon values add on top of the bare class 1 score: 390 + 41 + 37 = 468.
        Assert.Equal(390 + 41 + 37, MenuAlgorithms.CalculateMechBV(mech));
        mech.m_configName = "Empty";
        // The name Empty alone drops the value to 0, with both weapons still in place.
        Assert.Equal(0, MenuAlgorithms.CalculateMechBV(mech));
    }

    [Fact]
    public void ArmourSplitsOverTheBodyAndMovementCostGrowsWithHalfTheWeight()
    {
        MechStatsMenuClass mech = Build(1, "Test");
        // Both classes keep head:torso:arm:leg at 1:6:3:3.5; for class 4 the leg share 29 × 3.5 =
        // 101.5 comes out as 101.
        Assert.Equal(new[] { 20, 120, 60, 70 }, new[] { MenuAlgorithms.HeadAR(mech), MenuAlgorithms.TorsoAR(mech), MenuAlgorithms.ArmAR(mech), MenuAlgorithms.LegAR(mech) });
        mech = Build(4, "Test");
        Assert.Equal(new[] { 29, 174, 87, 101 }, new[] { MenuAlgorithms.HeadAR(mech), MenuAlgorithms.TorsoAR(mech), MenuAlgorithms.ArmAR(mech), MenuAlgorithms.LegAR(mech) });
        Assert.Equal(16, MenuAlgorithms.MovementCost(mech));
        mech.m_totalWeight = 13;
        // Cost holds at 16 for weight 13 and turns 17 at 14, as integer halving gives 6 then 7.
        Assert.Equal(16, MenuAlgorithms.MovementCost(mech));
        mech.m_totalWeight = 14;
        Assert.Equal(17, MenuAlgorithms.MovementCost(mech));
    }

    [Fact]
    public void MenuToBattleStatsFillsTheMechFromItsBuildWithItsOwnWeapons()
    {
        MechStatsMenuClass build = Build(4, "Brick");
        build.m_classInfo.m_weaponsSlots[2].m_weapon = SmallLaser.Copy();
        build.m_totalWeight += 1;
        MechStatsBattle mech = new GameObject("Mech").AddComponent<MechStatsBattle>();
        mech.MenuToBattleStats(build, 2);

        // Player id and build name come from the arguments, both AP values start at 140, and the
        // added weight still leaves movement cost 16.
        Assert.Equal(new object[] { 2, "Brick", 4, 140, 140, 16 },
            new object[] { mech.m_playerId, mech.m_buildName, mech.m_mechType, mech.m_maxActionPoints, mech.m_currentActionPoints, mech.m_movementCost });
        // Each arm and each leg gets the one ArmAR or LegAR value of the build, 87 and 101.
        Assert.Equal(new[] { 29, 174, 87, 87, 101, 101 }, new[] { mech.m_currentHeadArmor, mech.m_currentTorsoArmor,
            mech.m_currentArmLeftArmor, mech.m_currentArmRightArmor, mech.m_currentLegLeftArmor, mech.m_currentLegRightArmor });
        Assert.Equal(new[] { 29, 174, 87, 87, 101, 101 }, new[] { mech.m_maxHeadArmor, mech.m_maxTorsoArmor,
            mech.m_maxArmLefArmor, mech.m_maxArmRightArmor, mech.m_maxLegLeftArmor, mech.m_maxLegRightArmor });

        // Renaming the build's weapon afterwards leaves the mech's weapon unchanged, so the mech
        // holds its own copy.
        build.m_classInfo.m_weaponsSlots[2].m_weapon.m_name = "Changed";
        Assert.Equal("Small Laser", mech.m_weaponsSlots[2].m_weapon.m_name);
        Assert.Equal((int)SlotStatus.SECONDARY, mech.m_weaponsSlots[2].m_slotStatus);
    }
}
