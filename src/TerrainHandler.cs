using UnityEngine;
using System.Xml;

/// <summary>
/// Builds the level: loads its raw level and the global level that names from xml, generates the terrain and
/// sets up the level objects. The endless level (endlessModeTerrainBuilder set in its scene) is built by the
/// EndlessModeTerrainBuilder. The terrain and level objects of the level before go away.
/// </summary>
public class TerrainHandler : MonoBehaviour {

	#region public fields
	public ResourceManager resourceManager;
	public LevelHandler levelHandler;
	public TerrainGenerator generator;

	/// <summary>
	/// Set in the endless level's scene: builds the endless terrain and its level objects.
	/// </summary>
	public EndlessModeTerrainBuilder endlessModeTerrainBuilder;
	#endregion

	#region private fields
	private TotalTerrain totalTerrain;
	private GameObject levelObjects;
	#endregion

	#region public properties
	/// <summary>
	/// The terrain of the current level.
	/// </summary>
	public TotalTerrain CurrentTotalTerrain {
		get { return this.totalTerrain; }
	}
	#endregion

	#region public methods
	//-------------------------------------------------------------------------
	/// <summary>
	/// Builds a new level.
	/// </summary>
	/// <param name='xmlLevelName'>
	/// The name of the raw level's xml in the ResourceManager.
	/// </param>
	public void ResetForNewLevel(string xmlLevelName){
		if(this.endlessModeTerrainBuilder != null){
			DestroyTerrain();
			this.endlessModeTerrainBuilder.Init(this);
			this.endlessModeTerrainBuilder.BuildNewTerrain(ref this.totalTerrain, ref this.levelObjects, xmlLevelName);
		}else{
			BuildStoryLevel(xmlLevelName);
		}
	}
	#endregion

	#region private methods
	//-------------------------------------------------------------------------
	/// <summary>
	/// Builds a story level: raw level and global level from xml, the terrain, the raw level's level objects.
	/// </summary>
	private void BuildStoryLevel(string xmlLevelName){
		XmlDocument xmlDocumentLevel = this.resourceManager.GetXMLFileDocumentByName(xmlLevelName);
		if(xmlDocumentLevel == null){
			Debug.LogWarning("TerrainHandler.ResetForNewLevel(): The Level with Name '" + xmlLevelName + "' doesn't exist in ResourceManager.");
			return;
		}

		this.levelHandler.levelExporter.LoadRawLevel(xmlDocumentLevel);
		XmlDocument xmlDocumentGlobalLevel = this.resourceManager.GetXMLFileDocumentByName(this.levelHandler.Common.globalLevelName);
		if(xmlDocumentGlobalLevel == null){
			Debug.LogWarning("TerrainHandler.ResetForNewLevel(): A GlobalLevel with xmlName '" + this.levelHandler.Common.globalLevelName + "' doesn't exist in RawLevel '" + xmlLevelName + "'.");
		}else{
			this.levelHandler.levelExporter.LoadGlobalLevel(xmlDocumentGlobalLevel);
		}
		this.levelHandler.ValidateVariables();

		DestroyTerrain();
		this.totalTerrain = this.generator.GenerateTerrain();
		this.generator.GetTotalColliderMesh(ref this.totalTerrain);

		if(this.levelObjects != null){
			DestroyImmediate(this.levelObjects);
		}
		this.levelObjects = (GameObject)Instantiate(this.levelHandler.Common.levelObjectsPrefab);
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// Destroys the terrain of the level before.
	/// </summary>
	private void DestroyTerrain(){
		if(this.totalTerrain != null){
			DestroyImmediate(this.totalTerrain.gameObject);
		}
	}
	#endregion
}
