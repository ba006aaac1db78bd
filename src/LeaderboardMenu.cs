/*
 * Shows leaderboard rows in uiGrid. OnOpenLeaderboard fetches scores from GameCenterStart.Instance
 * and builds one LadderboardItem for each entry. If the list comes back null, itemsBuilt stays
 * false, and while the menu is open Update fetches and rebuilds on every frame until a list
 * arrives. OnCloseLeaderboard clears the flags and the list, so the next opening starts over.
 */
using UnityEngine;

public class LeaderboardMenu : MonoBehaviour {
	
	//=========================================================================
	// Public members
	//=========================================================================	
	
	public UIGrid		uiGrid;
	public GameObject 	itemPrefab;
	
	private GameCenterStart.ScoreItem[] scoreList; 
	
	private bool itemsBuilt;
	private bool isActive;
	
	//=========================================================================
	public void OnOpenLeaderboard() {
		
		isActive 			= true;
		
		//make sure we aquire the lastest leaderboard info
		scoreList = GameCenterStart.Instance.GetScores();
		
		BuildItems();

	} // OnOpenLeaderboard
	
	//=========================================================================
	public void OnCloseLeaderboard() {
		
		itemsBuilt 					= false;
		isActive 					= false;
		scoreList 					= null;
	
	} // OnCloseLeaderboard
	
	//=========================================================================
	public void Update() {
		
		// Build item if the leaderboard was opened and if it hasn't been built yet
		if(isActive && !itemsBuilt) {
			//make sure we aquire the lastest leaderboard info
			scoreList 	= GameCenterStart.Instance.GetScores();
			
			BuildItems();
		}
		
	} // Update

	//=========================================================================
	private void BuildItems() {
		int childCount = uiGrid.transform.GetChildCount();
		// The old rows are cleared before every build, including a build that finds no scores.
		for(int n = childCount - 1; n >= 0; n--) {
			Destroy(uiGrid.transform.GetChild(n).gameObject);
		}
		
		if (scoreList != null) {
			if(uiGrid != null && itemPrefab != null) {
				int itemCount = scoreList.Length;
				for(int n = 0; n < itemCount; n++) {
					
					// Names are numbered with two digits from 1, so the first row is
					// "LeaderboardItem #01".
					string name				= "LeaderboardItem #" + (n + 1).ToString("00");
					GameObject leaderboardItemObject = Global.InstantiateObject(itemPrefab, uiGrid.gameObject, name);
					LadderboardItem item = leaderboardItemObject.GetComponent<LadderboardItem>();
					
					
					UILabel playerName 	= item.playerName;
					UILabel score 		= item.score;
					
					playerName.text 	= scoreList[n].userName;
					score.text			= scoreList[n].scoreText;
				}
				
				uiGrid.repositionNow = true;
				
			}
			// Set whenever a list has arrived, even when uiGrid or itemPrefab is missing; this
			// stops the retries in Update.
			itemsBuilt = true;
			
		}
	} // BuildItems
	
	//=========================================================================
	public void OnGameCenter() {
		
	} // OnGameCenter
	
} // LeaderboardMenu
