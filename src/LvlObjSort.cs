/*
 * On Start, reorders a mesh's triangles by height so lower groups come first in index order,
 * rebuilding submeshes and materials to fit. Within each submesh, consecutive triangles that share
 * a vertex index with the previous one form a run, whose depth is the mean y of its index entries.
 * Runs are sorted by depth, and runs of similar depth keep their original order. Each stretch of
 * consecutive runs from the same source submesh then becomes one new submesh with that submesh's
 * material. Renderers in a static batch are left as they are.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unity adds both components if they are missing, so the GetComponent calls in Start find them.
/// </summary>
[RequireComponent (typeof (MeshRenderer))]
[RequireComponent (typeof (MeshFilter))]

public class LvlObjSort : MonoBehaviour {

	
	/// <summary>
	/// One run of connected triangles: its source submesh, its position in the original order, its
	/// depth and its flat index list.
	/// </summary>
	class Triangle 
	{
		public int subIndex;
		public int order;
		public float depth;
		public List<int> indices = new List<int>();
		
	}
	
	// Use this for initialization
	void Start () {
		
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		
		if (meshRenderer.isPartOfStaticBatch) return;
		
		Material[] materials = meshRenderer.materials;
		

		Mesh mesh = meshFilter.sharedMesh;
		
		
		int subCount = mesh.subMeshCount;

		List<Triangle> triangles = new List<Triangle>();
		
		Vector3[] vertices = mesh.vertices;
		Vector3[] normals = mesh.normals;
		Vector2[] uvs = mesh.uv;
		
		int inOrder = 0;
		 
		int[] lastIndices = new int[]{-1, -1, -1};
		
		Triangle curTri = new Triangle();

		for (int subIndex = 0; subIndex < subCount; subIndex++) {
			int[] subIndices = mesh.GetTriangles(subIndex);
			
			int indexCount = subIndices.Length;
			int triCount = indexCount / 3;
			curTri.subIndex = subIndex;
			curTri.order = inOrder++;

			for (int i = 0; i < indexCount; i+=3) {
				//check if triangle is sharing an edge with the previous one
				if (curTri.indices.Count > 0) 
				{
					bool isSharing = false;
					for (int j = 0; j < 3; j++) {
						int index = subIndices[i + j];
						for (int k = 0; k < 3; k++) 
						{
							if (index== lastIndices[k]) {
								isSharing = true;
								break;
							}							
						}
					}
					if (!isSharing) {
						// Depth is the sum of y over the index entries divided by their count,
						// e.g. two triangles with y sums 3 and 6 give 9 / 6 = 1.5.
						curTri.depth *= 1/(float)curTri.indices.Count;
						triangles.Add(curTri);
						curTri = new Triangle();
						curTri.subIndex = subIndex;							
						curTri.order = inOrder++;
						curTri.depth = 0;
					}
				}
				
				float triDepth = 0;
				for (int k = 0; k < 3; k++) 
				{					
					int index = subIndices[i + k];
					lastIndices[k] = index;
					curTri.indices.Add(index);
					triDepth += vertices[index].y;
				}
				//accumulate heights of the triangle's vertices

				curTri.depth += triDepth;

			}
			// The last run of each submesh is always closed here, so runs never span submeshes.
			curTri.depth *= 1/(float)curTri.indices.Count;
			triangles.Add(curTri);
			curTri = new Triangle();
			curTri.subIndex = subIndex;							
			curTri.order = inOrder++;			
			curTri.depth = 0;
		}

		//sort triangles
		Triangle[] triangleArray = triangles.ToArray();
		System.Array.Sort(triangleArray,
		                  delegate(Triangle tri1, Triangle tri2) {
			// depths are compared in steps of 1.005, so that the order is transitive: near depths keep their order
			int step1 = Mathf.FloorToInt(tri1.depth / 1.005f), step2 = Mathf.FloorToInt(tri2.depth / 1.005f);
			// E.g. depths 2.1 and 2.9 both fall in step 2 and keep their order, while 1.9 falls in
			// step 1 and sorts before them.
			if (step1 == step2)
			{
				return tri1.order.CompareTo(tri2.order);
			}
			return tri1.depth.CompareTo(tri2.depth);
		}
		);

		//merge triangles to submeshes
		int triangleCount = triangleArray.Length;
		
		List<int> mergedIndices =new List<int>(); 
		
		List<int[]> mergedTriangles = new List<int[]>();

		List<Material> mergedMaterials = new List<Material>();

		Mesh sortedMesh = new Mesh();

		sortedMesh.vertices = vertices;
		sortedMesh.uv = uvs;
		sortedMesh.normals = normals;

		int lastSub = -1;
		int firstIndex = -1;
		for (int i = 0; i < triangleCount; i++) {
			Debug.Log("Tri " + triangleArray[i].depth + " " + triangleArray[i].order + " " + triangleArray[i].subIndex);
			// A new submesh starts whenever the sorted runs switch source submesh, so one material
			// can appear in several new submeshes.
			if (triangleArray[i].subIndex != lastSub)
			{
				if (firstIndex >= 0) 
				{
					Debug.Log("*** flushing " + mergedIndices.Count/3 + " triangles Depth dist: " + (triangleArray[i].depth - triangleArray[i-1].depth) );
					mergedTriangles.Add(mergedIndices.ToArray()); 
					mergedIndices.Clear();
					mergedMaterials.Add(materials[lastSub]);
				}
				lastSub = triangleArray[i].subIndex;
				firstIndex = i;
			}
			
			int indexCount = triangleArray[i].indices.Count;
			for (int j = 0; j < indexCount; j++) {
				mergedIndices.Add(triangleArray[i].indices[j]);
			}
			
		}
		
		// Flushes the final stretch; lastSub stays -1 only when there are no runs.
		if (lastSub >= 0) {
			Debug.Log("*** flushing " + mergedIndices.Count/3 + " triangles");
			mergedTriangles.Add(mergedIndices.ToArray());
			mergedIndices.Clear();
			mergedMaterials.Add(materials[lastSub]);
		}
		
		
		sortedMesh.subMeshCount = mergedTriangles.Count;
		int n = 0;
		foreach (int[] tris in mergedTriangles) {
			sortedMesh.SetTriangles(tris,n++);			
		}
		// The renderer's material list is replaced to match the new submesh count and order.
		meshRenderer.materials = mergedMaterials.ToArray();

		sortedMesh.RecalculateBounds();
		sortedMesh.name = "resorted";
		// The original mesh object is not edited; the filter gets the new mesh, which reuses the
		// same vertex, normal and uv arrays.
		meshFilter.sharedMesh = sortedMesh;
	}	
}
