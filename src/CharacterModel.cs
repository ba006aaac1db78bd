/*
 * Exposes two public GameObject references and does no work in its Unity callbacks.
 */
using UnityEngine;

public class CharacterModel : MonoBehaviour {

	public GameObject MeshAni;
	public GameObject CasesContainer;

	void Start () {
	}

	void Update () {
	}

	void LateUpdate () {
	}
}
