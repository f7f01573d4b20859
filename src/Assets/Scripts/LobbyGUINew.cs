/*
 * Runs the two-player lobby screen with Unity's immediate-mode GUI. Each player has 25 stored mech
 * builds shown in a grid and a team of six slots. Each player's screen is either a main menu or a
 * customization editor. Start fills both players' grids with five preset builds and puts the
 * selected one into team slot 0. OnGUI then redraws everything on every GUI call and passes the
 * shown player's arrays by ref into DrawMainMenu and HandleMechButtons, or into
 * HandleCustomization. Customization edits one shared scratch mech that Save copies back into the
 * grid. Starting the game clones a prefab for each in-use team mech and loads the game scene.
 */
using UnityEngine;
using System.Collections;

public class LobbyGUINew : MonoBehaviour 
{
	/// <summary>
	/// Team slots for each player, six entries created in Start. m_inUse marks which slots belong
	/// to the force, and HandleMechButtons refuses to clear the last one in use, so at least one
	/// always stays.
	/// </summary>
	private MechStatsMenuClass[] m_player1Mechs = new MechStatsMenuClass[6];
	private MechStatsMenuClass[] m_player2Mechs = new MechStatsMenuClass[6];

	/// <summary>
	/// Double-click timers for the six team buttons, shared by both players because only one
	/// player's menu is drawn at a time. A value above zero means that button was clicked within
	/// the last half second.
	/// </summary>
	private float[] m_playerMechButtonTimer = new float[6];

	/// <summary>
	/// Labels of the top-right toolbar; its result index goes into m_whichPlayerActive.
	/// </summary>
	private string[] m_toolbarString = new string[]{ "Player 1", "Player 2"};

	/// <summary>
	/// Display strings for player 1's 25-cell build grid, indexed like m_player1MechBuilds. A saved
	/// build's entry is its name, a newline, then " BV: " and its battle value. Cancel in
	/// customization reads the name back from the part before the newline.
	/// </summary>
	private string[] m_player1MechList = new string[]{ "Empty", "Empty", "Empty", "Empty", "Empty",
													"Empty", "Empty", "Empty", "Empty", "Empty",
													"Empty", "Empty", "Empty", "Empty", "Empty",
													"Empty", "Empty", "Empty", "Empty", "Empty",
													"Empty", "Empty", "Empty", "Empty", "Empty"};
	private string[] m_player2MechList = new string[]{ "Empty", "Empty", "Empty", "Empty", "Empty",
													"Empty", "Empty", "Empty", "Empty", "Empty",
													"Empty", "Empty", "Empty", "Empty", "Empty",
													"Empty", "Empty", "Empty", "Empty", "Empty",
													"Empty", "Empty", "Empty", "Empty", "Empty"};

	/// <summary>
	/// Stored builds for each player, all replaced in Start by fresh objects named "Empty". The
	/// name "Empty" marks an unused cell, and an empty string marks the build that
	/// HandleCustomization currently has open.
	/// </summary>
	private MechStatsMenuClass[] m_player1MechBuilds = new MechStatsMenuClass[25];
	private MechStatsMenuClass[] m_player2MechBuilds = new MechStatsMenuClass[25];
	
	/// <summary>
	/// Prefab cloned by InstantiateMech for each in-use team mech when the game starts.
	/// </summary>
	public GameObject m_mech;
	
	public GameObject m_player1MechGameObject;
	public GameObject m_player2MechGameObject;
	
	/// <summary>
	/// Per-player screen state. OnGUI only acts on the state of the player picked in the toolbar,
	/// so the other player's state stays as it was while hidden.
	/// </summary>
	private LobbyState m_player1MenuState;
	private LobbyState m_player2MenuState;
	
	/// <summary>
	/// Looked up on this GameObject in Start; the palette and the preset builders index its
	/// PrimaryWeapons and SecondaryWeapons lists.
	/// </summary>
	private WeaponList m_weaponList;
	
	/// <summary>
	/// Index 0 is the lobby background. Indices 1 to 6 are mech part overlays for the armor hover
	/// in customization, and the size of index 1 also positions slots and labels.
	/// </summary>
	public Texture2D[] m_textures = new Texture2D[7];
	/// <summary>
	/// Layers for the Rect overload of DrawSlot: 0 is the tinted base, 1 and 3 are the small frame
	/// unselected and selected, 2 and 4 are the large frame unselected and selected.
	/// </summary>
	public Texture2D[] m_weaponIconTextures = new Texture2D[5];
	
	private int m_player1WeaponSlotToChange;
	private int m_player2WeaponSlotToChange;
	
	/// <summary>
	/// 0 shows player 1 and 1 shows player 2; rewritten by the toolbar on every OnGUI call.
	/// </summary>
	private int m_whichPlayerActive;
	
	/// <summary>
	/// Selected cell in each player's build grid, written by the SelectionGrid in DrawMainMenu.
	/// Cells 0 to 4 hold the presets and can't be opened for customization.
	/// </summary>
	private int m_player1MechMenu;
	private int m_player2MechMenu;
	
	/// <summary>
	/// Set when Start is pressed while some in-use mech has no weapon. While true, OnGUI shows a
	/// yes/no dialog, and the main menu and team bar are not drawn.
	/// </summary>
	private bool m_reallyWantToStart;
	
	/// <summary>
	/// True while the mech type dropdown is open. It hides the stats labels and weapon slot buttons
	/// and pauses the slot timers.
	/// </summary>
	private bool m_isComboButtonActive;
	
	public GUISkin m_skin;
	
	/// <summary>
	/// Palette tabs: level one 0 is Direct, 1 is Missile and 2 shows nothing; level two 0 is
	/// Primary and 1 is Secondary.
	/// </summary>
	private string[] m_lobbyGUILevelOneString = new string[]{ "Direct", "Missile", "N/A"};
	private string[] m_lobbyGUILevelTwoString = new string[]{ "Primary", "Secondary"};
	
	private int m_lobbyGUILevelOneVal;
	private int m_lobbyGUILevelTwoVal;
	
	/// <summary>
	/// Double-click timers for the weapon slots of the mech being customized, indexed by slot
	/// number, so only slots 0 to 3 have one.
	/// </summary>
	private float[] m_weaponSlotTimers = new float[4];
	
	/// <summary>
	/// The palette weapon chosen for installing: which list it comes from and its index in that
	/// full list, not its position among the filtered tiles. Until a tile is clicked this points at
	/// SecondaryWeapons[0].
	/// </summary>
	private bool m_isWeaponToChangePrimary;
	private int m_weaponToChangeIndex;

	/// <summary>
	/// Every sound in this class plays through this handler, which Start fetches from the main
	/// camera.
	/// </summary>
	private SoundHandler m_handler;

	/// <summary>
	/// Toggled by the help button; F1 shows help too while held.
	/// </summary>
	private bool m_showHelp;
	
	/// <summary>
	/// One-entry scratch mech used while customizing, shared by both players. Being an array lets
	/// it go through the same ref-array helpers as the grids, such as InstallWeapon and
	/// CreateDevBuild1 to 5.
	/// </summary>
	private MechStatsMenuClass[] m_customizableMech = new MechStatsMenuClass[1];
	/// <summary>
	/// Receives the grid string that the preset builders write when the type dropdown rebuilds the
	/// scratch mech, so the player's own grid strings stay unchanged until Save.
	/// </summary>
	private string[] m_customizableString = new string[1];
	
