/*
 * Turns a polyline into a chain of quadratic Bezier curves and evaluates them. Interpolate fills
 * the shared control point list and CalculateBezierPoint reads three entries per curve.
 * GetProgressionRatio and GetSegmentIndex map a position on a curve back to a polyline segment and
 * a ratio along it, so Interpolate or SetControlPoints must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using GameRules;

public class BezierPath
{
	private List<Vector3> controlPoints;

	public BezierPath ()
	{
		controlPoints = new List<Vector3>();
	}

	public void SetControlPoints (List<Vector3> newControlPoints)
	{
		controlPoints.Clear();
		controlPoints.AddRange(newControlPoints);
	}
	
	public List<Vector3> GetControlPoints ()
	{
		return controlPoints;
	}

	public void Interpolate (List<Vector3> segmentPoints)
	{
		// Cleared first, so fewer than two input points leave the path empty. For A, B, C the list
		// becomes A, quarter AB, mid AB, B, mid BC, three-quarter BC, C. That is 2n+1 points and n
		// curves, and curve 1 rounds the corner at B.
		controlPoints.Clear();
		
		if(segmentPoints.Count < 2)
		{
			return;
		}
		
		for(int i = 0; i < segmentPoints.Count; i++)
		{
			if(i == 0)
			{
				Vector3 point = segmentPoints[i];
				Vector3 nextPoint = segmentPoints[i+1];
				Vector3 nextMiddlePoint = (nextPoint + point) / 2f;
				Vector3 middlePoint = (point + nextMiddlePoint) / 2f;
				
				controlPoints.Add(point);
				controlPoints.Add(middlePoint);
				controlPoints.Add(nextMiddlePoint);
			}
			else if(i == (segmentPoints.Count -1))
			{
				Vector3 previousPoint = segmentPoints[i-1];
				Vector3 point = segmentPoints[i];
				Vector3 previousMiddlePoint = (point + previousPoint) / 2f;
				Vector3 middlePoint = (point + previousMiddlePoint) / 2f;
				
				controlPoints.Add(middlePoint);
				controlPoints.Add(point);
			}
			else
			{
				Vector3 point = segmentPoints[i];
				Vector3 nextPoint = segmentPoints[i+1];
				Vector3 nextMiddlePoint = (nextPoint + point) / 2f;
				
				controlPoints.Add(point);
				controlPoints.Add(nextMiddlePoint);
			}
		}
	}
	
	public Vector3 CalculateBezierPoint (int curveIndex, float t)
	{
		// Neighbouring curves share an end point, so curve k starts at entry 2k. An index past the
		// last curve makes the list indexer throw.
		int nodeIndex = curveIndex * 2;
		Vector3 p0 = controlPoints[nodeIndex];
		Vector3 p1 = controlPoints[nodeIndex + 1];
		Vector3 p2 = controlPoints[nodeIndex + 2];
		
		float u = 1 - t;
		float tt = t * t;
		float uu = u * u;
		Vector3 p = uu * p0;
		p += 2 * u * t * p1;
		p += tt * p2;
		
		return p;
	}

	public float GetProgressionRatio (int curveIndex, float curveRatio)
	{
		float prog = 0f;
		
		if(curveIndex == 0) 
		{
			prog = WBMath.Lerp(curveRatio,0,1,0,.5f);
		}
		else if (curveIndex + 1 == (controlPoints.Count-1)/2)
		{
			prog = WBMath.Lerp(curveRatio,0,1,.5f,1);
		}
		
		else
		{
			// An inner curve runs from the middle of the previous segment to the middle of the
			// next. Its first half maps to the second half of segment curveIndex-1, and its second
			// half to the first half of segment curveIndex.
			if(curveRatio < 0.5f)
			{
				prog = WBMath.Lerp(curveRatio,0,0.5f,.5f,1);
			}
			else 
			{
				prog = WBMath.Lerp(curveRatio,0.5f,1,0,.5f);
			}
		}
		
		return prog;
	}
	
	public int GetSegmentIndex(int curveIndex, float curveRatio)
	{
		int segment = 0;
		
		if(curveIndex == 0) 
		{
			segment = 0;
		}
		else if (curveIndex + 1 == (controlPoints.Count-1)/2)
		{
			segment = curveIndex-1;
		}
			
		else
		{
			if(curveRatio < 0.5f)
			{
				segment = curveIndex -1;
			}
			else
			{
				segment = curveIndex;
			}
		}
		
		return segment;
	}
}
