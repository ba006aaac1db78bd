// Stands in for Unity's rendering data (Shader, Material, Mesh, MeshFilter, Renderer, CombineInstance) and
// Camera, which cannot run here. Nothing is drawn: the data and the math (mesh combining, projection) are real.
// Written from the calls of the game's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Shader : Object {
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>The shader of that name (one instance per name).</summary>
		public static Shader Find(string name) {
			Shader shader;
			if (!shaders.TryGetValue(name, out shader))
				shaders[name] = shader = new Shader { name = name };
			return shader;
		}
	}

	public class Material : Object {
		int queue = -1;

		public Shader shader;
		public Color color = Color.white;
		public Vector2 mainTextureScale = Vector2.one;

		public Material(Shader shader) {
			this.shader = shader;
			name = "";
		}

		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTextureScale = source.mainTextureScale;
			queue = source.queue;
		}

		/// <summary>The set render queue, else the shader's: 3000 for transparent shaders, 2000 for the others.</summary>
		public int renderQueue {
			get { return queue >= 0 ? queue : shader != null && shader.name.StartsWith("Transparent") ? 3000 : 2000; }
			set { queue = value; }
		}
	}

	//---------------------------------------------------------------------------------------------

	public struct CombineInstance {
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>Vertex data with one triangle list per sub-mesh. The array getters return copies, as Unity's do.</summary>
	public class Mesh : Object {
		Vector3[] vertexArray = new Vector3[0], normalArray = new Vector3[0];
		Vector2[] uvArray = new Vector2[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };

		public Bounds bounds;

		public Mesh() { name = ""; }

		public Vector3[] vertices { get { return (Vector3[])vertexArray.Clone(); } set { vertexArray = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])normalArray.Clone(); } set { normalArray = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvArray.Clone(); } set { uvArray = (Vector2[])value.Clone(); } }

		public int subMeshCount {
			get { return subMeshes.Count; }
			set {
				while (subMeshes.Count < value) subMeshes.Add(new int[0]);
				if (subMeshes.Count > value) subMeshes.RemoveRange(value, subMeshes.Count - value);
			}
		}

		public int[] GetTriangles(int submesh) { return (int[])subMeshes[submesh].Clone(); }
		public void SetTriangles(int[] triangles, int submesh) { subMeshes[submesh] = (int[])triangles.Clone(); }

		public void RecalculateBounds() {
			bounds = new Bounds(vertexArray.Length > 0 ? vertexArray[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in vertexArray)
				bounds.Encapsulate(v);
		}

		/// <summary>Puts the instances' vertices (moved by their matrices) into this mesh: one sub-mesh in all,
		/// or one per instance.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true) {
			List<Vector3> verts = new List<Vector3>(), norms = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> merged = new List<int>();
			List<int[]> parts = new List<int[]>();
			foreach (CombineInstance item in combine) {
				Matrix4x4 matrix = useMatrices ? item.transform : Matrix4x4.identity;
				Matrix4x4 normalMatrix = matrix.inverse.transpose;
				Mesh source = item.mesh;
				int offset = verts.Count;
				for (int i = 0; i < source.vertexArray.Length; i++) {
					verts.Add(matrix.MultiplyPoint3x4(source.vertexArray[i]));
					norms.Add(i < source.normalArray.Length ? normalMatrix.MultiplyVector(source.normalArray[i]).normalized : Vector3.zero);
					uvs.Add(i < source.uvArray.Length ? source.uvArray[i] : Vector2.zero);
				}
				int[] triangles = source.subMeshes[item.subMeshIndex];
				int[] moved = new int[triangles.Length];
				for (int i = 0; i < triangles.Length; i++)
					moved[i] = triangles[i] + offset;
				if (mergeSubMeshes)
					merged.AddRange(moved);
				else
					parts.Add(moved);
			}
			vertexArray = verts.ToArray();
			normalArray = norms.ToArray();
			uvArray = uvs.ToArray();
			subMeshes = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : parts;
			RecalculateBounds();
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
	}

	/// <summary>Draws nothing here; holds the materials. material/materials hand out own copies on first use, as Unity does.</summary>
	public class Renderer : Component {
		Material[] slots = new Material[0];
		bool[] owned = new bool[0];

		public bool enabled { get; set; } = true;

		/// <summary>No static batching is done here.</summary>
		public bool isPartOfStaticBatch { get { return false; } }

		public Material sharedMaterial {
			get { return slots.Length > 0 ? slots[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}

		public Material[] sharedMaterials {
			get { return (Material[])slots.Clone(); }
			set {
				slots = (Material[])value.Clone();
				owned = new bool[slots.Length];
			}
		}

		public Material material {
			get { return slots.Length > 0 ? Own(0) : null; }
			set { materials = new[] { value }; }
		}

		public Material[] materials {
			get {
				for (int i = 0; i < slots.Length; i++)
					Own(i);
				return (Material[])slots.Clone();
			}
			set {
				slots = (Material[])value.Clone();
				owned = new bool[slots.Length];
				for (int i = 0; i < owned.Length; i++)
					owned[i] = true;
			}
		}

		Material Own(int slot) {
			if (!owned[slot] && slots[slot] != null)
				slots[slot] = new Material(slots[slot]) { name = slots[slot].name + " (Instance)" };
			owned[slot] = true;
			return slots[slot];
		}
	}

	public class MeshRenderer : Renderer { }

	//---------------------------------------------------------------------------------------------

	/// <summary>Looks along its forward axis; projects with a perspective (fieldOfView) or orthographic
	/// (orthographicSize) view over the whole screen.</summary>
	public class Camera : Behaviour {
		public float fieldOfView = 60, nearClipPlane = 0.3f, orthographicSize = 5;
		public bool orthographic;
		public int cullingMask = -1;

		float Aspect { get { return (float)Screen.width / Screen.height; } }
		float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); }

		/// <summary>Pixel x, y and the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = HalfHeight(local.z);
			return new Vector3((local.x / (halfHeight * Aspect) + 1) / 2 * Screen.width,
			                   (local.y / halfHeight + 1) / 2 * Screen.height, local.z);
		}

		/// <summary>The world point at pixel x, y and depth z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float halfHeight = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x / Screen.width * 2 - 1) * halfHeight * Aspect,
			                            (position.y / Screen.height * 2 - 1) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>The ray from the near plane through the pixel.</summary>
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, direction);
		}
	}
}
