/*
 * Enumerates four lobby states: main menu, selecting mech, selecting weapon, customizing mech.
 */
using UnityEngine;

public enum LobbyState{
	MAIN_MENU,
	SELECTING_MECH,
	SELECTING_WEAPON,
	CUSTOMIZING_MECH
}
