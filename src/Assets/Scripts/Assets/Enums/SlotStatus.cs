/*
 * Serializable enum marking a slot as not in use, primary or secondary.
 */
using UnityEngine;
[System.Serializable]
public enum SlotStatus
{
	NOT_IN_USE,
	PRIMARY,
	SECONDARY
}
