/*
 * A slider whose draggable cursor sets the value. A press on the cursor's inputZone puts it in the
 * Selected state. While it is selected, Update eases the cursor toward the mouse position, clamped
 * to the filled bar, and copies the cursor x into m_value. Only a press listener is attached, so
 * the owner must call StageUp on release to end the drag.
 */
using UnityEngine;

public class CursorSliderBar : SliderBar
{
    private enum CursorState
    {
        Selected = 0,
        NotSelected = 1
    }

    private pumpkin.display.MovieClip m_cursor;

    private CursorState m_currentCursorState = CursorState.NotSelected;

    public CursorSliderBar(pumpkin.display.MovieClip cursor, pumpkin.display.MovieClip emptyBar, pumpkin.display.MovieClip filledBar) : base(emptyBar, filledBar)
    {
        m_cursor = cursor;

        pumpkin.display.MovieClip inputZone = m_cursor.getChildByName<pumpkin.display.MovieClip>("inputZone");
        inputZone.addEventListener(pumpkin.events.MouseEvent.MOUSE_DOWN, DownEventHandler);
        inputZone.alpha = 0;

        base.Update();
    }

    public override void Update()
    {
        if (m_currentCursorState == CursorState.Selected)
        {
            // The target position is the mouse x clamped to the bar's width, plus the bar's x. For
            // example, with the bar at x 100, width 200 and mouseX 250, the target is 300.
            float tmpStyle = GameRules.WBMath.Clamp(m_filledBar.mouseX, 0, m_filledBar.srcWidth) + m_filledBar.x;

            m_cursor.x = GameRules.WBMath.Lerp(0.15f, 0, 1, m_cursor.x, tmpStyle);   //Smooth
        
            // m_value holds the cursor's x position here, not a percentage.
            m_value = m_cursor.x;
            base.Update();
        }
    }

    public override void SetSliderValue(float percent)
    {
        base.SetSliderValue(percent);
        // The cursor is placed at whatever m_value the base call leaves, and the base Update then
        // redraws the bar.
        m_cursor.x = m_value;
        base.Update();
    }

    private void DownEventHandler(pumpkin.events.CEvent mouseEvent)
    {
        m_currentCursorState = CursorState.Selected;
    }

    public void StageUp()
    {
        m_currentCursorState = CursorState.NotSelected;
    }
}
