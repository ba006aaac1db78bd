using System;
using UnityEngine;

/// <summary>
/// The player's state of each achievment, one per AchievmentList.Kind in its order.
/// It is loaded and saved by the SavegameHandler.
/// </summary>
public class AchievmentState : MonoBehaviour {

	[Serializable]
	public class Item
	{
		public AchievmentList.Kind	kind;
		public bool					done;
		public int					collectCount;
		public DateTime				date;
	}

	//-------------------------------------------------------------------------
	// Public Members
	//-------------------------------------------------------------------------
	public Item[] achievments;

	public AchievmentState() {
		AchievmentList.Kind[] kinds = Enum.GetValues(typeof(AchievmentList.Kind)) as AchievmentList.Kind[];

		achievments = new Item[kinds.Length];
		for (int i = 0; i < kinds.Length; i++) {
			achievments[i] = new Item();
			achievments[i].kind = kinds[i];
		}
	}

} // AchievmentState
