/*
 * Runs a countdown shown as a fuel bar. While counting, each Update subtracts the frame time,
 * redraws the bar if the time changed and refreshes a debug label. The remaining fraction sets the
 * bar's width and a color blended between configured percent/color pairs, and below a threshold it
 * plays an alarm whose interval shrinks as the fuel empties. FillIndicator adds or removes a
 * fraction of the total, clamped between zero and the total. Reaching zero stops counting and
 * sends onTimeOverFuncName to eventReceiver once.
 */
using UnityEngine;
using System;

public class FuelIndicator : MonoBehaviour {

	public float totalTime = 120; // Initial total time in seconds
	public GameObject eventReceiver; // The gameobject that receives events
	public string onTimeOverFuncName; // The function that should be called when the time is over
	public GraphicSettings graphicSettings = new GraphicSettings();
	public ScenarioDebugLabel debugLabel = null;
	public SoundSettings soundSettings;
	public bool displayDebugTimer = true;
	
	private float currentTime; // time counter in seconds
	private bool isCounting = false;
	private bool updateGraphics;

	// Debug variables
	private Timer debugTimer = new Timer();
	private float debugTotalTime = 0;
	private float soundTimer = 0;

	/// <summary>
	/// Gives colors five default entries, each white at 100 percent.
	/// </summary>
	public FuelIndicator() {
		graphicSettings.colors = new PercentColor[5];
		for (int i = 0; i < 5; ++i)
			graphicSettings.colors[i] = new PercentColor();
	}

	/// <summary>
	/// Unlike StartCounting, this resumes without refilling the time or restarting the debug timer.
	/// </summary>
	public void setCountingTrue () {
		isCounting = true;
	}

	#region indicator functions
	void Start() {
		currentTime = totalTime;
		updateGraphics = true;
	}

	void Update() {
		UpdateCounter();
		UpdateGraphics();
		UpdateDebugInfo();
	}


	/// <summary>
	/// Refills to the new total and redraws at once, but leaves counting as it is; a zero
	/// soundTimer lets the alarm sound as soon as the threshold is reached.
	/// </summary>
	public void ResetForNewLevel(float totalTime) {
		this.totalTime = totalTime;
		this.currentTime = totalTime;
		this.updateGraphics = true;
		UpdateGraphics();
		this.soundTimer = 0;
	}

	public void StartCounting() {
		this.currentTime = totalTime;
		this.isCounting = true;
		this.debugTimer.Restart();
	}

	public void StopCounting() {
		this.isCounting = false;
	}

	/// <summary>
	/// Fraction of time left, from 0 to 1 while currentTime stays clamped; e.g. 30 of 120 seconds
	/// gives 0.25.
	/// </summary>
	public float GetCurrentPercent() {
		return this.currentTime / this.totalTime;
	}

	public void FadeIn() {
		graphicSettings.fadingAniHandler.Stop();
		graphicSettings.fadingAniHandler.Play(graphicSettings.fadeInAniName);
	}

	public void FadeOut() {
		graphicSettings.fadingAniHandler.Stop();
		graphicSettings.fadingAniHandler.Play(graphicSettings.fadeOutAniName);
	}

	/// <summary>
	/// relFillPercent is a fraction of the total, not a percent: with 120 seconds, 0.25 adds 30
	/// seconds and -0.25 removes 30. The call is ignored while not counting.
	/// </summary>
	public void FillIndicator(float relFillPercent) {
		if (!this.isCounting)
			return;

		this.currentTime += this.totalTime * relFillPercent;
		this.updateGraphics = true;
		
		if (this.currentTime > this.totalTime)
			this.currentTime = this.totalTime;
		else if (this.currentTime < 0)
			this.currentTime = 0;

		// A fill that drains the time to zero ends it just as the countdown does.
		this.ControlCounter();
	}
	#endregion

