/*
 * Converts between the four grid facings and their other forms: relative turns, indices 1 to 4,
 * tile offsets, world positions and Y rotations. Front is +Y on the grid and +Z in the world,
 * Right is +X, and GetRight steps Front, Right, Back, Left in a cycle. Values outside the four
 * facings map to None, 0 or a logged fallback.
 */
using UnityEngine;

public class DirectionHelper {
	public static Direction GetRight(Direction direction) {
		switch (direction) {
			case Direction.Front:
				return Direction.Right;
			case Direction.Right:
				return Direction.Back;
			case Direction.Back:
				return Direction.Left;
			case Direction.Left:
				return Direction.Front;
		}
		return Direction.None;
	}
	public static Direction GetLeft(Direction direction) {
		switch (direction) {
			case Direction.Front:
				return Direction.Left;
			case Direction.Right:
				return Direction.Front;
			case Direction.Back:
				return Direction.Right;
			case Direction.Left:
				return Direction.Back;
		}
		return Direction.None;
	}
	public static Direction GetBack(Direction direction) {
		switch (direction) {
			case Direction.Front:
				return Direction.Back;
			case Direction.Right:
				return Direction.Left;
			case Direction.Back:
				return Direction.Front;
			case Direction.Left:
				return Direction.Right;
		}
		return Direction.None;
	}
	/// <summary>
	/// Where direction1 lies relative to direction2: GetSide(Right, Front) is Right, GetSide(Front,
	/// Right) is Left, equal facings give Front.
	/// </summary>
	public static Direction GetSide(Direction direction1, Direction direction2) {
		if (direction1 == direction2) {
			return Direction.Front;
		}
		if (direction1 == DirectionHelper.GetRight(direction2)) {
			return Direction.Right;
		}
		if (direction1 == DirectionHelper.GetBack(direction2)) {
			return Direction.Back;
		}
		if (direction1 == DirectionHelper.GetLeft(direction2)) {
			return Direction.Left;
		}
		return Direction.None;
	}
	/// <summary>
	/// Shifts value by whole spans of max-min+1: Wrap(370, 0, 359) is 10 and Wrap(-30, 0, 359) is
	/// 330.
	/// </summary>
	private static int Wrap(int value, int min, int max) {
		int scope = max-min+1;
		while (value < min) {
			value += scope;
		}
		while (value > max) {
			value -= scope;
		}
		return value;
	}
	private static float Wrap(float value, float min, float max) {
		float scope = max-min+1;
		while (value < min) {
			value += scope;
		}
		while (value > max) {
			value -= scope;
		}
		return value;
	}
	public static Direction RotationToDirection(Quaternion rotation) {
		return RotationToDirection(rotation.eulerAngles.y);
	}
	/// <summary>
	/// Adds 90 and truncates before wrapping, so yaw 0 gives Front, 90 Right, 180 Back and 270
	/// wraps to 0, Left; each facing covers a 90 degree band.
	/// </summary>
	public static Direction RotationToDirection(float rotation) {
		rotation += 90;
		float xRot = Wrap((int)rotation, 0, 359);
		if ( xRot > 45 && xRot <= 135 ) {
			return Direction.Front;
		} else if ( xRot > 135 && xRot <= 225 ) {
			return Direction.Right;
		} else if ( xRot > 225 && xRot <= 315 ) {
			return Direction.Back;
		} else if ( xRot > 315 || xRot <= 45 ) {
			return Direction.Left;
		} else {
			Debug.Log("Invalid direction in DirectionHelper.RotationToDirection()");
			return Direction.None;
		}
	}
	public static Quaternion DirectionToRotationQuat(Direction direction) {
		float rotation = DirectionToRotation(direction);

		Quaternion quat = new Quaternion();
		quat.eulerAngles = new Vector3(0, rotation, 0);
		return quat;
	}
	/// <summary>
	/// Inverse of RotationToDirection: Front 0, Right 90, Back 180, Left -90; other values are
	/// logged and give -90.
	/// </summary>
	public static float DirectionToRotation(Direction direction) {
		float rotation = 0;
		if (direction == Direction.Front) {
			rotation = 90;
		} else if (direction == Direction.Right) {
			rotation = 180;
		} else if (direction == Direction.Back) {
			rotation = 270;
		} else if (direction == Direction.Left) {
			rotation = 0;
		} else {
			Debug.Log("Invalid direction in DirectionHelper.DirectionToRotation()");
			rotation = 0;
		}
		rotation -= 90;
		return rotation;
	}
	/// <summary>
	/// Only tiles on one row or column give a facing; equal or diagonal tiles give None.
	/// </summary>
	public static Direction GetDirection(Tile fromTile, Tile toTile) {
		if (!fromTile.Equals(toTile)) {
			if (fromTile.X==toTile.X && toTile.Y > fromTile.Y) {
				return Direction.Front;
			} else
			if (fromTile.Y==toTile.Y && toTile.X > fromTile.X) {
				return Direction.Right;
			} else
			if (fromTile.X==toTile.X && toTile.Y < fromTile.Y) {
				return Direction.Back;
			} else
			if (fromTile.Y==toTile.Y && toTile.X < fromTile.X) {
				return Direction.Left;
			}
		}
		return Direction.None;
	}
  /// <summary>
  /// Works in the x-z plane, with points under 3 units apart giving None. The angle of (dz, -dx) is
  /// wrapped and bands of plus or minus margin around 90, 180, 270 and 0 pick Front, Right, Back,
  /// Left, so +z is Front and +x Right; a margin under 45 leaves gaps that give None.
  /// </summary>
  public static Direction GetDirection(Vector3 fromPoint, Vector3 toPoint, float margin = 45) {
    Vector2 dist = new Vector2(toPoint.x-fromPoint.x, toPoint.z-fromPoint.z);

    if (dist.magnitude < 3f) {
      return Direction.None;
    }

    float xRot = Wrap(Mathf.Atan2(dist.y, -dist.x)*Mathf.Rad2Deg, 0, 359);

    if ( xRot > 90-margin && xRot <= 90+margin ) {
      return Direction.Front;
    } else if ( xRot > 180-margin && xRot <= 180+margin ) {
      return Direction.Right;
    } else if ( xRot > 270-margin && xRot <= 270+margin ) {
      return Direction.Back;
    } else if ( xRot > 360-margin || xRot <= margin ) {
      return Direction.Left;
    } else {
      return Direction.None;
    }
  }
	/// <summary>
	/// Indices 1 to 4 follow the order Algorithm loops over; GetDirectionIndex is the inverse, with
	/// 0 for anything else.
	/// </summary>
	public static Direction GetDirection(int index) {
		if (index == 1) {
			return Direction.Front;
		} else
		if (index == 2) {
			return Direction.Right;
		} else
		if (index == 3) {
			return Direction.Back;
		} else
		if (index == 4) {
			return Direction.Left;
		}
		return Direction.None;
	}
	public static int GetDirectionIndex(Direction direction) {
		if (direction == Direction.Front) {
			return 1;
		} else
		if (direction == Direction.Right) {
			return 2;
		} else
		if (direction == Direction.Back) {
			return 3;
		} else
		if (direction == Direction.Left) {
			return 4;
		}
		return 0;
	}
}
