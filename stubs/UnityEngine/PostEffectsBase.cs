// Stands in for PostEffectsBase of Unity's Standard Assets (Image Effects), declared in the global namespace
// as the Standard Assets declare it: the base of the camera image effects. Nothing is drawn here, so it only
// is a script that can be switched on and off.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour {
}
