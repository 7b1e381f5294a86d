/*
 * Draws the outline around a zone of hexagons that a caller-supplied GetZone delegate returns,
 * using a pool of BorderRenderer instances from a prefab. Initialize stores the delegate, measures
 * the six neighbor offsets from a reference hexagon, creates the default renderers and draws once.
 * UpdateZoneBorder redraws only when the zone differs from the copy kept in m_lastTotalZone: it
 * empties the pool, converts the zone through ComputeBorderSegments into point lists and fills one
 * renderer per list. Edge midpoints take their height from the terrain plus m_heightOffset.
 * AdjustBorderSegmentLimit, IsOnMapEdge and IsBorderCorner move outline points lying past the
 * outermost map hexagons out beyond the map's limits.
 */
using GameRules;
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Outline of the border around a set of hexagons 
/// </summary>
public partial class CustomZoneBorder : MonoBehaviour
{
    public GameObject m_zoneBorderRendererPrefab;

    private WBGameSceneManager m_sceneManager;

    private List<GameObject> m_createdBorders = new List<GameObject>();
    private Dictionary<MapOrientation, Vector3> m_neighborOffsetPositions;
    /// <summary>
    /// Copy of the zone drawn last; null until the first draw, so the first UpdateZoneBorder with a
    /// delegate always redraws.
    /// </summary>
    private HashSet<MapCoordinate> m_lastTotalZone = null;
    /// <summary>
    /// Source of the zone; while it is null, UpdateZoneBorder does nothing, not even a reset.
    /// </summary>
    private GetZone m_getZone = null;

    public delegate HashSet<MapCoordinate> GetZone();

    //the number of LineRenderer created at the initialization of the script
    public int m_lineRendererDefault = 3;

    /// <summary>
    /// Added to the terrain height to set the y of each edge midpoint; at -0.6 a point between
    /// hexagons of height 2 and 3.5 lands at y 2.9.
    /// </summary>
    public float m_heightOffset = -0.6f;

    /// <summary>
    /// Tolerance for the map edge tests in AdjustBorderSegmentLimit and IsOnMapEdge.
    /// </summary>
    private float m_smallOffset = 0.1f;

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public void Initialize(GetZone  getZone)
    {
        // The delegate is stored before the first UpdateZoneBorder, which would otherwise draw
        // nothing.
        m_getZone = getZone;
        InitializeHexagonOffsets();

        for (int i = 0; i < m_lineRendererDefault; i++)
        {
            AddNewBorderRenderer();
        }

        UpdateZoneBorder();
    }

    /// <summary>
    /// Initializes the hexagon offsets.
    /// </summary>
    public void InitializeHexagonOffsets()
    {
        m_neighborOffsetPositions = new Dictionary<MapOrientation, Vector3>();

        ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        MapManager mapManager = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_mapManager;

        MapCoordinate hexCoord = new MapCoordinate(0, 0);
        if (scenarioLogic.m_upCorner != scenarioLogic.m_downCorner)
        {
            hexCoord = new MapCoordinate((scenarioLogic.m_upCorner.m_x + scenarioLogic.m_downCorner.m_x) / 2,
                                        (scenarioLogic.m_upCorner.m_y + scenarioLogic.m_downCorner.m_y) / 2);
        }

        Vector3 centralPositionHex = mapManager.GetGraphicHexagonByCoord(hexCoord).transform.position;

        for (int i = 0; i < 6; i++)
        {
            MapCoordinate neighborCoord = hexCoord.GetNeighborCoordinate(i);

            Vector3 neighborPositionHex = mapManager.GetGraphicHexagonByCoord(neighborCoord).transform.position;

            m_neighborOffsetPositions.Add((MapOrientation)(byte)i, neighborPositionHex - centralPositionHex);
        }
    }

