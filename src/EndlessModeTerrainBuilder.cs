using System;
using System.IO;                     // StreamWriter
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;      // XML - Methoden
using UnityEngine;

public class EndlessModeTerrainBuilder : MonoBehaviour {
	private TerrainHandler terrainHandler;

	public TerrainSettings terrainSettings = new TerrainSettings();
	public LevelObjectPrefabs levelObjectPrefabs = new LevelObjectPrefabs();
	public LevelObjectSettings levelObjectSettings = new LevelObjectSettings();

	private List<GroupInterval> setLevelObjectsIntervals = new List<GroupInterval>();
 
	void Start()
	{
		InitSceneRe ();
		Debug.LogError ("Start()++++++++++++");
	}

	void InitSceneRe()
	{
		GameObject[] dynamicTreesPrefabs;
		// Any scene tag other than 1 to 3 falls back to the default tree set and material. This
		// needs at least one decoMaterials slot and four treeMaterials.
		switch (MyManager.scenesTag) {
		case 0:
			dynamicTreesPrefabs = levelObjectPrefabs.trees;
			levelObjectSettings.decoMaterials [0] = levelObjectPrefabs.treeMaterials [0];
			break;
		case 1:		
			dynamicTreesPrefabs = levelObjectPrefabs.winter_trees;
			levelObjectSettings.decoMaterials [0] = levelObjectPrefabs.treeMaterials [1];
			break;
		case 2:		
			dynamicTreesPrefabs = levelObjectPrefabs.summer_trees;
			levelObjectSettings.decoMaterials [0] = levelObjectPrefabs.treeMaterials [2];
			break;
		case 3:		
			dynamicTreesPrefabs = levelObjectPrefabs.deserts;
			levelObjectSettings.decoMaterials [0] = levelObjectPrefabs.treeMaterials [3];
			break;
		default:		
			dynamicTreesPrefabs = levelObjectPrefabs.trees;
			levelObjectSettings.decoMaterials [0] = levelObjectPrefabs.treeMaterials [0];
			break;
		}		
		// The inspector's dynamicTrees value is replaced on every Start, and GetTrees reads only
		// this field.
		levelObjectPrefabs.dynamicTrees = dynamicTreesPrefabs;
	}

	void InitScene0()
	{
		string tree_n = "Tree_";
		for(int i=1;i<20;i++)
		{
			Debug.LogError(tree_n+i+"++++++++++++++++++++++");
			 
			var prefabSceneXmls = Resources.LoadAll("Graphics/Prefabs/LevelObjects/ZenDeco/Desert")as UnityEngine.GameObject[];
			for(int j=0;j<3;j++)
			{
				Debug.LogError(prefabSceneXmls[j].name + "+++++++++++++++");
			}

			if(prefabSceneXmls == null){break;}
		}
	}

	void InitScene1()
	{
		string tree_n = "Winter_tree_";
		for(int i=1;i<20;i++)
		{
			Debug.LogError(tree_n+i+".FBX++++++++++++++++++++++");
			GameObject go = Resources.Load(tree_n+i, typeof(GameObject)) as GameObject;
			if(null == go){break;}
		}
	}
	void InitScene2()
	{
		string tree_n ="Forest";
		for(int i=1;i<20;i++)
		{
			Debug.LogError(tree_n+i+".FBX++++++++++++++++++++++");
			var go = Resources.Load<GameObject>(tree_n+i+".FBX"); 
			if(null == go){break;}
		}
	}

	void InitScene3()
	{
		string tree_n ="Desert_tree (";
		for(int i=1;i<20;i++)
		{
			Debug.LogError(tree_n+i+".FBX++++++++++++++++++++++");
			var go = Resources.Load<GameObject>(tree_n+i+").FBX"); 
			if(null == go){break;}
		}
	}

	// MARK: - BUILD TERRAIN & LEVEL
	//------------------------------------------------------------------------------------
	public void Init(TerrainHandler terrainHandler){
		this.terrainHandler = terrainHandler;
	}


	public void BuildNewTerrain(ref TotalTerrain totalTerrain, ref GameObject levelObjects, string xmlLevelName){

		// Init the needed Settings (Terrain and Level)
		XmlDocument xmlDocumentLevel = terrainHandler.resourceManager.GetXMLFileDocumentByName(xmlLevelName);
		if(xmlDocumentLevel != null){

			// Load the Map with the Map-Xml
			terrainHandler.levelHandler.levelExporter.LoadRawLevel(xmlDocumentLevel);

			// Load the GlobalLevel to the terrain (And Check if gloabl level exist)
			XmlDocument xmlDocumentGlobalLevel = terrainHandler.resourceManager.GetXMLFileDocumentByName(terrainHandler.levelHandler.Common.globalLevelName);
			// A missing global level only logs a warning. The terrain is still generated from the
			// raw level alone.
			if(xmlDocumentGlobalLevel == null){
				Debug.LogWarning("EndlessModeTerrainBuilder.BuildNewTerrain(): A GlobalLevel with xmlName '" + terrainHandler.levelHandler.Common.globalLevelName + "' does't exist in RawLevel '" + xmlLevelName + "'.");
			}else{
				terrainHandler.levelHandler.levelExporter.LoadGlobalLevel(xmlDocumentGlobalLevel);
			}


			// Generate the Terrain
			CreateRandomValuesOnLevel();
			totalTerrain = terrainHandler.generator.GenerateTerrain();
			terrainHandler.generator.GetTotalColliderMesh(ref totalTerrain);

		}else{
			Debug.LogWarning("TerrainHandler.ResetForNewLevel(): The Level with Name '" + xmlLevelName + "' doesn't exist in ResourceManager.");
			// On an unknown level name both ref arguments are left untouched, so the previous
			// terrain and objects stay in place.
			return;
		}


		// Create LevelObjects (Level Dekos)
		if(levelObjects != null){
			// The old level objects are destroyed immediately, before their replacements are
			// created.
			DestroyImmediate(levelObjects);
		}
		levelObjects = CreateLevelObjects(totalTerrain);
	}