	#region debug functions
	private void UpdateDebugInfo() {
		if (!this.displayDebugTimer || !HillrideDebugMode.isDebug)
			return;

		string txt = String.Empty;
		txt += "Timer:            " + TimeSpan.FromSeconds(this.debugTotalTime).ToString() + "\n";
		txt += "TotalLevelTime: " + Global.GetDisplayedFloat(this.totalTime) + " sec\n";
		txt += "CurrentTime:    " + Global.GetDisplayedFloat(this.currentTime) + " sec\n";
		txt += "Current %:      " + Global.GetDisplayedFloat(this.GetCurrentPercent() * 100) + " %\n";
		debugLabel.SetText("FuelIndicator", txt);
	}
	#endregion

	#region private indicator functions
	private void UpdateCounter() {
		if (!this.isCounting)
			return;

		this.currentTime -= Time.deltaTime;
		this.updateGraphics = true;

		this.debugTotalTime = this.debugTimer.GetTotalTime();

		ControlCounter();

		// The alarm check uses the truncated whole percent, so 19.9 percent counts as 19.
		int currentPercent = (int)(this.GetCurrentPercent() * 100);
		if (currentPercent <= this.soundSettings.atPercent) {
			this.soundTimer -= Time.deltaTime;
			// The next interval is Lerp(rateEnd, rateBegin, (p/atPercent)^2): with atPercent 20,
			// rateEnd 0.5 and rateBegin 2, at 10 percent it is 0.5 + 1.5 * 0.25 = 0.875 seconds,
			// and it falls to 0.5 at empty.
			if (this.soundTimer <= 0) {
				SoundsCollection.PlaySoundFxStatic(this.soundSettings.type);
				float tmp = (float)currentPercent / (float)this.soundSettings.atPercent;
				tmp *= tmp;
				this.soundTimer = Mathf.Lerp(this.soundSettings.rateEnd, this.soundSettings.rateBegin, tmp);
			}
		}
	}

	private void ControlCounter() {
		if (!this.isCounting)
			return;

		// Clamps the time to zero and fires time-over; since OnTimeOver clears isCounting, this
		// fires only once per run.
		if (this.currentTime <= 0) {
			this.currentTime = 0;
			OnTimeOver();
		}
	}