    /// <summary>
    /// Updates the zone border.
    /// </summary>
    public void UpdateZoneBorder()
    {
        // SetEquals compares membership regardless of order or the set's own instance, so
        // returning a new set with the same coordinates causes no redraw.
        bool refresh = false;
        if (m_getZone != null)
        {
            if (m_lastTotalZone != null)
            {
                HashSet<MapCoordinate> zoneTotal = m_getZone();
                if (!m_lastTotalZone.SetEquals(zoneTotal))
                {
                    refresh = true;
                }
            }
            else
            {
                refresh = true;
            }
        }

        if(refresh)
        {
            ResetBorderRenderers();

            if (m_getZone != null)
            { 
                CreateZoneBorder(m_getZone());
            }
        }
    }

    /// <summary>
    /// Creates the zone border.
    /// </summary>
    /// <param name="zoneTotal">The zone total.</param>
    private void CreateZoneBorder(HashSet<MapCoordinate> zoneTotal)
    {
        // The zone is copied so that later changes to the caller's set cannot alter the comparison
        // made on the next update.
        m_lastTotalZone = new HashSet<MapCoordinate>(zoneTotal);

        int borderNumber = 0;

        List<List<Vector3>> borderSegmentsList = ComputeBorderSegments(zoneTotal);
        foreach (List<Vector3> border2 in borderSegmentsList)
        {
            if (borderNumber >= m_createdBorders.Count)
            {
                AddNewBorderRenderer();
            }
            CreateBorder(border2, m_createdBorders[borderNumber]);
            borderNumber++;
        }
    }

    /// <summary>
    /// Creates the zone border.
    /// </summary>
    /// <param name="borderSegmentsList">The border segments list.</param>
    public void CreateZoneBorder(List<List<Vector3>> borderSegmentsList)
    {
        // Overload for point lists computed elsewhere; it neither resets the pool nor updates
        // m_lastTotalZone, so the next UpdateZoneBorder still compares against the last zone drawn
        // through the delegate.
        int borderNumber = 0;

        foreach(List<Vector3> border2 in borderSegmentsList)
        {
            if (borderNumber >= m_createdBorders.Count)
            {
                AddNewBorderRenderer();
            }
            CreateBorder(border2, m_createdBorders[borderNumber]);
            borderNumber++;
        }
    }

