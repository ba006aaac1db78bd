/*
 * Receives the main menu's button messages and switches between panels by hiding and showing
 * HUD_ButtonGroup sets and HUD_Tabmenu entries; most back handlers undo what the matching open
 * handler hid. Game actions go to objects found in the scene at call time. StoryHandler starts
 * modes, OptionState stores sound, music, vibration and language, LeaderboardMenu loads scores,
 * and HillrideHandler resets the profile. SavegameHandler reloads after the player name changes.
 * Start and Update keep a description label visible only while the player name input is selected.
 */
using UnityEngine;

public class MainmenuHandler : MonoBehaviour {
	
	//-------------------------------------------------------------------------
	// Public members
	//-------------------------------------------------------------------------
	public HUD_ButtonGroup 	exitHelpGroup				= null;
	public HUD_ButtonGroup 	mainmenuGroup				= null;
	public HUD_ButtonGroup 	moreGroup					= null;
	public HUD_Tabmenu		playTabmenu					= null;
	public LevelselectionHandler  levelselectionHandler		= null;
	public HUD_ButtonGroup	optionGroup					= null;
	public HUD_Tabmenu		moreTabmenu					= null;
	/// <summary>
	/// Closed from code after a language is picked, by the same path that its own trigger uses.
	/// </summary>
	public HUD_TabCloser	languagemenuTabCloser		= null;
	public ActivatorButton	soundButton					= null;
	public ActivatorButton	musicButton					= null;
	public ActivatorButton	vibrationButton				= null;
	public Tutorialmenu		tutorialmenu				= null;
	public HUD_Tabmenu		tutorialTabmenu				= null;
	/// <summary>
	/// Shows the flag of the current language and is refreshed after each language change.
	/// </summary>
	public UISprite			languageMenuButtonIcon		= null;
	
	public UILabel			playerNameButtonLabel		= null;
	/// <summary>
	/// Start looks this object up by name and replaces any assigned value. When no active object
	/// has that name it stays null, and Update then does not track the input's focus.
	/// </summary>
	public GameObject		playerNameDescLabel			= null;
	
	//-------------------------------------------------------------------------
	// Private members
	//-------------------------------------------------------------------------
	private bool tutorialWasCalledByStoryHandler	= false;
	private UIInput playerNameButtonInput			= null;
	/// <summary>
	/// The last known selection state of the name input, so Update changes the label only when that
	/// state changes.
	/// </summary>
	private bool playerNameButtonLabelActive		= true;
	
	//-------------------------------------------------------------------------
	public void Start() {
		
		// Starts the main menu music when the scene has a MusicCollection.
		MusicCollection musicHandler = FindObjectOfType(typeof(MusicCollection)) as MusicCollection;
		
		if(musicHandler != null) {
			musicHandler.PlayMusic(MusicCollection.MusicType.MainMenu);
		}
		
		// Get the player name input and the according description label
		playerNameButtonInput 	= playerNameButtonLabel.GetComponent<UIInput>();
		playerNameButtonLabel.text	= HillrideHandler.playerName;
		playerNameDescLabel		= GameObject.Find("PlayerNameDesc (Label)");
		
		// Hidden at first to match an input that is not selected, and the flag is set to false so
		// that the first selection shows the label.
		if(playerNameDescLabel != null) {
			playerNameDescLabel.SetActive(false);
			playerNameButtonLabelActive = false;
		}
		
	} // Start
	
	//-------------------------------------------------------------------------
	public void Update() {
		
		// Example: when the input gains focus, selected becomes true, which differs from the
		// stored false, so the label appears; it is hidden again when focus is lost.
		if(playerNameDescLabel != null && playerNameButtonInput.selected != playerNameButtonLabelActive) {
			playerNameButtonLabelActive = playerNameButtonInput.selected;
			playerNameDescLabel.SetActive(playerNameButtonLabelActive);
		}
		
	} // Update
	
	//-------------------------------------------------------------------------
	public void DisplayTutorial() {
		
		// Set before OnTutorialButtonClick so the menu groups are left alone, and later read by
		// the tutorial's back button to return control to StoryHandler; entry 0 of the tutorial
		// tab is opened here instead of by a click.
		tutorialWasCalledByStoryHandler = true;
		tutorialTabmenu.ActivateMenupoint(0);
		OnTutorialButtonClick();
		
	} // DisplayTutorial
	
