/*
 * Plays the end-of-level score panel as a frame-driven state machine. Each Update advances
 * UpdateSequence through steps 0 to 7, timed by sequenceTimer. The steps fill all labels, wait for
 * the panel to fade in, reveal the items in playQueue one at a time, then add each item's level
 * score into a running total, fade the panel out and notify onDoneReceiver. StartAnimation must be
 * called to begin, and it re-fetches the scene objects the steps use. A mouse click during steps 1
 * to 5 jumps every animation to its end and moves straight to step 6.
 */
using UnityEngine;

public class LevelscoreDisplayer : MonoBehaviour {
	/// <summary>
	/// functionName is sent to this object by SendMessage when the sequence ends, or at once if the
	/// needed scene objects are missing.
	/// </summary>
	public GameObject onDoneReceiver;
	public string	functionName = string.Empty;

	
	private HighscoreHandler	highscoreHandler;
	private StoryState			storyState;
	
	private LevelscoreAssigner	assigner;
	/// <summary>
	/// Gates both per-frame methods; StartAnimation sets it and OnAnimationDone clears it.
	/// </summary>
	private bool				isAnimating = false;
	/// <summary>
	/// Step index 0 to 7 in UpdateSequence; after step 7 it stays at 7 and Update stops because
	/// isAnimating is cleared.
	/// </summary>
	private int					currentSequence = 0;
	/// <summary>
	/// Index into playQueue used by steps 3 and 5; every GoToNextSequence resets it to 0, so both
	/// passes start at the head of the queue.
	/// </summary>
	private int					currentItem = 0;
	private float				currentTotalscore = 0;
	/// <summary>
	/// Index of the last queue entry that will add to the total; that entry gets the final-score
	/// sounds instead of the normal ones.
	/// </summary>
	private int					cashingItem = 0;
	
	/// <summary>
	/// Restarted on every step and item change, so each wait below counts from that moment.
	/// </summary>
	private Timer				sequenceTimer = new Timer();
	
	public Times				times = new Times();
	/// <summary>
	/// Localization keys indexed by level number minus one, so level 1 uses index 0.
	/// </summary>
	public string[]				levelNames = new string[3];
	public Highscore.ScoreKind[] playQueue = new Highscore.ScoreKind[7];
	
    /// <summary>
    /// Wait times in seconds: between item reveals, between additions, after the panel fade-in,
    /// between the last reveal and the first addition, and before the fade-out.
    /// </summary>
    [System.Serializable]
    public class Times 
	{
    	public float scoreItems 		= 0.75f;
    	public float scoreItemsAppend 	= 0.50f;
    	public float afterPanelAni 		= 0.50f;
		public float beforeItemAppend	= 1.00f;
		public float afterAppend		= 2.00f;
    }
	
	#region Unity Methods
	
	private void Start()
	{
		ResetForNewLevel();
	}
	
	private void Update()
	{
		// ControlAbort runs after the step for this frame, so a click that moves to step 6 takes
		// effect on the next frame.
		UpdateSequence();
		ControlAbort();
	}
	
	#endregion
	
	#region Public Methods
	
    /// <summary>
    /// If the lookup fails, GetNecessaryVariables has already notified the receiver and the panel
    /// is left as it was.
    /// </summary>
    public void ResetForNewLevel()
	{
		GetNecessaryVariables();
		if( assigner != null )
			assigner.panelObject.SetActiveRecursively(false);
	}
	
	
	/// <summary>
	/// Only sets flags and looks up objects; the real setup runs in step 0 on the next Update. A
	/// second call while running is ignored.
	/// </summary>
	public void StartAnimation()
	{
		if( isAnimating == true )
			return;
		
		isAnimating = true;
		
		currentSequence = 0;
		currentItem = 0;
		
		GetNecessaryVariables();
	}
	
    /// <summary>
    /// hide and show need an earlier lookup that found the assigner.
    /// </summary>
    public void hide(){
    	assigner.panelObject.SetActiveRecursively(false);
    }

    public void show(){
    	assigner.panelObject.SetActiveRecursively(true);
    }
	#endregion
	
	#region Private Methods
	
