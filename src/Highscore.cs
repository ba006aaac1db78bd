using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Highscore in the game. Store multiple scenarios and multiple levels per scenario.
/// </summary>
public class Highscore : MonoBehaviour{
	#region public stuff
	#region public variables
	//public
	[System.Serializable]
	public class DestinedScorepoints{
		public float onCollectingCoin = 10;							//the destined amount of score points to arrive when collected a coin
		public float onCollectingSouvenir = 100;					//the destined amount of score points to arrive when collected a souvenir
		public float[] onDoingStunt = new float[]{100, 500, 2500};	//the destined amount of score points to arrive when doing a stunt
		public float maxJumpHeightFactor = 1;						//the factor with wich a reached jumpheight is multiplied when calculating score
		public float maxTimeInAirFactor = 1;						//the factor with wich a reached time in air is multiplied when calculating score
		
		public float scoreOnFullTime = 10000;						//time score => shows how much time you need to reach totalscore > before you get 0 score (inclusive)
		public float onAllBagsOnScenarioend = 5000;					//gives this amount of score additional points when finished the scenario with all 5 bags collected
		public float onAllSouvenirsOnScenarioEnd = 5000;			//gives this amount of score additional points when finished the scenario with all souvenirs collected
	}
	
	[System.Serializable]
	public class Levelscore{
		public int levelNumber;
		public int collectedCoins;
		public int collectedSouvenirs;
		public float bagsOnRoof;
		public int successfulStunts;
		public float coinscore;
		public float souvenirscore;
		public float stuntscore;
		public float time;
		public float maxJumpHeight;
		public float maxTimeInAir;
		
		public Levelscore(){}
		public Levelscore(int levelNumber){
			this.levelNumber = levelNumber;
		}
	}
	
	[System.Serializable]
	public class Scenarioscore{
		public int scenarioNumber;
		public bool allBags;
		public bool allSouvenirs;
		public List<Levelscore> levelscores = new List<Levelscore>();
		
		public Scenarioscore(){}
		public Scenarioscore(int scenarioNumber){
			this.scenarioNumber = scenarioNumber;
		}
	}
	
	/// <summary>
	/// The three members match the first three of ScoreKind in name and order.
	/// </summary>
	[System.Serializable]
	public enum AddScoreKind{
		coins, souvenirs, stunts
	}
	
	[System.Serializable]
	public enum ScoreKind{
		coins, souvenirs, stunts, time, timeInAir, jumpHeight, bags
	}
	
	[System.Serializable]
	public enum ScenarioScoreKind{
		allBags, allSouvenirs
	}
	
	//public fields
	#endregion
	
	#region public methods
	/// <summary>
	/// Starts a new story and defines the first scenario of this.
	/// </summary>
	/// <param name="scenarioIndex">Scenario index.</param>
	public void StartANewStory(int scenarioIndex){
		//clear highscore data
		scenarioscores = new List<Scenarioscore>();
		//reset values
		currentScenarioIndex = 0;
		// Indexes are positions in this run's lists, not scenario numbers, so a story started at
		// scenario index 2 still sits at list index 0.
		currentLevelIndex = 0;
		
		//set parameters of highscore values per default
		scenarioscores.Add(new Scenarioscore(scenarioIndex + 1));
		// Every scenario entry gets its first level here, since the getters index
		// levelscores[currentLevelIndex] without checking for an empty list.
		scenarioscores[0].levelscores.Add(new Levelscore(currentLevelIndex + 1));
	}
	
	/// <summary>
	/// Goes to next scenario (at end of scenario).
	/// </summary>
	public void GoToNextScenario(){
		// Increment before adding: the new number is read from the entry at currentScenarioIndex -
		// 1, the previous scenario. The list must hold currentScenarioIndex + 1 entries before
		// this, so the new entry lands at the new index.
		currentScenarioIndex ++;
		currentLevelIndex = 0;
		
		scenarioscores.Add(new Scenarioscore(scenarioscores[currentScenarioIndex - 1].scenarioNumber + 1));
		scenarioscores[currentScenarioIndex].levelscores.Add(new Levelscore(currentLevelIndex + 1));
	}
	
	/// <summary>
	/// Goes to next level.
	/// </summary>
	public void GoToNextLevel(){
		// The list must hold currentLevelIndex + 1 entries before the increment, so the added
		// level lands at the new index; level numbers stay 1-based.
		currentLevelIndex ++;
		scenarioscores[currentScenarioIndex].levelscores.Add(new Levelscore(currentLevelIndex + 1));
	}
	