	//-------------------------------------------------------------------------
	public void OnScenario1ButtonClick() {
		
		StoryState storyState = FindObjectOfType(typeof(StoryState)) as StoryState;

		// A locked scenario ignores the click; the index is the scenario number minus one, and a
		// StoryState must exist in the scene.
		if(storyState.scenarioStates[0].unlocked) {
			StartStoryMode(StoryHandler.StoryModeKind.scenario1);
		}
	} // OnScenario1ButtonClick
	
	//-------------------------------------------------------------------------
	public void OnScenario2ButtonClick() {
		
		StoryState storyState = FindObjectOfType(typeof(StoryState)) as StoryState;
		
		if(storyState.scenarioStates[1].unlocked) {
			StartStoryMode(StoryHandler.StoryModeKind.scenario2);
		}
	} // OnScenario2ButtonClick
	
	//-------------------------------------------------------------------------
	public void OnScenario3ButtonClick() {

		StoryState storyState = FindObjectOfType(typeof(StoryState)) as StoryState;
		
		if(storyState.scenarioStates[2].unlocked) {
			StartStoryMode(StoryHandler.StoryModeKind.scenario3);
		}	
	} // OnScenario3ButtonClick
	
	//-------------------------------------------------------------------------
	public void OnScenario4ButtonClick() {

		StoryState storyState = FindObjectOfType(typeof(StoryState)) as StoryState;
		
		if(storyState.scenarioStates[3].unlocked) {
			StartStoryMode(StoryHandler.StoryModeKind.scenario4);
		}
		
	} // OnScenario4ButtonClick
	
	//-------------------------------------------------------------------------
	public void OnStoryButtonClick() {

		StartStoryMode(StoryHandler.StoryModeKind.story);

	} // OnStoryButtonClick
	
	//-------------------------------------------------------------------------
	public void OnCloseButtonClick() {
		
		UnityEngine.Application.Quit();
		
	} // OnCloseButtonClick
	
	//-------------------------------------------------------------------------
	public void OnLevelselectionButtonClick() {
		
		// Hides the exit and help buttons while level selection is open, and refreshes its lock,
		// souvenir and score display each time it opens.
		exitHelpGroup.DeactivateButtons();
		levelselectionHandler.UpdateLevelselectionStates();
		
	} // OnLevelselectionButtonClick
	
	//-------------------------------------------------------------------------
	public void OnLevelselectionBackButtonClick() {
		
		exitHelpGroup.ActivateButtons();
		
	} // OnLevelselectionBackButtonClick
	
	//-------------------------------------------------------------------------
	public void OnEndlessModeButtonClick() {

		StartStoryMode(StoryHandler.StoryModeKind.endless);
	} // OnEndlessModeButtonClick
	
	//-------------------------------------------------------------------------
	public void OnMoreGamesButtonClick() {
	} // OnMoreGamesButtonClick
	
	//-------------------------------------------------------------------------
	public void OnPlayerNameButtonClick() {
	} // OnPlayerNameButtonClick
	
	//-------------------------------------------------------------------------
	public void OnPlayernameEnter() {
		
		// An empty entry is rejected by restoring the current name; a new name is stored under
		// LastPlayerName, written out at once, and then the savegame is reloaded.
		if(playerNameButtonLabel.text.Length > 0) {
			// An unchanged name skips both the save and the reload.
			if(HillrideHandler.playerName != playerNameButtonLabel.text) {
				HillrideHandler.playerName = playerNameButtonLabel.text;
				
				PlayerPrefs.SetString("LastPlayerName", HillrideHandler.playerName);
				PlayerPrefs.Save();
				// Now reset the character states
				SavegameHandler savegameHandler = FindObjectOfType(typeof(SavegameHandler)) as SavegameHandler;
				
				if(savegameHandler != null) {
					savegameHandler.LoadSavegame();
				}
				
			}
		} else {
			playerNameButtonLabel.text = HillrideHandler.playerName;
		}
		
	} // OnPlayernameEnter
	
	//-------------------------------------------------------------------------
	public void OnMoreButtonClick() {
		
		// Opening the more panel also forces every play tab entry closed, so none stays visible
		// behind it.
		mainmenuGroup.DeactivateButtons();
		exitHelpGroup.DeactivateButtons();
		playTabmenu.DeactivateAllMenupoints();
		moreGroup.ActivateButtons();
		
	} // OnMoreButtonClick
	
	//-------------------------------------------------------------------------
	public void OnMoreBackButtonClick() {
		
		// The play tab entries are not opened again here, so the play tab comes back closed.
		moreGroup.DeactivateButtons();
		mainmenuGroup.ActivateButtons();
		exitHelpGroup.ActivateButtons();
		
	} // OnMoreBackButtonClick
	
