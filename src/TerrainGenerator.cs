using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Generates the terrain of a level from the values of LevelHandler (RawLevel and GlobalLevel): the parts one after
/// another, as LevelHandler.GetTerrainKindIntervals gives them. Each part is meshDimension.x wide, has meshSegments
/// segments and an object with its mesh and the ground material.
/// The kinds of parts: the begin part going down by downValue (only if the first part is flat), the first part with
/// its flat beginning and its rise, the main part with the hills of the terrain seed, the last part going down at
/// downHillAngle and the ramp rising at the end. Lengths in the GlobalLevel/RawLevel are percent of the kind's width.
/// </summary>
public class TerrainGenerator : MonoBehaviour {

	#region public fields
	public LevelHandler levelHandler;
	#endregion

	#region private fields
	private const float colliderDepth = 4.0F;			//depth (z) of the collider ribbon around the drive plane z = 0

	private float[] kindStarts;							//x where the begin-, first-, main-, last- and ramp parts start, and the terrain's end
	private float hillSeed;
	#endregion

	#region public methods
	//-------------------------------------------------------------------------
	/// <summary>
	/// Generates the terrain with all its parts.
	/// </summary>
	/// <returns>
	/// The generated terrain; its root object holds the parts' objects.
	/// </returns>
	public TotalTerrain GenerateTerrain(){
		TotalTerrain totalTerrain = new TotalTerrain();
		totalTerrain.kindIntervals = levelHandler.GetTerrainKindIntervals();
		totalTerrain.terrainParts = new TerrainPart[totalTerrain.kindIntervals.totalCount];
		totalTerrain.gameObject = new GameObject("Terrain");

		LevelHandler.TerrainKindIntervals intervals = totalTerrain.kindIntervals;
		this.kindStarts = new float[]{
			GetPointX(intervals.beginIndex, 0), GetPointX(intervals.firstIndex, 0), GetPointX(intervals.mainIndex, 0),
			GetPointX(intervals.lastIndex, 0), GetPointX(intervals.rampIndex, 0), GetPointX(intervals.totalCount, 0)};

		RawLevel.TerrainSeed terrainSeed = levelHandler.Common.terrainSeed;
		this.hillSeed = terrainSeed.randomOnStart ? Random.Range(terrainSeed.randomMinSeed, terrainSeed.randomMaxSeed) : terrainSeed.seed;

		for(int i = 0; i < totalTerrain.terrainParts.Length; i++){
			totalTerrain.terrainParts[i] = CreateTerrainPart(i, totalTerrain.gameObject);
		}

		return totalTerrain;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// Makes one collider mesh along the surfaces of all parts (a ribbon colliderDepth deep, moved by colliderDeltaPos)
	/// on the object "TerrainCollider" below the terrain's root object.
	/// </summary>
	/// <param name='totalTerrain'>
	/// The generated terrain.
	/// </param>
	public void GetTotalColliderMesh(ref TotalTerrain totalTerrain){
		// All surface points, a point two parts share only once
		List<Vector2> points = new List<Vector2>();
		foreach(TerrainPart terrainPart in totalTerrain.terrainParts){
			Vector2 partStart = new Vector2(terrainPart.terrainInfo.startPosition.x, 0);
			for(int i = (points.Count > 0 ? 1 : 0); i < terrainPart.terrainInfo.surfacepoints.Count; i++){
				points.Add(terrainPart.terrainInfo.surfacepoints[i].point + partStart + levelHandler.Common.colliderDeltaPos);
			}
		}

		Vector3[] vertices = new Vector3[points.Count * 2];
		int[] triangles = new int[(points.Count - 1) * 6];
		for(int i = 0; i < points.Count; i++){
			vertices[i * 2] = new Vector3(points[i].x, points[i].y, colliderDepth * 0.5F);
			vertices[i * 2 + 1] = new Vector3(points[i].x, points[i].y, -colliderDepth * 0.5F);
			if(i > 0){
				SetQuad(triangles, (i - 1) * 6, (i - 1) * 2);
			}
		}

		GameObject colliderObject = new GameObject("TerrainCollider");
		colliderObject.transform.parent = totalTerrain.gameObject.transform;
		colliderObject.AddComponent<MeshCollider>().sharedMesh = CreateMesh("TerrainColliderMesh", vertices, null, null, triangles);
	}
	#endregion

	#region private methods
	//-------------------------------------------------------------------------
	/// <summary>
	/// Creates a terrain part: its surface points and its object with the mesh: a band meshDimension.y high
	/// below the surface, facing the camera.
	/// </summary>
	private TerrainPart CreateTerrainPart(int index, GameObject root){
		int segments = levelHandler.Common.meshSegments;
		Vector2 meshDimension = levelHandler.Common.meshDimension;

		TerrainPart terrainPart = new TerrainPart();
		TerrainPart.TerrainInfo terrainInfo = terrainPart.terrainInfo;
		terrainInfo.terrainWidth = meshDimension.x;

		Vector3[] vertices = new Vector3[(segments + 1) * 2];
		Vector3[] normals = new Vector3[vertices.Length];
		Vector2[] uvs = new Vector2[vertices.Length];
		int[] triangles = new int[segments * 6];

		float startX = GetPointX(index, 0);
		for(int i = 0; i <= segments; i++){
			float x = GetPointX(index, i);
			float y = GetHeight(x);
			terrainInfo.surfacepoints.Add(new TerrainPart.SurfacePoint(new Vector2(x - startX, y)));
			if(i == 0){
				terrainInfo.startPosition = new Vector2(x, y);
			}
			terrainInfo.endPosition = new Vector2(x, y);

			vertices[i * 2] = new Vector3(x - startX, y, 0);
			vertices[i * 2 + 1] = new Vector3(x - startX, y - meshDimension.y, 0);
			normals[i * 2] = normals[i * 2 + 1] = new Vector3(0, 0, -1);
			float u = (float)i / segments * levelHandler.Common.textureScale;
			uvs[i * 2] = new Vector2(u, 1);
			uvs[i * 2 + 1] = new Vector2(u, 0);
			if(i > 0){
				SetQuad(triangles, (i - 1) * 6, (i - 1) * 2);
			}
		}

		terrainPart.gameObject = new GameObject("TerrainPart_" + index);
		terrainPart.gameObject.transform.parent = root.transform;
		terrainPart.gameObject.transform.localPosition = new Vector3(startX, 0, 0);
		terrainPart.gameObject.AddComponent<MeshFilter>().sharedMesh = CreateMesh("TerrainPartMesh_" + index, vertices, normals, uvs, triangles);
		terrainPart.gameObject.AddComponent<MeshRenderer>().sharedMaterial = levelHandler.Common.material;

		return terrainPart;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// Sets the two triangles between the vertex pairs (first, first+1) and (first+2, first+3): a quad whose front
	/// faces the camera (pairs: top, bottom) or up (pairs: back, front).
	/// </summary>
	private void SetQuad(int[] triangles, int index, int first){
		triangles[index] = first;
		triangles[index + 1] = first + 2;
		triangles[index + 2] = first + 1;
		triangles[index + 3] = first + 1;
		triangles[index + 4] = first + 2;
		triangles[index + 5] = first + 3;
	}

	//-------------------------------------------------------------------------
	private Mesh CreateMesh(string name, Vector3[] vertices, Vector3[] normals, Vector2[] uvs, int[] triangles){
		Mesh mesh = new Mesh();
		mesh.name = name;
		mesh.vertices = vertices;
		if(normals != null){
			mesh.normals = normals;
			mesh.uv = uvs;
		}
		mesh.SetTriangles(triangles, 0);
		mesh.RecalculateBounds();
		return mesh;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns the x of a part's surface point; the last point of a part and the first of the next part are the same.
	/// </summary>
	private float GetPointX(int partIndex, int segmentIndex){
		int segments = levelHandler.Common.meshSegments;
		return (partIndex * segments + segmentIndex) * levelHandler.Common.meshDimension.x / segments;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns the height of the terrain at x: the begin part goes down to 0, where the first part starts;
	/// every further kind of part goes on from the height the kind before has ended at.
	/// </summary>
	private float GetHeight(float x){
		if(x < kindStarts[1]){
			return levelHandler.BeginPart.downValue * (1 - Mathf.SmoothStep(0, 1, (x - kindStarts[0]) / (kindStarts[1] - kindStarts[0])));
		}

		float height = 0;
		for(int kind = 1; kind < 5; kind++){
			float width = kindStarts[kind + 1] - kindStarts[kind];
			height += GetHeightOffset(kind, Mathf.Min(x, kindStarts[kind + 1]) - kindStarts[kind], width);
			if(x < kindStarts[kind + 1]){
				break;
			}
		}
		return height;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns the height a kind of part has gained at distance from its start (0 at its start).
	/// </summary>
	/// <param name='kind'>
	/// 1: first part, 2: main part, 3: last part, 4: ramp part.
	/// </param>
	private float GetHeightOffset(int kind, float distance, float width){
		float t = distance / width;
		switch(kind){
		case 1:		// flat beginning, then up by upValue
			return levelHandler.FirstPart.upValue * Mathf.SmoothStep(0, 1, GetFraction(t, levelHandler.FirstPart.lengthOfFlatBeginning, levelHandler.FirstPart.lengthOfUpDirection));
		case 2:		// hills, faded in
			Vector2 hillStretch = levelHandler.Common.hillStretch;
			float hill = hillStretch.y * Mathf.PerlinNoise(levelHandler.Common.terrainSeed.offset + distance / hillStretch.x, hillSeed);
			return Mathf.SmoothStep(0, 1, GetFraction(t, 0, levelHandler.MainPart.lengthOfHillFadeIn)) * hill;
		case 3:		// down at downHillAngle
			return -Mathf.Tan(levelHandler.LastPart.downHillAngle * Mathf.Deg2Rad) * distance;
		default:	// the ramp: up by upValue at the end, steeper and steeper
			float rise = GetFraction(t, 100 - levelHandler.RampPart.lengthOfUpDirection, levelHandler.RampPart.lengthOfUpDirection);
			return levelHandler.RampPart.upValue * rise * rise;
		}
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns how far (0..1) t (0..1 over a kind's width) has got through the interval that starts at startPercent
	/// and is lengthPercent long (percent of the kind's width); an interval of length 0 is a step.
	/// </summary>
	private float GetFraction(float t, float startPercent, float lengthPercent){
		if(lengthPercent <= 0){
			return t * 100 >= startPercent ? 1 : 0;
		}
		return Mathf.Clamp01((t * 100 - startPercent) / Mathf.Max(lengthPercent, 0.0001F));
	}
	#endregion
}
