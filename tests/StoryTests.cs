/*
 * Drives the built scenes as a player would and checks the story flow and the play in a level.
 * xUnit makes a new instance for each test, so the constructor resets the shared Host and
 * registers the scenes before every test, and the Engine collection keeps these tests from running
 * in parallel on that shared state. The helpers click buttons, run frames until the level score
 * shows or is gone, and fake the car's ground contacts. The tests chain them: StartStory, then
 * collecting, fuel, pause, the level end and the scenario's end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The story flow from the main menu and the play in a level, through the scenes the example builds.</summary>
[Collection("Engine")]
public class StoryTests {
	public StoryTests() {
		Host.Reset();
		Scenes.Register();
		Host.LoadScene("Start");
		// 2.1 s is past the Start scene's delay, so each test begins with the main menu loaded.
		Host.Run(2.1f);
	}

	/// <summary>
	/// Used where the scene holds one object of the type, such as the car's CharacterController or
	/// the HighscoreHandler.
	/// </summary>
	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }
	/// <summary>
	/// Score and Car are looked up anew on each use, so they follow a scene change instead of
	/// keeping objects from the scene before.
	/// </summary>
	static Highscore Score { get { return Find<HighscoreHandler>().highscore; } }
	static GameObject Car { get { return Find<CharacterController>().gameObject; } }
	static string Text(string label) { return GameObject.Find(label).GetComponent<UILabel>().text; }

	static void AssertMusic(string clip) {
		// Passes when any AudioSource on the music object has that clip and is playing; other
		// sources may play as well.
		Assert.Contains(Find<MusicCollection>().gameObject.GetComponents<AudioSource>(), source => source.clip.name == clip && source.isPlaying);
	}

	static void Click(string name) {
		Host.Click(GameObject.Find(name));
		// Each click is followed by 0.5 s of running, enough for the scene loads and menu changes
		// checked next; a test that needs two clicks in one frame calls Host.Click directly.
		Host.Run(0.5f);
	}

	// the story from its button, past the tutorial: level 1 of scenario 1 runs
	static void StartStory() {
		Click("Play (Button)");
		Click("Story (Button)");
		Click("TutorialBack (Button)");
	}

	// frames while the level score is (not) shown
	static void RunWhileLevelscoreShown(bool shown, float deltaTime) {
		// Steps while the presence of the level score panel equals shown, for at most 2000 frames:
		// at 0.25 s a frame that is 500 s, past the 120 s tank of the endless level.
		for (int i = 0; i < 2000 && (GameObject.Find("Levelscore (Panel)") != null) == shown; i++)
			Host.Step(deltaTime);
	}

	// until the fuel has run out and the level score shows
	static void RunUntilLevelEnd() {
		RunWhileLevelscoreShown(false, 0.25f);
	}

	// the level score plays to its end and the flow goes on to the next level's first frame
	static void FinishLevel() {
		RunUntilLevelEnd();
		// The finer 0.1 s frames catch the panel's disappearance within 0.1 s.
		RunWhileLevelscoreShown(true, 0.1f);
		Host.Step();
	}

	// the car drives onto the next ground collider (touching it before leaving the last) and up a hill for that long
	static void Drive(float height, float seconds) {
		// Enter comes before exit, so the car is never without ground contact between the two
		// colliders.
		Host.CollisionEnter(Car);
		Host.CollisionExit(Car);
		// The car is raised while it has ground contact, so the rise does not start a jump.
		Car.transform.position += new Vector3(0, height, 0);
		Host.Run(seconds);
	}

	// the car takes off, flies that high for that long and lands where it was
	static void Fly(float height, float seconds) {
		Vector3 ground = Car.transform.position;
		// Contact is lost before the car is moved and comes back only after it is set down, so the
		// whole flight counts as time in the air at the given height.
		Host.CollisionExit(Car);
		Car.transform.position = ground + new Vector3(0, height, 0);
		Host.Run(seconds);
		Car.transform.position = ground;
		Host.CollisionEnter(Car);
	}

	[Fact]
	public void StoryShowsTheTutorialThenRunsScenario1Level1() {
		Click("Play (Button)");
		Click("Story (Button)");
		Assert.Equal("Mainmenu", Application.loadedLevelName);
		// Story first shows the tutorial inside the main menu; the level scene loads only on its
		// back button.
		Assert.NotNull(GameObject.Find("TutorialPage1 (Sprite)"));

		Click("TutorialBack (Button)");
		Assert.Equal("Level", Application.loadedLevelName);
		Assert.Equal(1, Score.GetScenarioNumber());
		Assert.Equal(1, Score.GetLevelNumber());
		// Scenario 1 level 1 has a 60 s tank.
		Assert.Equal(60, Find<FuelIndicator>().totalTime);
		AssertMusic("Level1");
		float before = Find<FuelIndicator>().GetCurrentPercent();
		Host.Run(6);
		// 6 s of a 60 s tank is 0.1 of it, checked to 3 decimals.
		Assert.Equal(before - 0.1f, Find<FuelIndicator>().GetCurrentPercent(), 3);
	}

	[Theory]
	[InlineData(false, "Mainmenu")]
	[InlineData(true, "Level")]
	public void ScenarioStartsOnlyWhenUnlocked(bool unlocked, string scene) {
		// Index 3 is scenario 4; its lock state is set before the level selection reads it.
		Find<StoryState>().scenarioStates[3].unlocked = unlocked;
		Click("Levelselection (Button)");
		Click("Scenario4 (Button)");
		Assert.Equal(scene, Application.loadedLevelName);
		if (unlocked) {
			Assert.Equal(4, Score.GetScenarioNumber());
			// Scenario 4 level 1 has a 70 s tank.
			Assert.Equal(70, Find<FuelIndicator>().totalTime);
		}
	}

	[Fact]
	public void EndlessRunsTheEndlessLevel() {
		Click("Play (Button)");
		Click("Endless (Button)");
		Assert.Equal("Endless", Application.loadedLevelName);
		// The endless level has a 120 s tank and its own music, and it places coins.
		Assert.Equal(120, Find<FuelIndicator>().totalTime);
		AssertMusic("Infinity");
		Assert.NotEmpty(Object.FindObjectsOfType(typeof(Coin)));
	}

	[Fact]
	public void CoinIsCollectedOnceAndAddedWhenItsAnimationEnds() {
		StartStory();
		GameObject coin = Find<Coin>().gameObject;		// the trigger child of the placed "Coin 1"
		Vector3 placed = coin.transform.position;
		// Two enters must count the coin once: the label shows + 10, not + 20, and collectedCoins
		// ends at 1.
		Host.TriggerEnter(Car, coin);
		Host.TriggerEnter(Car, coin);
		Host.Step();
		Assert.InRange((coin.transform.position - placed).magnitude, 0.01f, 0.5f);		// flies off from where it stood
		Assert.False(coin.collider.enabled);
		// The floating label shows the gain at once, while the total stays 0 until the coin's
		// animation has run.
		Assert.Equal("+ 10", Text("Score (Label)"));
		Assert.Equal("0", Text("Totalscore (Label)"));
		Assert.True(Find<SoundsCollection>().soundItems[(int)SoundsCollection.SoundType.Coin].source.isPlaying);
		Assert.True(GameObject.Find("CoinParticles").GetComponent<ParticleSystem>().isPlaying);

		// After 1 s the animation is over: the coin is hidden and its 10 are in the total.
		Host.Run(1);
		Assert.False(coin.activeSelf);
		Assert.Equal("10", Text("Totalscore (Label)"));
		Assert.Equal(1, Score.GetLevelscore().collectedCoins);
	}

	[Fact]
	public void ANewLevelsStartBringsBackTheCollectedCoinsAndCanisters() {
		StartStory();
		GameObject coin = Find<Coin>().gameObject, canister = GameObject.Find("Canister");
		Host.TriggerEnter(Car, coin);
		Host.TriggerEnter(Car, canister);
		Host.Run(1);
		// Both pickups are hidden after their 1 s.
		Assert.False(coin.activeSelf || canister.activeSelf);

		// The two prepare calls bring back the collected coin and canister and enable the coin's
		// collider again; the counts are the level's placed items, three coins and one canister.
		Find<CoinHandler>().PrepareCoinsForNewLevel();
		Find<FuelCanisterHandler>().PrepareCanisterForNewLevel();
		Assert.True(coin.activeSelf && coin.collider.enabled && canister.activeSelf);
		Assert.Equal(3, Find<CoinHandler>().NumberOfCoins);
		Assert.Equal(1, Find<FuelCanisterHandler>().NumberOfCanister);
	}

	[Fact]
	public void FuelBarFollowsTheTimeACanisterRefillsAQuarterAndTheEmptyTankEndsTheLevel() {
		StartStory();
		FuelIndicator fuel = Find<FuelIndicator>();
		MeshRenderer bar = GameObject.Find("FuelBar").GetComponent<MeshRenderer>();
		// StartStory already ran 0.5 s in the level, so 29.5 s more makes about 30 s of 60, half
		// the tank, checked to one decimal.
		Host.Run(29.5f);
		float percent = fuel.GetCurrentPercent();
		Assert.Equal(0.5f, percent, 1);
		Assert.Equal(percent, bar.transform.localScale.x, 3);
		Assert.Equal(1, bar.material.color.g);
		Assert.InRange(bar.material.color.r, 0.5f, 1);

		GameObject canister = GameObject.Find("Canister");
		// Entered twice, the canister still adds a quarter only once.
		Host.TriggerEnter(Car, canister);
		Host.TriggerEnter(Car, canister);
		Host.Step();
		Assert.Equal(percent + 0.25f, fuel.GetCurrentPercent(), 2);
		Assert.Equal(percent + 0.25f, bar.transform.localScale.x, 2);

		// With about 0.75 left the tank holds 45 s; after 44 s about 1 s remains, so the level
		// score must not show yet.
		Host.Run(44);
		Assert.Null(GameObject.Find("Levelscore (Panel)"));
		RunUntilLevelEnd();
		Assert.Equal(0, fuel.GetCurrentPercent());
		// An empty tank turns the bar pure red, and the level end starts the total score's
		// fade-out.
		Assert.Equal(new Color(1, 0, 0), bar.material.color);
		Assert.True(GameObject.Find("Totalscore (Label)").animation["TotalscoreFadeOut"].enabled);
	}

	[Fact]
	public void PauseStopsTimeContinueResumesAfterOneRealSecondMainmenuLeaves() {
		StartStory();
		FuelIndicator fuel = Find<FuelIndicator>();
		Click("Pause (Button)");
		float percent = fuel.GetCurrentPercent();
		// Pause sets the time scale to 0, so the fuel stops.
		Assert.Equal(0, Time.timeScale);
		Click("Continue (Button)");
		Host.Run(0.4f);
		// Continue's click already ran 0.5 s, so 0.9 s after it the game is still paused with the
		// fuel unchanged; 1.1 s after it the scale is back at 1 and the button is gone.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(percent, fuel.GetCurrentPercent());
		Host.Run(0.2f);
		Assert.Equal(1, Time.timeScale);
		Assert.Null(GameObject.Find("Continue (Button)"));

		Click("Pause (Button)");
		Click("Mainmenu (Button)");
		Assert.Equal("Mainmenu", Application.loadedLevelName);
		// Leaving for the main menu from the pause sets the time scale back to 1.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void LevelEndShowsTheScoreItemsOneByOneThenTheNextLevelRuns() {
		StartStory();
		Host.TriggerEnter(Car, Find<Coin>().gameObject);
		RunUntilLevelEnd();
		Host.Run(2);
		// 2 s into the level score the coins item shows while the later items are still hidden.
		Assert.Equal("+ 10", Text("Coins (Score)"));
		Assert.Null(GameObject.Find("Souvenirs (Score)"));
		Host.Run(4.75f);
		Assert.Equal("* 6", Text("Bags (Score)"));
		Host.Run(3);
		// The total is the coin score times the bags: 10 * 6 = 60.
		Assert.Equal("60", Text("LevelscoreTotal (Label)"));

		Host.Run(2);
		// 2 s after the total the panel is gone and level 2 runs, with its 70 s tank and the total
		// label back at 0.
		Assert.Null(GameObject.Find("Levelscore (Panel)"));
		Assert.Equal(2, Score.GetLevelNumber());
		Assert.Equal(70, Find<FuelIndicator>().totalTime);
		Assert.Equal("0", Text("Totalscore (Label)"));
	}

	[Theory]
	[InlineData("English", "16yd")]
	[InlineData("German", "15m")]
	public void OutOfFieldShowsTheHeightAboveTheScreenAndHidesTheCar(string language, string height) {
		// The language is set before the level starts, so the height label is written in it.
		LocaHandler.SetLanguage((SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), language));
		StartStory();
		Camera camera3D = GameObject.Find("Camera3D").GetComponent<Camera>();
		int mask = camera3D.cullingMask, carAndBags = 1 << LayerMask.NameToLayer("Car") | 1 << LayerMask.NameToLayer("Bags");
		Assert.NotEqual(0, mask & carAndBags);

		// At y 40 the car is above the screen; the label gives its height as 15m, or in English
		// 16yd, 15 m being about 16.4 yd.
		Car.transform.position = new Vector3(5, 40, 0);
		Host.Run(0.1f);
		Assert.Equal(height, Text("Height (Label)"));
		Assert.NotNull(GameObject.Find("CameraOutOfField"));
		// While the car is out of field the 3D camera no longer draws the car and bags layers.
		Assert.Equal(0, camera3D.cullingMask & carAndBags);

		// Back at y 7.5 a single frame removes the indicator and its camera and restores the mask
		// exactly.
		Car.transform.position = new Vector3(5, 7.5f, 0);
		Host.Step();
		Assert.Null(GameObject.Find("OutOfField (Indicator)"));
		Assert.Null(GameObject.Find("CameraOutOfField"));
		Assert.Equal(mask, camera3D.cullingMask);
	}

	[Fact]
	public void CarsBestJumpLongestTimeInAirAndBagsEndUpInTheLevelScore() {
		StartStory();
		Host.Run(3);
		Host.CollisionEnter(Car);
		// Jump height ends at 10, the higher flight, and time in the air at 2, the longer one; the
		// 30 driven up counts as neither.
		Drive(30, 5);
		Drive(0, 0);
		Fly(10, 1);
		Fly(4, 2);
		GameObject bag = Find<CharacterController>().bags[0];
		Assert.Equal(0, (bag.transform.position - Car.transform.position).magnitude, 3);		// on the car, as made
		// One of six bags lost leaves 5, so the total is (10 + 2) * 5 = 60.
		bag.SetActive(false);
		RunUntilLevelEnd();
		Host.Run(6.5f);
		Assert.Equal("+ 10", Text("JumpHeight (Score)"));
		Assert.Equal("+ 2", Text("TimeInAir (Score)"));
		Assert.Equal("* 5", Text("Bags (Score)"));
		Host.Run(3);
		Assert.Equal("60", Text("LevelscoreTotal (Label)"));
	}

	//---------------------------------------------------------------------------------------------
	// the rules the story and the play rest on

	[Fact]
	public void OnAMobileTheCoinIsAddedAtOnce() {
		StartStory();
		// Set after the level starts; on an iPhone the coin's 10 reach the total in the next frame
		// and no floating label appears.
		Host.platform = RuntimePlatform.IPhonePlayer;
		Host.TriggerEnter(Car, Find<Coin>().gameObject);
		Host.Step();
		Assert.Equal("10", Text("Totalscore (Label)"));
		Assert.Null(GameObject.Find("Score (Label)"));
	}

	[Fact]
	public void AFuelBarWhoseColorsAllStandAtFullTakesTheirColorAndFollowsTheTime() {
		StartStory();
		FuelIndicator fuel = Find<FuelIndicator>();
		foreach (FuelIndicator.PercentColor color in fuel.graphicSettings.colors)
			color.onPercent = 1;		// as the indicator's own table is
		// With every threshold at 1, the bar's width still follows the percent and its colour is
		// the first entry's.
		Host.Run(6);
		MeshRenderer bar = GameObject.Find("FuelBar").GetComponent<MeshRenderer>();
		Assert.Equal(fuel.GetCurrentPercent(), bar.transform.localScale.x, 3);
		Assert.Equal(fuel.graphicSettings.colors[0].color, bar.material.color);
	}

	[Fact]
	public void CanisterRefillsNeverPastFull() {
		StartStory();
		// After 5 s of 60 about 0.92 is left; a quarter more would pass 1, so the value stops at
		// 1.
		Host.Run(5);
		Host.TriggerEnter(Car, GameObject.Find("Canister"));
		Assert.Equal(1, Find<FuelIndicator>().GetCurrentPercent());
	}

	[Fact]
	public void TankAlarmStartsUnderTwentyPercentAndRepeatsFasterAsTheTankEmpties() {
		StartStory();
		FuelIndicator fuel = Find<FuelIndicator>();
		SoundsCollection.SoundItem alarm = Find<SoundsCollection>().soundItems[(int)SoundsCollection.SoundType.TankAlarm];
		// The short clip makes each play end within a few 0.05 s frames, so the next start shows
		// as a new change from silent to playing.
		alarm.sndClip.length = 0.075f;
		List<float> plays = new List<float>();
		bool wasPlaying = false;
		float firstPercent = 0;
		// Runs until the tank is empty, recording the time of each start and the percent at the
		// first one.
		while (fuel.GetCurrentPercent() > 0) {
			Host.Step(0.05f);
			bool playing = alarm.source != null && alarm.source.isPlaying;
			if (playing && !wasPlaying) {
				firstPercent = plays.Count == 0 ? fuel.GetCurrentPercent() : firstPercent;
				plays.Add(Time.time);
			}
			wasPlaying = playing;
		}
		// The first alarm comes between 20 and 21 percent, and the gaps never grow by more than
		// 0.01 s, starting near 2 s and ending near 0.5 s.
		Assert.InRange(firstPercent, 0.2f, 0.21f);
		for (int i = 2; i < plays.Count; i++)
			Assert.True(plays[i] - plays[i - 1] <= plays[i - 1] - plays[i - 2] + 0.01f);
		Assert.InRange(plays[1] - plays[0], 1.7f, 2.1f);
		Assert.InRange(plays[plays.Count - 1] - plays[plays.Count - 2], 0.45f, 0.65f);
	}

	[Fact]
	public void AClickSkipsTheLevelScoreToItsEnd() {
		StartStory();
		Host.TriggerEnter(Car, Find<Coin>().gameObject);
		RunUntilLevelEnd();
		Host.Run(2);
		// One mouse press, followed by one frame, puts all items and the total in place at once.
		Host.PressMouseButton(0);
		Host.Step();
		Assert.Equal("* 6", Text("Bags (Score)"));
		Assert.Equal("60", Text("LevelscoreTotal (Label)"));
		Host.Run(2.6f);		// the complete state 2 s, then the panel's fade-out
		Assert.Equal(2, Score.GetLevelNumber());
	}

	[Fact]
	public void AfterScenario1TheStoryKeepsTheRecordUnlocksSavesAndRunsScenario2() {
		StartStory();
		// Scenario 1 has three levels; after the third, scenario 2 level 1 runs.
		for (int level = 0; level < 3; level++)
			FinishLevel();
		Assert.Equal(2, Score.GetScenarioNumber());
		Assert.Equal(1, Score.GetLevelNumber());
		Assert.Equal("Level", Application.loadedLevelName);
		StoryState story = Find<StoryState>();
		// The scenario's score is kept as its record, scenario 2 is unlocked, the new record is
		// flagged, the score goes to GameCenterStart and a save is written under the player's
		// name.
		Assert.Equal(5000, story.scenarioStates[0].score);
		Assert.True(story.scenarioStates[1].unlocked);
		Assert.True(Find<StoryHandler>().HasDoneANewScenarioRecord);
		AssertMusic("EndScreen");
		Assert.Equal(5000, GameCenterStart.Instance.Scores[HillrideHandler.playerName]);
		Assert.True(PlayerPrefs.HasKey("savedgame_" + HillrideHandler.playerName));
	}

	[Fact]
	public void AScenarioAloneUnderItsRecordWithABagLostKeepsTheRecordAndEndsInTheMainmenu() {
		// With the record at 100 and the scenario started from the level selection, the scenario
		// is played on its own.
		StoryState story = Find<StoryState>();
		story.scenarioStates[0].score = 100;
		Click("Levelselection (Button)");
		Click("Scenario1 (Button)");
		Find<CharacterController>().bags[0].SetActive(false);
		for (int level = 0; level < 3; level++)
			FinishLevel();
		// Played on its own, the scenario ends in the main menu; the record stays 100 and is not
		// flagged as new, yet scenario 2 is unlocked.
		Assert.Equal("Mainmenu", Application.loadedLevelName);
		Assert.Equal(100, story.scenarioStates[0].score);
		Assert.False(Find<StoryHandler>().HasDoneANewScenarioRecord);
		Assert.True(story.scenarioStates[1].unlocked);
	}

	[Fact]
	public void EndlessLevelEndGoesBackToTheMainmenu() {
		Click("Play (Button)");
		Click("Endless (Button)");
		FinishLevel();
		// The endless level ends in the main menu and unlocks no scenario.
		Assert.Equal("Mainmenu", Application.loadedLevelName);
		Assert.False(Find<StoryState>().scenarioStates[1].unlocked);
	}

	[Fact]
	public void RestartGoesBackToTheScenariosFirstLevelAndIsDoneOnlyOnce() {
		StartStory();
		Host.TriggerEnter(Car, Find<Coin>().gameObject);
		FinishLevel();
		Click("Pause (Button)");
		// Restart and Mainmenu are clicked in the same frame with no running in between; only the
		// restart takes effect and the game stays in the level.
		Host.Click(GameObject.Find("Restart (Button)"));
		Host.Click(GameObject.Find("Mainmenu (Button)"));
		Host.Run(0.5f);
		Assert.Equal("Level", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
		// The restart goes back to level 1 with its 60 s tank; scenario 1 keeps a single level
		// score, without the coin collected before.
		Assert.Equal(1, Score.GetLevelNumber());
		Assert.Equal(60, Find<FuelIndicator>().totalTime);
		Assert.Single(Score.GetScenarioscoreByNumber(1).levelscores);
		Assert.Equal(0, Score.GetLevelscore().coinscore);
	}
}
