/*
 * Value type grouping a weapon's bullets, slot type, firing duration and missile guidance
 * parameters.
 */
using System.Collections.Generic;
using UnityEngine;
public struct WeaponShootingNfo
{
	/// <summary>
	/// Copying the struct shares this same list instance.
	/// </summary>
	public List<BulletNfo> BulletArray;
	public SlotType WeaponType;
	public float FiringTimeInSeconds;
    // Missile/homing only variables to be used.
    public GameObject Projectile;
    public Vector3 Target;
    public Vector2 UpperArcLimit;
    public Vector2 LowerArcLimit;
	public float MissileSpeed;
	public float MissileMaxTurningAngle;
	public float MissileDirVectorLengthFromMech;
}
