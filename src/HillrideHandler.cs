/*
 * Keeps a static player name, replaced from the saved LastPlayerName preference when present, and
 * forwards profile resets to the assigned StoryState.
 */
using UnityEngine;

public class HillrideHandler : MonoBehaviour {

	[System.NonSerialized] public static string playerName = "sunny";

	public StoryState storyState;

	public static void LoadPlayerName() {
		if(PlayerPrefs.HasKey("LastPlayerName"))
			playerName = PlayerPrefs.GetString("LastPlayerName");
	}

	public void ResetProfile() {
		storyState.ResetStates();
	}

}
