/*
 * Both flags are read from PlayerPrefs when the manager is constructed, defaulting to 1 (on). The
 * setters change them only in memory; SaveSettings is what writes them back. The music field keeps
 * the current track even while music is off, so turning music on again reports it.
 */
using UnityEngine;

/// <summary>
/// Holds the audio settings and what is playing; no sound is output, so sounds are only printed.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    public enum SoundClip
    {
        BuyCard,
        BuySafe,
        CardFlip,
        MatchDraw,
        MatchLoss,
        MatchVictory,
        OpenSafe,
        RouletteSpinEnd,
        SelectCard,
        Stats,
        Swoosh1,
        Swoosh2,
        Swoosh3,
        Swoosh4,
        TapSafe
    }

    public enum MusicTrack
    {
        Battle
    }

    public bool musicEnabled;
    public bool soundsEnabled;

    private MusicTrack? music;

    public AudioManager()
    {
        musicEnabled = PlayerPrefs.GetInt("musicEnabled", 1) == 1;
        soundsEnabled = PlayerPrefs.GetInt("soundsEnabled", 1) == 1;
    }

    public void PlaySound(SoundClip clip)
    {
        if (soundsEnabled)
        {
            Debug.Log("Sound: " + clip);
        }
    }

    public void PlayMusic(MusicTrack track)
    {
        music = track;
        if (musicEnabled)
        {
            Debug.Log("Music: " + music);
        }
    }

    public void StopMusic()
    {
        // Clearing the track means a later SetMusicEnabled(true) reports nothing.
        music = null;
    }

    public void SetMusicEnabled(bool enabled)
    {
        musicEnabled = enabled;
        // Reports the remembered track whenever music is enabled and a track is set, even if it
        // was already enabled.
        if (musicEnabled && music != null)
        {
            Debug.Log("Music: " + music);
        }
    }

    public void SetSoundsEnabled(bool enabled)
    {
        soundsEnabled = enabled;
    }

    public void SaveSettings()
    {
        PlayerPrefs.SetInt("musicEnabled", musicEnabled ? 1 : 0);
        PlayerPrefs.SetInt("soundsEnabled", soundsEnabled ? 1 : 0);
        PlayerPrefs.Save();
    }
}
