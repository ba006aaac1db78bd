/*
 * Marks a button object with its slot in a HUD_Tabmenu's buttons array; -1 means no slot has been
 * assigned.
 */
using UnityEngine;

public class HUD_ButtonIndex : MonoBehaviour {
	
	//-------------------------------------------------------------------------
	// Public Members
	//-------------------------------------------------------------------------
	public int 		index			= -1;
	
} // HUD_ButtonIndex
