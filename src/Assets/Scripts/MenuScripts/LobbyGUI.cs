using UnityEngine;
using System;

/// <summary>
/// Lobby where two players each set up to six mechs side by side. Player 1's menus are centred at a
/// quarter of the screen width and player 2's at three quarters. Everything is redrawn, and every
/// click is handled, inside OnGUI on each GUI event.
/// </summary>
public class LobbyGUI : MonoBehaviour
{
    public GameObject m_mech;
    public GameObject m_player1MechGameObject;
    public GameObject m_player2MechGameObject;

    // Private global variables
    private MechStatsMenuClass[] m_player1Mechs = new MechStatsMenuClass[6];
    /// <summary>
    /// Both arrays have six slots. DrawMechSlots draws one button per slot, and StartGame spawns
    /// only the slots flagged m_inUse.
    /// </summary>
    private MechStatsMenuClass[] m_player2Mechs = new MechStatsMenuClass[6]; 
    private LobbyState          m_player1MenuState;
    private LobbyState          m_player2MenuState;
    private WeaponList          m_weaponList;
    private int                 m_player1MechToMod;
    private int                 m_player2MechToMod;
    private int                 m_player1WeaponSlotToChange;
    private int                 m_player2WeaponSlotToChange;
    private int                 m_player1MenuCenter;
    private int                 m_player2MenuCenter;
    /// <summary>
    /// Set when Start is pressed while some in-use mech has no weapon. While it is true, a
    /// confirmation box replaces the Start button and both players' main menus are hidden.
    /// </summary>
    private Boolean			    m_reallyWantToStart;

    /// <summary>
    /// Initializer()
    /// Assign the member variables of the script new values and set up the default mechs of each player.
    /// </summary>
    void Start()
    {
        m_player1MenuState = LobbyState.MAIN_MENU;
        m_player2MenuState = LobbyState.MAIN_MENU;

        // The centres are taken once at Start, so resizing the window later does not move the
        // menus. Example: a 1280 px wide screen gives centres at 320 and 960.
        m_player1MenuCenter = Screen.width/4;
        m_player2MenuCenter = (Screen.width/4) * 3;

        // Runs before the ClassStats calls below.
        MechClass.Init();
		m_weaponList = GetComponent(typeof(WeaponList)) as WeaponList;

        for(int i = 0; i < m_player1Mechs.Length; i++)
        {
            m_player1Mechs[i] = new MechStatsMenuClass();
            m_player1Mechs[i].m_class = 1;
            m_player1Mechs[i].m_configName = "Model 1";
            // Weapons are later written into this slot's m_classInfo, so it is built from a Copy
            // of the ClassStats result rather than from the result itself.
            m_player1Mechs[i].m_classInfo = MechClass.ClassStats(m_player1Mechs[i].m_class).Copy();
            // The total starts at the chassis weight alone. Weapon weights are added and
            // subtracted as weapons are installed or removed.
            m_player1Mechs[i].m_totalWeight = m_player1Mechs[i].m_classInfo.m_chassisWeight;
            m_player1Mechs[i].m_inUse = false;
        }
        // Each player starts with exactly one active mech, in slot 0, so the main menu opens on a
        // usable mech.
        m_player1Mechs[0].m_inUse = true;

        for(int i = 0; i < m_player2Mechs.Length; i++)
        {
            m_player2Mechs[i] = new MechStatsMenuClass();
            m_player2Mechs[i].m_class = 1;
            m_player2Mechs[i].m_configName = "Model 1";
            m_player2Mechs[i].m_classInfo = MechClass.ClassStats(m_player2Mechs[i].m_class).Copy();
            m_player2Mechs[i].m_totalWeight = m_player2Mechs[i].m_classInfo.m_chassisWeight;
            m_player2Mechs[i].m_inUse = false;
        }
        m_player2Mechs[0].m_inUse = true;
    }

