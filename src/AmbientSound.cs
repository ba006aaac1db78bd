// Plays an ambeient sound, control on/off with messages

using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AmbientSound : MonoBehaviour
{
	SoundsCollection soundsCollection = null;

	void Start()
	{
		soundsCollection = FindObjectOfType(typeof(SoundsCollection)) as SoundsCollection;

		// Without a SoundsCollection in the scene the sound stays silent until
		// OnMuteChanged(false) arrives.
		if ((soundsCollection != null) && !soundsCollection.muted)
			audio.Play();
	}

	public void OnMuteChanged(bool isMuted)
	{
		if (isMuted)
			audio.Stop();
		else
			audio.Play();	
	}
}
