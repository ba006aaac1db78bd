using UnityEngine;

/// <summary>
/// Story handler. Conducts the game: starts a story, a scenario or the endless level, starts each level and handles its end.
/// Lives on the gameobject which is kept across scenes.
/// </summary>
public class StoryHandler : MonoBehaviour{
	#region public stuff
	#region public variables
	//public
	public enum StoryModeKind{
		story, scenario1, scenario2, scenario3, scenario4, endless
	}
	
	public HighscoreHandler highscoreHandler;
	public StoryState storyState;
	public SavegameHandler savegameHandler;
	public MusicCollection musicCollection;
	
	//public fields
	/// <summary>
	/// Gets or sets a value indicating whether the last done scenario got a new record.
	/// </summary>
	public bool HasDoneANewScenarioRecord{ get; set; }
	#endregion
	
	#region public methods
	/// <summary>
	/// Starts a new story, a single scenario or the endless level. The story shows the tutorial first.
	/// </summary>
	/// <param name="kind">Kind.</param>
	public void StartANewStory(StoryModeKind kind){
		this.storyModeKind = kind;
		this.scenarioIndex = (kind == StoryModeKind.story || kind == StoryModeKind.endless)? 0: (int)kind - (int)StoryModeKind.scenario1;
		this.levelIndex = 0;
		this.highscoreHandler.StartANewStory(this.scenarioIndex);
		
		if(kind == StoryModeKind.story){
			(FindObjectOfType(typeof(MainmenuHandler)) as MainmenuHandler).DisplayTutorial();
		} else{
			this.LoadLevelScene();
		}
	}
	
	/// <summary>
	/// Raises the tutorial done event (from the mainmenu's tutorial). Starts the first scenario.
	/// </summary>
	public void OnTutorialDone(){
		this.LoadLevelScene();
	}
	
	/// <summary>
	/// Goes back to mainmenu.
	/// </summary>
	public void GoBackToMainmenu(){
		Time.timeScale = 1;
		Application.LoadLevel("Mainmenu");
	}
	
	/// <summary>
	/// Retries the current scenario: clears its score and restarts its first level.
	/// </summary>
	public void RetryCurrentScenario(){
		Time.timeScale = 1;
		this.highscoreHandler.RetryScenario();
		this.levelIndex = 0;
		this.LoadLevelScene();
	}
	
	/// <summary>
	/// Raises the time over event (from the FuelIndicator). Ends the level and plays the levelscore sequence.
	/// </summary>
	public void OnTimeOver(){
		this.fuelIndicator.StopCounting();
		this.highscoreHandler.FadeOut();
		this.levelscoreDisplayer.StartAnimation();
	}
	
	/// <summary>
	/// Raises the levelscore done event (from the LevelscoreDisplayer). Goes on with the next level, the next scenario or the mainmenu.
	/// </summary>
	public void OnLevelscoreDone(){
		if(this.storyModeKind == StoryModeKind.endless){
			this.GoBackToMainmenu();
		} else if(this.levelIndex < 2){
			this.levelIndex ++;
			this.highscoreHandler.GoToNextLevel();
			this.LoadLevelScene();
		} else{
			this.OnScenarioDone();
		}
	}
	#endregion
	#endregion
	
	#region private stuff
	#region private variables
	//private
	private StoryModeKind storyModeKind;
	private int scenarioIndex;
	private int levelIndex;
	private bool isLevelStartPending = false;				//a level scene was loaded, the level is started when all its objects are started
	private FuelIndicator fuelIndicator;
	private LevelscoreDisplayer levelscoreDisplayer;
	#endregion
	
	#region private methods
	/// <summary>
	/// Raises the level was loaded event. Marks the level to be started.
	/// </summary>
	/// <param name="level">Level.</param>
	private void OnLevelWasLoaded(int level){
		this.isLevelStartPending = Application.loadedLevelName == "Level" || Application.loadedLevelName == "Endless";
	}
	
