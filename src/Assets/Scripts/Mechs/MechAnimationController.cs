/*
 * Drives a mech's legacy Animation clips: idle, walk and looping shooting. Shooting ends once
 * ShootingScript reports no bullets in the air; the mech then resumes walking if MoveToTile is
 * still moving, otherwise it goes idle.
 */
using UnityEngine;

public class MechAnimationController : MonoBehaviour
{

    /// <summary>
    /// This starts true, so the first Update with no bullets in flight runs EndShooting. That call
    /// needs a MoveToTile component on the same object.
    /// </summary>
    bool m_shooting = true;

	void Start ()
    {
        animation["idle"].speed = 0.2f;
        animation["walk"].speed = 3.0f;
        animation["shooting"].speed = 1.0f;
        animation["shooting"].wrapMode = WrapMode.Loop;

        Play();
	}
	
	void Update ()
    {
        if (m_shooting && ShootingScript.m_bulletsInAir <= 0)
        {
            EndShooting();
        }
	}

    public void Play()
    {
        animation.Play("idle");
    }

    public void Stop()
    {
        animation.Stop();
    }

    public void StartWalking()
    {
        animation.Stop();

        animation.Play("walk");
    }

    public void EndWalking()
    {
        animation.Stop();

        animation.Play("idle");
    }

    public void StartShooting()
    {
        animation.Stop();

        animation.Play("shooting");

        m_shooting = true;
    }

    public void EndShooting()
    {
        MoveToTile moveComponent = GetComponent<MoveToTile>();

        if (!moveComponent.m_moving)
        {
            animation.Stop();
            animation.Play("idle");
        }
        else
        {
            animation.Play("walk");
        }

        m_shooting = false;
    }
}
