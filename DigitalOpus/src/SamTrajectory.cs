/*
 * Flies a missile object along a Bezier curve from a launch point to a target, then explodes and
 * destroys itself. Initialize builds three control points, interpolates the path and samples it
 * for gizmo drawing. Update waits out the delay, then shows the mesh and the trail effect, moves
 * the object along the curve while it faces its direction of travel, and at the end swaps the
 * trail for the explosion and destroys the object four seconds later. m_currentGlobalRatio is
 * reused in turn as the delay timer, the path progress and the post-explosion timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class SamTrajectory : MonoBehaviour
{
    public AnimationCurve m_speedAnimationCurve;
    public ParticleSystem m_movementFx;
    public ParticleSystem m_explosionFx;

    /// <summary>
    /// Equal to totalDuration divided by the control point count; Update multiplies it back, so the
    /// flight takes totalDuration.
    /// </summary>
    private float m_segmentDuration;
    private float m_delay;

    private int m_curveIndexTotal;
    private bool m_started;

    private Vector3 m_previousPosition;


    private bool m_ended;
    private bool m_explosionDone;

    /// <summary>
    /// It counts seconds during the delay, then runs from 0 to 1 along the path, then counts
    /// seconds again after impact; it is reset to 0 between phases.
    /// </summary>
    private float m_currentGlobalRatio;
    private BezierPath m_samPath = new BezierPath();
    

    private List<Vector3> m_bezierTrajectory = new List<Vector3>();
    private List<Vector3> m_controlPoints = new List<Vector3>();
    

    public void Initialize(Vector3 initialPosition, Vector3 targetStartPosition, Vector3 targetEndPosition, float totalDuration,float delay)
    {
        m_delay = delay;

        // The launch height is forced to 5 whatever y the caller passes.
        initialPosition.y = 5;
        
        Vector3 directionTarget = targetStartPosition - initialPosition;
        transform.rotation = Quaternion.LookRotation(directionTarget.normalized);
        transform.position = initialPosition;
        m_previousPosition = initialPosition;
        m_controlPoints.Add(initialPosition);
        
        // The middle control point sits on the line toward targetStartPosition, at half the
        // launch-to-end distance; for example, with a launch-to-end distance of 10 it lies 5 units
        // from launch toward the start target.
        var target = initialPosition + (targetEndPosition - initialPosition).magnitude / 2 * (targetStartPosition - initialPosition).normalized;
        m_controlPoints.Add(target);
        m_controlPoints.Add(targetEndPosition);

        m_samPath.Interpolate(m_controlPoints);
        
        m_curveIndexTotal = m_controlPoints.Count;

        // With 3 control points each share is totalDuration / 3.
        m_segmentDuration = totalDuration / m_curveIndexTotal;

        // Samples 10 points per control point index (30 in all) only for OnDrawGizmos; the flight
        // itself evaluates the curve directly.
        int subdivisionCount = 10;
        for (int controlPointIndex = 0; controlPointIndex < m_controlPoints.Count; controlPointIndex++)
        {
            for (int segmentIndex = 0; segmentIndex < subdivisionCount; segmentIndex++)
            {
                m_bezierTrajectory.Add(m_samPath.CalculateBezierPoint(controlPointIndex, segmentIndex * (1.0f / subdivisionCount)));
            }
        }

        m_ended = false;
        m_explosionDone = false;
        m_started = false;
        // The mesh stays hidden until the delay has passed.
        GetComponentInChildren<MeshRenderer>().enabled = false;

        Debug.Log("SAM LAUNCH : duration : " + totalDuration);
    }

    void Update()
    {
        if(!m_started)
        {
            m_currentGlobalRatio += Time.deltaTime;
            if (m_currentGlobalRatio > m_delay)
            {
                m_currentGlobalRatio = 0;
                m_started = true;
                m_movementFx.Play();
                GetComponentInChildren<MeshRenderer>().enabled = true;
            }
        }

        if (m_started && !m_ended)
        {
            // Dividing by segment duration × count, which equals totalDuration, makes the ratio
            // reach 1 exactly when the flight time has elapsed.
            m_currentGlobalRatio += (Time.deltaTime / (m_segmentDuration * m_curveIndexTotal));

            if (m_currentGlobalRatio > 1.0f)
            {
                m_currentGlobalRatio = 0;
                m_ended = true;
            }
            else
            {
                // The global ratio is scaled by the control point count and split into a curve
                // index and a local parameter; for example 0.5 × 3 = 1.5 gives index 1 and
                // parameter 0.5.
                float globalCastRatio = m_currentGlobalRatio * m_curveIndexTotal;
                int segmentIndex = (int)globalCastRatio;

                float ratio = globalCastRatio - segmentIndex;
                var point = m_samPath.CalculateBezierPoint(segmentIndex, ratio);
                transform.position = point;

                // Rotation is updated only after actual movement, so LookRotation is never given a
                // zero vector.
                if (m_previousPosition != transform.position)
                {
                    Vector3 directionTarget = transform.position - m_previousPosition;
                    m_previousPosition = transform.position;
                    transform.rotation = Quaternion.LookRotation(directionTarget.normalized);
                }
            }
        }
        if (m_ended)
        {
            if (!m_explosionDone)
            {
                GetComponentInChildren<MeshRenderer>().enabled = false;
                m_movementFx.Stop();
                m_explosionFx.Play();
                m_explosionDone = true;
            }

            // The ratio was reset to 0 when the flight ended, so this counts seconds since impact.
            m_currentGlobalRatio += Time.deltaTime;

            if (m_currentGlobalRatio > 4f)
            {
                // Destroy it
                Destroy(gameObject);
            }
        }
    }

	/// <summary>
	/// Draws the sampled curve in yellow and the control points as larger green spheres for
	/// inspection in the editor.
	/// </summary>
	public void OnDrawGizmos()
	{
        Gizmos.color = Color.yellow;
        if (m_bezierTrajectory.Count > 0)
        {
            Vector3 previousPosition = m_bezierTrajectory[0];
            for(int pointIndex = 1; pointIndex < m_bezierTrajectory.Count; pointIndex++)
            {
                Vector3 trajectoryPointPosition = m_bezierTrajectory[pointIndex];
                Gizmos.DrawSphere(trajectoryPointPosition, 0.1f);
                Gizmos.DrawLine(previousPosition, trajectoryPointPosition);
                
                previousPosition = trajectoryPointPosition;
            }
        }

        Gizmos.color = Color.green;
        for (int pointIndex = 0; pointIndex < m_controlPoints.Count; pointIndex++)
        {
            Vector3 trajectoryPointPosition = m_controlPoints[pointIndex];
            Gizmos.DrawSphere(trajectoryPointPosition, 0.2f);
        }
    }

}
