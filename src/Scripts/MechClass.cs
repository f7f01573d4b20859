/*
 * Builds five fixed mech class templates once and hands them out by number. Init fills five static
 * MechType objects with action points, armor rating, chassis weight and four WeaponSlot entries
 * each. A static flag stops later calls, including the Start of any further MechClass component,
 * from rebuilding them. ClassStats maps a class number to one of those shared objects, so Init
 * must have run first. MechType, WeaponSlot and WeaponStruct each offer Copy, and each one calls
 * the next, so a mech can hold its own editable copy instead of the shared template.
 */
using UnityEngine;

public class MechClass : MonoBehaviour
{
    /// <summary>
    /// The templates live in static fields, so every caller sees the same objects, and a change to
    /// a field on one changes that class for everything that later reads it through ClassStats.
    /// </summary>
    static MechType m_type1 = null; //Advanced Medium
    static MechType m_type2;
    static MechType m_type3;
    static MechType m_type4;
    static MechType m_type5;

    /// <summary>
    /// Set only at the end of Init, after all five templates are built.
    /// </summary>
    static bool initialized = false;
	// Use this for initialization
	void Start () 
    {
        Init();
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
    public static void Init()
    {
        // With this guard, repeated calls, one per MechClass Start, leave the first set of
        // templates in place.
        if (!initialized)
        {
            // Across classes 1 to 5, action points fall (180, 170, 150, 140, 130). Armor rises by
            // 60 per step and then 40 (400, 460, 520, 580, 620), and chassis weight rises by 2
            // from 6 to 14.
            m_type1 = new MechType();
            m_type1.m_actionPoints = 180;
            m_type1.m_armorRating = 400;
            m_type1.m_chassisWeight = 6;
            m_type1.m_weaponsSlots[0] = new WeaponSlot();
            m_type1.m_weaponsSlots[0].m_slotStatus = 1;
            m_type1.m_weaponsSlots[0].m_slotType = 2;
            // Location numbers match the values of SlotLocation's body-part members (RIGHT_ARM 0
            // through TORSO 4), though the field is a plain int.
            m_type1.m_weaponsSlots[0].m_slotLocation = 4;
            // A new WeaponStruct leaves m_name null. CalculateMechBV decides whether slot 0 counts
            // by comparing its name with string.Empty, so this assignment is what keeps an unarmed
            // slot 0 at zero value.
            m_type1.m_weaponsSlots[0].m_weapon.m_name = string.Empty;

            m_type1.m_weaponsSlots[1] = new WeaponSlot();
            m_type1.m_weaponsSlots[1].m_slotStatus = 2;
            m_type1.m_weaponsSlots[1].m_slotType = 6;
            m_type1.m_weaponsSlots[1].m_slotLocation = 0;
            m_type1.m_weaponsSlots[1].m_weapon.m_name = string.Empty;
            
            m_type1.m_weaponsSlots[2] = new WeaponSlot();
            m_type1.m_weaponsSlots[2].m_slotStatus = 2;
            m_type1.m_weaponsSlots[2].m_slotType = 6;
            m_type1.m_weaponsSlots[2].m_slotLocation = 1;
            m_type1.m_weaponsSlots[2].m_weapon.m_name = string.Empty;

            m_type1.m_weaponsSlots[3] = new WeaponSlot();
            // A slot whose only setting is status 0 keeps the WeaponSlot constructor defaults for
            // type (3) and location (1).
            m_type1.m_weaponsSlots[3].m_slotStatus = 0;
            m_type1.m_weaponsSlots[3].m_weapon.m_name = string.Empty;

            m_type2 = new MechType();
            m_type2.m_actionPoints = 170;
            m_type2.m_armorRating = 460;
            m_type2.m_chassisWeight = 8;
            m_type2.m_weaponsSlots[0] = new WeaponSlot();
            m_type2.m_weaponsSlots[0].m_slotStatus = 1;
            m_type2.m_weaponsSlots[0].m_slotType = 6;
            m_type2.m_weaponsSlots[0].m_slotLocation = 2;
            m_type2.m_weaponsSlots[0].m_weapon.m_name = string.Empty;
            m_type2.m_weaponsSlots[1] = new WeaponSlot();
            m_type2.m_weaponsSlots[1].m_slotStatus = 1;
            m_type2.m_weaponsSlots[1].m_slotType = 6;
            m_type2.m_weaponsSlots[1].m_slotLocation = 0;
            m_type2.m_weaponsSlots[1].m_weapon.m_name = string.Empty;
            m_type2.m_weaponsSlots[2] = new WeaponSlot();
            m_type2.m_weaponsSlots[2].m_slotStatus = 0;
            m_type2.m_weaponsSlots[2].m_weapon.m_name = string.Empty;
            m_type2.m_weaponsSlots[3] = new WeaponSlot();
            m_type2.m_weaponsSlots[3].m_slotStatus = 0;
            m_type2.m_weaponsSlots[3].m_weapon.m_name = string.Empty;

            m_type3 = new MechType();
            m_type3.m_actionPoints = 150;
            m_type3.m_armorRating = 520;
            m_type3.m_chassisWeight = 10;
            m_type3.m_weaponsSlots[0] = new WeaponSlot();
            m_type3.m_weaponsSlots[0].m_slotStatus = 1;
            m_type3.m_weaponsSlots[0].m_slotType = 6;
            m_type3.m_weaponsSlots[0].m_slotLocation = 0;
            m_type3.m_weaponsSlots[0].m_weapon.m_name = string.Empty;
            m_type3.m_weaponsSlots[1] = new WeaponSlot();
            m_type3.m_weaponsSlots[1].m_slotStatus = 1;
            m_type3.m_weaponsSlots[1].m_slotType = 6;
            m_type3.m_weaponsSlots[1].m_slotLocation = 1;
            m_type3.m_weaponsSlots[1].m_weapon.m_name = string.Empty;
            m_type3.m_weaponsSlots[2] = new WeaponSlot();
            m_type3.m_weaponsSlots[2].m_slotStatus = 2;
            m_type3.m_weaponsSlots[2].m_slotType = 2;
            m_type3.m_weaponsSlots[2].m_slotLocation = 2;
            m_type3.m_weaponsSlots[2].m_weapon.m_name = string.Empty;
            m_type3.m_weaponsSlots[3] = new WeaponSlot();
            m_type3.m_weaponsSlots[3].m_slotStatus = 0;
            m_type3.m_weaponsSlots[3].m_weapon.m_name = string.Empty;

            m_type4 = new MechType();
            m_type4.m_actionPoints = 140;
            m_type4.m_armorRating = 580;
            m_type4.m_chassisWeight = 12;
            m_type4.m_weaponsSlots[0] = new WeaponSlot();
            m_type4.m_weaponsSlots[0].m_slotStatus = 1;
            m_type4.m_weaponsSlots[0].m_slotType = 2;
            m_type4.m_weaponsSlots[0].m_slotLocation = 3;
            m_type4.m_weaponsSlots[0].m_weapon.m_name = string.Empty;
            m_type4.m_weaponsSlots[1] = new WeaponSlot();
            m_type4.m_weaponsSlots[1].m_slotStatus = 1;
            m_type4.m_weaponsSlots[1].m_slotType = 2;
            m_type4.m_weaponsSlots[1].m_slotLocation = 2;
            m_type4.m_weaponsSlots[1].m_weapon.m_name = string.Empty;
            m_type4.m_weaponsSlots[2] = new WeaponSlot();
            m_type4.m_weaponsSlots[2].m_slotStatus = 2;
            m_type4.m_weaponsSlots[2].m_slotType = 6;
            m_type4.m_weaponsSlots[2].m_slotLocation = 0;
            m_type4.m_weaponsSlots[2].m_weapon.m_name = string.Empty;
            m_type4.m_weaponsSlots[3] = new WeaponSlot();
            m_type4.m_weaponsSlots[3].m_slotStatus = 2;
            m_type4.m_weaponsSlots[3].m_slotType = 6;
            m_type4.m_weaponsSlots[3].m_slotLocation = 1;
            m_type4.m_weaponsSlots[3].m_weapon.m_name = string.Empty;

            m_type5 = new MechType();
            m_type5.m_actionPoints = 130;
            m_type5.m_armorRating = 620;
            m_type5.m_chassisWeight = 14;
            m_type5.m_weaponsSlots[0] = new WeaponSlot();
            m_type5.m_weaponsSlots[0].m_slotStatus = 1;
            m_type5.m_weaponsSlots[0].m_slotType = 6;
            m_type5.m_weaponsSlots[0].m_slotLocation = 0;
            m_type5.m_weaponsSlots[0].m_weapon.m_name = string.Empty;
            m_type5.m_weaponsSlots[1] = new WeaponSlot();
            m_type5.m_weaponsSlots[1].m_slotStatus = 1;
            m_type5.m_weaponsSlots[1].m_slotType = 6;
            m_type5.m_weaponsSlots[1].m_slotLocation = 1;
            m_type5.m_weaponsSlots[1].m_weapon.m_name = string.Empty;
            m_type5.m_weaponsSlots[2] = new WeaponSlot();
            m_type5.m_weaponsSlots[2].m_slotStatus = 1;
            m_type5.m_weaponsSlots[2].m_slotType = 2;
            m_type5.m_weaponsSlots[2].m_slotLocation = 2;
            m_type5.m_weaponsSlots[2].m_weapon.m_name = string.Empty;
            m_type5.m_weaponsSlots[3] = new WeaponSlot();
            m_type5.m_weaponsSlots[3].m_slotStatus = 2;
            m_type5.m_weaponsSlots[3].m_slotType = 2;
            m_type5.m_weaponsSlots[3].m_slotLocation = 3;
            m_type5.m_weaponsSlots[3].m_weapon.m_name = string.Empty;
            initialized = true;
        }
    }
    /// <summary>
    /// Returns the shared template itself, not a copy, so call Copy on the result before changing
    /// it for one mech. Numbers 1 to 5 pick a class, and any other number, including 0 or a
    /// negative, falls back to class 1. Before Init runs, every branch returns null.
    /// </summary>
    public static MechType ClassStats(int type)
    {
        switch (type)
        {
            case 1:
                return m_type1;
            case 2:
                return m_type2;
            case 3:
                return m_type3;
            case 4:
                return m_type4;
            case 5:
                return m_type5;
            default:
                return m_type1;

        }
    }
}
public class MechType //Class Definition
{
    public int m_actionPoints;
    public int m_armorRating;
    public int m_chassisWeight;
    /// <summary>
    /// The array is fixed at four entries. Copy loops exactly four times and calls Copy on each
    /// entry, so every slot must be filled before a MechType is copied.
    /// </summary>
    public WeaponSlot[] m_weaponsSlots = new WeaponSlot[4]; //Lets Say that every mech class, no more, no less, has 4 weapon slots
    