    void Awake()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// OnGUI() Does the Lobby's graphical user interface
    /// </summary>
    void OnGUI()
    {
        // Draw the general label
        GUI.Label(new Rect(Screen.width/2 - 250, 10, 500, 25), "Mech and weapon stats can be found from MechStatsRedesigned.xlsx");

        // Start goes straight to the game when every in-use mech has a weapon. Otherwise it asks
        // for confirmation first.
        if(!m_reallyWantToStart)
        {       
            if(GUI.Button(new Rect(Screen.width/2 - 100, Screen.height - 60, 200, 50), "Start"))
            {
                if(DoAllMechsHaveWeapons())
                {
                    StartGame();
                }
                else
                {
                    m_reallyWantToStart = true;
                }
            }
        }
        else
        {
            GUI.Box(new Rect(Screen.width/2 - 250,Screen.height/2 - 75, 500, 150),
                    "All mechs don't have weapons. Do you really want to start?");    

            if(GUI.Button(new Rect(Screen.width/2 - 125, Screen.height/2 - 25, 100, 50), "Yes"))
            {
                StartGame();
            }
            
            if(GUI.Button(new Rect(Screen.width/2 + 75, Screen.height/2 - 25, 100, 50), "No"))
            {
                m_reallyWantToStart = false;
            }
        }

        // Draw the mech and weapon select menus' for both players if neccessary
        switch(m_player1MenuState)
        {
            case LobbyState.MAIN_MENU:
                // Only the main menu is hidden during the confirmation. A player who is already in
                // the mech or weapon picker keeps it open.
                if(!m_reallyWantToStart)
                {
                    DrawMainMenu(ref m_player1Mechs, ref m_player1MenuState, ref m_player1WeaponSlotToChange, m_player1MechToMod, m_player1MenuCenter);
                    DrawMechSlots(m_player1Mechs, ref m_player1MechToMod, 10);
                }
                break;
            case LobbyState.SELECTING_MECH:
                SelectMech(m_player1MenuCenter, m_player1MechToMod, ref m_player1Mechs, ref m_player1MenuState);
                break;
            case LobbyState.SELECTING_WEAPON:
                SelectWeapon(ref m_player1Mechs, ref m_player1MenuState, m_player1WeaponSlotToChange, m_player1MechToMod, m_player1MenuCenter);
                break;
        }

        switch(m_player2MenuState)
        {
            case LobbyState.MAIN_MENU:
                if(!m_reallyWantToStart)
                {
                     DrawMainMenu(ref m_player2Mechs, ref m_player2MenuState, ref m_player2WeaponSlotToChange, m_player2MechToMod, m_player2MenuCenter);
                     // The 100 px buttons sit 110 px from the right edge, leaving a 10 px margin
                     // that mirrors player 1's posX of 10.
                     DrawMechSlots(m_player2Mechs, ref m_player2MechToMod, Screen.width - 110);
                }
                break;
            case LobbyState.SELECTING_MECH:
                SelectMech(m_player2MenuCenter, m_player2MechToMod, ref m_player2Mechs, ref m_player2MenuState);
                break;
            case LobbyState.SELECTING_WEAPON:
                SelectWeapon(ref m_player2Mechs, ref m_player2MenuState, m_player2WeaponSlotToChange, m_player2MechToMod, m_player2MenuCenter);
                break;
        }
    }

    /// <summary>
    /// Draws 6 buttons that the player uses to change the Mech to be modified
    /// </summary>
    /// <param name="mechStats"> the mechs the player has </param>
    /// <param name="mechToMod"> a reference to the integer that changes the mech the player chooses to modify </param>
    /// <param name="posX"> the x coordinate of the location of the GUI elements  </param>
    private void DrawMechSlots(MechStatsMenuClass[] mechStats, ref int mechToMod, int posX)
    {
        String label = String.Empty;

        for(int i = 0; i < m_player1Mechs.Length; i++)
        {
            if(!mechStats[i].m_inUse)
            {
                label = "Empty";
            }
            else
            {
                label = "Mech type " + mechStats[i].m_class;
            }

            // Buttons are spaced 60 px apart from y 40, so slot 5 sits at 340. Clicks are ignored
            // while the start confirmation is open.
            if(GUI.Button(new Rect(posX, 40 + 60 * i, 100, 50), label) && !m_reallyWantToStart)
            {
                mechToMod = i;
            }
        }
    }