	// MARK: - Terrain
	//------------------------------------------------------------------------------------
	// Creat random Values for the first Level Start
	// Here are the changes with the specific Terrain on Level etc...
	private void CreateRandomValuesOnLevel(){
		// The float overload includes both ends. The cast then truncates toward zero, so a roll of
		// 12.9 becomes seed 12.
		terrainHandler.levelHandler.Common.terrainSeed.seed = (int)UnityEngine.Random.Range(terrainSettings.randomSeed.min, terrainSettings.randomSeed.max);
		terrainHandler.levelHandler.Common.terrainSeed.offset = UnityEngine.Random.Range(terrainSettings.randomOffset.min, terrainSettings.randomOffset.max);
		terrainHandler.levelHandler.Common.terrainSeed.randomOnStart = false;
		terrainHandler.levelHandler.Common.hillStretch = new Vector2(UnityEngine.Random.Range(terrainSettings.randomHillStretchX.min, terrainSettings.randomHillStretchX.max), UnityEngine.Random.Range(terrainSettings.randomHillStretchY.min, terrainSettings.randomHillStretchY.max));
		// The int overload excludes max, so the part count runs from min to max-1.
		terrainHandler.levelHandler.MainPart.numberOfTerrainParts = UnityEngine.Random.Range((int)terrainSettings.randomTerrainParts.min, (int)terrainSettings.randomTerrainParts.max);
	}


	// MARK: - Level-Deko
	//------------------------------------------------------------------------------------
	/**
	 * Create level-objects.
	 * 
	 * @param totalTerrain The total-terrain the LevelObjects must be created.
	 * @return GameObject Root-gameobject of all created level-objects
	 */
	private GameObject CreateLevelObjects(TotalTerrain totalTerrain){
		// Intervals from the previous level are dropped here, so they cannot block placement on
		// the new terrain.
		setLevelObjectsIntervals.Clear();
		GameObject levelObjectsRoot = Global.CreateEmptyGameObject(null, "LevelObjects (Main)");

		GameObject levelDekoRoot = CreateLevelDeco(totalTerrain);
		// Traffic jams must be built before coins. Coins then see the jam intervals and step
		// around them. Swapping the calls would let coins claim space first. Deco ignores the
		// interval list entirely.
		GameObject trafficJamRoot = CreateTrafficJams(totalTerrain);
		GameObject coinRoot = CreateCoins(totalTerrain);

		// Set the root-objects as children from 'levelObjectsRoot'
		levelDekoRoot.transform.parent = levelObjectsRoot.transform;
		trafficJamRoot.transform.parent = levelObjectsRoot.transform;
		coinRoot.transform.parent = levelObjectsRoot.transform;

		return levelObjectsRoot;
	}


	// MARK: - Coin
	//------------------------------------------------------------------------------------
	/**
	 * Create Coins for the endless-level.
	 * 
	 * @param totalTerrain The terrainPart the LevelObjects must be created.
	 * @return GameObject Root-gameobject of the coins
	 */
	private GameObject CreateCoins(TotalTerrain totalTerrain){
		GameObject groupRoot = Global.CreateEmptyGameObject(null, "Coins (Main)");

		float levelWidth = GetTerrainWidth(totalTerrain);

		// The first group starts one random gap after startPosX, not exactly at it.
		float posX = levelObjectSettings.coinSettings.startPosX + GetNextDistance(LevelObjectKind.coins);
		// Only group starts must lie left of this bound, so a group's items can reach up to
		// itemsLength beyond it. Example: width 1000 and relEndPosX 100 mean the last start is
		// below 900.
		float levelRightEndPosX = levelWidth - levelObjectSettings.coinSettings.relEndPosX;

		int addedGroups = 0;
		int addedItems = 0;

		int itemCounter = 0;
		while(posX < levelRightEndPosX){

			// The int overload of Random.Range excludes max, so counts run from min to max-1.
			// Example: min 3, max 6 gives 3, 4 or 5. Equal min and max always yields min.
			int itemCount = UnityEngine.Random.Range((int)levelObjectSettings.coinSettings.itemCount.min, (int)levelObjectSettings.coinSettings.itemCount.max);
			// This is the span from the first to the last item. Example: 5 coins 10 apart give 40,
			// and a single coin gives 0.
			float itemsLength = levelObjectSettings.coinSettings.itemDistance * (itemCount-1);
			if(ConflictsWithAnotherGroup(new GroupInterval(posX, itemsLength)) == true){
				// On a conflict, x skips ahead by a random conflict distance, and the next pass
				// rolls a fresh itemCount. itemCounter still increases, so group names can skip
				// numbers.
				posX += GetNextConfictDistance();
			}else{

				// Create group-object
				GameObject itemGroup = Global.CreateEmptyGameObject(groupRoot, "CoinGroup_" + itemCounter);
				itemGroup.transform.localPosition = new Vector3(posX, 0, 0);
				itemGroup.layer = LayerMask.NameToLayer(levelObjectSettings.coinSettings.layerName);

				// Instantiate a item-objects
				for(int i=0; i<itemCount; i++){
					float itemPosX = levelObjectSettings.coinSettings.itemDistance * i;
					// The coin's local x is relative to its group. Its height is looked up at the
					// absolute x, posX + itemPosX, because the group sits at posX under a root
					// still at the origin.
					GameObject item = CreateCoin(totalTerrain, itemGroup, itemPosX, posX + itemPosX);
					item.name = "Coin_" + i;

					addedItems++;
				}

				// Add group to are-ineteval list
				setLevelObjectsIntervals.Add(new GroupInterval(posX, itemsLength));
				addedGroups++;

				// Set posX new
				posX += GetNextDistance(LevelObjectKind.coins) + itemsLength;
			}
			itemCounter++;
		}

		// CREATE RAMP-COINS
		int rampItemCount = levelObjectSettings.coinSettings.rampCoins.itemCount;
		// Ramp coins run leftwards from this point, with negative local x. Example: width 1000,
		// reverseStartPosX 100, itemDistance 10 and 10 coins give x from 900 down to 810. They are
		// neither tested against nor added to the interval list.
		float rampPosX = levelWidth - levelObjectSettings.coinSettings.rampCoins.reverseStartPosX;
		GameObject rampItemGroup = Global.CreateEmptyGameObject(groupRoot, "CoinGroup_Ramp");
		rampItemGroup.transform.localPosition = new Vector3(rampPosX, 0, 0);
		rampItemGroup.layer = LayerMask.NameToLayer(levelObjectSettings.coinSettings.layerName);

		// Instantiate a item-objects
		for(int i=0; i<rampItemCount; i++){
			float itemPosX = -(levelObjectSettings.coinSettings.itemDistance * i);
			GameObject item = CreateCoin(totalTerrain, rampItemGroup, itemPosX, rampPosX + itemPosX);
			item.name = "Coin_" + i;

			addedItems++;
		}
		addedGroups++;


		// Set the whole group at the z.position (Behind or Into Terrain)
		Vector3 itemOffset = groupRoot.transform.localPosition + levelObjectSettings.coinSettings.offset;
		groupRoot.transform.localPosition = itemOffset;

		Debug.Log("EndlesModeTerrainBuilder.CreateCoins(): " + addedItems + " items were created in " + addedGroups + " groups.");

		return groupRoot;
	}

