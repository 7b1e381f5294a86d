/*
 * Builds the visible hex map from a logic map and answers position and height queries for grid
 * coordinates. Initialize must run first: it measures the hexagon size from the first graphic
 * prefab and creates the list that CreateMapHexCells clears. CreateMapHexCells walks the logic
 * hexagons, makes a holder object for each one inside the scenario corners, places it with
 * GetWorldPositionFromGridCoordinates, and attaches a graphic child chosen by elevation.
 * m_graphicHexagons gets one entry per logic hexagon in HexagonList order, null for those outside
 * the scenario, and GetGraphicHexagonByCoord reads it by the logic map's index. CreateMapMesh
 * separately loads the battle's map model and a texture chosen by faction.
 */
using System.Collections.Generic;
using GameRules;
using UnityEngine;

public class MapManager : MonoBehaviour
{
    public GameObject m_hexagonPrefab;

    private GameObject m_graphicMap;
    public GameObject GraphicMap
    {
        get
        {
            return m_graphicMap;
        }
    }
    // Graphic Width and Height of a Hexagon (calculated from the starter prefab)
    public static float HEXAGON_WIDTH;
    /// <summary>
    /// These are static, so every position calculation uses the size Initialize last measured.
    /// Until Initialize runs they are 0, and every hexagon would land at the same x and z.
    /// </summary>
    public static float HEXAGON_HEIGHT;

    /// <summary>
    /// CreateMapMesh puts the loaded map model at this y and keeps its x and z.
    /// </summary>
    public float m_mapHeight = -0.1f;


    // Graphic hexagons
    public GameObject[] m_graphicHexagonPrefabs = new GameObject[4];

    public List<GameObject> m_graphicHexagons;

    //Link to the logic map
    private MapLogic m_logicMap;

    /// <summary>
    /// World height of one elevation step. GetCoordinatesHeight multiplies the elevation's integer
    /// value by it, so a value of 2 gives 1.472.
    /// </summary>
    public static float MAP_ELEVATION_HEIGHT = 0.736f;

    /// <summary>
    /// The four limit hexes stay null until the first in-map graphic hexagon passes through
    /// DetectUpdateMapLimit.
    /// </summary>
    private GameObject m_topLimitHex;
    public GameObject TopLimitHex
    {
        get
        {
            return m_topLimitHex;
        }
    }
    private GameObject m_bottomLimitHex;
    public GameObject BottomLimitHex
    {
        get
        {
            return m_bottomLimitHex;
        }
    }
    private GameObject m_leftLimitHex;
    public GameObject LeftLimitHex
    {
        get
        {
            return m_leftLimitHex;
        }
    }

    private GameObject m_rightLimitHex;
    public GameObject RightLimitHex
    {
        get
        {
            return m_rightLimitHex;
        }
    }

    public GameObject m_hexRoot;

    public void Initialize()
    {
        // The prefab's renderer bounds are in world units. Depth (z) is used as the hexagon height
        // and x as its width.
        HEXAGON_HEIGHT = m_graphicHexagonPrefabs[0].renderer.bounds.size.z;
        HEXAGON_WIDTH = m_graphicHexagonPrefabs[0].renderer.bounds.size.x;

        m_graphicHexagons = new List<GameObject>();
    }

