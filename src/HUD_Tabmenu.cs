/*
 * Drives a tab-style menu whose entries show and hide through UIButtonTween animations. Init runs
 * lazily from Start or GetSelectedIndices. It finds the UIButton under each configured entry,
 * marks it with HUD_ButtonIndex, routes its clicks to OnMenupointClick and hooks its longest tween
 * to OnMenupointTweenFinished. For each entry, isMenupointActive records whether it is shown or
 * still fading out, and isTweeningReverse records whether it is fading out. In single selection
 * with waitForOtherDisables, a click only queues the entry in nextActiveMenupoint and fades
 * everything out; the finish callback opens the queued entry once nothing is left active.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUD_Tabmenu : MonoBehaviour {

	//-------------------------------------------------------------------------
	// Public members
	//-------------------------------------------------------------------------
	public bool				disableTweenTargetsOnStart				= false;
	/// <summary>
	/// Index of the entry that Init opens; values outside 0..buttons.Length-1 are ignored.
	/// </summary>
	public int				activeButtonOnStart						= -1;
	/// <summary>
	/// When set, a close that is not forced is refused while at most one entry is open and not
	/// fading out, and Init opens entry 0 if no other entry was opened.
	/// </summary>
	public bool				oneButtonMustBeSelected					= false;
	public Selectmode		selectmode								= Selectmode.singleSelection;
	public Fademode			fademode								= Fademode.waitForOtherDisables;
	public GameObject		eventReceiver							= null;
	/// <summary>
	/// Message sent to eventReceiver, with this menu as its argument, after every click that
	/// OnMenupointClick handles.
	/// </summary>
	public string			callOnNewSelection						= null;
	/// <summary>
	/// Configured entries; each may be the button itself or an object with a UIButton among its
	/// children. Its indices match HUD_ButtonIndex.index and every private array here.
	/// </summary>
	public GameObject[]		buttons									= null;

	//-------------------------------------------------------------------------
	// Private members
	//-------------------------------------------------------------------------
	private GameObject[]	buttonObjects			= null;
	/// <summary>
	/// True while an entry is open or still playing its reverse tween; OnMenupointTweenFinished
	/// clears it when the fade-out ends.
	/// </summary>
	private bool[]			isMenupointActive		= null;
	private bool[]			isTweeningReverse		= null;
	private bool			isInit					= false;
	/// <summary>
	/// Last entry passed to ActivateMenupoint; only opening an entry changes it, so it keeps its
	/// value after that entry closes.
	/// </summary>
	private int				currentActiveMenupoint	= -1;
	/// <summary>
	/// Entry waiting to open once every other entry has finished fading out; -1 when none is
	/// queued.
	/// </summary>
	private int				nextActiveMenupoint		= -1;
	
	//-------------------------------------------------------------------------
	private void Start() {
		
		Init();
		
	} // Start
	
	//-------------------------------------------------------------------------
	public int[] GetSelectedIndices() {
		
		// Calls Init so the arrays exist even before Start has run. Entries that are fading out
		// are not reported: with entry 1 open and entry 2 fading out, the result is {1}.
		Init();
		List<int> activeIndices = new List<int>();
		
		for(int n = 0; n < isMenupointActive.Length; n++) {
			if(isMenupointActive[n] && !isTweeningReverse[n]) {
				activeIndices.Add(n);
			}
		}
		
		return activeIndices.ToArray();
		
	} // GetSelectedIndices
	
	//-------------------------------------------------------------------------
	public void OnMenupointClick(GameObject button) {
		
		// Reads the index that Init stored on the clicked UIButton object.
		int index = button.GetComponent<HUD_ButtonIndex>().index;
		
		// Instant switch to selected menu point (cancel anything that is running)
		if(GetNumberOfActiveMenupoints() <= 0) {
			// Clears any queued entry so that a later tween finish does not open a second one.
			nextActiveMenupoint = -1;
			ActivateMenupoint(buttonObjects[index]);
			
		} else {
			
			switch(fademode) {
			
			// In single selection, clicking another entry closes all entries and opens it at once,
			// while clicking the current one closes it (DeactivateMenupoint may refuse that under
			// oneButtonMustBeSelected). In multi selection, a click toggles only the clicked
			// entry.
			case Fademode.instantSwitch:
				if(selectmode == Selectmode.singleSelection) {
					if(currentActiveMenupoint != index) {
						DeactivateAllMenupoints();
						ActivateMenupoint(buttonObjects[index]);
					} else {
						DeactivateMenupoint(buttonObjects[index]);
					}
				} else {
					if(isMenupointActive[index]) {
						DeactivateMenupoint(buttonObjects[index]);
					} else {
						ActivateMenupoint(buttonObjects[index]);
					}
				}
				break;
				
			case Fademode.waitForOtherDisables:
				// In single selection, every entry is closed with a forced close even under
				// oneButtonMustBeSelected, and the clicked entry opens later in
				// OnMenupointTweenFinished.
				if(selectmode == Selectmode.singleSelection) {
					// Select the current active menupoint in Singleselection should do nothing
					if(currentActiveMenupoint == index && oneButtonMustBeSelected) {
						break;
					} else if(currentActiveMenupoint != index) {
						// When the current entry is clicked and oneButtonMustBeSelected is off,
						// nextActiveMenupoint keeps its value, so the click only closes the entry.
						nextActiveMenupoint = index;
					}
					DeactivateAllMenupoints();
					
				} else {
					if(isMenupointActive[index]) {
						DeactivateMenupoint(buttonObjects[index]);
					} else {
						ActivateMenupoint(buttonObjects[index]);
					}
				}
				break;
			} // switch
		}
		
		// Sent after every click, including clicks that changed nothing; DontRequireReceiver means
		// no error is raised when the receiver has no such method.
		if(eventReceiver != null) {
			eventReceiver.SendMessage(callOnNewSelection, this, SendMessageOptions.DontRequireReceiver);
		}
		
	} // OnMenupointClick
	
	//-------------------------------------------------------------------------
	public void OnMenupointTweenFinished(UITweener tweener) {
		
		// Maps the finished tween's object back to its entry through the UIButtonTween targets. A
		// finished forward tween leaves the entry active; only an entry flagged as fading out
		// becomes inactive here.
		int buttonIndex = GetButtonIndexByTweenTarget(tweener.gameObject);
		
		if(isTweeningReverse[buttonIndex]) {
			isMenupointActive[buttonIndex] 		= false;
		}
		
		switch(fademode) {
		case Fademode.waitForOtherDisables:
			// Opens the queued entry only when no entry is still active or fading. Example:
			// entries 0 and 2 are fading out; after the first finish one entry is still active, so
			// the queued entry waits for the second finish.
			if(selectmode == Selectmode.singleSelection && GetNumberOfActiveMenupoints() <= 0 && nextActiveMenupoint >= 0) {
				ActivateMenupoint(buttonObjects[nextActiveMenupoint]);
				nextActiveMenupoint = -1;
			}
			break;
		}
		
	} // OnMenupointTweenFinished
	
	//-------------------------------------------------------------------------
	public void OnTabClose(GameObject button) {
		
		// The close is not forced, so oneButtonMustBeSelected can keep the last open tab open.
		DeactivateMenupoint(button);
		
	} // OnTabClose
	
	//-------------------------------------------------------------------------
	public void DeactivateAllMenupoints() {
		
		// Forces every found entry closed and skips oneButtonMustBeSelected; a caller that needs
		// one entry open must open it again, as Init does.
		for(int n = 0; n < buttonObjects.Length; n++) {
			if(buttonObjects[n] != null)
				DeactivateMenupoint(buttonObjects[n], true);
		}
		
	} // DeactivateAllMenupoints
	
	//-------------------------------------------------------------------------
	public void ActivateMenupoint(int buttonIndex) {
		
		// Takes the configured entry from buttons rather than the found UIButton; when that object
		// has no HUD_ButtonIndex, GetButtonIndexByObject finds it by its position in the array.
		ActivateMenupoint(buttons[buttonIndex]);
		
	} // ActivateMenupoint
	
	//-------------------------------------------------------------------------
	public void DeactivateMenupoint(int buttonIndex) {
		
		DeactivateMenupoint(buttons[buttonIndex]);
		
	} // DeactivateMenupoint
	
	//-------------------------------------------------------------------------
	private int GetNumberOfActiveMenupoints() {
		
		// Counts the entries that are still visible, including those fading out.
		int numberOfActiveMenupoints = 0;
		
		for(int n = 0; n < isMenupointActive.Length; n++) {
			if(isMenupointActive[n]) {
				numberOfActiveMenupoints++;
			}
		}
		
		return numberOfActiveMenupoints;
		
	} // GetNumberOfActiveMenupoints
	
	//-------------------------------------------------------------------------
	private int GetNumberOfRealActiveMenupoints() {
		
		// Unlike GetNumberOfActiveMenupoints, does not count entries that are playing their
		// reverse tween.
		int numberOfRealActiveMenupoints = 0;
		
		for(int n = 0; n < isMenupointActive.Length; n++) {
			if(isMenupointActive[n] && !isTweeningReverse[n]) {
				numberOfRealActiveMenupoints++;
			}
		}
		
		return numberOfRealActiveMenupoints;
		
	} // GetNumberOfRealActiveMenupoints
	
	//-------------------------------------------------------------------------
	private void ActivateMenupoint(GameObject button) {
		
		int buttonIndex 					= GetButtonIndexByObject(button);
		UIButtonTween[] UIButtonTweens		= buttonObjects[buttonIndex].GetComponents<UIButtonTween>();
		
		// Clearing the reverse flag first means the finish callback of a fade-out that was cut
		// short no longer marks this entry inactive.
		isTweeningReverse[buttonIndex] 		= false;
		isMenupointActive[buttonIndex] 		= true;
		currentActiveMenupoint 				= buttonIndex;
		
		for(int n = 0; n < UIButtonTweens.Length; n++) {
			UIButtonTweens[n].playDirection = AnimationOrTween.Direction.Forward;
			UIButtonTweens[n].Play(true);
		}
		
	} // ActivateMenupoint
	
	//-------------------------------------------------------------------------
	private void DeactivateMenupoint(GameObject button, bool forceDeactivate = false) {
		
		int buttonIndex 					= GetButtonIndexByObject(button);
		UIButtonTween[] UIButtonTweens		= buttonObjects[buttonIndex].GetComponents<UIButtonTween>();
		
		// Example: with oneButtonMustBeSelected set, entry 3 open and entry 1 fading out, the real
		// count is 1, so any close that is not forced is refused.
		if(oneButtonMustBeSelected && !forceDeactivate && GetNumberOfRealActiveMenupoints() <= 1) {
			return;
		}
		
		// If reverse Tween for that tween is already active deactivate the menupoint immediately, so it
		// would be invisible already, otherwise it will be deactivated when the reverse tweens is finished (-> OnMenupointTweenFinished)
		if(isTweeningReverse[buttonIndex]) {
			isMenupointActive[buttonIndex] = false;
		}
		
		// Set after the check above, so that the finish callback of these reverse tweens clears
		// isMenupointActive.
		isTweeningReverse[buttonIndex] = true;
		
		for(int n = 0; n < UIButtonTweens.Length; n++) {
			UIButtonTweens[n].playDirection = AnimationOrTween.Direction.Reverse;
			UIButtonTweens[n].Play(true);
		}
		
	} // DeactivateMenupoint
	
	//-------------------------------------------------------------------------
	private int GetButtonIndexByTweenTarget(GameObject tweenObject) {
		
		// Matches either the exact tween target or, for a tween with includeChildren, any
		// descendant of it, because Init may hook a tweener on a child. Returns -1 when no found
		// button owns the object.
		for(int n = 0; n < buttonObjects.Length; n++) { // Loop trough all buttons
			if(buttonObjects[n] == null) continue;
			UIButtonTween[] buttonTweens = buttonObjects[n].GetComponents<UIButtonTween>();
			for(int tweenIndex = 0; tweenIndex < buttonTweens.Length; tweenIndex++) { // Loop trough all buttontweens from that buttons
				
				if(buttonTweens[tweenIndex].tweenTarget == tweenObject ||
				   (buttonTweens[tweenIndex].includeChildren && tweenObject.transform.IsChildOf(buttonTweens[tweenIndex].tweenTarget.transform))) {
					return GetButtonIndexByObject(buttonObjects[n]);
				}
			}
		}
		
		return -1;
		
	} // GetButtonIndexByTweenTarget
	
	//-------------------------------------------------------------------------
	private int GetButtonIndexByObject(GameObject go) {
		
		// Buttons found by Init carry HUD_ButtonIndex. Any other object falls back to its position
		// in buttons, which gives -1 when it is not there.
		HUD_ButtonIndex hudButtonIndex = go.GetComponent<HUD_ButtonIndex>();
		if(hudButtonIndex == null) {
			return System.Array.IndexOf(buttons, go);	// a configured object whose button is its child
		}
		
		return hudButtonIndex.index;
		
	} // GetButtonIndexByObject
	
	//-------------------------------------------------------------------------
	private void Init() {
		
		// This guard lets both Start and GetSelectedIndices call Init and build the arrays only
		// once.
		if(isInit) {
			return;
		}

		// Holds the UIButton objects, in parallel with buttons. It has the same length so indices
		// stay aligned, and a slot stays null when its entry is null or has no UIButton.
		buttonObjects = new GameObject[buttons.Length];
		for(int n = 0; n < buttons.Length; n++) { // Loop trough all buttons

			// Store the actual button objects (not the actual button references)
			if(buttons[n] == null) {
				Debug.LogWarning("HUD_Tabmenu.Init(): The Button with Index " + n +
								 " from Object \"" + Global.GetHierarchyName(gameObject) + "\" is null. " +
								 "It will be ignored.");
				continue;
			} 
			
			// The search includes the entry itself as well as its children, so either the button
			// or one of its parents can be configured.
			UIButton button = buttons[n].GetComponentInChildren<UIButton>();
			
			if(button == null) {
				Debug.LogWarning("HUD_Tabmenu.Init(): The Button with Index " + n +
								 " from Object \"" + Global.GetHierarchyName(gameObject) + "\" has no Button. " +
								 "It will be ignored.");
				continue;
			} 
			buttonObjects[n] = button.gameObject;

			// Now loop trough all UIButtonTweens from the actual button in order to
			// gather all tweens in a common container.
			UIButtonTween[] UIButtonTweens = buttonObjects[n].GetComponentsInChildren<UIButtonTween>();
			
			// Store link to parent tabmenu and add callback components to each button
			buttonObjects[n].AddComponent<HUD_ButtonIndex>().index = n;
			// Routes clicks on the button to OnMenupointClick on this menu, which receives the
			// button object and reads its HUD_ButtonIndex.
			UIButtonMessage buttonCallback = buttonObjects[n].AddComponent<UIButtonMessage>();
			buttonCallback.target			= gameObject;
			buttonCallback.functionName		= "OnMenupointClick";
			buttonCallback.includeChildren	= false;
			
			// Gather all tweeners of the tween targets
			List<UITweener> UITweensToAdd = new List<UITweener>();
			UITweener longestTween = null;
			for(int tweenIndex = 0; tweenIndex < UIButtonTweens.Length; tweenIndex++) { // Loop trough all UIButton tweens
				UITweener[] tempTween = null;
				
				
				// Search to tweener that have to call the callback functions
				if(UIButtonTweens[tweenIndex].includeChildren) {
					// With includeChildren, the tweeners of the whole target subtree are
					// collected; this matches the descendant check in GetButtonIndexByTweenTarget.
					tempTween = UIButtonTweens[tweenIndex].tweenTarget.GetComponentsInChildren<UITweener>();
				} else {
					tempTween = UIButtonTweens[tweenIndex].tweenTarget.GetComponents<UITweener>();
				}
				
				foreach(UITweener toAdd in tempTween) {
					UITweensToAdd.Add(toAdd);
				}
			} // for tweenIndex
			
			//link the tween that takes the longest time (this tween is responsible for all callbacks)
			float longestTime = 0;
			// The comparison is strictly greater, so among equal durations the first one found
			// wins, and tweens with zero duration never qualify; if all are zero, the button gets
			// no finish callback.
			int longestTweenIndex = -1;
			for (int checkTweenLongestIndex = 0; checkTweenLongestIndex < UITweensToAdd.Count; checkTweenLongestIndex++){
				if ( UITweensToAdd[checkTweenLongestIndex].duration > longestTime){
					longestTime = UITweensToAdd[checkTweenLongestIndex].duration;
					longestTweenIndex = checkTweenLongestIndex;
				}
			}
			
			if(longestTweenIndex >= 0) {
				longestTween = UITweensToAdd[longestTweenIndex];
			}
					
			if(longestTween != null) {
				// Only this tween reports completion, so OnMenupointTweenFinished runs after the
				// slowest animation of the button.
				longestTween.eventReceiver			= gameObject;
				longestTween.callWhenFinished		= "OnMenupointTweenFinished";
			}
		} // for n
		
		// Deactivate all tweentargets (There is no visible changes)
		if(disableTweenTargetsOnStart) {
			for(int n = 0; n < buttonObjects.Length; n++) { // Loop trough all buttons
				
				if(buttonObjects[n] == null) continue;
				// Uses GetComponents on the button object itself, unlike the search over its
				// children above.
				UIButtonTween[] UIButtonTweens = buttonObjects[n].GetComponents<UIButtonTween>();
				
				for(int tweenIndex = 0; tweenIndex < UIButtonTweens.Length; tweenIndex++) { // Loop trough all UIButton tweens
					UIButtonTweens[tweenIndex].tweenTarget.SetActiveRecursively(false);
				}
			}
		}

		// The arrays are allocated after all buttons are found; the DeactivateAllMenupoints and
		// ActivateMenupoint calls below depend on them.
		isMenupointActive 	= new bool[buttonObjects.Length];
		isTweeningReverse 	= new bool[buttonObjects.Length];
		
		for(int n = 0; n < isMenupointActive.Length; n++) {
			isMenupointActive[n] 	= false;
			isTweeningReverse[n]	= false;
		}
		
		isInit = true;
		
		// Puts every entry into its closing state before any entry is opened, so the flags and the
		// tweens agree.
		DeactivateAllMenupoints();
		
		if(activeButtonOnStart >= 0 && activeButtonOnStart <= buttonObjects.Length - 1) {
			ActivateMenupoint(buttonObjects[activeButtonOnStart]);
		}
		
		// Falls back to entry 0 when activeButtonOnStart opened nothing. Example:
		// activeButtonOnStart = 7 with 4 buttons is out of range, so entry 0 opens.
		if(oneButtonMustBeSelected && currentActiveMenupoint <= -1 && buttonObjects.Length >= 1) {
			ActivateMenupoint(buttonObjects[0]);
		}
		
	} // Init
	
	//-------------------------------------------------------------------------
	// Enums
	//-------------------------------------------------------------------------
	[System.Serializable]
	public enum Selectmode
    {
        /// <summary>
        /// singleSelection closes the other entries when one is picked; multiSelection toggles each
        /// entry on its own.
        /// </summary>
        singleSelection, 
        multiSelection 
    }
    
	[System.Serializable]
    public enum Fademode
    {
        /// <summary>
        /// waitForOtherDisables delays the picked entry until the others finish fading out;
        /// instantSwitch opens it in the same click.
        /// </summary>
        waitForOtherDisables,
        instantSwitch
    }
	
} // HUD_Tabmenu
