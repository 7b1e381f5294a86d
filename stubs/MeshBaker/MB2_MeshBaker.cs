// Stand-in for the MeshBaker library, written for this project: MB2_MeshBaker, the component that
// combines the meshes of many GameObjects into one result object (global namespace, as 001's
// callers name it). Nothing is combined or drawn: the baker keeps the list of objects baked into
// it. Its result object is the one the host sets (as in the inspector), or, if none, a child
// "CombinedMesh" with a MeshFilter and a MeshRenderer made at Awake.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MB2_MeshBaker : MonoBehaviour
{
    private readonly List<GameObject> m_baked = new List<GameObject>();

    /// <summary>The object that shows the combined mesh.</summary>
    public GameObject resultSceneObject;

    private void Awake()
    {
        if (resultSceneObject != null) return;
        resultSceneObject = new GameObject("CombinedMesh");
        resultSceneObject.transform.parent = transform;
        resultSceneObject.AddComponent<MeshFilter>();
        resultSceneObject.AddComponent<MeshRenderer>();
    }

    /// <summary>Adds objects to the combined mesh and takes others out (either array may be null). The two
    /// flags are the caller's bake options; they change nothing here.</summary>
    public bool AddDeleteGameObjects(GameObject[] objectsToAdd, GameObject[] objectsToDelete, bool option1, bool option2)
    {
        if (objectsToDelete != null)
            foreach (GameObject go in objectsToDelete) m_baked.Remove(go);
        if (objectsToAdd != null)
            foreach (GameObject go in objectsToAdd)
                if (go != null && !m_baked.Contains(go)) m_baked.Add(go);
        return true;
    }

    /// <summary>Takes the new state of objects already baked (the flag is a bake option; it changes nothing here).</summary>
    public bool UpdateGameObjects(GameObject[] objectsToUpdate, bool option)
    {
        return true;
    }

    /// <summary>Writes the combined mesh to the result object (nothing to write; the argument, a UV generator
    /// that the caller gives as null, is not used).</summary>
    public void Apply(Action<Mesh> uvGenerator)
    {
    }
}