	private void ControlAbort()
	{
		if( isAnimating == false )
			return;
		
		// A click counts only after setup and before the final wait, that is in steps 1 to 5.
		if( currentSequence <= 0 || currentSequence >= 6 )
			return;
		
		if( Input.GetMouseButtonDown(0) == true )
		{
			HighscoreHandler hHandler = (HighscoreHandler)FindObjectOfType(typeof(HighscoreHandler));
							
			if( hHandler != null )
			{
				// Shows the full level total from the handler at once, instead of the running
				// total.
				assigner.totalScoreLabel.text = storyState.GetScoreAsDisplayed( Mathf.RoundToInt( hHandler.highscore.GetTotalLevelscore() ) );	
			}
			
			GameObject[] animationObjects = Global.GetDeepChilds(assigner.panelObject);
			
			for( int i = 0; i < animationObjects.Length; i++ )
			{
				Animation tempAni = animationObjects[i].animation;
				
				if( tempAni != null )
				{
					animationObjects[i].SetActiveRecursively(true);
					
					foreach( AnimationState aniState in tempAni )
					{
						// Setting every state to its end and calling Sample shows the final pose
						// in this frame. Deactivated children are switched on first so the items
						// that were not yet revealed appear too.
						aniState.normalizedTime = 1.0f;
					}
					
					tempAni.Sample();
				}
			}
			
			// Jumps straight to step 6 without restarting sequenceTimer, so the afterAppend wait
			// counts from the last restart.
			currentSequence = 6;
		}
	}
	
