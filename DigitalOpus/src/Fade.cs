using UnityEngine;
using System;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
using pumpkin.tweener;

/// <summary>
/// Full-screen fade; fades in to opaque and, by default, fades back out at once.
/// </summary>
public class Fade : GuiUniSWF
{
    #region CONSTANTS

    /// <summary>
    /// defines fade clip library location.
    /// </summary>
    private const string m_fadeClipName = "Swf/Common/Fade.swf:Fade";

    #endregion

    #region MEMBERS

    /// <summary>
    /// member defines default fadeIn time.
    /// </summary>
    private float m_defaultFadeInTime = 0.4f;

    /// <summary>
    /// member defines default fadeOut time.
    /// </summary>
    private float m_defaultFadeOutTime = 0.43f;

    /// <summary>
    /// member defines if fade automaticly fades out after fading in.
    /// </summary>
    private bool m_autoFadeOut = true;

    /// <summary>
    /// member defines fade out auto time.
    /// </summary>
    private float m_fadeOutAutoTime = 0.43f;

    #endregion

    #region PROPERTIES

    /// <summary>
    /// Gets or sets if we are currently in a fade process.
    /// </summary>
    public bool IsInFade { get; set; }

    #endregion

    #region EVENTS

    /// <summary>
    /// event dispatches when fadeInCompleted is invoked.
    /// </summary>
    public event Action FadeInCompletedEvent;

    /// <summary>
    /// event dispatches when fadeOutCompleted is invoked.
    /// </summary>
    public event Action FadeOutCompletedEvent;

    #endregion

    #region METHODS

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.FadePanel;
    }

    /// <summary>
    /// Prepares fade offline.
    /// </summary>
    public override void Load()
    {
        IsInFade = false;

        CreateUI();

        base.Load();
    }

    /// <summary>
    /// Loads UI.
    /// </summary>
    private void CreateUI()
    {
        m_root = new WBMovieClipOptimized(m_fadeClipName);
        // Added to the GUI manager at depth 70.
        GUIManager.Instance.AddDisplayObject(m_root, 70, false);
    }

    #region FADE_IN

    public void StartFadeIn(bool autoFadeOut = true)
    {
        StartFadeIn(m_defaultFadeInTime, autoFadeOut);
    }

    public void StartFadeIn(float fadeTime, bool autoFadeOut)
    {
        // IsInFade stays true through the automatic fade out and is cleared only when the whole
        // sequence ends.
        IsInFade = true;
        m_root.visible = true;
        m_autoFadeOut = autoFadeOut;
        m_root.alpha = 0;

        if (autoFadeOut)
        {
            // An automatic fade out takes the same time as this fade in. Example: a 1 second fade
            // in gives a 1 second fade out.
            m_fadeOutAutoTime = fadeTime;
        }

        GUIManager.AddTween(m_root, new Hashtable
        {
            {"time", fadeTime},
            {"alpha", 1},
            {"transition", "easeInOutQuint"},
        }).OnComplete(FadeInCompleted);
    }
    #endregion

    #region FADE_OUT

    public void StartFadeOut()
    {
        StartFadeOut(m_defaultFadeOutTime);
    }

    /// <summary>
    /// Starts from the current alpha and does not set visible, so it expects a fade in to have
    /// shown the clip first.
    /// </summary>
    public void StartFadeOut(float fadeTime)
    {
        IsInFade = true;
        
        GUIManager.AddTween(m_root, new Hashtable
        {
            {"time", fadeTime},
            {"alpha", 0},
            {"transition", "easeInOutQuint"},
        }).OnComplete(FadeOutCompleted);
    }
    #endregion

    #region FADE_COMPLETED

    public void FadeInCompleted()
    {
        // Listeners are called while the screen is fully covered, before any fade out starts.
        if (FadeInCompletedEvent != null)
        {
            FadeInCompletedEvent();
        }

        if (m_autoFadeOut)
        {
            StartFadeOut(m_fadeOutAutoTime);
        }
        else
        {
            IsInFade = false;
        }
    }

    public void FadeOutCompleted()
    {
        if (FadeOutCompletedEvent != null)
        {
            FadeOutCompletedEvent();
        }

        // Hidden at the end so the transparent clip is not left in the display list.
        m_root.visible = false;
        IsInFade = false;
    }

    #endregion

    #endregion
}
