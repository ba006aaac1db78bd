/*
 * Checks how the level scene builds its terrain: story levels from their level xml and
 * GlobalLevel, the endless level from random settings, and the clamping, indexing and xml reading
 * underneath. Tests reach the scene in three ways: Play clicks through the menus into a running
 * level, LevelScene loads the level scene without starting a level, and NewLevelHandler builds a
 * LevelHandler on a bare object. Each test starts from Host.Reset and the registered scenes, and
 * HeightAt reads the built surface back for the placement checks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>The level scene's terrain: story and endless levels built from their xml, the level data they rest on.</summary>
[Collection("Engine")]
public class TerrainTests {
	public TerrainTests() {
		Host.Reset();
		Scenes.Register();
	}

	/// <summary>From the main menu, clicks the buttons a player would, then lets the level start.</summary>
	static TerrainHandler Play(params string[] buttons) {
		Host.LoadScene("Start");
		// 2.1 s covers the Start scene's delay.
		Host.Run(2.1f);
		foreach (string button in buttons) {
			Host.Click(GameObject.Find(button));
			// One frame after each click lets the menu react before the next button is looked up.
			Host.Step();
		}
		// 0.2 s more lets the chosen level scene load and build its terrain before the handler is
		// read.
		Host.Run(0.2f);
		return (TerrainHandler)UnityEngine.Object.FindObjectOfType(typeof(TerrainHandler));
	}

	/// <summary>
	/// Story goes through the level selection into scenario 1, Endless through the play menu.
	/// </summary>
	static readonly string[] Story = { "Levelselection (Button)", "Scenario1 (Button)" }, Endless = { "Play (Button)", "Endless (Button)" };

	/// <summary>The level scene on its own (no level started).</summary>
	static TerrainHandler LevelScene() {
		Host.LoadScene("Level");
		// No frames are run after the load.
		return (TerrainHandler)UnityEngine.Object.FindObjectOfType(typeof(TerrainHandler));
	}

	static LevelHandler NewLevelHandler() {
		GameObject go = new GameObject("Level");
		// The two level components are added and wired by hand, so the handler holds their default
		// values with no xml loaded.
		LevelHandler level = go.AddComponent<LevelHandler>();
		level.rawLevel = go.AddComponent<RawLevel>();
		level.globalLevel = go.AddComponent<GlobalLevel>();
		return level;
	}

	static XmlDocument Xml(string text) {
		XmlDocument document = new XmlDocument();
		document.LoadXml(text);
		return document;
	}

	/// <summary>
	/// The first segment whose x range, shifted by the part's start x, holds x gives a linear
	/// interpolation of its two points' y. The start y is not added, so the result is in the part's
	/// own y. Example: start x 40, points (0, 0) and (1, 2), x 40.5 gives 0 + 2 * 0.5 / 1 = 1. At a
	/// shared border the earlier part answers.
	/// </summary>
	static float HeightAt(TotalTerrain terrain, float x) {
		foreach (TerrainPart part in terrain.terrainParts) {
			List<TerrainPart.SurfacePoint> points = part.terrainInfo.surfacepoints;
			for (int i = 1; i < points.Count; i++) {
				Vector2 a = points[i - 1].point, b = points[i].point;
				float start = part.terrainInfo.startPosition.x;
				if (x >= start + a.x && x <= start + b.x)
					return a.y + (b.y - a.y) * (x - start - a.x) / (b.x - a.x);
			}
		}
		// No part covering x throws, so a coin off the terrain fails its test.
		throw new ArgumentException("no terrain at " + x);
	}

	static void Near(Vector3 expected, Vector3 actual) {
		// Vectors match when their distance is under 0.001.
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
	}

	//---------------------------------------------------------------------------------------------
	// story levels
	[Fact]
	public void AStoryLevelIsBuiltFromItsXml() {
		TerrainHandler handler = Play(Story);
		LevelHandler level = handler.levelHandler;

		// Values from Level_1_1 and GlobalLevel: 40 segments over 40 units, and 10 main parts.
		Assert.Equal(40, level.Common.meshSegments);
		Assert.Equal(new Vector2(40, 20), level.Common.meshDimension);
		Assert.Equal(10, level.MainPart.numberOfTerrainParts);
		Assert.Equal(10f, level.BeginPart.downValue);		// from GlobalLevel.xml
		Assert.Equal("Level01_TerrainMaterial", level.Common.material.name);

		TotalTerrain terrain = handler.CurrentTotalTerrain;
		LevelHandler.TerrainKindIntervals kinds = terrain.kindIntervals;
		// Parts by kind: 1 begin, 2 first, 10 main, 3 last, 2 ramp, 18 in all; each index is where
		// its kind starts.
		Assert.Equal(new[] { 0, 1, 3, 13, 16, 18 }, new[] { kinds.beginIndex, kinds.firstIndex, kinds.mainIndex, kinds.lastIndex, kinds.rampIndex, kinds.totalCount });
		Assert.Equal(18, terrain.terrainParts.Length);
		for (int i = 0; i < terrain.terrainParts.Length; i++) {
			TerrainPart.TerrainInfo info = terrain.terrainParts[i].terrainInfo;
			// With 40 segments on 40 units each part has 41 surface points at x 0 to 40 and starts
			// 40 to the right of the one before, where that one ended.
			Assert.Equal(40f * i, info.startPosition.x);
			Assert.Equal(0f, info.surfacepoints[0].point.x);
			Assert.Equal(40f, info.surfacepoints[40].point.x);
			if (i > 0)
				Assert.Equal(terrain.terrainParts[i - 1].terrainInfo.endPosition, info.startPosition);
			Assert.Same(level.Common.material, terrain.terrainParts[i].gameObject.GetComponent<MeshRenderer>().sharedMaterial);
		}
		TerrainPart.TerrainInfo begin = terrain.terrainParts[0].terrainInfo, ramp = terrain.terrainParts[17].terrainInfo;
		Assert.Equal(new Vector2(0, 10), begin.startPosition);		// down by downValue ...
		Assert.Equal(new Vector2(40, 0), begin.endPosition);		// ... to the flat first part
		Assert.Equal(0f, terrain.terrainParts[1].terrainInfo.endPosition.y);
		// The ramp starts lower than the last part and rises.
		Assert.True(terrain.terrainParts[kinds.rampIndex].terrainInfo.startPosition.y < terrain.terrainParts[kinds.lastIndex].terrainInfo.startPosition.y);
		Assert.True(ramp.endPosition.y > ramp.startPosition.y);

		Mesh collider = GameObject.Find("TerrainCollider").GetComponent<MeshCollider>().sharedMesh;
		// 18 parts of 40 segments give 721 x positions with two vertices each, 1442.
		Assert.Equal((18 * 40 + 1) * 2, collider.vertices.Length);
		// The level objects prefab of scenario 1 level 1 is placed, with its coins.
		Assert.NotNull(GameObject.Find("LevelObjects_1_1(Clone)"));
		Assert.NotNull(GameObject.Find("Coin 1"));
	}

	//---------------------------------------------------------------------------------------------
	// the endless level
	[Fact]
	public void TheEndlessLevelIsBuiltWithRandomTerrainDecoCoinsAndTrafficJams() {
		TerrainHandler handler = Play(Endless);
		EndlessModeTerrainBuilder.TerrainSettings settings = handler.endlessModeTerrainBuilder.terrainSettings;
		RawLevel.Common common = handler.levelHandler.Common;
		// Each random value must lie in its setting's range.
		Assert.InRange(common.terrainSeed.seed, settings.randomSeed.min, settings.randomSeed.max);
		Assert.InRange(common.terrainSeed.offset, settings.randomOffset.min, settings.randomOffset.max);
		Assert.InRange(common.hillStretch.x, settings.randomHillStretchX.min, settings.randomHillStretchX.max);
		Assert.InRange(common.hillStretch.y, settings.randomHillStretchY.min, settings.randomHillStretchY.max);
		Assert.InRange(handler.levelHandler.MainPart.numberOfTerrainParts, 12, 19);
		TotalTerrain terrain = handler.CurrentTotalTerrain;
		// The built part count equals what the handler computes from its parts.
		Assert.Equal(handler.levelHandler.GetTotalNumberOfTerrainParts(), terrain.terrainParts.Length);

		GameObject deco = GameObject.Find("LevelDecoObjects");
		Mesh decoMesh = deco.GetComponent<MeshFilter>().sharedMesh;
		// The deco is one mesh with one non-empty submesh for each of its two materials, Trees and
		// Deco.
		Assert.Equal(2, decoMesh.subMeshCount);
		Assert.True(decoMesh.GetTriangles(0).Length > 0 && decoMesh.GetTriangles(1).Length > 0);
		Assert.Equal(new[] { "Trees", "Deco" }, deco.GetComponent<MeshRenderer>().sharedMaterials.Select(m => m.name));

		List<Vector2> used = new List<Vector2>();
		TrafficJam[] jams = (TrafficJam[])UnityEngine.Object.FindObjectsOfType(typeof(TrafficJam));
		Assert.NotEmpty(jams);
		// Each jam's trigger box spans an x interval, recorded for the check against the coin
		// groups.
		foreach (TrafficJam jam in jams) {
			Assert.Same(jam.GetComponent<BoxCollider>(), jam.trafficJamCollider);
			Assert.True(jam.trafficJamCollider.isTrigger);
			Assert.True(jam.GetComponent<Rigidbody>().isKinematic);
			Assert.Equal(jam.transform.childCount, jam.numCars);
			float center = jam.transform.position.x + jam.trafficJamCollider.center.x, half = jam.trafficJamCollider.size.x / 2;
			used.Add(new Vector2(center - half, center + half));
		}

		// The level's width is where the last part ends.
		float width = terrain.terrainParts[terrain.terrainParts.Length - 1].terrainInfo.endPosition.x;
		Transform coins = GameObject.Find("Coins (Main)").transform;
		Assert.True(coins.childCount > 1);
		foreach (Transform group in coins) {
			List<float> xs = new List<float>();
			foreach (Transform coin in group) {
				Vector3 p = coin.position;
				Assert.Equal(HeightAt(terrain, p.x) + 1.5f, p.y, 3);		// on the surface, raised by the coins' offset
				xs.Add(p.x);
			}
			// The ramp group must lie within the last 75 units; the other groups' x spans join the
			// jam intervals.
			if (group.name == "CoinGroup_Ramp")
				Assert.All(xs, x => Assert.InRange(x, width - 75, width));
			else
				used.Add(new Vector2(xs.Min(), xs.Max()));
		}
		// Sorted by start, each interval must begin after the one before ends, so no coin group
		// overlaps a jam or another group.
		used.Sort((a, b) => a.x.CompareTo(b.x));
		for (int i = 1; i < used.Count; i++)
			Assert.True(used[i].x > used[i - 1].y, "overlap at " + used[i].x);
	}

	[Theory]
	[InlineData(false, "Level_1_1")]
	[InlineData(true, "Level_Endless")]
	public void AMissingGlobalLevelIsReportedAndTheValuesInPlaceAreUsed(bool endless, string levelName) {
		TerrainHandler handler = Play(endless ? Endless : Story);
		// Renaming the GlobalLevel resource makes the lookup by name miss it on the reload.
		handler.resourceManager.GetXMLFileTextByName("GlobalLevel").name = "Renamed";
		// A downValue set beforehand shows whether the values in place survive the reload.
		handler.levelHandler.BeginPart.downValue = 3;
		StringWriter console = new StringWriter();
		TextWriter before = Console.Out;
		// The console is restored in finally, so a failing reload cannot leave output redirected.
		Console.SetOut(console);
		try {
			handler.ResetForNewLevel(levelName);
		} finally {
			Console.SetOut(before);
		}

		Assert.Contains("Warning: ", console.ToString());
		Assert.Contains("GlobalLevel", console.ToString());
		// The begin part starts at the kept downValue of 3 instead of GlobalLevel's 10.
		Assert.Equal(3f, handler.CurrentTotalTerrain.terrainParts[0].terrainInfo.startPosition.y);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(MeshCollider)));		// the level before is gone
	}

	//---------------------------------------------------------------------------------------------
	// the indices of the terrain parts
	[Theory]
	[InlineData(true, new[] { 0, 1, 3, 19, 22, 24 })]
	[InlineData(false, new[] { 0, 0, 2, 18, 21, 23 })]
	public void PartIndicesFollowTheFlatOrNonFlatBeginning(bool isFlat, int[] expected) {
		LevelHandler level = NewLevelHandler();
		level.FirstPart.isFlat = isFlat;

		// The default counts give, when flat: 1 begin, 2 first, 16 main, 3 last, 2 ramp, 24 in
		// all. When not flat there is no begin part: first starts at 0 and each later index moves
		// down by one, 23 in all.
		LevelHandler.TerrainKindIntervals kinds = level.GetTerrainKindIntervals();

		Assert.Equal(expected, new[] { kinds.beginIndex, kinds.firstIndex, kinds.mainIndex, kinds.lastIndex, kinds.rampIndex, kinds.totalCount });
		Assert.Equal(expected[5], level.GetTotalNumberOfTerrainParts());
	}

	//---------------------------------------------------------------------------------------------
	// the resource manager
	[Fact]
	public void ResourceManagerFindsByNameAndGivesNullForAnUnknownName() {
		ResourceManager resources = LevelScene().resourceManager;

		// Each lookup is by exact name; an unknown name gives null rather than throwing.
		Assert.Equal("L2_TerrainMaterial", resources.GetMaterialByName("L2_TerrainMaterial").name);
		Assert.Equal("LevelObjects_2_3", resources.GetLevelObjectsByName("LevelObjects_2_3").name);
		Assert.Contains("<RawLevel>", resources.GetXMLFileTextByName("Level_4_3").text);
		// The document form is parsed xml, here read for GlobalLevel's ramp upValue.
		Assert.Equal("8", resources.GetXMLFileDocumentByName("GlobalLevel").SelectSingleNode("/GlobalLevel/rampPart/upValue").InnerText);
		Assert.Null(resources.GetMaterialByName("Unknown"));
		Assert.Null(resources.GetLevelObjectsByName("Unknown"));
		Assert.Null(resources.GetXMLFileTextByName("Unknown"));
		Assert.Null(resources.GetXMLFileDocumentByName("Unknown"));
	}

	//---------------------------------------------------------------------------------------------
	// the out-of-field camera and the scene tag
	[Fact]
	public void OutOfFieldCameraFollowsItsCharacterAtItsOffsets() {
		GameObject character = new GameObject("Character");
		OutOfFieldCamera camera = new GameObject("Camera").AddComponent<OutOfFieldCamera>();
		camera.characterObject = character;
		camera.deltaPosition = new Vector3(0, 2, -10);
		camera.deltaLookAt = new Vector3(10, 2, 0);
		Host.Step();
		character.transform.position = new Vector3(30, 5, 0);
		Host.Step();

		// Position is character plus deltaPosition, (30, 5, 0) + (0, 2, -10) = (30, 7, -10); it
		// looks at (30, 5, 0) + (10, 2, 0) = (40, 7, 0), so its forward is (10, 0, 10) normalised.
		Near(new Vector3(30, 7, -10), camera.transform.position);
		Near(new Vector3(1, 0, 1).normalized, camera.transform.rotation * Vector3.forward);		// towards character + deltaLookAt
	}

	[Theory]
	[InlineData(0, "Level01_TerrainMaterial", "L1 TerrainBack")]
	[InlineData(1, "L2_TerrainMaterial", "L2 TerrainBack")]
	[InlineData(2, "Level03_TerrainMaterial", "L1 TerrainBack")]
	[InlineData(3, "Level04_TerrainMaterial", "L1 TerrainBack")]
	public void TheSceneTagPicksTheTerrainMaterials(int scenesTag, string front, string back) {
		TerrainHandler handler = LevelScene();
		// MyManager.scenesTag is static, so it is set only around the load and put back to 0
		// before the asserts, keeping it from reaching other tests.
		MyManager.scenesTag = scenesTag;

		handler.levelHandler.levelExporter.LoadRawLevel(handler.resourceManager.GetXMLFileDocumentByName("Level_1_1"));
		MyManager.scenesTag = 0;

		// Tags 0, 2 and 3 keep the L1 background; only tag 1 gives the L2 one.
		Assert.Equal(front, handler.levelHandler.Common.material.name);
		Assert.Equal(back, handler.levelHandler.Common.background.material.name);
	}

	//---------------------------------------------------------------------------------------------
	// the rules the levels rest on
	[Fact]
	public void ValidateVariablesClampsValuesOutOfRange() {
		LevelHandler level = NewLevelHandler();
		// Each value is set past its limit, except the ramp's 30, which is in range.
		level.Common.meshSegments = 0;
		level.Common.meshDimension = new Vector2(-2, 0);
		level.Common.hillStretch = new Vector2(0, 3);
		level.FirstPart.numberOfTerrainParts = -1;
		level.FirstPart.lengthOfFlatBeginning = -5;
		level.FirstPart.lengthOfUpDirection = 101;
		level.MainPart.lengthOfHillFadeIn = 150;
		level.LastPart.lengthOfHillStretchFade = -1;
		level.RampPart.numberOfTerrainParts = 0;
		level.RampPart.lengthOfUpDirection = 30;
		level.Background.meshSegments = 0;

		level.ValidateVariables();

		// Counts and mesh dimensions go up to 1, the hill stretch x to 0.0001, and lengths are
		// held to 0 to 100; the ramp's 30 stays as set.
		Assert.Equal(1, level.Common.meshSegments);
		Assert.Equal(new Vector2(1, 1), level.Common.meshDimension);
		Assert.Equal(new Vector2(0.0001f, 3), level.Common.hillStretch);
		Assert.Equal(1, level.FirstPart.numberOfTerrainParts);
		Assert.Equal(0f, level.FirstPart.lengthOfFlatBeginning);
		Assert.Equal(100f, level.FirstPart.lengthOfUpDirection);
		Assert.Equal(100f, level.MainPart.lengthOfHillFadeIn);
		Assert.Equal(0f, level.LastPart.lengthOfHillStretchFade);
		Assert.Equal(1, level.RampPart.numberOfTerrainParts);
		Assert.Equal(30f, level.RampPart.lengthOfUpDirection);
		Assert.Equal(1, level.Background.meshSegments);
	}

	[Theory]
	[InlineData(true, "rampPart", "")]
	[InlineData(false, "firstPart", "<lengthOfFlatBeginning>100</lengthOfFlatBeginning>")]
	public void ARiseOfLength0AtTheEndOfAPartIsReachedThere(bool ramp, string part, string flat) {
		TerrainHandler handler = LevelScene();
		LevelHandler level = handler.levelHandler;
		level.levelExporter.LoadRawLevel(handler.resourceManager.GetXMLFileDocumentByName("Level_1_1"));
		// The GlobalLevel gives only that part's rise, length 0 and upValue 9, and for the first
		// part a flat beginning of 100.
		level.levelExporter.LoadGlobalLevel(Xml("<GlobalLevel><" + part + ">" + flat + "<lengthOfUpDirection>0</lengthOfUpDirection><upValue>9</upValue></" + part + "></GlobalLevel>"));

		TotalTerrain terrain = handler.generator.GenerateTerrain();

		LevelHandler.TerrainKindIntervals kinds = terrain.kindIntervals;
		// The ramp runs to the total count and the first part to the main index; the kind's last
		// part must end 9 above where the kind started, and for the first part the main part must
		// start right at that end.
		int first = ramp ? kinds.rampIndex : kinds.firstIndex, next = ramp ? kinds.totalCount : kinds.mainIndex;
		Vector2 end = terrain.terrainParts[next - 1].terrainInfo.endPosition;
		Assert.Equal(terrain.terrainParts[first].terrainInfo.startPosition.y + 9, end.y, 3);
		if (!ramp)
			Assert.Equal(end, terrain.terrainParts[next].terrainInfo.startPosition);
	}

	[Fact]
	public void LevelExporterReadsNestedValuesInAnyCultureAndResetsTheOnesNotGiven() {
		TerrainHandler handler = LevelScene();
		LevelHandler level = handler.levelHandler;
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");		// a decimal comma must not change the xml's numbers
		try {
			// The prefab name has spaces around it, the values sit in nested elements, and an xml
			// comment stands among them.
			level.levelExporter.LoadRawLevel(Xml("<RawLevel><common><levelObjectsPrefab> LevelObjects_2_3 </levelObjectsPrefab>" +
				"<terrainSeed><offset>0.5</offset><randomOnStart>true</randomOnStart></terrainSeed>" +
				"<meshDimension><y>7.5</y></meshDimension><!-- a comment --></common></RawLevel>"));
			level.levelExporter.LoadGlobalLevel(Xml("<GlobalLevel><firstPart><isFlat>false</isFlat></firstPart>" +
				"<background><posOffset><z>9.25</z></posOffset></background></GlobalLevel>"));
		} finally {
			CultureInfo.CurrentCulture = culture;
		}

		Assert.Same(handler.resourceManager.GetLevelObjectsByName("LevelObjects_2_3"), level.Common.levelObjectsPrefab);
		Assert.Equal(0.5f, level.Common.terrainSeed.offset);
		Assert.True(level.Common.terrainSeed.randomOnStart);
		// Only y was given, so x keeps 5; the background offset likewise keeps -40 and 0 around
		// the given z.
		Assert.Equal(new Vector2(5, 7.5f), level.Common.meshDimension);
		Assert.False(level.FirstPart.isFlat);
		Assert.Equal(new Vector3(-40, 0, 9.25f), level.Background.posOffset);

		// A second raw level that names an unknown prefab and nothing else.
		level.levelExporter.LoadRawLevel(Xml("<RawLevel><common><levelObjectsPrefab>Unknown</levelObjectsPrefab></common></RawLevel>"));

		// The unknown prefab gives null, and the values not given go back to their defaults:
		// offset 0 and dimension (5, 5).
		Assert.Null(level.Common.levelObjectsPrefab);
		Assert.Equal(0f, level.Common.terrainSeed.offset);
		Assert.Equal(new Vector2(5, 5), level.Common.meshDimension);
		Assert.False(level.FirstPart.isFlat);		// the global level stays as loaded
	}
}
