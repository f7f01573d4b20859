/*
 * Draws the turn-based battle HUD with Unity's immediate-mode GUI and turns clicks and key presses
 * into game actions. On each call, OnGUI picks one screen from the ControlObject turn flags and
 * the static m_mainMenu. The choices are the turn start prompts, the main HUD (action point dials,
 * jump, end turn, quit and mech portraits) and the weapon selection screen, where action points
 * are spent on weapons and on aimed shots at a body part of m_enemyStats. Public static fields
 * hold state that can be read and set from outside the class. Click areas registered with
 * ClickAreaRects in Start are moved onto dialogs when they open and reset to empty rects when they
 * close.
 */
using UnityEngine;

public class ActionGUI : MonoBehaviour {

	
	/// <summary>
	/// True selects the main HUD in OnGUI and false selects the weapon selection screen. This class
	/// only ever sets it back to true: on victory, on quit, on Back and after Attack.
	/// </summary>
	public static bool m_mainMenu = true;
	/// <summary>
	/// Target mech whose armor and facing DrawBodySlot and CalculateAngle read. It must be assigned
	/// before the weapon selection screen draws, or those member reads throw on null.
	/// </summary>
	public static MechStatsBattle m_enemyStats;
	
	/// <summary>
	/// Index 0 is the portrait frame, which also gives the portrait size. Index 1 is the overlay, 2
	/// is the health-tinted layer and 3 is the AP plate.
	/// </summary>
	public Texture2D[] m_mechGUITextures = new Texture2D[4];
	/// <summary>
	/// Index 0 sets the size and position of the body diagram, and 1 and 2 are overlays drawn on
	/// top. Indices 3-8 are body-part masks (torso, head, left arm, left leg, right arm, right
	/// leg), and 9-14 are their hovered versions at index + 6.
	/// </summary>
	public Texture2D[] m_aimingGUITextures = new Texture2D[15];
	/// <summary>
	/// Indices 3 and 4 frame the HUD dials. Indices 0-2 and 5-7 build the two layers of the weapon
	/// statistics strip.
	/// </summary>
	public Texture2D[] m_bottomGUITextures = new Texture2D[8];
	/// <summary>
	/// Index 0 is the slot background tinted by slot type. Index 2 is the idle overlay, 3 is the
	/// unavailable overlay and 4 is the selected or hovered overlay.
	/// </summary>
	public Texture2D[] m_weaponIconTextures = new Texture2D[5];
	/// <summary>
	/// Index 0 is the health panel background and 1 is its overlay. Indices 2-7 are the torso,
	/// head, left arm, left leg, right arm and right leg layers, all drawn at half size.
	/// </summary>
	public Texture2D[] m_dmgGUITextures = new Texture2D[8];
	
	/// <summary>
	/// One-based index of the mech being controlled. Its portrait skips the health tint, and
	/// pressing its number key does nothing.
	/// </summary>
	public static int m_currentMech = 1;
	
	/// <summary>
	/// True right after a weapon is selected if the player can still pay the extra aimed-shot cost;
	/// while true, a click on a body part sets that weapon's aim. It is cleared once an aim is
	/// applied.
	/// </summary>
	bool m_aiming = false;
	bool m_showWeaponStats = false;
	int m_whichWeaponIsAiming = 0;
	/// <summary>
	/// Count of selected weapons. It goes up on select and down on deselect, and the Attack button
	/// appears only while it is above zero.
	/// </summary>
	int	m_weaponsReadyToShoot = 0;
	/// <summary>
	/// Aimed shots cost m_apCost times this value. With a cost of 3, labels read "3/6" and an aimed
	/// shot uses 6 AP in total.
	/// </summary>
	int m_aimedShotModifier = 2;
	/// <summary>
	/// Slot drawn with the highlight style. It is set to -1 on deselect so that no slot stays
	/// highlighted.
	/// </summary>
	int m_lastWeaponSelected = 0;
	
	/// <summary>
	/// Copied from the controlled mech on every weapon selection frame, before DrawWeaponSlot and
	/// OnRange read it. It is null until that screen has drawn once.
	/// </summary>
	WeaponSlot[] m_weaponSlots;
	/// <summary>
	/// Body part whose multipliers CalculatePercentage applies. NONE leaves the base chance
	/// unchanged.
	/// </summary>
	HitLocation m_aimingAt;
	/// <summary>
	/// Target tile that OnRange measures weapon distance to.
	/// </summary>
	public static Tile m_aimingAtThisTile = new Tile(0, 0);
	
	/// <summary>
	/// Its customStyles entries are picked by index throughout the class, for example 7 for large
	/// buttons, 8 for Yes/No buttons and 13 to 17 for icon buttons.
	/// </summary>
	public GUISkin m_skin;
	
	/// <summary>
	/// Key states from the previous call. They let J, Escape and Space act on release: the key was
	/// held last call and is up now, so one press fires once.
	/// </summary>
	bool m_lastJState = false;
	bool m_quitting = false;
	/// <summary>
	/// ClickAreaRects slots for the No (index 0) and Yes (index 1) quit buttons. They hold an empty
	/// rect while the dialog is closed.
	/// </summary>
	int[] m_quittingIndices = { -1,-1 };
	bool m_endingTurn = false;
	/// <summary>
	/// Same layout as m_quittingIndices, but for the end-turn confirmation dialog.
	/// </summary>
	int[] m_endinTurnIndices = {-1, -1};
	bool m_lastEsc = false;
	bool m_lastSpace = false;
	int m_arrowButtonIndex = -1;
	/// <summary>
	/// One click area slot per portrait. Six slots match the 1-6 selection keys, so a player with
	/// more than six mechs would index past the array.
	/// </summary>
	int[] m_portraitIndices = new int[6];
	
	/// <summary>
	/// While true, quit, end turn and jump are blocked. Once no bullets are in flight, a button
	/// that leads back to the lobby is shown.
	/// </summary>
	public static bool m_victory = false;
	
	bool m_showHelp = false;
	
	/// <summary>
	/// Looked up again from the main camera on every OnGUI call, before any sound is played.
	/// </summary>
	SoundHandler m_handler;
	
	/// <summary>
	/// Dials fetched in component order in Start. The left circle spins, the AP bar shows remaining
	/// action points and the right circle spins.
	/// </summary>
	RotatableGuiItem m_leftCircle, m_apBar, m_rightCircle;
	
	// Use this for initialization
	void Start () {
		// This rect matches the weapon statistics toggle drawn in OnGUI.
		m_arrowButtonIndex = ClickAreaRects.AddRect(new Rect(Screen.width - 235, Screen.height - 96, 64, 64));
		// Empty rects reserve slots that dialogs later fill through ClickAreaRects.Replace.
		m_endinTurnIndices[0] = ClickAreaRects.AddRect(new Rect(0,0,0,0));
		m_endinTurnIndices[1] = ClickAreaRects.AddRect(new Rect(0,0,0,0));
		m_quittingIndices[0] = ClickAreaRects.AddRect(new Rect(0,0,0,0));
		m_quittingIndices[1] = ClickAreaRects.AddRect(new Rect(0,0,0,0));
		
		// These rects match the jump, end turn and help buttons. They never move, so their indices
		// are not kept.
		ClickAreaRects.AddRect(new Rect(Screen.width - 64, Screen.height - 320, 64, 64));
		ClickAreaRects.AddRect(new Rect(Screen.width - 64, Screen.height - 250, 64, 64));
		ClickAreaRects.AddRect(new Rect(Screen.width - 35, 2, 32, 32));
		for(int i = 0; i < m_portraitIndices.Length; i++)
			m_portraitIndices[i] = ClickAreaRects.AddRect(new Rect(0,0,0,0));

		// Needs at least three RotatableGuiItem components on this GameObject, in the order left
		// circle, AP bar, right circle. Fewer would throw when indexed.
		RotatableGuiItem[] comps = this.GetComponents<RotatableGuiItem>();
		m_leftCircle = comps[0];
		// Pivots are anchored to the screen's bottom corners. OnGUI sets them again on each main
		// HUD frame.
		m_leftCircle.pos = new Vector2(0 , Screen.height);
		m_apBar = comps[1];
		m_apBar.pos = new Vector2(0 , Screen.height);
		m_rightCircle = comps[2];
		m_rightCircle.pos = new Vector2(Screen.width-62 , Screen.height-50);
	}
	
