/*
 * Holds the maximum and current armor of six body parts, copied from a mech's battle stats so the
 * debug overlay can show current/max per part. Because it is a struct, each assignment copies it,
 * so a stored HP stays a snapshot until GetHealtInfoFromBattleStats is called on it again.
 */
using UnityEngine;

public struct HP
{
    public int MaxHeadArmor;
    public int CurrentHeadArmor;
    public int MaxTorsoArmor;
    public int CurrentTorsoArmor;
    public int MaxArmLefArmor;
    public int CurrentArmLeftArmor;
    public int MaxArmRightArmor;
    public int CurrentArmRightArmor;
    public int MaxLegLeftArmor;
    public int CurrentLegLeftArmor;
    public int MaxLegRightArmor;
    public int CurrentLegRightArmor;

    /// <summary>
    /// Resets all armor values to zero
    /// </summary>
    public void Init()
    {
        // Zero is also the default value of a new HP, so this matters only for clearing an
        // instance that was filled before.
        MaxHeadArmor = 0;
        CurrentHeadArmor = 0;
        MaxTorsoArmor = 0;
        CurrentTorsoArmor = 0;
        MaxArmLefArmor = 0;
        CurrentArmLeftArmor = 0;
        MaxArmRightArmor = 0;
        CurrentArmRightArmor = 0;
        MaxLegLeftArmor = 0;
        CurrentLegLeftArmor = 0;
        MaxLegRightArmor = 0;
        CurrentLegRightArmor = 0;
    }

    /// <summary>
    /// Copies the armor values from the given battle stats
    /// </summary>
    /// <param name="battleStats"> the battle stats of the mech </param>
    public void GetHealtInfoFromBattleStats(MechStatsBattle battleStats)
    {
        // The methods change this instance, so calling them on a copy, such as one read out of a
        // property, updates only that copy.
        MaxHeadArmor = battleStats.m_maxHeadArmor;
        CurrentHeadArmor = battleStats.m_currentHeadArmor;
        MaxTorsoArmor = battleStats.m_maxTorsoArmor;
        CurrentTorsoArmor = battleStats.m_currentTorsoArmor;
        MaxArmLefArmor = battleStats.m_maxArmLefArmor;
        CurrentArmLeftArmor = battleStats.m_currentArmLeftArmor;
        MaxArmRightArmor = battleStats.m_maxArmRightArmor;
        CurrentArmRightArmor = battleStats.m_currentArmRightArmor;
        MaxLegLeftArmor = battleStats.m_maxLegLeftArmor;
        CurrentLegLeftArmor = battleStats.m_currentLegLeftArmor;
        MaxLegRightArmor = battleStats.m_maxLegRightArmor;
        CurrentLegRightArmor = battleStats.m_currentLegRightArmor;
    }
}