	/**
	 * Create a coin and add it to hill.
	 * 
	 * @param totalTerrain The terrainPart the level-object must be created.
	 * @param groupRootObject Parent group-Object of the item
	 * @param posXInGroupGroup The x-Position of the item in the group (parent)
	 * @param terrainPosX The xPosition in the world.
	 * @return GameObject Coin-gameobject
	 */
	private GameObject CreateCoin(TotalTerrain totalTerrain, GameObject groupRootObject, float posXInGroupGroup, float terrainPosX){
		GameObject coin = Global.InstantiateObject(levelObjectPrefabs.coin, groupRootObject, "Coin");
		coin.layer = LayerMask.NameToLayer(levelObjectSettings.coinSettings.layerName);

		// Set height
		Vector3 coinPos = new Vector3(posXInGroupGroup, GetHillHeightOnPosition(totalTerrain, terrainPosX), 0);
		coin.transform.localPosition = coinPos;

		// Scale the Coin to its own coinSize
		float scaleFactor = levelObjectSettings.coinSettings.scaleFactor;
		Vector3 locScale = coin.transform.localScale;
		locScale.x *= scaleFactor;
		locScale.y *= scaleFactor;
		locScale.z *= scaleFactor;
		coin.transform.localScale = locScale;


		return coin;
	}


	// MARK: - TrafficJams
	//------------------------------------------------------------------------------------
	/**
	 * Create TrafficJams for the endless-level.
	 * 
	 * @param totalTerrain The terrainPart the LevelObjects must be created.
	 * @return GameObject Root-gameobject of the traffic-jams
	 */
	private GameObject CreateTrafficJams(TotalTerrain totalTerrain){
		GameObject groupRoot = Global.CreateEmptyGameObject(null, "TrafficJams (Main)");

		float levelWidth = GetTerrainWidth(totalTerrain);

		float posX = levelObjectSettings.trafficJamSettings.startPosX + GetNextDistance(LevelObjectKind.trafficJams);
		float levelRightEndPosX = levelWidth - levelObjectSettings.trafficJamSettings.relEndPosX;

		int trafficJamCarsIndex = 0;

		int itemCounter = 0;
		while(posX < levelRightEndPosX){

			int itemCount = UnityEngine.Random.Range((int)levelObjectSettings.trafficJamSettings.itemCount.min, (int)levelObjectSettings.trafficJamSettings.itemCount.max);
			float itemsLength = levelObjectSettings.trafficJamSettings.itemDistance * (itemCount-1);
			if(ConflictsWithAnotherGroup(new GroupInterval(posX, itemsLength)) == true){
				posX += GetNextConfictDistance();
			}else{

				// Create group-object
				GameObject itemGroup = Global.CreateEmptyGameObject(groupRoot, "TrafficJam_" + itemCounter);
				itemGroup.transform.localPosition = new Vector3(posX, 0, 0);
				itemGroup.layer = LayerMask.NameToLayer(levelObjectSettings.trafficJamSettings.layerName);

				// Instantiate a item-objects
				for(int i=0; i<itemCount; i++){
					GameObject item = Global.InstantiateObject(levelObjectPrefabs.trafficJamCars[trafficJamCarsIndex], itemGroup, "Car_" + i);

					float itemPosX = levelObjectSettings.trafficJamSettings.itemDistance * i;

					Vector3 itemPos = new Vector3(itemPosX, GetHillHeightOnPosition(totalTerrain, posX + itemPosX), 0);
					item.transform.localPosition = itemPos;

					// GetHillDirection returns a unit vector, so its y is the sine of the slope.
					// Asin turns it into an angle: a (1,1) slope normalises to y 0.707, which
					// gives 45 degrees, and a flat (1,0) gives 0.
					float hillDirectionAngle = Mathf.Asin(GetHillDirection(totalTerrain, posX + itemPosX).y) * Mathf.Rad2Deg;
					Quaternion hillRotation = Quaternion.Euler(new Vector3(0, 0, hillDirectionAngle));
					Quaternion unityCarCorrection = Quaternion.Euler(new Vector3(270, 0, 0));
					Quaternion unityCarCorrectionInverse = Quaternion.Inverse(unityCarCorrection);
					// Since unityCarCorrectionInverse * unityCarCorrection is the identity, this
					// equals hillRotation * the instantiated localRotation. The slope tilt about z
					// is applied on top of the prefab's own orientation.
					Quaternion itemRotation = (hillRotation) * (item.transform.localRotation * unityCarCorrectionInverse) * unityCarCorrection;
					item.transform.localRotation = itemRotation;

					// Scale the Car to its own carSize
					float scaleFactor = levelObjectSettings.trafficJamSettings.scaleFactor;
					Vector3 locScale = item.transform.localScale;
					locScale.x *= scaleFactor;
					locScale.y *= scaleFactor;
					locScale.z *= scaleFactor;
					item.transform.localScale = locScale;

					// The car index persists across groups. Prefabs are cycled round-robin over
					// the whole level rather than restarting at each jam.
					trafficJamCarsIndex++;
					if(trafficJamCarsIndex >= levelObjectPrefabs.trafficJamCars.Length){
						trafficJamCarsIndex = 0;
					}
				}

				// Add TrafficJam-Components
				BoxCollider newCollider = itemGroup.AddComponent<BoxCollider>();
				// The collider's x size scales with the span between the first and last car. A
				// one-car jam has an x size of 0.
				newCollider.size = new Vector3(itemsLength * levelObjectSettings.trafficJamSettings.colliderAddScaleX, 1, 5);
				// The centre sits halfway along the cars, so the collider extends equally past
				// both ends.
				newCollider.center = new Vector3(itemsLength * 0.5F, 0, 0);
				newCollider.isTrigger = true;

				// Unity only reports trigger contacts when one of the two objects has a Rigidbody.
				// These settings keep the jam itself from moving.
				Rigidbody rigidBody = itemGroup.AddComponent<Rigidbody>();
				rigidBody.constraints = RigidbodyConstraints.FreezeAll;
				rigidBody.isKinematic = true;
				rigidBody.useGravity = false;

				TrafficJam trafficJam = itemGroup.AddComponent<TrafficJam>();
				trafficJam.trafficJamCollider = newCollider;

				trafficJam.numCars = itemCount;

				// Add group to are-ineteval list
				float usedColliderLength = (itemsLength * levelObjectSettings.trafficJamSettings.colliderAddScaleX);
				// A jam's interval is its collider span centred on the cars, not the bare car
				// span. Example: itemsLength 20, colliderAddScaleX 1.25 gives length 25 starting
				// at posX - 2.5. The conflict test above still uses the unscaled [posX,
				// posX+itemsLength].
				setLevelObjectsIntervals.Add(new GroupInterval((posX+(itemsLength*0.5F) - usedColliderLength*0.5F), usedColliderLength));

				// Set posX new
				posX += GetNextDistance(LevelObjectKind.trafficJams) + itemsLength;
			}
			itemCounter++;
		}


		// Set the whole group at the z.position (Behind or Into Terrain)
		Vector3 itemOffset = groupRoot.transform.localPosition + levelObjectSettings.trafficJamSettings.offset;
		groupRoot.transform.localPosition = itemOffset;

		return groupRoot;
	}