	/// <summary>
	/// Unity calls this once per GUI event, so all input checks and drawing below run on every
	/// call. Every branch needs the controlled object's MechStatsBattle.
	/// </summary>
	void OnGUI()
	{
		GUI.skin = m_skin;
		
		ControlObject control = this.GetComponent<ControlObject>();
		// Nothing is drawn until a mech is being controlled, and that includes the help button.
		if(control == null || control.m_object == null)
			return;
		
		MechStatsBattle battle = control.m_object.GetComponent(typeof(MechStatsBattle)) as MechStatsBattle;
		
		PlayerData pdata = GetComponent<PlayerData>();
		PlayerDataClass player = pdata.GetPlayer(control.m_turn);

		m_handler = Camera.mainCamera.GetComponent<SoundHandler>();
		
		
		// The victory button waits for m_bulletsInAir to reach zero, so it appears only after
		// shots have landed.
		if(m_victory == true && ShootingScript.m_bulletsInAir <= 0)
		{
			// victory
			if(GUI.Button(new Rect(Screen.width/2 - 150, Screen.height /2 - 50, 300, 100), "VICTORY! Click to return to lobby!", m_skin.customStyles[7]))
			{
				// Resets the static flags first, because static fields keep their values across
				// level loads. Then every object tagged Mech is destroyed before the Lobby loads.
				m_victory = false;
				m_mainMenu = true;
			
				GameObject[] go = GameObject.FindGameObjectsWithTag("Mech");
			
				foreach(GameObject obj in go)
				{
					Destroy(obj);
				}
			
				Application.LoadLevel("Lobby");
			}
		}
		
		// Both prompts are cleared, so the in-turn screens are shown. With m_turnpairStarted set,
		// the turn pair prompt is shown instead. With only m_turnStarted set, the phase 2 prompt
		// is shown.
		if(control.m_turnStarted == false && control.m_turnpairStarted == false)
		{			
			
			// Main menu
			if(m_mainMenu == true)
			{

				// Positions are taken from the current screen size on every call, so the dials
				// follow window resizes.
				m_leftCircle.pos = new Vector2(0 , Screen.height);
				m_apBar.pos = new Vector2(0 , Screen.height);
				m_rightCircle.pos = new Vector2(Screen.width-62 , Screen.height-50);

				// Spins at 10 degrees per second and wraps above 360.
				m_leftCircle.angle += 10.0f * Time.deltaTime;
				if(m_leftCircle.angle > 360.0f)
				{
					m_leftCircle.angle -= 360.0f;
				}
				m_leftCircle.ForceUpdate();
				m_leftCircle.Draw();


				// Maps the AP fraction to an angle: full AP gives 0 degrees and zero AP gives 90.
				// With 6 of 10 AP, the angle is 90 - 54 = 36.
				float apa = 90.0f - ( 90.0f * (float)battle.m_currentActionPoints / (float)battle.m_maxActionPoints);
				
				if(m_apBar.angle != apa)
				{
					// rotate towards
					float rt = 15.0f * Time.deltaTime;
				
					// Rising toward the target moves at most 15 degrees per second. With angle 30,
					// target 36 and a frame time of 0.1, it moves to 31.5. When the target is
					// below the current angle, rt becomes negative and the bar snaps straight to
					// it: angle 40 with target 36 sets 36.
					if(m_apBar.angle + rt > apa)
					{
						rt = apa - m_apBar.angle;
					}
				
					m_apBar.angle += rt;
				}

				m_apBar.ForceUpdate();
				m_apBar.Draw();

				GUI.DrawTexture(new Rect(-18, Screen.height - m_bottomGUITextures[3].height + 15, m_bottomGUITextures[3].width, m_bottomGUITextures[3].height), m_bottomGUITextures[3]);

				m_rightCircle.angle += 10.0f * Time.deltaTime;
				m_rightCircle.ForceUpdate();
				m_rightCircle.Draw();


				GUI.DrawTexture(new Rect(Screen.width - m_bottomGUITextures[4].width + 42, Screen.height - m_bottomGUITextures[4].height + 55, m_bottomGUITextures[4].width, m_bottomGUITextures[4].height), m_bottomGUITextures[4]);
				
				GUI.Label(new Rect(Screen.width/2 - 50, 10, 100, 50), "Player "+control.m_turn);
				GUI.Label(new Rect(13, Screen.height - 90, 200, 20), " AP ", m_skin.customStyles[1]);
				// A destroyed mech shows DEAD in place of its AP count.
				if(battle.m_destroyed == false)
					GUI.Label(new Rect(15, Screen.height - 55, 200, 20), battle.m_currentActionPoints.ToString(), m_skin.customStyles[0]);
				else
					GUI.Label(new Rect(10, Screen.height - 50, 200, 20), "DEAD", m_skin.customStyles[0]);
					
				
				// Escape opens the quit dialog only when no other dialog is open and the game is
				// not won. The dialog's two click areas move onto the No and Yes buttons.
				if(m_victory == false
					&& m_quitting == false
					&& m_endingTurn == false)
				{				
					if(Input.GetKey(KeyCode.Escape))
					{
						// start quitting process
						m_quitting = true;
						ClickAreaRects.Replace(new Rect(Screen.width / 2 - 105, Screen.height / 2 - 30, 100, 50), m_quittingIndices[0]);
						ClickAreaRects.Replace(new Rect(Screen.width / 2 + 5, Screen.height / 2 - 30, 100, 50), m_quittingIndices[1]);
					}
				}
				
				if(m_quitting)
				{				
					// Quitting process
					GUI.Box(new Rect(Screen.width/2 - 110, Screen.height/2 - 50, 220, 100), "Dou you want to quit?");
					
					// Yes goes back to the lobby the same way the victory button does: it destroys
					// the Mech-tagged objects and loads the Lobby.
					if(GUI.Button(new Rect(Screen.width/2+5, Screen.height/2 - 30, 100, 50), "Yes", m_skin.customStyles[8]))
					{
						m_mainMenu = true;
			
						GameObject[] go = GameObject.FindGameObjectsWithTag("Mech");
			
						foreach(GameObject obj in go)
						{
							Destroy(obj);
						}
						m_handler.m_select.Play();	
						Application.LoadLevel("Lobby");
					}
					
					// No closes the dialog and empties its click areas again, so they no longer
					// block clicks.
					if(GUI.Button(new Rect(Screen.width/2 - 105, Screen.height/2 - 30, 100, 50), "No", m_skin.customStyles[8]))
					{
						m_handler.m_cancel.Play();	
						m_quitting = false;
						ClickAreaRects.Replace(new Rect(0,0,0,0), m_quittingIndices[0]);
						ClickAreaRects.Replace(new Rect(0,0,0,0), m_quittingIndices[1]);
					}
				}
									
				// Draw attack menu stuff
				
				GUI.Label(new Rect(Screen.width - 43, Screen.height - 136, 150, 0), "AP", m_skin.customStyles[1]);
				// One row per weapon slot, 22 pixels apart. The cost column shows base/aimed cost,
				// or N/A when the weapon has no name.
				for(int i = 0; i < battle.m_weaponsSlots.Length; i++)
				{
					string weaponName = battle.m_weaponsSlots[i].m_weapon.m_abbrv;
					string apCost = string.Empty;
				
					if(battle.m_weaponsSlots[i].m_weapon.m_name.Length > 0 && battle.m_weaponsSlots[i].m_weapon.m_name != string.Empty)
					{
						apCost = apCost + battle.m_weaponsSlots[i].m_weapon.m_apCost+"/"+(battle.m_weaponsSlots[i].m_weapon.m_apCost * m_aimedShotModifier);
					}
					else
					{
						apCost = "N/A";
					}
					
					GUI.Label(new Rect(Screen.width - 145, Screen.height - 100 + i*22, 150, 0), weaponName, m_skin.customStyles[1]);				
					GUI.Label(new Rect(Screen.width - 55, Screen.height - 100 + i*22, 150, 0), apCost, m_skin.customStyles[1]);				
				}
				
				if(m_showWeaponStats == true)
					DrawWeaponStatistics(battle);
				
				// Toggles the weapon statistics strip. The rect matches the m_arrowButtonIndex
				// click area.
				if(GUI.Button( new Rect(Screen.width - 235, Screen.height - 96, 64, 64), string.Empty, m_skin.customStyles[13]))
				{
					m_handler.m_select.Play();	
					m_showWeaponStats = !m_showWeaponStats;
				}

				//Jump button
				string jumDisabledText = "Jump";
				
				if(battle.m_jumpCooldownTurns > 0)
				{
					jumDisabledText = "Jump cooldown\n"+battle.m_jumpCooldownTurns+" turns";
				}
				else if(control.m_movementControl.m_jumpMode == true)
				{
					jumDisabledText = "Cancel jump";
				}

				MoveToTile mtt = control.m_object.GetComponent<MoveToTile>();

				// Jump controls are shown only for m_mechType 2 or below.
				if(battle.m_mechType <= 2)
				{
					if(battle.m_jumpCooldownTurns <= 0)
					{
						// Clicking or releasing J toggles jump mode, but only while the mech is
						// neither moving nor jumping and the game is not won.
						if(GUI.Button(new Rect(Screen.width - 64, Screen.height - 320, 64, 64), string.Empty, m_skin.customStyles[14])
						   || (!Input.GetKey("j") && m_lastJState))
						{
							if(mtt.m_moving == false 
								&& mtt.m_jumping == false
								&& !m_victory)
								control.m_movementControl.SwitchJumpMode();
						}
					}
					else
					{
						// During cooldown, the remaining turns replace the button. A J release
						// still calls SwitchJumpMode, with no movement check.
						GUI.Label(new Rect(Screen.width - 64, Screen.height - 320, 64, 64), battle.m_jumpCooldownTurns.ToString(), m_skin.customStyles[18]);
						if(!Input.GetKey("j") && m_lastJState)
							control.m_movementControl.SwitchJumpMode();
					}
				}
				
				// End turn button
		
				if(GUI.Button(new Rect(Screen.width - 64, Screen.height - 250, 64, 64), string.Empty, m_skin.customStyles[15])
				   || Input.GetKey(KeyCode.E))
				{
					if(m_endingTurn == false
						&& m_victory == false
						&& m_quitting == false
						&& control.IsMoving() == false
						&& control.IsShooting() == false)
					{
						m_handler.m_select.Play();
						m_endingTurn = true;
					
						ClickAreaRects.Replace(new Rect(Screen.width / 2 - 105, Screen.height / 2 - 30, 100, 50), m_endinTurnIndices[0]);
						ClickAreaRects.Replace(new Rect(Screen.width / 2 + 5, Screen.height / 2 - 30, 100, 50), m_endinTurnIndices[1]);
					}
				}

				if(m_endingTurn == true)
				{
					GUI.Box(new Rect(Screen.width/2 - 110, Screen.height/2 - 50, 220, 100), "Are you sure?");
					
					// Yes, or a Space release, ends the turn and clears the dialog's click areas.
					// The release check needs m_lastSpace, which is updated only while this dialog
					// is open.
					if(GUI.Button(new Rect(Screen.width/2+5, Screen.height/2 - 30, 100, 50), "Yes", m_skin.customStyles[8])
					   || (!Input.GetKey(KeyCode.Space) && m_lastSpace))
					{
						m_handler.m_select.Play();
						m_endingTurn = false;
						ClickAreaRects.Replace(new Rect(0,0,0,0), m_endinTurnIndices[0]);
						ClickAreaRects.Replace(new Rect(0,0,0,0),m_endinTurnIndices[1]);
						control.EndTurn();
					}
					
					// No, or an Escape release, closes the dialog without ending the turn. Escape
					// cannot open the quit dialog meanwhile, because m_endingTurn is set.
					if(GUI.Button(new Rect(Screen.width/2 - 105, Screen.height/2 - 30, 100, 50), "No", m_skin.customStyles[8]) ||
						(!Input.GetKey(KeyCode.Escape) && m_lastEsc))
					{
						m_handler.m_cancel.Play();
						m_endingTurn = false;
						ClickAreaRects.Replace(new Rect(0,0,0,0), m_endinTurnIndices[0]);
						ClickAreaRects.Replace(new Rect(0,0,0,0),m_endinTurnIndices[1]);
					}
					m_lastEsc = Input.GetKey(KeyCode.Escape);
					m_lastSpace = Input.GetKey(KeyCode.Space);
				}
				// Recorded on every main HUD call so the J checks above can detect a release.
				m_lastJState = Input.GetKey("j");

				//Mech selections
				bool ind = false;
				int index = 0;
				HandleMechSelection(ref ind, ref index, player, control);
				
				// Hold button q if info is needed
				if(Input.GetKey("q") && ind == false)
				{
					DrawPlayerNfo(battle, new Vector2(10 + 0 * 130, 150));
				}
				else if (ind == true)
				{
					DrawPlayerNfo(player.Mechs[index].GetComponent<MechStatsBattle>(), new Vector2(10 + index * 130, 150));
				}
			
			}
			
			// Player is selecting weapons
			else
			{
				GUI.Box(new Rect(15, 15, Screen.width - 30, Screen.height - 30), string.Empty);

				// Cached here because DrawWeaponSlot and OnRange read m_weaponSlots and not the
				// mech.
				m_weaponSlots = battle.m_weaponsSlots;
				if(battle.m_destroyed == false)
					GUI.Label(new Rect(20, 20, 200, 20), "AP left: "+battle.m_currentActionPoints);
				else
					GUI.Label(new Rect(20, 20, 200, 20), "Mech destroyed!");


				// Always draws four slots 130 pixels apart, starting at y = 70, so the mech needs
				// at least four weapon slots.
				for(int i = 0; i < 4; i++)
				{
					DrawWeaponSlot(i, battle, 70 + 130 * i);
				}
				

				if(m_aiming)
				{
					GUI.Label(new Rect(Screen.width/2 - 128, 10, 500, 20), "Select the bodypart you want to aim!");
				}
				
				// Centers the body diagram on screen using the size of texture 0. Every body layer
				// is drawn at this same position.
				Vector2 mechPos = new Vector2(Screen.width/2-m_aimingGUITextures[0].width / 2,Screen.height/2-m_aimingGUITextures[0].height/2);
				Color oldColor = GUI.color;
				
				HitLocation newHitLocation = HitLocation.NONE;
				// Input.mousePosition has its origin at the bottom left and GUI has it at the top
				// left, so y is flipped before hit tests.
				Vector2 inversedMousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
				if(new Rect(mechPos.x, mechPos.y,  m_aimingGUITextures[0].width, m_aimingGUITextures[0].height).Contains(inversedMousePosition))
				{
					// Samples each body-part mask at the cursor, and any pixel with nonzero alpha
					// counts as a hit. If masks overlap, the later index sets newHitLocation.
					for(int i = 3; i < 9; i++)
					{
						Color col = m_aimingGUITextures[i].GetPixel((int)(inversedMousePosition.x - mechPos.x),(int)(-(inversedMousePosition.y-mechPos.y)));
						if(col.a > 0.0f)
						{
							// get which body part we are hovering
							switch(i)
							{
								case 3:
								newHitLocation = HitLocation.TORSO;
								break;
								case 4:
								newHitLocation = HitLocation.HEAD;
								break;
								case 5:
								newHitLocation = HitLocation.LEFT_ARM;
								break;
								case 6:
								newHitLocation = HitLocation.LEFT_LEG;
								break;
								case 7:
								newHitLocation = HitLocation.RIGHT_ARM;
								break;
								case 8:
								newHitLocation = HitLocation.RIGHT_LEG;
								break;
							}
							
							// An invisible button over the whole diagram takes the click, and the
							// hovered part becomes the aim.
							if(GUI.Button(new Rect(mechPos.x, mechPos.y, 
						                       m_aimingGUITextures[0].width, m_aimingGUITextures[0].height), 
						          string.Empty, m_skin.customStyles[2]))
							{
								if(m_aiming)
								{
									m_aiming = false;
									// Refunds the base cost already paid on selection and then
									// charges the aimed cost. With cost 3, the net result is +3 -
									// 6, so 6 AP in total. Clearing m_aiming allows one aim per
									// selection.
									battle.m_aimedAt[m_whichWeaponIsAiming] = newHitLocation;
									battle.m_currentActionPoints += battle.m_weaponsSlots[m_whichWeaponIsAiming].m_weapon.m_apCost;
									battle.m_currentActionPoints -= battle.m_weaponsSlots[m_whichWeaponIsAiming].m_weapon.m_apCost * m_aimedShotModifier;
								}
							}
						}
					}
				}
				
				

				//border
				GUI.DrawTexture(new Rect(mechPos.x, mechPos.y, 
				                         m_aimingGUITextures[0].width, m_aimingGUITextures[0].height), m_aimingGUITextures[0]);
				
				// Draws the six parts tinted by enemy armor. The hovered part uses its highlighted
				// texture: hovering the head turns index 4 into 10.
				for(int i = 3; i <= 8; i++)
				{
					int index = i;
					HitLocation currentSlot = HitLocation.NONE;;
					if(i == 3)
					{
						currentSlot = HitLocation.TORSO;
					}
					else if(i == 4)
					{
						currentSlot = HitLocation.HEAD;
					}
					else if(i == 5)
					{
						currentSlot = HitLocation.LEFT_ARM;
					}
					else if(i == 6)
					{
						currentSlot = HitLocation.LEFT_LEG;
					}
					else if(i == 7)
					{
						currentSlot = HitLocation.RIGHT_ARM;
					}
					else if(i == 8)
					{
						currentSlot = HitLocation.RIGHT_LEG;
					}
					
					if(newHitLocation == currentSlot)
					{
						index += 6;
					}
					
					DrawBodySlot(currentSlot, ref battle,mechPos, 
						m_aimingGUITextures[index], m_whichWeaponIsAiming, control);
				}
				
				// DrawMechButtonTexture leaves GUI.color tinted, so it is restored here before the
				// overlays are drawn.
				GUI.color = oldColor;
				
				GUI.DrawTexture(new Rect(mechPos.x, mechPos.y, 
				                         m_aimingGUITextures[1].width, m_aimingGUITextures[1].height), m_aimingGUITextures[1]);
				
				GUI.DrawTexture(new Rect(mechPos.x, mechPos.y, 
				                         m_aimingGUITextures[2].width, m_aimingGUITextures[2].height), m_aimingGUITextures[2]);
				
				// Back refunds each selected weapon: the base cost if it was not aimed, or cost
				// times the modifier if it was. An aimed weapon with cost 3 gets 6 back.
				// Selections, aims and the ready count are cleared before the main HUD returns.
				if(GUI.Button(new Rect(Screen.width/2-128, Screen.height-80, 64, 64), string.Empty, m_skin.customStyles[17]))
				{
					// go back to main menu
					for(int i = 0; i < battle.m_weaponSelected.Length; i++)
					{
						if(battle.m_weaponSelected[i] == true)
						{
							if(battle.m_aimedAt[i] == HitLocation.NONE)
							{
								battle.m_currentActionPoints += battle.m_weaponsSlots[i].m_weapon.m_apCost;
							}
							else
							{
								battle.m_aimedAt[i] = HitLocation.NONE;
								battle.m_currentActionPoints += battle.m_weaponsSlots[i].m_weapon.m_apCost * m_aimedShotModifier;
							}
							
							battle.m_weaponSelected[i] = false;
							m_aiming = false;
							m_weaponsReadyToShoot = 0;
						
							m_handler.m_shootingMenuClose.Play();
						}						
					}
					m_mainMenu = true;
					m_handler.m_shootingMenuClose.Play();
				}
				
				// Attack appears only when at least one weapon is selected.
				if(m_weaponsReadyToShoot > 0 && GUI.Button(new Rect(Screen.width / 2 + 64 , Screen.height-80, 64, 64), string.Empty, m_skin.customStyles[16]))
				{

					// This tells that all weapons selected are used
					ShootingScript ss = this.GetComponent<ShootingScript>();
					// Attack runs while m_weaponSelected and m_aimedAt still hold this volley's
					// choices. They are cleared right after, and the fired weapons are marked
					// used, so their slots show "Weapon used!". The AP were already paid at
					// selection and aim time.
					ss.Attack();
					for(int i = 0; i < battle.m_weaponSelected.Length; i++)
					{
						if(battle.m_weaponSelected[i] == true)
						{
							battle.m_weaponSelected[i] = false;
							battle.m_weaponUsed[i] = true;
							battle.m_aimedAt[i] = HitLocation.NONE;
						}
					}
					m_mainMenu = true;
					m_weaponsReadyToShoot = 0;
					m_aiming = false;
					m_handler.m_shootingMenuClose.Play();
				}
				
			}		
			
		}
		else if ( control.m_turnpairStarted == true && m_victory == false)
		{
			// Tell whos turn this is
			string text = "Player "+control.m_turn;
			// m_firstTurn picks the initiative wording in place of the plain turn wording.
			if(control.m_firstTurn)
			{
				text = text + " wins initiative.";
			}
			else
			{
				text = text +"'s turn.";
			}
			
			GUI.Label(new Rect(Screen.width/2-50, Screen.height/3, 100,50), "TURN # "+control.m_numOfTurnpair);
			GUI.Label(new Rect(Screen.width/2-100, Screen.height/3+20, 200,50), text);
			// Space is tested as held, not released. If m_turnStarted is also set, holding Space
			// can dismiss this prompt and then the phase 2 prompt on consecutive calls.
			if(GUI.Button(new Rect(Screen.width/2-50,Screen.height/2-25,100,50), "Start", m_skin.customStyles[7]) || Input.GetKey(KeyCode.Space))
			{
				m_handler.m_select.Play();		
				control.m_turnpairStarted = false;
			}
		}
		else if(m_victory == false)
		{
			// Round starts
			GUI.Label(new Rect(Screen.width/2-60, Screen.height/3, 120,50), "TURN # "+control.m_numOfTurnpair+" phase 2.");
			GUI.Label(new Rect(Screen.width/2-40, Screen.height/3+20, 120,50), "Player "+control.m_turn+"'s turn.");
			if(GUI.Button(new Rect(Screen.width/2-50, Screen.height/2-25, 100,50), "Start", m_skin.customStyles[7]) || Input.GetKey(KeyCode.Space))
			{
				control.m_turnStarted = false;
			}
		}
		
		if(GUI.Button(new Rect(Screen.width - 35, 2, 32, 32), string.Empty, m_skin.customStyles[13]))
		{
			m_showHelp = !m_showHelp;
		}
		
		// The help button toggles help, and F1 shows it only while held.
		if(m_showHelp || Input.GetKey(KeyCode.F1))
		{
			HandleHelpInfo();
		}
		
	}
	
