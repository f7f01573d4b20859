/*
 * Holds ten public AudioSource references, set in the Unity inspector, for menu, jump,
 * weapon-install and warning sounds; it has no methods, so playing them is left to callers.
 */
using UnityEngine;

public class SoundHandler : MonoBehaviour 
{
	public AudioSource m_cancel;
	public AudioSource m_cantDo; 
	public AudioSource m_select; 
	public AudioSource m_jump;
	public AudioSource m_jumpLanding;
	public AudioSource m_installWeapon;
	public AudioSource m_yellowWarning;
	public AudioSource m_redWarning;
	public AudioSource m_shootingMenuOpen;
	public AudioSource m_shootingMenuClose;
}
