// Stands in for NGUI's UIGrid. Own code written from the calls in src/.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays its active children out in a row or column, ordered by name, on the Update after repositionNow is set.</summary>
public class UIGrid : MonoBehaviour {
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;

	void Update() {
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition() {
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (t != null && t.gameObject.activeSelf) children.Add(t);
		}
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < children.Count; i++) {
			float z = children[i].localPosition.z;
			children[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(i * cellWidth, 0f, z)
				: new Vector3(0f, -i * cellHeight, z);
		}
	}
}
