/*
 * Closes one tab of a HUD_Tabmenu from a separate control. Start attaches a UIButtonMessage to
 * this object that calls OnTabClose on the configured trigger. OnTabClose first sends functionName
 * to eventReceiver with tabButtonObject as its argument, then asks associatedTabmenu to close that
 * tab. It skips both steps while IgnoringTriggers is set.
 */
using UnityEngine;

public class HUD_TabCloser : MonoBehaviour {

	//-------------------------------------------------------------------------
	// Public members
	//-------------------------------------------------------------------------
	public GameObject		tabButtonObject				= null;
	/// <summary>
	/// Must be assigned, because OnTabClose calls it even when no eventReceiver is set.
	/// </summary>
	public HUD_Tabmenu		associatedTabmenu			= null;
	public UIButtonMessage.Trigger trigger;
	public GameObject		eventReceiver				= null;
	public string			functionName				= null;

	//-------------------------------------------------------------------------
	// Private members
	//-------------------------------------------------------------------------
	private UIButtonMessage tabCallback					= null;
	/// <summary>
	/// While true, OnTabClose returns at once: no receiver is notified and the tab stays open.
	/// </summary>
	private bool			ignoringTriggers			= false;

	//-------------------------------------------------------------------------
	public bool IgnoringTriggers {
		get {
			return ignoringTriggers;
		}
		set {
			ignoringTriggers = value;
		}
	} // IgnoringTriggers
	
	//-------------------------------------------------------------------------
	private void Start() {
		
		CreateCallbackComponents();
		
	} // Start
	
	//-------------------------------------------------------------------------
	private void CreateCallbackComponents() {
		
		// Reuses a callback created earlier, so a second call only updates its settings and does
		// not add another UIButtonMessage.
		if(tabCallback == null) {
			tabCallback = gameObject.AddComponent<UIButtonMessage>();
		}
		tabCallback.target 				= gameObject;
		tabCallback.functionName 		= "OnTabClose";
		tabCallback.trigger 			= trigger;
		tabCallback.includeChildren 	= false;
		
	} // CreateCallbackComponents
	
	//-------------------------------------------------------------------------
	public void OnTabClose() {
		
		if(ignoringTriggers) {
			return;
		}

		if(eventReceiver != null) {
			eventReceiver.SendMessage(functionName, tabButtonObject, SendMessageOptions.DontRequireReceiver);
		}
		associatedTabmenu.OnTabClose(tabButtonObject);
		
	} // OnTabClose
	
} // HUD_TabCloser