	private void OnTimeOver() {
		this.isCounting = false;
		if (this.eventReceiver != null) {
			this.eventReceiver.SendMessage(this.onTimeOverFuncName, null, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void UpdateGraphics() {
		// Redraws only after a change has set the dirty flag, which is cleared at the end.
		if (!this.updateGraphics)
			return;

		float percent = this.GetCurrentPercent();
		Color currentColor = this.GetCurrentColor();

		// Renderer.material gives this renderer its own material instance, so the color change
		// does not reach other users of that material.
		this.graphicSettings.barMeshRenderer.material.color = currentColor;

		Material barMaterial = this.graphicSettings.barMeshRenderer.material;

		Vector3 scale = this.graphicSettings.barMeshRenderer.transform.localScale;

		// Maps the fraction onto the empty-to-full range, e.g. empty 0, full 1 and 40 percent left
		// give 0.4.
		float scaleValue = this.graphicSettings.emptyScaleValue + percent * (this.graphicSettings.fullScaleValue - this.graphicSettings.emptyScaleValue);

		scale.x = scaleValue;
		// Takes the renderer transform's scale, replaces only x and applies the result to
		// scaleObject.
		this.graphicSettings.scaleObject.localScale = scale;

		barMaterial.mainTextureScale = new Vector2(scaleValue, barMaterial.mainTextureScale.y);

		this.updateGraphics = false;
	}

	private Color GetCurrentColor() {
		float currentPercent = this.GetCurrentPercent();
		PercentColor upper = GetPercentColor(currentPercent, SearchDirection.higher);
		PercentColor lower = GetPercentColor(currentPercent, SearchDirection.lower);
		// Equal bounds occur when the fraction lies beyond every entry; the nearest entry's color
		// is then used without blending.
		if (upper.onPercent == lower.onPercent)
			return lower.color;

		// t runs from 1 at the lower entry to 0 at the upper one. E.g. lower 0.2, upper 0.6 and
		// 0.5 left give t = 0.25, which smooths to 0.15625, a color 15.6 percent of the way from
		// upper toward lower.
		float percentageOverCategories = ((currentPercent - lower.onPercent) / (upper.onPercent - lower.onPercent) - 1) * (-1);
		Color lerpedColor = Color.Lerp(upper.color, lower.color, Mathf.SmoothStep(0, 1, percentageOverCategories));

		return lerpedColor;
	}

	// Search through all color/percent pairs
	// direction, possible values : higher, lower
	private PercentColor GetPercentColor(float onPercent, SearchDirection direction) {
		int tmp = -1;
		// At or above full, the higher search returns the entry with the largest onPercent, and
		// ties keep the earliest entry.
		if (onPercent >= 1 && direction == SearchDirection.higher) {
			tmp = 0;
			for (int i = 0; i < this.graphicSettings.colors.Length; ++i) {
				if (this.graphicSettings.colors[i].onPercent > this.graphicSettings.colors[tmp].onPercent)
					tmp = i;
			}
			return this.graphicSettings.colors[tmp];
		}
		// At or below empty, the lower search returns the entry with the smallest onPercent.
		if (onPercent <= 0 && direction == SearchDirection.lower) {
			tmp = 0;
			for (int i = 0; i < this.graphicSettings.colors.Length; ++i) {
				if (this.graphicSettings.colors[i].onPercent < this.graphicSettings.colors[tmp].onPercent)
					tmp = i;
			}
			return this.graphicSettings.colors[tmp];
		}

		// Otherwise this finds the nearest entry strictly below or above; with entries 0, 0.25,
		// 0.5, 0.75 and 1 and 0.6 left, lower is 0.5 and higher is 0.75.
		for (int i = 0; i < this.graphicSettings.colors.Length; ++i) {
			switch (direction) {
				case SearchDirection.lower:
					if (this.graphicSettings.colors[i].onPercent < onPercent && tmp != i) {
						if (tmp < 0)
							tmp = i;
						else if (this.graphicSettings.colors[i].onPercent > this.graphicSettings.colors[tmp].onPercent)
							tmp = i;
					}
					break;
				case SearchDirection.higher:
					if (this.graphicSettings.colors[i].onPercent > onPercent && tmp != i) {
						if (tmp < 0)
							tmp = i;
						else if (this.graphicSettings.colors[i].onPercent < this.graphicSettings.colors[tmp].onPercent)
							tmp = i;
					}
					break;
			}
		}

		if (tmp < 0) // no entry lies beyond the percent: the outermost one in that direction
			return GetPercentColor(direction == SearchDirection.lower ? 0 : 1, direction);
		return this.graphicSettings.colors[tmp];
	}
	#endregion

	#region helper structs
	[Serializable]
	public enum SearchDirection {
		lower,
		higher
	}

	[Serializable]
	public class PercentColor {
		public Color color = new Color(1, 1, 1, 1);
		/// <summary>
		/// Fraction of remaining time, from 0 to 1, that this color is tied to.
		/// </summary>
		public float onPercent = 1;
	}

	[Serializable]
	public class GraphicSettings {
		public PercentColor[] colors;
		public String fadeInAniName = String.Empty;
		public String fadeOutAniName = String.Empty;
		public MeshRenderer barMeshRenderer = null;
		public MeshFilter barMeshFilter = null;
		public Transform scaleObject = null;
		public float fullScaleValue = 1;
		public float emptyScaleValue = 0;
		public Animation fadingAniHandler = null;
	}

	[Serializable]
	public class SoundSettings {
		public SoundsCollection.SoundType type = SoundsCollection.SoundType.TankAlarm;
		/// <summary>
		/// Whole percent at or below which the alarm plays.
		/// </summary>
		public int atPercent = 20;
		public float rateBegin = 2; // start value of counter, after it's reached, the counter restarts at rateEnd
		/// <summary>
		/// Interval in seconds reached as the fuel hits zero.
		/// </summary>
		public float rateEnd = 0.5f;
	}
	#endregion
}
