using UnityEngine;

/// <summary>
/// Manage the audio playback
/// </summary>
public class AudioHelper
{
    #region Members


    /// <summary>
    /// Clip
    /// </summary>
    private AudioClip m_clip;

    /// <summary>
    /// Audio source
    /// </summary>
    private AudioSource m_audioSource;

    /// <summary>
    /// Délai de départ du son.
    /// </summary>
    private float m_delayRequested = 0.0f;

    /// <summary>
    /// Temps courant.
    /// </summary>
    private float m_currentTime = 0.0f;




    /// <summary>
    /// Volume Max.
    /// </summary>
    private float m_maxVolume = 1.0f;

    /// <summary>
    /// Pourcentage supplémentaire du volume max, à jouer.
    /// </summary>
    private float m_volumeRatioMax = 1.0f;

    /// <summary>
    /// True, if sound must be repeat.
    /// </summary>
    private bool m_loop = false;

    /// <summary>
    /// <c>True</c> if the sound is already played.
    /// </summary>
    private bool m_played = false;



    /// <summary>
    /// Fade-in.
    /// </summary>
    private float m_fadeInTime = 0.1f;

    /// <summary>
    /// Fade-i courant.
    /// </summary>
    private float m_currentFadeInTime = 0.0f;

    /// <summary>
    /// Fade-out courant.
    /// </summary>
    private float m_currentFadeOutTime = 0.0f;



    /// <summary>
    /// True if a fade-out is requested.
    /// </summary>
    private bool m_fadeOutRequested = false;

    /// <summary>
    /// Durée du fade-out.
    /// </summary>
    private float m_fadeOutTime = 0.0f;

    private bool m_isMusic = false;

    #endregion Members

    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="clip">Sound clip.</param>
    /// <param name="audioSource">Audio source.</param>
    /// <param name="maxVolume">Max volume should be set in script or using settings.</param>
    /// <param name="volumeRatioMax">Maximum volume ratio.</param>
    /// <param name="fadeInTime">Duration of the fade in.</param>
    /// <param name="delayRequested">Playback delay.</param>
    /// <param name="loop">True to play the sound in loop.</param>
    /// <param name="isMusic">True to play this as music, false otherwise.</param>
    public AudioHelper(AudioClip clip, AudioSource audioSource, float maxVolume, float volumeRatioMax = 1.0f, float fadeInTime = 0.1f, float delayRequested = 0.0f, bool loop = false, bool isMusic = false)
    {
        m_clip = clip;
        m_audioSource = audioSource;
        m_maxVolume = maxVolume;
        m_volumeRatioMax = volumeRatioMax;
        m_fadeInTime = fadeInTime;
		m_delayRequested = delayRequested;
        m_loop = loop;
        m_currentTime = 0.0f;
        m_played = false;
        m_fadeOutRequested = false;
        m_isMusic = isMusic;
    }
    #endregion Constructors

    #region Properties

    public AudioClip Clip
    {
        get { return m_clip; }
        set { m_clip = value; }
    }

    public AudioSource AudioSource
    {
        get { return m_audioSource; }
    }

    #endregion

    /// <summary>
    /// Check is the clip can be played, and play if necessary.
    /// Updates the fades of the clip.
    /// </summary> 
    public void Update()
    {
        #region Play if allowed (and not yet played).

        // Playback waits until the requested delay has passed, counted in frame time since
        // construction.
        if (!m_played && m_currentTime >= m_delayRequested)
        {
            m_audioSource.loop = m_loop;
            m_audioSource.clip = m_clip;

            // With no profile loaded the source keeps its existing volume at start. The fades
            // still use the default settings volume.
            if (WBProfileManager.Instance.CurrentProfile != null)
            {
                var volume = m_volumeRatioMax*m_maxVolume*GetSettingsVolume()/100.0f;
                m_audioSource.volume = volume;
            }

            m_audioSource.Play();
            m_played = true;
        }

        #endregion Play

        // Time is advanced after the play check, so a zero delay plays on the first Update.
        m_currentTime += Time.deltaTime;
        UpdateFadeInSound();
        UpdateFadeOutSound();
    }

