/*
 * Holds the line material that GridScript.Create uses for tile outlines.
 */
using UnityEngine;

public class MaterialContainer : MonoBehaviour 
{
	public Material m_material;

	void Start () 
	{
		
	}

	void Update () 
	{
		
	}

}
