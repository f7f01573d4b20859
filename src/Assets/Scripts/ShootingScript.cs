/*
 * Resolves one mech's attack on its target and launches the matching projectiles. Attack rolls a
 * hit chance, then for each hit rolls a location from cumulative thresholds and applies damage to
 * the target's armor through DoDamage. Each shot is packed into a BulletNfo list that the
 * ShootBullets coroutine spawns over time, with homing missiles fanned across arcs. Arm loss and
 * kills are not applied during the roll: DoDamage only sets flags and one queued mech, and Update
 * carries them out once the shared static count of projectiles in flight is zero or below. Attack
 * must run before Kill, which reads the m_control that Attack caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Cumulative upper bounds for a 0 to 100 location roll, checked in field order by
/// CheckHitLocation; each bound must be at least the one before it, or the later location can never
/// be chosen.
/// </summary>
public struct CheckHitLocIntake
{
    public int Head;
    public int Torso;
    public int LeftArm;
    public int RightArm;
    public int LeftLeg;
    public int RightLeg;

    public void Init(int head, int torso, int leftArm, int rightArm, int leftLeg, int rightLeg)
    {
        Head        = head;
        Torso       = torso;
        LeftArm     = leftArm;
        RightArm    = rightArm;
        LeftLeg     = leftLeg;
        RightLeg    = rightLeg;
    }
}


public partial class ShootingScript : MonoBehaviour {

    private ControlObject m_control;
    /// <summary>
    /// Shared by every ShootingScript instance: ShootBullets adds each volley's projectile count,
    /// and Update holds queued limb drops and kills while it stays above zero.
    /// </summary>
    public static int m_bulletsInAir = 0;

    /// <summary>
    /// Floating-text prefab; Start caches its TextMesh, and Attack writes STUNNED into that
    /// component before cloning the prefab.
    /// </summary>
    public GameObject m_dmgText;
	private TextMesh m_3dText;
    /// <summary>
    /// Scratch text for the bullet being resolved; Attack clears it after every bullet so a
    /// CRITICAL! does not carry over to the next one.
    /// </summary>
    private string  m_dmgToBulletText;


    /// <summary>
    /// Deferred effects set by DoDamage and consumed by Update; they share one queued mech and
    /// stats pair, so each later queuing hit overwrites that pair.
    /// </summary>
    private bool    m_dropRightArm;
    private bool    m_dropLeftArm;

    private bool    m_kill;
    private GameObject m_queueMech;
    private MechStatsBattle m_queueStats;




    void Start () 
	{
        m_3dText = m_dmgText.GetComponent(typeof(TextMesh)) as TextMesh;
	}
	
	void Update () 
	{
        // While projectiles are still counted in flight, the flags stay set and are retried on the
        // next frame.
        if(m_bulletsInAir <= 0)
        {
            if (m_dropLeftArm)
            {
                DropArm("LeftArm1", m_queueMech);
                m_dropLeftArm = false;
            }

            if(m_dropRightArm)
            {
                DropArm("RightArm1", m_queueMech);
                m_dropRightArm = false;
            }
            if(m_kill)
            {
                // Kill reads m_control.m_levelData, so an Attack must already have cached
                // m_control.
                Kill(ref m_queueMech, ref m_queueStats);
                m_kill = false;
            }
        }
	}

    public void Attack()
    {
        DamageScript.m_smallestYVal = 10000;

        // m_control.m_object is the attacker, and m_control.m_mechStat and m_targetedMech are the
        // target, as the debug line below reads them.
        m_control = GetComponent<ControlObject>();

        MechStatsBattle myStats = m_control.m_object.GetComponent(typeof(MechStatsBattle)) as MechStatsBattle;
        MechAnimationController mechAnimationController = m_control.m_object.GetComponent<MechAnimationController>();
        mechAnimationController.StartShooting();

        float angle         = 0.0f;
        int damageModifier  = 1;
        Direction dir   = Direction.None;
        // CalculateAngle fills angle and dir; above 150 counts as behind, 90 or less as front, and
        // anything between as a side hit, and these same bands choose the hit-location tables
        // below.
        m_control.CalculateAngle(myStats, ref angle, ref dir);

        string      debugText = string.Empty;
        if(DebugGUI.debugON)
        {
            DebugGUI.m_dmgTexts = new ArrayList();
            debugText = "Player " + myStats.m_playerId + " attacks player " + m_control.m_mechStat.m_playerId + "!";
            DebugGUI.m_dmgTexts.Add(debugText);
        }

        if (angle > 150.00f)
        {
            // A behind attack doubles every hit of this attack, so a rolled 7 deals 14, and the
            // doubled value also goes to the target's stun total.
            damageModifier = 2;
            if(DebugGUI.debugON)
            {
                debugText = "Attack comes from behind!";
                DebugGUI.m_dmgTexts.Add(debugText);
            }
        }
        if (DebugGUI.debugON)
        {
            if(angle <= 90.0f)
            {
                debugText = "Attack comes from the front!";
                DebugGUI.m_dmgTexts.Add(debugText);
            }
            else if(angle <= 150.00f)
            {
                if(dir == Direction.Left)
                {
                    debugText = "Attack comes from the left side!";
                }
                else
                {
                    debugText = "Attack comes from the right side!";
                }
                DebugGUI.m_dmgTexts.Add(debugText);
            }
        }

        



        // m_weaponSelected, m_weaponsSlots and m_aimedAt are parallel arrays indexed by slot; each
        // selected slot gets its own coroutine, so volleys from different weapons run at the same
        // time.
        for(int iWeapon = 0; iWeapon < myStats.m_weaponSelected.Length; ++iWeapon)
        {
            if(myStats.m_weaponSelected[iWeapon])
            {
                WeaponShootingNfo weapon    = new WeaponShootingNfo();
                weapon.BulletArray          = new List<BulletNfo>();
                weapon.WeaponType           = myStats.m_weaponsSlots[iWeapon].m_weapon.m_weaponType;
                weapon.FiringTimeInSeconds  = myStats.m_weaponsSlots[iWeapon].m_weapon.m_fireTimeInSeconds;
                weapon.Projectile           = myStats.m_weaponsSlots[iWeapon].m_weapon.m_projectile;

                if (myStats.m_weaponsSlots[iWeapon].m_weapon.m_weaponType == SlotType.MISSILE_HOMING)
                {
                    weapon.UpperArcLimit                = myStats.m_weaponsSlots[iWeapon].m_weapon.m_missileArcUpperLimit;
                    weapon.LowerArcLimit                = myStats.m_weaponsSlots[iWeapon].m_weapon.m_missileArcLowerLimit;
                    weapon.MissileDirVectorLengthFromMech    = myStats.m_weaponsSlots[iWeapon].m_weapon.m_missileDirVectorLengthFromMech;
                    weapon.MissileSpeed                      = myStats.m_weaponsSlots[iWeapon].m_weapon.m_missileSpeed;
                    weapon.MissileMaxTurningAngle            = myStats.m_weaponsSlots[iWeapon].m_weapon.m_missileMaxTurningAngle;
                    // Homing missiles steer toward a point 2.5 units above the target's transform
                    // position.
                    weapon.Target = new Vector3(m_control.m_mechStat.transform.position.x, m_control.m_mechStat.transform.position.y + 2.5f, m_control.m_mechStat.transform.position.z);
                }


                if(DebugGUI.debugON)
                {
                    debugText = "Uses: " + myStats.m_weaponsSlots[iWeapon].m_weapon.m_name;
                    DebugGUI.m_dmgTexts.Add(debugText);
                }
                int aimModifier = 0;

                // Aiming costs hit chance: 20 points for the head, 10 for any other named
                // location, and none when the shot is not aimed.
                switch(myStats.m_aimedAt[iWeapon])
                {
                    case HitLocation.NONE:
                        aimModifier = 0;
                        break;
                    case HitLocation.HEAD:
                        aimModifier = 20;
                        break;
                    default:
                        aimModifier = 10;
                        break;
                }

                int hitPercent = CalculateHitPercent(myStats, aimModifier, m_control, iWeapon);

                if(DebugGUI.debugON)
                {
                    debugText = "Chance to hit = " + hitPercent;
                    DebugGUI.m_dmgTexts.Add(debugText);
                    debugText = DEBUG_HitModifierString(myStats, aimModifier, iWeapon);
                    DebugGUI.m_dmgTexts.Add(debugText);
                }

                int bulletTotalDamage = 0;

                // All m_fireRate bullets are resolved here before any projectile exists; armor is
                // reduced now, and the spawned projectiles only carry the result text.
                for (int iBullet = 0; iBullet < myStats.m_weaponsSlots[iWeapon].m_weapon.m_fireRate; ++iBullet)
                {
                   

                    BulletNfo bullet    = new BulletNfo();
                    
                    // Random offset of up to the weapon's scatter value either way, added equally
                    // to x, y and z of the aim point.
                    float scatterVal    = Random.Range(-myStats.m_weaponsSlots[iWeapon].m_weapon.m_scatterVal * 10, myStats.m_weaponsSlots[iWeapon].m_weapon.m_scatterVal * 10) / 10;
                    
                    // Direction is the scattered target position minus the attacker position; it
                    // is not normalized, so its length grows with distance.
                    bullet.BulletDir    = new Vector3(m_control.m_mechStat.transform.position.x + scatterVal, 
                        m_control.m_mechStat.transform.position.y + scatterVal, 
                        m_control.m_mechStat.transform.position.z + scatterVal) - myStats.transform.position;
                    
                    // Projectiles spawn 4 units above the attacker's origin.
                    bullet.BulletPos    = new Vector3(m_control.m_object.transform.position.x, m_control.m_object.transform.position.y + 4, m_control.m_object.transform.position.z);
                    bullet.BulletQuat   = Quaternion.identity;

                    // The shot hits when this truncated roll is at most hitPercent, so a
                    // hitPercent of 50 hits on rolls 0 through 50, and a negative hitPercent never
                    // hits.
                    int random          = (int)(Random.value * 100);

                    if(random <= hitPercent)
                    {
                        // HIT CALCULATIONS

                        int damage          = 0;
                        int dmgMultiplier   = 1;
                        bool hit            = false;
                        bool destroyed      = false;
                        // Rerolls location and damage until DoDamage reports a hit; only a CRIT
                        // roll leaves hit false, and each CRIT raises dmgMultiplier by one, so two
                        // CRITs followed by a torso hit of 6 deal 6 * 3 * damageModifier.
                        do
                        {
                            CheckHitLocIntake intake = new CheckHitLocIntake();

                            // The integer Random.Range excludes its upper bound, hence the +1 that
                            // makes m_maxDmg reachable.
                            damage      = Random.Range(myStats.m_weaponsSlots[iWeapon].m_weapon.m_minDmg, myStats.m_weaponsSlots[iWeapon].m_weapon.m_maxDmg + 1);

                            // Front and behind share one set of tables; the side tables widen the
                            // bands for the arm and leg on the side the attack comes from.
                            if (angle <= 90.00f || angle > 150.00f)
                            {
                                switch (myStats.m_aimedAt[iWeapon])
                                {
                                    case HitLocation.NONE:
                                        // Unaimed front shot, traced: 0-5 head, 6-35 torso, 36-53
                                        // left arm, 54-71 right arm, 72-85 left leg, 86-99 right
                                        // leg, and a roll of 100 passes every bound and becomes a
                                        // CRIT.
                                        intake.Init(5, 35, 53, 71, 85, 99);
                                        break;
                                    case HitLocation.HEAD:
                                        // When aimed at the head, 0-40 lands on the head, and the
                                        // last bound is 98, so rolls of 99 and 100 are CRITs.
                                        intake.Init(40, 60, 71, 82, 90, 98);
                                        break;
                                    case HitLocation.TORSO:
                                        intake.Init(5, 55, 69, 83, 91, 99);
                                        break;
                                    case HitLocation.LEFT_ARM:
                                        intake.Init(5, 25, 75, 80, 92, 99);
                                        break;
                                    case HitLocation.RIGHT_ARM:
                                        intake.Init(5, 25, 30, 80, 87, 99);
                                        break;
                                    case HitLocation.LEFT_LEG:
                                        intake.Init(5, 25, 34, 39, 89, 99);
                                        break;
                                    case HitLocation.RIGHT_LEG:
                                        intake.Init(5, 25, 30, 39, 49, 99);
                                        break;	
                                    }
                            }
                            else if (angle <= 150.00f)
                            {
                                // With dir Right, an unaimed shot gives the right arm 45-67 and
                                // the right leg 75-99, while the left limbs get narrow bands; the
                                // Left tables mirror this.
                                if (dir == Direction.Right)
                                {
                                    switch (myStats.m_aimedAt[iWeapon])
                                    {
                                        case HitLocation.NONE:
                                            intake.Init(5, 35, 44, 67, 74, 99);
                                            break;
                                        case HitLocation.HEAD:
                                            intake.Init(40, 60, 66, 82, 86, 98);
                                            break;
                                        case HitLocation.TORSO:
                                            intake.Init(5, 55, 62, 83, 87, 99);
                                            break;
                                        case HitLocation.LEFT_ARM:
                                            intake.Init(3, 25, 65, 80, 91, 99);
                                            break;
                                        case HitLocation.RIGHT_ARM:
                                            intake.Init(3, 25, 30, 90, 93, 99);
                                            break;
                                        case HitLocation.LEFT_LEG:
                                            intake.Init(1, 21, 28, 39, 79, 99);
                                            break;
                                        case HitLocation.RIGHT_LEG:
                                            intake.Init(1, 21, 23, 39, 44, 99);
                                            break;	
                                    }

                                }
                                else
                                {
                                    switch (myStats.m_aimedAt[iWeapon])
                                    {
                                        case HitLocation.NONE:
                                            intake.Init(5, 35, 58, 67, 92, 99);
                                            break;
                                        case HitLocation.HEAD:
                                            intake.Init(40, 60, 76, 82, 94, 98);
                                            break;
                                        case HitLocation.TORSO:
                                            intake.Init(5, 55, 76, 83, 95, 99);
                                            break;
                                        case HitLocation.LEFT_ARM:
                                            intake.Init(3, 25, 85, 90, 96, 99);
                                            break;
                                        case HitLocation.RIGHT_ARM:
                                            intake.Init(3, 25, 40, 80, 91, 99);
                                            break;
                                        case HitLocation.LEFT_LEG:
                                            intake.Init(1, 21, 37, 39, 94, 99);
                                            break;
                                        case HitLocation.RIGHT_LEG:
                                            intake.Init(1, 21, 28, 39, 59, 99);
                                            break;
                                    }
                                }
                            }
                            // The location roll runs from 0 to 100 inclusive, because the integer
                            // Random.Range excludes 101.
                            DoDamage(m_control.m_mechStat, CheckHitLocation(Random.Range(0, 101), intake), damage, ref dmgMultiplier, damageModifier, ref hit, ref destroyed, m_control.m_targetedMech);
                        }
                        while (!hit);
                        // destroyed means the chosen location's armor was already gone, so this
                        // bullet dealt nothing and is labelled MISS.
                        if (!destroyed)
                        {
                            // Equals the dmg DoDamage subtracted, so the total shown on the last
                            // bullet matches the armor this volley removed.
                            bulletTotalDamage += damage * dmgMultiplier * damageModifier;
                            if (dmgMultiplier != 1)
                            {
                                m_dmgToBulletText = "CRITICAL!";
                                bullet.Text = m_dmgToBulletText;
                            }
                        }
                        else
                        {
                            m_dmgToBulletText = "MISS";
                        }
                        // Text is shown on critical bullets and on the volley's last bullet; the
                        // last bullet carries the volley total on a new line, or MISS when the
                        // total is zero.
                        if (m_dmgToBulletText == "CRITICAL!" || iBullet == myStats.m_weaponsSlots[iWeapon].m_weapon.m_fireRate - 1)
                        {
                            bullet.PrintText = true;

                            if (iBullet == myStats.m_weaponsSlots[iWeapon].m_weapon.m_fireRate - 1)
                            {
                                if (bulletTotalDamage > 0)
                                {
                                    bullet.Text += "\n" + bulletTotalDamage.ToString();
                                }
                                else
                                {
                                    bullet.Text = "MISS";
                                }
                            }
                        }

                        weapon.BulletArray.Add(bullet);
                        m_dmgToBulletText = string.Empty;
                    }
                    else
                    {
                        // A missed last bullet still prints the running volley total, so the total
                        // appears even when the final shot misses.
                        if (iBullet == myStats.m_weaponsSlots[iWeapon].m_weapon.m_fireRate - 1)
                        {
                            bullet.PrintText = true;

                            if (bulletTotalDamage > 0)
                            {
                                bullet.Text += ("\n" + bulletTotalDamage.ToString());
                            }
                            else
                            {
                                bullet.Text = "MISS";
                            }
                        }
                        weapon.BulletArray.Add(bullet);
                        m_dmgToBulletText = string.Empty;
                        if(DebugGUI.debugON)
                        {
                            debugText = "MISS! You got " + random + " you needed less than " + hitPercent;
                            DebugGUI.m_dmgTexts.Add(debugText);
                        }
                    }


                }
                // weapon holds a fresh list for each slot, so each coroutine works on its own
                // bullets.
                StartCoroutine(ShootBullets(weapon));
            }

        }

        // m_dmgTaken holds the damage DoDamage applied to the target during this attack; CheckStun
        // receives it along with 30.
        if(BattleAlgorithms.CheckStun(m_control.m_mechStat.m_dmgTaken, 30))
        {
            m_control.m_mechStat.m_stunned = true;

            // The prefab's TextMesh is changed before Instantiate so the clone shows STUNNED; the
            // offsets place it about 1.75 target heights up, shifted by up to 0.89 units because
            // the integer Range(0, 90) yields 0 to 89.
            m_3dText.text = "STUNNED";
            Instantiate(m_dmgText, m_control.m_targetedMech.transform.position
                    + new Vector3(0.5f - 0.01f * Random.Range(0, 90), m_control.m_targetedMech.collider.bounds.size.y * 1.75f + 0.5f - 0.01f * Random.Range(0, 90), 0f), Quaternion.identity);

        }
        // Reset so the next attack's stun check sees only that attack's damage.
        m_control.m_mechStat.m_dmgTaken = 0;
    }

    /// <summary>
    /// Spawns a volley over FiringTimeInSeconds. Plain bullets wait FiringTime / (count - 1)
    /// between spawns, so 4 bullets over 3 s come 1 s apart; a single bullet waits the full time
    /// after it spawns.
    /// </summary>
    IEnumerator ShootBullets(WeaponShootingNfo weapon)
    {
        // Added before the first spawn, so Update holds queued effects from the moment the
        // coroutine starts.
        m_bulletsInAir += weapon.BulletArray.Count;
        float delay = weapon.FiringTimeInSeconds / Mathf.Max(1, weapon.BulletArray.Count - 1);
        if (delay < 0)
        {
            delay = 0;
        }
        switch (weapon.WeaponType)
        {
            case SlotType.MISSILE_HOMING:
            {
                float upperAngle = 0;
                // Each arc limit is read as a cosine in x and a factor in y: x = 0.5 with y = 1
                // gives 60 degrees, and x = 0 with y = 1 gives 90, which selects the one-arc
                // layout.
                upperAngle = (Mathf.Rad2Deg * Mathf.Acos(weapon.UpperArcLimit.x)) * weapon.UpperArcLimit.y;
                float lowerAngle = 0;
                lowerAngle = Mathf.Rad2Deg * (Mathf.Acos(weapon.LowerArcLimit.x)) * weapon.LowerArcLimit.y;
                // arcAngle is how far past 90 degrees the outermost missile on each side is
                // turned.
                float arcAngle = upperAngle - lowerAngle;

                bool oneArc = false;
                // A single missile always takes the one-arc layout, which places it at 90 degrees.
                if(upperAngle == 90 || weapon.BulletArray.Count == 1)
                {
                    oneArc = true;  
                }
                bool upMissile = false;
                int missilesLeft = 0, missilesRight = 0;
                if (oneArc)
                {
                    CalculateOneFiringArc(ref weapon, ref upMissile, ref missilesLeft, ref missilesRight, ref arcAngle);
                }
                else
                {
                    CalctulateTwoFiringArcs(ref weapon, ref missilesRight, ref missilesLeft, ref arcAngle);
                }

                if(weapon.BulletArray.Count == 1)
                {
                    delay = 0.0f;
                }
                else
                {
                    // For example, a larger side count of 2 with 2 s of firing time gives 0.5 s
                    // between spawns.
                    delay = weapon.FiringTimeInSeconds / Mathf.Max(missilesRight, missilesLeft) / 2;
                }
                for (int i = 0; i < weapon.BulletArray.Count; ++i)
                {
                    // The last missile is spawned without a wait after it.
                    if (i == weapon.BulletArray.Count - 1)
                    {
                        InstantiateMissile(weapon, i);
                        break;
                    }
                    InstantiateMissile(weapon, i);
                    yield return new WaitForSeconds(delay);
                }

                break;
            }

            

            default:
                foreach (BulletNfo bullet in weapon.BulletArray)
                {
                    InstantiateBullet(weapon.Projectile, bullet, weapon.WeaponType);
                    yield return new WaitForSeconds(delay);
                }
                break;
        }
    }



    /// <summary>
    /// Fans missiles symmetrically around 90 degrees: an odd count puts one missile at 90, and the
    /// pairs go to 90 + k*step and 90 - k*step for k = 1 to count/2, where step = arcAngle /
    /// (count/2). For example, 5 missiles with an arcAngle of 30 get 90, 105, 75, 120 and 60 in
    /// index order. missilesLeft and missilesRight are returned to the caller for the spawn delay.
    /// </summary>
    void CalculateOneFiringArc(ref WeaponShootingNfo weapon, ref bool upMissile, ref int missilesLeft, ref int missilesRight, ref float arcAngle)
    {

        if (weapon.BulletArray.Count % 2 != 0)
        {
            upMissile = true;
        }
        missilesLeft = weapon.BulletArray.Count / 2;
        missilesRight = missilesLeft;

        // With one missile both counts are zero; these steps are not used, because the
        // single-missile branch below passes 90 directly.
        float a_lineAngle = arcAngle / missilesRight;
        float b_lineAngle = arcAngle / missilesLeft;


        float b_angle = 90 + b_lineAngle;
        float a_angle = 90 - a_lineAngle;

        bool hasDoneUpMissile = false;
        if (weapon.BulletArray.Count == 1)
        {
            Debug.Log("One missile");
            BulletNfo bullet = weapon.BulletArray[0];
            Vector3 missileDir = Vector3.zero;
            float mis_angle = 90;
            CalculateMissileAngle(ref bullet, ref weapon, ref missileDir, ref mis_angle, 0);
            hasDoneUpMissile = true;
        }
        else
        {
            // bullet advances by two each pass, plus one extra step once when the 90-degree
            // missile is placed.
            for (int bullet = 0; bullet < weapon.BulletArray.Count; bullet += 2)
            {
                BulletNfo bulletTemp = weapon.BulletArray[bullet];
                Vector3 missileDir = Vector3.zero;

                if (upMissile && !hasDoneUpMissile)
                {
                    float mis_angle = 90;
                    CalculateMissileAngle(ref bulletTemp, ref weapon, ref missileDir, ref mis_angle, bullet);
                    hasDoneUpMissile = true;
                    bullet = bullet + 1;
                    if (bullet == weapon.BulletArray.Count)
                    {
                        break;
                    }
                }

                CalculateMissileAngle(ref bulletTemp, ref weapon, ref missileDir, ref b_angle, bullet);
                b_angle += b_lineAngle;

                if (bullet + 1 == weapon.BulletArray.Count)
                {
                    break;
                }

                CalculateMissileAngle(ref bulletTemp, ref weapon, ref missileDir, ref a_angle, bullet + 1);
                a_angle -= a_lineAngle;

            }
        }
    }
    /// <summary>
    /// Splits an odd count unevenly: the right side gets count/2 and the left side gets the rest,
    /// and each side steps outward from 90 by arcAngle divided by its own count. For example, 3
    /// missiles with an arcAngle of 30 give right 1 (step 30) and left 2 (step 15), so index 0 is
    /// at 105, 1 at 60 and 2 at 120. Only two or more missiles reach this method, so missilesRight
    /// is at least 1.
    /// </summary>
    void CalctulateTwoFiringArcs(ref WeaponShootingNfo weapon, ref int missilesRight, ref int missilesLeft, ref float arcAngle)
    {
        bool hasDoneOddMissile = false;

        missilesRight = weapon.BulletArray.Count / 2;
 
        if(weapon.BulletArray.Count % 2 == 0)
        {
            missilesLeft = missilesRight;
        }
        else
        {
            missilesLeft = missilesRight + 1;
            // Marks the extra left missile, which is placed first so the remaining missiles pair
            // up right then left.
            hasDoneOddMissile = true;
        }

        

        
        
        float lineAngleRight = arcAngle / missilesRight;
        // A line to left
        float lineAngleLeft = arcAngle / missilesLeft;


        float angleLeft = 90 + lineAngleLeft;
        float angelRight = 90 - lineAngleRight;
        
        for (int bullet = 0; bullet < weapon.BulletArray.Count; bullet += 2)
        {
            BulletNfo bulletTemp = weapon.BulletArray[bullet];
            Vector3 missileDir = Vector3.zero;

            if (hasDoneOddMissile)
            {
                CalculateMissileAngle(ref bulletTemp, ref weapon, ref missileDir, ref angleLeft, bullet);
                angleLeft += lineAngleLeft;
                bullet = bullet + 1;
                hasDoneOddMissile = false;
                if (bullet == weapon.BulletArray.Count)
                {
                    break;
                }
            }

            CalculateMissileAngle(ref bulletTemp, ref weapon, ref missileDir, ref angelRight, bullet);
            angelRight -= lineAngleRight;

            if (bullet + 1 == weapon.BulletArray.Count)
            {
                break;
            }

            CalculateMissileAngle(ref bulletTemp, ref weapon, ref missileDir, ref angleLeft, bullet + 1);
            angleLeft += lineAngleLeft;
        }
    }

    /// <summary>
    /// Writes this bullet's direction, text, type and print flag into the BulletScript on the
    /// prefab itself and then clones the prefab, so the order matters; the prefab keeps the last
    /// values written.
    /// </summary>
    void InstantiateBullet(GameObject ammo, BulletNfo bullet, SlotType type)
    {
        BulletScript bulletScript = ammo.GetComponent<BulletScript>();

        bulletScript.m_dir = bullet.BulletDir;
        bulletScript.m_text = bullet.Text;
        bulletScript.m_type = type;
        bulletScript.m_printText = bullet.PrintText;

        Instantiate(ammo, bullet.BulletPos, bullet.BulletQuat);
    }

    /// <summary>
    /// Same prefab-then-clone order as InstantiateBullet, adding target, speed and turn limit; the
    /// rotation is always identity.
    /// </summary>
    void InstantiateMissile(WeaponShootingNfo weapon, int index)
    {
        BulletScript missileScript = weapon.Projectile.GetComponent<BulletScript>();
        missileScript.m_target = weapon.Target;
        missileScript.m_type = SlotType.MISSILE_HOMING;
        missileScript.m_maxTurningAngle = weapon.MissileMaxTurningAngle;
        missileScript.m_speed = weapon.MissileSpeed;
        missileScript.m_dir = weapon.BulletArray[index].BulletDir;
        missileScript.m_text = weapon.BulletArray[index].Text;
        missileScript.m_printText = weapon.BulletArray[index].PrintText;

        
        Instantiate(weapon.Projectile, weapon.BulletArray[index].BulletPos, Quaternion.identity);
    }

    /// <summary>
    /// Rotates dir in the XZ plane from the +Z frame into the attacker's facing. Vector3.Angle is
    /// unsigned, so facing Left (x = -1) is negated to -90. Facing Right maps (x, z) to (z, -x),
    /// Left maps it to (-z, x), Back negates both, and Front leaves dir unchanged.
    /// </summary>
    void RotateMissile(ref Vector3 dir)
    {
        float rotationAngle = Vector3.Angle(GetMechDirVector(), new Vector3(0, 0, 1));

        if (GetMechDirVector().x == -1)
            rotationAngle *= -1;

        if (rotationAngle == 90)
        {
            float tempX = dir.x;
            float tempZ = dir.z;

            dir.x = tempZ;
            dir.z = -tempX;
        }
        else if (rotationAngle == -90)
        {
            float tempX = dir.x;
            float tempZ = dir.z;

            dir.x = -tempZ;
            dir.z = tempX;
        }
        else if (rotationAngle == 180 || rotationAngle == -180)
        {
            float tempX = dir.x;
            float tempZ = dir.z;

            dir.x = -tempX;
            dir.z = -tempZ;
        }
    }

    /// <summary>
    /// Applies one roll's damage to the target's armor and reports the outcome through the ref
    /// flags. dmg is damage * multiplier * behindMultip. A location whose armor is above zero loses
    /// dmg; one already at zero or below sets destroyed and takes nothing. Every location except
    /// CRIT sets hit; CRIT only raises multiplier, so the caller rerolls.
    /// </summary>
    public void DoDamage(MechStatsBattle mechStat, HitLocation location, int damage, ref int multiplier, int behindMultip, ref bool hit, ref bool destroyed, GameObject mech)
    {
        string text = string.Empty;

        int dmg = damage * multiplier * behindMultip;

        switch (location)
        {
            case HitLocation.HEAD:
                if (mechStat.m_currentHeadArmor > 0)
                {
                    mechStat.m_currentHeadArmor -= dmg;
                    if (DebugGUI.debugON)
                    {
                        text = "HIT! Inflicts " + dmg + " dmg to head!";
                    }
                }
                else
                {
                    destroyed = true;
                }
                hit = true;
                break;
            case HitLocation.TORSO:
                if (mechStat.m_currentTorsoArmor > 0)
                {
                    mechStat.m_currentTorsoArmor -= dmg;
                    if (DebugGUI.debugON)
                    {
                        text = "HIT! Inflicts " + dmg + " dmg to torso!";
                    }
                }
                else
                {
                    destroyed = true;
                }
                hit = true;
                // Checked even when the torso was already gone, so such a hit queues the kill
                // again.
                if (mechStat.m_currentTorsoArmor <= 0)
                {
                    // KILL UNIT
                    m_kill          = true;
                    m_queueMech     = mech;
                    m_queueStats    = mechStat;
                }
                break;
            case HitLocation.LEFT_ARM:
                if (mechStat.m_currentArmLeftArmor > 0)
                {
                    mechStat.m_currentArmLeftArmor -= dmg;
                    // An arm queues a drop only on the hit that takes its armor to zero or below;
                    // later hits on that arm count as destroyed.
                    if (mechStat.m_currentArmLeftArmor <= 0)
                    {
                        // DROP ARM
                        m_dropLeftArm   = true;
                        m_queueMech     = mech;
                        m_queueStats    = mechStat;
                        

                    }

                    if (DebugGUI.debugON)
                    {
                        text = "HIT! Inflicts " + dmg + " dmg to l-arm!";
                    }
                }
                else
                {
                    destroyed = true;
                }
                hit = true;
                break;
            case HitLocation.RIGHT_ARM:
                if (mechStat.m_currentArmRightArmor > 0)
                {
                    mechStat.m_currentArmRightArmor -= dmg;
                    if (mechStat.m_currentArmRightArmor <= 0)
                    {
                        // DROP ARM
                        m_dropRightArm  = true;
                        m_queueMech     = mech;
                        m_queueStats    = mechStat;
                    }
                    if (DebugGUI.debugON)
                    {
                        text = "HIT! Inflicts " + dmg + " dmg to r-arm!";
                    }
                }
                else
                {
                    destroyed = true;
                }
                hit = true;
                break;
            case HitLocation.LEFT_LEG:
                if (mechStat.m_currentLegLeftArmor > 0)
                {
                    mechStat.m_currentLegLeftArmor -= dmg;
                    if (DebugGUI.debugON)
                    {
                        text = "HIT! Inflicts " + dmg + " dmg to l-leg!";
                    }
                }
                else
                {
                    destroyed = true;
                }
                hit = true;
                if (mechStat.m_currentLegLeftArmor <= 0)
                {
                    // KILL UNIT
                    m_kill          = true;
                    m_queueMech     = mech;
                    m_queueStats    = mechStat;
                }
                break;
            case HitLocation.RIGHT_LEG:
                if (mechStat.m_currentLegRightArmor > 0)
                {
                    mechStat.m_currentLegRightArmor -= dmg;
                    if (DebugGUI.debugON)
                    {
                        text = "HIT! Inflicts " + dmg + " dmg to r-leg!";
                    }
                }
                else
                {
                    destroyed = true;
                }
                hit = true;
                if (mechStat.m_currentLegRightArmor <= 0)
                {
                    // KILL UNIT
                    m_kill          = true;
                    m_queueMech     = mech;
                    m_queueStats    = mechStat;
                }
                break;
            case HitLocation.CRIT:
                multiplier = multiplier + 1;
                if (DebugGUI.debugON)
                {
                    text = "CRIT!";
                }
                break;
        }
        // Only damage that landed counts toward the stun total Attack checks.
        if (hit && !destroyed)
            mechStat.m_dmgTaken += dmg;

        DebugGUI.m_enemyHP.GetHealtInfoFromBattleStats(mechStat);
        DebugGUI.m_dmgTexts.Add(text);
    }

    /// <summary>
    /// Turns the queued mech into a wreck and removes it from play: it is marked destroyed with no
    /// action points, its tile no longer holds it, and its highlight, range flag and animation are
    /// turned off.
    /// </summary>
    public void Kill(ref GameObject mech, ref MechStatsBattle mechStat)
    {
        AudioSource[] sounds = mech.GetComponents<AudioSource>();
        foreach(AudioSource source in sounds)
        {
            Debug.Log("Kill source.clip: " + source.clip);
            // Clips are matched by Object.ToString, which returns "name (type)", so only a clip
            // with exactly that name plays.
            if(source.clip.ToString() == "Destruction_explosion (UnityEngine.AudioClip)")
            {
                Debug.Log("Mech destroyed sound played");
                source.Play();
            }
        }

        // Clearing all constraints frees the body's position and rotation for physics.
        mech.rigidbody.constraints = RigidbodyConstraints.None;

        mechStat.m_destroyed            = true;
        mechStat.m_maxActionPoints      = 0;
        
        // Runs after m_destroyed is set, because CheckVictory reads that flag for every mech of
        // the owner.
        CheckVictory(mechStat.m_playerId);
        

        mech.transform.Rotate(new Vector3(15, 0, 0));

        ParticleEmitter[] partEm    = mech.GetComponentsInChildren<ParticleEmitter>();
        foreach(var it in partEm)
        {
            // Turn on 
            it.emit = true;
        }
        Tile            tileTemp    = new Tile(mechStat.m_curTileX, mechStat.m_curTileY);
        // A null tile entry is skipped.
        TileData        tileData    = m_control.m_levelData.GetTileData(tileTemp);
        if(tileData != null)
        {
            tileData.MechInTile     = null;
        }


        mechStat.Highlight(false);
        
        
        mechStat.m_onRange      = false;

        
        MechAnimationController mechAnimationController = mech.GetComponent<MechAnimationController>();
        mechAnimationController.Stop();
    }
    
    /// <summary>
    /// Sets ActionGUI.m_victory to true only when every mech of the given player is destroyed; a
    /// player with no mechs counts as beaten. Kill passes the owner of the mech it just destroyed.
    /// </summary>
    public void CheckVictory(int enemyID)
    {
        
        PlayerData                  playerData  = GetComponent<PlayerData>();

        PlayerDataClass             player      = playerData.GetPlayer(enemyID);

        bool                        victory     = true;

        for(int i = 0; i < player.MechCount; ++i)
        {
            MechStatsBattle             mech        = player.Mechs[i].GetComponent<MechStatsBattle>();
            
            if(mech.m_destroyed == false)
            {
                victory = false;
            }
        }

        ActionGUI.m_victory = victory;
    }

    /// <summary>
    /// Returns the first location whose bound is at least val, and anything above RightLeg is a
    /// CRIT; for example, a val of 40 with bounds 5, 35, 53 returns LEFT_ARM.
    /// </summary>
    public HitLocation CheckHitLocation(int val, CheckHitLocIntake intake)
    {
        if (val <= intake.Head)
        {
            return (HitLocation.HEAD);
        }
        if (val <= intake.Torso)
        {
            return (HitLocation.TORSO);
        }
        if (val <= intake.LeftArm)
        {
            return (HitLocation.LEFT_ARM);
        }
        if (val <= intake.RightArm)
        {
            return (HitLocation.RIGHT_ARM);
        }
        if (val <= intake.LeftLeg)
        {
            return (HitLocation.LEFT_LEG);
        }
        if (val <= intake.RightLeg)
        {
            return (HitLocation.RIGHT_LEG);
        }
        Debug.Log("CRIT");
        return (HitLocation.CRIT);
    }

    /// <summary>
    /// Detaches the first transform named a_name. A new root object named Arm is placed at the
    /// arm's world pose with the mech's scale, the arm is reparented under it, and a Rigidbody plus
    /// capsule colliders let it fall. Animation is stopped while this happens and restarted after.
    /// </summary>
    void DropArm(string a_name,GameObject mech)
    {
        MechAnimationController mechAnimationController = mech.GetComponent<MechAnimationController>();
        mechAnimationController.Stop();

        AudioSource[] sounds = mech.GetComponents<AudioSource>();
        foreach(AudioSource source in sounds)
        {
            if(source.clip.ToString() == "Destruction_limb (UnityEngine.AudioClip)")
            {
                Debug.Log("Arm blown of sound played");
                source.Play();
            }
        }
        Transform   arm = null;
        // GetComponentsInChildren includes the mech itself, and the loop keeps the first match in
        // hierarchy order.
        Transform[] arr = mech.GetComponentsInChildren<Transform>();
        foreach (Transform it in arr)
        {
            if (it.name == a_name)
            {
                arm = it;
                break;
            }
        }
        
        GameObject  armGo   = new GameObject("Arm");

        // The new object has no parent, so its local pose is a world pose; setting
        // Transform.parent afterwards keeps the arm where it was in the world.
        armGo.transform.localPosition   = arm.position;
        armGo.transform.localRotation   = arm.rotation;

        armGo.transform.localScale      = mech.transform.localScale;

        arm.parent                      = armGo.transform;

        Rigidbody   rigidBody   = armGo.AddComponent<Rigidbody>();
        CapsuleCollider collider    = armGo.AddComponent<CapsuleCollider>();
        collider.height = 1;
        collider.radius = 0.5f;
        collider.center = new Vector3(-0.5f, 0, 0);
        // direction 0 lays the capsule along local X; height 1 centred at -0.5 spans x from -1 to
        // 0.
        collider.direction = 0;

        // The arm's first child gets its own longer capsule, spanning x from -2 to 0.
        arm = arm.GetChild(0);
        collider = arm.gameObject.AddComponent<CapsuleCollider>();
        collider.height = 2;
        collider.radius = 0.5f;
        collider.center = new Vector3(-1, 0, 0);
        collider.direction = 0;

        mechAnimationController.Play();

    }

    /// <summary>
    /// Plays the limb clip, then unparents the Head transform in place and gives it its own
    /// Rigidbody and a small capsule along X.
    /// </summary>
    void DropHead(GameObject mech)
    {
        mech.animation.Stop();

        AudioSource[] sounds = mech.GetComponents<AudioSource>();
        foreach (AudioSource source in sounds)
        {
            if (source.clip.ToString() == "Destruction_limb (UnityEngine.AudioClip)")
            {
                Debug.Log("Head blown of sound played");
                source.Play();
            }
        }
        Transform head = null;
        Transform[] arr = mech.GetComponentsInChildren<Transform>();
        foreach (Transform it in arr)
        {
            if (it.name == "Head")
            {
                head = it;
                break;
            }
        }

        head.parent         = null;
        Rigidbody   rigidBody   = head.gameObject.AddComponent<Rigidbody>();
        CapsuleCollider collider= head.gameObject.AddComponent<CapsuleCollider>();
        collider.height     = 0.3f;
        collider.radius     = 0.15f;
        collider.center     = new Vector3(-0.15f, 0, 0);
        collider.direction  = 0;

    }

    /// <summary>
    /// Maps the attacker's facing to a unit XZ axis, using +Z for any other value; returns zero
    /// when no attacker is cached yet.
    /// </summary>
    Vector3 GetMechDirVector()
    {
        if(m_control != null && m_control.m_object != null)
        {
            MechStatsBattle myStats = m_control.m_object.GetComponent<MechStatsBattle>();
            Vector3 curDir = Vector3.zero;
            switch (myStats.m_curDirection)
            {
                case Direction.Front:
                    curDir = new Vector3(0, 0, 1);
                    break;
                case Direction.Back:
                    curDir = new Vector3(0, 0, -1);
                    break;
                case Direction.Left:
                    curDir = new Vector3(-1, 0, 0);
                    break;
                case Direction.Right:
                    curDir = new Vector3(1, 0, 0);
                    break;
                default:
                    curDir = new Vector3(0, 0, 1);
                    break;

            }
            return curDir;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Hit chance as a plain integer: gunnery plus the weapon's attack bonus, minus the aim cost,
    /// the attacker's own movement penalty, the target's movement modifier and the range modifier
    /// between their tiles. For example, 70 + 5 - 10 - 0 - 10 - 5 = 55. Nothing clamps the result,
    /// so it can fall below 0 or exceed 100.
    /// </summary>
    public static int CalculateHitPercent(MechStatsBattle myStats, int aimMod, ControlObject control, int weaponIndex)
    {
        // Get mech stats
        // Calculate distance to enemy
        // Calculate movement of enemy
        int percentToHit = myStats.m_gunnery + myStats.m_weaponsSlots[weaponIndex].m_weapon.m_attackBonus - aimMod 
            - BattleAlgorithms.CalculateMovementPenalty(myStats.m_tilesMoved, myStats.m_tilesJumped) 
            - BattleAlgorithms.CalculateMovementModifier(control.m_mechStat.m_tilesMoved, control.m_mechStat.m_tilesJumped) 
            - BattleAlgorithms.CalculateRangeModifier(new Tile(myStats.m_curTileX, myStats.m_curTileY), new Tile(control.m_mechStat.m_curTileX, control.m_mechStat.m_curTileY), 
            myStats.m_weaponsSlots[weaponIndex].m_weapon.m_rangeModifier);

        return percentToHit;
    }
    /// <summary>
    /// Spells out the terms of CalculateHitPercent for the debug list, taking the target side from
    /// the cached m_control instead of a parameter.
    /// </summary>
    public string DEBUG_HitModifierString(MechStatsBattle myStats, int aimMod, int index)
    {
        string hitModifierString = "Gunnery: " + myStats.m_gunnery + " + attack bonus: " + myStats.m_weaponsSlots[index].m_weapon.m_attackBonus + " - aim mod: " + aimMod + " - mov penalty: "
            + BattleAlgorithms.CalculateMovementPenalty(myStats.m_tilesMoved, myStats.m_tilesJumped)
            + " - mov mod: " + BattleAlgorithms.CalculateMovementModifier(m_control.m_mechStat.m_tilesMoved, m_control.m_mechStat.m_tilesJumped)
            + " - range mod: " + BattleAlgorithms.CalculateRangeModifier(new Tile(myStats.m_curTileX, myStats.m_curTileY), new Tile(m_control.m_mechStat.m_curTileX, m_control.m_mechStat.m_curTileY),
            myStats.m_weaponsSlots[index].m_weapon.m_rangeModifier);

        return (hitModifierString);
    }




}
