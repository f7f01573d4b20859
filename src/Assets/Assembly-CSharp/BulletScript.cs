/*
 * A projectile that moves itself every frame and, when it hits something or its life runs out,
 * plays impact effects, can spawn a damage text and then destroys itself. Start turns the
 * direction vector's length into a lifetime in frames and sets up the sounds and the per-type
 * particles and rotation. Update moves ordinary bullets a fixed step per frame, adding a sine
 * wobble for missiles. Homing missiles instead fly at m_speed and re-aim at m_target every
 * m_missileUpdateRate seconds, with a capped turn. Trigger contact, expired lifetime and homing
 * proximity all start the Kill coroutine. Each of those checks requires m_dead to be false, and
 * Kill sets it, so Kill runs once per bullet.
 */
using UnityEngine;
using System.Collections;
using System;

public class BulletScript : MonoBehaviour
{
    public GameObject m_dmgText;
    public TextMesh m_3dText;
    public Vector3 m_dir;
    /// <summary>
    /// Frames left to live. For non-homing bullets, Start sets it to the number of steps needed to
    /// cover m_dir's original length, and Update counts it down.
    /// </summary>
    int m_time = 0;
    public string m_text;
    public SlotType m_type;

    // Missile things
    float m_shootTime = 0;
    float m_randomArch = 0;
    /// <summary>
    /// Upper limit, in degrees, on how far a homing missile turns in one guidance update.
    /// </summary>
    public float m_maxTurningAngle = 0;

    public Vector3 m_target;

    public float m_speed = 0;
    float m_missileNextUpdate = 0;

    float m_prevDistToTarget = 0;
    float m_distToTarget = 0;

    // Normal bullets.
    bool m_dead = false;

    /// <summary>
    /// Steps per world unit. A non-homing bullet moves 1 / m_multip units per frame, so raising it
    /// slows the bullet and lengthens its lifetime in frames.
    /// </summary>
    public int m_multip = 1;

    public AudioSource m_shootingSound;

    public AudioSource m_missileLoop;
    public AudioSource m_missileExplosion;

    public AudioSource[] m_directHit = new AudioSource[3];

    public bool m_printText;

    // For homing missiles only.
    Vector3 m_missileCurves = Vector3.zero;
    float m_missileUpdateRate = 0.1f;

    Quaternion m_laserQuat = new Quaternion();