	//-------------------------------------------------------------------------
	public void OnOptionButtonClick() {
		
		// Hides the three main groups; OnOptionBackButtonClick later restores exitHelpGroup and
		// mainmenuGroup but not moreGroup.
		exitHelpGroup.DeactivateButtons();
		mainmenuGroup.DeactivateButtons();
		moreGroup.DeactivateButtons();
		
		optionGroup.ActivateButtons();
		
	} // OnOptionButtonClick
	
	//-------------------------------------------------------------------------
	public void OnOptionBackButtonClick() {
		
		optionGroup.DeactivateButtons();
		
		exitHelpGroup.ActivateButtons();
		mainmenuGroup.ActivateButtons();
		
	} // OnOptionBackButtonClick
	
	//-------------------------------------------------------------------------
	public void OnLanguageButtonClick() {
		
		// The option buttons stay hidden while the language list is open; either
		// OnLanguageItemClick or OnLanguageBackButtonClick shows them again.
		optionGroup.DeactivateButtons();
		
	} // OnLanguageButtonClick
	
	//-------------------------------------------------------------------------
	public void OnLanguageBackButtonClick() {
		
		optionGroup.ActivateButtons();
	} // OnLanguageBackButtonClick
	
	//-------------------------------------------------------------------------
	public void OnLanguageItemClick(SystemLanguage newLanguage) {

		// Restores the option buttons and closes the language tab through its closer, which also
		// notifies the closer's own eventReceiver, unless that closer is ignoring triggers.
		optionGroup.ActivateButtons();
		languagemenuTabCloser.OnTabClose();		
		
		// The language is stored only when an OptionState exists, but the icon is refreshed either
		// way.
		OptionState optionState = FindObjectOfType(typeof(OptionState)) as OptionState;
		
		if(optionState != null) {
			optionState.SetLanguage(newLanguage);
		}
		
		UpdateLanguageMenuButtonIcon();
	} // OnLanguageItemClick
	
	//-------------------------------------------------------------------------
	public void OnResetProfileButtonClick() {
		
		// Hides the option buttons while the reset confirmation is shown; both the Yes and the No
		// handler restore them.
		optionGroup.DeactivateButtons();
		
	} // OnResetProfileButtonClick
	
	//-------------------------------------------------------------------------
	public void OnResetProfileYesButtonClick() {
		
		optionGroup.ActivateButtons();
		
		// The profile is reset only when the scene has a HillrideHandler, but the option buttons
		// come back in every case.
		HillrideHandler hillrideHandler = FindObjectOfType(typeof(HillrideHandler)) as HillrideHandler;
		
		if(hillrideHandler != null) {
			hillrideHandler.ResetProfile();
		}
		
	} // OnResetProfileYesButtonClick
	
	//-------------------------------------------------------------------------
	public void OnResetProfileNoButtonClick() {
		
		optionGroup.ActivateButtons();
		
	} // OnResetProfileNoButtonClick
	
	//-------------------------------------------------------------------------
	public void OnSoundButtonClick(bool isNowActive) {

		// isNowActive is the new state reported by the button; like the music and vibration
		// handlers, this one drops it when no OptionState is found.
		OptionState optionState = FindObjectOfType(typeof(OptionState)) as OptionState;
		
		if(optionState != null) {
			optionState.SetSound(isNowActive);
		}
	} // OnSoundButtonClick
		
	//-------------------------------------------------------------------------
	public void OnMusicButtonClick(bool isNowActive) {
		
		OptionState optionState = FindObjectOfType(typeof(OptionState)) as OptionState;
		
		if(optionState != null) {
			optionState.SetMusic(isNowActive);
		}
	} // OnMusicButtonClick
	
	//-------------------------------------------------------------------------
	public void OnVibrationButtonClick(bool isNowActive) {

		OptionState optionState = FindObjectOfType(typeof(OptionState)) as OptionState;
		
		if(optionState != null) {
			optionState.SetVibration(isNowActive);
		}
	} // OnVibrationButtonClick

	//-------------------------------------------------------------------------
	public void OnTutorialButtonClick() {
		
		// Only deactivate buttons if the tutorial is not called from the storyHandler, otherwise
		// these buttons are going to be activated by the storyHandler
		if(!tutorialWasCalledByStoryHandler) {
			mainmenuGroup.DeactivateButtons();
			exitHelpGroup.DeactivateButtons();
			playTabmenu.DeactivateAllMenupoints();
		}
		
		// ResetTutorial runs on both paths, whether the menu or StoryHandler opened the tutorial.
		tutorialmenu.ResetTutorial();
		
	} // OnTutorialButtonClick
	
