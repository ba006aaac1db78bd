using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The story state of the current player: which scenarios are unlocked, which souvenirs were
/// found and the best score of each scenario. It is loaded and saved by the SavegameHandler.
/// </summary>
public class StoryState : MonoBehaviour {

	[Serializable]
	public class ScenarioState
	{
		public bool		unlocked;
		public bool[]	hasSouvenir = new bool[3];
		public int		score;
	}

	#region Public Members
	//-------------------------------------------------------------------------
	// Public Members
	//-------------------------------------------------------------------------
	public ScenarioState[] scenarioStates = new ScenarioState[] {
		new ScenarioState(), new ScenarioState(), new ScenarioState(), new ScenarioState()
	};
	#endregion

	// Scores are shown with their digits grouped in threes, as in German: "12.345".
	internal static NumberFormatInfo scoreFormat = new NumberFormatInfo() { NumberGroupSeparator = "." };

	#region Public Methods
	//-------------------------------------------------------------------------
	/// <summary>
	/// Resets the story: only the first scenario is unlocked, no scores, no souvenirs.
	/// </summary>
	public void ResetStates() {
		for (int i = 0; i < scenarioStates.Length; i++) {
			scenarioStates[i].unlocked = (i == 0);
			for (int j = 0; j < scenarioStates[i].hasSouvenir.Length; j++)
				scenarioStates[i].hasSouvenir[j] = false;
			scenarioStates[i].score = 0;
		}
	} // ResetStates

	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns the sum of all scenario scores.
	/// </summary>
	public int GetTotalscore() {
		int total = 0;
		for (int i = 0; i < scenarioStates.Length; i++)
			total += scenarioStates[i].score;

		return total;
	} // GetTotalscore

	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns the score as it is displayed: its digits grouped in threes (e.g. "12.345").
	/// </summary>
	public string GetScoreAsDisplayed(int score) {
		return score.ToString("#,0", scoreFormat);
	} // GetScoreAsDisplayed
	#endregion

} // StoryState
