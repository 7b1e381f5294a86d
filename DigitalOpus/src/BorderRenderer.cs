using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws one loop of a zone border with two line renderers set in the prefab: the line itself and
/// a wider, translucent line under it. The zone borders (CustomZoneBorder, ControledZoneBorder)
/// empty both renderers before handing a renderer a new loop.
/// </summary>
public class BorderRenderer : MonoBehaviour
{
    public LineRenderer m_lineRenderer;
    public LineRenderer m_alphaLineRenderer;

    /// <summary>
    /// Widths last given by CreateBorder, the line's and the translucent line's.
    /// </summary>
    private int m_lineWidth = 0;
    private int m_alphaLineWidth = 0;

    /// <summary>
    /// Corners of the loop last drawn, in world space.
    /// </summary>
    private List<Vector3> m_points = new List<Vector3>();

    public List<Vector3> Points
    {
        get { return m_points; }
    }

    public int LineWidth
    {
        get { return m_lineWidth; }
    }

    public int AlphaLineWidth
    {
        get { return m_alphaLineWidth; }
    }

    /// <summary>
    /// Both renderers get every corner of the border, in order; the widths are kept for the two
    /// lines.
    /// </summary>
    public void CreateBorder(List<Vector3> border, int lineWidth, int alphaLineWidth)
    {
        m_lineWidth = lineWidth;
        m_alphaLineWidth = alphaLineWidth;

        m_points = new List<Vector3>(border);

        m_lineRenderer.SetVertexCount(m_points.Count);
        m_alphaLineRenderer.SetVertexCount(m_points.Count);
        for (int i = 0; i < m_points.Count; i++)
        {
            m_lineRenderer.SetPosition(i, m_points[i]);
            m_alphaLineRenderer.SetPosition(i, m_points[i]);
        }
    }
}
