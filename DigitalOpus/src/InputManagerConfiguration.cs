using System;

/// <summary>
/// Thresholds that tell a click from a drag and one gesture from another, set in the inspector of
/// InputManagerUnity. Times are in seconds, distances in screen pixels.
/// </summary>
[Serializable]
public class InputManagerConfiguration
{
    // A press released within this time and distance is a click.
    public float MaxClickTime = 0.3f;
    public float MaxClickDistance = 15.0f;

    // A second click within this time and distance of the first is a double click.
    public float MaxDoubleClickTime = 0.4f;
    public float MaxDoubleClickDistance = 30.0f;

    // A press moved further than this is a drag.
    public float MinDragDistance = 10.0f;

    // Two touches drawn apart or together by more than this many pixels in a frame zoom; turned by
    // more than this many degrees they rotate.
    public float MinZoomDistance = 2.0f;
    public float MinRotationAngle = 1.0f;

    // Zoom speed for a pinch of one pixel.
    public float ZoomSpeedFactor = 0.01f;
}
