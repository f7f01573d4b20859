/*
 * Per-projectile shot data: flight direction, spawn position, rotation, and optional floating text
 * with its show flag.
 */
using UnityEngine;

public struct BulletNfo {
    public string Text;
    public Vector3 BulletDir;
    public Vector3 BulletPos;
    public Quaternion BulletQuat;
    public bool PrintText;

    public void SetBulletDir(Vector3 dir)
    {
        BulletDir = dir;
    }
    
}