	/// <summary>
	/// Raises the late update event. Starts a loaded level after all its objects are started.
	/// </summary>
	private void LateUpdate(){
		if(this.isLevelStartPending){
			this.isLevelStartPending = false;
			this.StartLevel();
		}
	}
	
	/// <summary>
	/// Loads the level scene of the current level.
	/// </summary>
	private void LoadLevelScene(){
		MyManager.scenesTag = this.scenarioIndex;
		Application.LoadLevel(this.storyModeKind == StoryModeKind.endless? "Endless": "Level");
	}
	
	/// <summary>
	/// Starts the loaded level: builds it, resets and starts the fuel, fades in the totalscore, prepares coins and canisters and plays the music.
	/// </summary>
	private void StartLevel(){
		TerrainHandler terrainHandler = FindObjectOfType(typeof(TerrainHandler)) as TerrainHandler;
		terrainHandler.ResetForNewLevel(this.storyModeKind == StoryModeKind.endless? "Level_Endless": "Level_" + (this.scenarioIndex + 1) + "_" + (this.levelIndex + 1));
		
		this.fuelIndicator = FindObjectOfType(typeof(FuelIndicator)) as FuelIndicator;
		this.fuelIndicator.eventReceiver = this.gameObject;
		this.fuelIndicator.onTimeOverFuncName = "OnTimeOver";
		this.fuelIndicator.ResetForNewLevel(terrainHandler.levelHandler.Common.totalTime);
		this.fuelIndicator.StartCounting();
		
		this.levelscoreDisplayer = FindObjectOfType(typeof(LevelscoreDisplayer)) as LevelscoreDisplayer;
		this.levelscoreDisplayer.onDoneReceiver = this.gameObject;
		this.levelscoreDisplayer.functionName = "OnLevelscoreDone";
		
		this.highscoreHandler.SearchHighscoreDisplayer();
		this.highscoreHandler.FadeIn();
		
		(FindObjectOfType(typeof(CoinHandler)) as CoinHandler).PrepareCoinsForNewLevel();
		(FindObjectOfType(typeof(FuelCanisterHandler)) as FuelCanisterHandler).PrepareCanisterForNewLevel();
		
		this.musicCollection.PlayMusic(this.GetMusicType(this.scenarioIndex));
	}
	
	/// <summary>
	/// Handles the end of a scenario: bonuses, record, unlocking the next scenario, saving. Then the story goes on or back to mainmenu.
	/// </summary>
	private void OnScenarioDone(){
		this.highscoreHandler.UpdateScenarioBonusscores();
		this.HasDoneANewScenarioRecord = false;
		this.highscoreHandler.HandleDoneScenarioscore(this.scenarioIndex);
		if(this.scenarioIndex < 3){
			this.storyState.scenarioStates[this.scenarioIndex + 1].unlocked = true;
		}
		this.savegameHandler.SaveSavegame();
		
		bool isStoryGoingOn = this.storyModeKind == StoryModeKind.story && this.scenarioIndex < 3;
		if(this.HasDoneANewScenarioRecord){
			this.musicCollection.PlayJingle(MusicCollection.MusicType.EndScreen, isStoryGoingOn? this.GetMusicType(this.scenarioIndex + 1): MusicCollection.MusicType.MainMenu);
		}
		
		if(isStoryGoingOn){
			this.scenarioIndex ++;
			this.levelIndex = 0;
			this.highscoreHandler.GoToNextScenario();
			this.LoadLevelScene();
		} else{
			this.GoBackToMainmenu();
		}
	}
	
	/// <summary>
	/// Gets the music type of a scenario (the endless level has its own).
	/// </summary>
	/// <returns>The music type.</returns>
	/// <param name="scenarioIndex">Scenario index.</param>
	private MusicCollection.MusicType GetMusicType(int scenarioIndex){
		return this.storyModeKind == StoryModeKind.endless?
			MusicCollection.MusicType.Infinity:
			(MusicCollection.MusicType)((int)MusicCollection.MusicType.Level1 + scenarioIndex);
	}
	#endregion
	#endregion
}
