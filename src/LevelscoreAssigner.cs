/*
 * Holds the scene references for the level score panel: the panel, its title and total labels, one
 * GameObject per score kind and the animation clip names. LevelscoreDisplayer finds this component
 * by type and reads these fields to fill and animate the panel.
 */
using UnityEngine;

public class LevelscoreAssigner : MonoBehaviour {
	public 	GameObject	panelObject;
	public  Animation 	panelAniHandler;
	
	public	UILabel		titleLabel;
	public 	UILabel		totalScoreLabel;
	public	Animation	totalScoreAni;
	
	/// <summary>
	/// Every slot that LevelscoreDisplayer.playQueue refers to must be assigned, because the
	/// displayer uses the returned object without a null check.
	/// </summary>
	public	Objects		scoreItems = new Objects();
	
	public 	PanelAniNames	panelAniNames = new PanelAniNames();
	public 	ItemAniNames	itemAniNames = new ItemAniNames();
	
    [System.Serializable]
    public class Objects 
	{
    	public GameObject	coin;
    	public GameObject	souvenir;
    	public GameObject	time;
    	public GameObject	timeInAir;
    	public GameObject	jumpHeight;
   		public GameObject	bags;
    	public GameObject	stunts;
    }
	
	[System.Serializable]
    public class PanelAniNames 
	{
    	/// <summary>
    	/// Played on panelAniHandler when the panel opens and closes.
    	/// </summary>
    	public string fadeIn = string.Empty;
    	public string fadeOut = string.Empty;
    }
	
	[System.Serializable]
    public class ItemAniNames 
	{
    	/// <summary>
    	/// Played on each score item's Animation, first to show the item and then when its value is
    	/// added to the total.
    	/// </summary>
    	public string itemFadeIn = string.Empty;
    	public string itemAppend = string.Empty;
    }
}
