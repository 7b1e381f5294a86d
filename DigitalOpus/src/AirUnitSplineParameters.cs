/*
 * Holds inspector-tuned settings for air units flying along a spline. The settings are a start
 * height, delays between planes, per-scenario half-section durations, timing values for shooting,
 * bombing, text and SAM explosion events, and height and rotation curves for three outcomes:
 * attack succeeds, retreat and destroyed. Every setting is a public field except the half-section
 * duration, which sits behind a property.
 */
using UnityEngine;

public class AirUnitSplineParameters : MonoBehaviour
{
    #region fields

    [SerializeField] public float m_startHeight = 12f;
    [SerializeField] public float m_delayBetweenPlane = 0.3f;
    [SerializeField] public float m_randomAddedDelayBetweenPlane = 0.3f;

    [SerializeField] public float m_halfSectionDurationNormandy = 3f;
    [SerializeField] public float m_halfSectionDurationOctoberWar = 5f;

    [SerializeField] public float m_dcaShootStartTiming = 0.2f;
    [SerializeField] public float m_airUnitShootTiming = 0.47f;
    [SerializeField] public float m_airUnitBomberDropBombTiming = 0.35f;
    [SerializeField] public float m_airUnitFighterDropBombTiming = 0.25f;
    [SerializeField] public float m_airUnitShootBombTiming = 0.53f;
    [SerializeField] public float m_airUnitDestroyTiming = 0.65f;
    
    [SerializeField] public float m_displayRetreatTextTiming = 0.5f;
    [SerializeField] public float m_displayBombingTextTiming = 0.7f;
    [SerializeField] public float m_displayDestroyTextTiming = 0.5f;
    [SerializeField] public float m_displaySuccessTextTiming = 0.55f;

    [SerializeField] public float m_samMissExplosionTiming = 0.35f;
    [SerializeField] public float m_samHitExplosionTiming  = 0.55f;

    /// <summary>
    /// The curves come in height/rotation pairs, one pair per outcome, so a new outcome needs both
    /// a height curve and a rotation curve.
    /// </summary>
    [SerializeField] public AnimationCurve m_attackOkHeight;
    [SerializeField] public AnimationCurve m_retreatHeight;
    [SerializeField] public AnimationCurve m_destroyedHeight;
    [SerializeField] public AnimationCurve m_attackOkRotation;
    [SerializeField] public AnimationCurve m_retreatRotation;
    [SerializeField] public AnimationCurve m_destroyedRotation;

    /// <summary>
    /// Unity does not serialize this private field, so it starts at 0 until HalfSectionDuration is
    /// assigned. This class never copies the Normandy or October War duration into it.
    /// </summary>
    private float m_halfSectionDuration;
    [SerializeField] public Vector3 m_randomGroundBombing;
    #endregion
 
    #region properties
    public float HalfSectionDuration
    {
        get
        {
            return m_halfSectionDuration;
        }

        set
        {
            m_halfSectionDuration = value;
        }
    }

    #endregion
}