	/// <summary>
	/// Labels the main HUD controls next to where they are drawn. It shows nothing on the other
	/// screens.
	/// </summary>
	void HandleHelpInfo()
	{
		if(m_mainMenu)
		{
			GUI.Box(new Rect(0+5, 160, 220, 60), string.Empty);
			GUI.Box(new Rect(0+5, 160, 220, 60), "Your team\nMove your mouse over a portrait\nto see health information.");
		
			GUI.Box(new Rect(0+5, Screen.height-180, 150, 30), string.Empty);
			GUI.Box(new Rect(0+5, Screen.height-180, 150, 30), "Current Action Points");
			
			GUI.Box(new Rect(Screen.width-200+25, Screen.height-303, 100, 30), string.Empty);
			GUI.Box(new Rect(Screen.width-200+25, Screen.height-303, 100, 30), "Toggle jump");
		
			GUI.Box(new Rect(Screen.width-200+25, Screen.height-233, 100, 30), string.Empty);
			GUI.Box(new Rect(Screen.width-200+25, Screen.height-233, 100, 30), "End turn");
			
			GUI.Box(new Rect(Screen.width-245-150, Screen.height-83, 150, 40), string.Empty);
			GUI.Box(new Rect(Screen.width-245-150, Screen.height-83, 150, 40), "Press for detailed\nweapon information.");
		}
	}
	