	/**
	 * Check if the given group-interval intersects with an exisiting group.
	 * 
	 * @param ownGroup The group-interval to check.
	 * @return bool True if there is a conflict with an exiting group.
	 */
	private bool ConflictsWithAnotherGroup(GroupInterval ownGroup){
		// Check if the given group intersects with another existing group.
		float ownGroupStartPos = ownGroup.posX;
		float ownGroupEndPos = ownGroup.posX + ownGroup.length;

		// Compare area-interval of the ownGroup with all other intervals
		for(int i=0; i<setLevelObjectsIntervals.Count; i++){
			float objectGroupStartPos = setLevelObjectsIntervals[i].posX;
			float objectGroupEndPos = setLevelObjectsIntervals[i].posX + setLevelObjectsIntervals[i].length;

			// Check if ownGroup start- or end-position is inside an existing interval
			if(	(ownGroupStartPos >= objectGroupStartPos && ownGroupStartPos <= objectGroupEndPos) 
			   	|| 
			   	(ownGroupEndPos >= objectGroupStartPos && ownGroupEndPos <= objectGroupEndPos) 
			   ){
				return true;
			}

			// Check if start- or end-position of an existing interval is inside the own group-interval
			if(	(objectGroupStartPos >= ownGroupStartPos && objectGroupStartPos <= ownGroupEndPos) 
			   	|| 
			   	(objectGroupEndPos >= ownGroupStartPos && objectGroupEndPos <= ownGroupEndPos) 
			   ){
				return true;
			}
		}

		// No conflicts occured if we get until here
		return false;
	}



	// MARK: - Level-Deko
	//------------------------------------------------------------------------------------
	/**
	 * Create level-deco objects in the endless-level.
	 * 
	 * @param totalTerrain The terrainPart the LevelObjects must be created.
	 * @return GameObject Root-gameobject of the level-objects
	 */
	private GameObject CreateLevelDeco(TotalTerrain totalTerrain){
		GameObject levelDecoRoot = Global.CreateEmptyGameObject(null, "LevelDeco (Main)");

		// Get all levelDeco-Groups (enum-kinds)
		LevelObjectKind[] levelDecos = System.Enum.GetValues(typeof(LevelObjectKind)) as LevelObjectKind[];

		// Seperate lists: Trees and other decos are combined into separate meshes
		// => Two Meshes -> one GameObject with two sub-meshes
		List<CombineInstance> treeCombineList = new List<CombineInstance>();
		List<CombineInstance> otherCombineList = new List<CombineInstance>();

		Mesh treesCombinedMesh = new Mesh();
		Mesh othersCombinedMesh = new Mesh();

		// Iterate over all kinds, create and combine the meshes
		foreach(LevelObjectKind kind in levelDecos){
			// Coins, traffic jams and any future kind without a case return null here and are
			// skipped.
			CombineInstance[] decoObjects = GetLevelDecoObjects(kind, totalTerrain);

			if(decoObjects != null){
				// Trees feed submesh 0 and all other decos submesh 1. This matches
				// decoMaterials[0] being set to the scene's tree material in InitSceneRe.
				if(kind == LevelObjectKind.trees)
					treeCombineList.AddRange(decoObjects);
				else
					otherCombineList.AddRange(decoObjects);
			}
		}



		// TO LIST: Combine the decos
		treesCombinedMesh.CombineMeshes(treeCombineList.ToArray());
		othersCombinedMesh.CombineMeshes(otherCombineList.ToArray());

		CombineInstance[] finalCombineList = new CombineInstance[2];

		finalCombineList[0] = new CombineInstance();
		finalCombineList[0].mesh = treesCombinedMesh;
		// Both submeshes are placed with this builder's own transform.
		finalCombineList[0].transform = this.transform.localToWorldMatrix;

		finalCombineList[1] = new CombineInstance();
		finalCombineList[1].mesh = othersCombinedMesh;
		finalCombineList[1].transform = this.transform.localToWorldMatrix;

		GameObject objectCombinedGameobject = Global.CombineMeshes(finalCombineList, new Global.CombineMeshInfo(levelObjectSettings.decoMaterials , false, false, false), levelDecoRoot, "LevelDecoObjects");
		// The two intermediate meshes are destroyed only after Global.CombineMeshes has been given
		// them.
		Destroy(treesCombinedMesh);
		Destroy(othersCombinedMesh);

		// Move the whole decoGameobject to 'levelObjectSettings.levelDecoOffset'
		levelDecoRoot.transform.localPosition = levelObjectSettings.levelDecoOffset;

		return levelDecoRoot;
	}


