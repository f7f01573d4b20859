/*
 * Tints the first MeshRenderer found on this object or its children green when highlighted and
 * white when not. It remembers the current state, so repeated calls with the same flag change
 * nothing.
 */
using UnityEngine;

public class ArrowScript : MonoBehaviour
{
    bool m_highLighted = false;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void Highlight(bool check)
    {
        if (m_highLighted != check)
        {
            // The renderer is looked up only when the state changes. If none is found,
            // m_highLighted stays as it was, so a later call with the same flag tries again.
            MeshRenderer rend = GetComponentInChildren<MeshRenderer>();
            if (rend != null)
            {
                if (check)
                {
                    rend.material.color = Color.green;
                    m_highLighted = true;
                }
                else
                {
                    rend.material.color = Color.white;
                    m_highLighted = false;
                }
            }
            else
            {
                Debug.Log("Null MeshRenderer in ArrowScript.Highlight.");
            }
        }
    }
}
