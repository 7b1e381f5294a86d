/*
 * Plays background music through a rotating pool of AudioSources, with a separate source for the
 * ambiance loop. Each new track gets a new AudioHelper on the next pooled source. The previous
 * helper becomes m_lastMusicHelper and is asked to fade out, and Update unloads its clip once it
 * reports done. m_currentState decides whether Update chains to another random in-game track when
 * the current one finishes. Init and SetDirectory must run before in-game music starts, because
 * random selection reads m_musicFileName and m_battleDirectory. Volumes are kept as a maximum that
 * a 0–100 percent scales.
 */
using UnityEngine;
using System.Collections.Generic;
using GameRules;

public class AmbientSound : MonoBehaviour
{
    /// <summary>
    /// Only IngameMusic makes Update pick a new track when one ends. JournalIngame breaks with no
    /// action, and the other states match no case.
    /// </summary>
    public enum AmbientSoundState
    {
        Default = 0,
        JournalIngame,
        IngameMusic,
        JournalEndGameMusic,
    }

    #region Public Attributes
    /// <summary>
    /// Percent in the 0–100 range, used when no profile is loaded or no preference is saved.
    /// </summary>
    public static float DEFAULT_MUSIC_VOLUME = 60f;
    public static float DEFAULT_EFFECT_VOLUME = 60f;
    public string BattleDirectory
    {
        get { return m_battleDirectory; }
    }

    public bool m_forceUpdate = false;

    /// <summary>
    /// GetMusicAudioSource cycles through these sources. With two or more of them, the fading track
    /// and the incoming one play on different sources.
    /// </summary>
    public AudioSource[] m_audioMusic;
    private int m_audioMusicCurrentIndex = 0;
    /// <summary>
    /// Upper bound for music volume; SetMusicVolumePercent multiplies it by percent / 100.
    /// </summary>
    private float m_maxAudioMusicVolume = 0;
    AudioHelper m_currentMusicHelper = null;
    /// <summary>
    /// The track being faded out. It is kept until IsDone so its clip can be unloaded then.
    /// </summary>
    AudioHelper m_lastMusicHelper = null;

    public AudioSource m_audioMusicEffect;
    private float m_maxAudioEffectVolume = 0;

    #endregion

 

    #region Private Attributes
    private List<string> m_musicFileName;

    private string m_battleDirectory;

    private AmbientSoundState m_currentState = AmbientSoundState.Default;

    /// <summary>
    /// Index of the last randomly chosen track. At -1 no index can match, so the first pick is
    /// always accepted.
    /// </summary>
    private int m_lastMusicIndex = -1;
    #endregion

    #region Accessors

    #endregion

    #region Unity Functions
    public void SetState(AmbientSoundState state)
    {
        m_currentState = state;
    }

    /// <summary>
    /// Keeps a reference to the caller's list rather than a copy, so later changes to that list
    /// change the random picks. DontDestroyOnLoad keeps this component alive across scene loads.
    /// </summary>
    public void Init(List<string> currentMusic, bool autoMode)
    {
        m_musicFileName = currentMusic;

        

        DontDestroyOnLoad(this);
    }

    public void Update()
    {
        if (m_currentMusicHelper != null)
        {
            m_currentMusicHelper.Update();
        }

        //if there is a pending music, check if we can destroy it
        if (m_lastMusicHelper != null)
        {
            m_lastMusicHelper.Update();
            if (m_lastMusicHelper.IsDone())
            {
                // The clip is unloaded before the references are dropped, and the pooled
                // AudioSource is emptied so it no longer holds the asset when it is reused.
                Resources.UnloadAsset( m_lastMusicHelper.Clip);
                m_lastMusicHelper.Clip = null;
                m_lastMusicHelper.AudioSource.clip = null;
                m_lastMusicHelper = null;
            }
        }

        switch (m_currentState)
        {
            case AmbientSoundState.JournalIngame:
                break;
            case AmbientSoundState.IngameMusic:
                // In-game tracks are started with loop false, so a finished one chains straight to
                // another random track here.
                if (m_currentMusicHelper != null && m_currentMusicHelper.IsDone())
                {
                    PlayMusic(GetRandomIngameMusic(), false);
                }
                break;
        }
    }