	private void UpdateSequence()
	{
		if( isAnimating == false )
			return;
	
		switch( currentSequence )
		{			
			case 0:
				// Pending scores are merged first, so every GetLevelscore read below sees the
				// current values.
				highscoreHandler.AddAllPendingScoresToHighscore();
				highscoreHandler.UpdateNonAddAbleLevelscores();
				
				assigner.panelObject.SetActiveRecursively(true);
			
				SetScoreItemActivity(false);
				
				currentTotalscore = 0;
				assigner.totalScoreLabel.text = "" + 0;
			
				// The level number picks the title key; for example level 2 reads levelNames[1].
				assigner.titleLabel.text = LocaHandler.GetText( levelNames[ highscoreHandler.highscore.GetLevelNumber( ) - 1] );

				for( int i = 0; i < playQueue.Length; i++ )
				{
					GameObject scoreItem = GetScoreItemByType( playQueue[i] );
					UILabel scoreItemText = GetScoreItemText( scoreItem );
					
					string scoreText = GetScoreItemText( playQueue[i] ); 
					scoreItemText.text = scoreText;
				}
							
				assigner.panelAniHandler.Stop();
				assigner.panelAniHandler.Play( assigner.panelAniNames.fadeIn );
				
				// Scans from the end for the last entry that will change the total. Bags act as a
				// multiplier and count only above 1. For example, with coins 120, souvenirs 0 and
				// bags 1, the result is the coins index. If nothing qualifies, cashingItem keeps
				// its earlier value.
				for( int i = playQueue.Length - 1; i >= 0; i-- )
				{
					float levelScore = highscoreHandler.highscore.GetLevelscore( playQueue[ i ], false );
					
					if( (playQueue[ i ] != Highscore.ScoreKind.bags && levelScore > 0) ||
						(playQueue[ i ] == Highscore.ScoreKind.bags && levelScore > 1) )
					{
						cashingItem = i;
						break;
					}
				}
				
				GoToNextSequence();
				break;
		
			case 1:
				// Waits until the fade-in clip has finished.
				if( assigner.panelAniHandler.isPlaying == false )
					GoToNextSequence();
				break;
				
			case 2:
				if( sequenceTimer.GetTotalTime() >= times.afterPanelAni )
				{
					GoToNextSequence();
				}
				break;
			
			//fade score item in
			case 3:
				// Reveals one item each time the timer passes scoreItems. For example, 7 items at
				// 0.75 s take about 5.25 s.
				if( sequenceTimer.GetTotalTime() >= times.scoreItems )
				{
					//activate score item
					SetScoreItemActivity(true, currentItem );
					
					GameObject scoreItem = GetScoreItemByType( playQueue[ currentItem ] );
					Animation scoreItemAni = GetScoreItemAni(scoreItem, assigner.itemAniNames.itemFadeIn);
					
					scoreItemAni.Play( assigner.itemAniNames.itemFadeIn );
					
					if( currentItem == cashingItem )
						SoundsCollection.PlaySoundFxStatic( SoundsCollection.SoundType.FinalScoreIn );
					else
						SoundsCollection.PlaySoundFxStatic( SoundsCollection.SoundType.HighScoreIn );
					
					currentItem++;
					sequenceTimer.Restart();
					
					// After the last item has been revealed, the sequence moves to step 4 and
					// currentItem goes back to 0.
					if( currentItem >= playQueue.Length )
						GoToNextSequence();
				}
				break;
		
			case 4:
				if( sequenceTimer.GetTotalTime() >= times.beforeItemAppend )
				{
					GoToNextSequence();
				}
				break;
				
			//handle total score update
			case 5:
				float tempLScore = highscoreHandler.highscore.GetLevelscore(playQueue[ currentItem ], false);
				
				// Items that add nothing are skipped in the same frame without waiting; this uses
				// the same rule as the cashingItem scan.
				if( tempLScore <= 0 ||
					(playQueue[ currentItem ] == Highscore.ScoreKind.bags && tempLScore <= 1) )
				{
					GoToNextScoreItem();
					break;
				}
				
				if( sequenceTimer.GetTotalTime() >= times.scoreItemsAppend )
				{
					GameObject scoreItem = GetScoreItemByType( playQueue[ currentItem ] );
					Animation scoreItemAni = GetScoreItemAni(scoreItem, assigner.itemAniNames.itemAppend);
						
					scoreItemAni.Play( assigner.itemAniNames.itemAppend );
					
					if( currentItem == cashingItem )
						SoundsCollection.PlaySoundFxStatic( SoundsCollection.SoundType.FinalScore );
					else
						SoundsCollection.PlaySoundFxStatic( SoundsCollection.SoundType.HighScore );
					
					
					// Bags multiply only what earlier queue entries have added. For example, a
					// total of 150 with bags 2 becomes 300, so the position of bags in playQueue
					// matters.
					if( playQueue[ currentItem ] == Highscore.ScoreKind.bags )
					{
						currentTotalscore *= tempLScore;
					}
					else
					{
						currentTotalscore += tempLScore;
					}
					
					assigner.totalScoreLabel.text = storyState.GetScoreAsDisplayed( Mathf.RoundToInt( currentTotalscore ) );
					
					// The pulse is skipped for scores between 0 and 0.5, which round to 0.
					if( Mathf.Round(tempLScore) > 0 )
					{
						assigner.totalScoreAni.Stop();
						assigner.totalScoreAni.Play();
					}
					
					GoToNextScoreItem();
				}
				break;
			
			// Waits afterAppend, then starts the fade-out; step 7 reports done once that clip has
			// stopped.
			case 6:
				//show complete state
				if( sequenceTimer.GetTotalTime() >= times.afterAppend )
				{
					assigner.panelAniHandler.Stop();
					assigner.panelAniHandler.Play( assigner.panelAniNames.fadeOut );
					
					GoToNextSequence();
				}
				break;
			
			//hide end
			case 7:		
				if( assigner.panelAniHandler.isPlaying == false )
				{
					OnAnimationDone();
				}		
				break;
		}
		
		
	}
	
	/// <summary>
	/// Moves to the next item; after the last item, GoToNextSequence also resets currentItem to 0.
	/// </summary>
	private void GoToNextScoreItem()
	{
		currentItem++;
		sequenceTimer.Restart();
		
		if( currentItem >= playQueue.Length )
			GoToNextSequence();
	}
	
	private void GoToNextSequence()
	{
		sequenceTimer.Restart();
		
		currentItem = 0;
		currentSequence++;
	}
	
	/// <summary>
	/// Looks up the objects by type on every call. Only the handler and the assigner are checked;
	/// if either is missing, the animation ends and the receiver is told at once.
	/// </summary>
	private void GetNecessaryVariables()
	{
		assigner = (LevelscoreAssigner)FindObjectOfType(typeof(LevelscoreAssigner));
		
		storyState =  (StoryState)FindObjectOfType(typeof(StoryState));
		
		highscoreHandler = (HighscoreHandler)FindObjectOfType(typeof(HighscoreHandler));
		
		if( highscoreHandler == null || assigner == null )
		{
			isAnimating = false;
			OnAnimationDone();
			Debug.LogWarning("LevelscoreDisplayer.GetNecessaryVariables(): HighscoreHandler or LevelscoreAssigner don't found. Animation will not play.");
			return;
		}
	}
	
