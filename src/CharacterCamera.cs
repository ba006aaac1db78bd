/*
 * An empty MonoBehaviour; it has no fields and no methods.
 */
using UnityEngine;

public class CharacterCamera : MonoBehaviour {

} // CharacterCamera
