/*
 * Holds serialized animation curves, in flat, up and down variants, for vehicle rotation and unit
 * height, with no behaviour of its own.
 */
using UnityEngine;

public class MovementHeightAnimationData : MonoBehaviour
{
    public AnimationCurve m_vehiculeRotationAnimationCurveFlat;
    public AnimationCurve m_vehiculeRotationAnimationCurveUp;
    public AnimationCurve m_vehiculeRotationAnimationCurveDown;

    public AnimationCurve m_unitHeightAnimationCurveFlat;
    public AnimationCurve m_unitHeightAnimationCurveUp;
    public AnimationCurve m_unitHeightAnimationCurveDown;
}
