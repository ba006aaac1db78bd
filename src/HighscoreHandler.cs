using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Highscore handler. Control highscore in the game.
/// </summary>
public class HighscoreHandler : MonoBehaviour{
	#region public stuff
	#region public variables
	//public
	public class PendingScore{
		public Highscore.AddScoreKind scoreKind;
		public float score;
		public float animationTotalTime;
		public bool wasAddedToHighscore = false;
		public Timer timer = new Timer();
	}
	
	public Highscore highscore;
	public StoryState storyState;
	
	//public fields
	#region Read-Only Fields
	/// <summary>
	/// Gets the displayer to show effects when collecting a new score.
	/// </summary>
	/// <value>The displayer.</value>
	public HighscoreDisplayer Displayer{
		get{
			return displayer;
		}
	}							//the displayer to show effects when collecting a new score
	#endregion
	#endregion
	
	#region public methods
	/// <summary>
	/// Goes to next level.
	/// </summary>
	public void GoToNextLevel(){
		this.highscore.GoToNextLevel();
		
		// No increase animation: the new level entry starts at zero, and the text just resets.
		this.UpdateDisplayedTotalscore(false);
	}
	
	/// <summary>
	/// Goes to next scenario.
	/// </summary>
	public void GoToNextScenario(){
		this.highscore.GoToNextScenario();
	}
	
	/// <summary>
	/// Retrys the scenario. Clears the pendingScores.
	/// </summary>
	public void RetryScenario(){
		highscore.RetryScenario();
		// Queued scores from the failed attempt are dropped so they never reach the reset scenario
		// entry.
		this.pendingScores.Clear();
	}
	
	/// <summary>
	/// Fades in displayed totalscore.
	/// </summary>
	public void FadeIn(){
		if(this.displayer != null){
			this.displayer.PlayTotalscoreFadeInAnimation();
			this.displayer.UpdateTotalscoreText(string.Empty + this.highscore.GetDisplayedTotalLevelscore());
		}
	}
	
	/// <summary>
	/// Fades out displayed totalscore.
	/// </summary>
	public void FadeOut(){
		if(this.displayer != null){
			this.displayer.PlayTotalscoreFadeOutAnimation();
		}
	}
	
	#region Start new story methods
	public void StartANewStory(int scenarioIndex = -1){
		this.highscore.StartANewStory(scenarioIndex);
		if(this.displayer != null){
			this.displayer.StartANewStory();
		}
		this.pendingScores.Clear();
	}
	#endregion
	
	/// <summary>
	/// Searchs for gameobject of highscore displayer in the scene.
	/// </summary>
	public void SearchHighscoreDisplayer(){
		// Takes the first HighscoreDisplayer Unity finds, or null when the scene has none.
		this.displayer = GameObject.FindObjectOfType(typeof(HighscoreDisplayer)) as HighscoreDisplayer;
	}
	
	#region Add score methods
	/// <summary>
	/// Adds the score with the use of Highscore-class. Be careful: levelindex and scenarioindex do not need to find, because the current levelindex and scenarioindex are used.
	/// Handle with care when changing levelindex and scenarioindex.
	/// You can not change levelindex and scenarioindex because you can only use all-1 and all-1 combinations in this class.
	/// </summary>
	/// <param name="scoreKind">Score kind.</param>
	public void AddScore(Highscore.AddScoreKind scoreKind){
		this.AddScore(scoreKind, this.highscore.GetDestinedScorepoints(scoreKind));
	}
	
	/// <summary>
	/// Adds the score with the use of Highscore-class. Be careful: levelindex and scenarioindex do not need to find, because the current levelindex and scenarioindex are used.
	/// Handle with care when changing levelindex and scenarioindex.
	/// You can not change levelindex and scenarioindex because you can only use all-1 and all-1 combinations in this class.
	/// </summary>
	/// <param name="scoreKind">Score kind.</param>
	/// <param name="relScore">Rel score.</param>
	public void AddScore(Highscore.AddScoreKind scoreKind, float relScore){
		//this pending score is filled later
		PendingScore pendingScore = new PendingScore(); 
		
		//special case: when score is coin and device is mobile -> no animation for quick collecting.
		bool isMobileDevice = Global.IsMobileDevice();
		// Mobile coins skip the pending queue and are credited at once. displayer must already be
		// set by SearchHighscoreDisplayer, as both paths here use it without a null check.
		if(scoreKind == Highscore.AddScoreKind.coins && isMobileDevice){
			this.displayer.PlayTotalscoreIncreaseAnimation();
			
			this.highscore.AddLevelscore(scoreKind, relScore);
			
			this.UpdateDisplayedTotalscore();
			
			return;
		}
		
		//play the animation on screen
		pendingScore.animationTotalTime = this.displayer.PlayHighscoreItemAnimation("+ " + (int)relScore);
		
		//set additional information in pending score
		pendingScore.score = relScore;
		pendingScore.scoreKind = scoreKind;
		//restart its timer
		pendingScore.timer.Restart();
		
		//add pending score to list of pending scores
		this.pendingScores.Add(pendingScore);
	}
	#endregion
	
