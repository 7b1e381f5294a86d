/*
 * Builds a vertex-colored grid mesh over the map in Start when m_activateFog is set, and makes
 * parts of it transparent around given positions. Start lays the vertices in staggered columns
 * spaced from the size of m_GraphicHexagon, triangulates them, colors them with m_gridColor and
 * then sets every alpha to zero. ClearFog lowers vertex alpha by distance from a world position,
 * and Update clears a ring around a fixed coordinate when B is pressed. Start must have run with
 * m_activateFog set before ClearFog is called, since it reads m_meshFilter.
 */
using UnityEngine;
using GameRules;
using System.Collections.Generic;

[System.Obsolete("USE  LosAndControlZoneFeedback instead")]
public class FogOfWar : MonoBehaviour
{
    private MeshFilter m_meshFilter;
    public Material m_gridMaterial;
    public int m_gridSizeX = 60;
    public int m_gridSizeZ = 70;
    public Color m_gridColor = Color.black;

    // The fog of war is drawn with a mesh. The mesh uses vertex colors. All the vertices are initilized to black wich means the section is fogged. To 
    // change the fogged area just change the alpha value of vertices in the mesh.

    public float fadeOffRadius;

    public GameObject m_GraphicHexagon;

    public bool m_activateFog = false;

    private void Start()
    {
        if (!m_activateFog)
        {
            return;
        }
        Mesh mesh = new Mesh();
        mesh.Clear();

        // Column spacing uses half the hexagon's z size and row spacing half its x size.
        float meshOffsetX = m_GraphicHexagon.renderer.bounds.size.x / 2;
        float meshOffsetZ = m_GraphicHexagon.renderer.bounds.size.z / 2;

        Vector3[] vertices = new Vector3[m_gridSizeX * m_gridSizeZ];

        int index = 0;
        float currentHeight = 0;
        for (int h = 0; h < m_gridSizeZ; h++)
        {
            for (int w = 0; w < m_gridSizeX; w++)
            {
                // Vertices are stored row by row: index = h * m_gridSizeX + w.
                index = (h * m_gridSizeX) + w;

                // Odd columns are shifted back by 0.58 of the row spacing; with a spacing of 5,
                // vertex w 1, h 2 lands at z 10 - 2.9 = 7.1.
                if (w % 2 == 1)
                {
                    currentHeight = (h * meshOffsetX) - 0.58f * meshOffsetX;
                }
                else
                {
                    currentHeight = h * meshOffsetX;
                }

                vertices[index] =
                    new Vector3(w * meshOffsetZ,
                                0,
                                currentHeight);
            }
        }

        mesh.vertices = vertices;

        // create uvs
        Vector2[] uvs = new Vector2[vertices.Length];
        for (int i = 0; i < uvs.Length; i++)
        {
            uvs[i] = new Vector2(vertices[i].x, vertices[i].z);
        }
        mesh.uv = uvs;

        // create triangles
        int[] triangles = new int[((m_gridSizeX - 1) * (m_gridSizeZ - 1)) * 6];

        // Indexes of vertices 
        int leftUp;
        int leftDown;

        int triangleIndex = 0;
        for (int h = 0; h < (m_gridSizeZ - 1); h++)
        {
            for (int w = 0; w < (m_gridSizeX - 1); w++)
            {
                leftUp = w + (h * m_gridSizeX);
                leftDown = w + ((h + 1) * m_gridSizeX);

                // Odd and even columns use opposite diagonals so the triangles follow the
                // staggered column offset.
                if (w % 2 == 1)
                {
                    triangles[triangleIndex] = leftDown;
                    triangles[triangleIndex + 1] = leftDown + 1;
                    triangles[triangleIndex + 2] = leftUp + 1;
                    triangles[triangleIndex + 3] = leftDown;
                    triangles[triangleIndex + 4] = leftUp + 1;
                    triangles[triangleIndex + 5] = leftUp;
                }
                else
                {
                    triangles[triangleIndex] = leftUp;
                    triangles[triangleIndex + 1] = leftDown;
                    triangles[triangleIndex + 2] = leftDown + 1;
                    triangles[triangleIndex + 3] = leftUp;
                    triangles[triangleIndex + 4] = leftDown + 1;
                    triangles[triangleIndex + 5] = leftUp + 1;
                }
     
                triangleIndex += 6;
            }
        }

        mesh.triangles = triangles;

        // create color
        Color[] colors = new Color[vertices.Length];
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = m_gridColor;
        }
        // Colors are assigned here and again with zero alpha after the mesh is attached, so the
        // grid starts out fully transparent.
        mesh.colors = colors;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        m_meshFilter = gameObject.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
        meshRenderer.castShadows = false;
        meshRenderer.receiveShadows = false;
        meshRenderer.material = m_gridMaterial;
        m_meshFilter.mesh = mesh;
        // Clear the fog when game start
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i].a = 0.0f;
        }
        mesh.colors = colors;

        MeshRenderer rend = GetComponent<MeshRenderer>();
        // Queue 2960 draws the mesh after opaque geometry and just before the standard transparent
        // queue; it is set on the shared material, so every object using it is affected.
        rend.sharedMaterial.renderQueue = 2960;
    }

    private void Update()
    {
        if (!m_activateFog)
        {
            return;
        }

        // Debug input: clears the hexagon at (5,5) and the ring of coordinates at distance 7
        // around it.
        if (Input.GetKeyDown(KeyCode.B))
        {
            Debug.Log("key pressed");

            MapCoordinate coord = new MapCoordinate(5, 5);

            ClearFog(coord);

            List<MapCoordinate> coords = coord.GetRingCoordinates(7);
            foreach (MapCoordinate mapCoordinates in coords)
            {
                ClearFog(mapCoordinates);
            }
        }
    }

    /// <summary>
    /// Clears the fog.
    /// </summary>
    /// <param name="coord">The coord.</param>
    public void ClearFog(MapCoordinate coord)
    {
        GameObject graphhic = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(coord);

        if (graphhic != null)
        {

            // The hexagon's world position with a fixed clearing radius of 7 in the w component.
            Vector4 posAndRadius = new Vector4
                (
                    graphhic.transform.position.x,
                    graphhic.transform.position.y,
                    graphhic.transform.position.z,
            7.0f
                );

            ClearFog(posAndRadius);
        }
    }

    /// <summary>
    /// Clear the fog in a certain radius from the given position.
    /// </summary>
    /// <param name="posAndRadius">xyz contains position, w contains radius.</param>
    public void ClearFog(Vector4 posAndRadius)
    {
        Vector3 pos = new Vector3(posAndRadius.x, posAndRadius.y, posAndRadius.z);
        float radius = posAndRadius.w;

        // Convert the pos to local space of the mesh.
        Vector3 localPos = m_meshFilter.transform.InverseTransformPoint(pos);

        // Each vertex's distance is divided by the radius: a ratio up to fadeOffRadius makes it
        // fully transparent, and up to 1 gives alpha (ratio - fadeOffRadius) / ratio when the
        // current alpha is lower. Example: radius 7, fadeOffRadius 0.5 and distance 5.6 give ratio
        // 0.8 and alpha 0.375.
        Vector3 displacement;
        float alpha = 0;
        Mesh mesh = m_meshFilter.mesh;
        Vector3[] vertices = mesh.vertices;
        Color[] colors = mesh.colors;
        for (int i = 0; i < vertices.Length; ++i)
        {
            // Skip fully transparent vertices.
            if (colors[i].a == 0)
            {
                continue;
            }

            displacement = vertices[i] - localPos;
            alpha = displacement.magnitude / radius;
            if (alpha <= 1.0f)
            {
                if (alpha <= fadeOffRadius)
                {
                    colors[i].a = 0;
                }
                else if (colors[i].a < alpha)
                {
                    colors[i].a = (alpha - fadeOffRadius) / alpha;
                 
                }
            }
        }
        mesh.colors = colors;
    }
      
}
