/*
 * Draws a debug overlay with three panels that F4, F2 and F3 toggle: armor readouts for two mechs,
 * a scrolling list of damage texts, and movement counters with their derived modifier and penalty.
 * Other code writes the data into the public static fields, and this script only reads them on
 * each OnGUI call. Update counts down one shared timer, so a held key toggles its panel once
 * rather than on every GUI event. Init runs lazily on the first OnGUI while debugON is true and
 * creates the damage list.
 */
using UnityEngine;
using System;
using System.Collections;

public class DebugGUI : MonoBehaviour
{
    /// <summary>
    /// Static, so any script can switch the overlay off; while it is false, OnGUI draws nothing and
    /// Init never runs.
    /// </summary>
    public static Boolean debugON = true;

    public Vector2 m_scrollPosition = Vector2.zero;
    private int m_currentMechHPInfoX;
    private int m_enemyHPInfoX;
    private Boolean m_showHPGUI;
    private Boolean m_showDMGGUI;
    private Boolean m_showMiscGUI;
    private Boolean m_initialized;
    /// <summary>
    /// Cooldown in seconds, shared by all three keys: after F4 toggles, F2 and F3 are also ignored
    /// for one second.
    /// </summary>
    private float m_timer;
    public static ArrayList m_dmgTexts;
    public static HP m_currentMechHP;
    public static HP m_enemyHP;
    public static int m_movedTiles;
    public static int m_jumpedTiles;

    void Update()
    {
        // It may end slightly below zero by one frame's delta, which still passes the <= 0 checks.
        if(m_timer > 0)
        {
            m_timer -= Time.deltaTime;
        }
    }

    void OnGUI()
    {
        if(debugON)
        {
            if(!m_initialized)
            {
                Init();
            }

            // GetKey stays true for every frame the key is held, and OnGUI can run several times
            // per frame, so without the timer a panel would flicker on and off.
            if(Input.GetKey(KeyCode.F4) && m_timer <= 0)
            {
                m_showHPGUI = !m_showHPGUI;
                m_timer = 1;
            }

            if(Input.GetKey(KeyCode.F2) && m_timer <= 0)
            {
                m_showDMGGUI = !m_showDMGGUI;
                m_timer = 1;
            }

            if(Input.GetKey(KeyCode.F3) && m_timer <= 0)
            {
                m_showMiscGUI = !m_showMiscGUI;
                m_timer = 1;
            }

            if(m_showHPGUI)
            {
                // Integer division first, so with a width of 1200 this gives 1000, and the enemy
                // column lands at 800, to its left.
                m_currentMechHPInfoX = Screen.width/6 * 5;
                m_enemyHPInfoX = Screen.width/6 * 4;
                DrawHPInfo(m_currentMechHP, m_currentMechHPInfoX, "Current Mech");
                DrawHPInfo(m_enemyHP, m_enemyHPInfoX, "Enemy Mech");
            }

            if(m_showDMGGUI)
            {
                DrawDMGInfo(Screen.width/2, 40);
            }

            if(m_showMiscGUI)
            {
                DrawMiscInfo();
            }
        }
    }

    private void DrawHPInfo(HP hpNfo, int posX, String label)
    {
        GUI.Label(new Rect(posX - 50, Screen.height - 140, 100, 19), label);
        GUI.Label(new Rect(posX - 50, Screen.height - 120, 100, 19), "Head: " + hpNfo.CurrentHeadArmor + "/" + hpNfo.MaxHeadArmor);
        GUI.Label(new Rect(posX - 50, Screen.height - 100, 100, 19), "Torso: " + hpNfo.CurrentTorsoArmor + "/" + hpNfo.MaxTorsoArmor);
        GUI.Label(new Rect(posX - 50, Screen.height - 80, 100, 19),  "L-Arm: " + hpNfo.CurrentArmLeftArmor + "/" + hpNfo.MaxArmLefArmor);
        GUI.Label(new Rect(posX - 50, Screen.height - 60, 100, 19),  "R-Arm: " + hpNfo.CurrentArmRightArmor + "/" + hpNfo.MaxArmRightArmor);
        GUI.Label(new Rect(posX - 50, Screen.height - 40, 100, 19),  "L-Leg: " + hpNfo.CurrentLegLeftArmor + "/" + hpNfo.MaxLegLeftArmor);
        GUI.Label(new Rect(posX - 50, Screen.height - 20, 100, 19),  "R-Leg: " + hpNfo.CurrentLegRightArmor + "/" + hpNfo.MaxLegRightArmor);
    }

    private void DrawDMGInfo(int posX, int posY)
    {
        // With an empty list, no scroll view is drawn at all.
        if(m_dmgTexts.Count > 0)
        {
            int index = 0;
            // Content height is at least 1500 pixels, or 20 per entry once that is larger; for
            // example, 100 entries give 2000. The viewport leaves a posY margin at the top and
            // bottom.
            m_scrollPosition = GUI.BeginScrollView(new Rect(posX - 300,posY,620,Screen.height - 2 * posY), m_scrollPosition, new Rect(0, 0, 600, Mathf.Max(1500, m_dmgTexts.Count * 20)));
            foreach(String dmgText in m_dmgTexts)
            {
                // Buttons serve only as boxed rows here, and their clicks are ignored.
                GUI.Button(new Rect(5, index * 20, 590, 19), dmgText);
                index++;
            }
            GUI.EndScrollView();
        }
    }

    private void DrawMiscInfo()
    {
        GUI.Label(new Rect(10, Screen.height - 170, 200, 20), "Moved tiles: " + m_movedTiles);
        GUI.Label(new Rect(10, Screen.height - 145, 200, 20), "Jumped tiles: " + m_jumpedTiles);
        GUI.Label(new Rect(10, Screen.height - 120, 200, 20), "Movement modifier: " + BattleAlgorithms.CalculateMovementModifier(m_movedTiles, m_jumpedTiles));
        GUI.Label(new Rect(10, Screen.height - 95, 200, 20), "Movement penalty: " + BattleAlgorithms.CalculateMovementPenalty(m_movedTiles, m_jumpedTiles));
    }

    private void Init()
    {
        // The static list is replaced, so entries that were added before a new instance
        // initializes are dropped.
        m_dmgTexts = new ArrayList();
        m_dmgTexts.Add("Damage GUI on");

        m_initialized = true;  
    }
}
