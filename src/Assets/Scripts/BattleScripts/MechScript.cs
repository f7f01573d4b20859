/*
 * Configures a battle mech's physics body: when the component is reset, the capsule is sized to
 * the mech and tipping is prevented.
 */
using UnityEngine;

[RequireComponent (typeof(CapsuleCollider))]
[RequireComponent (typeof(Rigidbody))]
[RequireComponent (typeof(MoveToTile))]
[RequireComponent (typeof(SnapToGrid))]
public class MechScript : MonoBehaviour {
	
    void Start()
    {
       
    }
	private void Reset () {
        CapsuleCollider collider = GetComponent<CapsuleCollider>();
        // Centre y of 3.25 is half the 6.5 height, so the capsule's bottom sits at the object's
        // origin.
        collider.center = new Vector3(0, 3.25f, 0);
        collider.radius = 2;
        collider.height = 6.5f;
        Rigidbody rigidbody = GetComponent<Rigidbody>();
        // Only yaw stays free, so the mech turns but cannot fall over.
        rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
	}

    void Update()
    {

    }
}