	/**
	 * Search in switch-case for the specific level-object-kind settings and call the create function.
	 * 
	 * @param levelDecoKind Kind of the level-objects to create.
	 * @param totalTerrain The terrainPart the LevelObjects must be created.
	 * @return CombineInstance[] gives null if no level-objects created
	 */
	private CombineInstance[] GetLevelDecoObjects(LevelObjectKind levelDecoKind, TotalTerrain totalTerrain){
		switch (levelDecoKind) {		
		case LevelObjectKind.trees:	return GetTrees(totalTerrain);
		case LevelObjectKind.stones:	return GetStones(totalTerrain);
		case LevelObjectKind.pins:	return GetPins(totalTerrain);
		case LevelObjectKind.lamps:	return GetLamps(totalTerrain);
		default: return null;
		}
	}


	// MARK: - TreeSettings
	//------------------------------------------------------------------------------------
	/**
	 * Create trees for the endless-level.
	 * 
	 * @param totalTerrain The terrainPart the LevelObjects must be created.
	 * @return GameObject Root-gameobject of the trees
	 */
	private CombineInstance[] GetTrees(TotalTerrain totalTerrain){
		GameObject transformDummi = Global.CreateEmptyGameObject(null, "TransformDummiObject");
		List<CombineInstance> combine = new List<CombineInstance>();

		// Set the tree-positions
		float levelWidth = GetTerrainWidth(totalTerrain);

		float posX = GetNextDistance(LevelObjectKind.trees);

		int treeCounter = 0;
		while(posX < levelWidth){

			// Random tree-prefab
			int randomTree = UnityEngine.Random.Range(0,levelObjectPrefabs.dynamicTrees.Length);
			//随机不同类型的树木
			MeshFilter treeMeshFilter = levelObjectPrefabs.dynamicTrees[randomTree].GetComponent<MeshFilter>();

			CombineInstance treeCombine;
			treeCombine = new CombineInstance();
						
			Vector3 treePos = new Vector3(posX, GetHillHeightOnPosition(totalTerrain, posX), 0);

			// Move the trees behind (0.1) or before(-0.1) the terrain
			bool treeBefore = UnityEngine.Random.Range(0,1F) >= levelObjectSettings.treeSettings.beforeTerrainFactor;
			if(treeBefore){
				treePos.z = levelObjectSettings.treeSettings.beforeTerrainPos;
			}else{
				treePos.z = levelObjectSettings.treeSettings.behindTerrainPos;
			}
			// Slightly randomise the depth of the object
			treePos.z += UnityEngine.Random.Range(0.001F, 0.05F);

			transformDummi.transform.localPosition = treePos;

			// rotationFactor scales how far the tree follows the slope: 1 tilts fully and 0 keeps
			// it upright.
			float hillDirectionAngle = Mathf.Asin(GetHillDirection(totalTerrain, posX).y) * Mathf.Rad2Deg * levelObjectSettings.treeSettings.rotationFactor;
			// Operands apply right to left: first the 270 degree turn about x, then the slope tilt
			// about z.
			Quaternion treeRotation = Quaternion.Euler(new Vector3(0, 0, hillDirectionAngle))
				* Quaternion.Euler(new Vector3(270, 0, 0));
			transformDummi.transform.localRotation = treeRotation;

			// Random scaling
			float scaleFactor = UnityEngine.Random.Range(levelObjectSettings.treeSettings.scaleFactor.min, levelObjectSettings.treeSettings.scaleFactor.max);
			Vector3 randomScaling = new Vector3(scaleFactor, scaleFactor, scaleFactor);	
			transformDummi.transform.localScale = randomScaling;
			
			// The matrix is captured per tree, so one dummy object can be reused for every
			// instance.
			treeCombine.transform = transformDummi.transform.localToWorldMatrix;
			treeCombine.mesh = treeMeshFilter.sharedMesh;
			combine.Add(treeCombine);

			posX += GetNextDistance(LevelObjectKind.trees);
			treeCounter++;	
		}

		// Destroy the dummi-object
		DestroyImmediate(transformDummi);

		return combine.ToArray();
	}