    public MechType()
    {
    }
    /// <summary>
    /// This is a deep copy. The three stats are copied, and each slot is replaced by its own
    /// WeaponSlot.Copy, which in turn copies the weapon.
    /// </summary>
    public MechType Copy()
    {
        MechType newType = new MechType();
        newType.m_actionPoints = m_actionPoints;
        newType.m_armorRating = m_armorRating;
        newType.m_chassisWeight = m_chassisWeight;
        for (int i = 0; i < 4; i++)
        {
            newType.m_weaponsSlots[i] = m_weaponsSlots[i].Copy();
        }
        return newType;
    }
}

public class WeaponSlot //A weapon slot with it's current slot and the weapon itself
{
    public int m_slotStatus;
    public int m_slotType;                  //TO lazy to make generic
    public int m_slotLocation;
    public WeaponStruct m_weapon;
    
    /// <summary>
    /// These are the defaults for any field not set afterwards: status 1, type 3, location 1, and a
    /// new weapon object whose name is null.
    /// </summary>
    public WeaponSlot()
    {
        m_weapon = new WeaponStruct();        
        m_slotStatus = 1;
        m_slotType = 3;
        m_slotLocation = 1;
    }
    public WeaponSlot Copy()
    {
        // The initializer runs after the constructor. It replaces the default WeaponStruct made
        // there with a copy of this slot's weapon, and the default numbers with this slot's
        // values.
        WeaponSlot newSlot = new WeaponSlot() { m_weapon = m_weapon.Copy(), m_slotStatus = m_slotStatus, m_slotType = m_slotType, m_slotLocation = m_slotLocation };
        return newSlot;
    }
}
public enum SlotLocation
{
      /// <summary>
      /// The first five members are bit flags: LEFT 1, RIGHT 2, UP 4 and DOWN 8. MID is their
      /// union, 1|2|4|8 = 15.
      /// </summary>
      e_LOCATION_LEFT=1,
      e_LOCATION_RIGHT=e_LOCATION_LEFT<<1,
      e_LOCATION_UP=e_LOCATION_LEFT<<2,
      e_LOCATION_DOWN=e_LOCATION_LEFT<<3,
      e_LOCATION_MID=e_LOCATION_LEFT|e_LOCATION_RIGHT|e_LOCATION_UP|e_LOCATION_DOWN,
      /// <summary>
      /// The body-part members restart at 0, so LEFT_ARM shares 1 with e_LOCATION_LEFT and HEAD
      /// shares 2 with e_LOCATION_RIGHT. A raw number alone does not show which group it came from.
      /// </summary>
      RIGHT_ARM=0,
      LEFT_ARM=1,
      HEAD=2,
      LEFT_LEG=3,
      TORSO=4
}
