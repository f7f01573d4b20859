/*
 * Serializable enum of hit locations: none, head, torso, each arm and leg, and crit.
 */
using UnityEngine;
[System.Serializable]
public  enum HitLocation
{
	NONE,
	HEAD,
	TORSO,
	RIGHT_ARM,
	LEFT_ARM,
    RIGHT_LEG,
    LEFT_LEG,
    CRIT
}
