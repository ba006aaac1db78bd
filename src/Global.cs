using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers used across the project: platform check, creating objects, searching hierarchies,
/// displaying values and combining meshes.
/// </summary>
public static class Global {

	/// <summary>
	/// What Global.CombineMeshes does with the combined mesh.
	/// </summary>
	public struct CombineMeshInfo
	{
		public Material[]	materials;			// materials of the combined object, one per sub-mesh
		public bool			mergeSubMeshes;		// false: each combine instance stays a sub-mesh of its own
		public bool			useMatrices;		// false: the instances' transforms are ignored
		public bool			isStatic;			// marks the combined object as static

		public CombineMeshInfo(Material[] materials, bool mergeSubMeshes, bool useMatrices, bool isStatic)
		{
			this.materials = materials;
			this.mergeSubMeshes = mergeSubMeshes;
			this.useMatrices = useMatrices;
			this.isStatic = isStatic;
		}
	}

	#region Platform
	//-------------------------------------------------------------------------
	/// <summary>
	/// True on the mobile platforms (iOS, Android).
	/// </summary>
	public static bool IsMobileDevice() {
		return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
	} // IsMobileDevice
	#endregion

	#region GameObjects
	//-------------------------------------------------------------------------
	/// <summary>
	/// Instantiates the prefab under the parent (may be null), keeping the prefab's local position,
	/// rotation and scale, and names it.
	/// </summary>
	public static GameObject InstantiateObject(GameObject prefab, GameObject parent, string name) {
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		go.name = name;

		if (parent != null) {
			go.transform.parent = parent.transform;
			go.transform.localPosition = prefab.transform.localPosition;
			go.transform.localRotation = prefab.transform.localRotation;
			go.transform.localScale = prefab.transform.localScale;
		}

		return go;
	} // InstantiateObject

	//-------------------------------------------------------------------------
	/// <summary>
	/// Creates an empty GameObject under the parent (may be null) at its origin.
	/// </summary>
	public static GameObject CreateEmptyGameObject(GameObject parent, string name) {
		GameObject go = new GameObject(name);

		if (parent != null) {
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
		}

		return go;
	} // CreateEmptyGameObject
	#endregion

	#region Hierarchy
	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns the first component of type T on the object itself (if includeSelf) or on its deep childs.
	/// </summary>
	public static T FindComponentInChilds<T>(GameObject go, bool includeSelf) where T : Component {
		T component = null;
		if (includeSelf) {
			component = go.GetComponent<T>();
			if (component != null)
				return component;
		}

		GameObject[] childs = GetDeepChilds(go);
		for (int i = 0; i < childs.Length; i++) {
			component = childs[i].GetComponent<T>();
			if (component != null)
				return component;
		}

		return null;
	} // FindComponentInChilds

	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns the first Animation holding the named clip, on the object itself (if includeSelf) or
	/// on its deep childs.
	/// </summary>
	public static Animation FindAnimationByClipNameInChilds(GameObject go, string clipName, bool includeSelf) {
		if (includeSelf && go.animation != null && go.animation.GetClip(clipName) != null)
			return go.animation;

		GameObject[] childs = GetDeepChilds(go);
		for (int i = 0; i < childs.Length; i++) {
			Animation animation = childs[i].animation;
			if (animation != null && animation.GetClip(clipName) != null)
				return animation;
		}

		return null;
	} // FindAnimationByClipNameInChilds

	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns all childs of the object, their childs and so on (not the object itself).
	/// </summary>
	public static GameObject[] GetDeepChilds(GameObject go) {
		List<GameObject> childs = new List<GameObject>();
		AddDeepChilds(go.transform, childs);

		return childs.ToArray();
	} // GetDeepChilds

	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns the object's path in the hierarchy, e.g. "UI Root/Panel/Button".
	/// </summary>
	public static string GetHierarchyName(GameObject go) {
		Transform t = go.transform;
		string hierarchyName = go.name;

		while (t.parent != null) {
			t = t.parent;
			hierarchyName = t.gameObject.name + "/" + hierarchyName;
		}

		return hierarchyName;
	} // GetHierarchyName
	#endregion

	#region Values
	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns the value as it is displayed: two decimals.
	/// </summary>
	public static string GetDisplayedFloat(float value) {
		return value.ToString("0.00");
	} // GetDisplayedFloat

	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns the enum value with the given name, or the enum's default value if none has it.
	/// </summary>
	public static T GetEnumValueByString<T>(string value) {
		foreach (T item in Enum.GetValues(typeof(T))) {
			if (item.ToString() == value)
				return item;
		}

		return default(T);
	} // GetEnumValueByString
	#endregion

	#region Meshes
	//-------------------------------------------------------------------------
	/// <summary>
	/// Combines the meshes into one new GameObject under the parent, rendered with the info's materials.
	/// </summary>
	public static GameObject CombineMeshes(CombineInstance[] combineInstances, CombineMeshInfo info, GameObject parent, string name) {
		GameObject go = CreateEmptyGameObject(parent, name);
		go.isStatic = info.isStatic;

		Mesh mesh = new Mesh();
		mesh.name = name;
		mesh.CombineMeshes(combineInstances, info.mergeSubMeshes, info.useMatrices);

		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>().sharedMaterials = info.materials;

		return go;
	} // CombineMeshes
	#endregion

	#region Private Methods
	//-------------------------------------------------------------------------
	private static void AddDeepChilds(Transform parent, List<GameObject> childs) {
		for (int i = 0; i < parent.childCount; i++) {
			Transform child = parent.GetChild(i);
			childs.Add(child.gameObject);
			AddDeepChilds(child, childs);
		}
	} // AddDeepChilds
	#endregion

} // Global