	/// <summary>
	/// Retrys the scenario (if all lifes lost) and exclude earned scala.
	/// </summary>
	public void RetryScenario(){
		currentLevelIndex = 0;
		// Replacing the whole entry drops every level of this scenario and both bonus flags,
		// keeping only the scenario number.
		scenarioscores[currentScenarioIndex] = new Scenarioscore(scenarioscores[currentScenarioIndex].scenarioNumber);
		scenarioscores[currentScenarioIndex].levelscores.Add(new Levelscore(currentLevelIndex + 1));
	}
	
	/// <summary>
	/// Gets the total levelscore.
	/// </summary>
	/// <returns>The total levelscore.</returns>
	/// <param name="levelIndex">Level index. Specify levelscore index</param>
	/// <param name="scenarioIndex">Scenario index.</param>
	public float GetTotalLevelscore(int levelIndex = -1, int scenarioIndex = -1){
		int levelIndexToUse = this.GetRealLevelIndex(levelIndex);
		int scenarioIndexToUse = this.GetRealScenarioIndex(scenarioIndex);
		
		return GetTotalLevelscore(scenarioscores[scenarioIndexToUse].levelscores[levelIndexToUse]);
	}
	
	/// <summary>
	/// Gets the total levelscore.
	/// </summary>
	/// <returns>The total levelscore.</returns>
	/// <param name="levelscore">Levelscore.</param>
	public float GetTotalLevelscore(Levelscore levelscore){
		// Bags multiply everything: coins 30, souvenirs 100, stunts 500, jump 4 and air 2 (factors
		// 1) and time 5000 sum to 5636; with bagsOnRoof 2 the result is 5636 * 3 = 16908. Zero
		// bags leaves the sum unchanged.
		float score = (levelscore.coinscore + levelscore.souvenirscore + levelscore.stuntscore + (levelscore.maxJumpHeight * this.destinedScorepoints.maxJumpHeightFactor) + (levelscore.maxTimeInAir * this.destinedScorepoints.maxTimeInAirFactor) + levelscore.time) * (levelscore.bagsOnRoof + 1);
		
		return score;
	}
	
	/// <summary>
	/// Gets the displayed total levelscore. The total levelscore doesn't contain time- and jumpheightscore.
	/// </summary>
	/// <returns>The displayed total levelscore. The total levelscore doesn't contain time- and jumpheightscore.</returns>
	/// <param name="levelIndex">Level index. Specify levelscore index</param>
	/// <param name="scenarioIndex">Scenario index.</param>
	public float GetDisplayedTotalLevelscore(int levelIndex = -1, int scenarioIndex = -1){
		int levelIndexToUse = this.GetRealLevelIndex(levelIndex);
		int scenarioIndexToUse = this.GetRealScenarioIndex(scenarioIndex);
		
		// Only coin, souvenir and stunt points, without the bag multiplier, so this stays at or
		// below GetTotalLevelscore while all values and factors are non-negative.
		float score = scenarioscores[scenarioIndexToUse].levelscores[levelIndexToUse].coinscore + scenarioscores[scenarioIndexToUse].levelscores[levelIndexToUse].souvenirscore + scenarioscores[scenarioIndexToUse].levelscores[levelIndexToUse].stuntscore;
		
		return score;
	}
	
	/// <summary>
	/// Adds the score to the levelscore by given ScoreAddKind.
	/// </summary>
	/// <param name="scoreKind">Score kind.</param>
	public void AddLevelscore(AddScoreKind scoreKind){
		this.AddLevelscore(scoreKind, this.GetDestinedScorepoints(scoreKind, 1));
	}
	
