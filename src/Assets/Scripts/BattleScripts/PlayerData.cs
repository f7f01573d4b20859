/*
 * Groups the scene's Mech-tagged objects by their owning player. InitPlayers sizes the list to the
 * highest player id, creates players indexed 1 to that id, and files each mech into its player's
 * slots through GetPlayer.
 */
using UnityEngine;

public class PlayerData : MonoBehaviour {
    public PlayerDataClass[] m_players;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void InitPlayers()
    {
        GameObject[] mechs = GameObject.FindGameObjectsWithTag("Mech");
        int max = 0;
        foreach (GameObject mech in mechs)
        {
            MechStatsBattle mechStats = mech.GetComponent<MechStatsBattle>();
            max = Mathf.Max(max, mechStats.m_playerId);
        }
        // Ids are treated as 1-based: ids 1 and 2 give two entries with Index 1 and 2.
        m_players = new PlayerDataClass[max];
        for (int i = 0; i < max; ++i)
        {
            m_players[i] = new PlayerDataClass();
            m_players[i].Index = i+1;
            m_players[i].MechCount = 0;
            // Each player has room for six mechs.
            m_players[i].Mechs = new GameObject[6];
        }
        // Walking backwards stores mechs in reverse of the order the tag search returned them.
        for (int i = mechs.Length - 1; i >= 0; --i)
        {
            MechStatsBattle mechStats = mechs[i].GetComponent<MechStatsBattle>();
            PlayerDataClass tmpPData = GetPlayer(mechStats.m_playerId);
            tmpPData.Mechs[tmpPData.MechCount] = mechs[i];
            ++tmpPData.MechCount;
        }
    }

    /// <summary>
    /// Linear search by Index; returns null when no player has it.
    /// </summary>
    public PlayerDataClass GetPlayer(int index)
    {
        for (int i = 0; i < m_players.Length; ++i)
        {
            if (m_players[i].Index == index)
            {
                return m_players[i];
            }
        }
        return null;
    }
}

[System.Serializable]
public class PlayerDataClass
{
    public int Index;
    public int MechCount;
    public GameObject[] Mechs;
}
