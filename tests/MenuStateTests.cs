/*
 * Checks the state behind the menus: the per-player savegame in PlayerPrefs and its round trip
 * across a quit and a fresh start, the fallbacks for saved values that don't parse, the
 * leaderboard's order, and which audio sources jingles, music and sound effects leave on the
 * Hillride object. Restart drives the round trip, and the helpers come from MenuTests through the
 * static using.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuTests;

/// <summary>The game state the menus rest on: the savegame across starts and players, the leaderboard, music and sounds.</summary>
[Collection("Engine")]
public class MenuStateTests : IDisposable {
	/// <summary>
	/// A new temp file name for each test instance, so no savegame leaks between tests or runs;
	/// Dispose deletes it.
	/// </summary>
	readonly string prefs = Path.Combine(Path.GetTempPath(), "Hillride-" + Guid.NewGuid() + ".prefs");

	public MenuStateTests() {
		Host.Reset();
		HillrideHandler.playerName = "sunny";
	}

	public void Dispose() {
		File.Delete(prefs);
		HillrideHandler.playerName = "sunny";
	}

	/// <summary>Quits (the savegame is written) and starts the game again from the same prefs file, on a German device.</summary>
	void Restart() {
		// Quit is sent only once a prefs file is set: it broadcasts OnApplicationQuit, then
		// PlayerPrefs.Save writes every key to that file for the next start to read.
		if (Host.playerPrefsPath != null)
			Application.Quit();
		Host.Reset();
		HillrideHandler.playerName = "sunny";
		Host.systemLanguage = SystemLanguage.German;
		// PlayerPrefs reloads whenever this path differs from the one it last loaded, so the next
		// read comes from the file just written.
		Host.playerPrefsPath = prefs;
		Start();
	}

	[Fact]
	public void QuitWritesTheSavegameAndTheNextStartReadsItBack() {
		Restart();
		StoryState story = Get<StoryState>();
		story.scenarioStates[1].unlocked = true;
		story.scenarioStates[0].hasSouvenir[2] = true;
		story.scenarioStates[0].score = 1234;
		Get<AchievmentState>().achievments[3].done = true;
		GameCenterStart.Instance.ReportHighScore(1234);
		Click("Options (Button)|Music (Button)|Language (Button)|1 English (Button)");

		Restart();
		story = Get<StoryState>();
		Assert.True(story.scenarioStates[1].unlocked && story.scenarioStates[0].hasSouvenir[2]);
		Assert.Equal(1234, story.scenarioStates[0].score);
		Assert.True(Get<AchievmentState>().achievments[3].done);
		Assert.Equal(1234, GameCenterStart.Instance.Scores["sunny"]);
		Assert.False(Get<OptionState>().options.music);
		Assert.True(Source("MainMenu").mute);
		// English was chosen before the restart, so the saved language wins over the German the
		// device reports.
		Assert.Equal("Player", Label("PlayerNameTitle (Label)").text);
	}

	[Fact]
	public void EachPlayerHasOwnSavegameAndTheNextStartIsAsTheLastPlayer() {
		Restart();
		Get<StoryState>().scenarioStates[0].score = 1234;
		Restart();
		EnterName("Anna");
		Assert.Equal(0, Get<StoryState>().scenarioStates[0].score);
		Get<StoryState>().scenarioStates[0].score = 99;

		Restart();
		Assert.Equal("Anna", Label("PlayerName (Label)").text);
		Assert.Equal(99, Get<StoryState>().scenarioStates[0].score);
		EnterName("sunny");
		Assert.Equal(1234, Get<StoryState>().scenarioStates[0].score);
	}

	static void EnterName(string name) {
		Host.Click(GameObject.Find("PlayerName (Label)"));
		Host.Type(name + "\n");
		Host.Step();
	}

	[Fact]
	public void SavedValuesThatDoNotParseFallBackAsTheCodeSays() {
		// Malformed entries: a sound of yes and a music of 0 both leave the option on, an unlock
		// of 1 stays locked, and an unparsable date becomes the present.
		PlayerPrefs.SetString("savedgame_sunny", "options - sound : yes ; options - music : 0 ; scenario1-unlocked : 1"
			+ " ; achievments - Coinsdone : True ; achievments - Coinsdate : yesterday");
		Start();
		Assert.True(Get<OptionState>().options.sound && Get<OptionState>().options.music);
		Assert.False(Get<StoryState>().scenarioStates[1].unlocked);
		AchievmentState.Item coins = Get<AchievmentState>().achievments[0];
		Assert.True(coins.done);
		Assert.InRange((DateTime.Now - coins.date).TotalMinutes, 0, 1);
	}

	[Fact]
	public void TheLeaderboardKeepsEachPlayersBestScoreBestFirst() {
		GameCenterStart board = GameCenterStart.Instance;
		board.Scores = new Dictionary<string, long> { { "Ben", 700 } };
		board.ReportHighScore(500);
		board.ReportHighScore(300);
		HillrideHandler.playerName = "Anna";
		board.ReportHighScore(1900);
		// sunny's later 300 doesn't replace the 500, and thousands are grouped with dots, so 1900
		// reads 1.900.
		Assert.Equal(new[] { "Anna 1.900", "Ben 700", "sunny 500" }, board.GetScores().Select(s => s.userName + " " + s.scoreText));
	}

	[Fact]
	public void AJinglePlaysOnceAndThenTheMusicBeforeIt() {
		Start();
		Get<MusicCollection>().PlayJingle(MusicCollection.MusicType.EndScreen);
		Host.Run(1);
		Assert.True(Source("EndScreen").isPlaying);
		Assert.Null(Source("MainMenu"));

		// Five seconds in, the jingle's source is gone and the menu music plays again.
		Host.Run(4);
		Assert.Null(Source("EndScreen"));
		Assert.True(Source("MainMenu").isPlaying);
	}

	[Fact]
	public void ASoundEffectPlaysItsClipUnlessMuted() {
		Start();
		SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.Canister);
		Assert.True(Source("Canister").isPlaying);
		Assert.Null(Source("Coin"));

		Get<SoundsCollection>().SetOption(false);
		SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.Coin);
		Assert.Null(Source("Coin"));
	}
}
