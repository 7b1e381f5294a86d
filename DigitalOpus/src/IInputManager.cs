/*
 * Read-only input state: click, double-click, drag, zoom and rotate flags, plus touch count,
 * positions, deltas, zoom speed and angle change.
 */
using UnityEngine;

public interface IInputManager
{
    bool HasClicked { get; }
    bool HasDoubleClicked { get; }
    bool IsDragging { get; }
    bool IsZooming { get; }

    bool IsRotating { get; }

    int TouchCount { get; }

    Vector2 LastClickPos { get; }
    Vector2 Pos { get; }
    Vector2 DeltaPos { get; }
    Vector2 DeltaPosRatio { get; }

    float ZoomSpeed { get; }
    float DeltaAngle { get; }

    Vector2 MultiTouchAveragePos { get; }

}
