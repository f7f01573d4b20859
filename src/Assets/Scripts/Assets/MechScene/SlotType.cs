/*
 * Enumerates eight slot types, from ballistic and energy to missile variants and laser.
 */
using UnityEngine;

public enum SlotType{
	BALLISTIC,
	ENERGY,
    MISSILE,
    OMNI,
    MISSILE_SWARM,
    MISSILE_HOMING,
    DIRECT,
    LASER,
}
