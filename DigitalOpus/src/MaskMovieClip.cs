/*
 * Clips a content clip to the horizontal span of a transparent mask clip. Update must be called
 * whenever the mask moves. Only LeftToRight is handled; UpToDown leaves the content unclipped.
 */
using UnityEngine;

public class MaskMovieClip
{
    public enum MaskDirection
    {
        UpToDown = 0,
        LeftToRight = 1
    }

    private pumpkin.display.MovieClip m_mask;
    private pumpkin.display.MovieClip m_content;

    private MaskDirection m_maskDirection;

    public MaskMovieClip(pumpkin.display.MovieClip mask, pumpkin.display.MovieClip content, MaskDirection maskDirection)
    {
        m_mask = mask;
        m_mask.alpha = 0;

        m_content = content;
        m_content.alpha = 1;

        m_maskDirection = maskDirection;
    }

    public void Update()
    {
        if (m_maskDirection == MaskDirection.LeftToRight)
        {
            // The rect is in the content's own coordinates. For example, a mask at x 150, a
            // content at x 100 and a mask width of 50 show content x 50 to 100 at full height.
            m_content.clipRect = new Rect(m_mask.x - m_content.x, 0, m_mask.srcWidth, m_content.srcHeight);
        }
    }
}
