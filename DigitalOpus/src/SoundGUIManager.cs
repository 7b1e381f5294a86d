using System;
using UnityEngine;
using System.Collections.Generic;
using GameRules;

/// <summary>
/// Gère les sons de l'interface graphique.
/// </summary>
public class SoundGUIManager : MonoBehaviour 
{
    #region Members

    /// <summary>
    /// Dossier contenant les sons 
    /// </summary>
    private string m_directory;

    /// <summary>
    /// Sources audio.
    /// </summary>
    public AudioSource[] m_audioSources;

    /// <summary>
    /// Index de la source audio courant.
    /// </summary>
    private int m_audioCurrentIndex = 0;


    /// <summary>
    /// Liste des sons joués sur l'interface.
    /// </summary>
    private List<AudioHelper> m_audioHelpers = new List<AudioHelper>();

    #endregion Members

    #region Unity methods

    /// <summary>
    /// This function is called by Unity at the initialization of this class
    /// </summary>
    public void Start()
    {
    }

    /// <summary>
    /// This function is called by Unity at each frame, we use it for states management
    /// </summary>
    public void Update()
    {
        // Finished helpers are removed after the loop, because a List cannot be changed while it
        // is enumerated.
        if (m_audioHelpers != null && m_audioHelpers.Count > 0)
        {
            var toRemove = new List<AudioHelper>();
            foreach (var helper in m_audioHelpers)
            {
                helper.Update();

                if (helper.IsDone())
                {
                    toRemove.Add(helper);
                }
            }

            foreach (var key in toRemove)
            {
                if (key.Clip != null)
                {
                    Resources.UnloadAsset(key.Clip);
                }

                m_audioHelpers.Remove(key);
            }
        }
    }

    #endregion Unity methods

    #region Methods

    /// <summary>
    /// Play a gui sound. Loads the sound clip from the disk. For performance issues, use the overload with a clip.
    /// </summary>
    /// <param name="path">Path of an audio clip.</param>
    public void PlayGUISound(string path)
    {
        this.PlayGUISound(path, 0.1f);
    }

    /// <summary>
    /// Play a gui sound. Loads the sound clip from the disk. For performance issues, use the overload with a clip.
    /// </summary>
    /// <param name="path">Path of an audio clip.</param>
    public void PlayGUISound(string path, float fadeIn)
    {
        var soundClip = Resources.Load(path) as AudioClip;
        if (null == soundClip)
        {
            Debug.LogWarning(new ArgumentException(string.Format("Unable to play the sound: {0}", path),"path"));
            return;
        }

        this.PlayGUISound(soundClip, fadeIn);
    }

    public void PlayGUISound(int soundId, float fadeIn = 0.0f)
    {
        // Builds the parameter key from a three-digit, zero-padded id. Example: id 7 gives
        // "WB000SOUSGE007".
        var key = string.Format("WB000SOUSGE{0:000}", soundId);
        var soundName = Parameter.Instance.Get(key, 0);

        if (soundName == null)
        {
            Debug.LogWarning(new ArgumentNullException("soundId", string.Format("The key {0} is null.", key)));
            return;
        }

        // m_directory is set only through SetDirectory. A null value is treated as empty here.
        if (!string.IsNullOrEmpty(m_directory))
        {
            this.PlayGUISound(m_directory + "/Sound/GUI/" + soundName, fadeIn);
        }
        else
        {
            this.PlayGUISound("Sound/GUI/" + soundName, fadeIn);
        }
    }

    /// <summary>
    /// Play a gui sound.
    /// </summary>
    /// <param name="soundClip">An audio clip.</param>
    private void PlayGUISound(AudioClip soundClip, float fadeIn)
    {
        var audioSource = GetAudioSource();

        if (audioSource.clip != null)
        {
            if (audioSource.clip != soundClip)
            {
                // The clip about to be replaced on this rotated source is unloaded, unless it is
                // the same clip.
                Resources.UnloadAsset(audioSource.clip);
            }
        }

        // Volume ratio 1.0 here, so GUI sounds follow only the effect volume setting.
        var helper = new AudioHelper(soundClip, audioSource, 1.0f, 1.0f, fadeIn);
        m_audioHelpers.Add(helper);
    }

    /// <summary>
    /// Change the basic directory of audio clips.
    /// </summary>
    public void SetDirectory(string path)
    {
        this.m_directory = path;
    }

    /// <summary>
    /// Retourne l'audiosource courante.
    /// Change l'index.
    /// </summary>
    /// <returns></returns>
    private AudioSource GetAudioSource()
    {
        var audioNow = m_audioSources[m_audioCurrentIndex];
        // Round-robin over the sources. Once all are in use, the oldest sound is the one replaced.
        m_audioCurrentIndex = (m_audioCurrentIndex + 1)%m_audioSources.Length;

        return audioNow;
    }

    #endregion Methods
}
