using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One part of the terrain: meshDimension.x wide with meshSegments segments. Its surface points are relative to
/// the part's start in x and absolute in y, from the part's start to its end.
/// </summary>
public class TerrainPart {

	#region public fields
	/// <summary>
	/// The object with the part's mesh (MeshFilter, MeshRenderer), placed at the part's start.
	/// </summary>
	public GameObject gameObject;

	public TerrainInfo terrainInfo = new TerrainInfo();
	#endregion

	#region data container
	//-------------------------------------------------------------------------
	/// <summary>
	/// Where the part lies and its surface.
	/// </summary>
	public class TerrainInfo {
		public Vector2 startPosition;								//first surface point (absolute)
		public Vector2 endPosition;									//last surface point (absolute)
		public float terrainWidth;
		public List<SurfacePoint> surfacepoints = new List<SurfacePoint>();
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// A point on the surface of the part.
	/// </summary>
	public class SurfacePoint {
		public Vector2 point;

		public SurfacePoint(Vector2 point){
			this.point = point;
		}
	}
	#endregion
}
