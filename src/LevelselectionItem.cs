/*
 * Shows one scenario's progress on the level selection screen, reading its lock state, three
 * souvenir flags and score from the scene's StoryState.
 */
using UnityEngine;

public class LevelselectionItem : MonoBehaviour {

	//------------------------------------------------------------------------------------
	// Public Members
	//------------------------------------------------------------------------------------
	public int scenarioNumber = 1;
	public LevelselectionSouvenir[] souvenirs;
	public UILabel					scoreLabel;
	public LevelselectionButton		button;

	//------------------------------------------------------------------------------------
	public void UpdateItemState() {
		
		StoryState storyState = FindObjectOfType(typeof(StoryState)) as StoryState;
		// scenarioNumber counts from 1, so scenarioNumber 2 reads scenarioStates[1].
		int scenarioIndex = scenarioNumber - 1;
		
		if(storyState == null) {
			Debug.LogWarning("LevelselectionSouvenirs.UpdateSouvenirStates(): No StoryStateHandler found.");
			return;
		}
		
		if(button != null) {
			button.SetUnlockState(storyState.scenarioStates[scenarioIndex].unlocked);
		}
		
		// Reads exactly three souvenir slots, so souvenirs must have at least three elements; any
		// of them may be null.
		for(int souvenirIndex = 0; souvenirIndex < 3; souvenirIndex++) {
			if(souvenirs[souvenirIndex] == null) {
				// Its possible that the souvenir array is not fully filled
				continue;
			}
			
			LevelselectionSouvenir souvenir = souvenirs[souvenirIndex].GetComponent<LevelselectionSouvenir>();
			bool collectedState = storyState.scenarioStates[scenarioIndex].hasSouvenir[souvenirIndex];
			
			if(souvenir != null) {
				souvenir.SetCollectedState(collectedState);
			}
		}
		
		if(scoreLabel != null) {
			int score = storyState.scenarioStates[scenarioIndex].score;
			
			if(storyState.scenarioStates[scenarioIndex].unlocked) {
				scoreLabel.text = storyState.GetScoreAsDisplayed(score);
			} else {
				// A locked scenario shows an empty score instead of its stored value.
				scoreLabel.text = string.Empty;
			}
		}
	} // UpdateItemState
	
} // LevelselectionItem
