/*
 * Drives the main menu as a player would: each test loads the Start scene, lets it hand over to
 * Mainmenu, clicks objects by name and runs the host long enough for tweens to end before checking
 * which named objects exist. Pages, switches, languages, player names, profile reset, level
 * selection, achievments, leaderboard, music, platforms and the debug panel each get a test. The
 * helpers are internal so MenuStateTests can reuse them, and the constructor and Dispose restore
 * the static name and debug flag the tests change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The main menu's jobs, each through the Mainmenu scene as the example builds it.</summary>
[Collection("Engine")]
public class MenuTests : System.IDisposable {
	/// <summary>
	/// Each test starts from a reset host as player sunny, the name whose savegame is loaded.
	/// </summary>
	public MenuTests() {
		Host.Reset();
		HillrideHandler.playerName = "sunny";
	}

	public void Dispose() {
		HillrideHandler.playerName = "sunny";
		HillrideDebugMode.isDebug = false;
	}

	/// <summary>
	/// 2.1 seconds of host time are enough for the Start scene to hand over to Mainmenu.
	/// </summary>
	internal static void Start() {
		Scenes.Register();
		Host.LoadScene("Start");
		Host.Run(2.1f);
	}

	/// <summary>Clicks the objects named (separated by '|') one after another, letting the tweens end.</summary>
	internal static void Click(string names) {
		foreach (string name in names.Split('|')) {
			Host.Click(GameObject.Find(name));
			Host.Run(0.5f);
		}
	}

	internal static bool Shown(string name) { return GameObject.Find(name) != null; }
	internal static T Get<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }
	internal static UILabel Label(string name) { return GameObject.Find(name).GetComponent<UILabel>(); }

	/// <summary>The newest audio source of the object kept across scenes that plays the named clip.</summary>
	internal static AudioSource Source(string clip) {
		// Matched by clip name; with no match it returns null, which the tests use to check that a
		// clip isn't playing.
		return GameObject.Find("Hillride").GetComponents<AudioSource>().LastOrDefault(a => a.clip != null && a.clip.name == clip);
	}

	/// <summary>
	/// Each row gives the clicks that open a page, its back button, an object only that page shows,
	/// and '|'-separated objects it must hide; after back, the shown object is gone and the first
	/// hidden one is back.
	/// </summary>
	[Theory]
	[InlineData("More (Button)", "MoreBack (Button)", "Credits (Button)", "Play (Button)")]
	[InlineData("More (Button)|Credits (Button)", "CreditsBack (Button)", "CreditsBack (Button)", "Leaderboard (Button)")]
	[InlineData("More (Button)|Leaderboard (Button)", "LeaderboardBack (Button)", "LeaderboardGrid", "Credits (Button)")]
	[InlineData("Options (Button)", "OptionsBack (Button)", "Sound (Button)", "Play (Button)")]
	[InlineData("Options (Button)|Language (Button)", "LanguageBack (Button)", "LanguageGrid", "Sound (Button)")]
	[InlineData("Levelselection (Button)", "LevelselectionBack (Button)", "Scenario1 (Button)", "Tutorial (Button)")]
	[InlineData("Achievments (Button)", "AchievmentsBack (Button)", "AchievmentGrid", "Tutorial (Button)")]
	[InlineData("Tutorial (Button)", "TutorialBack (Button)", "TutorialPage1 (Sprite)", "Play (Button)|TutorialPage2 (Sprite)")]
	public void AMenuButtonShowsItsPageAndBackHidesItAgain(string open, string back, string shown, string hidden) {
		Start();
		Click(open);
		Assert.True(Shown(shown));
		foreach (string name in hidden.Split('|'))
			Assert.False(Shown(name), name);

		Click(back);
		Assert.False(Shown(shown));
		Assert.True(Shown(hidden.Split('|')[0]));
	}

	[Fact]
	public void AnotherTabOpensOnlyOnceTheOpenOneHasTweenedOut() {
		Start();
		Click("Play (Button)");
		// Play's page is open, so for this step its Story button is still shown and the
		// Levelselection page isn't yet.
		Host.Click(GameObject.Find("Levelselection (Button)"));
		Host.Step();
		Assert.True(Shown("Story (Button)"));
		Assert.False(Shown("Scenario1 (Button)"));

		// Half a second later the old tween has ended and the new page has taken its place.
		Host.Run(0.5f);
		Assert.False(Shown("Story (Button)"));
		Assert.True(Shown("Scenario1 (Button)"));
	}

	[Fact]
	public void OptionSwitchesChangeTheOptionsMuteTheSoundsAndShowTheOptionsWhenShown() {
		Start();
		OptionState options = Get<OptionState>();
		AudioSource ambient = GameObject.Find("AmbientSound").audio;
		Assert.True(ambient.isPlaying);

		// Turning all three off mutes the effects, stops the ambient sound, zeroes the UI sound
		// volume and mutes the menu music.
		Click("Options (Button)|Sound (Button)|Music (Button)|Vibration (Button)");
		Assert.False(options.options.sound || options.options.music || options.options.vibration);
		Assert.True(Get<SoundsCollection>().muted);
		Assert.False(ambient.isPlaying);
		Assert.Equal(0f, NGUITools.soundVolume);
		Assert.True(Source("MainMenu").mute);

		Click("OptionsBack (Button)");
		// Changed in code while the page is hidden; reopening must show music on, while sound
		// keeps the off it was clicked to.
		options.SetMusic(true);
		Click("Options (Button)");
		Assert.True(Shown("MusicOn (Sprite)") && !Shown("MusicOff (Sprite)"));
		Assert.True(Shown("SoundOff (Sprite)") && !Shown("SoundOn (Sprite)"));
	}

	[Fact]
	public void ChoosingALanguageRelabelsTheMenuSetsItsFlagAndClosesTheList() {
		Start();
		Click("Options (Button)|Language (Button)");
		Assert.Equal("Flag_German", GameObject.Find("0 German (Button)").GetComponent<LanguageButton>().buttonIcon.spriteName);
		Assert.Equal("Flag_English", GameObject.Find("1 English (Button)").GetComponent<LanguageButton>().buttonIcon.spriteName);
		Assert.Equal("Player", Label("PlayerNameTitle (Label)").text);

		Click("0 German (Button)");
		Assert.False(Shown("LanguageGrid"));
		// The open page is relabelled at once; the main page's Play label is checked after going
		// back.
		Assert.Equal("Spieler", Label("PlayerNameTitle (Label)").text);
		Assert.Equal("Musik", Label("Music (Label)").text);
		Assert.Equal("Flag_German", Get<MainmenuHandler>().languageMenuButtonIcon.spriteName);
		Click("OptionsBack (Button)");
		Assert.Equal("Spielen", Label("Play (Label)").text);
	}

	[Fact]
	public void ALocaFileSkipsItsBlankLinesAndRowsWithoutTheLanguagesColumn() {
		Start();
		// Tab-separated rows under a header naming the languages: the blank line is skipped, and
		// Short lacks an English column, so its key reads <null>.
		Get<LocaHandler>().locaFile = new TextAsset("Loca", "Key\tGerman\tEnglish\n\nShort\tKurz\nPlay\tSpielen\tPlay\n");
		LocaHandler.SetLanguage(SystemLanguage.English);
		Assert.Equal("<null>", LocaHandler.GetTextByKey("Short"));
		Assert.Equal("Play", LocaHandler.GetTextByKey("Play"));
	}

	[Fact]
	public void ANewPlayerNameIsRememberedAndLoadsThatPlayersSavegame() {
		// Written before Start with no prefs file set, so it lives only in memory; entering Anna
		// must load this score.
		PlayerPrefs.SetString("savedgame_Anna", "scenario0-score : 700");
		Start();
		Host.Click(GameObject.Find("PlayerName (Label)"));
		Host.Step();
		Assert.True(Shown("PlayerNameDesc (Label)"));

		Host.Type("Anna\n");
		Host.Step();
		Assert.False(Shown("PlayerNameDesc (Label)"));
		Assert.Equal("Anna", HillrideHandler.playerName);
		Assert.Equal("Anna", PlayerPrefs.GetString("LastPlayerName"));
		Assert.Equal(700, Get<StoryState>().scenarioStates[0].score);

		// An empty entry keeps the current name instead of clearing it.
		Host.Click(GameObject.Find("PlayerName (Label)"));
		Host.Type("\n");
		Host.Step();
		Assert.Equal("Anna", Label("PlayerName (Label)").text);
		Assert.Equal("Anna", HillrideHandler.playerName);
	}

	[Fact]
	public void ResetProfileYesResetsTheStoryAndNoLeavesIt() {
		Start();
		StoryState story = Get<StoryState>();
		foreach (StoryState.ScenarioState state in story.scenarioStates) {
			state.unlocked = true;
			state.score = 10;
			state.hasSouvenir[0] = state.hasSouvenir[2] = true;
		}
		// Only the first scenario is locked, so a reset must unlock it and lock the rest.
		story.scenarioStates[0].unlocked = false;

		Click("Options (Button)|ResetProfile (Button)|No (Button)");
		// No leaves every state as set, so the total stays 40.
		Assert.Equal(40, story.GetTotalscore());

		// ResetProfile is clicked again directly because No leaves the options page open.
		Click("ResetProfile (Button)|Yes (Button)");
		Assert.True(story.scenarioStates[0].unlocked);
		Assert.All(story.scenarioStates.Skip(1), s => Assert.False(s.unlocked));
		Assert.All(story.scenarioStates, s => Assert.True(s.score == 0 && !s.hasSouvenir.Contains(true)));
	}

	[Fact]
	public void LevelselectionShowsEachScenarioAndTheTotalGroupedByThousands() {
		Start();
		StoryState.ScenarioState[] states = Get<StoryState>().scenarioStates;
		states[0].score = 1234000;
		states[0].hasSouvenir[1] = true;
		states[1].unlocked = true;
		states[3].unlocked = true;
		states[3].score = 567;

		Click("Levelselection (Button)");
		// Scenario n is states[n - 1]: the unlocked but unplayed scenario 2 shows 0, the locked
		// scenario 3 an empty score, and 1234000 plus 567 gives the total 1.234.567.
		Assert.Equal(new[] { "1.234.000", "0", "", "567" }, new[] { 1, 2, 3, 4 }.Select(n => Label("Scenario" + n + "Score (Label)").text));
		Assert.Equal("1.234.567", Label("TotalScore (Label)").text);
		Assert.True(Shown("Scenario3Locked (Sprite)") && !Shown("Scenario3Unlocked (Sprite)"));
		Assert.True(Shown("Scenario4Unlocked (Sprite)") && !Shown("Scenario4Locked (Sprite)"));
		Assert.True(Shown("Scenario1Souvenir2Found (Sprite)") && !Shown("Scenario1Souvenir2Missing (Sprite)"));
		Assert.True(Shown("Scenario1Souvenir1Missing (Sprite)") && !Shown("Scenario1Souvenir1Found (Sprite)"));

		Click("LevelselectionBack (Button)");
		// Unlocked while the page is closed; reopening must rebuild the locks from the state.
		states[2].unlocked = true;
		Click("Levelselection (Button)");
		Assert.True(Shown("Scenario3Unlocked (Sprite)") && !Shown("Scenario3Locked (Sprite)"));
		Assert.True(Shown("Scenario1Souvenir2Found (Sprite)") && !Shown("Scenario1Souvenir2Missing (Sprite)"));
	}

	[Fact]
	public void AchievmentsMenuShowsEachAchievmentDoneOrLocked() {
		Start();
		Click("Achievments (Button)");
		Assert.Equal(6, GameObject.Find("AchievmentGrid").transform.childCount);
		Assert.Equal("Achievment_Locked", GameObject.Find("0 - Coins").GetComponent<AchievmentItem>().icon.spriteName);

		Click("AchievmentsBack (Button)");
		// Marked done while closed; reopened, the coin item shows its own icon and white text, the
		// locked canister item the lock icon and grey text.
		Get<AchievmentState>().achievments[0].done = true;
		Click("Achievments (Button)");
		AchievmentItem coins = GameObject.Find("0 - Coins").GetComponent<AchievmentItem>();
		AchievmentItem canisters = GameObject.Find("1 - Canisters").GetComponent<AchievmentItem>();
		Assert.Equal(new[] { "Coin collector", "Collected 100 coins", "Achievment_Coins" }, new[] { coins.title.text, coins.description.text, coins.icon.spriteName });
		Assert.Equal(new[] { "Fill her up", "Collect 10 canisters", "Achievment_Locked" }, new[] { canisters.title.text, canisters.description.text, canisters.icon.spriteName });
		Assert.Equal(Color.white, coins.description.color);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), canisters.title.color);
	}

	[Fact]
	public void LeaderboardListsTheBestScoresBestFirstAndRebuildsOnOpening() {
		Start();
		GameCenterStart.Instance.Scores = new Dictionary<string, long> { { "Anna", 1200 }, { "Ben", 35000 } };
		Click("More (Button)|Leaderboard (Button)");
		Assert.Equal(new[] { "Ben 35.000", "Anna 1.200" }, Leaderboard());

		Click("LeaderboardBack (Button)");
		// Back returns to the More page, so Leaderboard is clicked directly; the new score shows
		// only because opening rebuilds the list.
		GameCenterStart.Instance.ReportHighScore(40000);
		Click("Leaderboard (Button)");
		Assert.Equal(new[] { "sunny 40.000", "Ben 35.000", "Anna 1.200" }, Leaderboard());
	}

	static string[] Leaderboard() {
		return GameObject.Find("LeaderboardGrid").GetComponentsInChildren<LadderboardItem>().Select(i => i.playerName.text + " " + i.score.text).ToArray();
	}

	[Fact]
	public void MainmenuMusicPlaysAndANewMusicFadesItOut() {
		Start();
		Host.Run(1);
		AudioSource menu = Source("MainMenu");
		Assert.True(menu.isPlaying && menu.volume > 0);

		Get<MusicCollection>().PlayMusic(MusicCollection.MusicType.Level1);
		// Half a second into the change the old music is still audible; three seconds later its
		// source is gone and the new music plays.
		Host.Run(0.5f);
		Assert.True(menu.volume > 0);
		Host.Run(3);
		Assert.True(menu == null);
		Assert.True(Source("Level1").isPlaying && Source("Level1").volume > 0);
	}

	[Theory]
	[InlineData(RuntimePlatform.WindowsPlayer, "PC", 768, 768)]
	[InlineData(RuntimePlatform.IPhonePlayer, "iPhone4,1", 640, 320)]
	[InlineData(RuntimePlatform.IPhonePlayer, "iPhone5,1", 640, 640)]
	[InlineData(RuntimePlatform.IPhonePlayer, "iPad3,1", 1536, 768)]
	[InlineData(RuntimePlatform.Android, "Nexus 7", 800, 800)]
	public void ThePlatformKeepsItsButtonsEffectsAndResolution(RuntimePlatform platform, string model, int height, int heightAfter) {
		// Each row sets a 4:3 screen of the given height and expects the height left after start:
		// the iPhone4,1 screen of 853 by 640 ends 320 high, the PC keeps 768. Mobile platforms
		// lose the camera's post effects and gain More Games; none shows Game Center.
		bool mobile = platform != RuntimePlatform.WindowsPlayer;
		Host.platform = platform;
		Host.deviceModel = model;
		Host.SetScreen(height * 4 / 3, height);
		Start();
		Assert.False(Shown("GameCenter (Button)"));
		Assert.Equal(!mobile, GameObject.Find("Camera").GetComponent<PostEffectsBase>().enabled);
		Assert.Equal(heightAfter, Screen.height);
		PlatformSpec spec = Get<PlatformSpec>();
		Assert.Equal("Transparent/Diffuse", spec.TransparentMaterials[0].shader.name);
		Assert.Equal("Transparent/Cutout/Diffuse", spec.CutoutMaterials[0].shader.name);
		Click("More (Button)");
		Assert.Equal(mobile, Shown("MoreGames (Button)"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheDebugPanelShowsItsTextsAndPTogglesItOnlyInDebugMode(bool debug) {
		HillrideDebugMode.isDebug = debug;
		Start();
		ScenarioDebugLabel label = Get<ScenarioDebugLabel>();
		label.SetText("Fps", "60");
		Assert.Equal(debug, Shown("Debug (Panel)"));
		// SetText writes the key, a colon, a newline, the value and a newline, whether or not the
		// panel is shown.
		Assert.Equal("Fps:\n60\n", label.textLabel.text);

		// After the first P the panel is hidden in either mode; the second brings it back only in
		// debug mode.
		Host.PressKey(KeyCode.P);
		Host.Step();
		Assert.False(Shown("Debug (Panel)"));
		Host.PressKey(KeyCode.P);
		Host.Step();
		Assert.Equal(debug, Shown("Debug (Panel)"));
	}

	[Fact]
	public void ATabmenuIgnoresAMissingButtonAndFindsTheButtonAndTweensInItsObjectsChildren() {
		// A hand-built tabmenu: a panel whose child page has the longer tween, and a tab whose
		// button sits on a child object and tweens the panel with its children.
		GameObject panel = new GameObject("Panel"), page = new GameObject("Page"), tab = new GameObject("Tab"), button = new GameObject("Tab (Button)");
		panel.AddComponent<UITweener>().duration = 0.25f;
		page.transform.parent = panel.transform;
		page.AddComponent<UITweener>().duration = 0.5f;		// the longest tween sits on a child of the tween target
		button.transform.parent = tab.transform;
		button.AddComponent<UIButton>();
		UIButtonTween tween = button.AddComponent<UIButtonTween>();
		tween.tweenTarget = panel;
		tween.includeChildren = true;
		HUD_Tabmenu menu = new GameObject("Tabmenu").AddComponent<HUD_Tabmenu>();
		// The null first entry must be skipped, and tab 1 opens on start.
		menu.buttons = new[] { null, tab };
		menu.activeButtonOnStart = 1;
		menu.disableTweenTargetsOnStart = true;
		SelectionReceiver receiver = new GameObject("Receiver").AddComponent<SelectionReceiver>();
		menu.eventReceiver = receiver.gameObject;
		menu.callOnNewSelection = "OnNewSelection";
		Host.Run(1);
		Assert.True(panel.activeSelf);

		// Deactivating the only open tab hides its panel and leaves no selection.
		menu.DeactivateMenupoint(1);
		Host.Run(1);
		Assert.False(panel.activeSelf);
		Assert.Empty(menu.GetSelectedIndices());

		Host.Click(button);		// none is active: it opens at once and the receiver is told
		Host.Run(1);
		Assert.True(panel.activeSelf);
		Assert.Equal(1, receiver.selections);
	}
}

/// <summary>Counts the new selections a tabmenu tells.</summary>
public class SelectionReceiver : MonoBehaviour {
	/// <summary>
	/// Counts each OnNewSelection call the tabmenu makes through the method name set in
	/// callOnNewSelection.
	/// </summary>
	public int selections;
	void OnNewSelection() { selections++; }
}
