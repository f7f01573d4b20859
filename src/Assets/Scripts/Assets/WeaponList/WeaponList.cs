using UnityEngine;

/// <summary>
/// Holds only the two weapon arrays; Start and Update do nothing.
/// </summary>
public class WeaponList : MonoBehaviour {
	// There could be more than 1 primary weapon.
	public GameObject[] PrimaryWeapons;
	// There could be more than 1 secondary weapon.
	public GameObject[] SecondaryWeapons;

	void Start () {
	 
	}
	
	void Update () {
	
	}

}
