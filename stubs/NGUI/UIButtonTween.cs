// Stands in for NGUI's UIButtonTween. Own code written from the calls in src/ (HUD_Tabmenu drives it by Play).
using UnityEngine;
using AnimationOrTween;

/// <summary>Plays the UITweeners of tweenTarget (its own object when null; with includeChildren those of its children too).
/// Forward shows the target first; reverse plays them back and hides the target once they have all ended (its children keep their own state).</summary>
public class UIButtonTween : MonoBehaviour {
	public GameObject tweenTarget;
	public bool includeChildren = false;
	public Direction playDirection = Direction.Forward;

	UITweener[] tweens;

	public void Play(bool forward) {
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (playDirection == Direction.Reverse) forward = !forward;
		if (!go.activeSelf) {
			if (!forward) return;   // already hidden
			Activate(go.transform);
		}
		tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		if (tweens.Length == 0) {
			if (!forward) go.SetActive(false);
			return;
		}
		foreach (UITweener tw in tweens) {
			tw.onFinished = OnTweenFinished;
			tw.Play(playDirection == Direction.Toggle ? tw.direction == Direction.Reverse : forward);
		}
	}

	/// <summary>Shows the object; its children come on with it only when none of them is on already (a page the menu chose stays the only one).</summary>
	static void Activate(Transform t) {
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; i++)
			Activate(t.GetChild(i));
	}

	void OnTweenFinished(UITweener finished) {
		if (tweens == null) return;
		foreach (UITweener tw in tweens) {
			if (tw != null && (tw.enabled || tw.direction != Direction.Reverse)) return;
		}
		tweens = null;
		(tweenTarget != null ? tweenTarget : gameObject).SetActive(false);
	}
}