	/// <summary>
	/// Draws each portrait as a clickable button and moves that mech's click area onto it. It
	/// reports through showInfo and index which portrait the cursor is over, for the health panel.
	/// </summary>
	void HandleMechSelection(ref bool showInfo, ref int index, PlayerDataClass playerData, ControlObject control)
	{
		for(int i = 0; i < playerData.MechCount; i++)
		{
			Rect rect = new Rect(10 + i * 130, 5, m_mechGUITextures[0].width, m_mechGUITextures[0].height);
			ClickAreaRects.Replace(rect, m_portraitIndices[i]);
			
			if(GUI.Button(rect, string.Empty, m_skin.customStyles[2]))
			{
				SelectMech(control, playerData, i);
			}
			
			DrawMechGUIButton(new Vector2(10 + i * 130, 5), playerData.Mechs[i].GetComponent<MechStatsBattle>(), i);
			
			// Flips the GUI rect into bottom-left coordinates to compare with Input.mousePosition.
			// With screen height 600, y 5 and height 100, the rect spans y 495 to 595.
			rect.y = Screen.height - rect.y - rect.height;
			
			if(rect.Contains(Input.mousePosition))
			{
				showInfo = true;
				index = i;
			}
		}
		
		// Select mechs with keys 1-6
		
		for(int i = 1; i <= 6; i++)
		{
			// Keys "1" to "6" pick mechs 0 to 5. Skipping the current mech stops SelectMech from
			// running again on every call while the key is held.
			if(Input.GetKey(i.ToString()) && playerData.MechCount >= i && m_currentMech != i)
			{
				SelectMech(control, playerData, i - 1);
			}
		}

	}
	
