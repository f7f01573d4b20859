using UnityEngine;

public partial class ShootingScript
{
    // Sets the launch direction of homing missile 'index': 'angle' is in degrees in the plane across the mech's facing,
    // 90 straight up, above 90 to the mech's left and below 90 to its right.
    void CalculateMissileAngle(ref BulletNfo bullet, ref WeaponShootingNfo weapon, ref Vector3 missileDir, ref float angle, int index)
    {
        float rad = angle * Mathf.Deg2Rad;
        missileDir = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * weapon.MissileDirVectorLengthFromMech;
        RotateMissile(ref missileDir);

        BulletNfo missile = weapon.BulletArray[index];
        missile.SetBulletDir(missileDir);
        weapon.BulletArray[index] = missile;
    }
}
