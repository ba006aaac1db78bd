/*
 * Builds the game's four scenes in code. Register reads the layer table and gives Host a build
 * callback for each scene name and index. Each callback creates GameObjects, adds components and
 * wires their fields to each other. Small helpers at the bottom make the shapes that repeat:
 * labels, localized labels, buttons that send a message, hidden tab panels, tab menus, back
 * buttons, groups, quad models and animations with empty clips. Prefabs made through Prefab are
 * cached by name in one static dictionary that every build shares. Some steps depend on order: a
 * component must exist before a later step reads it back, and objects are wired before they are
 * deactivated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>The engine's part: the game's scenes, set up in code as the Unity editor would have set them up.</summary>
public static class Scenes {
	/// <summary>
	/// Cache of prefabs keyed by name. It is static, so it outlives a single scene build and is
	/// shared by the menu, level and endless builders. A name used twice returns the first prefab,
	/// whatever the second fill would have done.
	/// </summary>
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// Resolves a path under a "Resources" folder next to the running program. For example,
	/// Res("Localisation.txt") becomes &lt;base directory&gt;/Resources/Localisation.txt.
	/// </summary>
	static string Res(string path) { return Path.Combine(AppContext.BaseDirectory, "Resources", path); }

	/// <summary>Loads the project's layer table and registers the scenes under their build indices.</summary>
	public static void Register() {
		// The layer table is read before any scene is registered, so it is already loaded when a
		// builder later looks up layer names such as "Car", "Bags" and "Coins" through
		// LayerMask.NameToLayer.
		Host.layers = File.ReadAllLines(Res("ProjectSettings/Layers.txt"));
		Host.RegisterScene("Start", 0, BuildStart);
		Host.RegisterScene("Mainmenu", 1, BuildMainmenu);
		// Level and Endless share one builder and differ only in the endless flag. Only the
		// endless build gets an EndlessModeTerrainBuilder.
		Host.RegisterScene("Level", 2, () => BuildLevel(false));
		Host.RegisterScene("Endless", 3, () => BuildLevel(true));
	}

	//---------------------------------------------------------------------------------------------
	// Start: the loader and the object kept across scenes (LocaHandler wakes before SavegameHandler)
	static void BuildStart() {
		// The loader and the persistent "Hillride" object are separate root objects. Every handler
		// below lives as a component on the single "Hillride" object.
		Obj("LoadScene").AddComponent<LoadScene>();
		GameObject go = Obj("Hillride");
		IndestructibleDominatingGameObject indestructible = go.AddComponent<IndestructibleDominatingGameObject>();
		LocaHandler loca = go.AddComponent<LocaHandler>();
		// The localisation text is read from disk on every build of this scene and wrapped in a
		// TextAsset named "Localisation".
		loca.locaFile = new TextAsset("Localisation", File.ReadAllText(Res("Localisation.txt")));
		loca.flagAssigner = go.AddComponent<LanguageFlagAssigner>();
		// Only two flags are set, German and English, each mapped to a sprite name.
		loca.flagAssigner.flags = new[] {
			new LanguageFlagAssigner.Flag { language = SystemLanguage.German, spriteName = "Flag_German" },
			new LanguageFlagAssigner.Flag { language = SystemLanguage.English, spriteName = "Flag_English" } };
		StoryState story = go.AddComponent<StoryState>();
		SoundsCollection sounds = go.AddComponent<SoundsCollection>();
		// One SoundItem per SoundType value, in the enum's declaration order. Each clip is named
		// after its value and is 0.5 long.
		sounds.soundItems = Array.ConvertAll((SoundsCollection.SoundType[])Enum.GetValues(typeof(SoundsCollection.SoundType)),
			t => new SoundsCollection.SoundItem { soundType = t, sndClip = Clip(t.ToString(), 0.5f) });
		MusicCollection music = go.AddComponent<MusicCollection>();
		music.musicItems = Array.ConvertAll((MusicCollection.MusicType[])Enum.GetValues(typeof(MusicCollection.MusicType)),
			t => new MusicCollection.MusicItem { musicType = t, sndClip = Clip(t.ToString(), t == MusicCollection.MusicType.EndScreen ? 4 : 90) });
		OptionState options = go.AddComponent<OptionState>();
		options.soundCollection = sounds;
		options.musicCollection = music;
		AchievmentList list = go.AddComponent<AchievmentList>();
		// One item per Kind, in Kind's order, which matches the order AchievmentState's
		// constructor uses for its own items. For Kind.Coins the title is
		// "[Achievment_Coins_Title]" and the icon "Achievment_Coins".
		list.achievments = Array.ConvertAll((AchievmentList.Kind[])Enum.GetValues(typeof(AchievmentList.Kind)), k => new AchievmentList.Item {
			kind = k, title = "[Achievment_" + k + "_Title]", unlockedDescription = "[Achievment_" + k + "_Unlocked]",
			lockedDescription = "[Achievment_" + k + "_Locked]", iconName = "Achievment_" + k });
		AchievmentState achievments = go.AddComponent<AchievmentState>();
		go.AddComponent<AchievmentHandler>();
		go.AddComponent<HillrideHandler>().storyState = story;
		HighscoreHandler highscore = go.AddComponent<HighscoreHandler>();
		highscore.highscore = go.AddComponent<Highscore>();
		highscore.storyState = story;
		// SavegameHandler gets the story, option and achievement state objects made above. Those
		// components must already exist on the object before these fields are set.
		SavegameHandler savegame = go.AddComponent<SavegameHandler>();
		savegame.indestDomiGameObject = indestructible;
		savegame.storyState = story;
		savegame.optionState = options;
		savegame.achievmentState = achievments;
		// StoryHandler is added last and is wired to the highscore handler, the story state, the
		// savegame handler and the music collection, all created earlier in this method.
		StoryHandler storyHandler = go.AddComponent<StoryHandler>();
		storyHandler.highscoreHandler = highscore;
		storyHandler.storyState = story;
		storyHandler.savegameHandler = savegame;
		storyHandler.musicCollection = music;
	}

	//---------------------------------------------------------------------------------------------
	static void BuildMainmenu() {
		// MainmenuHandler sits on the root. Most button messages below therefore name root as
		// their target.
		GameObject root = Obj("Mainmenu");
		MainmenuHandler menu = root.AddComponent<MainmenuHandler>();

		// platform, debug panel, ambient sound
		PlatformSpec platform = Add<PlatformSpec>("PlatformSpec", root);
		// The platform spec gets one transparent material ("Clouds") and one cutout material
		// ("Trees"). Each is a new Material instance from Mat.
		platform.TransparentMaterials = new[] { Mat("Clouds") };
		platform.CutoutMaterials = new[] { Mat("Trees") };
		platform.gameObject.AddComponent<PlattformResolution>();
		Add<Camera>("Camera", root).gameObject.AddComponent<PostEffectsBase>();
		DebugLabel(root);
		AmbientSound ambient = Add<AmbientSound>("AmbientSound", root);
		ambient.audio.clip = Clip("Ambient", 60);
		ambient.audio.loop = true;

		// player name
		Loca("PlayerNameTitle (Label)", root, "PlayerName");
		// The player-name label starts empty. It also carries the UIInput, whose entered text goes
		// to root as "OnPlayernameEnter".
		menu.playerNameButtonLabel = Label("PlayerName (Label)", root, "");
		UIInput input = menu.playerNameButtonLabel.gameObject.AddComponent<UIInput>();
		input.eventReceiver = root;
		input.functionName = "OnPlayernameEnter";
		menu.playerNameDescLabel = Loca("PlayerNameDesc (Label)", root, "PlayerNameDesc").gameObject;

		// main row and exit/help row; the play tabs: play panel (story, endless), level selection, achievements
		GameObject play = Button("Play", root, null, null, "Play");
		GameObject options = Button("Options", root, root, "OnOptionButtonClick", "Options");
		GameObject more = Button("More", root, root, "OnMoreButtonClick", "More");
		// Both the main row and the exit/help row have disableOnStart set to false. The options
		// and more groups set it to true.
		menu.mainmenuGroup = Group("Mainmenu", root, false, play, options, more);
		GameObject close = Button("Close", root, root, "OnCloseButtonClick", null);
		Label("Close (Label)", close, "X");
		GameObject tutorial = Button("Tutorial", root, root, "OnTutorialButtonClick", "Tutorial");
		GameObject levels = Button("Levelselection", root, root, "OnLevelselectionButtonClick", "Levelselection");
		GameObject achievments = Button("Achievments", root, root, "OnAchievmentsButtonClick", "Achievments");
		LeaderboardMenu leaderboardMenu = Add<LeaderboardMenu>("LeaderboardMenu", root);
		// The GameCenter button sends "OnGameCenter" to the LeaderboardMenu's object, not to root.
		GameObject gameCenter = Button("GameCenter", root, leaderboardMenu.gameObject, "OnGameCenter", null);
		gameCenter.tag = "iPhoneOnly";
		menu.exitHelpGroup = Group("ExitHelp", root, false, close, tutorial, levels, achievments, gameCenter);
		GameObject playPanel = Panel("Play", root);
		Button("Story", playPanel, root, "OnStoryButtonClick", "Story");
		Button("Endless", playPanel, root, "OnEndlessModeButtonClick", "Endless");
		// Panel creates every panel inactive. A panel stays hidden until its tab button's tween
		// targets it.
		GameObject levelPanel = Panel("Levelselection", root), achievmentPanel = Panel("Achievments", root);
		// Opens adds a UIButtonTween aimed at the panel and returns the same button, so the tab
		// menu holds play, levels and achievments in that order, each paired with its panel.
		menu.playTabmenu = Tabmenu("Play", root, Opens(play, playPanel), Opens(levels, levelPanel), Opens(achievments, achievmentPanel));

		// level selection: one item per scenario
		LevelselectionHandler selection = menu.levelselectionHandler = levelPanel.AddComponent<LevelselectionHandler>();
		// Four scenarios, with scenarioNumber counting from 1. For i = 0 the item is "Scenario1
		// (Item)", its button sends "OnScenario1ButtonClick" and shows sprite "Scenario1" or
		// "Lock".
		selection.items = new LevelselectionItem[4];
		for (int i = 0; i < 4; i++) {
			string scenario = "Scenario" + (i + 1);
			LevelselectionItem item = selection.items[i] = Add<LevelselectionItem>(scenario + " (Item)", levelPanel);
			item.scenarioNumber = i + 1;
			GameObject button = Button(scenario, item.gameObject, root, "On" + scenario + "ButtonClick", scenario);
			item.button = button.AddComponent<LevelselectionButton>();
			item.button.unlockedObject = Sprite(scenario + "Unlocked (Sprite)", button, scenario).gameObject;
			item.button.lockedObject = Sprite(scenario + "Locked (Sprite)", button, "Lock").gameObject;
			// Each scenario gets three souvenirs. Each souvenir holds a found sprite and a missing
			// sprite, named for example "Scenario2Souvenir3Found (Sprite)".
			item.souvenirs = new LevelselectionSouvenir[3];
			for (int j = 0; j < 3; j++) {
				string souvenir = scenario + "Souvenir" + (j + 1);
				LevelselectionSouvenir s = item.souvenirs[j] = Add<LevelselectionSouvenir>(souvenir, item.gameObject);
				s.collectedObject = Sprite(souvenir + "Found (Sprite)", s.gameObject, "Souvenir").gameObject;
				s.uncollectedObject = Sprite(souvenir + "Missing (Sprite)", s.gameObject, "SouvenirMissing").gameObject;
			}
			item.scoreLabel = Label(scenario + "Score (Label)", item.gameObject, "");
		}
		Loca("TotalScoreTitle (Label)", levelPanel, "TotalScore");
		selection.totalscoreLabel = Label("TotalScore (Label)", levelPanel, "");
		// The back closer sits in the level panel. It names the levels button as its tab button
		// and the play tab menu as the menu it closes.
		Closer("LevelselectionBack", levelPanel, levels, menu.playTabmenu, root, "OnLevelselectionBackButtonClick");

		// achievements
		Achievmentmenu achievmentmenu = achievmentPanel.AddComponent<Achievmentmenu>();
		achievmentmenu.gridRoot = Add<UIGrid>("AchievmentGrid", achievmentPanel);
		achievmentmenu.unlockedItemColor = Color.white;
		// Locked achievement items are drawn at half grey, and unlocked items in white.
		achievmentmenu.lockedItemColor = new Color(0.5f, 0.5f, 0.5f);
		achievmentmenu.lockedIconName = "Achievment_Locked";
		// The fill lambda runs only when the "AchievmentItem" prefab is first made or has been
		// destroyed. Otherwise the cached prefab is reused unchanged.
		achievmentmenu.itemPrefab = Prefab("AchievmentItem", p => {
			AchievmentItem item = p.AddComponent<AchievmentItem>();
			item.icon = Sprite("Icon (Sprite)", p, "");
			item.title = Label("Title (Label)", p, "");
			item.description = Label("Description (Label)", p, "");
		});
		Closer("AchievmentsBack", achievmentPanel, achievments, menu.playTabmenu, root, "OnAchievmentsBackButtonClick");

		// options: sound, music, vibration switches; language and reset-profile tabs
		GameObject language = Button("Language", root, root, "OnLanguageButtonClick", "Language");
		menu.languageMenuButtonIcon = Sprite("LanguageFlag (Sprite)", language, "");
		GameObject reset = Button("ResetProfile", root, root, "OnResetProfileButtonClick", "ResetProfile");
		// Each switch sends its own receiver method name. The ActivatorButton that Switch adds
		// carries that name and the menu root.
		menu.soundButton = Switch("Sound", root, ActivatorButton.OptionKind.sound, "OnSoundButtonClick");
		menu.musicButton = Switch("Music", root, ActivatorButton.OptionKind.music, "OnMusicButtonClick");
		menu.vibrationButton = Switch("Vibration", root, ActivatorButton.OptionKind.vibration, "OnVibrationButtonClick");
		// disableOnStart is true here. The group includes the three switches, language, reset and
		// a back button created inline.
		menu.optionGroup = Group("Options", root, true, menu.soundButton.gameObject, menu.musicButton.gameObject, menu.vibrationButton.gameObject,
			language, reset, Button("OptionsBack", root, root, "OnOptionBackButtonClick", "Back"));
		GameObject languagePanel = Panel("Language", root), resetPanel = Panel("ResetProfile", root);
		// The options tab menu pairs language with its panel and reset with its panel. Its closers
		// below refer to it.
		HUD_Tabmenu optionTabs = Tabmenu("Options", root, Opens(language, languagePanel), Opens(reset, resetPanel));
		Languagemenu languagemenu = languagePanel.AddComponent<Languagemenu>();
		languagemenu.gridRoot = Add<UIGrid>("LanguageGrid", languagePanel);
		languagemenu.itemPrefab = Prefab("LanguageItem", p => {
			p.AddComponent<UIButton>();
			// Each language item button sends "OnButtonClick" through UIButtonMessage. Its
			// LanguageButton carries "OnLanguageItemClick" separately.
			p.AddComponent<UIButtonMessage>().functionName = "OnButtonClick";
			LanguageButton item = p.AddComponent<LanguageButton>();
			item.functionName = "OnLanguageItemClick";
			item.buttonLabel = Label("Language (Label)", p, "");
			item.buttonIcon = Sprite("Flag (Sprite)", p, "");
		});
		menu.languagemenuTabCloser = Closer("LanguageBack", languagePanel, language, optionTabs, root, "OnLanguageBackButtonClick");
		// Yes and No both close the reset tab and differ only in the message they send to root.
		// Closer gives them the localized labels "[Yes]" and "[No]".
		Closer("Yes", resetPanel, reset, optionTabs, root, "OnResetProfileYesButtonClick");
		Closer("No", resetPanel, reset, optionTabs, root, "OnResetProfileNoButtonClick");

		// tutorial
		GameObject tutorialPanel = Panel("Tutorial", root);
		menu.tutorialmenu = tutorialPanel.AddComponent<Tutorialmenu>();
		// Three tutorial pages, whose sprites are named TutorialPage1 to TutorialPage3.
		menu.tutorialmenu.pages = new GameObject[3];
		for (int i = 0; i < 3; i++)
			menu.tutorialmenu.pages[i] = Sprite("TutorialPage" + (i + 1) + " (Sprite)", tutorialPanel, "TutorialPage" + (i + 1)).gameObject;
		menu.tutorialTabmenu = Tabmenu("Tutorial", root, Opens(tutorial, tutorialPanel));
		Closer("TutorialBack", tutorialPanel, tutorial, menu.tutorialTabmenu, root, "OnTutorialBackButtonClick");

		// more: its page, credits, leaderboard
		GameObject credits = Button("Credits", root, root, "OnCreditsButtonClick", "Credits");
		GameObject leaderboard = Button("Leaderboard", root, root, "OnLadderboardButtonClick", "Leaderboard");
		GameObject morePanel = Panel("More", root), creditsPanel = Panel("Credits", root), leaderboardPanel = Panel("Leaderboard", root);
		menu.moreTabmenu = Tabmenu("More", root, Opens(more, morePanel), Opens(credits, creditsPanel), Opens(leaderboard, leaderboardPanel));
		GameObject moreGames = Button("MoreGames", root, root, "OnMoreGamesButtonClick", null);
		moreGames.tag = "MobileOnly";
		// The last member of the more group is a back closer placed under root rather than in a
		// panel. Its gameObject is passed because the group holds GameObjects.
		menu.moreGroup = Group("More", root, true, credits, leaderboard, moreGames,
			Closer("MoreBack", root, more, menu.moreTabmenu, root, "OnMoreBackButtonClick").gameObject);
		Loca("MoreTitle (Label)", morePanel, "More");
		// The credits text is set as a literal string with no LocaItem, so it is not a
		// localisation key.
		Label("Credits (Label)", creditsPanel, "Hillride");
		Closer("CreditsBack", creditsPanel, credits, menu.moreTabmenu, root, "OnCreditsBackButtonClick");
		leaderboardMenu.uiGrid = Add<UIGrid>("LeaderboardGrid", leaderboardPanel);
		leaderboardMenu.itemPrefab = Prefab("LeaderboardItem", p => {
			LadderboardItem item = p.AddComponent<LadderboardItem>();
			item.playerName = Label("Player (Label)", p, "");
			item.score = Label("Score (Label)", p, "");
		});
		Closer("LeaderboardBack", leaderboardPanel, leaderboard, menu.moreTabmenu, root, "OnLadderboardBackButtonClick");
	}

	//---------------------------------------------------------------------------------------------
	static void BuildLevel(bool endless) {
		// terrain: handler, level data, generator, resources (level xml, materials, level objects)
		GameObject terrain = Obj("TerrainHandler");
		TerrainHandler terrainHandler = terrain.AddComponent<TerrainHandler>();
		LevelHandler level = terrainHandler.levelHandler = terrain.AddComponent<LevelHandler>();
		level.rawLevel = terrain.AddComponent<RawLevel>();
		level.globalLevel = terrain.AddComponent<GlobalLevel>();
		level.levelExporter = terrain.AddComponent<LevelExporter>();
		// A single ResourceManager is shared by the TerrainHandler and the LevelExporter through
		// the chained assignment.
		ResourceManager resources = terrainHandler.resourceManager = level.levelExporter.resourceManager = terrain.AddComponent<ResourceManager>();
		level.levelExporter.levelHandler = level;
		terrainHandler.generator = terrain.AddComponent<TerrainGenerator>();
		terrainHandler.generator.levelHandler = level;
		// Six terrain materials are made, in this fixed order, each as a new Material named as
		// listed.
		resources.materials = Array.ConvertAll(new[] { "Level01_TerrainMaterial", "L2_TerrainMaterial", "Level03_TerrainMaterial",
			"Level04_TerrainMaterial", "L1 TerrainBack", "L2 TerrainBack" }, Mat);
		string[] xmlFiles = Directory.GetFiles(Res("Levels"), "*.xml");
		// The level files are sorted ordinally by full path, so their order does not depend on how
		// the file system lists them. Each TextAsset is named after its file without the
		// extension.
		Array.Sort(xmlFiles, StringComparer.Ordinal);
		resources.xmlFiles = Array.ConvertAll(xmlFiles, f => new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllText(f)));
		List<GameObject> levelObjects = new List<GameObject>();
		// Twelve level-object prefabs, scenario outer and level inner: LevelObjects_1_1,
		// LevelObjects_1_2 and so on up to LevelObjects_4_3. Each holds three coins at x = 40, 50,
		// 60 (y = 10) and a trigger canister at x = 90.
		for (int s = 1; s <= 4; s++)
			for (int l = 1; l <= 3; l++)
				levelObjects.Add(Prefab("LevelObjects_" + s + "_" + l, p => {
					for (int i = 1; i <= 3; i++)
						Coin("Coin " + i, p).transform.localPosition = new Vector3(30 + 10 * i, 10, 0);
					GameObject canister = Obj("Canister", p);
					canister.transform.localPosition = new Vector3(90, 10, 0);
					canister.AddComponent<BoxCollider>().isTrigger = true;
					canister.AddComponent<FuelCanister>().animationOnCollecting = Anim(canister, 0.5f, "Collect");
				}));
		resources.levelObjects = levelObjects.ToArray();
		if (endless)
			terrainHandler.endlessModeTerrainBuilder = EndlessBuilder();

		// the car with its bags
		GameObject car = Obj("Car");
		car.layer = LayerMask.NameToLayer("Car");
		car.AddComponent<BoxCollider>();
		car.AddComponent<Rigidbody>();
		CharacterController character = car.AddComponent<CharacterController>();
		CharacterModel model = car.AddComponent<CharacterModel>();
		// The mesh child is made as a new object on the default layer, so it is given the car's
		// layer explicitly.
		model.MeshAni = Model("CarMesh", car, Mat("Car")).gameObject;
		model.MeshAni.layer = car.layer;
		model.CasesContainer = Obj("Bags", car);
		// Five bags are made, each a child of the Bags container with its own BoxCollider on the
		// "Bags" layer.
		character.bags = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			GameObject bag = character.bags[i] = Obj("Bag " + (i + 1), model.CasesContainer);
			bag.layer = LayerMask.NameToLayer("Bags");
			bag.AddComponent<BoxCollider>();
		}
		car.transform.position = new Vector3(5, 7.5f, 0);		// with its mesh and bags, which were made at the origin

		// cameras and the out-of-field indicator
		Camera camera3D = Add<Camera>("Camera3D");
		camera3D.transform.position = new Vector3(20, 8, -30);
		CharacterCamera characterCamera = camera3D.gameObject.AddComponent<CharacterCamera>();
		Camera camera2D = Add<Camera>("Camera2D");
		camera2D.orthographic = true;
		// The 2D camera is orthographic with size 1. The HUD is placed under this camera.
		camera2D.orthographicSize = 1;
		Camera cameraOof = Add<Camera>("CameraOutOfField");
		OutOfFieldCamera oofCamera = cameraOof.gameObject.AddComponent<OutOfFieldCamera>();
		oofCamera.characterObject = car;
		oofCamera.deltaPosition = new Vector3(0, 0, -10);
		GameObject hud = Obj("HUD", camera2D.gameObject);
		OutOfFieldController oof = Add<OutOfFieldController>("OutOfField");
		OutOfFieldViewer viewer = Add<OutOfFieldViewer>("OutOfField (Indicator)", hud);
		oof.character = car;
		oof.destObject = viewer.gameObject;
		oof.camera3D = viewer.camera3D = camera3D;
		oof.cameraOof = cameraOof;
		// car.collider is the BoxCollider added on the car itself. The bags' colliders are on
		// child objects.
		oof.stuntCollider = car.collider;
		viewer.characterController = character;
		viewer.characterCamera = characterCamera;
		viewer.oofController = oof;
		viewer.camera2D = camera2D;
		viewer.meterLabel = Label("Height (Label)", viewer.gameObject, "");
		Sprite("OutOfFieldArrow (Sprite)", viewer.gameObject, "Arrow");
		// The indicator and the out-of-field camera are deactivated only after all their fields
		// are wired.
		viewer.gameObject.SetActive(false);
		cameraOof.gameObject.SetActive(false);

		// fuel indicator, debug panel
		FuelIndicator fuel = Add<FuelIndicator>("Fuel", hud);
		FuelIndicator.GraphicSettings graphics = fuel.graphicSettings;
		// Five thresholds in ascending order, each paired with a color from red to green. The loop
		// writes indices 0 to 4, so graphics.colors must already hold at least five entries.
		float[] percents = { 0, 0.2f, 0.4f, 0.7f, 1 };
		Color[] colors = { new Color(1, 0, 0), new Color(1, 0.5f, 0), new Color(1, 1, 0), new Color(0.5f, 1, 0), new Color(0, 1, 0) };
		for (int i = 0; i < 5; i++) {
			graphics.colors[i].onPercent = percents[i];
			graphics.colors[i].color = colors[i];
		}
		graphics.fadeInAniName = "FuelFadeIn";
		graphics.fadeOutAniName = "FuelFadeOut";
		// The Animation gets both fade clips, and its default clip is the first one, FuelFadeIn.
		graphics.fadingAniHandler = Anim(fuel.gameObject, 0.5f, "FuelFadeIn", "FuelFadeOut");
		graphics.barMeshRenderer = Model("FuelBar", fuel.gameObject, Mat("FuelBar"));
		// The mesh filter and the scale transform are taken from the same "FuelBar" object that
		// Model created.
		graphics.barMeshFilter = graphics.barMeshRenderer.GetComponent<MeshFilter>();
		graphics.scaleObject = graphics.barMeshRenderer.transform;
		fuel.soundSettings = new FuelIndicator.SoundSettings();
		fuel.debugLabel = DebugLabel(hud);

		// coins, canisters, score while driving
		Add<CoinHandler>("CoinHandler").collectingPS = Add<ParticleSystem>("CoinParticles");
		FuelCanisterHandler canisters = Add<FuelCanisterHandler>("FuelCanisterHandler");
		canisters.fuelIndicator = fuel;
		canisters.collectingPS = Add<ParticleSystem>("CanisterParticles");
		HighscoreAssigner assigner = Add<HighscoreAssigner>("HighscoreAssigner");
		assigner.characterController = character;
		assigner.fuelIndicator = fuel;
		HighscoreDisplayer displayer = Add<HighscoreDisplayer>("Highscore", hud);
		displayer.highscoreItemPanel = Obj("HighscoreItems", displayer.gameObject);
		displayer.totalscoreText = Label("Totalscore (Label)", displayer.gameObject, "0");
		displayer.animationClipNames = new HighscoreDisplayer.AnimationClipNames {
			fadeIn = "TotalscoreFadeIn", fadeOut = "TotalscoreFadeOut", scoreIncreases = "TotalscoreIncrease" };
		// The clips added here carry the same three names set in animationClipNames above. They
		// are added to the total score label, not to the displayer.
		Anim(displayer.totalscoreText.gameObject, 0.5f, "TotalscoreFadeIn", "TotalscoreFadeOut", "TotalscoreIncrease");
		displayer.itemFont = Add<UIFont>("Font", hud);
		displayer.highscoreItemPrefab = Prefab("HighscoreItem", p => {
			HighscoreItemAssigner item = p.AddComponent<HighscoreItemAssigner>();
			item.scoreText = Label("Score (Label)", p, "");
			item.flyInAniClipName = "FlyIn";
			Anim(p, 1, "FlyIn");
		});

		// level score at the level's end
		LevelscoreAssigner scoreAssigner = Add<LevelscoreAssigner>("Levelscore", hud);
		LevelscoreDisplayer scoreDisplayer = scoreAssigner.gameObject.AddComponent<LevelscoreDisplayer>();
		scoreDisplayer.levelNames = new[] { "[Level1]", "[Level2]", "[Level3]" };
		// Seven score kinds, listed in the same order as the seven score item objects built below.
		scoreDisplayer.playQueue = new[] { Highscore.ScoreKind.coins, Highscore.ScoreKind.souvenirs, Highscore.ScoreKind.stunts,
			Highscore.ScoreKind.jumpHeight, Highscore.ScoreKind.timeInAir, Highscore.ScoreKind.time, Highscore.ScoreKind.bags };
		GameObject panel = scoreAssigner.panelObject = Obj("Levelscore (Panel)", scoreAssigner.gameObject);
		scoreAssigner.panelAniHandler = Anim(panel, 0.5f, "LevelscoreFadeIn", "LevelscoreFadeOut");
		scoreAssigner.panelAniNames = new LevelscoreAssigner.PanelAniNames { fadeIn = "LevelscoreFadeIn", fadeOut = "LevelscoreFadeOut" };
		scoreAssigner.itemAniNames = new LevelscoreAssigner.ItemAniNames { itemFadeIn = "ItemFadeIn", itemAppend = "ItemAppend" };
		scoreAssigner.titleLabel = Label("LevelscoreTitle (Label)", panel, "");
		Loca("LevelscoreTotalTitle (Label)", panel, "TotalScore");
		scoreAssigner.totalScoreLabel = Label("LevelscoreTotal (Label)", panel, "0");
		scoreAssigner.totalScoreAni = Anim(scoreAssigner.totalScoreLabel.gameObject, 0.3f, "TotalscoreIncrease");
		// Builds one score row, for example "Coins (Score)" under the panel. The row gets clips
		// named like itemAniNames and a child "CoinsTitle (Label)" with key "[Score_Coins]".
		Func<string, GameObject> scoreItem = kind => {
			GameObject item = Add<UILabel>(kind + " (Score)", panel).gameObject;
			Anim(item, 0.3f, "ItemFadeIn", "ItemAppend");
			Loca(kind + "Title (Label)", item, "Score_" + kind);
			return item;
		};
		scoreAssigner.scoreItems = new LevelscoreAssigner.Objects { coin = scoreItem("Coins"), souvenir = scoreItem("Souvenirs"),
			stunts = scoreItem("Stunts"), jumpHeight = scoreItem("JumpHeight"), timeInAir = scoreItem("TimeInAir"),
			time = scoreItem("Time"), bags = scoreItem("Bags") };

		// pause menu
		Pausemenu pause = Add<Pausemenu>("Pausemenu", hud);
		GameObject pauseButton = Button("Pause", hud, pause.gameObject, "OnPauseButtonClick", "Pause");
		GameObject pausePanel = Panel("Pause", hud);
		pause.tabMenu = Tabmenu("Pause", hud, Opens(pauseButton, pausePanel));
		// This lookup finds a tween only because Opens on the line before added one to the pause
		// button. Swapping the two lines would leave the field null.
		pause.pausemenuButtonTween = pauseButton.GetComponent<UIButtonTween>();
		// Continue, Restart and Mainmenu all close the pause tab. They send their own message to
		// the Pausemenu object.
		Closer("Continue", pausePanel, pauseButton, pause.tabMenu, pause.gameObject, "OnContinueButtonClick");
		pause.restartmenuTabCloser = Closer("Restart", pausePanel, pauseButton, pause.tabMenu, pause.gameObject, "OnRestartButtonClick");
		pause.exitmenuTabCloser = Closer("Mainmenu", pausePanel, pauseButton, pause.tabMenu, pause.gameObject, "OnMainmenuButtonClick");
	}

	// the endless level's builder: random terrain values, deco prefabs and materials, coins and traffic jams
	static EndlessModeTerrainBuilder EndlessBuilder() {
		EndlessModeTerrainBuilder builder = Add<EndlessModeTerrainBuilder>("EndlessModeTerrainBuilder");
		EndlessModeTerrainBuilder.TerrainSettings terrain = builder.terrainSettings;
		// Each random terrain value is an interval with a min and a max, made by Range.
		terrain.randomSeed = Range(0, 10000);
		terrain.randomOffset = Range(0, 1000);
		terrain.randomHillStretchX = Range(16, 28);
		terrain.randomHillStretchY = Range(4, 9);
		terrain.randomTerrainParts = Range(12, 20);
		EndlessModeTerrainBuilder.LevelObjectPrefabs prefabs = builder.levelObjectPrefabs;
		prefabs.trees = new[] { Deco("Tree") };
		prefabs.winter_trees = new[] { Deco("Winter_tree_1") };
		prefabs.summer_trees = new[] { Deco("Forest1") };
		prefabs.deserts = new[] { Deco("Desert_tree (1)") };
		prefabs.treeMaterials = Array.ConvertAll(new[] { "Trees", "WinterTrees", "SummerTrees", "DesertTrees" }, Mat);
		prefabs.stones = new[] { Deco("Stone") };
		prefabs.pin = Deco("Pin");
		prefabs.lamp = Deco("Lamp");
		// Coin(null, p) puts the trigger child directly under the prefab, so the prefab itself is
		// the coin.
		prefabs.coin = Prefab("Coin", p => Coin(null, p));
		prefabs.trafficJamCars = new[] { Deco("JamCar1"), Deco("JamCar2") };
		EndlessModeTerrainBuilder.LevelObjectSettings settings = builder.levelObjectSettings;
		// The first deco material is the same "Trees" Material instance as treeMaterials[0]. The
		// second is a new "Deco" material.
		settings.decoMaterials = new[] { prefabs.treeMaterials[0], Mat("Deco") };
		settings.onObjectConfictDistance = Range(5, 10);
		settings.treeSettings.distance = Range(8, 20);
		settings.treeSettings.scaleFactor = Range(0.8f, 1.2f);
		settings.stoneSettings.distance = Range(20, 40);
		// Stones scaled up and stones scaled down get the same 0.5 to 1 range.
		settings.stoneSettings.up.scaleFactor = settings.stoneSettings.down.scaleFactor = Range(0.5f, 1);
		settings.pinSettings.distance = Range(30, 60);
		settings.pinSettings.itemCount = Range(2, 5);
		settings.pinSettings.itemDistance = 2;
		settings.lampSettings.distance = Range(50, 80);
		settings.lampSettings.itemCount = Range(1, 3);
		settings.trafficJamSettings.distance = Range(80, 150);
		settings.trafficJamSettings.itemCount = Range(2, 5);
		settings.trafficJamSettings.itemDistance = 6;
		settings.trafficJamSettings.layerName = "TrafficJam";
		settings.coinSettings.distance = Range(30, 60);
		settings.coinSettings.startPosX = 30;
		settings.coinSettings.itemCount = Range(3, 7);
		settings.coinSettings.itemDistance = 3;
		settings.coinSettings.offset = new Vector3(0, 1.5f, 0);
		settings.coinSettings.layerName = "Coins";
		settings.coinSettings.rampCoins.itemCount = 5;
		settings.coinSettings.rampCoins.reverseStartPosX = 60;
		return builder;
	}

	//---------------------------------------------------------------------------------------------
	// helpers for the repeated shapes
	static GameObject Obj(string name, GameObject parent = null) {
		GameObject go = new GameObject(name);
		// With no parent the object stays at the scene root. With a parent, only the transform's
		// parent is set.
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component { return Obj(name, parent).AddComponent<T>(); }

	static UILabel Label(string name, GameObject parent, string text) {
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>
	/// Wraps the key in brackets for the LocaItem. For example, "TotalScore" becomes
	/// "[TotalScore]", while the label's own text starts empty.
	/// </summary>
	static UILabel Loca(string name, GameObject parent, string key) {
		UILabel label = Label(name, parent, "");
		label.gameObject.AddComponent<LocaItem>().locaText = "[" + key + "]";
		return label;
	}

	static UISprite Sprite(string name, GameObject parent, string spriteName) {
		UISprite sprite = Add<UISprite>(name, parent);
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>"name (Button)": sends functionName to target when clicked; with a localized label when key is given.</summary>
	static GameObject Button(string name, GameObject parent, GameObject target, string functionName, string key) {
		GameObject go = Obj(name + " (Button)", parent);
		go.AddComponent<UIButton>();
		// With a null function name no UIButtonMessage is added. With a null key no label is
		// added. Closer uses the first case and lets HUD_TabCloser carry the message.
		if (functionName != null) {
			UIButtonMessage message = go.AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = functionName;
		}
		if (key != null)
			Loca(name + " (Label)", go, key);
		return go;
	}

	/// <summary>An option switch: its own click message, icons for on and off, the option's receiver method on MainmenuHandler.</summary>
	static ActivatorButton Switch(string name, GameObject menu, ActivatorButton.OptionKind kind, string functionName) {
		// The button's own UIButtonMessage has no target set here. Its localized label uses the
		// switch name as the key, for example "[Sound]".
		GameObject go = Button(name, menu, null, "OnActivatorButtonClick", name);
		ActivatorButton button = go.AddComponent<ActivatorButton>();
		button.optionKind = kind;
		button.eventReceiver = menu;
		button.functionName = functionName;
		button.activeIcon = Sprite(name + "On (Sprite)", go, name + "On").gameObject;
		button.inactiveIcon = Sprite(name + "Off (Sprite)", go, name + "Off").gameObject;
		return button;
	}

	/// <summary>A tab panel, hidden at first: shown and hidden by its tweener.</summary>
	static GameObject Panel(string name, GameObject parent) {
		GameObject go = Obj(name + " (Panel)", parent);
		// The tweener's duration is set before the panel is deactivated.
		go.AddComponent<UITweener>().duration = 0.25f;
		go.SetActive(false);
		return go;
	}

	/// <summary>Makes the button a tab point that opens the panel.</summary>
	static GameObject Opens(GameObject button, GameObject panel) {
		button.AddComponent<UIButtonTween>().tweenTarget = panel;
		return button;
	}

	static HUD_Tabmenu Tabmenu(string name, GameObject parent, params GameObject[] buttons) {
		HUD_Tabmenu menu = Add<HUD_Tabmenu>(name + " (Tabmenu)", parent);
		menu.buttons = buttons;
		return menu;
	}

	/// <summary>A back button that closes the tab and tells the receiver.</summary>
	static HUD_TabCloser Closer(string name, GameObject parent, GameObject tabButton, HUD_Tabmenu menu, GameObject receiver, string functionName) {
		// Names ending in "Back" get the shared "[Back]" label. Any other name is used as its own
		// key, so "Restart" becomes "[Restart]".
		HUD_TabCloser closer = Button(name, parent, null, null, name.EndsWith("Back") ? "Back" : name).AddComponent<HUD_TabCloser>();
		closer.tabButtonObject = tabButton;
		closer.associatedTabmenu = menu;
		closer.trigger = UIButtonMessage.Trigger.OnClick;
		closer.eventReceiver = receiver;
		closer.functionName = functionName;
		return closer;
	}

	static HUD_ButtonGroup Group(string name, GameObject parent, bool disableOnStart, params GameObject[] buttons) {
		HUD_ButtonGroup group = Add<HUD_ButtonGroup>(name + " (Group)", parent);
		group.disableOnStart = disableOnStart;
		group.buttons = buttons;
		return group;
	}

	/// <summary>
	/// The same debug panel shape is built under the main menu root and under the level HUD.
	/// </summary>
	static ScenarioDebugLabel DebugLabel(GameObject parent) {
		ScenarioDebugLabel debug = Add<ScenarioDebugLabel>("ScenarioDebug", parent);
		debug.panel = Obj("Debug (Panel)", debug.gameObject);
		debug.textLabel = Label("Debug (Label)", debug.panel, "");
		return debug;
	}

	/// <summary>A placed coin, as the game's coin prefab: its child "Coin" at (0, 0, 0) carries the Coin, its trigger and the Coins layer.</summary>
	static GameObject Coin(string name, GameObject parent) {
		// With a name, the coin is a new child of parent. With a null name, parent itself is the
		// coin. Either way a child "Coin" holds the trigger and the Coin component.
		GameObject coin = name == null ? parent : Obj(name, parent), trigger = Obj("Coin", coin);
		trigger.layer = LayerMask.NameToLayer("Coins");
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		trigger.AddComponent<Coin>();
		return coin;
	}

	/// <summary>An asset made once (again after Host.Reset destroyed it).</summary>
	static GameObject Prefab(string name, Action<GameObject> fill) {
		GameObject prefab;
		// A destroyed Unity object compares false, so a cached entry that has been destroyed is
		// rebuilt under the same name.
		if (!prefabs.TryGetValue(name, out prefab) || !prefab) {
			prefabs[name] = prefab = Host.MakePrefab(new GameObject(name));
			fill(prefab);
		}
		return prefab;
	}

	/// <summary>
	/// A deco prefab is only a quad mesh placed directly on the prefab, with no material set.
	/// </summary>
	static GameObject Deco(string name) { return Prefab(name, p => Model(null, p, null)); }

	static EndlessModeTerrainBuilder.Interval Range(float min, float max) {
		return new EndlessModeTerrainBuilder.Interval { min = min, max = max };
	}

	// art: named materials, a quad mesh, clips with a name and a length
	static Material Mat(string name) { return new Material(Shader.Find("Diffuse")) { name = name }; }

	static MeshRenderer Model(string name, GameObject parent, Material material) {
		// With a null name the mesh goes on parent itself. The mesh is named after whichever
		// object receives it.
		GameObject go = name == null ? parent : Obj(name, parent);
		Mesh mesh = new Mesh { name = go.name };
		// A unit quad in the XY plane from (0, 0) to (1, 1), split into two triangles.
		mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0) };
		mesh.SetTriangles(new[] { 0, 2, 1, 1, 2, 3 }, 0);
		// The bounds are recalculated after the vertices and triangles are set, so they cover the
		// quad.
		mesh.RecalculateBounds();
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		if (material != null)
			renderer.sharedMaterial = material;
		return renderer;
	}

	static Animation Anim(GameObject go, float length, params string[] clips) {
		Animation animation = go.AddComponent<Animation>();
		foreach (string clip in clips)
			animation.AddClip(new AnimationClip { name = clip, length = length }, clip);
		// The first clip name becomes the default clip, so at least one name must be passed or
		// clips[0] throws.
		animation.clip = animation.GetClip(clips[0]);
		return animation;
	}

	/// <summary>
	/// An audio clip made with only a name and a length.
	/// </summary>
	static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }
}
