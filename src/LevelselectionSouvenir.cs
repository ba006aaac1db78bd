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
		
		this.isCollected = isCollected;
		
		if(this.isCollected) {
			// Enable collected file, disable uncollected file
			collectedObject.SetActiveRecursively(true);
			uncollectedObject.SetActiveRecursively(false);
		} else {
			// Enable uncollected file, disable collected file
			collectedObject.SetActiveRecursively(false);
			uncollectedObject.SetActiveRecursively(true);
		}
	} // SetCollectedState
	
} // LevelselectionSouvenir
