/*
 * Breaks a mesh into separate static GameObjects, one per group of connected triangles, so each
 * piece has its own transform. PreProcess works on this object or, in Children mode, on each
 * child, and skips objects without an enabled, non-batched MeshFilter and MeshRenderer. Triangles
 * are grouped by vertex sharing, and each group gets as its center the mean position of its index
 * entries. Each group becomes a child of a LvlObjContainer, with a mesh whose vertices are
 * relative to that center and with its source submesh's material. The source renderer is then
 * disabled, and the method reports whether any piece was made.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public class LvlObjSplit : MonoBehaviour {

	/// <summary>
	/// Children processes each child and rotates its vertices and normals; Deg180 selects the
	/// half-turn in TransformVertex.
	/// </summary>
	public enum WorkAround {None, Children, Deg180};

	public WorkAround workAround;

	GameObject container = null;

	class MeshObj {
		public int subIndex;
		public Vector3 center;
		public List<int> indices = new List<int>();
		public List<Vector3> vertices = new List<Vector3>();
		public List<Vector3> normals = new List<Vector3>();
		public List<Vector2> uvs = new List<Vector2>();
	}

	/// <summary>
	/// Milliseconds from the Stopwatch clock; multiplying before dividing keeps precision, e.g.
	/// 5,000,000 ticks at 10,000,000 per second give 500.
	/// </summary>
	static long GetTime() {
		return Stopwatch.GetTimestamp() * 1000 /  Stopwatch.Frequency;
	}

	/// <summary>
	/// Deg180 turns the point half around the y axis; any other value gives a quarter turn about x,
	/// e.g. (1, 2, 3) becomes (1, 3, -2).
	/// </summary>
	static Vector3 TransformVertex (Vector3 v, WorkAround wa = WorkAround.None) {
		if (wa == WorkAround.Deg180)
			return new Vector3(-v.x, v.y, -v.z);
		else
		return new Vector3(v.x, v.z, -v.y);

	}

	public bool PreProcess (GameObject targetPrefab = null) {
	
		// meshCount names the pieces LvlObj1, LvlObj2 and so on, and while it is still 1 it marks
		// that no container exists yet.
		int meshCount = 1;

		int childCount = (workAround == WorkAround.Children) ? this.transform.childCount : 1;

		GameObject[] sourceObjects = new GameObject[childCount];

		if (workAround == WorkAround.Children)
			for (int j = 0; j < childCount; j++) 
				sourceObjects[j] = this.transform.GetChild(j).gameObject;
		else 
			sourceObjects[0] = this.gameObject;

		for (int j = 0; j < childCount; j++) {
			GameObject obj = sourceObjects[j];

			UnityEngine.Debug.Log("Processing Child " + j + "  " + obj.name);

			MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
			MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
			
			
			if (meshFilter == null || meshRenderer == null)  {
				continue;
			}
		
			if (meshRenderer.isPartOfStaticBatch) {
				continue;
			}
			
			if (!meshRenderer.enabled) {
				continue;
			}
			
			// sharedMaterials is indexed by submesh, and each piece takes its material from it
			// without creating instances.
			Material[] materials = meshRenderer.sharedMaterials;	
			

			Mesh mesh = meshFilter.sharedMesh;
			
			
			int subCount = mesh.subMeshCount;
		
			List<MeshObj> meshObjects = new List<MeshObj>();

			long currentTime = GetTime();
			
			Vector3[] vertices = mesh.vertices;
			Vector3[] normals = mesh.normals;
			Vector2[] uvs = mesh.uv;
			
			int[] lastIndices = new int[]{-1, -1, -1};
			
			MeshObj curMeshObj = new MeshObj();
			
			for (int subIndex = 0; subIndex < subCount; subIndex++) {
				int[] subIndices = mesh.GetTriangles(subIndex);
				
				int indexCount = subIndices.Length;
				int triCount = indexCount / 3;
				
				curMeshObj.subIndex = subIndex;

				curMeshObj.center = Vector3.zero;
				
				for (int i = 0; i < indexCount; i+=3) {
					//check if triangle is sharing an edge with the previous one
					if (curMeshObj.indices.Count > 0) 
					{
						bool isSharing = false;
						for (int l = 0; l < 3; l++) {
							int index = subIndices[i + l];
							for (int k = 0; k < 3; k++) 
							{
								if (index== lastIndices[k]) {
									isSharing = true;
									break;
								}							
							}
						}
						if (!isSharing) {
							// The center is the sum of positions over the index entries divided by
							// their count, so a lone triangle (0,0,0), (3,0,0), (0,3,0) gives
							// (1,1,0).
							curMeshObj.center *= 1/(float)curMeshObj.indices.Count;
							meshObjects.Add(curMeshObj);
							curMeshObj = new MeshObj();
							curMeshObj.subIndex = subIndex;							
							curMeshObj.center = Vector3.zero;
						}
					}
					
					Vector3 triVector = Vector3.zero;
					for (int k = 0; k < 3; k++) 
					{					
						int index = subIndices[i + k];
						lastIndices[k] = index;
						curMeshObj.indices.Add(index);
						triVector += vertices[index];
					}
					//calculate center of mass for the triangle
					curMeshObj.center += triVector;
				}
				// Each submesh's last group is closed here, so groups never span submeshes.
				curMeshObj.center *= 1/(float)curMeshObj.indices.Count;
				meshObjects.Add(curMeshObj);
				curMeshObj = new MeshObj();
				curMeshObj.subIndex = subIndex;
				curMeshObj.center = Vector3.zero;
			}
			long newTime = GetTime();
			UnityEngine.Debug.Log("LvlObjsplit1 - " + (newTime - currentTime) + "ms");
			currentTime = newTime;
			
			GameObject target = null;

			// The container is made once, for the first object that reaches this point, and all
			// later pieces go under it.
			if (meshCount == 1) {
				GameObject lvlObjRoot = new GameObject("LvlObjContainer");
				lvlObjRoot.isStatic = true;
				lvlObjRoot.transform.parent = this.gameObject.transform;
				lvlObjRoot.transform.localRotation = Quaternion.identity;
				lvlObjRoot.transform.localScale = Vector3.one;
				this.container = lvlObjRoot;
			}

			WorkAround subWorkAround = workAround;

			foreach (MeshObj meshObj in meshObjects) {
				
				string meshName = "LvlObj"+(meshCount++);
				GameObject lvlObj = new GameObject(meshName);
				lvlObj.isStatic = true;
				
				// Parenting happens before the world position is set, so each piece keeps the
				// world position given below.
				lvlObj.transform.parent = container.transform;
				MeshFilter newMeshFilter = lvlObj.AddComponent<MeshFilter>();
				MeshRenderer newMeshRenderer = lvlObj.AddComponent<MeshRenderer>();
					
				int indexCount = meshObj.indices.Count;
				int vertexCount = vertices.Length;

					
				int[] vertexMapping = new int[vertexCount];
				for (int i = 0; i < vertexCount; i++) {
					vertexMapping[i] = -1;
				}
				int newCount = 0;
				for (int index = 0; index < indexCount; index++)  {
					int oldIndex = meshObj.indices[index];
					if (vertexMapping[oldIndex] < 0) {
						//adding vertex to subObject
						if (subWorkAround == WorkAround.Children) {
							// In Children mode, vertices and normals are rotated by
							// TransformVertex after being shifted to the center; otherwise they
							// are only shifted.
							meshObj.vertices.Add(TransformVertex(vertices[oldIndex] - meshObj.center, subWorkAround));
							meshObj.normals.Add(TransformVertex(normals[oldIndex], subWorkAround));
						}
						else {
							meshObj.vertices.Add(vertices[oldIndex] - meshObj.center);
							meshObj.normals.Add(normals[oldIndex]);
						}

						meshObj.uvs.Add(uvs[oldIndex]);
						meshObj.indices[index] = newCount;
						//adjust indices
						oldIndex = newCount++;						
					} 
					else {
						//index is already mapped
						oldIndex = vertexMapping[oldIndex];
					}
				}
				
				Vector3 center = TransformVertex(meshObj.center, subWorkAround);
				// Each piece sits at the source object's world position plus its transformed
				// center.
				lvlObj.transform.position = obj.transform.position + center;
				lvlObj.transform.localRotation = Quaternion.identity;
				lvlObj.transform.localScale = Vector3.one;
				
				Mesh newMesh = new Mesh();
				newMesh.name = "mesh" + meshName;
				newMesh.subMeshCount = 1;
				newMesh.vertices =  meshObj.vertices.ToArray();
				newMesh.normals = meshObj.normals.ToArray();
				newMesh.uv =  meshObj.uvs.ToArray();
				newMesh.SetTriangles(meshObj.indices.ToArray(), 0);
				newMesh.RecalculateBounds();
				
				newMeshFilter.sharedMesh = newMesh;
				newMeshRenderer.sharedMaterial = materials[meshObj.subIndex];
			}
			
			// Hides the source object's renderer so only the pieces are drawn.
			meshRenderer.enabled = false;
			newTime = GetTime();
			UnityEngine.Debug.Log("LvlObjsplit2 - " + (newTime - currentTime) + "ms");
			currentTime = newTime;
		
		}

		// This is true once at least one piece was created, since each piece increments meshCount.
		return meshCount > 1;
	}
	
	public void StoreMeshes (GameObject targetPrefab) {


	}
}
