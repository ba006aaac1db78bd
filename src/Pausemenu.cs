/*
 * Handles the pause, continue, main-menu and restart buttons. Pausing sets timeScale to 0.
 * Resuming leaves time frozen for timeAfterPause seconds, after which ControlPauseTimer sets it
 * back to 1. Once a main-menu or restart click begins, isQuiting blocks every button.
 */
using UnityEngine;

public class Pausemenu : MonoBehaviour
{
	public UIButtonTween	pausemenuButtonTween;
	public float timeAfterPause = 1;
	private Timer pauseTimer = new Timer();
	public HUD_Tabmenu tabMenu;
	public HUD_TabCloser exitmenuTabCloser;
	public HUD_TabCloser restartmenuTabCloser;

	private bool isPaused = false;
	private bool isQuiting = false;
	private bool pauseTimerIsActive = false;
	private bool menuIsInit = false;
	
	#region Unity Methods
	
	private void Start()
	{
		menuIsInit = true;
	}
	
	private void Update()
	{
		ControlPauseTimer();
	}
	
	private void OnApplicationPause(bool pause)
	{
		
    }
	
	#endregion
	
	#region Event handler
	
	/// <summary>
	/// Only starts the delayed resume and plays a sound; it does not play the menu animation.
	/// </summary>
	public void OnContinueButtonClick()
	{
		if( isQuiting )
			return;
		
		isPaused = false;
		
		pauseTimerIsActive = true;
		pauseTimer.Restart();
		
		SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.Continue);
	}
	
	public void OnPauseButtonClick()
	{
		if( isQuiting )
			return;
		
		// Time is frozen even when this click unpauses. For example, a second click sets isPaused
		// to false and restarts the timer, and timeScale returns to 1 about 1 s later.
		Time.timeScale = 0;
		isPaused = !isPaused;
		
		if( isPaused == false )
		{
			pauseTimerIsActive = true;
			pauseTimer.Restart();
		}
		else
		{
			pauseTimerIsActive = false;
		}
		
		Debug.Log("OnPauseButtonClick: " + isPaused);
		
		PlayMenuAnimation();
	}
	
	public void OnMainmenuButtonClick()
	{
		if( isQuiting )
			return;
		
		// Both tab closers are set to ignore triggers before the scene change starts.
		exitmenuTabCloser.IgnoringTriggers  = true;
		restartmenuTabCloser.IgnoringTriggers  = true;
		
		isQuiting = true;
		
		StoryHandler storyHandler = FindObjectOfType(typeof(StoryHandler)) as StoryHandler;
		
		SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.Abort);
		
		if( storyHandler != null)
		{
			// With a StoryHandler, time is set near zero but not to zero during the handoff.
			// Without one, the main menu scene loads directly at normal speed.
			Time.timeScale = 0.000001f;
			storyHandler.GoBackToMainmenu();
		}
		else
		{
			Time.timeScale = 1;
			Application.LoadLevel("Mainmenu");
		}
	}
	
	public void OnRestartButtonClick()
	{
		if( isQuiting )
			return;
		
		exitmenuTabCloser.IgnoringTriggers  = true;
		restartmenuTabCloser.IgnoringTriggers  = true;
		
		isQuiting = true;
		
		SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.Retry);
		
		StoryHandler storyHandler = FindObjectOfType(typeof(StoryHandler)) as StoryHandler;
		if( storyHandler != null )
		{
			Time.timeScale = 0.000001f;
			storyHandler.RetryCurrentScenario();
		}
		else
		{
			Time.timeScale = 1;
			// Reloads the current scene by its name.
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
	
	#endregion
	
	#region Private Methods
	
	private void ControlPauseTimer()
	{
		if( pauseTimerIsActive == false )
			return;
		
		// Restores normal time once timeAfterPause has passed since the last restart of the timer.
		if( pauseTimer.GetTotalTime() >= timeAfterPause )
		{
			Time.timeScale = 1;
			pauseTimerIsActive = false;
		}
	}
	
	private void PlayMenuAnimation()
	{
		// When paused, closes the tab of the first button; when unpaused, activates menu point 0.
		if( isPaused == true )
		{
			
			tabMenu.OnTabClose( tabMenu.buttons[ 0 ] );
		}
		else
		{
			tabMenu.ActivateMenupoint(0);
		}
	}
	
	#endregion
}
