using UnityEngine;

public class SnapToGrid : MonoBehaviour {
	void Start() {

	}
	
	// Called on reset of the inspector
	void Reset() {
	}
	
	public void Snap() { // called on button pressed, locks the rotation of the mech while it is being placed
		rigidbody.constraints = RigidbodyConstraints.FreezeRotationX |
						        RigidbodyConstraints.FreezeRotationZ;
		// Find the level to get the information back
		GameObject level = GameObject.FindGameObjectWithTag("Level");
		// Requires an object tagged Level carrying LevelData; otherwise level or data is null
		// here.
		LevelData data = (LevelData)level.GetComponent(typeof(LevelData));
        // Convert the position to a tile where the mech was placed;
        Tile tile = data.PositionToTile(transform.position);
        // Obtain the position of the tile in 3D coordinates and the set the mech position to that one;
        Vector3 newpos = data.TileToPosition(tile);	
		// Only X and Z snap to the tile; the height is kept.
		newpos.y = transform.position.y;
		transform.position = newpos;
		// Obtain the stats to be able to change them
		MechStatsBattle stats = GetComponent<MechStatsBattle>();
		// Update the stats of the mech
        stats.m_curTileX = tile.X;
        stats.m_curTileY = tile.Y;
		
		// Update the reference in the leveldata
		data.GetTileData(tile).MechInTile = gameObject;
         
		// Round the facing to a Direction and rotate back to it, so stored and shown facing match.
		Direction dir = DirectionHelper.RotationToDirection(transform.rotation);
        stats.m_curDirection = dir;
        transform.rotation = DirectionHelper.DirectionToRotationQuat(dir);

		// Once placed, every position and rotation axis is frozen.
		rigidbody.constraints = RigidbodyConstraints.FreezePositionX |
		                        RigidbodyConstraints.FreezePositionY |
		                        RigidbodyConstraints.FreezePositionZ |
		                        RigidbodyConstraints.FreezeRotationX |
		                        RigidbodyConstraints.FreezeRotationY |
		                        RigidbodyConstraints.FreezeRotationZ |
		                        (RigidbodyConstraints)1;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