    public void DestroyHexes()
    {
        if(null != m_hexRoot)
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink while
            // this loop runs and every child is visited.
            for(int i = 0; i < m_hexRoot.transform.childCount; ++i)
            {
                GameObject goHex = m_hexRoot.transform.GetChild(i).gameObject;
                Destroy(goHex);
            }
            Destroy(m_hexRoot);
        }
    }

    public void CreateMapHexCells(MapLogic logicMap)
    {
        m_logicMap = logicMap;

        m_hexRoot = new GameObject();
        m_hexRoot.name = "Hexagons";

        // Clears without null-checking, so Initialize must have created the list first.
        m_graphicHexagons.Clear();

        ScenarioLogic battle = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

        foreach(HexagonLogic hexagon in logicMap.HexagonList)
        {
            int x = hexagon.m_gridCoordinates.m_x;
            int y = hexagon.m_gridCoordinates.m_y;

            MapCoordinate coords = new MapCoordinate(x, y);
            // Hexagons outside the scenario corners get a null placeholder in the else branch.
            // This keeps the list index in step with the iteration order.
            if (m_logicMap.IsOnScenario(coords, battle.m_upCorner, battle.m_downCorner))
            {
                GameObject goHexagon = PrefabManager.GetPrefabManager().GetPrefabInstance(PrefabId.HexagonPrefab);
                goHexagon.name = "Hexagon_" + x + "_" + y;

                Hexagon script = goHexagon.GetComponent<Hexagon>();
                HexagonLogic logicHex = logicMap.GetHexagonByGridCoord(hexagon.m_gridCoordinates);
                // Hexagons with no terrain still get a graphic, but InitGraphicHexagon deactivates
                // it and keeps it out of the limits and the combined mesh.
                bool outOfMap = logicHex == null || logicHex.m_terrainType == TerrainTypes.none;
                script.Initialize(hexagon, outOfMap);

                // This position already includes the elevation height. The graphic child is later
                // moved back down to y 0.
                goHexagon.transform.position = GetWorldPositionFromGridCoordinates(hexagon.m_gridCoordinates);
                goHexagon.transform.parent = m_hexRoot.transform;

                InitGraphicHexagon(script);
            }
            else
            {
                m_graphicHexagons.Add(null);
            }
        }
    }

    /// <summary>
    /// Ground hexagons come from PrefabManager. Every other elevation is instantiated from
    /// m_graphicHexagonPrefabs at the elevation's integer value, so that array must have an entry
    /// for each elevation value used.
    /// </summary>
    void InitGraphicHexagon(Hexagon hexagon)
    {
        string name = "Hex_" + hexagon.m_logicHexagon.m_gridCoordinates.m_x + "_" + hexagon.m_logicHexagon.m_gridCoordinates.m_y;
        GameObject newHexagon = null;

        //instantiate the right hexagon
        if(Elevation.ground == hexagon.m_logicHexagon.m_elevation)
        {
            newHexagon = PrefabManager.GetPrefabManager().GetPrefabInstance(PrefabId.HexagonHeight0Prefab);
        }
        else
        {
            newHexagon = Instantiate(m_graphicHexagonPrefabs[(int)hexagon.m_logicHexagon.m_elevation]) as GameObject;
        }
        
        hexagon.GraphicHexagon = newHexagon;

        hexagon.GraphicHexagon.name = name;
        hexagon.GraphicHexagon.transform.parent = hexagon.gameObject.transform;
        hexagon.GraphicHexagon.GetComponent<GraphicHexagon>().m_parentScript = hexagon;

        //add it to the graphics hexagon list
        m_graphicHexagons.Add(newHexagon);
        
        // Keeps the holder's x and z but flattens y to 0, so the graphic sits at ground level
        // while the holder carries the elevation height.
        Vector3 position = hexagon.gameObject.transform.position;
        position.y = 0f;
        hexagon.GraphicHexagon.transform.position = position;
        
        if(!hexagon.OutOfMap)
        {
            DetectUpdateMapLimit(newHexagon);

            //Add the hexagon to the batching mesh
            WBGameSceneManager.GetSceneManager().m_meshBakerManager.TryRegroupHexMesh(newHexagon, true);
        }
        else {
            newHexagon.SetActive(false);
        }

    }

    /// <summary>
    /// Each side is updated on its own: top is the largest z, bottom the smallest z, left the
    /// smallest x and right the largest x. The first hex fills all four. The comparisons are
    /// strict, so on a tie the earlier hex is kept.
    /// </summary>
    public void DetectUpdateMapLimit(GameObject hex)
    {
        if(null != m_topLimitHex)
        {
            if(hex.transform.position.z > m_topLimitHex.transform.position.z)
            {
                m_topLimitHex = hex;
            }
        }
        else
        {
            m_topLimitHex = hex;
        }

        if(null != m_bottomLimitHex)
        {
            if(hex.transform.position.z < m_bottomLimitHex.transform.position.z)
            {
                m_bottomLimitHex = hex;
            }
        }
        else
        {
            m_bottomLimitHex = hex;
        }

        if(null != m_leftLimitHex)
        {
            if(hex.transform.position.x < m_leftLimitHex.transform.position.x)
            {
                m_leftLimitHex = hex;
            }
        }
        else
        {
            m_leftLimitHex = hex;
        }

        if(null != m_rightLimitHex)
        {
            if(hex.transform.position.x > m_rightLimitHex.transform.position.x)
            {
                m_rightLimitHex = hex;
            }
        }
        else
        {
            m_rightLimitHex = hex;
        }
    }

    public void CreateMapMesh(string battleName, ScenarioConstants.Faction faction)
    {
        // Nothing is loaded when battleName is null.
        if(null != battleName)
        {
            Texture mapTexture = null;

            m_graphicMap = Instantiate(ResourceManager.Instance.LoadResource(battleName + "/Maps/", battleName)) as GameObject;

            m_graphicMap.transform.position = new Vector3(m_graphicMap.transform.position.x, m_mapHeight, m_graphicMap.transform.position.z);

            // The texture name is the battle name plus a faction suffix, then run through
            // RetinaAssetName. For battle "X", Blue gives "X_D_B" and any other faction gives
            // "X_D_R".
            string mapName = battleName;
            if(ScenarioConstants.Faction.Blue == faction)
            {
                mapName += "_D_B";
            }
            else
            {
                mapName += "_D_R";
            }
            mapName = GUIManager.RetinaAssetName(mapName);

            Debug.Log("*** mapName =  " + mapName);

            mapTexture = ResourceManager.Instance.LoadResource(battleName + "/Maps/", mapName) as Texture;

            //Set the attacker texture
            Renderer[] renderers = m_graphicMap.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                // Renderer.material gives each renderer its own material copy to take the texture.
                // The render queue is written to the shared material, so every user of that
                // material gets it.
                renderers[i].material.mainTexture = mapTexture;
                renderers[i].sharedMaterial.renderQueue = 1010;
            }
        }
    }

    /// <summary>
    /// Columns are 3/4 of a hexagon width apart, and each column step moves z by half a height. s
    /// is (x+1)/2 for positive x and x/2 otherwise, using integer division. Odd columns then drop
    /// by half a height. For y=0: x=1 gives s=1 and z=0.5H; x=2 gives z=H; x=3 gives s=2 and
    /// z=1.5H; x=-1 gives s=0 and z=-0.5H.
    /// </summary>
    public Vector3 GetWorldPositionFromGridCoordinates(MapCoordinate coords)
    {
        const float RATIO_SPACE_BETWEEN_2_HEXAGONS = 3f / 4f;

        int x = coords.m_x;
        int y = coords.m_y;
        int s = x > 0 ? ((x + 1) / 2) : (x / 2);

        Vector3 worldCoordinates = Vector3.zero;
        worldCoordinates.x = x * HEXAGON_WIDTH * RATIO_SPACE_BETWEEN_2_HEXAGONS;
        worldCoordinates.z = (y + s) * HEXAGON_HEIGHT - (0 == x % 2 ? 0 : HEXAGON_HEIGHT / 2);

        worldCoordinates.y = GetCoordinatesHeight(coords);

        return worldCoordinates;
    }

    public GameObject GetGraphicHexagonByCoord(MapCoordinate mapCoordinate)
    {
        int index = m_logicMap.GetIndexByGridCoord(mapCoordinate);
        // Indexes outside the list return null. Entries for hexagons outside the scenario are null
        // too.
        if (index < 0 ||
            index > m_graphicHexagons.Count - 1)
        {
            return null;
        }

        return m_graphicHexagons[index];
    }

    public float GetCoordinatesHeight(MapCoordinate coords)
    {
        HexagonLogic logicHex = m_logicMap.GetHexagonByGridCoord(coords);
        return GetCoordinatesHeight(logicHex);
    }

    public float GetCoordinatesHeight(HexagonLogic logicHex)
    {
        float height = 0f;

        // An unknown coordinate has no logic hexagon and gets height 0.
        if (null != logicHex)
        {
            height = ((int)(logicHex.m_elevation)) * MAP_ELEVATION_HEIGHT;
        }

        return height;
    }
}
