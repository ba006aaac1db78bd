using UnityEngine;

/// <summary>
/// Highscore item assigner.
/// </summary>
public class HighscoreItemAssigner : MonoBehaviour{
	#region public stuff
	#region public variables
	//public
	public UILabel scoreText;
	/// <summary>
	/// Without a matching child clip, the item is removed next frame.
	/// </summary>
	public string flyInAniClipName = string.Empty;
	
	//public fields
	#endregion		//end public variables
	#endregion		//end public stuff
}
