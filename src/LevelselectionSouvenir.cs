/*
 * Shows whether one souvenir was collected by showing the collected or the uncollected object,
 * together with its children, and hiding the other; LevelselectionItem supplies the state.
 */
using UnityEngine;

public class LevelselectionSouvenir : MonoBehaviour {
	
	//---------------------------------------------------------------------
	// Public members
	//---------------------------------------------------------------------
	public GameObject collectedObject;
	public GameObject uncollectedObject;
	
	//---------------------------------------------------------------------
	// Private members
	//---------------------------------------------------------------------
	private bool isCollected = false;
	
	//=====================================================================
	public void SetCollectedState(bool isCollected) {
		
		// Both collectedObject and uncollectedObject must be assigned, because every call changes
		// both.
		this.isCollected = isCollected;
		
		if(this.isCollected) {
			// Enable collected object, disable uncollected object
			collectedObject.SetActiveRecursively(true);
			uncollectedObject.SetActiveRecursively(false);
		} else {
			// Enable uncollected object, disable collected object
			collectedObject.SetActiveRecursively(false);
			uncollectedObject.SetActiveRecursively(true);
		}
	} // SetCollectedState
	
} // LevelselectionSouvenir