	/// <summary>
	/// Tints one body-part layer by the enemy's armor fraction for that part and picks where its
	/// hit chance label goes. The label appears only while aiming.
	/// </summary>
	void DrawBodySlot(HitLocation location, ref MechStatsBattle battle, Vector2 pos, Texture2D texture, int weaponIndex, ControlObject control)
	{
		float percentage = 0.0f;
		
		Vector2 textPos = Vector2.zero;
		switch(location)
		{
			case HitLocation.TORSO:
				percentage = (float)m_enemyStats.m_currentTorsoArmor / (float)m_enemyStats.m_maxTorsoArmor;
				textPos = new Vector2(Screen.width/2, Screen.height/2-53);
				break;
			case HitLocation.HEAD:
				percentage = (float)m_enemyStats.m_currentHeadArmor / (float)m_enemyStats.m_maxHeadArmor;
				textPos = new Vector2(Screen.width/2, Screen.height/2-190);
				break;
			case HitLocation.RIGHT_ARM:
				percentage = (float)m_enemyStats.m_currentArmRightArmor / (float)m_enemyStats.m_maxArmRightArmor;
				textPos = new Vector2(pos.x + 345, Screen.height/2-150);
				break;
			case HitLocation.LEFT_ARM:
				percentage = (float)m_enemyStats.m_currentArmLeftArmor / (float)m_enemyStats.m_maxArmLefArmor;
				textPos = new Vector2(pos.x + 180, Screen.height/2-150);
				break;
			case HitLocation.RIGHT_LEG:
				percentage = (float)m_enemyStats.m_currentLegRightArmor / (float)m_enemyStats.m_maxLegRightArmor;
				textPos = new Vector2(pos.x + 345, Screen.height/2+texture.height/4-10);
				break;
			case HitLocation.LEFT_LEG:
				percentage = (float)m_enemyStats.m_currentLegLeftArmor / (float)m_enemyStats.m_maxLegLeftArmor;
				textPos = new Vector2(pos.x + 180, Screen.height/2+texture.height/4-10);
				break;
		}
		DrawMechButtonTexture(pos, percentage, texture,1);
		
		
		if(m_aiming)
		{
			DrawBodyText(textPos, location, weaponIndex, control);
		}
	}
	
	/// <summary>
	/// Computes the hit chance for one body part of the enemy with this weapon and labels it. The
	/// base comes from ShootingScript.CalculateHitPercent, with a bonus of 20 for the head and 10
	/// for any other part.
	/// </summary>
	void DrawBodyText(Vector2 pos, HitLocation location, int weaponIndex, ControlObject control)
	{
		int bonusFromTargetSpeed = 0;
		MechStatsBattle myMech = control.m_object.GetComponent<MechStatsBattle>();
		
		switch(location)
		{
			case HitLocation.NONE:
			break;
			case HitLocation.HEAD:
				bonusFromTargetSpeed = 20;
			break;
			case HitLocation.LEFT_ARM:
			case HitLocation.RIGHT_ARM:
			case HitLocation.LEFT_LEG:
			case HitLocation.RIGHT_LEG:
			case HitLocation.TORSO:
				bonusFromTargetSpeed = 10;
			break;
		}

		float chance = ShootingScript.CalculateHitPercent(myMech, bonusFromTargetSpeed, control, weaponIndex);
		
		float angle = 0.0f;
		Direction side = Direction.None;
		
		CalculateAngle(myMech, ref side, ref angle);
		
		// Head gives 0.4 and torso 0.5. Limbs give 0.6 on the side CalculateAngle reports and 0.4
		// on the other side, or 0.5 when side is None. For example, a base of 80 on the left arm
		// from the Left side gives 48.
		switch(location)
		{
			case HitLocation.NONE:
			break;
			case HitLocation.HEAD:
				chance *= 0.4f;
			break;
			case HitLocation.TORSO:
				chance *= 0.5f;
			break;
			case HitLocation.LEFT_ARM:
				if(side == Direction.Left)
				{
					chance *= 0.6f;
				}
				else if(side == Direction.Right)
				{
					chance *= 0.4f;
				}
				else
				{
					chance *= 0.5f;
				}
			break;
			case HitLocation.LEFT_LEG:
				if(side == Direction.Left)
				{
					chance *= 0.6f;
				}
				else if(side == Direction.Right)
				{
					chance *= 0.4f;
				}
				else
				{
					chance *= 0.5f;
				}
			break;
			
			case HitLocation.RIGHT_ARM:
				if(side == Direction.Left)
				{
					chance *= 0.4f;
				}
				else if(side == Direction.Right)
				{
					chance *= 0.6f;
				}
				else
				{
					chance *= 0.5f;
				}
			break;
			case HitLocation.RIGHT_LEG:
				if(side == Direction.Left)
				{
					chance *= 0.4f;
				}
				else if(side == Direction.Right)
				{
					chance *= 0.6f;
				}
				else
				{
					chance *= 0.5f;
				}
			break;
		}
		
		Color col = GUI.color;
		
		GUI.color = Color.white;
		
		// Negative chances show as 0%. The value is truncated to an integer when printed.
		if(chance < 0.0f)
			chance = 0.0f;
		
		GUI.Label(new Rect(pos.x - 15, pos.y - 20, 40, 40), (int)chance + "%", m_skin.customStyles[2]);

		GUI.color = col;
	}
	
