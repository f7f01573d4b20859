/*
 * Floating damage text that rises at 6 units per second and faces the camera. A shared static
 * keeps track of the lowest text, so each new text starts below it instead of overlapping.
 */
using UnityEngine;

public class DamageScript : MonoBehaviour
{
    void Start()
    {
        // Spawns at least 5.5 below the lowest text. For example, with the lowest at 0, a text at
        // 10 moves to -5.5 and the next one to -11.
        if (transform.position.y > m_smallestYVal - 5.5f)
        {
            transform.position = new Vector3(transform.position.x, m_smallestYVal - 5.5f, transform.position.z);
            m_smallestYVal = transform.position.y;
        }

        if (transform.position.y < m_smallestYVal)
        {
            m_smallestYVal = transform.position.y;
        }


    }

    private float m_diff;

    static public float m_smallestYVal = 0;
    // Update is called once per frame
    void Update()
    {

        GameObject[] objects = GameObject.FindGameObjectsWithTag("DmgText");
        float myTemp = 10000f;
        foreach (GameObject o in objects)
        {
            if (o.transform.position.y < myTemp)
            {
                myTemp = o.transform.position.y;
            }
        }
        // Rescanned every frame; with no tagged texts it becomes 10000.
        m_smallestYVal = myTemp;

        transform.position += new Vector3(0, 6 * Time.deltaTime, 0);
        transform.LookAt(Camera.main.transform);
        // LookAt sets the rotation fresh each frame, so this tilt and turn do not build up.
        transform.localEulerAngles += new Vector3(45, 180, 0);

    }
}