    /// <summary>
    /// Gets the world central position.
    /// </summary>
    /// <param name="segment">The segment.</param>
    /// <returns></returns>
    private Vector3 GetWorldCentralPosition(HexagonSegment segment)
    {
        GameObject centralHexagon = null;
        MapOrientation direction = default(MapOrientation);
        GameObject hexagon1 = m_sceneManager.m_mapManager.GetGraphicHexagonByCoord(segment.m_coordinate);
        GameObject hexagon2 = m_sceneManager.m_mapManager.GetGraphicHexagonByCoord(segment.m_counterPartCoordinate);

        // Height is the larger terrain height of the two hexagons that exist; when only the
        // counterpart exists, its height alone is used.
        float height = 0f;
        if (hexagon1 != null)
        {
            centralHexagon = hexagon1;
            direction = segment.m_coordinate.GetDirection(segment.m_counterPartCoordinate);
            height = WBGameSceneManager.GetSceneManager().m_mapManager.GetCoordinatesHeight(segment.m_coordinate);
        }
        else if (hexagon2 != null)
        {
            centralHexagon = hexagon2;
            direction = segment.m_counterPartCoordinate.GetDirection(segment.m_coordinate);
        }
        else
        {
            Debug.LogError("Could not find center position for this segment");
        }
        
        if(hexagon2 != null)
        {
            height = Mathf.Max(height, WBGameSceneManager.GetSceneManager().m_mapManager.GetCoordinatesHeight(segment.m_counterPartCoordinate));
        }

        if (centralHexagon != null)
        {
            Vector3 neighborHexagonCentralPosition = centralHexagon.transform.position + m_neighborOffsetPositions[direction];
            Vector3 centralPosition = Vector3.Lerp(centralHexagon.transform.position, neighborHexagonCentralPosition, 0.5f);
            // The y from the interpolation is replaced by terrain height plus m_heightOffset, so
            // the line follows the terrain instead of the hexagon objects' y.
            centralPosition.y = height + m_heightOffset;

            return centralPosition;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Creates the border.
    /// </summary>
    /// <param name="border">The border.</param>
    /// <param name="borderLineRenderer">The border line renderer.</param>
    private void CreateBorder(List<Vector3> border, GameObject borderLineRenderer)
    {
        GameObject lineRendererObject = borderLineRenderer;
        lineRendererObject.transform.parent = transform;

        if (border.Count > 0 && lineRendererObject != null)
        {
            BorderRenderer borderRenderer = lineRendererObject.GetComponent<BorderRenderer>();
            if (borderRenderer != null)
                borderRenderer.CreateBorder(border, 4, 2);
        }
    }

    /// <summary>
    /// Adds the new border renderer.
    /// </summary>
    private void AddNewBorderRenderer()
    {
        GameObject borderLineRenderer = (GameObject)Instantiate(m_zoneBorderRendererPrefab);
        borderLineRenderer.transform.parent = transform;

        BorderRenderer borderRenderer = borderLineRenderer.GetComponent<BorderRenderer>();
        if (borderRenderer != null)
        {
            borderRenderer.m_alphaLineRenderer.SetVertexCount(0);
            borderRenderer.m_lineRenderer.SetVertexCount(0);
        }

        m_createdBorders.Add(borderLineRenderer);
    }

    /// <summary>
    /// Resets the border renderers.
    /// </summary>
    public void ResetBorderRenderers()
    {
        foreach (GameObject m_createdBorder in m_createdBorders)
        {
            BorderRenderer borderRenderer = m_createdBorder.GetComponent<BorderRenderer>();
            if (borderRenderer != null)
            {
                borderRenderer.m_alphaLineRenderer.SetVertexCount(0);
                borderRenderer.m_lineRenderer.SetVertexCount(0);
            }
        }
    }

    /// <summary>
    /// Gets the border position.
    /// </summary>
    /// <param name="segment1">The segment1.</param>
    /// <param name="segment2">The segment2.</param>
    /// <param name="cornerPosition">The corner position.</param>
    /// <returns></returns>
    public bool GetBorderPosition(HexagonSegment segment1, HexagonSegment segment2, out Vector3 cornerPosition)
    {
        // Because GetWorldCentralPosition replaces y, the normalized direction also carries the
        // height difference to the shared hexagon's center, so the corner can sit above or below
        // that center.
        if (m_sceneManager.m_mapManager != null)
        {
            MapCoordinate commonHexCoord = null;

            if (segment2.m_coordinate == segment1.m_coordinate || segment2.m_coordinate == segment1.m_counterPartCoordinate)
            {
                commonHexCoord = segment2.m_coordinate;
            }
            else if (segment2.m_counterPartCoordinate == segment1.m_coordinate || segment2.m_counterPartCoordinate == segment1.m_counterPartCoordinate)
            {
                commonHexCoord = segment2.m_counterPartCoordinate;
            }

            GameObject commonHexagon = m_sceneManager.m_mapManager.GetGraphicHexagonByCoord(commonHexCoord);
            if (commonHexagon != null)
            {
                Vector3 worldCentralPosition1 = GetWorldCentralPosition(segment1);

                Vector3 worldCentralPosition = Vector3.Lerp(worldCentralPosition1, GetWorldCentralPosition(segment2), 0.5f);

                Vector3 offset = (worldCentralPosition - commonHexagon.transform.position).normalized;
                Vector3 point2 = commonHexagon.transform.position + (MapManager.HEXAGON_WIDTH / 2f) * offset * 0.98f;

                cornerPosition = point2;
                return true;
            }
        }
        cornerPosition = Vector3.zero;
        return false;
    }
    /// <summary>
    /// Moves outline points that lie beyond the outermost map hexagons out past the map's limits,
    /// which are the limit hexagons' centers widened by half a hexagon. Example: with HEXAGON_WIDTH
    /// 6 and a leftmost center at x 0, a point at x -3 goes to -3 - 1 = -4. Points where the
    /// outline joins or leaves the edge are kept.
    /// </summary>
    public void AdjustBorderSegmentLimit(List<Vector3> segmentList)
    {
        Debug.Log("AdjustBorderSegmentLimit");

        float up = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_mapManager.TopLimitHex.transform.position.z;
        float top = up + MapManager.HEXAGON_HEIGHT / 2;
        float down = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_mapManager.BottomLimitHex.transform.position.z;
        float bottom = down - MapManager.HEXAGON_HEIGHT / 2;
        float left = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_mapManager.LeftLimitHex.transform.position.x;
        float leftBorder = left - MapManager.HEXAGON_WIDTH / 2;
        float right = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_mapManager.RightLimitHex.transform.position.x;
        float rightBorder = right + MapManager.HEXAGON_WIDTH / 2;

        if (segmentList != null)
        {
            for (int i = 0; i < segmentList.Count; i++)
            {
                bool movedOnX = false;
                bool movedOnZ = false;
                float xOffset = 0f;
                float zOffset = 0f;

                // X tests need a point beyond the outermost centers by more than m_smallOffset,
                // while the z tests also catch points within m_smallOffset inside the top or
                // bottom row. The list is changed in place, so when point i is tested, point i-1
                // has already been moved.
                if (segmentList[i].x < left - m_smallOffset && !IsBorderCorner(segmentList, i))
                {
                    segmentList[i] = new Vector3(leftBorder - MapManager.HEXAGON_WIDTH / 6f, segmentList[i].y, segmentList[i].z);

                    xOffset = MapManager.HEXAGON_WIDTH / 4f;

                    movedOnX = true;
                }
                if (segmentList[i].x > right + m_smallOffset && !IsBorderCorner(segmentList, i))
                {
                    segmentList[i] = new Vector3(rightBorder + MapManager.HEXAGON_WIDTH / 6f, segmentList[i].y, segmentList[i].z);

                    xOffset = -(MapManager.HEXAGON_WIDTH / 4f);

                    movedOnX = true;
                }
                if (segmentList[i].z < down + m_smallOffset && !IsBorderCorner(segmentList, i))
                {
                    segmentList[i] = new Vector3(segmentList[i].x, segmentList[i].y, bottom);

                    zOffset = MapManager.HEXAGON_HEIGHT / 4f;

                    movedOnZ = true;
                }
                if (segmentList[i].z > up - m_smallOffset && !IsBorderCorner(segmentList, i))
                {
                    segmentList[i] = new Vector3(segmentList[i].x, segmentList[i].y, top);

                    zOffset = -(MapManager.HEXAGON_HEIGHT / 4f);

                    movedOnZ = true;
                }

                // A point moved on both axes is pulled back toward the map by a quarter hexagon on
                // each axis, e.g. xOffset +HEXAGON_WIDTH/4 after a left move.
                if (movedOnX && movedOnZ)
                {
                    segmentList[i] = new Vector3(segmentList[i].x + xOffset, segmentList[i].y, segmentList[i].z + zOffset);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same thresholds as AdjustBorderSegmentLimit and reports true if any single axis is
    /// past its limit.
    /// </summary>
    public bool IsOnMapEdge(Vector3 position)
    {
        float up = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_mapManager.TopLimitHex.transform.position.z;
        float down = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_mapManager.BottomLimitHex.transform.position.z;
        float left = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_mapManager.LeftLimitHex.transform.position.x;
        float right = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_mapManager.RightLimitHex.transform.position.x;

        if (position.x < left - m_smallOffset)
        {
            return true;
        }
        if (position.x > right + m_smallOffset)
        {
            return true;
        }
        if (position.z < down + m_smallOffset)
        {
            return true;
        }
        if (position.z > up - m_smallOffset)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Treats the list as a closed loop: with 5 points, index 0 has neighbors 1 and 4. True when
    /// exactly one neighbor is on the map edge, i.e. the outline joins or leaves the edge at this
    /// point.
    /// </summary>
    public bool IsBorderCorner(List<Vector3> segmentList, int currentIndex)
    {
        Vector3 pos1 = segmentList[(currentIndex + 1) % segmentList.Count];
        Vector3 pos2 = segmentList[(currentIndex + segmentList.Count - 1) % segmentList.Count];

        if (IsOnMapEdge(pos1) && !IsOnMapEdge(pos2))
            return true;

        if (!IsOnMapEdge(pos1) && IsOnMapEdge(pos2))
            return true;
        return false;
    }

}
