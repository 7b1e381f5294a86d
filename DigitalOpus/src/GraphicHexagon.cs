using UnityEngine;
using GameRules;
using System.Collections.Generic;

/// <summary>
/// Script component used by gameObject that represent the graphic representation on an hexagon tile of the map.
/// </summary>
public class GraphicHexagon : MonoBehaviour
{
    public Hexagon m_parentScript;
    
    private Dictionary<NeighborHexagonLink, GameObject> m_neighborLinks;

    /// <summary>
    /// Debug
    /// </summary>
    private void OnDrawGizmos()
    {
        // All four gizmo modes draw the same three markers.
        switch (HexHelper.GizmoType)
        {
            case HexHelper.GizmoTypes.Terrain:
            case HexHelper.GizmoTypes.Height:
            case HexHelper.GizmoTypes.Infrastructure:
            case HexHelper.GizmoTypes.Separator:
                gizmosTerrain();
                gizmosInfrastructure();
                gizmosSeparator();
            break;
        }
    }

    /// <summary>
    /// Gizmoses the terrain.
    /// </summary>
    private void gizmosTerrain()
    {
        
        Gizmos.color = HexHelper.GetColorFromTerrain(m_parentScript.m_logicHexagon.m_terrainType);
        Vector3 pos = transform.position;
        // Raised by the tile's render height so the marker sits above the tile.
        pos.y += transform.renderer.bounds.size.y;
        Gizmos.DrawSphere(pos, 2f);

    }

    /// <summary>
    /// Gizmoses the infrastructure.
    /// </summary>
    private void gizmosInfrastructure()
    {
        // draw lines with the neighbor hexagons to represent the type of infrastructure between tiles
        foreach (NeighborHexagonLink neighborHexagonLink in m_parentScript.m_logicHexagon.m_neighbors)
        {

            if (neighborHexagonLink.infrastructureType != InfrastructureTypes.none)
            {
                GameObject neighborHexagonObject = GetHexagonObject(neighborHexagonLink);

                if (neighborHexagonObject != null)
                {
                    Gizmos.color = HexHelper.GetColorFromInfrastructure(neighborHexagonLink.infrastructureType);

                    Vector3 position = transform.position;
                    position.y += transform.renderer.bounds.size.y;
                    Vector3 position2 = neighborHexagonObject.transform.position;
                    position2.y += transform.renderer.bounds.size.y;


                    // Line stops at the midpoint so each side of a link draws its own half.
                    Gizmos.DrawLine(position,
                                    (position + position2) / 2);
                }

            }
        }
    }

    /// <summary>
    /// Gizmoses the separator.
    /// </summary>
    private void gizmosSeparator()
    {
        // draw cubes between the neighbor hexagons to represent the type of separator between tiles
        foreach (NeighborHexagonLink neighborHexagonLink in m_parentScript.m_logicHexagon.m_neighbors)
        {
            GameObject neighborHexagonObject = GetHexagonObject(neighborHexagonLink);

            if (neighborHexagonLink.separatorType != SeparatorTypes.none && neighborHexagonObject != null)
            {

                Gizmos.color = HexHelper.GetColorFromSeparator(neighborHexagonLink.separatorType);

                Vector3 position = transform.position;
                position.y += transform.renderer.bounds.size.y;
                Vector3 position2 = neighborHexagonObject.transform.position;
                position2.y += transform.renderer.bounds.size.y;

                // Placed one third of the way toward the neighbour, on this tile's side.
                Gizmos.DrawCube((2 * position + position2) / 3,
                                new Vector3(1.5f, 1.5f, 1.5f));
            }
        }
    }

   
 
    /// <summary>
    /// Gets the hexagon by coordinate name in editor.
    /// </summary>
    /// <param name="hexCoordinates">The hexadecimal coordinates.</param>
    /// <returns></returns>
    private GameObject GetHexagonByCoordinateNameInEditor(MapCoordinate hexCoordinates)
    {
        // Looks the tile up by its scene object name, so tiles must be named Hex_x_y.
        string hexName = "Hex_" + hexCoordinates.m_x.ToString() + "_" + hexCoordinates.m_y.ToString();
        GameObject hexagon = GameObject.Find(hexName);
        if (hexagon != null)
        {
            return hexagon;
        }
        return null;
    }

    /// <summary>
    /// Gets the hexagon object.
    /// </summary>
    /// <param name="neighborHexagonLink">The neighbor hexagon link.</param>
    /// <returns></returns>
    private GameObject GetHexagonObject(NeighborHexagonLink neighborHexagonLink)
    {
        if (m_neighborLinks == null)
        {
            m_neighborLinks = new Dictionary<NeighborHexagonLink, GameObject>();
        }

        // Results are cached per link; a neighbour not found yet is looked up again each time.
        if (m_neighborLinks.ContainsKey(neighborHexagonLink))
        {
            return m_neighborLinks[neighborHexagonLink];
        }
        GameObject neighborHexagonLinkObject = GetHexagonByCoordinateNameInEditor(neighborHexagonLink.neighborCoordinate);
        if (neighborHexagonLinkObject != null)
        {
            m_neighborLinks.Add(neighborHexagonLink, neighborHexagonLinkObject);
            return neighborHexagonLinkObject;
        }
        return null;
    }

}