	//-------------------------------------------------------------------------
	public void OnTutorialBackButtonClick() {
		// A tutorial started by the story hands control to StoryHandler, and the groups are not
		// shown here; otherwise the groups hidden in OnTutorialButtonClick are shown again. The
		// flag is then cleared for the next opening.
		if(tutorialWasCalledByStoryHandler) {
			StoryHandler storyHandler 			= FindObjectOfType(typeof(StoryHandler)) as StoryHandler;
			if(storyHandler != null) {
				storyHandler.OnTutorialDone();
			}
		} else {
			mainmenuGroup.ActivateButtons();
			exitHelpGroup.ActivateButtons();	
		}
		
		tutorialWasCalledByStoryHandler		= false;
		
	} // OnTutorialBackButtonClick
	
	//-------------------------------------------------------------------------
	public void OnCreditsButtonClick() {
		
		moreGroup.DeactivateButtons();
		moreTabmenu.DeactivateAllMenupoints();
		
	} // OnCreditsButtonClick
	
	//-------------------------------------------------------------------------
	public void OnCreditsBackButtonClick() {
		
		moreGroup.ActivateButtons();
		// Entry 0 is opened again no matter which more tab entry was open before the credits.
		moreTabmenu.ActivateMenupoint(0);
		
	} // OnCreditsBackButtonClick
	
	//-------------------------------------------------------------------------
	public void OnAchievmentsButtonClick() {
		
		exitHelpGroup.DeactivateButtons();
		
	} // OnAchievmentsButtonClick
	
	//-------------------------------------------------------------------------
	public void OnAchievmentsBackButtonClick() {
		
		exitHelpGroup.ActivateButtons();
	} // OnAchievmentsBackButtonClick
	
	//-------------------------------------------------------------------------
	public void OnLadderboardButtonClick() {
		
		moreGroup.DeactivateButtons();
		moreTabmenu.DeactivateAllMenupoints();
		
		// Nothing is loaded when the scene has no LeaderboardMenu, but the more panel is hidden
		// either way.
		LeaderboardMenu leaderboardMenu = FindObjectOfType(typeof(LeaderboardMenu)) as LeaderboardMenu;
		
		if(leaderboardMenu != null) {
			leaderboardMenu.OnOpenLeaderboard();
		}
		
	} // OnLadderboardButtonClick
	
	//-------------------------------------------------------------------------
	public void OnLadderboardBackButtonClick() {
		
		moreGroup.ActivateButtons();
		moreTabmenu.ActivateMenupoint(0);

		// Closing clears the built state, so the next opening fetches the scores again.
		LeaderboardMenu leaderboardMenu = FindObjectOfType(typeof(LeaderboardMenu)) as LeaderboardMenu;
		
		if(leaderboardMenu != null) {
			leaderboardMenu.OnCloseLeaderboard();
		}
		
	} // OnLadderboardBackButtonClick

	//-------------------------------------------------------------------------
	public void OnGoStoreSceneBtnClick() {

		// Loads a scene by build index, unlike GoSelectScene, which loads one by name.
		UnityEngine.Application.LoadLevel(9);

	} // OnGoStoreSceneBtnClick

	//-------------------------------------------------------------------------
	private void UpdateLanguageMenuButtonIcon() {
		
		// Both objects are looked up on every call. The icon keeps its sprite when no
		// LanguageFlagAssigner exists, and whenever one does, a LocaHandler must exist too.
		LanguageFlagAssigner languageFlagAssigner 	= FindObjectOfType(typeof(LanguageFlagAssigner)) as LanguageFlagAssigner;
		LocaHandler localizationHandler				= FindObjectOfType(typeof(LocaHandler)) as LocaHandler;

		if(languageFlagAssigner) {
			languageMenuButtonIcon.spriteName = languageFlagAssigner.GetSpriteNameByLanguage(localizationHandler.currentLanguage);
		}

	} // UpdateLanguageMenuButtonIcon

	//-------------------------------------------------------------------------
	private void StartStoryMode(StoryHandler.StoryModeKind selection) {
		
		// Every mode button ends here; when the scene has no StoryHandler, the click has no
		// effect.
		StoryHandler storyHandler = FindObjectOfType(typeof(StoryHandler)) as StoryHandler;
		
		if(storyHandler != null) {
			storyHandler.StartANewStory(selection);
		}
		
	} // StartStoryMode

	//-------------------------------------------------------------------------
	public void GoSelectScene()
	{
		Application.LoadLevel("SelectScene");
	}
} // MainmenuHandler
