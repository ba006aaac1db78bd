/*
 * Shows or hides a fixed set of button objects as one unit: ActivateButtons and DeactivateButtons
 * switch every non-null entry of buttons, together with its children. When disableOnStart is set,
 * the group hides itself once, on its first Update rather than in Start, with isInit guarding that
 * step.
 */
using UnityEngine;

public class HUD_ButtonGroup : MonoBehaviour {
	
	//-------------------------------------------------------------------------
	// Public members
	//-------------------------------------------------------------------------
	
	public bool				disableOnStart			= false;
	public GameObject[]		buttons					= null;
	
	private bool isInit = false;
	
	//-------------------------------------------------------------------------
	private void Start() {
	} // Start
	
	//-------------------------------------------------------------------------
	private void Update() {
		// Runs only once, because isInit stays true afterwards, so later frames never hide again
		// buttons that ActivateButtons has shown.
		if(!isInit) {
			if(disableOnStart) {
				SetButtonActivity(false);
			}
			isInit = true;
		}
	} // Update
	
	//-------------------------------------------------------------------------
	public void ActivateButtons() {
		SetButtonActivity(true);
	} // ActivateButtons
	
	//-------------------------------------------------------------------------
	public void DeactivateButtons() {
		SetButtonActivity(false);
	} // DeactivateButtons
	
	//-------------------------------------------------------------------------
	private void SetButtonActivity(bool active) {
		for(int n = 0; n < buttons.Length; n++) {
			if(buttons[n] != null) {
				buttons[n].SetActiveRecursively(active);
			}
		}
	} // SetButtonActivity
	
} // HUD_ButtonGroup
