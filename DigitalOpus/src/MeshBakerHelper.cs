/*
 * Queues add, delete and update requests for objects combined by an MB2_MeshBaker and applies them
 * in batches. The Request methods only edit pending lists. UpdateSharedGeometry turns those lists
 * into AddDeleteGameObjects and UpdateGameObjects calls and keeps m_currentObjects in step, then
 * LateUpdateApply calls Apply once. While geometry changes, the result object is forced active,
 * and the visibility set before is restored after Apply. Calls are expected in the order:
 * requests, then UpdateSharedGeometry, then LateUpdateApply.
 */
using System;
using System.Collections.Generic;
using DigitalOpus.MB.Core;
using UnityEngine;

public class MeshBakerHelper {

    private MB2_MeshBaker m_meshBaker;
    public bool m_useCustomLayer;
    public int m_layer;

    /// <summary>
    /// Objects currently in the combined mesh, updated the moment UpdateSharedGeometry hands a
    /// batch to the baker.
    /// </summary>
    private List<GameObject> m_currentObjects = new List<GameObject>();
    private List<GameObject> m_toAddObjects = new List<GameObject>();
    private List<GameObject> m_toDeleteObjects = new List<GameObject>();
    private List<GameObject> m_toUpdateObjects = new List<GameObject>();

    /// <summary>
    /// Set by UpdateSharedGeometry and cleared by LateUpdateApply, so Apply runs only after a
    /// change.
    /// </summary>
    private bool m_sharedGeometryUpdated;

    private SkinnedMeshRenderer m_resultObjectSkinnedMesh;
    /// <summary>
    /// The result object is searched only once. If no skinned renderer is found on that first
    /// search, none is looked for again.
    /// </summary>
    private bool m_resultObjectSkinnedMeshSearched = false;

    /// <summary>
    /// Holds the visibility to restore after Apply, because UpdateSharedGeometry activates the
    /// result object before changing it.
    /// </summary>
    bool m_previousResultSceneObjectVisibility = true, m_currentVisibility = true;
    
    public MeshBakerHelper(MB2_MeshBaker meshBaker, bool useCustomLayer = false, int layerValue = 0)
    {
        m_meshBaker = meshBaker;
        m_useCustomLayer = useCustomLayer;
        m_layer = layerValue;
    }

    public MB2_MeshBaker RelatedMeshBaker
    {
        get
        {
            return m_meshBaker;
        }
    }

    public SkinnedMeshRenderer ResultObjectSkinnedMesh
    {
        get
        {
            return m_resultObjectSkinnedMesh;
        }
    }

    /// <summary>
    /// An add cancels a pending delete of the same object, so the last request wins. Duplicate adds
    /// are ignored.
    /// </summary>
    public void RequestAddGameObjects(List<GameObject> objectsToAdd)
    {
        foreach (GameObject obj in objectsToAdd)
        {
            if (m_toDeleteObjects.Contains(obj))
            {
                m_toDeleteObjects.Remove(obj);
            }
            if (!m_toAddObjects.Contains(obj))
            {
                m_toAddObjects.Add(obj);
            }
        }
    }

    /// <summary>
    /// A delete cancels any pending add or update for the object.
    /// </summary>
    public void RequestDeleteGameObjects(List<GameObject> objectsToDelete)
    {
        foreach (GameObject obj in objectsToDelete)
        {
            if (m_toAddObjects.Contains(obj))
            {
                m_toAddObjects.Remove(obj);
            }
            if (m_toUpdateObjects.Contains(obj))
            {
                m_toUpdateObjects.Remove(obj);
            }
            if (!m_toDeleteObjects.Contains(obj))
            {
                m_toDeleteObjects.Add(obj);
            }
        }
    }

    public void RequestUpdateGameObjects(List<GameObject> objectsToUpdate)
    {
        foreach (GameObject obj in objectsToUpdate)
        {
            // Only objects already combined and with no other change pending are queued. An update
            // can therefore never reach the baker for an object it does not hold.
            if (m_currentObjects.Contains(obj) &&
                !m_toAddObjects.Contains(obj) &&
                !m_toDeleteObjects.Contains(obj) &&
                !m_toUpdateObjects.Contains(obj))
            {
                m_toUpdateObjects.Add(obj);
            }
        }
    }