	private void OnAnimationDone()
	{
		isAnimating = false;
		
		// DontRequireReceiver means a missing method on the receiver raises no error; the message
		// carries a null argument.
		if( onDoneReceiver != null )
			onDoneReceiver.SendMessage(functionName, null, SendMessageOptions.DontRequireReceiver);
	}
	
	private GameObject GetScoreItemByType( Highscore.ScoreKind type )
	{
		switch( type )
		{
			case Highscore.ScoreKind.coins:
				return assigner.scoreItems.coin;
			
			case Highscore.ScoreKind.souvenirs:
				return assigner.scoreItems.souvenir;
			
			case Highscore.ScoreKind.bags:
				return assigner.scoreItems.bags;
			
			case Highscore.ScoreKind.jumpHeight:
				return assigner.scoreItems.jumpHeight;
			
			case Highscore.ScoreKind.stunts:
				return assigner.scoreItems.stunts;
			
			case Highscore.ScoreKind.time:
				return assigner.scoreItems.time;
			
			case Highscore.ScoreKind.timeInAir:
				return assigner.scoreItems.timeInAir;
		}
		
		// Returns null for any kind not listed above.
		return null;
	}
	
	/// <summary>
	/// The item's own Animation is returned even if it lacks clipName. Otherwise the first
	/// descendant that has the clip is used, in the order returned by Global.GetDeepChilds, and
	/// null if there is none.
	/// </summary>
	private Animation GetScoreItemAni( GameObject scoreItem, string clipName )
	{
		if( scoreItem.animation != null )
			return scoreItem.animation;
		
		GameObject[] deepChilds = Global.GetDeepChilds( scoreItem );
		
		for( int i = 0; i < deepChilds.Length; i++ )
		{
			if( deepChilds[i].animation != null && deepChilds[i].animation.GetClip(clipName) != null )
				return deepChilds[i].animation;
		}
			
		return null;
	}
	
	/// <summary>
	/// Returns the item's own UILabel, otherwise the first UILabel among its descendants, and null
	/// if there is none.
	/// </summary>
	private UILabel GetScoreItemText( GameObject scoreItem )
	{
		UILabel text = scoreItem.GetComponent<UILabel>();
		
		if( text != null )
			return text;
		
		GameObject[] deepChilds = Global.GetDeepChilds( scoreItem );
		
		for( int i = 0; i < deepChilds.Length; i++ )
		{
			UILabel tempText = deepChilds[i].GetComponent<UILabel>();
			if( tempText != null )
				return tempText;
		}
			
		return null;
	}
	
	/// <summary>
	/// The default index -1 means all items in playQueue.
	/// </summary>
	private void SetScoreItemActivity( bool active, int queueIndex = -1 )
	{
		if( queueIndex < 0 )
		{
			for( int i = 0; i < playQueue.Length; i++ )
			{
				GetScoreItemByType( playQueue[i] ).SetActiveRecursively( active );
			}
		}
		else
		{
			GetScoreItemByType( playQueue[queueIndex] ).SetActiveRecursively( active );
		}
	}
	
	private string GetScoreItemText( Highscore.ScoreKind kind )
	{
		switch( kind )
		{
			case Highscore.ScoreKind.bags:
				float levelScore = highscoreHandler.highscore.GetLevelscore(kind, false);
				// Bags show as a multiplier, for example "* 2", or as "  -" when the value is 1 or
				// less, matching the skip rule in step 5. The value is not rounded.
				if( levelScore <= 1 )
				{
					return "  -";
				}
				else
				{
					return "* " + highscoreHandler.highscore.GetLevelscore(kind, false);
				}
				
			//default one number item
			case Highscore.ScoreKind.coins:
			case Highscore.ScoreKind.souvenirs:
			case Highscore.ScoreKind.stunts:
			case Highscore.ScoreKind.time:
			case Highscore.ScoreKind.timeInAir:
			case Highscore.ScoreKind.jumpHeight:
				// The other kinds show as "+ " followed by the rounded score, formatted by
				// StoryState.
				return "+ " + storyState.GetScoreAsDisplayed( Mathf.RoundToInt( highscoreHandler.highscore.GetLevelscore(kind, false) ) );
		}
		
		return string.Empty;
	}
	#endregion
	
}