	void Start () 
	{
		m_player1MenuState = LobbyState.MAIN_MENU;
		m_player2MenuState = LobbyState.MAIN_MENU;
		
		// Runs before the ClassStats calls in the loops below and in CreateDevBuilds.
		MechClass.Init();
				
		// Both build arrays have 25 entries, so one loop fills both with unused "Empty" builds.
		for(int i = 0; i < m_player1MechBuilds.Length; i++)
		{
			m_player1MechBuilds[i] = new MechStatsMenuClass();
			m_player1MechBuilds[i].m_configName = "Empty";
			
			m_player2MechBuilds[i] = new MechStatsMenuClass();
			m_player2MechBuilds[i].m_configName = "Empty";
		}
		
		// Must be found before CreateDevBuilds, which reads weapons from this component by fixed
		// indices.
		m_weaponList = gameObject.GetComponent(typeof(WeaponList)) as WeaponList;
		
		// Every team slot starts as a bare class 1 chassis at its chassis weight, not in use. Only
		// slot 0 is switched on, and CreateDevBuilds then overwrites slot 0 with the selected
		// preset.
		for(int i = 0; i < m_player1Mechs.Length; i++)
		{
			m_player1Mechs[i] = new MechStatsMenuClass();
			m_player1Mechs[i].m_class = 1;
			
			m_player1Mechs[i].m_classInfo = MechClass.ClassStats(m_player1Mechs[i].m_class).Copy();
			m_player1Mechs[i].m_totalWeight = m_player1Mechs[i].m_classInfo.m_chassisWeight;
			
			m_player1Mechs[i].m_inUse = false;
		}
		m_player1Mechs[0].m_inUse = true;
			
		for(int i = 0; i < m_player2Mechs.Length; i++)
		{
			m_player2Mechs[i] = new MechStatsMenuClass();
			m_player2Mechs[i].m_class = 1;
			
			m_player2Mechs[i].m_classInfo = MechClass.ClassStats(m_player2Mechs[i].m_class).Copy();
			m_player2Mechs[i].m_totalWeight = m_player2Mechs[i].m_classInfo.m_chassisWeight;
			
			m_player2Mechs[i].m_inUse = false;
		}
		m_player2Mechs[0].m_inUse = true;
		
		CreateDevBuilds();

		m_handler = Camera.mainCamera.GetComponent<SoundHandler>();
	}
	
	void Awake()
	{
	}
	
	void Update () 
	{
	}
	
	void OnGUI()
	{
		GUI.skin = m_skin;
		
		// The background keeps a 2:1 shape. It fills the screen height with twice that width, and
		// on screens wider than 2:1 it spans the full width plus 2 px with half that height,
		// aligned to the bottom. Example at 1920x800: 1600 < 1920, so width is 1922, height is
		// 961, and it is drawn at y = 800 - 961 = -161.
		int height = Screen.height;
		int width = 2*height;
		
		if(Screen.height*2<Screen.width)
		{
			width = Screen.width + 2;
			height = width/2;
		}
		
		GUI.DrawTexture(new Rect(-1,Screen.height-height,width,height), m_textures[0]);
		
		m_whichPlayerActive = GUI.Toolbar(new Rect(Screen.width-175, 10, 150, 25), m_whichPlayerActive, m_toolbarString, m_skin.customStyles[5]);

		// The dialog is drawn before the menus. Yes starts the game even with unarmed mechs; No
		// only clears the flag so the main menu comes back.
		if(m_reallyWantToStart)
		{
			GUI.Box(new Rect(Screen.width/2-250, Screen.height/2-75, 500, 150), "All mechs don't have weapons. Do you really want to start?");
			if(GUI.Button(new Rect(Screen.width/2-125, Screen.height/2-25, 100, 50),"Yes", m_skin.customStyles[7]))
			{
				StartGame();
				m_handler.m_select.Play();
			}
			
			if(GUI.Button(new Rect(Screen.width/2+75, Screen.height/2-25, 100, 50),"No", m_skin.customStyles[7]))
			{
				m_reallyWantToStart = false;
				m_handler.m_cancel.Play();
			}
		}

		// Only the shown player's arrays and state are passed on, by ref, so the same helpers
		// serve both players and write straight into that player's fields.
		if(m_whichPlayerActive == 0)
		{
			switch(m_player1MenuState)
			{
			case LobbyState.MAIN_MENU:
				if(!m_reallyWantToStart)
				{
					DrawMainMenu(ref m_player1MechList, ref m_player1MechMenu, ref m_player1Mechs, ref m_player1MenuState, m_player1MechBuilds);
					HandleMechButtons(ref m_player1MechBuilds, ref m_player1Mechs, ref m_playerMechButtonTimer, m_player1MechMenu, true);
				}
				break;
			case LobbyState.CUSTOMIZING_MECH:
				HandleCustomization(ref m_player1MechBuilds, ref m_player1MenuState, ref m_player1MechList, m_player1MechMenu);
				break;
			}
		}
		else
		{
			switch(m_player2MenuState)
			{
			case LobbyState.MAIN_MENU:
				if(!m_reallyWantToStart)
				{
					DrawMainMenu(ref m_player2MechList, ref m_player2MechMenu, ref m_player2Mechs, ref m_player2MenuState, m_player2MechBuilds);
					HandleMechButtons(ref m_player2MechBuilds, ref m_player2Mechs, ref m_playerMechButtonTimer, m_player2MechMenu, true);
				}
				break;
			case LobbyState.CUSTOMIZING_MECH:
				HandleCustomization(ref m_player2MechBuilds, ref m_player2MenuState, ref m_player2MechList, m_player2MechMenu);
				break;
			}
		}

		// Help button at the bottom-left corner; help also shows while F1 is held, without
		// changing the toggle.
		if(GUI.Button(new Rect(2, Screen.height-66, 64, 64), string.Empty, m_skin.customStyles[13]))
		{
			m_showHelp = !m_showHelp;
		}

		if(m_showHelp || Input.GetKey("f1"))
		{
			HandleHelpInfo();
		}
	}
	
	/// <summary>
	/// Adds MenuAlgorithms.CalculateMechBV over the team slots with m_inUse set. Unused slots add
	/// nothing, so a team of one mech scores just that mech.
	/// </summary>
	private int CalculatePlayerBV(MechStatsMenuClass[] mechs)
	{
		int battleValue = 0;
		
		for(int i = 0; i < mechs.Length; i++)
		{
			if(mechs[i].m_inUse)
			{
				battleValue+= MenuAlgorithms.CalculateMechBV(mechs[i]);
			}
		}
		
		return battleValue;
	}
	
