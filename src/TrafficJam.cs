using UnityEngine;

/// <summary>
/// A traffic jam of the endless level: a group of cars standing on the hill, added by the EndlessModeTerrainBuilder
/// with its trigger collider.
/// </summary>
public class TrafficJam : MonoBehaviour {

	#region public fields
	/// <summary>
	/// The trigger collider around all cars of the traffic jam.
	/// </summary>
	public BoxCollider trafficJamCollider;

	/// <summary>
	/// The number of cars in the traffic jam.
	/// </summary>
	public int numCars = 0;
	#endregion
}
