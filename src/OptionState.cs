/*
 * Keeps the sound, music, vibration and language options and pushes them out to the sound and
 * music collections, NGUI's volume and localization. Each setter changes one field and then
 * reapplies the options, so the outputs follow the stored Options.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

public class OptionState : MonoBehaviour
{
	public SoundsCollection soundCollection;
	public MusicCollection	musicCollection;
	
	public Options options = new Options();
	
	#region Unity Methods
	
	public void TriggerAnOptionUpdate( bool withLoca = false )
	{
		soundCollection.SetOption(options.sound);
		musicCollection.SetOption(options.music);
		
		// NGUI's volume is either full or silent; there is no level in between.
		NGUITools.soundVolume = options.sound == true ? 1.0f : 0.0f;
		
		// Language is reapplied only when asked, so the sound, music and vibration setters do not
		// reload the text.
		if( withLoca == true)
		{
			UpdateLanguage();
		}
	}
	
	public void UpdateLanguage()
	{
		LocaHandler.SetLanguage(options.language, true);
		
		LanguageFlagAssigner lAssigner = FindObjectOfType( typeof( LanguageFlagAssigner ) ) as LanguageFlagAssigner;
		MainmenuHandler mainmenu = FindObjectOfType(typeof(MainmenuHandler)) as MainmenuHandler;
		
		// The menu flag icon is updated only when both objects are found; elsewhere only the
		// language changes.
		if( lAssigner != null && mainmenu != null )
			mainmenu.languageMenuButtonIcon.spriteName = lAssigner.GetSpriteNameByLanguage(options.language);
	}
	
	#endregion
	
	#region Public Methods
	
	public void SetSound(bool active)
	{
		options.sound = active;
		TriggerAnOptionUpdate();
	}
	
	public void SetMusic(bool active)
	{
		options.music = active;
		TriggerAnOptionUpdate();
	}
	
	public void SetVibration(bool active)
	{
		options.vibration = active;
		TriggerAnOptionUpdate();
	}
	
	/// <summary>
	/// Applies only the language and skips the sound and music push.
	/// </summary>
	public void SetLanguage(SystemLanguage newLanguage)
	{
		options.language = newLanguage;
		UpdateLanguage();
	}
	
	#endregion
	
	[System.Serializable]
	public class Options
	{
		public bool sound = true;
		public bool music = true;
		public bool vibration = true;
		public SystemLanguage language = SystemLanguage.German;
	}
}
