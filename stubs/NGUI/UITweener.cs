// Stands in for NGUI's UITweener. Own code written from the calls in src/.
using UnityEngine;
using AnimationOrTween;

/// <summary>A tween whose factor runs 0..1 (forward) or back 1..0 (reverse) over duration seconds of real,
/// unscaled time, so it runs while the game is paused. When it ends it sends callWhenFinished (with itself)
/// to eventReceiver and disables itself. An enabled tweener plays forward from the start, as NGUI's.</summary>
public class UITweener : MonoBehaviour {
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	/// <summary>Told when the tween ended (UIButtonTween uses it to hide its target after a reverse play).</summary>
	internal System.Action<UITweener> onFinished;

	float factor;
	float sign = 1f;
	float lastTime;
	bool started;
	int plays;

	public float tweenFactor { get { return factor; } }
	public Direction direction { get { return sign > 0f ? Direction.Forward : Direction.Reverse; } }

	public void Play(bool forward) {
		sign = forward ? 1f : -1f;
		lastTime = Time.realtimeSinceStartup;
		started = true;
		plays++;
		enabled = true;
	}

	void Update() {
		float now = Time.realtimeSinceStartup;
		if (!started) { started = true; lastTime = now; }
		float delta = now - lastTime;
		lastTime = now;
		factor = duration > 0f ? Mathf.Clamp01(factor + sign * delta / duration) : (sign > 0f ? 1f : 0f);
		if (factor != (sign > 0f ? 1f : 0f)) return;

		int play = plays;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		if (play != plays) return;   // played again from the callback
		enabled = false;
		if (onFinished != null) onFinished(this);
	}
}
