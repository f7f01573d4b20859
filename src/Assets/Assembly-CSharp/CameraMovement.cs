/*
 * An orbiting camera driven by three values: a ground focus point, a yaw in degrees and a zoom
 * distance. UpdateCameraTransform rebuilds the transform from these after every change. Update has
 * two modes. While TargetTo or SetTargetRotation is animating, it only eases toward the target.
 * Otherwise it reads input: dragging with Fire2 pans so the grabbed ground point follows the
 * cursor, dragging with Fire3 rotates, the wheel and W/S zoom, A/D rotate and the arrow keys pan
 * relative to the yaw. ScreenToGround supplies the ground points used for panning.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    bool m_moveCameraDown = false;
    bool m_rotateCameraDown = false;

    /// <summary>
    /// Ground point under the cursor when the Fire2 drag began.
    /// </summary>
    Vector3 m_hitPointStart;

    // Camera Xz plane movement.
    Vector3 m_oldCameraPosition;
    /// <summary>
    /// The focus point on the ground, not the camera's actual position; the camera sits
    /// m_zoomDistance behind it.
    /// </summary>
    Vector3 m_cameraPosition;

    // Camera up-axis rotation.
    float m_oldCameraRotation;
    /// <summary>
    /// Screen x of the cursor when the Fire3 drag began.
    /// </summary>
    float m_cameraRotationStart;

    bool m_moving = false;
    public Transform m_target;

    bool m_targetingRotation = false;
    float m_targetRotation = 0;

    public float m_zoomDistance = 16.0f;
    public float m_zoomMax = 20.0f;
    /// <summary>
    /// The wheel and W/S zoom are clamped to the range between m_zoomMin and m_zoomMax.
    /// </summary>
    public float m_zoomMin = 14.0f;

    public float m_cameraRotationSpeed = 300.0f;
    public float m_zoomSpeed = 30.0f;

    /// <summary>
    /// Yaw in degrees about world Y. It is not wrapped during input, only in TurnToTargetAngle.
    /// </summary>
    float m_cameraRotation = 45.0f;

    public bool m_useRotationZoomKeys = true;
    public bool m_useMovementKeys = true;

    public float m_keyRotationSpeed = 100.0f;
    public float m_keyZoomSpeed = 100.0f;
    public float m_keyMovementSpeed = 100.0f;

	// Use this for initialization
	void Start ()
    {
        UpdateCameraTransform();
	}

    void Update()
    {
        if (m_moving || m_targetingRotation)
        {
            if (m_moving)
            {
                // Each frame moves a quarter of the remaining offset, so the speed depends on
                // frame rate: 8 units away becomes 6, then 4.5. The focus snaps onto the target
                // once the horizontal squared distance is under 0.1 (about 0.32 units). The target
                // is read every frame, so it can be moving.
                Vector3 focusVector = m_target.position - m_cameraPosition;

                float squareDistance = new Vector2(focusVector.x, focusVector.z).sqrMagnitude;

                m_cameraPosition += focusVector * 0.25f;

                if (squareDistance < 0.1f)
                {
                    m_cameraPosition = m_target.position;

                    m_moving = false;
                }
            }

            if (m_targetingRotation)
            {
                // Steps at most m_cameraRotationSpeed × deltaTime degrees along the shorter way
                // round.
                m_cameraRotation = TurnToTargetAngle(m_cameraRotation, m_targetRotation, m_cameraRotationSpeed * Time.deltaTime);

                if (m_cameraRotation == m_targetRotation)
                    m_targetingRotation = false;
            }

            // While either animation runs, all mouse and key input is ignored.
            UpdateCameraTransform();
        }
        else
        {
            // Move the camera.
            if (Input.GetButtonDown("Fire2"))
            {
                // A pan drag starts only if the cursor hits the ground layer. Otherwise releasing
                // the button is the only effect.
                if (ScreenToGround(Input.mousePosition, out m_hitPointStart, true))
                {
                    m_moveCameraDown = true;
                    m_oldCameraPosition = m_cameraPosition;
                }
            }
            else if (Input.GetButtonUp("Fire2"))
            {
                m_moveCameraDown = false;
            }

            // Rotate the camera.
            if (Input.GetButtonDown("Fire3"))
            {
                m_rotateCameraDown = true;
                m_oldCameraRotation = m_cameraRotation;
                m_cameraRotationStart = Input.mousePosition.x;
            }
            else if (Input.GetButtonUp("Fire3"))
            {
                m_rotateCameraDown = false;
            }

            if (m_moveCameraDown)
            {
                Vector3 movementHit;
                Vector3 newPoint = Input.mousePosition;

                if (ScreenToGround(newPoint, out movementHit, true))
                {
                    Vector3 debug = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(newPoint.x, newPoint.y, GetComponent<Camera>().nearClipPlane));

                    Debug.DrawLine(movementHit, debug, Color.red);

                    // The hit is taken with the camera already shifted by m_cameraPosition -
                    // m_oldCameraPosition, so that shift is removed to get the drag as it would
                    // look from the starting camera. Moving the focus by the negative of that drag
                    // keeps the grabbed ground point under the cursor.
                    m_cameraPosition = m_oldCameraPosition - (new Vector3(movementHit.x, 0.0f, movementHit.z) - (m_cameraPosition - m_oldCameraPosition) - new Vector3(m_hitPointStart.x, 0.0f, m_hitPointStart.z));
                    UpdateCameraTransform();
                }
            }

            if (m_rotateCameraDown)
            {
                // Get degrees and rotate camera.
                m_cameraRotation = m_oldCameraRotation + (Input.mousePosition.x - m_cameraRotationStart);

                UpdateCameraTransform();
            }

            // Scroll to zoom.
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            if (scroll != 0.0f)
            {
                // Scrolling up gives a positive value and zooms in. With defaults, 16 - 0.1 × 30 =
                // 13 is clamped to 14.
                m_zoomDistance = Mathf.Clamp(m_zoomDistance - scroll * m_zoomSpeed, m_zoomMin, m_zoomMax);

                UpdateCameraTransform();
            }

            // WASD-style camera rotation and zooming.
            if (m_useRotationZoomKeys)
            {
                // Each pair is an if/else, so A wins over D and W wins over S when both are held.
                if (Input.GetKey(KeyCode.A))
                {
                    // Rotate.
                    m_cameraRotation += m_keyRotationSpeed * Time.deltaTime;
                    UpdateCameraTransform();
                }
                else if (Input.GetKey(KeyCode.D))
                {
                    // Rotate.
                    m_cameraRotation -= m_keyRotationSpeed * Time.deltaTime;
                    UpdateCameraTransform();
                }

                if (Input.GetKey(KeyCode.W))
                {
                    // Zoom in.
                    m_zoomDistance = Mathf.Clamp(m_zoomDistance - m_keyZoomSpeed * Time.deltaTime, m_zoomMin, m_zoomMax);
                    UpdateCameraTransform();
                }
                else if (Input.GetKey(KeyCode.S))
                {
                    // Zoom out
                    m_zoomDistance = Mathf.Clamp(m_zoomDistance + m_keyZoomSpeed * Time.deltaTime, m_zoomMin, m_zoomMax);
                    UpdateCameraTransform();
                }
            }

            // For moving with arrow keys, relative. Also uses rotation.
            if (m_useMovementKeys)
            {
                if (Input.GetKey(KeyCode.RightArrow))
                {
                    // Move right.
                    float rads = -m_cameraRotation * Mathf.Deg2Rad;
                    float speed = m_keyMovementSpeed * Time.deltaTime;
                    m_cameraPosition.x += Mathf.Cos(rads) * speed;
                    m_cameraPosition.z += Mathf.Sin(rads) * speed;

                    UpdateCameraTransform();
                }
                else if (Input.GetKey(KeyCode.LeftArrow))
                {
                    // Move left.
                    float rads = -m_cameraRotation * Mathf.Deg2Rad;
                    float speed = -m_keyMovementSpeed * Time.deltaTime;
                    m_cameraPosition.x += Mathf.Cos(rads) * speed;
                    m_cameraPosition.z += Mathf.Sin(rads) * speed;

                    UpdateCameraTransform();
                }

                if (Input.GetKey(KeyCode.UpArrow))
                {
                    // Move forwards.
                    float rads = m_cameraRotation * Mathf.Deg2Rad;
                    float speed = m_keyMovementSpeed * Time.deltaTime;
                    m_cameraPosition.z += Mathf.Cos(rads) * speed;
                    m_cameraPosition.x += Mathf.Sin(rads) * speed;

                    UpdateCameraTransform();
                }
                else if (Input.GetKey(KeyCode.DownArrow))
                {
                    // Move backwards.
                    float rads = m_cameraRotation * Mathf.Deg2Rad;
                    float speed = -m_keyMovementSpeed * Time.deltaTime;
                    m_cameraPosition.z += Mathf.Cos(rads) * speed;
                    m_cameraPosition.x += Mathf.Sin(rads) * speed;

                    UpdateCameraTransform();
                }
            }
        }
    }

    /// <summary>
    /// Works relative to the current angle. The difference to the target is wrapped into (-180,
    /// 180], and the function then steps at most 'by' degrees toward it, or lands on it if it is
    /// closer. From 170 toward -170 with a step of 5, the wrapped difference is 20, so the result
    /// is 175.
    /// </summary>
    float TurnToTargetAngle(float angle, float target, float by)
    {
        float oldAngle = angle;
        angle = 0;
        target = WrapAngle(target - oldAngle);

        float dist = Mathf.Abs(target);
        if (dist < by)
        {
            angle = target;
        }
        else
        {
            if (target < 0)
                by *= -1;

            angle += by;
        }

        angle += oldAngle;
        return WrapAngle(angle);
    }

    /// <summary>
    /// Maps into (-180, 180]: 190 becomes -170, and -180 becomes 180.
    /// </summary>
    float WrapAngle(float angle)
    {
        while (angle > 180)
            angle -= 360;
        while (angle <= -180)
            angle += 360;

        return angle;
    }

    public void SetTargetRotation(float rotation)
    {
        m_targetRotation = rotation;
        m_targetingRotation = true;
    }

    /// <summary>
    /// Keeps a reference, not a copy of the position, so the pan follows the target if it moves
    /// before the camera arrives.
    /// </summary>
    public void TargetTo(Transform transform)
    {
        m_target = transform;
        m_moving = true;
    }

    void UpdateCameraTransform()
    {
        // First, reset transform.
        transform.rotation = new Quaternion();

        // Move the camera to its place.
        transform.position = m_cameraPosition;

        // The order matters. After the reset, the yaw is about world Y, then the 45° pitch is
        // about the yawed local X, and the move back is along the camera's own -Z. This leaves the
        // camera looking down at the focus point from 45° above.
        transform.Rotate(new Vector3(0.0f, 1.0f, 0.0f), m_cameraRotation);
        transform.Rotate(new Vector3(1.0f, 0.0f, 0.0f), 45.0f);

        transform.Translate(new Vector3(0.0f, 0.0f, -m_zoomDistance));
    }

    public bool ScreenToGround(Vector3 screenPosition, out Vector3 hitPoint, bool onlyGroundPlane = false)
    {
        // Cast a ray from screen to ground and get the hit point.
        var ray = GetComponent<Camera>().ScreenPointToRay(new Vector3(screenPosition.x, screenPosition.y, 0));
        RaycastHit hit;
        // By default only layer 0 is hit. With onlyGroundPlane set, only layer 9 is hit. Rays
        // longer than 1000 units miss, and on a miss hitPoint is zero and the result is false.
        int layerMask = 1;
        if (onlyGroundPlane)
            layerMask = 1 << 9;
        if (Physics.Raycast(ray, out hit, 1000.0f, layerMask))
        {
            hitPoint = hit.point;
            return true;
        }
        hitPoint = new Vector3();
        return false;
    }
}
