/*
 * Holds the two labels of one leaderboard row, which LeaderboardMenu fills with a player's name
 * and score text.
 */
using UnityEngine;

public class LadderboardItem : MonoBehaviour {
	
	//=========================================================================
	// Public members
	//=========================================================================	
	
	public UILabel playerName;
	public UILabel score;
	
} // LadderboardItem
