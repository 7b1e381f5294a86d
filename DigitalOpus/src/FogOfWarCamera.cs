/*
 * Initialize fits an orthographic camera over the logic map mesh's bounds and renders it into a
 * RenderTexture that becomes the map material's "_Fog" texture. The texture's width is
 * m_pixelResolutionWidth and its height follows the map's aspect, e.g. a 200 by 100 map gives
 * aspect 2, a 512 by 256 texture and orthographic size 50.
 */
using UnityEngine;
using GameRules;

public class FogOfWarCamera : MonoBehaviour
{
    private RenderTexture m_fogRenderTexture;
    public int m_pixelResolutionWidth = 512;

    public void Initialize()
    {
        MapManager mapManager = WBGameSceneManager.GetSceneManager().m_mapManager;

        MeshRenderer[] renderers = mapManager.GraphicMap.GetComponentsInChildren<MeshRenderer>();

        // The first child renderer receives the fog texture; the second, when present, supplies
        // the bounds, otherwise the first serves both roles.
        MeshRenderer mapMesh = renderers[0];
        MeshRenderer logicMapMesh = renderers[0];
        if (renderers.Length > 1)
        {
            logicMapMesh = renderers[1];
        }

        
        Camera component = this.GetComponent<Camera>();
        Debug.Log("mapMesh.bounds.size.x " + logicMapMesh.bounds.size.x);
        Debug.Log("mapMesh.bounds.size.z " + logicMapMesh.bounds.size.z);
        float aspec = logicMapMesh.bounds.size.x / logicMapMesh.bounds.size.z;

        component.orthographicSize = logicMapMesh.bounds.size.z / 2.0f;

        Vector3 pos = logicMapMesh.bounds.center;
        this.transform.position = new Vector3(pos.x, transform.position.y, pos.z);

        m_fogRenderTexture = new RenderTexture(m_pixelResolutionWidth, (int) (m_pixelResolutionWidth/aspec), 24);
        component.targetTexture = m_fogRenderTexture;
        mapMesh.material.SetTexture("_Fog", m_fogRenderTexture);
        component.aspect = aspec;

        
    }

    void Update()
    {
    }
}
