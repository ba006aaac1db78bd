using UnityEngine;

/// <summary>
/// Measures the real time (not scaled by Time.timeScale) since its last restart, e.g. while the game is paused.
/// </summary>
public class Timer {

	private float startTime = 0;

	//-------------------------------------------------------------------------
	/// <summary>
	/// Starts measuring from now.
	/// </summary>
	public void Restart() {
		startTime = Time.realtimeSinceStartup;
	} // Restart

	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns the real seconds since the last restart.
	/// </summary>
	public float GetTotalTime() {
		return Time.realtimeSinceStartup - startTime;
	} // GetTotalTime

} // Timer
