using UnityEngine;
[System.Serializable]
public  enum HitLocatio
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