	/// <summary>
	/// Edits one grid build through the scratch m_customizableMech. The stored build's name works
	/// as a marker across GUI calls. "Empty" means a new design and loads the type 1 preset with a
	/// blank name. Any other non-empty name copies the stored build in. Both cases then blank the
	/// stored name so later calls skip loading. Save or Cancel gives the stored build a name again.
	/// </summary>
	private void HandleCustomization(ref MechStatsMenuClass[] mech, ref LobbyState lobbyState, ref string[] mechString, int index)
	{
		GUI.Box(new Rect(35, 40, Screen.width-70, Screen.height-80), string.Empty);
		
		if(mech[index].m_configName == "Empty")
		{
			CreateDevBuild1(ref m_customizableMech, ref m_customizableString, 0);
			m_customizableMech[0].m_configName = string.Empty;
			
			mech[index].m_configName = string.Empty;
		}
		else if(mech[index].m_configName != string.Empty)
		{
			m_customizableMech[0] = mech[index].Copy();
			mech[index].m_configName = string.Empty;
		}
		
		// Names are capped at 15 characters, and Save does nothing while the name is empty.
		m_customizableMech[0].m_configName = GUI.TextField(new Rect(Screen.width/2-50,50,150,30), m_customizableMech[0].m_configName, 15);
		
		HandleComboBox(ref m_customizableMech, ref m_customizableString, 0);
	
		if(GUI.Button(new Rect(Screen.width/2-75, Screen.height-95, 150, 50),"SAVE", m_skin.customStyles[7]))
		{
			if(m_customizableMech[0].m_configName != string.Empty)
			{
				m_handler.m_select.Play();

				m_isComboButtonActive = false;
				// Save copies the scratch mech back into the cell and rebuilds the grid string in
				// the same "name, newline, BV" form the presets use.
				mech[index] = m_customizableMech[0].Copy();
				mechString[index] = mech[index].m_configName;
				mechString[index]+="\n BV: "+MenuAlgorithms.CalculateMechBV(mech[index]);
				lobbyState = LobbyState.MAIN_MENU;
			}
		}
		
		if(GUI.Button(new Rect(Screen.width/2-230, Screen.height-95, 150, 50),"STRIP", m_skin.customStyles[7]))
		{
			m_handler.m_select.Play();
			StripWeapons(ref m_customizableMech, 0);
		}
		
		if(GUI.Button(new Rect(Screen.width/2-390, Screen.height-95, 150, 50),"CANCEL", m_skin.customStyles[7]))
		{
			// Cancel drops the scratch changes and restores the stored name from the grid string's
			// first line; for a new design this puts back "Empty".
			mech[index].m_configName = mechString[index].Split('\n')[0];
			lobbyState = LobbyState.MAIN_MENU;
		}
		
		Color baseColor = GUI.color;
		GUI.color = Color.black;
		
		GUI.Label(new Rect(m_textures[1].width/2, 50, 100, 20), "Type "+m_customizableMech[0].m_class);
		
		// The stats labels share the top-left area with the dropdown list, so they are left out
		// while it is open.
		if(!m_isComboButtonActive)
		{
			GUI.Label(new Rect(45, 75, 200, 20), "AP: "+m_customizableMech[0].m_classInfo.m_actionPoints);
			GUI.Label(new Rect(45, 100, 200, 20), "MC: "+MenuAlgorithms.MovementCost(m_customizableMech[0]));
			GUI.Label(new Rect(45, 125, 200, 20), "BV: "+MenuAlgorithms.CalculateMechBV(m_customizableMech[0]));
		}
		
		GUI.color = baseColor;
		
		int armorValue = -1;
		
		// Input.mousePosition counts y up from the bottom while GUI rects count down from the top,
		// so y is flipped before testing rects.
		Vector2 mousePosition = new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y);
		
		// All part overlays are drawn at the same spot. Each one under the cursor is hit-tested by
		// its pixel alpha, so only opaque pixels count. Where several overlap, the last one in the
		// loop sets armorValue.
		for(int i = 1; i < m_textures.Length; i++)
		{
			Rect pos = new Rect(40,Screen.height-m_textures[i].height+200,m_textures[i].width,m_textures[i].height);
			
			GUI.DrawTexture(pos, m_textures[i]);

			if(pos.Contains(mousePosition))
			{
				Color clr = m_textures[i].GetPixel((int)(mousePosition.x-pos.x),(int)(-(mousePosition.y-pos.y)));
				
				if(clr.a>0.0f)
				{
					// Overlay index i-1 maps to parts: 0 head, 1 and 3 arms, 2 and 4 legs, 5
					// torso.
					switch(i-1)
					{
						// head location
						case 0:
							armorValue = MenuAlgorithms.HeadAR(m_customizableMech[0]);
							break;
						case 1:
							armorValue =  MenuAlgorithms.ArmAR(m_customizableMech[0]);							
							break;
						case 2:
							armorValue = MenuAlgorithms.LegAR(m_customizableMech[0]);
							break;
						case 3:
							// left arm
							armorValue = MenuAlgorithms.ArmAR(m_customizableMech[0]);
							break;
						case 4:
							// right leg
							armorValue = MenuAlgorithms.LegAR(m_customizableMech[0]);
							break;
						case 5:
							// torso location
							armorValue = MenuAlgorithms.TorsoAR(m_customizableMech[0]);
						break;
					}
				}
			}
		}

		// armorValue stays -1 when no opaque part is under the cursor, and a rating of zero is not
		// shown either.
		if(armorValue>0)
		{
			GUI.Box(new Rect(mousePosition.x, mousePosition.y, 150, 20), "Armor value = "+armorValue);
		}

		// Only slots whose status isn't NOT_IN_USE get a button, placed by the slot's location
		// around the mech art.
		if(!m_isComboButtonActive)
		{
			for(int i = 0; i < m_customizableMech[0].m_classInfo.m_weaponsSlots.Length; i++)
			{
				if(m_customizableMech[0].m_classInfo.m_weaponsSlots[i].m_slotStatus != (int)SlotStatus.NOT_IN_USE)
				{
					switch(m_customizableMech[0].m_classInfo.m_weaponsSlots[i].m_slotLocation)
					{
					// head location
					case (int)SlotLocation.HEAD:
						DrawSlot(ref m_customizableMech,0,i, new Vector2(m_textures[1].width-120,Screen.height-m_textures[1].height/2+260));
						break;
					case (int)SlotLocation.LEFT_ARM:
						DrawSlot(ref m_customizableMech,0,i, new Vector2(70,Screen.height-m_textures[1].height/2+260));
						break;
					case (int)SlotLocation.RIGHT_ARM:
						DrawSlot(ref m_customizableMech,0,i, new Vector2(m_textures[1].width-120,Screen.height-m_textures[1].height+520));
						break;
					case (int)SlotLocation.LEFT_LEG:
						DrawSlot(ref m_customizableMech,0,i, new Vector2(70,Screen.height-m_textures[1].height+520));
						break;
					case (int)SlotLocation.TORSO:
						DrawSlot(ref m_customizableMech,0,i, new Vector2(m_textures[1].width/2-23,Screen.height-m_textures[1].height+400));
						break;
					}
				}
			}
			
			// Slot timers count down only while the dropdown is closed, by Time.deltaTime on each
			// OnGUI call.
			for(int i = 0; i < m_weaponSlotTimers.Length; i++)
			{
				if(m_weaponSlotTimers[i] > 0.0f)
				{
					m_weaponSlotTimers[i] -= Time.deltaTime;
				}
			}
		}
		
		Color color = GUI.color;
		GUI.color = Color.black;
		
		GUI.Box(new Rect(Screen.width-445, 50, 400, Screen.height-100), "Weapons");
		
		GUI.color = color;
		
		// Level-one tab 2 hides the Primary/Secondary tabs, and neither branch below runs, so the
		// weapon box stays empty.
		m_lobbyGUILevelOneVal = GUI.Toolbar(new Rect(Screen.width-440, 75, 390, 25), m_lobbyGUILevelOneVal, m_lobbyGUILevelOneString, m_skin.customStyles[5]);
		
		if(m_lobbyGUILevelOneVal != 2)
		{
			m_lobbyGUILevelTwoVal = GUI.Toolbar(new Rect(Screen.width-440, 105, 390, 25), m_lobbyGUILevelTwoVal, m_lobbyGUILevelTwoString, m_skin.customStyles[5]);
		}
		
