/*
 * Plays background music by type with crossfades and one-shot jingles, adding an AudioSource to
 * this object for each track. StartMusic looks up a configured MusicItem, sets every track not
 * already fading out to fade out, and adds the new track to playingMusics. Update then advances
 * the fades each frame, destroys sources that reach zero, and restarts lastPlayedMusic when a
 * non-looping jingle ends. PlayMusic and PlayJingle are the public entry points, and SetOption
 * mutes or unmutes the tracks without stopping their fades.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MusicCollection : MonoBehaviour
{
    public enum MusicType
    {
        Undefined,
        MainMenu,
        Level1,
        Level2,
        Level3,
        Level4,
        EndScreen,
        Infinity,
    }

    [Serializable]
    public class MusicItem
    {
        public MusicType musicType;
        public AudioClip sndClip;
        public float volume = 0.3f;
    }

    public MusicItem[] musicItems;

    /// <summary>
    /// Type most recently requested; PlayMusic skips repeats of it, and after a jingle it names the
    /// music Update resumes.
    /// </summary>
    MusicType lastPlayedMusic;

    /// <summary>
    /// Real time of the previous Update, set in Start, so fades run in unscaled time.
    /// </summary>
    float lastTimeStamp;
    private bool optionOnFlag = true;

    /// <summary>
    /// One live track: volume is a fade level in 0..1 that may start below 0 as a delay, and is
    /// scaled by baseVolume for the source; volumeFader is the change per second, positive to fade
    /// in, negative to fade out, zero when steady.
    /// </summary>
    class PlayingMusic
    {
        public AudioSource clip;
        public float volumeFader;
        public float baseVolume = 1f;
        public float volume = 1f;
        public int countdown = 2;
        public bool looping = true;
    }

    private List<PlayingMusic> playingMusics = new List<PlayingMusic>();

    // Use this for initialization
    private void Start()
    {
        lastTimeStamp = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    private void Update()
    {
        float currentTime = Time.realtimeSinceStartup;
        float deltaTime = currentTime - lastTimeStamp;
        lastTimeStamp = currentTime;
        // Clamping a long frame to 0.1 s keeps a hitch from jumping a fade, so a 1/s fade moves at
        // most 0.1 per frame.
        if (deltaTime > 0.1f)
            deltaTime = 0.1f;

        // Walks backwards so RemoveAt(i) does not skip the next entry.
        for (int i = playingMusics.Count-1; i >= 0; --i)
        {
            PlayingMusic music = playingMusics[i];

            // Wait two frames before launching next music
            if (music.countdown > 0)
                --music.countdown;
            else
            {
                // Fade in/out
                if (music.volumeFader != 0)
                {
                    music.volume += music.volumeFader * deltaTime;
                    // Clamped only for output: a track started at -0.5 and fading in at 1/s stays
                    // silent for 0.5 s and reaches 1 at 1.5 s, while the old track fading at -1/s
                    // is gone after about 1 s.
                    float v = music.volume < 0 ? 0 : music.volume > 1 ? 1 : music.volume;
                    music.clip.volume = v * music.baseVolume;

                    if (music.volumeFader > 0)
                    {
                        if (music.volume > 1)
                        {
                            music.volume = 1;
                            music.volumeFader = 0;
                        }
                    }
                    else
                    {
                        if (music.volume < 0)
                        {
                            music.volume = 0;
                            // Once faded out, the AudioSource component is destroyed and the entry
                            // dropped.
                            Destroy(music.clip);
                            playingMusics.RemoveAt(i);
                            continue;
                        }
                    }
                }

                // Optinally infinitely repeating music, or halt after one playback
                if (!music.looping && !music.clip.isPlaying)
                {
                    music.volume = 0;
                    Destroy(music.clip);
                    playingMusics.RemoveAt(i);
                    // StartMusic adds to the list and changes the faders of its entries, so the
                    // loop stops here instead of walking the changed list.
                    StartMusic(lastPlayedMusic);
                    break;
                }
            }
        }
    }

    MusicItem FindMusic(MusicType type)
    {
        for (int i = 0, l = musicItems.Length; i < l; ++i)
        {
            if (musicItems[i].musicType == type)
                return musicItems[i];
        }
        return null;
    }

    /// <summary>
    /// Even when no item matches, the existing tracks still fade out and lastPlayedMusic is set, so
    /// an unconfigured type ends in silence; returns whether a track was added.
    /// </summary>
    bool StartMusic(MusicType type, bool loopFlag = true)
    {
        Debug.Log("Starting Music " + type);
        bool found = false;
        for (int i = 0, l = playingMusics.Count; i < l; ++i)
        {
            if (playingMusics[i].volumeFader >= 0)
            {
                // A jingle fades the others at -2/s, out within 0.5 s, rather than 1 s.
                playingMusics[i].volumeFader = loopFlag ? -1 : -2;
            }
        }

        MusicItem item = FindMusic(type);
        if (item != null)
        {
            var clip = gameObject.AddComponent<AudioSource>();
            clip.clip = item.sndClip;
            clip.volume = 0;
            clip.priority = 0;
            clip.loop = loopFlag;
            clip.bypassEffects = true;
            clip.Play();

            PlayingMusic playing = new PlayingMusic();
            playing.clip = clip;
            playing.baseVolume = item.volume;
            if (loopFlag)
            {
                // The first track fades in from 0; later ones start at -0.5 so they wait half a
                // second while the old track fades.
                playing.volume = playingMusics.Count == 0 ? 0 : -0.5f;
                playing.volumeFader = 1;
            }
            else
            {
                // Jingles skip fading and play at full baseVolume at once, e.g. 1 * 0.3 = 0.3 with
                // the default item volume.
                playing.volume = 1;
                playing.volumeFader = 0;
                playing.clip.volume = playing.volume * playing.baseVolume;
            }
            playing.clip.mute = !optionOnFlag;
            playing.looping = loopFlag;

            playingMusics.Add(playing);
            found = true;
        }
        lastPlayedMusic = type;

        return found;
    }

    public void PlayMusic(MusicType type)
    {
        if (lastPlayedMusic == type)
            return;

        StartMusic(type);
    }

    // Play jingle once, then back to previous music type
    public void PlayJingle(MusicType jingle, MusicType after = 0)
    {
        if (!optionOnFlag)
            return;

        // An after of 0 is Undefined, meaning resume whatever was last requested.
        if (after == 0)
            after = lastPlayedMusic;
        // If the jingle is found, lastPlayedMusic becomes after, so Update starts it when the
        // jingle ends; if not, after starts now.
        if (!StartMusic(jingle, false))
            StartMusic(after);
        else
            lastPlayedMusic = after;
    }

    /// <summary>
    /// Muted tracks keep playing and fading, so unmuting resumes them where they are.
    /// </summary>
    public void SetOption(bool optOn)
    {
        if (optionOnFlag != optOn)
        {
            optionOnFlag = optOn;
            foreach (var m in playingMusics)
            {
                m.clip.mute = !optionOnFlag;
            }
        }
    }
}
