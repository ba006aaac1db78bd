/*
 * Drives a toggle button that shows one of two icons and, for sound, music or vibration, mirrors
 * the matching flag from the scene's OptionState. Every state change goes through SetActiveState,
 * which shows activeIcon and hides inactiveIcon, or the reverse, and then stores the flag. On a
 * click the state flips and the new value is sent to eventReceiver through SendMessage.
 */
using UnityEngine;

public class ActivatorButton : MonoBehaviour {
	
	[System.Serializable]
	public enum OptionKind {sound, music, vibration, none};	
	
	public GameObject activeIcon = null;
	public GameObject inactiveIcon = null;
	public OptionKind optionKind = OptionKind.sound;
	public GameObject eventReceiver = null;
	public string functionName = null;
	
	private bool isActive = false;
	private bool isInit = false;
	
	public bool IsButtonActive {
		get { return this.isActive; }
	}

	// Use this for initialization
	void Awake () {
		this.UpdateActiveState();
	}

	void OnEnable() {
		this.GetStateFromOptions();
		// Clearing isInit makes the next Update read the options again, one frame after enabling.
		this.isInit = false;
	}
	
	public void OnActivatorButtonClick () {		
		this.SwitchActiveState();		
		if (this.eventReceiver != null) {
			// The receiver gets the state after the flip; a missing method is ignored.
			this.eventReceiver.SendMessage(this.functionName, this.isActive, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void Update () {
		if (!this.isInit) {
			this.GetStateFromOptions();
			this.isInit = true;
		}
	}
	
	public void GetStateFromOptions() {
		// With kind none, the stored state is kept and the icons are not refreshed here.
		if (optionKind == OptionKind.none)
			return;
		
		OptionState optionState = FindObjectOfType(typeof(OptionState)) as OptionState;
		int element = 0;
		if (optionState != null && optionKind != OptionKind.none) {
			switch (optionKind) {
			case OptionKind.sound:
				this.isActive = optionState.options.sound; 
				element = 1;
				break;
			case OptionKind.music:
				this.isActive = optionState.options.music;
				element = 2;
				break;
			case OptionKind.vibration:
				this.isActive = optionState.options.vibration;
				element = 3;
				break;
			}
		}
		
		// If no OptionState is found, isActive keeps its value and only the icons are reapplied.
		this.UpdateActiveState();
	}
	
	public void ActivateButton() {
		this.SetActiveState(true);
	}
	
	public void DeactivateButton() {
		this.SetActiveState(false);
	}
	
	public void SwitchActiveState() {
		this.SetActiveState(!this.isActive);
	}
	
	public void UpdateActiveState() {
		this.SetActiveState(this.isActive);
	}
	
	public void SetActiveState(bool active) {
		if (activeIcon != null) {
			this.activeIcon.SetActiveRecursively(active);
		}
		
		if (inactiveIcon != null) {
			this.inactiveIcon.SetActiveRecursively(!active);
		}
		
		this.isActive = active;
	}
}
