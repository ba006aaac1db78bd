using System;
using UnityEngine;

/// <summary>
/// Holds the sound effects of the game and plays them, unless the sound option is off.
/// </summary>
public class SoundsCollection : MonoBehaviour
{
	public enum SoundType
	{
		Coin,
		Canister,
		TankAlarm,
		Continue,
		Abort,
		Retry,
		HighScoreIn,
		HighScore,
		FinalScoreIn,
		FinalScore,
	}

	[Serializable]
	public class SoundItem
	{
		public SoundType soundType;
		public AudioClip sndClip;
		public float volume = 1f;

		[NonSerialized]
		public AudioSource source;
	}

	public SoundItem[] soundItems;

	public bool muted = false;

	#region Public Methods
	//-------------------------------------------------------------------------
	/// <summary>
	/// Switches the sounds on or off and tells every AmbientSound about it.
	/// </summary>
	public void SetOption(bool optOn)
	{
		if (muted != optOn)
			return;

		muted = !optOn;

		AmbientSound[] ambientSounds = FindObjectsOfType(typeof(AmbientSound)) as AmbientSound[];
		for (int i = 0; i < ambientSounds.Length; i++)
			ambientSounds[i].OnMuteChanged(muted);
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// Plays the clip of the given sound type, unless muted.
	/// </summary>
	public void PlaySoundFx(SoundType type)
	{
		if (muted)
			return;

		SoundItem item = FindSound(type);
		if (item == null)
			return;

		if (item.source == null)
			item.source = gameObject.AddComponent<AudioSource>();

		item.source.clip = item.sndClip;
		item.source.volume = item.volume;
		item.source.Play();
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// Plays the sound type on the SoundsCollection in the scene, if there is one.
	/// </summary>
	public static void PlaySoundFxStatic(SoundType type)
	{
		SoundsCollection soundsCollection = FindObjectOfType(typeof(SoundsCollection)) as SoundsCollection;

		if (soundsCollection != null)
			soundsCollection.PlaySoundFx(type);
	}
	#endregion

	#region Private Methods
	//-------------------------------------------------------------------------
	private SoundItem FindSound(SoundType type)
	{
		for (int i = 0; i < soundItems.Length; i++)
		{
			if (soundItems[i].soundType == type)
				return soundItems[i];
		}
		return null;
	}
	#endregion
}