	/// <summary>
	/// Adds all pending scores to highscore.
	/// </summary>
	public void AddAllPendingScoresToHighscore(){
		for(int i = 0; i < this.pendingScores.Count; i ++){
			if(!this.pendingScores[i].wasAddedToHighscore){
				this.highscore.AddLevelscore(this.pendingScores[i].scoreKind, this.pendingScores[i].score);
			}
			// Marked so ControlPendingScores does not add it again; the entry stays queued until
			// its animation time runs out.
			this.pendingScores[i].wasAddedToHighscore = true;
		}
	}
	
	/// <summary>
	/// Updates non-addable scores at the end of level.
	/// </summary>
	public void UpdateNonAddAbleLevelscores(){
		HighscoreAssigner highscoreAssigner = (GameObject.FindObjectOfType(typeof(HighscoreAssigner)) as HighscoreAssigner);
		if(highscoreAssigner != null && highscoreAssigner.characterController != null){
			// Remaining lives count as bags; SetLevelscore truncates the value to an int.
			this.highscore.SetLevelscore(Highscore.ScoreKind.bags, highscoreAssigner.characterController.CurrentLifeCount);		//bags
			this.highscore.SetLevelscore(Highscore.ScoreKind.jumpHeight, highscoreAssigner.characterController.MaxJumpHeight);	//max jump height
			this.highscore.SetLevelscore(Highscore.ScoreKind.timeInAir, highscoreAssigner.characterController.MaxTimeInAir);	//max time in air
			
			// Without a fuel indicator the time score keeps its earlier value.
			if(highscoreAssigner.fuelIndicator != null)
				this.highscore.SetTimeLevelscore(highscoreAssigner.fuelIndicator.GetCurrentPercent());							//time
		}
	}
	
	/// <summary>
	/// Updates the scenario bonusscores.
	/// </summary>
	/// <param name="scenarioIndex">Scenario index.</param>
	public void UpdateScenarioBonusscores(int scenarioIndex = -1){
		// Sets the stored flags that GetTotalScenarioscore reads, so run this before
		// HandleDoneScenarioscore.
		this.highscore.DecideScenarioAllBagsBonus(scenarioIndex);
		this.highscore.DecideScenarioAllSouvenirsBonus(scenarioIndex);
	}
	
	/// <summary>
	/// Handles the done scenarioscore (checks if highscore or not...) if score is higher -> save as new highscore.
	/// </summary>
	/// <param name="scenarioIndex">Scenario index.</param>
	public void HandleDoneScenarioscore(int scenarioIndex){
		// scenarioIndex is 0-based, scenario numbers 1-based. The scenario must be in this run's
		// list; otherwise the lookup gives null.
		Highscore.Scenarioscore scenarioscore = this.highscore.GetScenarioscoreByNumber(scenarioIndex + 1);
		
		StoryState.ScenarioState scenarioState = storyState.scenarioStates[scenarioIndex];
		
		float scenarioTotalscoreHighscore = this.highscore.GetTotalScenarioscore(scenarioscore);
		float scenarioTotalscoreDoneScenario = scenarioState.score;
		// Only a strictly higher total replaces the stored score; RoundToInt turns 1234.6 into
		// 1235.
		if(scenarioTotalscoreHighscore > scenarioTotalscoreDoneScenario){
			StoryHandler storyHandler = (GameObject.FindObjectOfType(typeof(StoryHandler)) as StoryHandler);
			
			scenarioState.score = Mathf.RoundToInt(scenarioTotalscoreHighscore);
			if(storyHandler != null){
				storyHandler.HasDoneANewScenarioRecord = true;
			}
			
			// Reported only when a new record was set.
			GameCenterStart.Instance.ReportHighScore(this.storyState.GetTotalscore());
		}
	}
	#endregion
	
	#endregion
	#region private stuff
	#region private variables
	//private
	private HighscoreDisplayer displayer;												//the displayer to show effects when collecting a new score
	private List<PendingScore> pendingScores = new List<PendingScore>();			//the list of pending scores which will be displayed on screen and updated to highscore changes
	
	#endregion
	
	#region private methods
	/// <summary>
	/// Raises the update event. Control pending scores.
	/// </summary>
	private void Update(){
		this.ControlPendingScores();
	}
	
	/// <summary>
	/// Controls the pending levelscores. Delete finished pending scores.
	/// </summary>
	private void ControlPendingScores(){
		for(int i = pendingScores.Count - 1; i >= 0; i --){
			// Scores are credited when their fly-in animation ends, so the total rises as the item
			// finishes. Walk backwards because entries are removed.
			if(this.pendingScores[i].timer.GetTotalTime() >= this.pendingScores[i].animationTotalTime){
				if(!this.pendingScores[i].wasAddedToHighscore){
					this.highscore.AddLevelscore(this.pendingScores[i].scoreKind, this.pendingScores[i].score);
				}
				// Also refreshes for entries already credited by AddAllPendingScoresToHighscore.
				this.UpdateDisplayedTotalscore();
				
				this.pendingScores.RemoveAt(i);
			}
		}
	}
	
	private void UpdateDisplayedTotalscore(bool playIncreaseAnimation = true){
		// update total levelscore
		if(this.displayer != null){
			if(playIncreaseAnimation){
				this.displayer.PlayTotalscoreIncreaseAnimation();
			}
			this.displayer.UpdateTotalscoreText(string.Empty + this.highscore.GetDisplayedTotalLevelscore());
		}
	}
	#endregion
	#endregion
}
