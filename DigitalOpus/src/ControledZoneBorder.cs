/*
 * Draws the outline of the scenario's border on the hex map by filling a pool of BorderRenderer
 * objects instantiated from a prefab. Initialize must run first: it records the world offset from
 * a reference hexagon to each of its six neighbors, creates m_lineRendererDefault renderers, then
 * draws once. Each update empties every pooled renderer, asks the scenario logic for the border
 * coordinates, has ComputeBorderSegments turn them into one point list per outline, and hands each
 * list to the next renderer, adding renderers when the pool is too small. Pooled renderers beyond
 * the number of outlines stay empty. GetBorderPosition and GetWorldCentralPosition derive edge and
 * corner points from pairs of hexagon coordinates using the same offset table.
 */
using UnityEngine;
using System.Collections.Generic;
using GameRules;

/// <summary>
/// Outline of the border around a set of hexagons 
/// </summary>
public partial class ControledZoneBorder : MonoBehaviour
{
    public GameObject m_controledZoneBorderRendererPrefab;

    private WBGameSceneManager m_sceneManager;
    
    private List<GameObject> m_createdBorders = new List<GameObject>();
    /// <summary>
    /// World-space vector from a hexagon's center to its neighbor's center for each of the six
    /// MapOrientation values; the table is measured once and reused for every hexagon.
    /// </summary>
    private Dictionary<MapOrientation, Vector3> m_neighborOffsetPositions;

    //the number of LineRenderer created at the initialization of the script
    public int m_lineRendererDefault = 3;


    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public void Initialize()
    {
        // The offset table must exist before any drawing, because GetWorldCentralPosition indexes
        // it by direction.
        InitializeHexagonOffsets();

        for (int i = 0; i < m_lineRendererDefault; i++)
        {
            AddNewBorderRenderer();
        }

        UpdateControledZoneBorder();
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
        // The reference hexagon is the integer midpoint of the scenario corners, e.g. corners
        // (2,10) and (8,4) give (5,7); equal corners leave (0,0). The neighbor lookups below
        // dereference the returned hexagons, so the chosen hexagon needs all six neighbors on the
        // map.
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

            // The loop index is cast through byte to MapOrientation, so orientation values 0 to 5
            // must follow the same order as GetNeighborCoordinate(i).
            m_neighborOffsetPositions.Add((MapOrientation)(byte)i, neighborPositionHex - centralPositionHex);
        }
    }

    /// <summary>
    /// Updates the controled zone border.
    /// </summary>
    public void UpdateControledZoneBorder()
    {
        // Emptying all renderers first keeps outlines from a previous update visible only if they
        // are redrawn now; when the border shrinks from five outlines to two, the last three
        // renderers stay blank.
        ResetBorderRenderers();

        HashSet<MapCoordinate> border = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetBorder();

        CreateControledZoneBorders(border);
    }
    
    /// <summary>
    /// Creates the controled zone borders.
    /// </summary>
    /// <param name="border">The border.</param>
    private void CreateControledZoneBorders(HashSet<MapCoordinate> border)
    {
        int borderNumber = 0;

        List<List<Vector3>> borderSegmentsList = ComputeBorderSegments(border);
        foreach (List<Vector3> border2 in borderSegmentsList)
        {
            // The pool grows lazily: with 3 renderers and 5 outlines, two renderers are added, at
            // indices 3 and 4.
            if(borderNumber >= m_createdBorders.Count)
            {
                AddNewBorderRenderer();
            }
            CreateBorder(border2, m_createdBorders[borderNumber]);
            borderNumber++;
        }
    }
   
    /// <summary>
    /// Creates the controled zone borders.
    /// </summary>
    /// <param name="borderSegmentsList">The border segments list.</param>
    public void CreateControledZoneBorders(List<List<Vector3>> borderSegmentsList)
    {
        // Overload for point lists computed elsewhere; it does not reset the pool, so renderers
        // past the list's count keep whatever they last drew unless ResetBorderRenderers was
        // called.
        int borderNumber = 0;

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
    /// Gets the world central position.
    /// </summary>
    /// <param name="segment">The segment.</param>
    /// <returns></returns>
    private Vector3 GetWorldCentralPosition(HexagonSegment segment)
    {
        // Returns the midpoint of the edge shared by a segment's two hexagons, starting from
        // whichever hexagon has a graphic object and reversing the direction when the counterpart
        // is used. With neither present it logs an error and returns Vector3.zero.
        GameObject centralHexagon = null;
        MapOrientation direction = default(MapOrientation);
        GameObject hexagon1 = m_sceneManager.m_mapManager.GetGraphicHexagonByCoord(segment.m_coordinate);
        GameObject hexagon2 = m_sceneManager.m_mapManager.GetGraphicHexagonByCoord(segment.m_counterPartCoordinate);
       
        if (hexagon1 != null)
        {
            centralHexagon = hexagon1;
            direction = segment.m_coordinate.GetDirection(segment.m_counterPartCoordinate);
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

        if (centralHexagon != null)
        {
            // Using the stored offset instead of the other hexagon's own position lets the
            // midpoint be found even when that hexagon has no graphic object. Example: center
            // (10,0,0) and offset (8,0,0) give neighbor (18,0,0) and midpoint (14,0,0).
            Vector3 neighborHexagonCentralPosition = centralHexagon.transform.position + m_neighborOffsetPositions[direction];
            Vector3 centralPosition = Vector3.Lerp(centralHexagon.transform.position, neighborHexagonCentralPosition, 0.5f);
            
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

        // An empty point list leaves the renderer as it is, which after a reset means it draws
        // nothing.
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
        // New renderers start with zero vertices so they stay invisible until an outline is
        // assigned to them.
        GameObject borderLineRenderer = (GameObject)Instantiate(m_controledZoneBorderRendererPrefab);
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
        // Finds the hexagon shared by both segments, averages the two edge midpoints, and moves
        // from that hexagon's center toward the average by 0.98 of half HEXAGON_WIDTH, placing the
        // point just inside the hexagon; e.g. a width of 10 gives 4.9 units. Returns false with
        // Vector3.zero when there is no map manager or no graphic for the shared hexagon.
        if (m_sceneManager.m_mapManager != null)
        {
            MapCoordinate commonHexCoord = null;

            // segment2's coordinates are tested against both ends of segment1; the first match
            // becomes the shared hexagon.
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
}
