/*
 * Refreshes the level selection screen. Each assigned LevelselectionItem updates from story
 * progress, then totalscoreLabel shows the total score as formatted by the scene's StoryState.
 */
using UnityEngine;

public class LevelselectionHandler : MonoBehaviour {

	//-------------------------------------------------------------------------
	// Public Members
	//-------------------------------------------------------------------------
	public LevelselectionItem[] items;
	public UILabel				totalscoreLabel;
	
	//-------------------------------------------------------------------------
	private void Start() {
		
		UpdateLevelselectionStates();
		
	} // Start
	
	//-------------------------------------------------------------------------
	public void UpdateLevelselectionStates() {
		
		for(int n = 0; n < items.Length; n++) {
			if(items[n] != null) {
				items[n].UpdateItemState();
			}
		}
		
		// When the scene has no StoryState or no label is assigned, the total is left as it was;
		// each item logs its own warning when StoryState is missing.
		StoryState storyState = FindObjectOfType(typeof(StoryState)) as StoryState;
		
		if(storyState != null && totalscoreLabel != null) {
			totalscoreLabel.text = storyState.GetScoreAsDisplayed(storyState.GetTotalscore());
		}
		
	} // UpdateLevelselectionStates
	
} // LevelselectionHandler
