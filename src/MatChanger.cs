/*
 * Raises or lowers each listed material's render queue by its offset, e.g. a queue of 3000 with
 * offset 5 becomes 3005.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MatChanger : MonoBehaviour {

	[Serializable]
	public class MatItem {
		public Material material;
		public int offset;
		[HideInInspector] public int backup;
	}

	public List<MatItem> matItems;

	private bool isFirstTime = true;

	void Start () 
	{
		// The original queue is saved only once, so a later run applies the offset to it instead
		// of stacking offsets.
		if (isFirstTime) {
			foreach (MatItem item in this.matItems) {
				item.backup = item.material.renderQueue;
			}
		}
		foreach (MatItem item in this.matItems) {
			item.material.renderQueue = item.backup + item.offset;
		}
		this.isFirstTime = false;
	}
}
