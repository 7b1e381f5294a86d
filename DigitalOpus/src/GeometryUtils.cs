using System.Collections.Generic;

using UnityEngine;

using System;

/// <summary>
/// Contains all method used to perform geometric calculations.
/// </summary>
class GeometryUtils
{
    /// <summary>
    /// Create a list of position representing a rect with rounded angles.
    /// </summary>
    /// <param name="points">List of points defining the main rect.</param>
    /// <param name="cornerRadius">Size of the corners.</param>
    /// <returns>The list of point.</returns>
    public static List<Vector3> CreateUniformMapLimitRectWithRoundedAngle(List<Vector3> points, float cornerRadius)
    {
        // Output points: for each edge, its start inset by cornerRadius plus evenly spaced points
        // toward the far end; consecutive points are chained into a closed loop.
        List<Vector3> corners = new List<Vector3>();
        List<Vector3> lcorners = new List<Vector3>(points);
        // Repeating the first point closes the polygon, so the last edge runs from points[Count-1]
        // back to points[0].
        lcorners.Add(points[0]);



        // Quarter of a circle's circumference, used as the target spacing; e.g. radius 2 gives
        // about 3.14.
        float cornerLength = cornerRadius * 2 * (float)Math.PI / 4;

        // Compute all possible corners
        for (int i = 0; i < points.Count; i++)
        {
            Vector3 edge = lcorners[i + 1] - lcorners[i];
            // Edges shorter than two radii plus two spacings only log an error; the points are
            // still generated.
            if (edge.magnitude < cornerRadius * 2 + cornerLength * 2)
            {
                Debug.LogError("GeometryUtils > Error, could not create uniform rect, segment length too small");
            }

            Vector3 start = lcorners[i] + edge.normalized * cornerRadius;
            corners.Add(start);

            Vector3 end = lcorners[i + 1] - edge.normalized * cornerRadius;
            Vector3 outline = end - start;
            // Rounding up keeps every step at most cornerLength; e.g. an outline of 10 with
            // spacing 3.14 gives 4 steps of 2.5.
            int count = (int)Math.Ceiling(outline.magnitude / cornerLength);
            float cornerOutlineLength = outline.magnitude / count;
            Vector3 current = start;

            for (int j = 0; j < count; j++)
            {
                // The last step lands on end, so each edge contributes count + 1 points.
                current = current + outline.normalized * cornerOutlineLength;
                corners.Add(current);
            }


        }

        // Shift corners to have a closed curve
        corners.Add(corners[0]);
        // Each Add/RemoveAt pair moves the current first point to the back; done twice, the list
        // starts two points later.
        corners.RemoveAt(0);
        corners.Add(corners[0]);
        corners.RemoveAt(0);

        // Merge the first and last corners at their midpoint
        Vector3 firstCorner = corners[0];
        // After the shift, the last entry holds the original first point.
        Vector3 firstAndLastCornerCenter = corners[corners.Count - 1];
        // Both ends get the same midpoint, so the outline starts and ends on one shared point.
        corners[0] = Vector3.Lerp(firstCorner, firstAndLastCornerCenter, 0.5f);
        corners[corners.Count - 1] = Vector3.Lerp(firstCorner, firstAndLastCornerCenter, 0.5f);

        return corners;
    }
}
