using System;
using UnityEngine;

/// <summary>
/// Gestures of the current frame read from UnityEngine.Input: the mouse (button 0) and the touches
/// give the same clicks, drags, pinches and rotations. The state is worked out once per frame, on
/// the first read, so the readers need no update order.
/// </summary>
public class InputManager : IInputManager
{
    private InputManagerConfiguration m_configuration;

    private int m_lastUpdateFrame = -1;

    // Pointer (mouse or first touch)
    private bool m_pointerDown = false;
    private Vector2 m_pointerDownPos = Vector2.zero;
    private float m_pointerDownTime = 0.0f;
    private bool m_dragStarted = false;

    private Vector2 m_pos = Vector2.zero;
    private Vector2 m_deltaPos = Vector2.zero;
    private Vector2 m_lastClickPos = Vector2.zero;
    private float m_lastClickTime = -1.0f;

    private bool m_hasClicked = false;
    private bool m_hasDoubleClicked = false;
    private bool m_isDragging = false;

    // Two touches
    private bool m_twoTouches = false;
    private float m_lastTouchDistance = 0.0f;
    private float m_lastTouchAngle = 0.0f;
    private bool m_isZooming = false;
    private bool m_isRotating = false;
    private float m_zoomSpeed = 0.0f;
    private float m_deltaAngle = 0.0f;
    private Vector2 m_multiTouchAveragePos = Vector2.zero;

    private int m_touchCount = 0;

    public InputManager(InputManagerConfiguration configuration)
    {
        m_configuration = configuration;
    }

    public InputManagerConfiguration GetInputConfiguration
    {
        get { return m_configuration; }
    }

    public bool HasClicked { get { Refresh(); return m_hasClicked; } }
    public bool HasDoubleClicked { get { Refresh(); return m_hasDoubleClicked; } }
    public bool IsDragging { get { Refresh(); return m_isDragging; } }
    public bool IsZooming { get { Refresh(); return m_isZooming; } }
    public bool IsRotating { get { Refresh(); return m_isRotating; } }
    public int TouchCount { get { Refresh(); return m_touchCount; } }
    public Vector2 LastClickPos { get { Refresh(); return m_lastClickPos; } }
    public Vector2 Pos { get { Refresh(); return m_pos; } }
    public Vector2 DeltaPos { get { Refresh(); return m_deltaPos; } }

    public Vector2 DeltaPosRatio
    {
        get
        {
            Refresh();
            return new Vector2(m_deltaPos.x / Screen.width, m_deltaPos.y / Screen.height);
        }
    }

    public float ZoomSpeed { get { Refresh(); return m_zoomSpeed; } }
    public float DeltaAngle { get { Refresh(); return m_deltaAngle; } }
    public Vector2 MultiTouchAveragePos { get { Refresh(); return m_multiTouchAveragePos; } }

    /// <summary>
    /// Works the frame's gestures out once per frame; later calls in the same frame do nothing.
    /// </summary>
    public void Refresh()
    {
        if (m_lastUpdateFrame == Time.frameCount)
        {
            return;
        }
        m_lastUpdateFrame = Time.frameCount;

        m_hasClicked = false;
        m_hasDoubleClicked = false;
        m_isZooming = false;
        m_isRotating = false;
        m_zoomSpeed = 0.0f;
        m_deltaAngle = 0.0f;

        // The mouse counts as one touch while its button is held, as a finger would.
        m_touchCount = Input.touchCount;
        if (m_touchCount == 0 && Input.GetMouseButton(0))
        {
            m_touchCount = 1;
        }

        if (Input.touchCount >= 2)
        {
            UpdateTwoTouches();
            return;
        }
        m_twoTouches = false;

        bool down = Input.GetMouseButtonDown(0) || (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began);
        bool held = Input.GetMouseButton(0) || Input.touchCount == 1;
        bool up = Input.GetMouseButtonUp(0);

        Vector2 newPos = Input.touchCount == 1 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
        m_deltaPos = (m_pointerDown && !down) ? newPos - m_pos : Vector2.zero;
        m_pos = newPos;
        m_multiTouchAveragePos = m_pos;

        if (down)
        {
            m_pointerDown = true;
            m_pointerDownPos = m_pos;
            m_pointerDownTime = Time.realtimeSinceStartup;
            m_dragStarted = false;
        }

        if (m_pointerDown && held && !up)
        {
            if (!m_dragStarted && Distance(m_pos, m_pointerDownPos) > m_configuration.MinDragDistance)
            {
                m_dragStarted = true;
            }
        }

        m_isDragging = m_pointerDown && held && !up && m_dragStarted;

        if (m_pointerDown && (up || !held))
        {
            // A release without drag, quick and close to the press, is a click.
            if (!m_dragStarted
                && Time.realtimeSinceStartup - m_pointerDownTime <= m_configuration.MaxClickTime
                && Distance(m_pos, m_pointerDownPos) <= m_configuration.MaxClickDistance)
            {
                m_hasClicked = true;
                // The second of two close clicks is a double click; the one after starts anew.
                if (m_lastClickTime >= 0.0f
                    && Time.realtimeSinceStartup - m_lastClickTime <= m_configuration.MaxDoubleClickTime
                    && Distance(m_pos, m_lastClickPos) <= m_configuration.MaxDoubleClickDistance)
                {
                    m_hasDoubleClicked = true;
                    m_lastClickTime = -1.0f;
                }
                else
                {
                    m_lastClickTime = Time.realtimeSinceStartup;
                }
                m_lastClickPos = m_pos;
            }
            m_pointerDown = false;
            m_dragStarted = false;
        }
    }

    /// <summary>
    /// Two touches pinch (zoom) and turn (rotate); a press that became two touches is no click.
    /// </summary>
    private void UpdateTwoTouches()
    {
        Touch first = Input.GetTouch(0);
        Touch second = Input.GetTouch(1);

        Vector2 average = (first.position + second.position) / 2.0f;
        float distance = Distance(first.position, second.position);
        float angle = (float)(Math.Atan2(second.position.y - first.position.y, second.position.x - first.position.x) * 180.0 / Math.PI);

        m_deltaPos = m_twoTouches ? average - m_multiTouchAveragePos : Vector2.zero;
        m_multiTouchAveragePos = average;
        m_pos = average;

        if (m_twoTouches)
        {
            float deltaDistance = distance - m_lastTouchDistance;
            if (Math.Abs(deltaDistance) > m_configuration.MinZoomDistance)
            {
                m_isZooming = true;
                m_zoomSpeed = deltaDistance * m_configuration.ZoomSpeedFactor;
            }

            float deltaAngle = angle - m_lastTouchAngle;
            // The angle is taken on the short way round, so a turn across 180 degrees stays small.
            if (deltaAngle > 180.0f)
            {
                deltaAngle -= 360.0f;
            }
            else if (deltaAngle < -180.0f)
            {
                deltaAngle += 360.0f;
            }
            if (Math.Abs(deltaAngle) > m_configuration.MinRotationAngle)
            {
                m_isRotating = true;
                m_deltaAngle = deltaAngle;
            }
        }

        m_twoTouches = true;
        m_lastTouchDistance = distance;
        m_lastTouchAngle = angle;

        m_isDragging = false;
        m_pointerDown = false;
        m_dragStarted = false;
    }

    private static float Distance(Vector2 a, Vector2 b)
    {
        float x = a.x - b.x;
        float y = a.y - b.y;
        return (float)Math.Sqrt(x * x + y * y);
    }
}
