/*
 * Moves game progress between the scene's StoryState, OptionState and AchievmentState components
 * and PlayerPrefs, with SavedGameFile as the key/value buffer. Loading reads the player's savegame
 * entry into a Savegame snapshot and copies it into the components; saving builds a snapshot from
 * the components and writes it key by key. Both paths also move GameCenterStart.Instance's
 * leaderboard scores through a second PlayerPrefs entry. SavedGameFile has a single shared map, so
 * each path loads or clears it before switching entries. Loading runs in Awake, and saving runs on
 * quit and when an organize flag asks for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Savegame
{
	/// <summary>
	/// Fixed at four scenarios; the loops below assume this count and three souvenirs each.
	/// </summary>
	public StoryState.ScenarioState[]	scenarioStates = new StoryState.ScenarioState[4];
	public OptionState.Options			options = new OptionState.Options();
	public AchievmentState.Item[]		achievmentStates;
}

public class SavegameHandler : MonoBehaviour
{
	[Serializable]
	public class Organize
	{
		public bool saveGame;
		public bool deleteSavegameInMemory;
	}

	public IndestructibleDominatingGameObject	indestDomiGameObject;
	public StoryState							storyState;
	public OptionState							optionState;
	public AchievmentState						achievmentState;
	public Organize								organize = new Organize();

	/// <summary>
	/// Used both to write and to parse achievement dates, so saved dates keep only minute
	/// precision.
	/// </summary>
	[NonSerialized]
	public string								datetimeFormatString = "yyyy-MM-dd HH:mm";
	
	
	
	void Awake()
	{
		// The player name must be loaded first, since it names the savegame entry.
		HillrideHandler.LoadPlayerName();
		LoadSavegame();
	}

	void Update()
	{
		ControlEventFlags();
	}
	
	void OnApplicationQuit()
	{
		SaveSavegame();
	}
	
	public void LoadSavegame()
	{
		SavedGameFile.Load("savedgame_" + HillrideHandler.playerName);
		
		Savegame savegame = GetSavegameFromMemory();

		SetStoryStateFromSavegame(savegame);
		SetOptionsFromSavegame(savegame);
		SetAchievmentsFromSavegame(savegame);

		// This Load clears the savegame keys, so it must come after the snapshot above is built
		// and applied.
		SavedGameFile.Load("LeaderBoard");
		Dictionary<string, string> dict = SavedGameFile.GetDictionary();
		
		Dictionary<string, long> dictNew = new Dictionary<string, long>();
		
		foreach (KeyValuePair<string, string> kp in dict)
			dictNew[kp.Key] = Convert.ToInt64(kp.Value);
		
		GameCenterStart.Instance.Scores = dictNew;
	}

	public void SaveSavegame()
	{
		// Starting from an empty map keeps earlier keys, such as leaderboard scores, out of the
		// savegame entry.
		SavedGameFile.DeleteAll();
		
		Savegame savegame = GetSavegameFromGameStates();
		for (int i = 0; i < 4; i++)
			SaveScenarioState(savegame.scenarioStates[i], i);
		
		SaveOptions(savegame);
		SaveAchievments(savegame);
		
		SavedGameFile.Save("savedgame_" + HillrideHandler.playerName);
		
		// Cleared again so the leaderboard entry holds only scores.
		SavedGameFile.DeleteAll();
		Dictionary<string, long> dict = GameCenterStart.Instance.Scores;
		foreach (KeyValuePair<string, long> kp in dict)
			SavedGameFile.SetString(kp.Key, kp.Value.ToString());
		
		SavedGameFile.Save("LeaderBoard");
		
		// Writes both entries out, and the final DeleteAll leaves the shared map empty.
		PlayerPrefs.Save();
		SavedGameFile.DeleteAll();
	}

	public void DeleteSavegameInMemory()
	{
		SavedGameFile.Load("savedgame_" + HillrideHandler.playerName);
		for (int i = 0; i < 4; i++)
		{
			string prefix = "scenario" + i + "-";
			
			SavedGameFile.DeleteKey(prefix + "unlocked");

			for (int j = 0; j < 3; j++)
				SavedGameFile.DeleteKey(prefix + "hasSouvenirLevel" + j);
			
			SavedGameFile.DeleteKey(prefix + "score");
		}
		// Removed keys read back as false and 0, so the scenarios lose their progress while
		// scenario 0 stays unlocked; PlayerPrefs keeps the old data until the next SaveSavegame
		// writes the reset state.
		SetStoryStateFromSavegame(GetSavegameFromMemory());
	}

	



	
	private void ControlEventFlags()
	{
		if (organize.deleteSavegameInMemory)
		{
			DeleteSavegameInMemory();
			organize.deleteSavegameInMemory = false;
		}

		if (organize.saveGame)
		{
			SaveSavegame();
			organize.saveGame = false;
		}
	}

	private Savegame GetSavegameFromMemory()
	{
		Savegame savegame = new Savegame();

		for (int i = 0; i < 4; i++)
			savegame.scenarioStates[i] = GetScenarioStateFromMemory(i);

		savegame.options = GetOptionsFromMemory();

		// Achievments...
		AchievmentList.Kind[] list = Enum.GetValues(typeof(AchievmentList.Kind)) as AchievmentList.Kind[];
		savegame.achievmentStates = new AchievmentState.Item[list.Length];
		for (int i = 0; i < achievmentState.achievments.Length; i++)
			savegame.achievmentStates[i] = GetAchievmentStateFromMemory(list[i]);

		return savegame;
	}

	private Savegame GetSavegameFromGameStates()
	{
		Savegame savegame = new Savegame();

		for (int i = 0; i < 4; i++)
		{
			StoryState.ScenarioState scenarioState = new StoryState.ScenarioState();
			for (int j = 0; j < 3; j++)
				scenarioState.hasSouvenir[j] = storyState.scenarioStates[i].hasSouvenir[j];
			
			scenarioState.score = storyState.scenarioStates[i].score;
			scenarioState.unlocked = storyState.scenarioStates[i].unlocked;

			savegame.scenarioStates[i] = scenarioState;
		}

		savegame.options = optionState.options;

		// Achievments...
		int achievmentAmount = achievmentState.achievments.Length;
		savegame.achievmentStates = new AchievmentState.Item[achievmentAmount];
		for (int i = 0; i < achievmentState.achievments.Length; i++)
			savegame.achievmentStates[i] = achievmentState.achievments[i];

		return savegame;
	}

	private void SetStoryStateFromSavegame(Savegame savegame)
	{
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 3; j++)
				storyState.scenarioStates[i].hasSouvenir[j] = savegame.scenarioStates[i].hasSouvenir[j];

			storyState.scenarioStates[i].score = savegame.scenarioStates[i].score;

			// All new games start from first scenario, all others have to be unlocked!
			if (i == 0)
				storyState.scenarioStates[i].unlocked = true;
			else
				storyState.scenarioStates[i].unlocked = savegame.scenarioStates[i].unlocked;
		}
	}

	private void SetAchievmentsFromSavegame(Savegame savegame)
	{
		int achievmentAmount = achievmentState.achievments.Length;
		// Indexes the snapshot by the component's count, so the snapshot needs at least that many
		// items.
		for (int j = 0; j < achievmentAmount; j++)
			achievmentState.achievments[j] = savegame.achievmentStates[j];
	}

	private void SetOptionsFromSavegame(Savegame savegame)
	{
		optionState.options = savegame.options;
		optionState.TriggerAnOptionUpdate(true);
	}
	
	private void SaveScenarioState(StoryState.ScenarioState scenarioState, int scenarioIndex)
	{
		// Keys look like scenario2-unlocked, scenario2-hasSouvenirLevel0 and scenario2-score, the
		// same names the loader reads.
		string prefix = "scenario" + scenarioIndex + "-";

		SetSaveVariable(prefix + "unlocked", scenarioState.unlocked);
		
		for (int i = 0; i < 3; i++)
			SetSaveVariable(prefix + "hasSouvenirLevel" + i, scenarioState.hasSouvenir[i]);
		
		SavedGameFile.SetInt(prefix + "score", scenarioState.score);
	}

	private void SaveAchievments(Savegame savegame)
	{
		string prefix = "achievments - ";
		
		int achievmentAmount = savegame.achievmentStates.Length;
		
		for (int i = 0; i < achievmentAmount; i++)
		{
			// The kind name is joined straight to the field name, so a key is the prefix, the
			// kind, then done, collectCount or date.
			string kindPrefix = prefix + savegame.achievmentStates[i].kind.ToString();
			
			SetSaveVariable(kindPrefix + "done", savegame.achievmentStates[i].done);
			SavedGameFile.SetInt(kindPrefix + "collectCount", savegame.achievmentStates[i].collectCount);
			SetSaveVariable(kindPrefix + "date", savegame.achievmentStates[i].date);
		}
	}
	
	private void SaveOptions(Savegame savegame)
	{
		string prefix = "options - ";
		
		SetSaveVariable(prefix + "sound", savegame.options.sound);
		SetSaveVariable(prefix + "music", savegame.options.music);
		SetSaveVariable(prefix + "vibration", savegame.options.vibration);
		// Language is stored by its enum name and read back by name.
		SavedGameFile.SetString(prefix + "language", savegame.options.language.ToString());
	}


	private AchievmentState.Item GetAchievmentStateFromMemory(AchievmentList.Kind kind)
	{
		AchievmentState.Item ach = new AchievmentState.Item();
		string prefix = "achievments - " + kind.ToString();
		
		ach.kind = kind;
		GetSaveVariable(ref ach.done, prefix + "done");
		GetSaveVariable(ref ach.collectCount, prefix + "collectCount");
		GetSaveVariable(ref ach.date, prefix + "date");
		
		return ach;
	}
	
	private OptionState.Options GetOptionsFromMemory()
	{
		OptionState.Options options = new OptionState.Options();
		string prefix = "options - ";
		
		// Sound, music and vibration default to on when never saved; language defaults to the
		// system language.
		GetSaveVariable(ref options.sound, prefix + "sound", true);
		GetSaveVariable(ref options.music, prefix + "music", true);
		GetSaveVariable(ref options.vibration, prefix + "vibration", true);
		GetSaveVariable(ref options.language, prefix + "language");
		
		return options;
	}

	private StoryState.ScenarioState GetScenarioStateFromMemory(int scenarioIndex)
	{
		StoryState.ScenarioState scenarioState = new StoryState.ScenarioState();
		string prefix = "scenario" + scenarioIndex + "-";
		
		GetSaveVariable(ref scenarioState.unlocked, prefix + "unlocked");
		for (int i = 0; i < 3; i++)
			GetSaveVariable(ref scenarioState.hasSouvenir[i], prefix + "hasSouvenirLevel" + i);
		GetSaveVariable(ref scenarioState.score, prefix + "score");
		
		return scenarioState;
	}

	/// <summary>
	/// A missing key and unparsable text both yield valueOnNoKeyFound.
	/// </summary>
	private void GetSaveVariable(ref bool dest, string key, bool valueOnNoKeyFound = false)
	{
		try
		{
			if (SavedGameFile.HasKey(key))
				dest = Convert.ToBoolean(SavedGameFile.GetString(key));
			else
				dest = valueOnNoKeyFound;
		}
		catch
		{
			dest = valueOnNoKeyFound;
		}
	}

	/// <summary>
	/// A missing or unparsable date becomes the current time.
	/// </summary>
	private void GetSaveVariable(ref DateTime dest, string key)
	{
		try
		{
			if (SavedGameFile.HasKey(key))
				dest = DateTime.ParseExact(SavedGameFile.GetString(key), datetimeFormatString, System.Globalization.CultureInfo.CurrentCulture);
			else
				dest = DateTime.Now;
		}
		catch
		{
			dest = DateTime.Now;
		}
	}
	
	private void GetSaveVariable(ref SystemLanguage dest, string key)
	{
		if (SavedGameFile.HasKey(key))
			dest = Global.GetEnumValueByString<SystemLanguage>(SavedGameFile.GetString(key));
		else
			dest = Application.systemLanguage;
	}
	
	/// <summary>
	/// Unlike the bool and date readers, there is no try here, so a present but non-numeric value
	/// throws from SavedGameFile.GetInt.
	/// </summary>
	private void GetSaveVariable(ref int dest, string key)
	{
		if (SavedGameFile.HasKey(key))
			dest = SavedGameFile.GetInt(key);
		else
			dest = 0;
	}
	
	private void GetSaveVariable(ref float dest, string key)
	{
		if (SavedGameFile.HasKey(key))
			dest = SavedGameFile.GetFloat(key);
		else
			dest = 0.0f;
	}

	private void SetSaveVariable(string key, bool value)
	{
		// Stores True or False, which Convert.ToBoolean reads back.
		SavedGameFile.SetString(key, Convert.ToString(value));
	}

	private void SetSaveVariable(string key, DateTime value)
	{
		// Written in the same format the DateTime reader parses with ParseExact.
		SavedGameFile.SetString(key, value.ToString(datetimeFormatString));
	}
}
