/*
 * Debug overlay that gathers named text entries into one label. SetText stores an entry and tries
 * to show the panel, and the P key toggles a user flag. The panel can appear only while that flag
 * and HillrideDebugMode.isDebug are both true, while hiding is always allowed.
 */
using UnityEngine;
using System.Collections.Generic;


public class ScenarioDebugLabel : MonoBehaviour {
	public GameObject panel;
	public UILabel textLabel;
	
    private Dictionary<string, string> texts = new Dictionary<string, string>();
	private bool isActive = true;
	
	private bool panelIsActive = false;
	
	#region MonoBehaviour
	
	private void Awake()
	{
		SetPanelActivity(false);
	}

	private void Update()
	{
		ControlActiveFlag();
	}
	#endregion
	#region Public Methods

	public void SetText(string id, string newText)
	{
		// An existing id is overwritten. For example, "Resolution" set to "1024 x 768" renders as
		// "Resolution:\n1024 x 768\n".
		texts[id] = newText;
		UpdateText();
	}
	#endregion

	#region Private Methods
	
	private void ControlActiveFlag()
	{
		if( Input.GetKeyDown(KeyCode.P) == true )
		{
			// If debug mode is off, toggling on keeps the panel hidden, but the flag still
			// changes.
			isActive = !isActive;
			
			SetPanelActivity(isActive);
		}
	}
	
	private void UpdateText()
	{
		// panelIsActive stays false while showing is refused, so each later SetText tries again.
		if( panelIsActive == false )
			SetPanelActivity(true);
		
		if( textLabel != null )
		{
			textLabel.text = GetCompleteText();
		}
	}
	
	private string GetCompleteText()
	{
		string completeText = string.Empty;
		
		// Entries appear in Dictionary enumeration order, which the collection does not guarantee.
		foreach(KeyValuePair<string,string> textPair in texts)
		{
			completeText += textPair.Key + ":\n";
			completeText += textPair.Value + "\n";
		}
		
		return completeText;
	}
	
	private void SetPanelActivity(bool active)
	{
		// Refuses to show while either flag is off.
		if( (isActive == false && active == true) ||
			(HillrideDebugMode.isDebug == false && active == true) )
		{
			return;
		}
		
		if( panel != null )
			panel.SetActiveRecursively(active);
		
		panelIsActive = active;
	}
	
	#endregion
}