    /// <summary>
    /// Draws a random index and redraws while it equals the last one, as long as there is more than
    /// one track. Example: with 3 tracks and last index 1, Random.Range(0, 3) yields 0, 1 or 2, and
    /// any 1 is drawn again.
    /// </summary>
    private AudioClip GetRandomIngameMusic ()
    {
        AudioClip clip = null;
        int randomMusicNumber = Random.Range(0, m_musicFileName.Count);
        while (m_musicFileName.Count > 1 && randomMusicNumber == m_lastMusicIndex)
        {
            randomMusicNumber = Random.Range(0, m_musicFileName.Count);
        }
        // With one track, the only index is played again even though it repeats the last one.
        clip = Resources.Load(m_battleDirectory + "/Sound/Ambient/" + m_musicFileName[randomMusicNumber]) as AudioClip;
        m_lastMusicIndex = randomMusicNumber;

        return clip;
    }

    /// <summary>
    /// Acts only when an ambiance clip is set: it stops playback, unloads the clip and clears it.
    /// </summary>
    public void UnloadAmbiance ()
    {
        if (m_audioMusicEffect.clip != null)
        {
            m_audioMusicEffect.Stop();
            Resources.UnloadAsset(m_audioMusicEffect.clip);
            m_audioMusicEffect.clip = null;
        }
    }

    /// <summary>
    /// path and fileName are joined directly, so path must already end with a separator.
    /// </summary>
    public void PlayMusic(string path, string fileName, bool loop)
    {
        AudioClip clip = Resources.Load(path + fileName) as AudioClip;
        PlayMusic(clip, loop);
    }

    private void PlayMusic(AudioClip clip, bool loop)
    {
        // StopMusic turns the current helper into the fading one before the new helper claims the
        // next pooled source.
        StopMusic();
        m_currentMusicHelper = new AudioHelper(clip, GetMusicAudioSource(), 1f, 1f, 1.0f, 0f, loop,true);

    }

    public void StartJournalMusic ()
    {
        // Setting JournalIngame stops Update from chaining random tracks while the briefing loop
        // plays. The brass one-shot goes through the GUI sound manager.
        m_currentState = AmbientSoundState.JournalIngame;
        PlayMusic(GUIManager.Instance.m_ambientSound.BattleDirectory + "/Sound/Ambient/", "MUS_Briefing_Loop", true);
        GUIManager.Instance.m_soundGUIManager.PlayGUISound(GUIManager.Instance.m_ambientSound.BattleDirectory + "/Sound/Ambient/" + "MUS_Briefing_One_Shot_Brass");
    }

    public void StartEndMusic(GameRules.ScenarioLogic.EndGameType endgameType)
    {
        m_currentState = AmbientSoundState.JournalEndGameMusic;
        // Only the three victory outcomes pick the victory music; every other end-game type plays
        // the defeat loop and one-shot.
        if (endgameType == ScenarioLogic.EndGameType.Minor_victory || endgameType == ScenarioLogic.EndGameType.Tactical_victory || endgameType == ScenarioLogic.EndGameType.Decisive_victory)
        {
            PlayMusic(GUIManager.Instance.m_ambientSound.BattleDirectory + "/Sound/Ambient/", "MUS_WAB_Loop_Victory_V1", true);
            GUIManager.Instance.m_soundGUIManager.PlayGUISound(GUIManager.Instance.m_ambientSound.BattleDirectory + "/Sound/Ambient/" + "MUS_WAB_One_Shot_Victory_V1");
        }
        else
        {
            PlayMusic(GUIManager.Instance.m_ambientSound.BattleDirectory + "/Sound/Ambient/", "MUS_WAB_Loop_Defeat_V1", true);
            GUIManager.Instance.m_soundGUIManager.PlayGUISound(GUIManager.Instance.m_ambientSound.BattleDirectory + "/Sound/Ambient/" + "MUS_WAB_One_Shot_Defeat_V1");
        }
    }

    public void StartJournalEndGameMusic()
    {
        m_currentState = AmbientSoundState.JournalEndGameMusic;
        PlayMusic(GUIManager.Instance.m_ambientSound.BattleDirectory + "/Sound/Ambient/", "MUS_WAB_End_Mission_Loop_V1", true);
    }


