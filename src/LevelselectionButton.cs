/*
 * Switches a level button between its unlocked and locked look by showing one of two objects,
 * together with its children, and hiding the other.
 */
using UnityEngine;

public class LevelselectionButton : MonoBehaviour {
	
	//---------------------------------------------------------------------
	// Public members
	//---------------------------------------------------------------------
	public GameObject unlockedObject;
	public GameObject lockedObject;
	
	//---------------------------------------------------------------------
	// Private members
	//---------------------------------------------------------------------
	private bool isUnlocked = false;
	
	//=====================================================================
	public void SetUnlockState(bool isUnlocked) {
		this.isUnlocked = isUnlocked;
		
		// Both unlockedObject and lockedObject must be assigned, because each branch changes both
		// of them.
		if(this.isUnlocked) {
			unlockedObject.SetActiveRecursively(true);
			lockedObject.SetActiveRecursively(false);
		} else {
			unlockedObject.SetActiveRecursively(false);
			lockedObject.SetActiveRecursively(true);
		}
	} // SetUnlockState
	
} // LevelselectionButton
