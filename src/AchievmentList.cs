using System;
using UnityEngine;

/// <summary>
/// The achievments of the game as the menu shows them: title, descriptions (loca keys) and icon.
/// The items are set in the scene, in the order of Kind.
/// </summary>
public class AchievmentList : MonoBehaviour {

	public enum Kind
	{
		Coins,
		Canisters,
		Jumps,
		Bags,
		Souvenirs,
		Scenarios,
	}

	[Serializable]
	public class Item
	{
		public Kind		kind;
		public string	title;
		public string	unlockedDescription;
		public string	lockedDescription;
		public string	iconName;
	}

	//-------------------------------------------------------------------------
	// Public Members
	//-------------------------------------------------------------------------
	public Item[] achievments;

} // AchievmentList
