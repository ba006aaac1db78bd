using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Highscore displayer. Displays the effect on gathering new scorepoints in the game.
/// </summary>
public class HighscoreDisplayer : MonoBehaviour{
	#region public stuff
	#region public variables
	//public
	[System.Serializable]
	public class AnimationClipNames{
		public string fadeIn = string.Empty;
		public string fadeOut = string.Empty;
		public string scoreIncreases = string.Empty;
	}
	
	public class HighscoreItem{
		public GameObject rootGameObject;
		public Animation animation;
		public HighscoreItemAssigner assigner;
	}
	
	
	/// <summary>
	/// Instantiated under highscoreItemPanel once per animated score.
	/// </summary>
	public GameObject highscoreItemPrefab;
	public GameObject highscoreItemPanel;
	/// <summary>
	/// Optional; UpdateTotalscoreText does nothing when unset.
	/// </summary>
	public UILabel totalscoreText;
	public UIFont itemFont;
	
	public AnimationClipNames animationClipNames = new AnimationClipNames();
	
	//public fields
	#endregion
	
	#region public methods
	/// <summary>
	/// Starts a new story and define first story.
	/// </summary>
	public void StartANewStory(){
		// Walk backwards so RemoveAt does not shift items still to be visited. DestroyImmediate
		// removes the objects at once, before any new item is created.
		for(int i = highscoreItems.Count - 1; i >= 0; i --){
			GameObject.DestroyImmediate(highscoreItems[i].rootGameObject);
			highscoreItems.RemoveAt(i);
		}
	}
	
	/// <summary>
	/// Plays the highscore item animation.
	/// </summary>
	/// <returns>The highscore item animation.</returns>
	/// <param name="text">Text.</param>
	public float PlayHighscoreItemAnimation(string text){
		// Returns the fly-in clip length, or 0 without an assigner or matching animation;
		// HighscoreHandler waits that long before crediting the score.
		HighscoreItem highscoreItem = new HighscoreItem();
		float animationTime = 0;
		
		highscoreItem.rootGameObject = Global.InstantiateObject(this.highscoreItemPrefab, this.highscoreItemPanel, "HighscoreItem");
		highscoreItem.assigner = Global.FindComponentInChilds<HighscoreItemAssigner>(highscoreItem.rootGameObject, true);
		if(highscoreItem.assigner != null){
			if(highscoreItem.assigner.scoreText != null){
				highscoreItem.assigner.scoreText.font = this.itemFont;
				highscoreItem.assigner.scoreText.text = text;
			}
		}
		if(highscoreItem.assigner != null){
			highscoreItem.animation = Global.FindAnimationByClipNameInChilds(highscoreItem.rootGameObject, highscoreItem.assigner.flyInAniClipName, true);
			if(highscoreItem.animation != null){
				highscoreItem.animation.Play(highscoreItem.assigner.flyInAniClipName);
				animationTime = highscoreItem.animation.GetClip(highscoreItem.assigner.flyInAniClipName).length;
			}
		}
		
		// Kept even without an animation; ControlAnimationStates then destroys it on the next
		// Update.
		this.highscoreItems.Add(highscoreItem);
		
		return animationTime;
	}
	
	/// <summary>
	/// Plays the totalscore increase animation.
	/// </summary>
	public void PlayTotalscoreIncreaseAnimation(){
		this.PlayAnimation(animationClipNames.scoreIncreases);
	}
	
	/// <summary>
	/// Plays the totalscore fade in animation.
	/// </summary>
	public void PlayTotalscoreFadeInAnimation(){
		this.PlayAnimation(animationClipNames.fadeIn);
	}
	
	/// <summary>
	/// Plays the totalscore fade out animation.
	/// </summary>
	public void PlayTotalscoreFadeOutAnimation(){
		this.PlayAnimation(animationClipNames.fadeOut);
	}
	
	/// <summary>
	/// Updates the totalscore text.
	/// </summary>
	/// <param name="text">Text.</param>
	public void UpdateTotalscoreText(string text){
		if(this.totalscoreText != null){
			this.totalscoreText.text = text;
		}
	}
	#endregion
	
	#endregion
	#region private stuff
	#region private variables
	//private
	private List<HighscoreItem> highscoreItems = new List<HighscoreItem>();			//the queue of highscore items which will appear from player
	
	#endregion
	
	#region private methods
	/// <summary>
	/// Raises the update event. Control animation states.
	/// </summary>
	private void Update(){
		this.ControlAnimationStates();
	}
	
	/// <summary>
	/// Controlls the animation states of the highscore items.
	/// </summary>
	private void ControlAnimationStates(){
		for(int i = highscoreItems.Count - 1; i >= 0; i --){
			// An item lives only while its fly-in clip plays; a stopped or missing animation
			// removes it.
			if(highscoreItems[i] == null || highscoreItems[i].animation == null || !highscoreItems[i].animation.isPlaying){
				GameObject.DestroyImmediate(highscoreItems[i].rootGameObject);
				highscoreItems.RemoveAt(i);
			}
		}
	}
	
	/// <summary>
	/// Plays an unified animation by specified clip name.
	/// </summary>
	/// <param name="clipName">Clip name.</param>
	private void PlayAnimation(string clipName){
		Animation animation = Global.FindAnimationByClipNameInChilds(this.gameObject, clipName, true);
		if(animation != null){
			// Stop first so a clip that is still playing restarts from its first frame instead of
			// continuing.
			animation.Stop(clipName);
			animation.Play(clipName);
		}
	}
	#endregion
	#endregion
}