    public bool UpdateSharedGeometry()
    {
        GameObject[] newObjectsToAdd = null;
        GameObject[] newObjectsToDelete = null;
        GameObject[] newObjectsToUpdate = null;
        bool sharedGeometryChanged = false;

        if (m_toAddObjects.Count > 0)
        {
            // Iterates backwards because items are removed during the loop. Adds for objects
            // already present are dropped, and the rest count as current from here on.
            for (int i = m_toAddObjects.Count - 1; i >= 0; i--)
            {
                GameObject item = m_toAddObjects[i];
                if (m_currentObjects.Contains(item))
                {
                    m_toAddObjects.Remove(item);
                }
                else
                {
                    m_currentObjects.Add(item);
                }
            }
            if (m_toAddObjects.Count > 0)
            {
                newObjectsToAdd = new GameObject[m_toAddObjects.Count];
                m_toAddObjects.CopyTo(newObjectsToAdd);
                m_toAddObjects.Clear();
            }
        }

        if (m_toDeleteObjects.Count > 0)
        {
            // Deletes for objects not in the combined mesh are dropped. The rest are removed from
            // the current set.
            for (int i = m_toDeleteObjects.Count - 1; i >= 0; i--)
            {
                GameObject item = m_toDeleteObjects[i];
                if (!m_currentObjects.Contains(item))
                {
                    m_toDeleteObjects.Remove(item);
                }
                else
                {
                    m_currentObjects.Remove(item);
                }
            }
            if (m_toDeleteObjects.Count > 0)
            {
                newObjectsToDelete = new GameObject[m_toDeleteObjects.Count];
                m_toDeleteObjects.CopyTo(newObjectsToDelete);
                m_toDeleteObjects.Clear();
            }
        }

        if (null != newObjectsToAdd || null != newObjectsToDelete)
        {
            // Remembers the visibility last set through SetVisible, so LateUpdateApply can restore
            // it after this forced activation.
            m_previousResultSceneObjectVisibility = m_currentVisibility;
            m_meshBaker.resultSceneObject.SetActive(true);
            m_meshBaker.AddDeleteGameObjects(newObjectsToAdd, newObjectsToDelete, true, false);

            if (!m_resultObjectSkinnedMeshSearched && null == m_resultObjectSkinnedMesh && null != m_meshBaker.resultSceneObject)
            {
                m_resultObjectSkinnedMeshSearched = true;
                m_resultObjectSkinnedMesh = m_meshBaker.resultSceneObject.GetComponentInChildren<SkinnedMeshRenderer>();
            }
            if (null != m_resultObjectSkinnedMesh)
            {
                m_resultObjectSkinnedMesh.updateWhenOffscreen = true;
                // Shadow settings are copied from the first added object, and only when that
                // object has a SkinnedMeshRenderer.
                if (null != newObjectsToAdd && 0 < newObjectsToAdd.Length)
                {
                    SkinnedMeshRenderer aux;
                    if (null != (aux = newObjectsToAdd[0].GetComponent<SkinnedMeshRenderer>()))
                    {
                        m_resultObjectSkinnedMesh.castShadows = aux.castShadows;
                        m_resultObjectSkinnedMesh.receiveShadows = aux.receiveShadows;
                    }
                }
            }
            sharedGeometryChanged = true;
            m_sharedGeometryUpdated = true;
        }

        // Updates are sent even in a call that also handled adds or deletes. They go in a separate
        // UpdateGameObjects call.
        if (m_toUpdateObjects.Count > 0)
        {
            newObjectsToUpdate = new GameObject[m_toUpdateObjects.Count];
            m_toUpdateObjects.CopyTo(newObjectsToUpdate);
            m_toUpdateObjects.Clear();
        }

        if (null != newObjectsToUpdate)
        {
            m_previousResultSceneObjectVisibility = m_currentVisibility;
            m_meshBaker.resultSceneObject.SetActive(true);
            m_meshBaker.UpdateGameObjects(newObjectsToUpdate, false);
            sharedGeometryChanged = true;
            m_sharedGeometryUpdated = true;
        }

        return sharedGeometryChanged;
    }

    /// <summary>
    /// Returns true only when Apply ran. When a custom layer is set, it is reapplied to the whole
    /// result hierarchy after Apply.
    /// </summary>
    public bool LateUpdateApply()
    {
        if (m_sharedGeometryUpdated)
        {
            m_meshBaker.Apply(null);
            SetVisible(m_previousResultSceneObjectVisibility);
            m_sharedGeometryUpdated = false;
            if (m_useCustomLayer)
            {
                UnityHelper.SetLayerRecusively(m_meshBaker.resultSceneObject, m_layer);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets both fields, so a restore after a later geometry change keeps this choice.
    /// </summary>
    public void SetVisible(bool visible)
    {
        m_currentVisibility = visible;
        m_previousResultSceneObjectVisibility = m_currentVisibility;
        m_meshBaker.resultSceneObject.SetActive(visible);
    }
}
