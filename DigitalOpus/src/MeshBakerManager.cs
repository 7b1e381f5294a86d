/*
 * Groups hex tiles, stack-piece backgrounds and unit visuals into combined meshes through
 * MeshBakerHelper wrappers, and switches the baked results on and off with the 2D/3D camera mode.
 * Callers pass GameObjects to the TryRegroup, TryDestroy and TryUpdate methods. These gather the
 * renderers to bake and hand them to the matching helper as add, delete or update requests. Update
 * then calls UpdateSharedGeometry on every helper, and LateUpdate calls LateUpdateApply,
 * reapplying render queue, tint or grey settings when a helper returns true. Initialize must run
 * first, since it creates the dictionary, the helpers and the camera subscriptions.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

using GameRules;

public class MeshBakerManager : MonoBehaviour
{
    /// <summary>
    /// Unit helpers keyed by graph name; the grey variant of a graph is stored under graphName +
    /// "_Grey", and LateUpdate relies on that suffix to grey out the result.
    /// </summary>
    Dictionary<string, MeshBakerHelper> m_unitMeshBakerDictionary;
    /// <summary>
    /// Set by ShowAllUnits and consumed once in the next LateUpdate, where it triggers a unit
    /// visibility refresh.
    /// </summary>
    bool m_refreshUnit3DDisplayDelayedRequested;
    /// <summary>
    /// Filled by DestroyObjectUsedByMeshBaker; Update destroys every entry and then empties the
    /// list.
    /// </summary>
    List<GameObject> m_toDestroyObject;

    /// <summary>
    /// Indexed by the number parsed from the scenario id in GetPieceBakerIndex; only the chosen
    /// prefab is instantiated.
    /// </summary>
    public GameObject[] m_stackPieceBGMeshBakerPrefabs;
    MeshBakerHelper m_stackPieceBGMeshBakerHelper;

    public MB2_MeshBaker m_hexMeshBaker;
    public MB2_MeshBaker m_hexMeshBakerStandardGrid;
    MeshBakerHelper m_hexMeshBakerHelper;
    MeshBakerHelper m_hexMeshBakerStandardGridHelper;
    /// <summary>
    /// Remembered by SetStandardHexMeshAlpha so the tint can be put back after the standard grid
    /// mesh is rebaked.
    /// </summary>
    Color m_lastStandardHexAlphaTintColor;

    public void Initialize(string scenarioExcelId)
    {
        m_unitMeshBakerDictionary = new Dictionary<string, MeshBakerHelper>();
        m_toDestroyObject = new List<GameObject>();

        m_hexMeshBakerHelper = new MeshBakerHelper(m_hexMeshBaker, false);
        m_hexMeshBakerStandardGridHelper = new MeshBakerHelper(m_hexMeshBakerStandardGrid, false);

        // The prefab is picked by scenario id, e.g. "WB002S01" gives index 2, and the instance is
        // parented under this manager.
        GameObject stackPieceMeshBakerObj = Instantiate(m_stackPieceBGMeshBakerPrefabs[GetPieceBakerIndex(scenarioExcelId)]) as GameObject;
        stackPieceMeshBakerObj.transform.parent = transform;
        MB2_MeshBaker stackPieceMeshBaker = stackPieceMeshBakerObj.GetComponent<MB2_MeshBaker>();
        // Stack-piece backgrounds are baked on the Piece_2D layer.
        m_stackPieceBGMeshBakerHelper = new MeshBakerHelper(stackPieceMeshBaker, true, LayerMask.NameToLayer("Piece_2D"));

        // Switching to the 2D camera hides the unit bakers, and switching to 3D shows them again.
        WBGameSceneManager.GetSceneManager().m_cameraController.OnCamera2D += HideAllUnits;
        WBGameSceneManager.GetSceneManager().m_cameraController.OnCamera3D += ShowAllUnits;
    }

    public int GetPieceBakerIndex(string scenarioExcelId)
    {
        // Takes the three characters starting at index 2, e.g. "WB002S01" -> "002" -> 2; ids
        // shorter than five characters throw from Substring, and a slice that does not parse falls
        // back to 2.
        string nb=scenarioExcelId.Substring(2, 3);

        int i;
        if (int.TryParse(nb, NumberStyles.Any, CultureInfo.InvariantCulture, out i))
        {
            return i;
        }

        return 2;
    }

    /// <summary>
    /// Records an explicit hide request from HideUnits that is independent of camera mode;
    /// ShowAllUnits, HideAllUnits and newly created unit helpers respect it.
    /// </summary>
    bool unitsHidden = false;
    public void HideUnits()
    {
        unitsHidden = true;
        foreach (var elem in m_unitMeshBakerDictionary)
        {
            // Only helpers whose baker already has a result scene object are toggled.
            if (elem.Value.RelatedMeshBaker.resultSceneObject != null)
                elem.Value.SetVisible(false);
        }
        m_stackPieceBGMeshBakerHelper.SetVisible(false);
    }
    public void ShowUnits()
    {
        unitsHidden = false;
        foreach (var elem in m_unitMeshBakerDictionary)
        {
            if (elem.Value.RelatedMeshBaker.resultSceneObject != null)
                elem.Value.SetVisible(true);
        }
        m_stackPieceBGMeshBakerHelper.SetVisible(true);
    }

    /// <summary>
    /// Handler for the 2D camera event: unit bakers are hidden, and the stack-piece background is
    /// shown unless HideUnits is in effect.
    /// </summary>
    public void HideAllUnits()
    {
        foreach (var elem in m_unitMeshBakerDictionary)
        {
            if (elem.Value.RelatedMeshBaker.resultSceneObject != null)
                elem.Value.SetVisible(false);
        }
        if (unitsHidden)
            return;
        m_stackPieceBGMeshBakerHelper.SetVisible(true);
    }

    public void ShowAllUnits()
    {
        // Camera mode decides visibility: in 2D, units hide and stack pieces show; in 3D it is the
        // reverse. Neither changes while unitsHidden is set.
        bool is2DcameraOn = WBGameSceneManager.GetSceneManager().m_cameraController.IsOn2DCamera();
        foreach (var elem in m_unitMeshBakerDictionary)
        {
            if (elem.Value.RelatedMeshBaker.resultSceneObject != null && !unitsHidden)
            {
                
                elem.Value.SetVisible(!is2DcameraOn);
                // Stack-piece visibility is only set inside the loop, so it changes only if at
                // least one unit helper has a result object.
                m_stackPieceBGMeshBakerHelper.SetVisible(is2DcameraOn);
            }
        }
        WBGameSceneManager.GetSceneManager().m_cameraController.SetForcePointsVisible(!is2DcameraOn);

        // The unit visibility refresh is deferred to LateUpdate.
        m_refreshUnit3DDisplayDelayedRequested = true;
    }

    public void TryRegroupHexMesh(GameObject hexMesh, bool isStandardHex = false)
    {
        // Standard grid hexes go to the standard grid helper and all other hexes to
        // m_hexMeshBakerHelper.
        MeshBakerHelper hexMeshBaker = isStandardHex ? m_hexMeshBakerStandardGridHelper : m_hexMeshBakerHelper;
        // Objects without a MeshRenderer on the root are ignored.
        if (hexMeshBaker != null && hexMesh != null && hexMesh.GetComponent<MeshRenderer>() != null)
        {
            List<GameObject> toBakeGameObjects = GetToBakeSkinnedRendererChildren(hexMesh);
            toBakeGameObjects.Add(hexMesh);
            hexMeshBaker.RequestAddGameObjects(toBakeGameObjects);
        }
    }

    public void TryDestroyHexMesh(GameObject hexMesh, bool isStandardHex = false)
    {
        MeshBakerHelper hexMeshBaker = isStandardHex ? m_hexMeshBakerStandardGridHelper : m_hexMeshBakerHelper;
        if (hexMeshBaker != null && hexMesh != null && hexMesh.GetComponent<MeshRenderer>() != null)
        {
            List<GameObject> toBakeGameObjects = GetToBakeSkinnedRendererChildren(hexMesh);
            toBakeGameObjects.Add(hexMesh);
            hexMeshBaker.RequestDeleteGameObjects(toBakeGameObjects);
        }
    }

    public void SetStandardHexMeshAlpha(Color color)
    {
        // Reads the renderer of the baked standard grid result; accessing .material gives this
        // renderer its own material instance, so the tint does not change the shared material.
        MeshRenderer r = m_hexMeshBakerStandardGrid.resultSceneObject.GetComponentInChildren<MeshRenderer>();
        if (r != null)
        {
            r.material.SetColor("_TintColor", color);
            // Stored only when a renderer was found, so RefreshStandardHexMeshAlpha replays the
            // last tint that was actually applied.
            m_lastStandardHexAlphaTintColor = color;
        }
    }

    public void RefreshStandardHexMeshAlpha()
    {
        SetStandardHexMeshAlpha(m_lastStandardHexAlphaTintColor);
    }

    public void TryRegroupStackPieceMesh(GameObject stackPieceMesh)
    {
        if (m_stackPieceBGMeshBakerHelper != null && stackPieceMesh != null && stackPieceMesh.GetComponent<MeshRenderer>() != null)
        {
            List<GameObject> toBakeGameObjects = GetToBakeSkinnedRendererChildren(stackPieceMesh);
            toBakeGameObjects.Add(stackPieceMesh);
            m_stackPieceBGMeshBakerHelper.RequestAddGameObjects(toBakeGameObjects);
        }
    }
    public void TryDestroyStackPieceMesh(GameObject stackPieceMesh)
    {
        if (m_stackPieceBGMeshBakerHelper != null && stackPieceMesh != null && stackPieceMesh.GetComponent<MeshRenderer>() != null)
        {
            List<GameObject> toBakeGameObjects = GetToBakeSkinnedRendererChildren(stackPieceMesh);
            toBakeGameObjects.Add(stackPieceMesh);
            m_stackPieceBGMeshBakerHelper.RequestDeleteGameObjects(toBakeGameObjects);
        }
    }
    public void TryUpdateStackPieceMesh(GameObject stackPieceMesh)
    {
        if (m_stackPieceBGMeshBakerHelper != null && stackPieceMesh != null && stackPieceMesh.GetComponent<MeshRenderer>() != null)
        {
            List<GameObject> toBakeGameObjects = GetToBakeSkinnedRendererChildren(stackPieceMesh);
            toBakeGameObjects.Add(stackPieceMesh);
            m_stackPieceBGMeshBakerHelper.RequestUpdateGameObjects(toBakeGameObjects);
        }
    }

    /// <summary>
    /// The grey variant is looked up only when the base graph is also registered, and nothing is
    /// requested if no renderer qualifies.
    /// </summary>
    public void TryDestroyUnitMesh(string unitId, string graphName, GameObject visualMesh, bool greyVersion = false)
    {
        if (visualMesh == null || graphName == null || !m_unitMeshBakerDictionary.ContainsKey(graphName))
            return;

        MeshBakerHelper curMeshBakerHelper = m_unitMeshBakerDictionary[graphName];

        if (greyVersion)
        {
            string greyId = graphName + "_Grey";
            if (!m_unitMeshBakerDictionary.ContainsKey(greyId))
                return;
            curMeshBakerHelper = m_unitMeshBakerDictionary[greyId];
        }

        List<GameObject> toBakeGameObjects = GetToBakeSkinnedRendererChildren(visualMesh);
        if (toBakeGameObjects.Count > 0)
            curMeshBakerHelper.RequestDeleteGameObjects(toBakeGameObjects);
    }


    public void TryRegroupUnitMesh(string unitId, string graphName, GameObject visualMesh, int layer, bool greyVersion = false)
    {
        // The first use of a graph name loads its baker prefab from the unit's battle folder, e.g.
        // unitId "WB002GRUNUM001" with graph "X" loads "X_MeshBaker" from
        // "WB002/Units/BakedUnits/". A missing resource returns without baking.
        if (!m_unitMeshBakerDictionary.ContainsKey(graphName))
        {
            Object meshBaker = null;
            meshBaker = ResourceManager.Instance.LoadResource(unitId.Substring(0, 5) + "/Units/BakedUnits/", graphName + "_MeshBaker");

            if (meshBaker == null)
                return;

            GameObject meshPrefab = Instantiate(meshBaker) as GameObject;
            meshPrefab.transform.parent = transform;
            MB2_MeshBaker mb = meshPrefab.GetComponent<MB2_MeshBaker>();
            if (mb != null)
            {
                MeshBakerHelper helper = new MeshBakerHelper(mb, true, layer);
                // A helper created while in 2D mode or after HideUnits starts hidden, so it
                // matches the current display.
                if(WBGameSceneManager.GetSceneManager().m_cameraController.IsOn2DCamera() || unitsHidden)
                {
                    if(helper.RelatedMeshBaker.resultSceneObject != null)
                        helper.SetVisible(false);
                }
                
                m_unitMeshBakerDictionary.Add(graphName, helper);
            }
        }

        MeshBakerHelper curMeshBakerHelper = m_unitMeshBakerDictionary[graphName];

        string greyId = graphName + "_Grey";

        if (greyVersion)
        {
            if (!m_unitMeshBakerDictionary.ContainsKey(greyId))
            {

                Object meshBaker = null;
                // The grey variant loads the same baker prefab as a second instance; only its
                // object name and dictionary key differ, and LateUpdate greys its result.
                meshBaker = ResourceManager.Instance.LoadResource(unitId.Substring(0, 5) + "/Units/BakedUnits/", graphName + "_MeshBaker");

                if (meshBaker == null)
                    return;

                GameObject meshPrefab = Instantiate(meshBaker) as GameObject;
                meshPrefab.name = "Grey_" + curMeshBakerHelper.RelatedMeshBaker.gameObject.name;
                meshPrefab.transform.parent = transform;
                MB2_MeshBaker mb = meshPrefab.GetComponent<MB2_MeshBaker>();
                if (mb != null)
                {
                    MeshBakerHelper helper = new MeshBakerHelper(mb, true, layer);
                    if (WBGameSceneManager.GetSceneManager().m_cameraController.IsOn2DCamera() || unitsHidden)
                    {
                        if (helper.RelatedMeshBaker.resultSceneObject != null)
                            helper.SetVisible(false);
                    }
                    m_unitMeshBakerDictionary.Add(greyId, helper);
                }
            }

            curMeshBakerHelper = m_unitMeshBakerDictionary[greyId];
        }

        // The visual is activated before its renderers are gathered and handed to the baker.
        visualMesh.SetActive(true);

        List<GameObject> toBakeGameObjects = GetToBakeSkinnedRendererChildren(visualMesh);
        if (toBakeGameObjects.Count > 0)
            curMeshBakerHelper.RequestAddGameObjects(toBakeGameObjects);
    }

    public void DestroyObjectUsedByMeshBaker(GameObject go)
    {
        // Destruction is deferred to Update instead of happening immediately.
        m_toDestroyObject.Add(go);
    }

    /// <summary>
    /// Every helper gets UpdateSharedGeometry each frame, and queued objects are destroyed only
    /// after those calls in the same Update.
    /// </summary>
    public void Update()
    {
        if (m_unitMeshBakerDictionary != null && m_unitMeshBakerDictionary.Values != null)
            foreach(MeshBakerHelper helper in m_unitMeshBakerDictionary.Values)
            {
                helper.UpdateSharedGeometry();
            }

       
        if(m_hexMeshBakerHelper != null)
        {
            m_hexMeshBakerHelper.UpdateSharedGeometry();
        }

        if (m_hexMeshBakerStandardGridHelper != null)
        {
            m_hexMeshBakerStandardGridHelper.UpdateSharedGeometry();
        }

        if (m_stackPieceBGMeshBakerHelper != null)
        {
            m_stackPieceBGMeshBakerHelper.UpdateSharedGeometry();
        }

        if (m_toDestroyObject != null && m_toDestroyObject.Count > 0)
        {
            foreach (GameObject go in m_toDestroyObject)
            {
                Destroy(go);
            }
            m_toDestroyObject.Clear();
        }
    }

    public void LateUpdate()
    {
        if (m_hexMeshBakerHelper != null)
        {
            // When LateUpdateApply returns true, the shared material of the new result is set to
            // render queue 2900.
            bool isNewMesh = m_hexMeshBakerHelper.LateUpdateApply();
            if (isNewMesh)
            {
                MeshRenderer r = m_hexMeshBakerHelper.RelatedMeshBaker.resultSceneObject.GetComponentInChildren<MeshRenderer>();
                if (r != null)
                {
                    r.sharedMaterial.renderQueue = 2900;
                }
            }
        }

        if (m_hexMeshBakerStandardGridHelper != null)
        {
            bool isNewMesh = m_hexMeshBakerStandardGridHelper.LateUpdateApply();
            if (isNewMesh)
            {
                MeshRenderer r = m_hexMeshBakerStandardGridHelper.RelatedMeshBaker.resultSceneObject.GetComponentInChildren<MeshRenderer>();
                if (r != null)
                {
                    r.sharedMaterial.renderQueue = 2900;
                    // A new standard grid result also gets the last tint reapplied.
                    RefreshStandardHexMeshAlpha();
                }
            }
        }

        if (m_stackPieceBGMeshBakerHelper != null)
        {
            m_stackPieceBGMeshBakerHelper.LateUpdateApply();
        }

        if (m_unitMeshBakerDictionary != null && m_unitMeshBakerDictionary.Values != null)
            foreach (var elem in m_unitMeshBakerDictionary)
            {
                bool isNewMesh = elem.Value.LateUpdateApply();
                // Grey variants are recognised by the "_Grey" key suffix; their skinned result
                // material gets a 0.7 grey color and _GrayScale set to 1.
                if (isNewMesh && elem.Key.Contains("_Grey") && elem.Value.ResultObjectSkinnedMesh!=null)
                {
                    elem.Value.ResultObjectSkinnedMesh.material.SetColor("_Color", new Color(0.7f, 0.7f, 0.7f));
                    elem.Value.ResultObjectSkinnedMesh.material.SetFloat("_GrayScale", 1f);
                }
            }


        if (m_refreshUnit3DDisplayDelayedRequested)
        {
            // The flag is cleared even when the scene manager is not yet initialized, so that
            // refresh request is dropped.
            if (WBGameSceneManager.GetSceneManager().Initialized)
                WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.RefreshVisibilityInformation(true);
            m_refreshUnit3DDisplayDelayedRequested = false;
        }
    }

    /// <summary>
    /// Collects the root and its direct children only; deeper descendants are not inspected.
    /// </summary>
    private List<GameObject> GetToBakeSkinnedRendererChildren(GameObject visualMesh)
    {
        List<GameObject> toBakeGameObjects = new List<GameObject>();

        AddToBakeRendererToList(visualMesh, toBakeGameObjects);

        for (int i = 0; i < visualMesh.transform.childCount; i++)
        {
            AddToBakeRendererToList(visualMesh.transform.GetChild(i).gameObject, toBakeGameObjects);
        }

        return toBakeGameObjects;
    }

    /// <summary>
    /// A skinned renderer that has a mesh is added to the list and its own renderer is turned off.
    /// Any object with a MeshRenderer is added whether or not it has a MeshFilter. When both are
    /// present, the skinned mesh replaces the MeshFilter mesh in the check.
    /// </summary>
    private void AddToBakeRendererToList(GameObject gameObject, List<GameObject> toBakeObjects)
    {
        Mesh mesh = null;

        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            mesh = meshFilter.sharedMesh;
        }

        SkinnedMeshRenderer skinnedMeshRenderer = gameObject.GetComponent<SkinnedMeshRenderer>();
        if (skinnedMeshRenderer != null)
        {
            mesh = skinnedMeshRenderer.sharedMesh;
        }

        if (skinnedMeshRenderer != null && mesh != null)
        {
            toBakeObjects.Add(gameObject);
            skinnedMeshRenderer.enabled = false;
        }

        MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            toBakeObjects.Add(gameObject);
        }
    }
}
