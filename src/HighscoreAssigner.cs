using UnityEngine;

/// <summary>
/// Highscore assigner.
/// Holds nonadd-able highscore units
/// </summary>
public class HighscoreAssigner : MonoBehaviour{
	#region public stuff
	#region public variables
	//public
	public CharacterController characterController;
	/// <summary>
	/// Optional: when unset, the level's time score is not updated.
	/// </summary>
	public FuelIndicator fuelIndicator;
	
	//public fields
	#endregion
	#endregion
}
