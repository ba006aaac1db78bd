using UnityEngine;

/// <summary>
/// The whole terrain of a level, as the TerrainGenerator builds it: all terrain parts one after another.
/// </summary>
public class TotalTerrain {

	#region public fields
	/// <summary>
	/// The root object of the terrain: all parts' objects and the collider object are its children.
	/// </summary>
	public GameObject gameObject;

	/// <summary>
	/// All parts from left to right: begin-, first-, main-, last- and ramp parts.
	/// </summary>
	public TerrainPart[] terrainParts;

	/// <summary>
	/// The indices of the kinds of parts in terrainParts.
	/// </summary>
	public LevelHandler.TerrainKindIntervals kindIntervals;
	#endregion
}
