using pumpkin.display;
using pumpkin.events;
using UnityEngine;

/// <summary>
/// Class permettant la gestion d'un slider et de sa fill-bar
/// </summary>
public class SliderBar
{
    #region ATTRIBUTES
    protected MovieClip m_emptyBar;
    protected MovieClip m_filledBar;

    protected float m_value;
    #endregion ATTRIBUTES

    public SliderBar(MovieClip emptyBar, MovieClip filledBar)
    {
        m_emptyBar = emptyBar;
        m_filledBar = filledBar;
        m_value = 0;
    }

    /// <summary>
    /// Update the fill-bar data
    /// </summary>
    public virtual void Update()
    {
        // One percent of the bar's source width; the value runs from 0 to 100.
        float realWidth = m_filledBar.srcWidth / 100f;
        float sliderValue = GetSliderValue();
        m_filledBar.clipRect = new Rect(0f, 0f, sliderValue * realWidth, m_filledBar.srcHeight);
        m_filledBar.visible = sliderValue != 0;
        // The empty bar shows the rest of the width, so the two clip rectangles together cover the
        // full bar.
        m_emptyBar.clipRect = new Rect(sliderValue * realWidth, 0F, (100 - sliderValue) * realWidth, m_emptyBar.srcHeight);
        m_emptyBar.visible = sliderValue != 100;
    }

    /// <summary>
    /// Set the value of the slider based on the fill-bar scale
    /// </summary>
    /// <param name="percent"></param>
    public virtual void SetSliderValue(float percent)
    {
        // Converts a percentage into a position: with srcWidth 200 and scaleX 1, 50% is 100 units
        // past the bar's x.
        float reel100 = m_filledBar.srcWidth / 100f / m_filledBar.scaleX;
        m_value = reel100 * percent + m_filledBar.x;
    }

    /// <summary>
    /// Return the value of the slider based on the fill-bar scale
    /// </summary>
    /// <returns></returns>
    public virtual float GetSliderValue()
    {
        float realWidth = m_filledBar.srcWidth / 100f;
        // Values within 0.1 of either end snap to 0 or 100, so the bar hides cleanly at the
        // limits.
        float sliderValue = (m_value - m_filledBar.x) / realWidth;
        if (sliderValue < 0.1f)
            sliderValue = 0f;
        else if (sliderValue > 99.9f)
            sliderValue = 100f;
        return sliderValue;
    }
}
