/*
 * Checks camera control through ground points. Ground maps a screen point onto the ground plane,
 * so a pan must keep the grabbed point under the cursor and a rotation must keep the screen-centre
 * point fixed. Zoom is measured as the distance from the camera to that centre point.
 */
using UnityEngine;
using Xunit;
using static Driver;

public class CameraTests
{
    static float Yaw { get { return Driver.Camera.transform.rotation.eulerAngles.y; } }

    static float Zoom { get { return Vector3.Distance(Driver.Camera.transform.position, Ground(640, 400)); } }

    static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.05f, expected + " != " + actual);
    }

    [Fact]
    public void DragsKeysAndWheelPanRotateZoomAndMoveTheCamera()
    {
        Driver d = new Driver().ToBattle();
        Vector3 grabbed = Ground(400, 300);
        // A drag with button 2 pans the view: after one frame the point grabbed at (400,300) lies
        // under (700,450).
        d.Run("mouse 400 300", "down 2", "mouse 700 450", "frames 1", "up 2");
        AssertNear(grabbed, Ground(700, 450));

        Vector3 focus = Ground(640, 400);
        // A 60-pixel drag with button 3 turns the yaw from 45 to 105 degrees. Holding a for 3 adds
        // 10 degrees, and d for 6 takes off 20.
        d.Run("mouse 400 300", "down 3", "mouse 460 300", "frames 1", "up 3");
        Assert.Equal(45 + 60, Yaw, 1);
        d.Run("key a 3");
        Assert.Equal(105 + 10, Yaw, 1);
        d.Run("key d 6");
        Assert.Equal(115 - 20, Yaw, 1);
        AssertNear(focus, Ground(640, 400));

        // Zoom stops at 14 however long w is held. Holding s for 3 goes back out to 20, and a 0.1
        // wheel step brings it in to 17.
        d.Run("key w 30");
        Assert.Equal(14, Zoom, 2);
        d.Run("key s 3");
        Assert.Equal(20, Zoom, 2);
        d.Run("scroll 0.1");
        Assert.Equal(17, Zoom, 2);

        float yaw = Yaw * Mathf.Deg2Rad;
        Vector3 forward = new Vector3(Mathf.Sin(yaw), 0, Mathf.Cos(yaw)), right = new Vector3(Mathf.Cos(yaw), 0, -Mathf.Sin(yaw));
        d.Run("key up 3");
        AssertNear(focus + forward * 10, Ground(640, 400));
        d.Run("key right 3");
        AssertNear(focus + forward * 10 + right * 10, Ground(640, 400));
        d.Run("key left 3", "key down 3");
        AssertNear(focus, Ground(640, 400));
    }
}