		// The Direct tab lists weapons of type DIRECT or ENERGY. Both tabs walk the full list, so
		// i stays the index into PrimaryWeapons or SecondaryWeapons, while weaponsOnThisRow counts
		// only the tiles actually shown.
		if(m_lobbyGUILevelOneVal == 0)
		{
			int weaponsOnThisRow = 0;
			string weaponBV = string.Empty;
			
			switch(m_lobbyGUILevelTwoVal)
			{
			case 0:
				
				for(int i = 0; i < m_weaponList.PrimaryWeapons.Length; i++)
				{	
					WeaponStruct wStruct = m_weaponList.PrimaryWeapons[i].GetComponent<Weapon>().m_data.Copy();
					
					if(wStruct.m_weaponType == SlotType.DIRECT || wStruct.m_weaponType == SlotType.ENERGY)
					{
						weaponBV = MenuAlgorithms.CalculateWeaponBV(wStruct).ToString();

						bool selected = false;

						if(m_isWeaponToChangePrimary && m_weaponToChangeIndex == i)
						{
							selected = true;
						}

						// Primary tiles are 128 px in three columns, stepping 130 across and 132
						// down. The fifth tile shown (count 4) lands in column 1, row 1, at x =
						// Screen.width - 310 and y = 272.
						Rect position = new Rect(Screen.width-440+(weaponsOnThisRow%3)*130, 140+(weaponsOnThisRow/3)*132, 128, 128);
						DrawSlot(position,wStruct.m_icon, new Color(200,0,200), weaponBV, true, selected);

						// A button with customStyles[0] over the tile's rect takes the click and
						// makes this weapon the one to install.
						if(GUI.Button(position, string.Empty, m_skin.customStyles[0]))
						{
							m_handler.m_select.Play();
							m_isWeaponToChangePrimary = true;
							m_weaponToChangeIndex = i;
						}

						HandleWeaponHoverOver(position, wStruct, true);

						weaponsOnThisRow++;
					}
				}
				
				break;
				
			case 1:
				
				for(int i = 0; i < m_weaponList.SecondaryWeapons.Length; i++)
				{
					WeaponStruct wStruct = m_weaponList.SecondaryWeapons[i].GetComponent<Weapon>().m_data.Copy();
					
					if(wStruct.m_weaponType == SlotType.DIRECT || wStruct.m_weaponType == SlotType.ENERGY)
					{
						weaponBV = MenuAlgorithms.CalculateWeaponBV(wStruct).ToString();
						
						bool selected = false;
						
						if(!m_isWeaponToChangePrimary && m_weaponToChangeIndex == i)
						{
							selected = true;
						}

						// Secondary tiles are 96 px in four columns, stepping 99 across and 100
						// down. Count 5 lands in column 1, row 1, at x = Screen.width - 343 and y
						// = 240.
						Rect position = new Rect(Screen.width-442+(weaponsOnThisRow%4)*99, 140+(weaponsOnThisRow/4)*100, 96, 96);
						DrawSlot(position,wStruct.m_icon, new Color(200,0,200), weaponBV, false,selected);

						if(GUI.Button(position, string.Empty, m_skin.customStyles[0]))
						{
							m_handler.m_select.Play();
							m_isWeaponToChangePrimary = false;
							m_weaponToChangeIndex = i;
						}

						HandleWeaponHoverOver(position, wStruct, true);
					
						weaponsOnThisRow++;
					}
				}
				break;
			}
			
		}
		else if(m_lobbyGUILevelOneVal == 1)
		{
			int weaponsOnThisRow = 0;
			string weaponBV = string.Empty;
			
			switch(m_lobbyGUILevelTwoVal)
			{
			case 0:
				
				for(int i = 0; i < m_weaponList.PrimaryWeapons.Length; i++)
				{	
					WeaponStruct wStruct = m_weaponList.PrimaryWeapons[i].GetComponent<Weapon>().m_data.Copy();
					
					// The Missile tab uses the exact complement of the Direct filter, so each
					// weapon shows under one of the two tabs.
					if(wStruct.m_weaponType != SlotType.DIRECT && wStruct.m_weaponType != SlotType.ENERGY)
					{
						weaponBV = MenuAlgorithms.CalculateWeaponBV(wStruct).ToString();
						
						bool selected = false;
						
						if(m_isWeaponToChangePrimary && m_weaponToChangeIndex == i)
						{
							selected = true;
						}

						Rect position = new Rect(Screen.width-440+(weaponsOnThisRow%3)*130, 140+(weaponsOnThisRow/3)*132, 128, 128);
						DrawSlot(position,wStruct.m_icon, new Color(0,255,0), weaponBV, true, selected);
						
						if(GUI.Button(position, string.Empty, m_skin.customStyles[0]))
						{
							m_handler.m_select.Play();
							m_isWeaponToChangePrimary = true;
							m_weaponToChangeIndex = i;
						}

						HandleWeaponHoverOver(position, wStruct, true);
						
						weaponsOnThisRow++;
					}
				}
				
				break;
				
			case 1:
				
				for(int i = 0; i < m_weaponList.SecondaryWeapons.Length; i++)
				{
					WeaponStruct wStruct = m_weaponList.SecondaryWeapons[i].GetComponent<Weapon>().m_data.Copy();
					
					if(wStruct.m_weaponType != SlotType.DIRECT && wStruct.m_weaponType != SlotType.ENERGY)
					{
						weaponBV = MenuAlgorithms.CalculateWeaponBV(wStruct).ToString();
						
						bool selected = false;
						
						if(!m_isWeaponToChangePrimary && m_weaponToChangeIndex == i)
						{
							selected = true;
						}

						Rect position = new Rect(Screen.width-442+(weaponsOnThisRow%4)*99, 140+(weaponsOnThisRow/4)*100, 96, 96);
						DrawSlot(position,wStruct.m_icon, new Color(0,255,0), weaponBV, false, selected);

						if(GUI.Button(position, string.Empty, m_skin.customStyles[0]))
						{
							m_handler.m_select.Play();
							m_isWeaponToChangePrimary = false;
							m_weaponToChangeIndex = i;
						}

						HandleWeaponHoverOver(position, wStruct, true);
						
						weaponsOnThisRow++;
					}
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Draws one weapon tile in layers: the tinted base, the icon if there is one, a frame picked
	/// by size and selection, then the text in black near the bottom centre. GUI.color is put back
	/// after each tinted layer so later GUI calls keep their colour.
	/// </summary>
	private void DrawSlot(Rect rect, Texture2D texture, Color color, string text, bool isBig, bool selected)
	{
		Color baseColor = GUI.color;
		GUI.color = color;
		
		GUI.DrawTexture(rect, m_weaponIconTextures[0]);
		
		GUI.color = baseColor;
		
		if(texture != null)
		{
			GUI.DrawTexture(rect, texture);
		}
		
		if (isBig) {
			if (selected) {
				GUI.DrawTexture(rect, m_weaponIconTextures[4]);
			} else {
				GUI.DrawTexture(rect, m_weaponIconTextures[2]);
			}
		} else {
			if (selected) {
				GUI.DrawTexture(rect, m_weaponIconTextures[3]);
			} else {
				GUI.DrawTexture(rect, m_weaponIconTextures[1]);
			}
		}
		
		GUI.color = Color.black;
		GUI.Label(new Rect(rect.x+rect.width/2.0f-10, rect.y+rect.height-25, 30, 30), text);
		GUI.color= baseColor;
	}
	
	/// <summary>
	/// Clears each in-use slot through RemoveWeapon, which also takes that weapon's weight off the
	/// total and plays a select sound per slot.
	/// </summary>
	private void StripWeapons(ref MechStatsMenuClass[] mech, int index)
	{
		for(int i = 0; i < mech[index].m_classInfo.m_weaponsSlots.Length; i++)
		{
			if(mech[index].m_classInfo.m_weaponsSlots[i].m_slotStatus != (int)SlotStatus.NOT_IN_USE)
			{
				RemoveWeapon(ref mech, index, i);
			}
		}
	}
	
	/// <summary>
	/// Shows a 200x200 stats panel for the weapon under the cursor. Palette tiles (weaponList true)
	/// place it just left of the weapon box; mech slots place it at the slot's corner. It is then
	/// pushed up to fit the bottom edge and kept at x 0 or more. On a 1000 px screen, a tile at y
	/// 900 moves the panel to y 800.
	/// </summary>
	private void HandleWeaponHoverOver(Rect rectangle, WeaponStruct weapon, bool weaponList)
	{
		Vector2 mousePosition = new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y);
		
		if(rectangle.Contains(mousePosition))
		{
			Rect rect;
			
			if(weaponList)
			{
				rect = new Rect(Screen.width-445-200, rectangle.y, 200, 200);
			}
			else
			{
				rect = new Rect(rectangle.x, rectangle.y, 200, 200);
			}
			
			if(rect.y > Screen.height-rect.height)
			{
				rect.y = Screen.height-rect.height;
			}
			
			if(rect.x < 0)
			{
				rect.x = 0;
			}
			
			GUI.Box(rect, string.Empty);
			GUI.Box(rect, string.Empty);
			GUI.Box(rect, weapon.m_name);
			
			GUI.Label(new Rect(rect.x, rect.y+20, rect.width, rect.height), "Rangle: "+weapon.m_minRange+"-"+weapon.m_longRange);
			GUI.Label(new Rect(rect.x, rect.y+40, rect.width, rect.height), "DMG: "+weapon.m_minDmg+"-"+weapon.m_maxDmg);
			GUI.Label(new Rect(rect.x, rect.y+60, rect.width, rect.height), "Fire rate: "+weapon.m_fireRate);
			GUI.Label(new Rect(rect.x, rect.y+80, rect.width, rect.height), "Ap cost: "+weapon.m_apCost);
			GUI.Label(new Rect(rect.x, rect.y+100, rect.width, rect.height), "Weight: "+weapon.m_weight);
			GUI.Label(new Rect(rect.x, rect.y+120, rect.width, rect.height), "Attack bonus: "+weapon.m_attackBonus+"%");
		}
	}
	
	/// <summary>
	/// Draws and handles one weapon slot of the mech being edited. A click installs the palette's
	/// chosen weapon and starts a 0.5 s timer for that slot, even when the install is refused.
	/// Another click while that timer runs removes the slot's weapon instead, so a double click
	/// empties the slot.
	/// </summary>
	private void DrawSlot(ref MechStatsMenuClass[] mech, int mechIndex, int weaponIndex, Vector2 pos)
	{
		Rect rect = new Rect(pos.x, pos.y, 94, 94);
		Color color = new Color(200,0,200);
		string weaponBV = string.Empty;
		string name = string.Empty;
		
		// A weapon with an empty name counts as no weapon, so no name or BV is shown.
		if(mech[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon.m_name.Length>0)
		{
			name = mech[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon.m_name;
			
			weaponBV = MenuAlgorithms.CalculateWeaponBV(mech[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon).ToString();
		}
		
		SlotStatus slotStatus = (SlotStatus)mech[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_slotStatus;
		
		// Primary slots grow to 128 px. Secondary slots keep 94 px and shift 16 px right and down,
		// roughly centring them where a 128 px tile would sit.
		if(slotStatus == SlotStatus.PRIMARY)
		{
			rect.width = 128;
			rect.height = 128;
		}
		else
		{
			rect.x+=16;
			rect.y+=16;
		}
		
		GUIStyle style = m_skin.customStyles[9];
		
		// Missile slots are tinted green; other slot types keep the tint set above.
		if(mech[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_slotType == (int)SlotType.MISSILE)
		{
			style = m_skin.customStyles[10];
			color = new Color(0,255,0);
		}
		
		DrawSlot(rect,mech[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon.m_icon, color, weaponBV, (slotStatus == SlotStatus.PRIMARY), false);
		
		if(GUI.Button(rect, string.Empty, m_skin.customStyles[0]))
		{
			if(m_weaponSlotTimers[weaponIndex] <= 0.0f)
			{
				m_weaponSlotTimers[weaponIndex] = 0.5f;
				
				// Install weapon
				WeaponStruct weaponStruct;
				
				if(m_isWeaponToChangePrimary)
				{
					weaponStruct = m_weaponList.PrimaryWeapons[m_weaponToChangeIndex].GetComponent<Weapon>().m_data.Copy();
				}
				else
				{
					weaponStruct = m_weaponList.SecondaryWeapons[m_weaponToChangeIndex].GetComponent<Weapon>().m_data.Copy();
				}
				
				SlotType slotType = (SlotType)mech[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_slotType;
				
				// The chosen weapon must match the slot size: primary palette weapons only go into
				// PRIMARY slots, and secondary ones only into SECONDARY slots. DIRECT slots then
				// take DIRECT or ENERGY weapons, and any other slot type takes only weapons that
				// are neither. Every mismatch plays the cant-do sound and leaves the slot
				// unchanged.
				if((slotStatus == SlotStatus.PRIMARY && m_isWeaponToChangePrimary) || (slotStatus == SlotStatus.SECONDARY && !m_isWeaponToChangePrimary))
				{
					
					if(slotType == SlotType.DIRECT)
					{	
						if(weaponStruct.m_weaponType == SlotType.DIRECT || weaponStruct.m_weaponType == SlotType.ENERGY)
						{
							m_handler.m_installWeapon.Play();
							InstallWeapon(ref mech, ref weaponStruct, mechIndex, weaponIndex);
						}
						else
						{
							m_handler.m_cantDo.Play();
						}
					}
					else if(weaponStruct.m_weaponType != SlotType.DIRECT && weaponStruct.m_weaponType != SlotType.ENERGY)
					{
						m_handler.m_installWeapon.Play();
						InstallWeapon(ref mech, ref weaponStruct, mechIndex, weaponIndex);
					}
					else
					{
						m_handler.m_cantDo.Play();
					}
				}
				else
				{
					m_handler.m_cantDo.Play();
				}
			}
			else
			{
				RemoveWeapon(ref mech, mechIndex, weaponIndex);
			}
		}
		
		// The hover panel reads the slot after any change from the click above, so after a removal
		// it describes an empty struct.
		WeaponStruct wStruct = mech[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon;
		
		HandleWeaponHoverOver(rect, wStruct, false);
	}
	
	/// <summary>
	/// Mech type dropdown. Picking a type rebuilds the scratch mech from that preset's chassis and
	/// weapons, blanks its name so it must be named before saving, and closes the list. The
	/// builders write their grid string into the array passed here, which is m_customizableString
	/// rather than a player's grid.
	/// </summary>
	private void HandleComboBox(ref MechStatsMenuClass[] mech, ref string[] mechString, int index)
	{
		if(GUI.Button(new Rect(45,50,100,20), "Mech type", m_skin.customStyles[5]))
		{
			m_isComboButtonActive = !m_isComboButtonActive;
			m_handler.m_select.Play();
		}
		
		if(m_isComboButtonActive)
		{
			GUI.Box(new Rect(45,50,100,120), string.Empty);
			if(GUI.Button(new Rect(45,70,100,20), "Type 1", m_skin.customStyles[5]))
			{
				m_handler.m_select.Play();
				m_isComboButtonActive = false;
				CreateDevBuild1(ref mech, ref mechString, index);
				mech[index].m_configName = string.Empty;
			}
			else if(GUI.Button(new Rect(45,90,100,20), "Type 2", m_skin.customStyles[5]))
			{
				m_handler.m_select.Play();
				m_isComboButtonActive = false;
				CreateDevBuild2(ref mech, ref mechString, index);
				mech[index].m_configName = string.Empty;
			}
			else if(GUI.Button(new Rect(45,110,100,20), "Type 3", m_skin.customStyles[5]))
			{
				m_handler.m_select.Play();
				m_isComboButtonActive = false;
				CreateDevBuild3(ref mech, ref mechString, index);
				mech[index].m_configName = string.Empty;
			}
			else if(GUI.Button(new Rect(45,130,100,20), "Type 4", m_skin.customStyles[5]))
			{
				m_handler.m_select.Play();
				m_isComboButtonActive = false;
				CreateDevBuild4(ref mech, ref mechString, index);
				mech[index].m_configName = string.Empty;
			}
			else if(GUI.Button(new Rect(45,150,100,20), "Type 5", m_skin.customStyles[5]))
			{
				m_handler.m_select.Play();
				m_isComboButtonActive = false;
				CreateDevBuild5(ref mech, ref mechString, index);
				mech[index].m_configName = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Team bar for the shown player. Clicking a team button copies the selected grid build into
	/// that slot, unless the build is "Empty", and starts a 0.5 s timer. Clicking it again while
	/// the timer runs takes the mech off the team instead. No click counts while the start dialog
	/// is up or buttonsOn is false.
	/// </summary>
	private void HandleMechButtons(ref MechStatsMenuClass[] mechBuildsList, ref MechStatsMenuClass[] playerMechList, ref float[] mechButtonTimers, int selectedMechBuild, bool buttonsOn)
	{
		string buttonName = string.Empty;
		
		for(int i = 0; i < mechButtonTimers.Length; i++)
		{
			if(mechButtonTimers[i] > 0)
			{
				mechButtonTimers[i] -= Time.deltaTime;
			}
		}
		
		GUI.Box(new Rect(35,40,665,80), "Team");
		
		for(int i = 0; i < playerMechList.Length; i++)
		{
			if(!playerMechList[i].m_inUse)
			{
				buttonName = "Empty";
			}
			else
			{
				buttonName = playerMechList[i].m_configName;
			}
			
			if(GUI.Button(new Rect(40+i*110, 60, 100, 50),buttonName, m_skin.customStyles[5])
				&& !m_reallyWantToStart && buttonsOn)
			{
				if(mechButtonTimers[i] <= 0 && mechBuildsList[selectedMechBuild].m_configName != "Empty")
				{
					m_handler.m_select.Play();
					// Class info goes through Copy() rather than sharing the build's object;
					// class, name and weight are plain assignments.
					playerMechList[i].m_class = mechBuildsList[selectedMechBuild].m_class;
					playerMechList[i].m_classInfo = mechBuildsList[selectedMechBuild].m_classInfo.Copy();
					playerMechList[i].m_configName = mechBuildsList[selectedMechBuild].m_configName;
					playerMechList[i].m_inUse = true;
					
					playerMechList[i].m_totalWeight = mechBuildsList[selectedMechBuild].m_totalWeight;
					
					mechButtonTimers[i] = 0.5f;
				}
				else if(mechButtonTimers[i] > 0)
				{
					m_handler.m_select.Play();
					int mechsInUse = 0;
					
					for(int j = 0; j < playerMechList.Length; j++)
					{
						if(playerMechList[j].m_inUse)
						{
							mechsInUse++;
						}
					}
					
					// Counting first keeps at least one mech on every team; a second quick click
					// on the only slot in use just plays the sound.
					if(mechsInUse > 1)
					{
						playerMechList[i].m_inUse = false;
					}
				}
			}
		}
	}
	
	// Draws main menu of the lobby
	private void DrawMainMenu(ref string[] menuString, ref int mechListInt, ref MechStatsMenuClass[] playerMechArray, ref LobbyState lobbyState, MechStatsMenuClass[] mechBuilds)
	{
		// Draw mech list menu
		mechListInt = GUI.SelectionGrid(new Rect(35,125,665,420), mechListInt, menuString, 5, m_skin.customStyles[8]);
		
		// Cell size of the 5x5 grid: 665 / 5 = 133 wide and 420 / 5 = 84 high, matching the
		// SelectionGrid rect, so the hover works out the cell from the cursor alone.
		int width = 133;
		int height = 84;
		
		for(int i = 0; i < 5; i++)
		{
			for(int j = 0; j < 5; j++)
			{
				Rect rectangle = new Rect(35+j*width, 125+i*height, width, height);
				Vector2 mousePosition = new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y);
				
				if(rectangle.Contains(mousePosition))
				{
					if(Input.GetButtonDown("Fire1"))
					{
						m_handler.m_select.Play();
					}
					
					// Row-major cell index; the cursor in row 2, column 3 gives 2 * 5 + 3 = 13.
					int mechIndex = i*5+j;
					
					// The 150 px tooltip is pulled up so it stays on screen.
					if(mousePosition.y+150 > Screen.height)
					{
						mousePosition.y = Screen.height-150;
					}
					
					GUI.Box(new Rect(mousePosition.x, mousePosition.y, 150, 150), mechBuilds[mechIndex].m_configName);
					// The type and weapon lines only appear for builds whose class info is set.
					if(mechBuilds[mechIndex].m_classInfo != null)
					{
						GUI.Label(new Rect(mousePosition.x, mousePosition.y+20, 150, 20), "Type "+mechBuilds[mechIndex].m_class);
						
						int weaponIndex = 0;
						
						// Each in-use slot's weapon name goes on the next line, but the line
						// counter only moves on for named weapons, so empty slots leave no gap.
						for(int k = 0; k < mechBuilds[mechIndex].m_classInfo.m_weaponsSlots.Length; k++)
						{
							if(mechBuilds[mechIndex].m_classInfo.m_weaponsSlots[k].m_slotStatus != (int)SlotStatus.NOT_IN_USE)
							{
								GUI.Label(new Rect(mousePosition.x, mousePosition.y+(weaponIndex+2)*20, 150, 20), mechBuilds[mechIndex].m_classInfo.m_weaponsSlots[k].m_weapon.m_name);
								
								if(mechBuilds[mechIndex].m_classInfo.m_weaponsSlots[k].m_weapon.m_name.Length > 0)
								{
									weaponIndex++;
								}
							}
						}
					}
				}
			}
		}

		if(!m_reallyWantToStart && lobbyState != LobbyState.CUSTOMIZING_MECH)
		{		
			Color baseColor = GUI.color;
			GUI.color = Color.black;

			// Both teams' BV are shown whichever player is active.
			GUI.Label(new Rect(Screen.width-175,40,65,25), CalculatePlayerBV(m_player1Mechs).ToString());
			GUI.Label(new Rect(Screen.width-95,40,65,25), CalculatePlayerBV(m_player2Mechs).ToString());
			GUI.Label(new Rect(Screen.width-175,60,70,25), "Battle value");

			GUI.color = baseColor;

			string customizeString = "Customize mech";
			
			// The first five cells hold the presets; for them the button reads "N/A" and clicks
			// are ignored.
			if(mechListInt < 5)
			{
				customizeString = "N/A";
			}
			
			if(GUI.Button(new Rect(Screen.width-175,100,150,50), customizeString, m_skin.customStyles[7]) 
				&& mechListInt >= 5)
			{
				m_handler.m_select.Play();
				lobbyState = LobbyState.CUSTOMIZING_MECH;
			}
			
			GUI.Button(new Rect(Screen.width-175,170,150,50), "NOT IN USE", m_skin.customStyles[7]);
			
			// Start loads the game straight away only when DoAllMechsHaveWeapons passes; otherwise
			// it raises the confirmation dialog that OnGUI draws.
			if(GUI.Button(new Rect(Screen.width-175,240,150,50), "Start", m_skin.customStyles[7]))
			{
				m_handler.m_select.Play();
				
				if(DoAllMechsHaveWeapons())
				{
					StartGame();
				}
				else
				{
					m_reallyWantToStart = true;
				}
			}
			
			if(GUI.Button(new Rect(Screen.width-175,Screen.height-70,150,50), "Main Menu", m_skin.customStyles[7]))
			{
				StartCoroutine(ChangeScene("MainMenu"));
			}
		}
	}

	// Helps information for the users!
	private void HandleHelpInfo()
	{
		// Shows the main-menu hints when the active player is on the main menu and the
		// customization hints otherwise, at the positions of the controls they describe.
		if((m_whichPlayerActive == 0 && m_player1MenuState == LobbyState.MAIN_MENU) || (m_whichPlayerActive == 1 && m_player2MenuState == LobbyState.MAIN_MENU))
		{
			GUI.Box(new Rect(710, 40, 160, 30), string.Empty);
			GUI.Box(new Rect(710, 40, 160, 30), "Your current force.");

			GUI.Box(new Rect(710, 125, 160, 80), string.Empty);
			GUI.Box(new Rect(710, 125, 160, 80), "Available mechs.\nEmpty slots are for\ncustom builds");

			GUI.Box(new Rect(Screen.width-400, 10, 220, 25), string.Empty);
			GUI.Box(new Rect(Screen.width-400, 10, 220, 25), "Which player's mechs are shown");
			GUI.Box(new Rect(Screen.width-400, 40, 220, 60), string.Empty);
			GUI.Box(new Rect(Screen.width-400, 40, 220, 60), "Total Battle Value of both\nplayers. Battle Value (BV) indicates \nyour total fighting strength.");

			GUI.Box(new Rect(Screen.width-400, 105, 220, 60), string.Empty);
			GUI.Box(new Rect(Screen.width-400, 105, 220, 60), "Customize button.\nSelect empty mech slot and press\nto go to customization menu.");
		}
		else
		{	
			GUI.Box(new Rect(150, 50, 200, 80), string.Empty);
			GUI.Box(new Rect(150, 50, 200, 80), "Select your mech chassis.\nAP = Action points\nMC = Movement cost\nBV = Battle Value of the mech");

			GUI.Box(new Rect(m_textures[1].width/2-70, Screen.height-m_textures[1].height-55, 220, 60), string.Empty);
			GUI.Box(new Rect(m_textures[1].width/2-70, Screen.height-m_textures[1].height-55, 220, 60), "Green slot indicates missile\nweapon and yellow slot indicates\ndirect weapon.");

			GUI.Box(new Rect(Screen.width-745, 90, 300, 80), string.Empty);
			GUI.Box(new Rect(Screen.width-745, 90, 300, 80), "Tabs for different wepont types.\nPrimary weapons fit into\nlarge weapon slots and secondary weapons\nfit into small weapon slots.");

			GUI.Box(new Rect(Screen.width/2-295, Screen.height-180, 270, 80), string.Empty);
			GUI.Box(new Rect(Screen.width/2-295, Screen.height-180, 270, 80), "Cancel dismisses your modifications.\nStrip removes all weapons from the mech.\nSave saves your mech design.\nYou must name your mech before saving!");
		}
	}
	
	/// <summary>
	/// Plays the select sound, waits 0.45 s, then quits the application for "Quit" or loads the
	/// named scene otherwise.
	/// </summary>
	private IEnumerator ChangeScene(string scene)
	{
		m_handler.m_select.Play();
		yield return new WaitForSeconds(0.45f);
		
		if(scene == "Quit")
		{
			Application.Quit();
		}
		else
		{
			Application.LoadLevel(scene);
		}
	}
	
	/// <summary>
	/// Clones one mech per in-use team slot, player 1's first, tagging each with player id 1 or 2,
	/// then loads the "Game" scene.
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
		
		Application.LoadLevel("Game");
	}
	
	/// <summary>
	/// Clones m_mech, hands the menu stats and player id to its MechStatsBattle component, and
	/// turns off the first SkinnedMeshRenderer found among its children.
	/// </summary>
	private void InstantiateMech(MechStatsMenuClass menuStats, int playerId)
	{	
		GameObject mech = (GameObject) Instantiate(m_mech);
		
		MechStatsBattle mechStatsBattle = mech.GetComponent<MechStatsBattle>();
		mechStatsBattle.MenuToBattleStats(menuStats, playerId);

		SkinnedMeshRenderer renderer = mech.GetComponentInChildren<SkinnedMeshRenderer>();
		renderer.enabled = false;
	}
	
	/// <summary>
	/// Takes the weapon's weight off the mech's total, then puts in a new WeaponStruct with an
	/// empty name, which the rest of this class treats as an empty slot.
	/// </summary>
	private void RemoveWeapon(ref MechStatsMenuClass[] mechArray, int mechIndex, int weaponIndex)
	{
		m_handler.m_select.Play();

		mechArray[mechIndex].m_totalWeight -= mechArray[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon.m_weight;
		mechArray[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon = new WeaponStruct();
		mechArray[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon.m_name = string.Empty;
	}
	
	/// <summary>
	/// Keeps m_totalWeight equal to chassis weight plus installed weapon weights by taking the old
	/// weapon's weight off before the copy goes in. A total of 50 with a weight-6 weapon in the
	/// slot becomes 50 - 6 + 9 = 53 after installing a weight-9 one. Each slot gets its own Copy(),
	/// so one struct can be installed into several slots.
	/// </summary>
	private void InstallWeapon(ref MechStatsMenuClass[] mechArray, ref WeaponStruct weapon, int mechIndex, int weaponIndex)
	{
		mechArray[mechIndex].m_totalWeight -= mechArray[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon.m_weight;
		mechArray[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon = weapon.Copy();
		mechArray[mechIndex].m_totalWeight += mechArray[mechIndex].m_classInfo.m_weaponsSlots[weaponIndex].m_weapon.m_weight;
	}
	
	/// <summary>
	/// True only when no in-use mech on either team lacks a weapon; player 2 is checked only if
	/// player 1 passes.
	/// </summary>
	private bool DoAllMechsHaveWeapons()
	{
		bool weaponsMissing = false;
		
		weaponsMissing = DoesPlayerHaveWeapons(m_player1Mechs);
		
		if(!weaponsMissing)
		{
			weaponsMissing = DoesPlayerHaveWeapons(m_player2Mechs);
		}
		
		return !weaponsMissing;
	}
	
	/// <summary>
	/// Returns true when weapons are missing. An in-use mech passes if at least one of its in-use
	/// slots holds a weapon with a non-empty name, and a single mech that fails makes the whole
	/// result true.
	/// </summary>
	private bool DoesPlayerHaveWeapons(MechStatsMenuClass[] mechs)
	{
		bool weaponsMissing = false;
		
		for(int i = 0; i < mechs.Length; i++)
		{
			if(mechs[i].m_inUse)
			{
				bool weaponsInMech = false;
				
				for(int j = 0; j < mechs[i].m_classInfo.m_weaponsSlots.Length; j++)
				{
					if(mechs[i].m_classInfo.m_weaponsSlots[j].m_slotStatus != (int)SlotStatus.NOT_IN_USE &&
						mechs[i].m_classInfo.m_weaponsSlots[j].m_weapon.m_name.Length >= 0 &&
						mechs[i].m_classInfo.m_weaponsSlots[j].m_weapon.m_name != string.Empty)
					{
						weaponsInMech = true;
					}
				}
				
				if(!weaponsInMech)
				{
					weaponsMissing = true;
				}
			}
		}
		
		return weaponsMissing;
	}
	
	/// <summary>
	/// Fills grid cells 0 to 4 of both players with the five presets in type order, then copies
	/// each player's selected cell into team slot 0.
	/// </summary>
	private void CreateDevBuilds()
	{
		CreateDevBuild1(ref m_player1MechBuilds, ref m_player1MechList, 0);
		CreateDevBuild1(ref m_player2MechBuilds, ref m_player2MechList, 0);
		
		CreateDevBuild2(ref m_player1MechBuilds, ref m_player1MechList, 1);
		CreateDevBuild2(ref m_player2MechBuilds, ref m_player2MechList, 1);
		
		CreateDevBuild3(ref m_player1MechBuilds, ref m_player1MechList, 2);
		CreateDevBuild3(ref m_player2MechBuilds, ref m_player2MechList, 2);
		
		CreateDevBuild4(ref m_player1MechBuilds, ref m_player1MechList, 3);
		CreateDevBuild4(ref m_player2MechBuilds, ref m_player2MechList, 3);
		
		CreateDevBuild5(ref m_player1MechBuilds, ref m_player1MechList, 4);
		CreateDevBuild5(ref m_player2MechBuilds, ref m_player2MechList, 4);
		
		// DebugBuild For testing purposes, initializes mechs to'em selected spots
		string[] test = new string[]{string.Empty, string.Empty};
		
		// The grid selections are still 0 when Start runs, so each team's slot 0 gets the type 1
		// preset.
		m_player1Mechs[0].m_class = m_player1MechBuilds[m_player1MechMenu].m_class;
		m_player1Mechs[0].m_classInfo = m_player1MechBuilds[m_player1MechMenu].m_classInfo.Copy();
		m_player1Mechs[0].m_configName = m_player1MechBuilds[m_player1MechMenu].m_configName;
		m_player1Mechs[0].m_inUse = true;
		m_player1Mechs[0].m_totalWeight = m_player1MechBuilds[m_player1MechMenu].m_totalWeight;
		
		m_player2Mechs[0].m_class = m_player2MechBuilds[m_player2MechMenu].m_class;
		m_player2Mechs[0].m_classInfo = m_player2MechBuilds[m_player2MechMenu].m_classInfo.Copy();
		m_player2Mechs[0].m_configName = m_player2MechBuilds[m_player2MechMenu].m_configName;
		m_player2Mechs[0].m_inUse = true;
		m_player2Mechs[0].m_totalWeight = m_player2MechBuilds[m_player2MechMenu].m_totalWeight;
	}
	
	/// <summary>
	/// Each preset builder overwrites the target cell with a new chassis of its class at chassis
	/// weight, installs fixed weapons by list index, and writes the grid string with the build's
	/// BV. No slot size or type checks run here, unlike the click path in DrawSlot. Type 1 puts
	/// primary weapon 1 in slot 0 and secondary weapon 6 in slots 1 and 2.
	/// </summary>
	private void CreateDevBuild1(ref MechStatsMenuClass[] mechBuilds, ref string[] mechList, int mechSlot)
	{
		mechBuilds[mechSlot] = new MechStatsMenuClass();
		mechBuilds[mechSlot].m_class = 1;
		mechBuilds[mechSlot].m_classInfo = MechClass.ClassStats(mechBuilds[mechSlot].m_class).Copy();
		mechBuilds[mechSlot].m_totalWeight = mechBuilds[mechSlot].m_classInfo.m_chassisWeight;
		
		// weapons
		WeaponStruct weaponStruct = m_weaponList.PrimaryWeapons[1].GetComponent<Weapon>().m_data.Copy();
		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 0);
		
		weaponStruct = m_weaponList.SecondaryWeapons[6].GetComponent<Weapon>().m_data.Copy();
		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 1);
		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 2);
		
		mechBuilds[mechSlot].m_configName = "Skirmisher";
		mechList[mechSlot] = mechBuilds[mechSlot].m_configName;
		mechList[mechSlot] += "\n BV: "+MenuAlgorithms.CalculateMechBV(mechBuilds[mechSlot]);
	}
	
	/// <summary>
	/// Type 2: primary weapons 5 and 8 in slots 0 and 1.
	/// </summary>
	private void CreateDevBuild2(ref MechStatsMenuClass[] mechBuilds, ref string[] mechList, int mechSlot)
	{
		mechBuilds[mechSlot] = new MechStatsMenuClass();
		mechBuilds[mechSlot].m_class = 2;
		mechBuilds[mechSlot].m_classInfo = MechClass.ClassStats(mechBuilds[mechSlot].m_class).Copy();
		mechBuilds[mechSlot].m_totalWeight = mechBuilds[mechSlot].m_classInfo.m_chassisWeight;
		
		// weapons
		WeaponStruct weaponStruct = m_weaponList.PrimaryWeapons[5].GetComponent<Weapon>().m_data.Copy();
		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 0);
		weaponStruct = m_weaponList.PrimaryWeapons[8].GetComponent<Weapon>().m_data.Copy();
		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 1);
		
		mechBuilds[mechSlot].m_configName = "Striker";	
		mechList[mechSlot] = mechBuilds[mechSlot].m_configName;
		mechList[mechSlot]+="\n BV: "+MenuAlgorithms.CalculateMechBV(mechBuilds[mechSlot]);
	}
	
	/// <summary>
	/// Type 3: primary weapon 10 in slots 0 and 1, and secondary weapon 5 in slot 2.
	/// </summary>
	private void CreateDevBuild3(ref MechStatsMenuClass[] mechBuilds, ref string[] mechList, int mechSlot)
	{
		mechBuilds[mechSlot] = new MechStatsMenuClass();
		mechBuilds[mechSlot].m_class = 3;
		mechBuilds[mechSlot].m_classInfo = MechClass.ClassStats(mechBuilds[mechSlot].m_class).Copy();
		mechBuilds[mechSlot].m_totalWeight = mechBuilds[mechSlot].m_classInfo.m_chassisWeight;
		
		// weapons
		WeaponStruct weaponStruct = m_weaponList.PrimaryWeapons[10].GetComponent<Weapon>().m_data.Copy();

		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 0);
		weaponStruct = m_weaponList.PrimaryWeapons[10].GetComponent<Weapon>().m_data.Copy();
		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 1);
		weaponStruct = m_weaponList.SecondaryWeapons[5].GetComponent<Weapon>().m_data.Copy();

		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 2);
		
		mechBuilds[mechSlot].m_configName = "Trooper";
		mechList[mechSlot] = mechBuilds[mechSlot].m_configName;
		mechList[mechSlot]+="\n BV: "+MenuAlgorithms.CalculateMechBV(mechBuilds[mechSlot]);
	}
	
	/// <summary>
	/// Type 4: primary weapon 1 in slots 0 and 1, and secondary weapon 1 in slots 2 and 3.
	/// </summary>
	private void CreateDevBuild4(ref MechStatsMenuClass[] mechBuilds, ref string[] mechList, int mechSlot)
	{
		mechBuilds[mechSlot] = new MechStatsMenuClass();
		mechBuilds[mechSlot].m_class = 4;
		mechBuilds[mechSlot].m_classInfo = MechClass.ClassStats(mechBuilds[mechSlot].m_class).Copy();
		mechBuilds[mechSlot].m_totalWeight = mechBuilds[mechSlot].m_classInfo.m_chassisWeight;
		
		// weapons
		WeaponStruct weaponStruct = m_weaponList.PrimaryWeapons[1].GetComponent<Weapon>().m_data.Copy();

		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 0);
		weaponStruct = m_weaponList.PrimaryWeapons[1].GetComponent<Weapon>().m_data.Copy();
		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 1);
		weaponStruct = m_weaponList.SecondaryWeapons[1].GetComponent<Weapon>().m_data.Copy();

		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 2);
		weaponStruct = m_weaponList.SecondaryWeapons[1].GetComponent<Weapon>().m_data.Copy();
		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 3);
		
		mechBuilds[mechSlot].m_configName = "Missiles";
		mechList[mechSlot] = mechBuilds[mechSlot].m_configName;
		mechList[mechSlot]+="\n BV: "+MenuAlgorithms.CalculateMechBV(mechBuilds[mechSlot]);
	}
	
	/// <summary>
	/// Type 5: primary weapons 9, 11 and 13 in slots 0 to 2, and secondary weapon 5 in slot 3.
	/// </summary>
	private void CreateDevBuild5(ref MechStatsMenuClass[] mechBuilds, ref string[] mechList, int mechSlot)
	{
		mechBuilds[mechSlot] = new MechStatsMenuClass();
		mechBuilds[mechSlot].m_class = 5;
		mechBuilds[mechSlot].m_classInfo = MechClass.ClassStats(mechBuilds[mechSlot].m_class).Copy();
		mechBuilds[mechSlot].m_totalWeight = mechBuilds[mechSlot].m_classInfo.m_chassisWeight;
		
		// weapons
		WeaponStruct weaponStruct = m_weaponList.PrimaryWeapons[9].GetComponent<Weapon>().m_data.Copy();;
		
		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 0);
		weaponStruct = m_weaponList.PrimaryWeapons[11].GetComponent<Weapon>().m_data.Copy();
		
		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 1);
		weaponStruct = m_weaponList.PrimaryWeapons[13].GetComponent<Weapon>().m_data.Copy();
		
		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 2);
		weaponStruct = m_weaponList.SecondaryWeapons[5].GetComponent<Weapon>().m_data.Copy();
	
		InstallWeapon(ref mechBuilds, ref weaponStruct, mechSlot, 3);
		
		mechBuilds[mechSlot].m_configName = "Juggernaut";
		
		mechList[mechSlot] = mechBuilds[mechSlot].m_configName;
		mechList[mechSlot]+="\n BV: "+MenuAlgorithms.CalculateMechBV(mechBuilds[mechSlot]);
	}
}
