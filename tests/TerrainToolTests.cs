/*
 * Tests for three level-object tools: depth sorting into submeshes, splitting into connected
 * pieces, and render-queue offsets. Each test builds GameObjects from the Triangles and Materials
 * helpers. It then runs the tool through Host.Step, or by calling PreProcess directly, and checks
 * the resulting meshes, materials and queues. The Engine collection keeps these tests from running
 * in parallel, and the constructor resets Host before each one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The mesh tools of the level objects: LvlObjSort, LvlObjSplit, MatChanger.</summary>
[Collection("Engine")]
public class TerrainToolTests {
	public TerrainToolTests() {
		Host.Reset();
	}

	/// <summary>A mesh of separate triangles: (submesh, height) each, three vertices apiece.</summary>
	static Mesh Triangles(params float[][] triangles) {
		Mesh mesh = new Mesh();
		Vector3[] vertices = new Vector3[triangles.Length * 3];
		for (int i = 0; i < triangles.Length; i++) {
			// Triangle i is placed 10 units along x from the one before, so triangles never share
			// vertices, and its height sets y.
			float x = 10 * i, y = triangles[i][1];
			vertices[i * 3] = new Vector3(x, y, 0);
			vertices[i * 3 + 1] = new Vector3(x + 3, y, 0);
			vertices[i * 3 + 2] = new Vector3(x, y + 3, 0);
		}
		mesh.vertices = vertices;
		mesh.normals = Enumerable.Repeat(new Vector3(0, 0, -1), vertices.Length).ToArray();
		mesh.uv = new Vector2[vertices.Length];
		// Submesh ids come from the first entry of each pair: the pairs {0,20},{0,0},{1,10} give
		// two submeshes.
		mesh.subMeshCount = (int)triangles.Max(t => t[0]) + 1;
		for (int sub = 0; sub < mesh.subMeshCount; sub++)
			mesh.SetTriangles(Enumerable.Range(0, triangles.Length).Where(i => triangles[i][0] == sub)
				.SelectMany(i => new[] { i * 3, i * 3 + 2, i * 3 + 1 }).ToArray(), sub);
		return mesh;
	}

	static Material[] Materials(params string[] names) {
		return names.Select(n => new Material(Shader.Find("Diffuse")) { name = n }).ToArray();
	}

	static void Near(Vector3 expected, Vector3 actual) {
		// Passes when the two points are less than 0.001 apart.
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void LvlObjSortResortsTheTrianglesByDepthIntoSubmeshes() {
		GameObject go = new GameObject("LevelObject");
		LvlObjSort sort = go.AddComponent<LvlObjSort>();
		go.GetComponent<MeshFilter>().sharedMesh = Triangles(new float[] { 0, 20 }, new float[] { 0, 0 }, new float[] { 1, 10 });
		go.GetComponent<MeshRenderer>().sharedMaterials = Materials("Front", "Back");
		GameObject chain = new GameObject("Chain");		// heights 2, 1, 0, each near the next: near ones keep their order, far ones go by depth
		chain.AddComponent<LvlObjSort>();
		chain.GetComponent<MeshFilter>().sharedMesh = Triangles(new float[] { 0, 1 }, new float[] { 0, 0 }, new float[] { 0, -1 });
		chain.GetComponent<MeshRenderer>().sharedMaterials = Materials("Front");

		Host.Step();

		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(3, mesh.subMeshCount);
		// Each triangle ends up in its own submesh, in the height order 0, 10, 20.
		Assert.Equal(new[] { 3, 5, 4 }, mesh.GetTriangles(0));		// lowest first
		Assert.Equal(new[] { 6, 8, 7 }, mesh.GetTriangles(1));
		Assert.Equal(new[] { 0, 2, 1 }, mesh.GetTriangles(2));
		// Each new submesh keeps the material of the submesh its triangle came from; only the
		// first word of each name is compared.
		Assert.Equal(new[] { "Front", "Back", "Front" }, go.GetComponent<MeshRenderer>().sharedMaterials.Select(m => m.name.Split(' ')[0]));
		// With one material the chain stays in a single submesh, and its triangles come out in the
		// order 1, 2, 0, at heights 0, -1, 1.
		Assert.Equal(new[] { 3, 5, 4, 6, 8, 7, 0, 2, 1 }, chain.GetComponent<MeshFilter>().sharedMesh.GetTriangles(0));
	}

	[Theory]
	[InlineData(LvlObjSplit.WorkAround.None)]
	[InlineData(LvlObjSplit.WorkAround.Children)]
	public void LvlObjSplitMakesOneObjectPerConnectedPiece(LvlObjSplit.WorkAround workAround) {
		GameObject go = new GameObject("LevelObjects");
		LvlObjSplit split = go.AddComponent<LvlObjSplit>();
		split.workAround = workAround;
		GameObject source = workAround == LvlObjSplit.WorkAround.Children ? new GameObject("Model") : go;
		if (source != go)
			source.transform.parent = go.transform;
		go.transform.position = new Vector3(100, 0, 0);		// away from the origin, with its model
		source.AddComponent<MeshFilter>().sharedMesh = Triangles(new float[] { 0, 0 }, new float[] { 0, 0 }, new float[] { 1, 0 });
		MeshRenderer renderer = source.AddComponent<MeshRenderer>();
		renderer.sharedMaterials = Materials("Rock", "Grass");

		Assert.True(split.PreProcess());

		Transform container = GameObject.Find("LvlObjContainer").transform;
		Assert.Equal(3, container.childCount);
		Assert.False(renderer.enabled);
		for (int i = 0; i < 3; i++) {
			GameObject piece = container.GetChild(i).gameObject;
			Assert.Equal("LvlObj" + (i + 1), piece.name);
			// Triangle i has its centroid at (10i+1, 1, 0); the expected position adds the
			// object's offset of 100 and moves the model's y onto -z.
			Near(new Vector3(100 + 10 * i + 1, 0, -1), piece.transform.position);		// the piece's center, turned from the model's axes, where the model is
			Assert.Equal(i < 2 ? "Rock" : "Grass", piece.GetComponent<MeshRenderer>().sharedMaterial.name);
			Vector3[] vertices = piece.GetComponent<MeshFilter>().sharedMesh.vertices;
			Assert.Equal(3, vertices.Length);
			// Vertex 0 lies at (-1,-1,0) from the centroid in model space; in the Children mode it
			// is expected in the turned frame instead.
			Near(workAround == LvlObjSplit.WorkAround.Children ? new Vector3(-1, 0, 1) : new Vector3(-1, -1, 0), vertices[0]);
		}
	}

	[Fact]
	public void MatChangerOffsetsTheRenderQueuesFromTheirFirstValues() {
		Material[] materials = Materials("Water", "Clouds");
		materials[1].renderQueue = 3000;
		MatChanger changer = new GameObject("MatChanger").AddComponent<MatChanger>();
		changer.matItems = new System.Collections.Generic.List<MatChanger.MatItem> {
			new MatChanger.MatItem { material = materials[0], offset = 5 },
			new MatChanger.MatItem { material = materials[1], offset = -10 } };

		Host.Step();

		// The value 2005 means Water started at 2000 before its +5 offset; Clouds goes from 3000
		// to 2990.
		Assert.Equal(2005, materials[0].renderQueue);
		Assert.Equal(2990, materials[1].renderQueue);
	}
}