    public void OnTriggerEnter(Collider collider)
    {
        if (!m_dead)
        {
            // Contact kills a non-homing bullet only when fewer than 5 frames of life remain. A
            // homing missile dies on contact only within 8 units of its target.
            if (m_time < 5 && m_type != SlotType.MISSILE_HOMING)
            {
                if (m_type == SlotType.MISSILE_SWARM || m_type == SlotType.MISSILE)
                {
                    m_missileExplosion.Play();
                }
                StartCoroutine(Kill());
            }
            else
            {
                if (m_type == SlotType.MISSILE_HOMING && Vector3.Distance(transform.position, m_target) < 8)
                    StartCoroutine(Kill());
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Random.Range with ints excludes its upper bound, so the pitch is one of 0.6 to 1.3.
        m_shootingSound.pitch = UnityEngine.Random.Range(6, 14) * 0.1f;
        m_shootingSound.Play();

        // Calculate how many frames the dmg text is on.
        if (m_type != SlotType.MISSILE_HOMING)
        {
            // size keeps the original vector. After normalising, m_dir has length 1, so m_time
            // becomes length × m_multip. For example, a length of 40 with m_multip 2 gives 80
            // frames of 0.5 units each.
            Vector3 size = m_dir;
            m_dir.Normalize();
            m_time = (int)(size.magnitude / (m_dir.magnitude / (float)m_multip));
        }

        m_3dText = m_dmgText.GetComponent(typeof(TextMesh)) as TextMesh;
        Transform ps = transform.Find("MF");

        switch (m_type)
        {
            case SlotType.MISSILE:
                {
                    m_shootTime = Time.time;
                    m_shootTime = m_shootTime * Time.deltaTime * UnityEngine.Random.Range(0, 60);

                    // Wobble amplitude, one of 0.0 to 1.4 in steps of 0.1.
                    m_randomArch = (UnityEngine.Random.Range(0, 15) * 0.1f);

                    m_missileLoop.loop = true;
                    m_missileLoop.Play();

                    ps = transform.Find("MF");

                    float mod = 5;
                    // The trail particles move opposite to the flight direction, with the
                    // horizontal components scaled by 5.
                    ps.particleEmitter.localVelocity = -new Vector3(m_dir.x * mod, m_dir.y, m_dir.z * mod);
                }
                break;
            case SlotType.MISSILE_HOMING:
                {
                    m_missileNextUpdate = Time.time + m_missileUpdateRate;
                    m_time = 20;

                    m_missileLoop.loop = true;
                    m_missileLoop.Play();

                    ps = transform.Find("MF");

                    float mod = 5;
                    ps.particleEmitter.localVelocity = -new Vector3(m_dir.x * mod, m_dir.y, m_dir.z * mod);
                }
                break;
            case SlotType.MISSILE_SWARM:
                {
                    m_shootTime = Time.time;
                    m_shootTime = m_shootTime * Time.deltaTime * UnityEngine.Random.Range(0, 60);

                    m_randomArch = (UnityEngine.Random.Range(0, 15) * 0.1f);

                    m_missileLoop.loop = true;
                    m_missileLoop.Play();

                    // Swarm missiles move at double speed in Update, so half the frames still
                    // cover the same distance.
                    m_time /= 2;
                    ps = transform.Find("MF");

                    float mod = 5;
                    ps.particleEmitter.localVelocity = -new Vector3(m_dir.x * mod, m_dir.y, m_dir.z * mod);
                }
                break;
            case SlotType.ENERGY:
                {
                    // The rotation is reset first so that the yaw below is absolute and does not
                    // add to a previous rotation.
                    transform.rotation = Quaternion.identity;

                    // Calculate the angle between the vectors with a dot product.

                    float rot = Vector2.Angle(new Vector2(-1, 0), new Vector2(m_dir.x, m_dir.z));
                    // Vector2.Angle is unsigned (0 to 180), so the sign is flipped for directions
                    // with negative z and non-zero x. For example, (1, 0, -1) gives 135, which
                    // becomes -135.
                    if (m_dir.x < 0 && m_dir.z < 0)
                        rot = rot * -1;
                    else if (m_dir.x > 0 && m_dir.z < 0)
                        rot = rot * -1;

                    // Rotate to that angle!
                    transform.Rotate(new Vector3(0, 1, 0), rot);
                    // Kept so that Update can restore this heading every frame for ENERGY and
                    // LASER bullets.
                    m_laserQuat = transform.rotation;

                    ps = transform.Find("MF");
                    ps.particleEmitter.useWorldSpace = true;
                    // The trail is emitted in world space and drifts along the flight direction at
                    // 2.5 times m_dir.
                    ps.particleEmitter.worldVelocity = new Vector3(m_dir.x * 5 / 2, 0, m_dir.z * 5 / 2);
                }
                break;
            case SlotType.BALLISTIC:
                {
                    transform.rotation = Quaternion.identity;

                    // Calculate the angle between the vectors with a dot product.

                    float rot = Vector2.Angle(new Vector2(-1, 0), new Vector2(m_dir.x, m_dir.z));
                    if (m_dir.x < 0 && m_dir.z < 0)
                        rot = rot * -1;
                    else if (m_dir.x > 0 && m_dir.z < 0)
                        rot = rot * -1;

                    // Rotate to that angle!
                    transform.Rotate(new Vector3(0, 1, 0), rot);
                    m_laserQuat = transform.rotation;

                    ps = transform.Find("MF");
                    ps.particleEmitter.useWorldSpace = true;
                    ps.particleEmitter.worldVelocity = new Vector3(m_dir.x * 5 / 2, 0, m_dir.z * 5 / 2);
                }
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Normal bullets.
        if (m_type != SlotType.MISSILE_HOMING)
        {
            if (!m_dead)
            {
                float mod = 1;
                if (m_type == SlotType.MISSILE_SWARM)
                {
                    mod = 2;
                }
                // Swarm missiles take double steps.
                transform.position += (m_dir) / (float)m_multip * mod;
                transform.position -= m_missileCurves;
            }

            if (m_type == SlotType.ENERGY || m_type == SlotType.LASER)
            {
                transform.rotation = m_laserQuat;
            }

            if (m_type == SlotType.MISSILE || m_type == SlotType.MISSILE_SWARM)
            {
                // The vertical bob uses sin(4t). The sideways sway, sin(6t) × 3.5 × amplitude
                // added to m_dir.x, is rotated by the angle between m_dir and world up. For level
                // flight that angle is 90°, which gives x = -left.z and z = left.x.
                m_missileCurves = new Vector3(0.0f, (float)Math.Sin((Time.time - m_shootTime) * 4) * m_randomArch, 0.0f);
                Vector3 left = new Vector3((float)Math.Sin((Time.time - m_shootTime) * 6) * m_randomArch * 3.5f + m_dir.x, 0, m_dir.z);
                float a = Vector3.Angle(Vector3.up, m_dir);
                float b = (float)(Math.Cos(a * Mathf.Deg2Rad));
                float c = (float)(Math.Sin(a * Mathf.Deg2Rad));
                float x = left.x * b - left.z * c;
                float y = left.x * c + left.z * b;
                m_missileCurves.x += x;
                m_missileCurves.z += y;
            }
            transform.position += m_missileCurves;
        }
        else
        {
            // Lerping toward the unnormalised target offset changes m_dir's length, so it is
            // normalised again before each move.
            m_dir.Normalize();
            transform.position += m_dir * m_speed * Time.deltaTime;
            // Update guiding.
            if (m_missileNextUpdate < Time.time)
            {
                m_missileNextUpdate = Time.time + m_missileUpdateRate;

                // Lerp.
                Vector3 target = m_target - transform.position;

                // Turn fraction. With m_maxTurningAngle 30 and an angle of 90, srand is 1/3 and
                // m_dir moves a third of the way toward the offset vector. Angles within the limit
                // give srand 1, which points m_dir straight along the offset.
                float ang = Vector3.Angle(target, m_dir);

                if (ang > 180 || ang < -180)
                    ang = Vector3.Angle(m_dir, target);

                float srand = 1;
                // 1 = instant turn, 0 = no way. Should be based on speed and turning rate.
                if (m_maxTurningAngle < ang)
                {
                    srand = (m_maxTurningAngle / ang);
                }
                if (ang != 0)
                    m_dir = Vector3.Lerp(m_dir, target, srand);

                ang = Vector3.Angle(target, m_dir);

                if (ang > 180 || ang < -180)
                    ang = Vector3.Angle(m_dir, target);
            }
        }

        if (!m_dead)
        {
            // Counts down for every type, but only non-homing bullets die when it runs out.
            m_time--;
            if (m_time < 0 && m_type != SlotType.MISSILE_HOMING)
            {
                StartCoroutine(Kill());
            }

            if (m_type == SlotType.MISSILE_HOMING)
            {
                // If hit target, do effects etc.
                m_prevDistToTarget = m_distToTarget;
                m_distToTarget = Vector3.Distance(transform.position, m_target);
                if (m_distToTarget < 10.0f)
                {
                    if (m_distToTarget > m_prevDistToTarget)
                        StartCoroutine(Kill());
                }
            }
        }
    }

    IEnumerator Kill()
    {
        // Set first, so the trigger and Update checks start no second Kill while this coroutine
        // waits.
        m_dead = true;
        // Delete bullet count.
        ShootingScript.m_bulletsInAir--;

        // Deactivate.
        gameObject.rigidbody.constraints = (RigidbodyConstraints)127;

        if (renderer != null)
            gameObject.renderer.enabled = false;

        if (collider != null)
            gameObject.collider.isTrigger = false;

        ParticleEmitter[] pEmitterList = GetComponentsInChildren<ParticleEmitter>();
        foreach (ParticleEmitter pEmitter in pEmitterList)
        {
            if (pEmitter != null)
            {
                // Emission stops on every particle system in the children. The explosion's emitter
                // is switched back on further down.
                pEmitter.emit = false;
            }
        }

        m_speed = 0;

        if (m_type == SlotType.LASER || m_type == SlotType.DIRECT || m_type == SlotType.ENERGY)
        {
            // LASER, DIRECT and ENERGY hits play one random clip from m_directHit; all other types
            // play the missile explosion.
            int rand = UnityEngine.Random.Range(0, m_directHit.Length);
            if (rand < 0)
                rand = 0;
            else if (rand >= m_directHit.Length)
                rand = m_directHit.Length - 1;
            m_directHit[rand].Play();

            // Unless the object's name contains "Particle", the particle renderers are hidden as
            // well.
            if (!gameObject.name.Contains("Particle"))
            {
                ParticleRenderer[] pREmitterList = GetComponentsInChildren<ParticleRenderer>();
                foreach (ParticleRenderer pRenderer in pREmitterList)
                {
                    if (pREmitterList != null)
                    {
                        pRenderer.enabled = false;
                    }
                }
            }
        }
        else
        {
            m_missileExplosion.Play();
        }

        // Instantiate a text object with the text of the bullet's m_damage.
        m_3dText.text = m_text;
        if (m_printText)
            Instantiate(m_dmgText, new Vector3(transform.position.x, transform.position.y + 10, transform.position.z), Quaternion.identity);

        // A child named "Explosion" is required. Its renderer and emitter are switched on after
        // everything else has been turned off.
        Transform tf = transform.Find("Explosion");
        ParticleRenderer rend = tf.GetComponent<ParticleRenderer>();
        rend.enabled = true;
        tf.particleEmitter.enabled = true;
        tf.particleEmitter.emit = true;

        // Wait a few seconds before removal.
        yield return new WaitForSeconds(3);

        Destroy(gameObject);
    }
}
