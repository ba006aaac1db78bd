using UnityEngine;

/// <summary>
/// Keeps its GameObject across scene loads. The first one dominates: a later copy (e.g. from loading
/// the start scene again) destroys its own GameObject at once, so that nothing finds its components.
/// </summary>
public class IndestructibleDominatingGameObject : MonoBehaviour {

	private static IndestructibleDominatingGameObject dominating = null;

	private void Awake() {
		if (dominating != null && dominating != this) {
			DestroyImmediate(gameObject);
			return;
		}

		dominating = this;
		DontDestroyOnLoad(gameObject);
	}

} // IndestructibleDominatingGameObject