	// MARK: - StoneSettings
	//------------------------------------------------------------------------------------
	/**
	 * Create stones for the endless-level.
	 * 
	 * @param totalTerrain The terrainPart the LevelObjects must be created.
	 * @return GameObject Root-gameobject of the stones
	 */
	private CombineInstance[] GetStones(TotalTerrain totalTerrain){
		GameObject transformDummi = Global.CreateEmptyGameObject(null, "TransformDummiObject");
		List<CombineInstance> combine = new List<CombineInstance>();

		// Set the tree-positions
		float levelWidth = GetTerrainWidth(totalTerrain);
		
		float posX = GetNextDistance(LevelObjectKind.stones);
		
		int treeCounter = 0;
		while(posX < levelWidth){

			// Random tree-prefab
			int randomStone = UnityEngine.Random.Range(0,levelObjectPrefabs.stones.Length);

			// Decide if the stone is a down- or up-stone?
			bool useUpLocIndex = UnityEngine.Random.Range(0,1F) <= levelObjectSettings.stoneSettings.upFactor;


			MeshFilter treeMeshFilter = levelObjectPrefabs.stones[randomStone].GetComponent<MeshFilter>();
			
			CombineInstance treeCombine;
			treeCombine = new CombineInstance();
			
			Vector3 stonePos = new Vector3(posX, GetHillHeightOnPosition(totalTerrain, posX), levelObjectSettings.stoneSettings.zOffset);
			if(useUpLocIndex){
				stonePos.y += levelObjectSettings.stoneSettings.up.yOffset;
			}else{
				stonePos.y += levelObjectSettings.stoneSettings.down.yOffset;
			}
			transformDummi.transform.localPosition = stonePos;

			float rotationFactor = useUpLocIndex ? levelObjectSettings.stoneSettings.up.rotationFactor : levelObjectSettings.stoneSettings.down.rotationFactor;
			float hillDirectionAngle = Mathf.Asin(GetHillDirection(totalTerrain, posX).y) * Mathf.Rad2Deg * rotationFactor;
			Quaternion stoneRotation = Quaternion.Euler(new Vector3(0, 0, hillDirectionAngle))
				* Quaternion.Euler(new Vector3(270, 0, 0));
			transformDummi.transform.localRotation = stoneRotation;
			
			// Random scaling
			Interval scaleIntervall = useUpLocIndex ? levelObjectSettings.stoneSettings.up.scaleFactor : levelObjectSettings.stoneSettings.down.scaleFactor;
			float scaleFactor = UnityEngine.Random.Range(scaleIntervall.min, scaleIntervall.max);
			Vector3 randomScaling = new Vector3(scaleFactor, scaleFactor, scaleFactor);	
			transformDummi.transform.localScale = randomScaling;
			
			treeCombine.transform = transformDummi.transform.localToWorldMatrix;
			treeCombine.mesh = treeMeshFilter.sharedMesh;
			combine.Add(treeCombine);
			
			posX += GetNextDistance(LevelObjectKind.stones);
			treeCounter++;	
		}
		
		// Destroy the dummi-object
		DestroyImmediate(transformDummi);
		
		return combine.ToArray();
	}



	// MARK: - PinSettings
	//------------------------------------------------------------------------------------
	/**
	 * Create pins for the endless-level.
	 * 
	 * @param totalTerrain The terrainPart the LevelObjects must be created.
	 * @return GameObject Root-gameobject of the pins
	 */
	private CombineInstance[] GetPins(TotalTerrain totalTerrain){
		GameObject transformDummi = Global.CreateEmptyGameObject(null, "TransformDummiObject");
		List<CombineInstance> combine = new List<CombineInstance>();
		
		// Set the tree-positions
		float levelWidth = GetTerrainWidth(totalTerrain);
		float posX = GetNextDistance(LevelObjectKind.pins);
		
		// Get prefab infos
		MeshFilter sourcePinMeshFilter = levelObjectPrefabs.pin.GetComponent<MeshFilter>();

		int pinCounter = 0;
		while(posX < levelWidth){

			// Calc kind of itemCount
			int itemCount = UnityEngine.Random.Range((int)levelObjectSettings.pinSettings.itemCount.min, (int)levelObjectSettings.pinSettings.itemCount.max);
			float itemsLength = levelObjectSettings.pinSettings.itemDistance * (itemCount-1);

			// Put all items (pins) to a group
			for(int i=0; i<itemCount; i++){
				float xPos = posX + (i * levelObjectSettings.pinSettings.itemDistance);
				// A group is cut short at the level's right edge instead of placing pins beyond
				// it.
				if(xPos >= levelWidth){
					break;
				}

				CombineInstance itemCombine;
				itemCombine = new CombineInstance();
				
				Vector3 pinsPos = new Vector3(xPos, GetHillHeightOnPosition(totalTerrain, xPos), 0) + levelObjectSettings.pinSettings.offset;
				transformDummi.transform.localPosition = pinsPos;
				
				// Pins stay up.
				Quaternion pinsRotation = Quaternion.Euler(new Vector3(270, 0, 0));
				transformDummi.transform.localRotation = pinsRotation;
				
				float scaleFactor = levelObjectSettings.pinSettings.scaleFactor;
				Vector3 itemScaling = new Vector3(scaleFactor, scaleFactor, scaleFactor);	
				transformDummi.transform.localScale = itemScaling;
				
				itemCombine.transform = transformDummi.transform.localToWorldMatrix;
				itemCombine.mesh = sourcePinMeshFilter.sharedMesh;
				combine.Add(itemCombine);
			}

			// The advance uses the full itemsLength even when the group was cut short at the edge.
			posX += GetNextDistance(LevelObjectKind.pins) + itemsLength;;
			pinCounter++;	
		}
		
		// Destroy the dummi-object
		DestroyImmediate(transformDummi);
		
		return combine.ToArray();
	}