	public void StartIngameMusic()
	{
		// The guard makes repeated calls while already in IngameMusic do nothing, so the current
		// track is not restarted. The ambiance clip is loaded only if that source is not already
		// playing.
		if (m_currentState != AmbientSoundState.IngameMusic)
		{
            m_currentState = AmbientSoundState.IngameMusic;
            PlayMusic(GetRandomIngameMusic(), false);
			if (!m_audioMusicEffect.isPlaying)
			{
				m_audioMusicEffect.clip = Resources.Load(m_battleDirectory + "/Sound/Ambient/" + "AmbianceIngame") as AudioClip;
				m_audioMusicEffect.Play();
			}
		}
	}

    /// <summary>
    /// With no current track nothing happens. Otherwise any track still fading is stopped and
    /// unloaded at once, so at most one fade runs, and the current helper becomes the fading one.
    /// </summary>
    public void StopMusic(float fadeOutTime = 0.8f)
    {
        if (m_currentMusicHelper != null)
        {
            //destroy previous music if we are fading another one
            if (m_lastMusicHelper != null)
            {
                if (m_lastMusicHelper.Clip != null)
                {
                    m_lastMusicHelper.AudioSource.Stop();
                    Resources.UnloadAsset(m_lastMusicHelper.Clip);
                }
                m_lastMusicHelper = null;
            }

            m_lastMusicHelper = m_currentMusicHelper;
            m_lastMusicHelper.RequestFadeOut(fadeOutTime);
        }
    }

    public void StopMusicEffect ()
    {
        m_audioMusicEffect.Stop();
    }

    public void SetDirectory(string path)
    {
        m_battleDirectory = path;
    }

    /// <summary>
    /// Stores the maximum, then reapplies a percent: the saved preference when a profile exists,
    /// otherwise the default. Example: max 0.8 with saved 60 gives 0.8 * 60 / 100 = 0.48.
    /// </summary>
    public void SetMaxMusicVolume(float maxVolume)
    {
        m_maxAudioMusicVolume = maxVolume;
        if (WBProfileManager.Instance.CurrentProfile != null)
        {
            SetMusicVolumePercent(PlayerPrefs.GetInt("com.warsandbattles.MusicVolume", (int)AmbientSound.DEFAULT_MUSIC_VOLUME));
        }
        else
        {
            SetMusicVolumePercent(AmbientSound.DEFAULT_MUSIC_VOLUME);
        }
    }

    public void SetMaxMusicEffectVolume(float maxVolume)
    {
        m_maxAudioEffectVolume = maxVolume;
        if (WBProfileManager.Instance.CurrentProfile != null)
        {
            SetMusicEffectVolumePercent(PlayerPrefs.GetInt("com.warsandbattles.EffectVolume", (int)AmbientSound.DEFAULT_EFFECT_VOLUME));
        }
        else
        {
            SetMusicEffectVolumePercent(AmbientSound.DEFAULT_EFFECT_VOLUME);
        }
    }

    //=> percent = [0, 100]
    public void SetMusicVolumePercent(float percent)
    {
        if (m_currentMusicHelper != null && m_currentMusicHelper.AudioSource != null)
        {
            // The same scaled volume is written to both the playing source and the fading source.
            m_currentMusicHelper.AudioSource.volume = m_maxAudioMusicVolume * percent / 100;
        }

        if (m_lastMusicHelper != null && m_lastMusicHelper.AudioSource != null)
        {
            m_lastMusicHelper.AudioSource.volume = m_maxAudioMusicVolume * percent / 100;
        }
    }
    
    public void SetMusicEffectVolumePercent(float percent)
    {
        m_audioMusicEffect.volume = m_maxAudioEffectVolume * percent / 100;
    }

    //return the next music audio source
    public AudioSource GetMusicAudioSource()
    {
        AudioSource audio = m_audioMusic[m_audioMusicCurrentIndex];

        m_audioMusicCurrentIndex = (m_audioMusicCurrentIndex + 1) % m_audioMusic.Length;

        return audio;
    }


    #endregion

    #region Private Functions
    #endregion
}