	/// <summary>
	/// Adds the score to the levelscore by given ScoreAddKind and score.
	/// </summary>
	/// <param name="scoreKind">Score kind.</param>
	/// <param name="relScore">Rel score.</param>
	public void AddLevelscore(AddScoreKind scoreKind, float relScore){
		// Points add relScore, while the matching counter grows by exactly one per call whatever
		// relScore is.
		switch(scoreKind){
			case AddScoreKind.coins:
				scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex].coinscore += relScore;
				scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex].collectedCoins ++;
			break;
			case AddScoreKind.souvenirs:
				scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex].souvenirscore += relScore;
				scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex].collectedSouvenirs ++;
			break;
			case AddScoreKind.stunts:
				scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex].stuntscore += relScore;
				scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex].successfulStunts ++;
			break;
		}
	}
	
	/// <summary>
	/// Sets the levelscore absolute by given ScoreAddkind and score.
	/// </summary>
	/// <param name="scoreKind">Score kind.</param>
	/// <param name="absScore">Abs score.</param>
	public void SetLevelscore(ScoreKind scoreKind, float absScore){
		switch(scoreKind){
			case ScoreKind.coins:
				this.scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex].coinscore = absScore;
			break;
			case ScoreKind.souvenirs:
				this.scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex].souvenirscore = absScore;
			break;
			case ScoreKind.stunts:
				this.scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex].stuntscore = absScore;
			break;
			case ScoreKind.bags:
				// Cast truncates, so 2.9 bags are stored as 2, although bagsOnRoof is a float.
				this.scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex].bagsOnRoof = (int)absScore;
			break;
			case ScoreKind.jumpHeight:
				this.scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex].maxJumpHeight = absScore;
			break;
			case ScoreKind.timeInAir:
				this.scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex].maxTimeInAir = absScore;
			break;
			case ScoreKind.time:
				this.scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex].time = absScore;
			break;
			default:
			break;
		}
	}
	
	/// <summary>
	/// Sets the timescore of levelscore.
	/// </summary>
	/// <param name="timeInPercent">Time in percent.</param>
	public void SetTimeLevelscore(float timeInPercent){
		// No clamping: with the default 10000, a value of 0.25 gives 2500 and a value above 1
		// gives more than scoreOnFullTime.
		this.scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex].time = this.destinedScorepoints.scoreOnFullTime * timeInPercent;
	}
	
	/// <summary>
	/// Gets the destined scorepoints.
	/// </summary>
	/// <returns>The destined scorepoints.</returns>
	/// <param name="scoreKind">Score kind.</param>
	/// <param name="multiplicator">Multiplicator.</param>
	public float GetDestinedScorepoints(AddScoreKind scoreKind, int multiplicator = 1){
		switch(scoreKind){
			case AddScoreKind.coins:
				return this.destinedScorepoints.onCollectingCoin;
			case AddScoreKind.souvenirs:
				return this.destinedScorepoints.onCollectingSouvenir;
			case AddScoreKind.stunts:
				int multiplicatorToUse = multiplicator;
				// Clamps the tier to 1..Length: with the default table, 0 gives 100 and 7 gives
				// 2500. onDoingStunt needs at least one entry, otherwise the index becomes -1.
				if(multiplicatorToUse < 1){
					multiplicatorToUse = 1;
				} else if(multiplicatorToUse > this.destinedScorepoints.onDoingStunt.Length){
					multiplicatorToUse = this.destinedScorepoints.onDoingStunt.Length;
				}
				return this.destinedScorepoints.onDoingStunt[multiplicatorToUse - 1];
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Gets the levelscore for scorekind.
	/// </summary>
	/// <returns>The levelscore.</returns>
	/// <param name="scoreKind">Score kind.</param>
	/// <param name="raw">If set to <c>true</c> raw.</param>
	public float GetLevelscore(ScoreKind scoreKind, bool raw = false){
		Levelscore levelscore = this.scenarioscores[currentScenarioIndex].levelscores[currentLevelIndex];
		
		switch(scoreKind){
			case ScoreKind.coins:
				if(raw){
					return levelscore.collectedCoins * this.destinedScorepoints.onCollectingCoin;
				} else{
					return levelscore.coinscore;
				}
			case ScoreKind.souvenirs:
				if(raw){
					return levelscore.collectedSouvenirs * this.destinedScorepoints.onCollectingSouvenir;
				} else{
					return levelscore.souvenirscore;
				}
			case ScoreKind.stunts:
				if(raw){
					// Raw stunt score prices every stunt at the first tier, so it differs from
					// stuntscore once higher tiers were added.
					return levelscore.successfulStunts * this.destinedScorepoints.onDoingStunt[0];
				} else{
					return levelscore.stuntscore;
				}
			case ScoreKind.bags:
				if(raw){
					return levelscore.bagsOnRoof;
				} else{
					// Non-raw returns the multiplier used in GetTotalLevelscore, e.g. 3 for 2
					// bags.
					return levelscore.bagsOnRoof + 1;
				}
			case ScoreKind.jumpHeight:
				if(raw){
					return levelscore.maxJumpHeight;
				} else{
					return levelscore.maxJumpHeight * this.destinedScorepoints.maxJumpHeightFactor;
				}
			case ScoreKind.timeInAir:
				if(raw){
					return levelscore.maxTimeInAir;
				} else{
					return levelscore.maxTimeInAir * this.destinedScorepoints.maxTimeInAirFactor;
				}
			case ScoreKind.time:
				// Time has no raw variant; both settings return the stored value.
				return levelscore.time;
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Gets the scenario bonusscore.
	/// </summary>
	/// <returns>The scenario bonusscore.</returns>
	/// <param name="scoreKind">Score kind.</param>
	/// <param name="scenarioIndex">Scenario index.</param>
	public float GetScenarioBonusscore(ScenarioScoreKind scoreKind, int scenarioIndex = -1){
		int scenarioIndexToUse = this.GetRealScenarioIndex(scenarioIndex);
		
		switch(scoreKind){
		case ScenarioScoreKind.allBags:
			return this.scenarioscores[scenarioIndexToUse].allBags? this.destinedScorepoints.onAllBagsOnScenarioend: 0;
		case ScenarioScoreKind.allSouvenirs:
			return this.scenarioscores[scenarioIndexToUse].allSouvenirs? this.destinedScorepoints.onAllSouvenirsOnScenarioEnd: 0;
		default:
			return 0;
		}
	}
	
	#region scenarion bonus decission
	/// <summary>
	/// Decides the scenario scenario bonus score for all bags. True if all bags was taken.
	/// </summary>
	/// <returns><c>true</c>, if scenario all bags bonus was decided, <c>false</c> otherwise.</returns>
	/// <param name="scenarioIndex">Scenario index.</param>
	public bool DecideScenarioAllBagsBonus(int scenarioIndex = -1){
		int scenarioIndexToUse = this.GetRealScenarioIndex(scenarioIndex);
		
		bool isAllBagsBonus = true;
		for(int i = 0; i < this.scenarioscores[scenarioIndexToUse].levelscores.Count; i ++){
			// Every level must end with at least 5 bags; a scenario with no levels passes.
			if(this.scenarioscores[scenarioIndexToUse].levelscores[i].bagsOnRoof < 5){
				isAllBagsBonus = false;
				break;
			}
		}
		
		// The flag is stored so GetScenarioBonusscore and GetTotalScenarioscore read it later;
		// call this after the last level is recorded.
		return this.scenarioscores[scenarioIndexToUse].allBags = isAllBagsBonus;
	}
	
	/// <summary>
	/// Decides the scenario scenario bonus score for all souvenirs. True if all souvenirs was taken.
	/// </summary>
	/// <returns><c>true</c>, if scenario all souvenirs bonus was decided, <c>false</c> otherwise.</returns>
	/// <param name="scenarioIndex">Scenario index.</param>
	public bool DecideScenarioAllSouvenirsBonus(int scenarioIndex = -1){
		int scenarioIndexToUse = this.GetRealScenarioIndex(scenarioIndex);
		
		bool isAllSouvenirsBonus = true;
		for(int i = 0; i < this.scenarioscores[scenarioIndexToUse].levelscores.Count; i ++){
			// Needs one or more souvenirs in each level; the count is not compared with anything
			// else.
			if(this.scenarioscores[scenarioIndexToUse].levelscores[i].collectedSouvenirs <= 0){
				isAllSouvenirsBonus = false;
				break;
			}
		}
		
		return this.scenarioscores[scenarioIndexToUse].allSouvenirs = isAllSouvenirsBonus;
	}
	#endregion
	
	/// <summary>
	/// Gets the scenario number.
	/// </summary>
	/// <returns>The scenario number.</returns>
	/// <param name="scenarioIndex">Scenario index.</param>
	public int GetScenarioNumber(int scenarioIndex = -1){
		int scenarioIndexToUse = this.GetRealScenarioIndex(scenarioIndex);
		
		return this.scenarioscores[scenarioIndexToUse].scenarioNumber;
	}
	
	/// <summary>
	/// Gets the level number.
	/// </summary>
	/// <returns>The level number.</returns>
	/// <param name="levelIndex">Level index.</param>
	/// <param name="scenarioIndex">Scenario index.</param>
	public int GetLevelNumber(int levelIndex = -1, int scenarioIndex = -1){
		int levelIndexToUse = this.GetRealLevelIndex(levelIndex);
		int scenarioIndexToUse = this.GetRealScenarioIndex(scenarioIndex);
		
		return this.scenarioscores[scenarioIndexToUse].levelscores[levelIndexToUse].levelNumber;
	}
	
	/// <summary>
	/// Gets the scenarioscore by the scenario number. The number is in the file name of scenario.
	/// </summary>
	/// <returns>The scenarioscore by number.</returns>
	/// <param name="scenarioNumber">Scenario number.</param>
	public Scenarioscore GetScenarioscoreByNumber(int scenarioNumber){
		// Matches the stored 1-based number, not the list position; returns null when this run has
		// no such scenario.
		for(int i = 0; i < this.scenarioscores.Count; i ++){
			if(this.scenarioscores[i].scenarioNumber == scenarioNumber){
				return this.scenarioscores[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Gets the levelscore.
	/// </summary>
	/// <returns>The levelscore.</returns>
	/// <param name="levelIndex">Level index.</param>
	/// <param name="scenarioIndex">Scenario index.</param>
	public Levelscore GetLevelscore(int levelIndex = -1, int scenarioIndex = -1){
		int levelIndexToUse = this.GetRealLevelIndex(levelIndex);
		int scenarioIndexToUse = this.GetRealScenarioIndex(scenarioIndex);
		
		return this.scenarioscores[scenarioIndexToUse].levelscores[levelIndexToUse];
	}
	
	/// <summary>
	/// Gets the total scenarioscore.
	/// </summary>
	/// <returns>The total scenarioscore.</returns>
	/// <param name="scenarioIndex">Scenario index.</param>
	public float GetTotalScenarioscore(int scenarioIndex = -1){
		int scenarioIndexToUse = this.GetRealScenarioIndex(scenarioIndex);
		
		return this.GetTotalScenarioscore(this.scenarioscores[scenarioIndexToUse]);
	}
	
	/// <summary>
	/// Gets the total scenarioscore.
	/// </summary>
	/// <returns>The total scenarioscore.</returns>
	/// <param name="scenarioscore">Scenarioscore.</param>
	public float GetTotalScenarioscore(Scenarioscore scenarioscore){
		float scenarioscoreTotal = 0;
		
		for(int i = 0; i < scenarioscore.levelscores.Count; i ++){
			scenarioscoreTotal += this.GetTotalLevelscore(scenarioscore.levelscores[i]);
		}
		
		// Bonuses are added after the level totals, so the bag multiplier never scales them. They
		// stay zero until the Decide methods set the flags.
		scenarioscoreTotal += scenarioscore.allBags? this.destinedScorepoints.onAllBagsOnScenarioend: 0;
		scenarioscoreTotal += scenarioscore.allSouvenirs? this.destinedScorepoints.onAllSouvenirsOnScenarioEnd: 0;
		
		return scenarioscoreTotal;
	}
	#endregion
	#endregion
	
	#region private stuff
	#region private variables
	//private
	private int currentScenarioIndex;
	private int currentLevelIndex;
	
	//public		//you can set the destined score points per scorekind here in the editor
	public DestinedScorepoints destinedScorepoints = new DestinedScorepoints();
	
	/// <summary>
	/// Private without SerializeField, so Unity neither saves nor shows it; scores exist only while
	/// this component lives.
	/// </summary>
	private List<Scenarioscore> scenarioscores = new List<Scenarioscore>();
	
	#endregion
	
	#region private methods	
	/// <summary>
	/// Gets the real index of the level. Checks if index is -1 -> no index is specifed -> refers to current level index
	/// </summary>
	/// <returns>The real level index.</returns>
	/// <param name="levelIndex">Level index. If no index specifed -1.</param>
	private int GetRealLevelIndex(int levelIndex){
		// Any negative value, not only -1, selects the current index. Larger values are not
		// checked; out-of-range ones make the list indexer throw.
		return levelIndex < 0?
			currentLevelIndex:
			levelIndex;
	}
	
	/// <summary>
	/// Gets the real index of the scenario. Checks if index is -1 -> no index is specifed -> refers to current scenario index
	/// </summary>
	/// <returns>The real scenario index.</returns>
	/// <param name="scenarioIndex">Scenario index. If no index specifed -1.</param>
	private int GetRealScenarioIndex(int scenarioIndex){
		// Same rule as GetRealLevelIndex, applied to scenarios.
		return scenarioIndex < 0?
			currentScenarioIndex:
			scenarioIndex;
	}
	#endregion
	#endregion
}