    /// <summary>
    /// Method for the Mech select function
    /// Draws 5 buttons for the different Mechs
    /// </summary>
    /// <param name="menuCenter"> the x coordinate of the center location of the GUI elements</param>
    /// <param name="index"> the index of the mech to modify </param>
    /// <param name="mechArray"> a reference array of the player's mechs </param>
    /// <param name="menuState"> a reference to the enum that tells the script what to render </param>
    private void SelectMech(int menuCenter, int index, ref MechStatsMenuClass[] mechArray, ref LobbyState menuState)
    {
        // Models are numbered 1 to 5, and that number is also the class passed to
        // MechClass.ClassStats. Model 5's button lands at y 280, just above the Remove button at
        // 340.
        for(int i = 1; i <= 5; i ++)
        {
            if(GUI.Button(new Rect(menuCenter - 100, 40 + 60 * (i - 1), 200, 50), "Model " + i))
            {
                // Remove the previous chassis weight from total weight because the model might be changed
                mechArray[index].m_totalWeight -= mechArray[index].m_classInfo.m_chassisWeight;

                // Remove all weapon weights from total weight because weapon installation might be different on the model
                for(int j = 0; j < mechArray[index].m_classInfo.m_weaponsSlots.Length; j++)
                {

                    // A weight of zero or less is skipped, so an empty slot leaves the total
                    // unchanged.
                    if(mechArray[index].m_classInfo.m_weaponsSlots[j].m_weapon.m_weight > 0) 
                    {
                        mechArray[index].m_totalWeight -= mechArray[index].m_classInfo.m_weaponsSlots[j].m_weapon.m_weight;
                    }

                }

                // Set the class, get the class info, add the new weights to total weight and go to the main menu
                mechArray[index].m_class = i;
                mechArray[index].m_configName = "Model " + i;
                // The old class info, together with the weapons installed on it, is replaced. The
                // total therefore ends at the new chassis weight only.
                mechArray[index].m_classInfo = MechClass.ClassStats(mechArray[index].m_class).Copy();
                mechArray[index].m_totalWeight += mechArray[index].m_classInfo.m_chassisWeight;
                // Picking a model also activates a slot that was empty.
                mechArray[index].m_inUse = true;
                menuState = LobbyState.MAIN_MENU;
            }
        }

        // Ends false when any other slot is in use. The Remove button is drawn only in that case,
        // so a player can never remove their last active mech.
        Boolean canRemoveMech = true;

        for(int i = 0; i < mechArray.Length; i++)
        {
            if(mechArray[i].m_inUse && i != index)
            {
                canRemoveMech = false;
            }
        }

        if(!canRemoveMech && GUI.Button(new Rect(menuCenter - 100, 340, 200, 50), "Remove mech"))
        {
            mechArray[index].m_inUse = false;

            // Clearing each slot through RemoveWeapon subtracts every weapon's weight, which
            // leaves the total at the chassis weight.
            for(int i = 0; i < mechArray[index].m_classInfo.m_weaponsSlots.Length; i++)
            {
                RemoveWeapon(ref mechArray, index, i);
            }
            menuState = LobbyState.MAIN_MENU;
        }
    }