	// MARK: - LampSettings
	//------------------------------------------------------------------------------------
	/**
	 * Create Laps for the endless-level.
	 * 
	 * @param totalTerrain The terrainPart the LevelObjects must be created.
	 * @return GameObject Root-gameobject of the Lamps
	 */
	private CombineInstance[] GetLamps(TotalTerrain totalTerrain){
		GameObject transformDummi = Global.CreateEmptyGameObject(null, "TransformDummiObject");
		List<CombineInstance> combine = new List<CombineInstance>();
		
		// Set the tree-positions
		float levelWidth = GetTerrainWidth(totalTerrain);

		float posX = GetNextDistance(LevelObjectKind.lamps);
		
		// Get prefab infos
		MeshFilter sourceLampMeshFilter = levelObjectPrefabs.lamp.GetComponent<MeshFilter>();
		
		int lampCounter = 0;
		while(posX < levelWidth){

			// Calc kind of itemCount
			int itemCount = UnityEngine.Random.Range((int)levelObjectSettings.lampSettings.itemCount.min, (int)levelObjectSettings.lampSettings.itemCount.max);
			float itemsLength = levelObjectSettings.lampSettings.itemDistance * (itemCount-1);
			
			// Put all items (pins) to a group
			for(int i=0; i<itemCount; i++){
				float xPos = posX + (i * levelObjectSettings.lampSettings.itemDistance);
				// Same edge cut as for pins: lamps stop at the level's right edge.
				if(xPos >= levelWidth){
					break;
				}

				CombineInstance itemCombine;
				itemCombine = new CombineInstance();
				
				Vector3 lampsPos = new Vector3(xPos, GetHillHeightOnPosition(totalTerrain, xPos), 0) + levelObjectSettings.lampSettings.offset;
				transformDummi.transform.localPosition = lampsPos;
				
				// Pins stay up.
				Quaternion pinsRotation = Quaternion.Euler(new Vector3(270, 0, 0));
				transformDummi.transform.localRotation = pinsRotation;
				
				float scaleFactor = levelObjectSettings.lampSettings.scaleFactor;
				Vector3 itemScaling = new Vector3(scaleFactor, scaleFactor, scaleFactor);	
				transformDummi.transform.localScale = itemScaling;
				
				itemCombine.transform = transformDummi.transform.localToWorldMatrix;
				itemCombine.mesh = sourceLampMeshFilter.sharedMesh;
				combine.Add(itemCombine);
			}
			
			posX += GetNextDistance(LevelObjectKind.lamps) + itemsLength;
			lampCounter++;	
		}
		
		// Destroy the dummi-object
		DestroyImmediate(transformDummi);
		
		return combine.ToArray();
	}



	// MARK: - Getter
	//------------------------------------------------------------------------------------
	/**
	 * Get the next Confict-distance (random value in min and max)
	 */
	private float GetNextConfictDistance(){
		return UnityEngine.Random.Range(levelObjectSettings.onObjectConfictDistance.min, levelObjectSettings.onObjectConfictDistance.max);
	}


	/**
	 * Get the next distance (random value in min and max).
	 */
	private float GetNextDistance(LevelObjectKind kind){
		switch (kind) {		
		case LevelObjectKind.trees: return UnityEngine.Random.Range(levelObjectSettings.treeSettings.distance.min, levelObjectSettings.treeSettings.distance.max);
		case LevelObjectKind.stones: return UnityEngine.Random.Range(levelObjectSettings.stoneSettings.distance.min, levelObjectSettings.stoneSettings.distance.max);
		case LevelObjectKind.pins: return UnityEngine.Random.Range(levelObjectSettings.pinSettings.distance.min, levelObjectSettings.pinSettings.distance.max);
		case LevelObjectKind.lamps: return UnityEngine.Random.Range(levelObjectSettings.lampSettings.distance.min, levelObjectSettings.lampSettings.distance.max);
		case LevelObjectKind.coins: return UnityEngine.Random.Range(levelObjectSettings.coinSettings.distance.min, levelObjectSettings.coinSettings.distance.max);
		case LevelObjectKind.trafficJams: return UnityEngine.Random.Range(levelObjectSettings.trafficJamSettings.distance.min, levelObjectSettings.trafficJamSettings.distance.max);
		// All current kinds have a case, so this constant only applies to values outside the enum.
		default: return 10.0F;
		}
	}


	/**
	 * Get the width of a terrain.
	 */
	private float GetTerrainWidth(TotalTerrain totalTerrain){
		// The right edge of the part at index kindIntervals.totalCount-1 is taken as the level
		// width. This requires totalCount to be at least 1.
		return totalTerrain.terrainParts[totalTerrain.kindIntervals.totalCount-1].terrainInfo.endPosition.x;
	}


	/**
	 * Get the direction of the hill on a specific position.
	 * 
	 * @param totalTerrain totalTerrain where the direction is taken.
	 * @param posX Horizntal position where to take direction-value
	 * @return Vector3 Direction of the hill on posX.
	 */
	private Vector3 GetHillDirection(TotalTerrain totalTerrain, float posX){
		int terrainPartIndex = GetTerrainPartIndex(totalTerrain, posX);
		// Outside every part, or when the found point is the last one, the direction falls back to
		// flat (1,0). That yields a tilt of 0 degrees.
		if(terrainPartIndex < 0){
			// No terrain at this position
			return new Vector2(1, 0);
		}

		TerrainPart terrainPart = totalTerrain.terrainParts[terrainPartIndex];
		float partStart = terrainPart.terrainInfo.startPosition.x;

		int index1 = -1;
		int index2 = -1;	
		for(int i=0; i<terrainPart.terrainInfo.surfacepoints.Count; i++){
			if(terrainPart.terrainInfo.surfacepoints[i].point.x + partStart >= posX){
				index1 = i;
				index2 = i+1;
				break;
			}
		}

		if(index1 >= 0 && index2 < terrainPart.terrainInfo.surfacepoints.Count){
			Vector2 direction = (terrainPart.terrainInfo.surfacepoints[index2].point - terrainPart.terrainInfo.surfacepoints[index1].point).normalized;
			return direction;
		}else{
			return new Vector2(1, 0);
		}
	}


	/**
	 * Get the height of the hill at a specific position
	 * 
	 * @param totalTerrain The totalTerrain to get the position
	 * @param posX The x-Position on the totalTerrain.
	 * @return float Height on posX
	 */
	private float GetHillHeightOnPosition(TotalTerrain totalTerrain, float posX){
		int terrainPartIndex = GetTerrainPartIndex(totalTerrain, posX);
		// Outside every part the height is 0. The caller gets no signal that no terrain was found.
		if(terrainPartIndex < 0){
			// No terrain at this position
			return 0;
		}

		TerrainPart terrainPart = totalTerrain.terrainParts[terrainPartIndex];
		float partStart = terrainPart.terrainInfo.startPosition.x;

		int index1 = -1;
		int index2 = -1;

		float rightPosXPoint = -1;
		for(int i=0; i<terrainPart.terrainInfo.surfacepoints.Count; i++){
			float posXPoint = terrainPart.terrainInfo.surfacepoints[i].point.x + partStart;
			if(posXPoint >= posX){
				index1 = i;
				rightPosXPoint = posXPoint;
				// The height is interpolated between the first surface point at or right of posX
				// and its left neighbour. Only when that point is the first one does it use the
				// right neighbour instead. Example: points (0,0) and (10,5), posX 4: index1 = 1,
				// direction = (-10,-5), factor = (4-10)/-10 = 0.6, height = 5 + (-5 * 0.6) = 2.
				index2 = (i > 0) ? i-1 : i+1;
				break;
			}
		}

		Vector2 direction = terrainPart.terrainInfo.surfacepoints[index2].point - terrainPart.terrainInfo.surfacepoints[index1].point;
		// Surface points are relative to the part, so rightPosXPoint already includes partStart
		// and posX is absolute. The factor comes out as 0 at the found point and grows toward the
		// neighbour.
		float factor = (posX - rightPosXPoint) / direction.x;

		float hillHeight = terrainPart.terrainInfo.surfacepoints[index1].point.y + (direction.y * factor);
		return hillHeight;
	}


