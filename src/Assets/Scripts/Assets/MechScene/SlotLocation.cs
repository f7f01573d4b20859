/// <summary>
/// Serializable enum naming five slot positions across both arms and the torso.
/// </summary>
[System.Serializable]
public enum SlotLocatio
{
	ARM_RIGHT,
	ARM_LEFT,
	TORSO_RIGHT,
	TORSO_LEFT,
	TORSO_BACK
}
