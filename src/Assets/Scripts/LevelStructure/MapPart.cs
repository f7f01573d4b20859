/*
 * Records one map part's 32-unit cell index, its object and its GridScript.
 */
using UnityEngine;

[System.Serializable]
public class MapPart
{
	public int X;
	public int Y;
	public GameObject GameObject;
	public GridScript Script;
}
