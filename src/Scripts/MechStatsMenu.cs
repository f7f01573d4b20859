using UnityEngine;

//This deals with changes on the mech configuration, gets the mech class pointer
//Each mech will have an individual instance of this class
//MENU STATS ALWAYS COMPLETELY SET A MECH. They are blank slate for creating/configuring a mech
//BATTLE STATS apply/start the mech. They define movement, gunnery, targets, missiles tares, etc

/// <summary>
/// Ok, so lets explain this for future me. 
///     Everything that is on the screen, when building mechs in a "Gunsmith" mode, has a corresponding MechStatsMenu.
///     The method that deals with the artwork to update work produces this, by changing the values to this object (we had a copy as a const, that we can change to fix problems), and copies the values to the actual corresponding mech
/// Now, when battle starts, each mech starts off with this stats that you see. 
///     For example, it takes into account the weights of every weapon to determine to total weight of the thing, thus being able to provide the movement value
/// When that happens, you copy the values from one structure to the other, with your freedom in design, the structure for MovementStats contains values selected by this one.
///     For example, you may not create new weapon slot at level of GUI, thus, there is no need to add it into battlestats, but there is for tares...
///     Now, whatever you do to this class, you need appropriate Algorithms to do it in this class
/// </summary>
public class MechStatsMenu : MonoBehaviour
{

}
/// <summary>
/// Holds one mech configuration. m_configName stays "Empty" for an unused one, and CalculateMechBV
/// scores such a configuration as 0.
/// </summary>
public class MechStatsMenuClass
{
    public int m_class;                            //Class is a blueprint for a specific mech, defines armor count(affects HP), power(affects movement), structures for internals to carry weapons and their distribution over the body.
    public int m_totalWeight;                      //This affects movement
    public MechType m_classInfo;
    public bool m_inUse;
    public string m_configName = "Empty";

    /// <summary>
    /// Deep-copies m_classInfo, so edits to the copy's class data and slots do not reach the
    /// original. m_classInfo must not be null, or this throws.
    /// </summary>
    public MechStatsMenuClass Copy()
    {
        MechStatsMenuClass menuStats = new MechStatsMenuClass()
        {
            m_class = m_class,
            m_classInfo = m_classInfo.Copy(),
            m_configName = m_configName,
            m_inUse = m_inUse,
            m_totalWeight = m_totalWeight
        };
        return menuStats;
    }
}
