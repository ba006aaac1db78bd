// Stands in for NGUI's UIButtonTween. Own code written from the calls in src/ (HUD_Tabmenu drives it by Play).
using UnityEngine;
using AnimationOrTween;

/// <summary>Plays the UITweeners of tweenTarget (its own object when null; with includeChildren those of its children too).
/// Forward shows the target first; reverse plays them back and hides the target once they have all ended.</summary>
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
			go.SetActiveRecursively(true);
		}
		tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		if (tweens.Length == 0) {
			if (!forward) go.SetActiveRecursively(false);
			return;
		}
		foreach (UITweener tw in tweens) {
			tw.onFinished = OnTweenFinished;
			tw.Play(playDirection == Direction.Toggle ? tw.direction == Direction.Reverse : forward);
		}
	}

	void OnTweenFinished(UITweener finished) {
		if (tweens == null) return;
		foreach (UITweener tw in tweens) {
			if (tw != null && (tw.enabled || tw.direction != Direction.Reverse)) return;
		}
		tweens = null;
		(tweenTarget != null ? tweenTarget : gameObject).SetActiveRecursively(false);
	}
}