    /// <summary>
    /// This method draws a few pages from which the player chooses a weapon for the certain weapon slot
    /// </summary>
    /// <param name="mechArray"> a reference to the mech data of the player modifying items</param>
    /// <param name="menuState"> a reference to the enum that the script uses to render its graphics </param>
    /// <param name="weaponIndex"> the index of the search in the current mech's weapon list </param>
    /// <param name="mechIndex"> the index of the mech in the mech array </param>
    /// <param name="menuCenterX"> the horizontal center of the position of the elements </param>
    private void SelectWeapon(ref MechStatsMenuClass[] mechArray, ref LobbyState menuState, int weaponIndex, int mechIndex, int menuCenterX)
    {
        WeaponStruct weapon;
        int weaponBV = 0;

        // Check if the weapon slot type is a primary weapon
        if(mechArray[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_slotStatus == (int)SlotStatus.PRIMARY)
        {
            // Darw elements for choosing a primary weapon
            GUI.Box(new Rect(menuCenterX - Screen.width/8, 70, Screen.width/4, Screen.height - 80), "Primary weapons");
            // Buttons are 25 px apart from y 100, and the Remove button follows the last weapon.
            // Example: with 6 weapons it sits at 100 + 6 * 25 = 250.
            for(int i = 0; i < m_weaponList.PrimaryWeapons.Length; i++)
            {
                // BV is recomputed for every listed weapon on each GUI event.
                weapon = m_weaponList.PrimaryWeapons[i].GetComponent<Weapon>().m_data.Copy();
                weaponBV = MenuAlgorithms.CalculateWeaponBV(weapon);
                if(GUI.Button(new Rect(menuCenterX - Screen.width/8 + 10, 100 + i * 25, Screen.width/4 - 20, 20), weapon.m_name + " BV: " + weaponBV))
                {
                    InstallWeapon(ref mechArray, ref weapon, mechIndex, weaponIndex);
                    menuState = LobbyState.MAIN_MENU;
                }
            }

            if(GUI.Button(new Rect(menuCenterX - Screen.width/8 + 10, 100 + m_weaponList.PrimaryWeapons.Length * 25, Screen.width/4 - 20, 20), "Remove weapon"))
            {
                RemoveWeapon(ref mechArray, mechIndex, weaponIndex);
                menuState = LobbyState.MAIN_MENU;
            }
        }
        // the weapon slot type is a secondary weapon
        else
        {
            // Draw elements for choosing a secondary weapon
            GUI.Box(new Rect(menuCenterX - Screen.width/8, 70, Screen.width/4, Screen.height - 80), "Secondary weapons");
            for(int i = 0; i < m_weaponList.SecondaryWeapons.Length; i++)
            {
                weapon = m_weaponList.SecondaryWeapons[i].GetComponent<Weapon>().m_data.Copy();
                weaponBV = MenuAlgorithms.CalculateWeaponBV(weapon);
                if(GUI.Button(new Rect(menuCenterX - Screen.width/8 + 10, 100 + i * 25, Screen.width/4 - 20, 20), weapon.m_name + " BV: " + weaponBV))
                {
                    InstallWeapon(ref mechArray, ref weapon, mechIndex, weaponIndex);
                    menuState = LobbyState.MAIN_MENU;
                }
            }

            if(GUI.Button(new Rect(menuCenterX - Screen.width/8 + 10, 100 + m_weaponList.SecondaryWeapons.Length * 25, Screen.width/4 - 20, 20), "Remove weapon"))
            {
                RemoveWeapon(ref mechArray, mechIndex, weaponIndex);
                menuState = LobbyState.MAIN_MENU;
            }
        }
    }

    /// <summary>
    /// Renders the main menu for the customization and provides you the choice to select the mech or either of the weapon slots
    /// </summary>
    /// <param name="mechArray"> a reference to the player's mech array </param>
    /// <param name="menuState"> a reference to the enum that the script uses to render its graphics </param>
    /// <param name="weaponIndex"> the index of the search in the current mech's weapon list </param>
    /// <param name="mechIndex"> the index of the mech in the mech array </param>
    /// <param name="menuCenterX"> the horizontal center of the position of the elements </param>
    private void DrawMainMenu(ref MechStatsMenuClass[] mechArray, ref LobbyState menuState, ref int weaponIndex, int mechIndex, int menuCenterX)
    {
        // Shows the class by default and is replaced when the slot is not in use.
        String mechGUIString = "Mech type " + mechArray[mechIndex].m_class;

        if(!mechArray[mechIndex].m_inUse)
        {
                mechGUIString = "No mech selected";
        }

        if(GUI.Button(new Rect(menuCenterX - 100, 40, 200, 50), mechGUIString))
        {
            menuState = LobbyState.SELECTING_MECH;
        }

        // Slots with status NOT_IN_USE get no button. The others sit at y 100 + 60 * i and open
        // the picker only for an in-use mech with no confirmation pending.
        for(int i = 0; i < mechArray[mechIndex].m_classInfo.m_weaponsSlots.Length; i++)
        {
            if(mechArray[mechIndex].m_classInfo.m_weaponsSlots[i].m_slotStatus != (int)SlotStatus.NOT_IN_USE)
            {
                String weaponName = String.Empty;

                // Both an empty name and String.Empty mean no weapon here. RemoveWeapon writes
                // String.Empty for that reason.
                if(mechArray[mechIndex].m_classInfo.m_weaponsSlots[i].m_weapon.m_name.Length <= 0 || 
                    mechArray[mechIndex].m_classInfo.m_weaponsSlots[i].m_weapon.m_name == String.Empty)
                {
                    weaponName = "Empty";
                }
                else
                {
                    weaponName = mechArray[mechIndex].m_classInfo.m_weaponsSlots[i].m_weapon.m_name;
                }

                if(GUI.Button(new Rect(menuCenterX - 100, 100 + i * 60, 200, 50), weaponName) && 
                   mechArray[mechIndex].m_inUse && 
                   !m_reallyWantToStart)
                {
                    weaponIndex = i;
                    menuState = LobbyState.SELECTING_WEAPON;
                }
            }
        }

        // Weight and movement cost refer to the selected mech only, while the BV below sums every
        // in-use mech of the team.
        GUI.Label(new Rect(menuCenterX - 100, 400, 200, 40), 
                  "Total weight: "  + mechArray[mechIndex].m_totalWeight +
                  "\nMovement cost: " + MenuAlgorithms.MovementCost(mechArray[mechIndex]));

        int teamBattleValue = 0;

        for(int i = 0; i < mechArray.Length; i++)
        {
            if(mechArray[i].m_inUse)
            {
                teamBattleValue += MenuAlgorithms.CalculateMechBV(mechArray[i]);
            }
        }

        GUI.Label(new Rect(menuCenterX - 100, 445, 200, 40), "Total BV: " + teamBattleValue);
    }

    /// <summary>
    /// Method of starting the game. Instantiates the Mech setups and loads the game level.
    /// </summary>
    private void StartGame()
    {
        for(int i = 0; i < m_player1Mechs.Length; i++)
        {
            if(m_player1Mechs[i].m_inUse)
            {
                InstantiateMech(m_player1Mechs[i], 1);
            }
        }
        for(int i = 0; i < m_player2Mechs.Length; i++)
        {
            if(m_player2Mechs[i].m_inUse)
            {
                InstantiateMech(m_player2Mechs[i], 2);
            }
        }
        
        // Every in-use mech of both players is instantiated before the level load is requested.
        Application.LoadLevel("Game");
    }

    /// <summary>
    /// Instantiate a mech with the given data for player one or two and hide its mesh
    /// </summary>
    /// <param name="menuStats"> the mech to instantiate </param>
    /// <param name="playerId"> the player id for the instantiated mech </param>
    private void InstantiateMech(MechStatsMenuClass menuStats, int playerId)
    {
        // The spawned mech gets its battle stats from the menu data and the player id. Its skinned
        // mesh is then hidden.
        GameObject mechGameObject = (GameObject)Instantiate(m_mech);
        MechStatsBattle mechStats = mechGameObject.GetComponent<MechStatsBattle>();
        mechStats.MenuToBattleStats(menuStats, playerId);

        SkinnedMeshRenderer meshRend = mechGameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        meshRend.enabled = false;
    }

    /// <summary>
    /// Remove a weapon from the given mech and change the mech's total weight
    /// </summary>
    /// <param name="mechArray"> the mechs of the player </param>
    /// <param name="mechIndex"> the index of the mech to modify </param>
    /// <param name="weaponIndex"> the index of the weapon to remove </param>
    private void RemoveWeapon(ref MechStatsMenuClass[] mechArray, int mechIndex, int weaponIndex)
    {
        // The old weight is subtracted before the slot is cleared. Because the menu and the weapon
        // check read m_name.Length and compare it with String.Empty, the name is set explicitly.
        mechArray[mechIndex].m_totalWeight -= mechArray[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon.m_weight;
        mechArray[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon = new WeaponStruct();
        mechArray[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon.m_name = String.Empty;
    }

    /// <summary>
    /// Install's a weapon to the given mech and change the mech's total weight
    /// </summary>
    /// <param name="mechArray"> the mechs of the player </param>
    /// <param name="weapon"> the weapon to install </param>
    /// <param name="mechIndex"> the index of the mech to modify </param>
    /// <param name="weaponIndex"> the index of the weapon slot to install the weapon into  </param>
    private void InstallWeapon(ref MechStatsMenuClass[] mechArray, ref WeaponStruct weapon, int mechIndex, int weaponIndex)
    {
        // Subtracting the old weapon's weight before adding the new one keeps the total right when
        // weapons are swapped. Example: a 40 chassis with a weapon of weight 5 totals 45;
        // installing a weapon of weight 8 gives 45 - 5 + 8 = 48.
        mechArray[mechIndex].m_totalWeight -= mechArray[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon.m_weight;
        mechArray[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon = weapon.Copy();
        mechArray[mechIndex].m_totalWeight += mechArray[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon.m_weight;
    }

    /// <summary>
    /// Returns true only when every in-use mech of both players has a named weapon in at least one
    /// usable slot. Player 2 is checked only if player 1 passes.
    /// </summary>
    private Boolean DoAllMechsHaveWeapons()
    {
        Boolean mechsDontHaveWeapons = false;
        mechsDontHaveWeapons = DoesPlayerHaveWeapons(m_player1Mechs);

        if(!mechsDontHaveWeapons)
        {
            mechsDontHaveWeapons = DoesPlayerHaveWeapons(m_player2Mechs);
        }

        return !mechsDontHaveWeapons;
    }

    /// <summary>
    /// Returns true when at least one in-use mech has no named weapon in any slot whose status is
    /// not NOT_IN_USE. Slots not in use are ignored.
    /// </summary>
    private Boolean DoesPlayerHaveWeapons(MechStatsMenuClass[] mechs)
    {

        Boolean aMechDoesntHaveWeapon = false;

        for(int i = 0; i < mechs.Length; i++)
        {
            if(mechs[i].m_inUse)
            {
                // Becomes true as soon as one usable slot of this mech holds a named weapon.
                Boolean b_noWeapons = false;

                for(int j = 0; j < mechs[i].m_classInfo.m_weaponsSlots.Length; j++)
                {
					if(mechs[i].m_classInfo.m_weaponsSlots[j].m_slotStatus != (int)SlotStatus.NOT_IN_USE &&
                       mechs[i].m_classInfo.m_weaponsSlots[j].m_weapon.m_name.Length >= 0 &
                       mechs[i].m_classInfo.m_weaponsSlots[j].m_weapon.m_name != String.Empty)
                    {
                        b_noWeapons = true;
                    }
                }

                if(!b_noWeapons)
                {
                    aMechDoesntHaveWeapon = true; // MechDoesntHaveAWeapon
                }
            }
        }

        return aMechDoesntHaveWeapon;
    }
}
