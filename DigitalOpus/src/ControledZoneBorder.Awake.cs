using GameRules;
using UnityEngine;
using System.Collections.Generic;

public partial class ControledZoneBorder
{
    public void Awake()
    {
        m_sceneManager = WBGameSceneManager.GetSceneManager();
    }

    /// <summary>
    /// The loops around the set of hexagons: each outline of the set becomes the corners between
    /// its consecutive segments, closed on its first corner.
    /// </summary>
    private List<List<Vector3>> ComputeBorderSegments(HashSet<MapCoordinate> hexagons)
    {
        List<List<Vector3>> borders = new List<List<Vector3>>();
        foreach (List<HexagonSegment> outline in HexagonSegment.GetOutlines(hexagons))
        {
            List<Vector3> border = new List<Vector3>();
            // The outline repeats its first segment at the end, so the last pair closes the loop.
            for (int i = 0; i < outline.Count - 1; i++)
            {
                Vector3 corner;
                if (GetBorderPosition(outline[i], outline[i + 1], out corner))
                {
                    border.Add(corner);
                }
            }
            if (border.Count > 1)
            {
                border.Add(border[0]);
                borders.Add(border);
            }
        }
        return borders;
    }
}