	/**
	 * Get the index of the terrain-part, which contains the abolute position posX.
	 * 
	 * @param totalTerrain The totalTerrain where we get the part.
	 * @param absPosX Absolute position of totalTerrain
	 * @return int Terrain-part index
	 */
	private int GetTerrainPartIndex(TotalTerrain totalTerrain, float absPosX){
		for(int i=0; i<totalTerrain.terrainParts.Length; i++){
			float terrainStartPos = totalTerrain.terrainParts[i].terrainInfo.startPosition.x;
			float terrainWidth = totalTerrain.terrainParts[i].terrainInfo.terrainWidth;

			// The range is half-open, [start, start+width), so a shared border belongs to the
			// later part. The first match wins, and -1 means no part covers the position.
			if(absPosX >= terrainStartPos && absPosX < terrainStartPos + terrainWidth){
				return i;
			}
		}

		return -1;
	}





	// MARK: - DATA-CONTAINER
	//------------------------------------------------------------------------------------
	[System.Serializable]
	public class Interval{
		public float min = 0.0F;
		public float max = 1.0F;
	}


	[System.Serializable]
	public class GroupInterval{
		public float posX = 0.0F;
		public float length = 10.0F;

		public GroupInterval(){}

		public GroupInterval(float posX, float length){
			this.posX = posX;
			this.length = length;
		}
	}


	[System.Serializable]
	public class TerrainSettings{
		public Interval randomSeed = new Interval();
		public Interval randomHillStretchX = new Interval();
		public Interval randomHillStretchY = new Interval();
		public Interval randomOffset = new Interval();
		public Interval randomTerrainParts = new Interval();
	}

	[System.Serializable]
	public class LevelObjectSettings{		
		public Material[] decoMaterials;

		public Vector3 levelDecoOffset = new Vector3();
		public Interval onObjectConfictDistance = new Interval();

		public TreeSettings treeSettings = new TreeSettings();
		[System.Serializable]
		public class TreeSettings{
			public Interval distance = new Interval();
			public float behindTerrainPos = 0.1F;
			public float beforeTerrainPos = -0.1F;
			public float beforeTerrainFactor = 0.25F;
			public Interval scaleFactor = new Interval();
			public float rotationFactor = 1;
		}

		public StoneSettings stoneSettings = new StoneSettings();
		[System.Serializable]
		public class StoneSettings{
			public Interval distance = new Interval();
			public float zOffset = -0.25F;
			public float upFactor = 0.5F;
			public VerticalSettings up = new VerticalSettings();
			public VerticalSettings down = new VerticalSettings();
			[System.Serializable]
			public class VerticalSettings{
				public float yOffset = 2;
				public Interval scaleFactor = new Interval();
				public float rotationFactor = 1;
			}
		}


		public PinSettings pinSettings = new PinSettings();
		[System.Serializable]
		public class PinSettings{
			public Interval distance = new Interval();
			public float itemDistance = 1F;
			public Interval itemCount = new Interval();
			public Vector3 offset = new Vector3(0.0F, -0.5F, -0.1F);
			public float scaleFactor = 1F;
		}


		/// <summary>
		/// Lamps reuse the PinSettings type, so they have the same fields as pins.
		/// </summary>
		public PinSettings lampSettings = new PinSettings();


		public TrafficJamSettings trafficJamSettings = new TrafficJamSettings();
		[System.Serializable]
		public class TrafficJamSettings{
			public Interval distance = new Interval();
			public float startPosX = 100.0F;
			public float relEndPosX = 100.0F;
			public Interval itemCount = new Interval();
			public float itemDistance = 10.0F;
			public Vector3 offset = new Vector3();
			public float scaleFactor = 1F;
			public float colliderAddScaleX = 1.25F;
 			public string layerName = "NOLAYER";
		}


		public CoinSettings coinSettings = new CoinSettings();
		[System.Serializable]
		public class CoinSettings{
			public Interval distance = new Interval();
			public float startPosX = 100.0F;
			public float relEndPosX = 100.0F;
			public Interval itemCount = new Interval();
			public float itemDistance = 10.0F;
			public Vector3 offset = new Vector3();
			public float scaleFactor = 1F;
			public string layerName = "NOLAYER";

			public RampCoins rampCoins = new RampCoins();
			[System.Serializable]
			public class RampCoins{
				public int itemCount = 10;
				public float reverseStartPosX = 100.0F;
			}
		}
	}

	[System.Serializable]
	public class LevelObjectPrefabs{
		public GameObject[] trees;
		public GameObject[] deserts;
		public GameObject[] winter_trees;
		public GameObject[] summer_trees;
		public GameObject[] dynamicTrees;
		public Material[] treeMaterials;

		public GameObject[] stones;

		public GameObject pin;
		public GameObject lamp;

		public GameObject coin;

		public GameObject[] trafficJamCars;
	}

	// Here you must extend the LevelObjectKinds enumeration
	// and as a consequence increment the size of all level-object arrays in inspector.
	public enum LevelObjectKind{trees, stones,pins,lamps,coins,trafficJams}
}
