/*
 * Four single-bit directions that can be combined; Front and Back alias Up and Down.
 */
using UnityEngine;

[System.Serializable]
public enum Direction
{
    None =      0x00,
    Up =        0x01,
    Right =     0x02,
    Down =      0x04,
    Left =      0x08,
    // Old convention.
    Front =     0x01,
    Back =      0x04,
    All =       0x0F
}