    /// <summary>
    /// Check is the sound has been played to his end.
    /// </summary>
    /// <returns>True if the audio source is not null and has played the sound (clip) to his end.</returns>
    /// <remarks>If the clip is looping, the sound never ends.</remarks>
    public bool IsDone()
    {
        bool isDone = false;

        if (m_audioSource == null)
        {
            isDone = true;
        }
        else if (m_audioSource.clip != null && m_played)
        {
            if (m_clip == null)
            {
                isDone = true;
            }
            else if (m_audioSource.clip != m_clip)
            {
                // Another helper took over the same source, so this helper counts as done.
                isDone = true;
            }
            else if (!m_loop && m_currentTime - m_delayRequested >= m_clip.length)
            {
                isDone = true;
            }
        }

        // A requested fade-out counts as done only once its full duration has run out. The fade
        // stops advancing if the source stops playing, so a stopped source can keep it from
        // finishing.
        return isDone || m_fadeOutRequested && this.m_fadeOutTime == m_currentFadeOutTime;
    }

    /// <summary>
    /// Update the fade in.
    /// </summary>
    private void UpdateFadeInSound()
    {
        if (m_audioSource != null && m_audioSource.isPlaying && m_fadeInTime > 0.0f && m_currentFadeInTime < m_fadeInTime)
        {
            // The factor is taken before adding this frame's time, so the first frame plays at
            // zero volume. Example: a 0.1 s fade at 0.05 s gives half of the full volume.
            var factor = Mathf.Min(m_currentFadeInTime / m_fadeInTime, 1.0f);
            var volume = m_volumeRatioMax * m_maxVolume * factor * GetSettingsVolume()/100.0f;
            m_currentFadeInTime = Mathf.Min(m_currentFadeInTime + Time.deltaTime, m_fadeInTime);
            m_audioSource.volume = volume;
        }
    }

    /// <summary>
    /// Update the fade out.
    /// </summary>
    private void UpdateFadeOutSound()
    {
        if (m_fadeOutRequested && m_audioSource != null && m_audioSource.isPlaying && m_fadeOutTime > 0.0f)
        {
            var ratio = Mathf.Min(m_currentFadeOutTime / m_fadeOutTime, 1.0f);
            var maxVolume = m_volumeRatioMax * m_maxVolume * GetSettingsVolume()/100.0f;
            // Linear fade to zero. Example: 0.25 s into a 0.5 s fade gives half of the full
            // volume.
            var volume = maxVolume*(1.0f - ratio);
            m_currentFadeOutTime = Mathf.Min(m_currentFadeOutTime + Time.deltaTime, m_fadeOutTime);
            m_audioSource.volume = volume;
        }
    }

    /// <summary>
    /// Request a fade out.
    /// </summary>
    /// <param name="fadeOutTime">Duration of the fade out.</param>
    public void RequestFadeOut(float fadeOutTime)
    {
        // Set fade out, only if it has not been done yet.
        if (!m_fadeOutRequested)
        {
            m_fadeOutRequested = true;
            m_fadeOutTime = fadeOutTime;
            m_currentFadeOutTime = 0.0f;
        }
    }

    /// <summary>
    /// Obtient le volume paramétré par l'utilisateur.
    /// </summary>
    private float GetSettingsVolume()
    {
        if (WBProfileManager.Instance.CurrentProfile != null)
        {
            return m_isMusic
                ? PlayerPrefs.GetInt("com.warsandbattles.MusicVolume", (int) AmbientSound.DEFAULT_MUSIC_VOLUME)
                : PlayerPrefs.GetInt("com.warsandbattles.EffectVolume", (int) AmbientSound.DEFAULT_EFFECT_VOLUME);
        }
        else
        {
            return m_isMusic
                ? AmbientSound.DEFAULT_MUSIC_VOLUME
                : AmbientSound.DEFAULT_EFFECT_VOLUME;
        }
    }
}