	// Draws a weapon slot button
	void DrawWeaponSlot(int index, MechStatsBattle mech, int boxY)
	{
		
		if(m_weaponSlots[index].m_weapon.m_name.Length > 0)
		{
			string boxText;
			GUIStyle style = m_skin.customStyles[7];
			
			bool isNotSelectable = false;
			bool drawCross = true;
			
			Vector2 inversedMousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			
			// The first matching status wins: used, then left arm destroyed, then right arm
			// destroyed, then out of range. After that come not enough AP (only for unselected
			// weapons), aimed, selected, and finally the weapon name.
			if(mech.m_weaponUsed[index] == true)
			{
				boxText = "Weapon used!";
				isNotSelectable = true;
			}			
			else if(mech.m_weaponsSlots[index].m_slotLocation == (int)SlotLocation.LEFT_ARM 
				&& mech.m_currentArmLeftArmor <= 0)
			{
				boxText = "Destroyed!";
				isNotSelectable = true;
			}
			else if(mech.m_weaponsSlots[index].m_slotLocation == (int)SlotLocation.RIGHT_ARM 
				&& mech.m_currentArmRightArmor <= 0)
			{
				boxText = "Destroyed!";
				isNotSelectable = true;
			}
			else if(OnRange(mech, index) == false)
			{
				boxText = "Out of range!";
				isNotSelectable = true;
			}
			else if((mech.m_currentActionPoints - mech.m_weaponsSlots[index].m_weapon.m_apCost) < 0
				&& mech.m_weaponSelected[index] == false)
			{
				boxText = "Not enough AP!";
				isNotSelectable = true;
			}
			else if(mech.m_aimedAt[index] != HitLocation.NONE 
					&& mech.m_weaponSelected[index] == true)
			{
				boxText = "Aimed at "+mech.m_aimedAt[index];
			}
			else if(mech.m_weaponSelected[index]  == true)
			{
				boxText = "Selected";
			}
			else
			{
				boxText = m_weaponSlots[index].m_weapon.m_name;
			}
			
			if(mech.m_weaponSelected[index] == true && index == m_lastWeaponSelected)
			{
				style = m_skin.customStyles[6];
			}
			
			Rect pos = new Rect(Screen.width / 2 + 200, boxY, 128, 128);
			
			Color color = new Color(200.0f, 0.0f, 200.0f);
			
			// Mark types
			if(mech.m_weaponsSlots[index].m_slotType != (int)SlotType.BALLISTIC
				&& mech.m_weaponsSlots[index].m_slotType != (int)SlotType.DIRECT
				&& mech.m_weaponsSlots[index].m_slotType != (int)SlotType.ENERGY)
			{
				color = new Color(0.0f, 255.0f, 0.0f);
			}
			
			Color oldColor = GUI.color;
			GUI.color = color;
			GUI.DrawTexture(pos, m_weaponIconTextures[0]);
			GUI.color = oldColor;
			
			string descriptionText = string.Empty;
			
			GUI.DrawTexture(pos, mech.m_weaponsSlots[index].m_weapon.m_icon);
			
			// Weapon selected
			if(mech.m_weaponSelected[index] == true)
			{
				if(drawCross)
					GUI.DrawTexture(pos, m_weaponIconTextures[4]);
				
				// Mouse over shows info
				if(pos.Contains(inversedMousePosition))
				{
					if(mech.m_aimedAt[index] != HitLocation.NONE)
					{
						if(mech.m_aimedAt[index] == HitLocation.HEAD)
				   			descriptionText = "Aimed at head";
						else if(mech.m_aimedAt[index] == HitLocation.TORSO)
							descriptionText = "Aimed at torso";
						else if(mech.m_aimedAt[index] == HitLocation.LEFT_ARM)
							descriptionText = "Aimed at left arm";
						else if(mech.m_aimedAt[index] == HitLocation.LEFT_LEG)
							descriptionText = "Aimed at left leg";
						else if(mech.m_aimedAt[index] == HitLocation.RIGHT_ARM)
							descriptionText = "Aimed at right arm";
						else if(mech.m_aimedAt[index] == HitLocation.RIGHT_LEG)
							descriptionText = "Aimed at right leg";
					}
					else
					{
						descriptionText = "Not aimed at any location";
					}
				}
			}
			// Weapon unavailable
			else if(isNotSelectable == true)
			{
				if(pos.Contains(inversedMousePosition))
				{
					descriptionText = boxText;
				}
				
				GUI.DrawTexture(pos, m_weaponIconTextures[3]);
				
				if(drawCross)
					GUI.DrawTexture(pos, m_weaponIconTextures[2]);
			}
			// Weapon available
			else
			{			
				if(pos.Contains(inversedMousePosition))
				{
					GUI.DrawTexture(pos, m_weaponIconTextures[4]);
					descriptionText = boxText;
				}
				else
				{
					GUI.DrawTexture(pos, m_weaponIconTextures[2]);
				}


				string apCost = mech.m_weaponsSlots[index].m_weapon.m_apCost.ToString() + "/"+(mech.m_weaponsSlots[index].m_weapon.m_apCost * m_aimedShotModifier).ToString();
				Color col = GUI.color;
				GUI.color = Color.black;
				GUI.Label(new Rect(pos.x + 50, pos.y + 108, 50, 30), apCost);
				GUI.color = col;
			}

			// draw description
			if(descriptionText != string.Empty)
			{
				GUI.Box(new Rect(inversedMousePosition.x, inversedMousePosition.y + 10, 180, 30), string.Empty);
				GUI.Box(new Rect(inversedMousePosition.x, inversedMousePosition.y + 10, 180, 30), descriptionText);
			}
			
			// Button for selecting weapon
			if(GUI.Button(pos, string.Empty, m_skin.customStyles[0]))
			{
				// An unavailable slot plays the cantDo sound. A selected slot can still be
				// deselected below, because that branch does not check isNotSelectable.
				if(isNotSelectable)
				{
					m_handler.m_cantDo.Play();	
				}
				

				// Selecting pays the base cost right away. AP is checked again here, even though
				// the status chain already covers it, for this exact weapon.
				if(mech.m_weaponSelected[index] == false && isNotSelectable == false
					&& (mech.m_currentActionPoints - mech.m_weaponsSlots[index].m_weapon.m_apCost) >= 0)
				{
				
					mech.m_weaponSelected[index] = true;
					mech.m_currentActionPoints -= mech.m_weaponsSlots[index].m_weapon.m_apCost;
					m_weaponsReadyToShoot++;
					
					// last weapon has been selected
					m_lastWeaponSelected = index;
					
					// Aiming is offered only if the remaining AP covers the extra aimed cost, cost
					// * (modifier - 1). With cost 3 and 10 AP, 7 AP remain after selecting, and 3
					// <= 7, so aiming turns on. With 5 AP, 2 remain and it stays off.
					if((mech.m_weaponsSlots[index].m_weapon.m_apCost * (m_aimedShotModifier - 1)) <= mech.m_currentActionPoints)
					{
						m_aiming = true;
						m_whichWeaponIsAiming = index;
					}
					else
					{
						m_aiming = false;			
					}
					m_handler.m_select.Play();
				}
				else if(mech.m_weaponSelected[index] == true)
				{
					// deselects weapon
					m_weaponsReadyToShoot--;
					m_lastWeaponSelected = -1;
					
					mech.m_weaponSelected[index] = false;
					m_aiming = false;
					if(mech.m_aimedAt[index] == HitLocation.NONE)
					{
						mech.m_currentActionPoints += mech.m_weaponsSlots[index].m_weapon.m_apCost;
					}
					else
					{
						mech.m_currentActionPoints += mech.m_weaponsSlots[index].m_weapon.m_apCost * m_aimedShotModifier;
						mech.m_aimedAt[index] = HitLocation.NONE;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns false when the arm holding the weapon has no armor left. Since &amp;&amp; binds
	/// tighter than ||, each side checks its own arm. Otherwise the distance d must satisfy
	/// minRange &lt; d &lt;= longRange. With minRange 1 and longRange 6, d = 1 and d = 7 fail and d
	/// = 6 passes.
	/// </summary>
	bool OnRange(MechStatsBattle mech, int index)
	{
		if(m_weaponSlots[index].m_slotLocation == (int)SlotLocation.LEFT_ARM 
			&& mech.m_currentArmLeftArmor <= 0
				|| (m_weaponSlots[index].m_slotLocation == (int)SlotLocation.RIGHT_ARM 
					&& mech.m_currentArmRightArmor <= 0))
			return false;
		
		return 
			Tile.GetDistance(new Tile(mech.m_curTileX, mech.m_curTileY), 
				m_aimingAtThisTile) <= m_weaponSlots[index].m_weapon.m_longRange &&
			Tile.GetDistance(new Tile(mech.m_curTileX, mech.m_curTileY), 
				m_aimingAtThisTile) > m_weaponSlots[index].m_weapon.m_minRange;

	}
	
	/// <summary>
	/// Gets the hit chance for weapon index against the enemy: CalculateAngle finds the side and
	/// CalculatePercentage applies the m_aimingAt multipliers.
	/// </summary>
	int CalculateHitPercentage(MechStatsBattle myMech, int index)
	{
		float angle = 0.0f;
		Direction side = Direction.None; 
		
		CalculateAngle(myMech, ref side, ref angle);
		return CalculatePercentage(angle, side, index, myMech);
	}
	
	/// <summary>
	/// Finds the angle between the enemy's facing and the direction to the shooter on the tile
	/// grid, and which side of the enemy the shooter is on. An unknown facing counts as Front.
	/// </summary>
	void CalculateAngle(MechStatsBattle myStats, ref Direction side, ref float angle)
	{
		Vector3 direction;
		
		// This wont care about turning, but it doesent have to
		switch(m_enemyStats.m_curDirection)
		{
			case Direction.Front:
				direction = new Vector3(0, 0, 1);
				break;
			case Direction.Back:
				direction = new Vector3(0, 0, -1);
				break;
			case Direction.Left:
				direction = new Vector3(-1, 0, 0);
				break;
			case Direction.Right:
				direction = new Vector3(1, 0, 0);
				break;
			default:
				direction = new Vector3(0, 0, 1);
				break;
		}
	
		// The world z axis maps to the tile y axis, so both vectors live in tile space.
		Vector2 enemyDir = new Vector2(direction.x, direction.z);
		Vector2 myPosition = new Vector2((float)(myStats.m_curTileX - m_enemyStats.m_curTileX), 
										(float)(myStats.m_curTileY - m_enemyStats.m_curTileY));
		// Only angles above 90 and up to 150 degrees get a side, and anything else gives None.
		// Example: an enemy at (5,5) facing Front and a shooter at (7,4) give (2,-1), about 116.6
		// degrees. The shooter's x is larger, so the result is Right.
		angle = Vector2.Angle(enemyDir,myPosition);
		if(angle > 90.0f && angle <= 150.0f)
		{
			switch(m_enemyStats.m_curDirection)
			{
				case Direction.Front:
					if(myStats.m_curTileX > m_enemyStats.m_curTileX)
					{
						side = Direction.Right;
					}
					else
					{
						side = Direction.Left;
					}
					break;
				// Facing Back mirrors Front. Facing Left or Right compares tile y in place of x,
				// with the sides swapped between the two.
				case Direction.Back:
					if(myStats.m_curTileX > m_enemyStats.m_curTileX)
					{
						side = Direction.Left;
					}
					else
					{
						side = Direction.Right;
					}
					break;
				case Direction.Left:
					if(myStats.m_curTileY > m_enemyStats.m_curTileY)
					{
						side = Direction.Right;
					}
					else
					{
						side = Direction.Left;
					}
					break;
				case Direction.Right:
					if(myStats.m_curTileY > m_enemyStats.m_curTileY)
					{
						side = Direction.Left;
					}
					else
					{
						side = Direction.Right;
					}
					break;
				default:
				side = Direction.None;
				break;
			}
		}
		else
		{
			side = Direction.None;
		}
	}
	
	/// <summary>
	/// Like DrawBodyText, but it uses m_aimingAt, gives 0.55 for a leg on the matching side and
	/// truncates to an integer after each step. For example, a base of 70 on the left leg from the
	/// Left side gives (int)38.5 = 38.
	/// </summary>
	int CalculatePercentage(float angle, Direction side, int index, MechStatsBattle myStats)
	{
		int bonusFromTargetSpeed = 0;
		switch(m_aimingAt)
		{
			case HitLocation.NONE:
			break;
			case HitLocation.HEAD:
				bonusFromTargetSpeed = 20;
			break;
			case HitLocation.LEFT_ARM:
			case HitLocation.RIGHT_ARM:
			case HitLocation.LEFT_LEG:
			case HitLocation.RIGHT_LEG:
			case HitLocation.TORSO:
				bonusFromTargetSpeed = 10;
			break;
		}
		ControlObject o = this.GetComponent<ControlObject>();
	
		int percentage = ShootingScript.CalculateHitPercent(myStats, bonusFromTargetSpeed, o, index);
		switch(side)
		{
			case Direction.Left:
				switch(m_aimingAt)
				{
				case HitLocation.HEAD:
					percentage = (int)(percentage * 0.4f);
					break;
				case HitLocation.TORSO:
					percentage = (int)(percentage * 0.5f);
					break;
				case HitLocation.LEFT_ARM:
					percentage = (int)(percentage * 0.6f);
					break;
				case HitLocation.RIGHT_ARM:
					percentage = (int)(percentage * 0.4f);
					break;
				case HitLocation.LEFT_LEG:
					percentage = (int)(percentage * 0.55f);
					break;
				case HitLocation.RIGHT_LEG:
					percentage = (int)(percentage * 0.4f);
					break;
				}
				break;
			case Direction.Right:
				switch(m_aimingAt)
				{
				case HitLocation.HEAD:
					percentage = (int)(percentage * 0.4f);
					break;
				case HitLocation.TORSO:
					percentage = (int)(percentage * 0.5f);
					break;
				case HitLocation.LEFT_ARM:
					percentage = (int)(percentage * 0.4f);
					break;
				case HitLocation.RIGHT_ARM:
					percentage = (int)(percentage * 0.6f);
					break;
				case HitLocation.LEFT_LEG:
					percentage = (int)(percentage * 0.4f);
					break;
				case HitLocation.RIGHT_LEG:
					percentage = (int)(percentage * 0.55f);
					break;
				}
				break;
			default:
				switch(m_aimingAt)
				{
				case HitLocation.HEAD:
					percentage = (int)(percentage * 0.4f);
					break;
				case HitLocation.TORSO:
					percentage = (int)(percentage * 0.5f);
					break;
				case HitLocation.LEFT_ARM:
					percentage = (int)(percentage * 0.5f);
					break;
				case HitLocation.RIGHT_ARM:
					percentage = (int)(percentage * 0.5f);
					break;
				case HitLocation.LEFT_LEG:
					percentage = (int)(percentage * 0.5f);
					break;
				case HitLocation.RIGHT_LEG:
					percentage = (int)(percentage * 0.5f);
					break;
				}
				break;
		}
		
		return percentage;
	}
	
	
	/// <summary>
	/// The switch happens only when the controlled mech is not moving and the chosen mech is not
	/// destroyed. SetObject runs first, so the grid and range checks below run after the control
	/// target has changed.
	/// </summary>
	void SelectMech(ControlObject control, PlayerDataClass playerData, int index)
	{
		MoveToTile mtt = control.m_object.GetComponent<MoveToTile>();
		MechStatsBattle statsBattle = playerData.Mechs[index].GetComponent<MechStatsBattle>();
		
		if(mtt.m_moving == false && statsBattle.m_destroyed == false)
		{
			control.SetObject(playerData.Mechs[index]);
			MovementControl mvc = GetComponent<MovementControl>();

			// Reset tiles
			mvc.CheckGrid(false);
		
			mvc.CheckGrid(true);

			// Checks if the enemy is in the range
			control.CheckEnemiesInRange(true);
			
			// Stored one-based to match the 1-6 keys and the portrait comparison in
			// DrawMechGUIButton.
			m_currentMech = index + 1;
			
			if(DebugGUI.debugON)
			{
				DebugGUI.m_currentMechHP.GetHealtInfoFromBattleStats(statsBattle);
				DebugGUI.m_movedTiles = 0;
			}
		}
	}
	
	/// <summary>
	/// Draws a portrait frame. Mechs other than the controlled one also get a health tint and an AP
	/// plate.
	/// </summary>
	void DrawMechGUIButton(Vector2 pos, MechStatsBattle mechStats, int index)
	{
		GUI.DrawTexture(new Rect(pos.x, pos.y, m_mechGUITextures[0].width, m_mechGUITextures[0].height), m_mechGUITextures[0]);

		GUI.DrawTexture(new Rect(pos.x, pos.y,
		                         m_mechGUITextures[1].width, m_mechGUITextures[1].height), m_mechGUITextures[1]);
		
		if(index+1 != m_currentMech)
		{	
			Color oldColor = GUI.color;
			// mostDamaged starts at 100, so any armor fraction replaces it. Only the legs and
			// torso count. Example: legs at 0.5 and 0.75 with torso at 0.75 give 0.5, which is
			// yellow.
			float mostDamaged = 100.0f, comp = 0.0f;
			
			comp = (float)mechStats.m_currentLegLeftArmor / (float)mechStats.m_maxLegLeftArmor;
			if(comp < mostDamaged)
				mostDamaged = comp;
			comp = (float)mechStats.m_currentLegRightArmor / (float)mechStats.m_maxLegRightArmor;
			if(comp < mostDamaged)
				mostDamaged = comp;
			comp = (float)mechStats.m_currentTorsoArmor / (float)mechStats.m_maxTorsoArmor;
			if(comp < mostDamaged)
				mostDamaged = comp;
			
			if(mostDamaged >= 0.66f)
			{
				GUI.color = new Color(0.0f, 255.0f, 0.0f);
			}
			
			else if(mostDamaged >= 0.33f)
			{
				// The warning flags are stored on the mech's stats, so each warning sound plays
				// once per mech. A red warning also sets the yellow flag, so a later yellow
				// reading stays silent.
				GUI.color = new Color(255.0f, 255.0f, 0.0f);
				if(mechStats.m_yellowWarningDone == false)
				{
					m_handler.m_yellowWarning.Play();
					mechStats.m_yellowWarningDone = true;
				}
			}
			else if(mostDamaged > 0.0f)
			{	
				GUI.color = new Color(255.0f, 0.0f, 0.0f);
				if(mechStats.m_redWarningDone == false)
				{
					m_handler.m_redWarning.Play();
					mechStats.m_yellowWarningDone = true;
					mechStats.m_redWarningDone = true;
				}
			}
			else
			{
				GUI.color = new Color(0.0f, 0.0f, 0.0f);
			}
			
			GUI.DrawTexture(new Rect(pos.x, pos.y, m_mechGUITextures[2].width, m_mechGUITextures[2].height), m_mechGUITextures[2]);
			
			GUI.color = oldColor;
		
			float modYPos = pos.y + m_mechGUITextures[0].height - 30;

			GUI.DrawTexture(new Rect(pos.x + 11, modYPos, 
				m_mechGUITextures[3].width - 20, m_mechGUITextures[3].height - 20), m_mechGUITextures[3]);
		
			GUI.Label(new Rect(pos.x + 25, modYPos + 12, 100, 20), "AP      "+mechStats.m_currentActionPoints, m_skin.customStyles[3]);
		
		}
	}
	
	/// <summary>
	/// Uses the same color thresholds as the portraits and leaves GUI.color set, so the caller must
	/// restore it. divider scales the drawn size down with integer division; 2 draws at half size.
	/// </summary>
	void DrawMechButtonTexture(Vector2 pos, float percentage, Texture2D texture, int divider)
	{
		if(percentage >= 0.66f)
		{
			GUI.color = new Color(0.0f, 255.0f, 0.0f);
		}
		
		else if(percentage >= 0.33f)
		{
			GUI.color = new Color(255.0f, 255.0f, 0.0f);
		}
		else if(percentage > 0.0f)
		{	
			GUI.color = new Color(255.0f, 0.0f, 0.0f);
		}
		else
		{
			GUI.color = new Color(0.0f, 0.0f, 0.0f);
		}
		
		GUI.DrawTexture(new Rect(pos.x, pos.y, texture.width/divider, texture.height/divider), texture);	
	}
	
	/// <summary>
	/// Draws a half-size health panel: the box with the build name, the background, the six tinted
	/// parts with their armor values, and the overlay on top.
	/// </summary>
	void DrawPlayerNfo(MechStatsBattle myStats, Vector2 pos)
	{
		GUI.Box(new Rect(pos.x, pos.y, m_dmgGUITextures[0].width/2, m_dmgGUITextures[0].height/2), myStats.m_buildName);
		GUI.DrawTexture(new Rect(pos.x, pos.y, m_dmgGUITextures[0].width/2, m_dmgGUITextures[0].height/2), m_dmgGUITextures[0]);
		
		Color oldColor = GUI.color;
		
		DrawInfoSlot(HitLocation.HEAD, myStats, pos, m_dmgGUITextures[3], 2);
		DrawInfoSlot(HitLocation.LEFT_ARM, myStats, pos, m_dmgGUITextures[4], 2);
		DrawInfoSlot(HitLocation.LEFT_LEG, myStats, pos, m_dmgGUITextures[5], 2);
		DrawInfoSlot(HitLocation.RIGHT_ARM, myStats, pos, m_dmgGUITextures[6], 2);
		DrawInfoSlot(HitLocation.RIGHT_LEG, myStats, pos, m_dmgGUITextures[7], 2);
		DrawInfoSlot(HitLocation.TORSO, myStats, pos, m_dmgGUITextures[2], 2);
		
		GUI.color = oldColor;
		
		GUI.DrawTexture(new Rect(pos.x, pos.y, m_dmgGUITextures[1].width/2, m_dmgGUITextures[1].height/2), m_dmgGUITextures[1]);
	}
	
	/// <summary>
	/// Text offsets fit the half-size panel. Each case also passes the part's current and maximum
	/// armor to the label.
	/// </summary>
	void DrawInfoSlot(HitLocation location, MechStatsBattle myStats, Vector2 pos, Texture2D texture, int divider)
	{
		float percentage = 0.0f;
		Vector2 textPos = Vector2.zero;
		int curVal = 0;
		int maxVal = 0;
		
		switch(location)
		{
			case HitLocation.HEAD:
				percentage = (float)myStats.m_currentHeadArmor / (float)myStats.m_maxHeadArmor;
				textPos = new Vector2(pos.x + 50, pos.y + 10);
				curVal = myStats.m_currentHeadArmor;
				maxVal = myStats.m_maxHeadArmor;
				break;
			case HitLocation.RIGHT_ARM:
			percentage = (float)myStats.m_currentArmRightArmor / (float)myStats.m_maxArmRightArmor;
				textPos = new Vector2(pos.x + 88, pos.y + 26);
				curVal = myStats.m_currentArmRightArmor;
				maxVal = myStats.m_maxArmRightArmor;
				break;
			case HitLocation.LEFT_ARM:
				percentage = (float)myStats.m_currentArmLeftArmor / (float)myStats.m_maxArmLefArmor;
				textPos = new Vector2(pos.x + 15, pos.y + 26);
				curVal = myStats.m_currentArmLeftArmor;
				maxVal = myStats.m_maxArmLefArmor;
				break;
			case HitLocation.RIGHT_LEG:
				percentage = (float)myStats.m_currentLegRightArmor / (float)myStats.m_maxLegRightArmor;
				textPos = new Vector2(pos.x + 88, pos.y + 223);
				curVal = myStats.m_currentLegRightArmor;
				maxVal = myStats.m_maxLegRightArmor;
				break;
			case HitLocation.LEFT_LEG:
				percentage = (float)myStats.m_currentLegLeftArmor / (float)myStats.m_maxLegLeftArmor;
				textPos = new Vector2(pos.x + 15, pos.y + 223);
				curVal = myStats.m_currentLegLeftArmor;
				maxVal = myStats.m_maxLegLeftArmor;
				break;
			case HitLocation.TORSO:
				percentage = (float)myStats.m_currentTorsoArmor / (float)myStats.m_maxTorsoArmor;
				textPos = new Vector2(pos.x + 50, pos.y + 77);
				curVal = myStats.m_currentTorsoArmor;
				maxVal = myStats.m_maxTorsoArmor;
				break;
		}
		
		DrawMechButtonTexture(pos, percentage, texture, divider);
		
		DrawInfoText(textPos, curVal, maxVal);
	}
	
	void DrawInfoText(Vector2 pos, int curVal, int maxVal)
	{
		// Negative armor is shown as 0.
		if(curVal < 0)
			curVal = 0;
		
		Color oldColor = GUI.color;
		
		GUI.color = Color.white;
		GUI.Label(new Rect(pos.x + 5, pos.y, 100, 50), curVal.ToString());
		GUI.color = oldColor;
	
	}
	
	/// <summary>
	/// Draws the bottom strip in two layers: fixed end caps with a middle piece stretched to fill
	/// the width. Then it draws one 20-pixel row of weapon stats per slot.
	/// </summary>
	void DrawWeaponStatistics(MechStatsBattle myStats)
	{
		GUI.DrawTexture(new Rect(0, Screen.height - m_bottomGUITextures[0].height, m_bottomGUITextures[0].width, m_bottomGUITextures[0].height), m_bottomGUITextures[0]);
		GUI.DrawTexture(new Rect(144, Screen.height - m_bottomGUITextures[1].height, Screen.width-(200 + 144), m_bottomGUITextures[1].height), m_bottomGUITextures[1]);
		GUI.DrawTexture(new Rect(Screen.width - m_bottomGUITextures[2].width, Screen.height - m_bottomGUITextures[2].height, m_bottomGUITextures[2].width, m_bottomGUITextures[2].height), m_bottomGUITextures[2]);
		
		GUI.DrawTexture(new Rect(160, Screen.height - m_bottomGUITextures[5].height, m_bottomGUITextures[5].width, m_bottomGUITextures[5].height), m_bottomGUITextures[5]);
		GUI.DrawTexture(new Rect(m_bottomGUITextures[5].width + 160, Screen.height - m_bottomGUITextures[6].height, Screen.width-(m_bottomGUITextures[5].width + 300 + 160), m_bottomGUITextures[6].height), m_bottomGUITextures[6]);
		GUI.DrawTexture(new Rect(Screen.width - 300, Screen.height - m_bottomGUITextures[7].height, m_bottomGUITextures[7].width, m_bottomGUITextures[7].height), m_bottomGUITextures[7]);
		
		for(int i = 0; i < myStats.m_weaponsSlots.Length; i++)
		{
			string boxText = string.Empty;
			if(myStats.m_weaponsSlots[i].m_weapon.m_name.Length > 0 && myStats.m_weaponsSlots[i].m_weapon.m_name != string.Empty)
			{	
				GUI.Label(new Rect(200, Screen.height - 105 + i * 20, 0,0), myStats.m_weaponsSlots[i].m_weapon.m_name+":", m_skin.customStyles[3]);
				
				GUI.Label(new Rect(400, Screen.height - 105 + i * 20, 0,0), 
					"RNG: "+myStats.m_weaponsSlots[i].m_weapon.m_minRange+"/"+myStats.m_weaponsSlots[i].m_weapon.m_longRange, m_skin.customStyles[3]);
				
				GUI.Label(new Rect(500, Screen.height - 105 + i * 20, 0,0), 
					"AP: "+myStats.m_weaponsSlots[i].m_weapon.m_apCost + "/"+
					myStats.m_weaponsSlots[i].m_weapon.m_apCost * m_aimedShotModifier, m_skin.customStyles[3]);
				
				GUI.Label(new Rect(600, Screen.height - 105 + i * 20, 0,0), 
					"DMG: "+myStats.m_weaponsSlots[i].m_weapon.m_minDmg + "/"+
					myStats.m_weaponsSlots[i].m_weapon.m_maxDmg, m_skin.customStyles[3]);
				GUI.Label(new Rect(700, Screen.height - 105 + i * 20, 0,0), 
					"FR: "+myStats.m_weaponsSlots[i].m_weapon.m_fireRate, m_skin.customStyles[3]);
				// Damage potential is fireRate times maxDmg: a fire rate of 3 with max damage 5
				// shows 15. It appears only when the fire rate is above 1.
				if(myStats.m_weaponsSlots[i].m_weapon.m_fireRate > 1)
				{	
					GUI.Label(new Rect(800, Screen.height - 105 + i * 20, 0,0), 
						"Dmg potential: "+myStats.m_weaponsSlots[i].m_weapon.m_fireRate * myStats.m_weaponsSlots[i].m_weapon.m_maxDmg, m_skin.customStyles[3]);
				}
				
			}
			else
			{
				boxText = "N/A";
			}

			// For named weapons, boxText stays empty, so this label shows text only for empty
			// slots.
			GUI.Label(new Rect(200, Screen.height - 105 + i * 20, 0,0), boxText, m_skin.customStyles[3]);
		}
	}
}
