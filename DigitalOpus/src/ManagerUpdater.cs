/*
 * Keeps one scene-persistent component that forwards Unity's per-frame Update to every registered
 * UpdatedManager. Instance finds an existing one or builds it from a prefab, then runs Start
 * itself if Unity has not yet done so.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ManagerUpdater : MonoBehaviour
{
    private static ManagerUpdater m_instance = null;

    private bool m_started = false;

    private List<UpdatedManager> m_managerList = new List<UpdatedManager>();


    #region Accesors

    public static ManagerUpdater Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(ManagerUpdater)) as ManagerUpdater;
                if (m_instance == null)
                {
                    GameObject go = Instantiate(Resources.Load("Prefabs/ManagerUpdater")) as GameObject;
                    go.name = "ManagerUpdater";
                    m_instance = go.GetComponent<ManagerUpdater>();
                }
            }

            // Unity calls Start only before the first frame, so calling it here keeps the object
            // across scene loads from first access.
            if (!m_instance.m_started)
            {
                m_instance.Start();
            }

            return m_instance;
        }
    }

    public void RegisterNewManager(UpdatedManager manager)
    {
        // Rejecting duplicates stops a manager from being updated twice per frame.
        if (!m_managerList.Contains(manager))
        {
            m_managerList.Add(manager);
        }
        else
        {
            Debug.LogWarning("You tried to register an existing manager.");
        }
    }

    #endregion

    public void Start()
    {
        m_started = true;
        DontDestroyOnLoad(this);
    }

    //
    // Lifecycle
    //

    public void Update()
    {
        // Registering a manager from inside a manager's Update changes the list, so this
        // foreach walks a copy.
        foreach (UpdatedManager manager in m_managerList.ToArray())
        {
            // Managers run in the order they registered.
            manager.Update();
        }
    }
}
