/*
 * Pools hexagon instances for two prefab kinds, using a pair of root objects per kind. Children of
 * the "not used" root are spares, and children of the "used" root are instances already handed
 * out. Initialize deactivates both "not used" roots so spares stay hidden.
 */
using UnityEngine;

public class PrefabManager : MonoBehaviour {

    public GameObject m_hexagonPrefab;
    public GameObject m_hexagonPrefabRootUsed;
    public GameObject m_hexagonPrefabRootNotUsed;

    public GameObject m_hexagonHeight0Prefab;
    public GameObject m_hexagonHeight0PrefabRootUsed;
    public GameObject m_hexagonHeight0PrefabRootNotUsed;

    static PrefabManager m_instance = null;

	public void Start () {
        Initialize();
	}

    public void Initialize()
    {
        m_hexagonPrefabRootNotUsed.SetActive(false);

        m_hexagonHeight0PrefabRootNotUsed.SetActive(false);
    }

    public GameObject GetPrefabInstance(PrefabId prefabId)
    {
        GameObject returnGo = null;

        GameObject prefab = null;
        GameObject prefabRootUsed = null;
        GameObject prefabRootNotUsed = null;


        if (prefabId == PrefabId.HexagonPrefab)
        {
            prefab = m_hexagonPrefab;
            prefabRootUsed = m_hexagonPrefabRootUsed;
            prefabRootNotUsed = m_hexagonPrefabRootNotUsed;
        }
        else if(prefabId == PrefabId.HexagonHeight0Prefab)
        {
            prefab = m_hexagonHeight0Prefab;
            prefabRootUsed = m_hexagonHeight0PrefabRootUsed;
            prefabRootNotUsed = m_hexagonHeight0PrefabRootNotUsed;
        }

        // Unknown prefab ids or unassigned fields return null.
        if (prefabRootUsed != null && prefabRootNotUsed != null && prefab != null)
        {
            if (prefabRootNotUsed.transform.childCount > 0)
            {
                // A spare is reused by moving the first child of the spare root under the used
                // root; a new instance is created only when no spare exists.
                Transform tr = prefabRootNotUsed.transform.GetChild(0);
                tr.parent = prefabRootUsed.transform;
                returnGo = tr.gameObject;
            }
            else
            {
                GameObject go = Instantiate(prefab) as GameObject;
                go.transform.parent = prefabRootUsed.transform;
                returnGo = go;
            }
        }

        return returnGo;
    }

    public static PrefabManager GetPrefabManager()
    {
        // The first call searches the scene and caches the result in a static field for later
        // calls.
        if (m_instance == null)
        {
            PrefabManager script = FindObjectOfType(typeof(PrefabManager)) as PrefabManager;
            m_instance = script.GetComponent<PrefabManager>();
        }

        return m_instance;
    }
}
